/*
 * Runs demo UI actions that each call one IDTechSDK controller method for the device picked by
 * getIdentValue, then print the result or error to the output pane. Most handlers share one path:
 * read identValue, parse and check any input from Controls or an InputBox, call
 * IDT_Device.SharedController, then print the returned data on success, or on failure print the
 * code in hex with errorCode.getErrorString and call checkLastExtendedErrorCode. A static group,
 * StartClient and its socket callbacks, runs one TCP request and reply. It uses the shared
 * connectDone, sendDone and receiveDone events to make each asynchronous step blocking, and leaves
 * the hex reply in the shared response field. The passthrough handlers also update the shared
 * connectedDevices dictionary under its lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IDTechSDK;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using Encoding = System.Text.Encoding;
using Socket = System.Net.Sockets.Socket;
using Terminal.Gui;
using System.Linq;

namespace USDKDemo
{
    internal partial class SDKDemo
    {
        private void getUsbBootLoader()
        {
            // The device id is read once and passed both to the SDK call and to every output line,
            // so all messages are tagged with the device that was queried.
            string identValue = getIdentValue();
            string returnValue = "";
            // returnValue is filled through ref only when the call fills it; it starts as an empty
            // string so the success message never concatenates a null.
            RETURN_CODE rt = IDT_Device.SharedController.device_getUsbBootLoader(ref returnValue, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Get USB Boot Loader Information Successful: " + returnValue + "\r\n", identValue);
            }
            else
            {
                // Casting rt to ushort keeps its low 16 bits, and {0:X} prints them as uppercase
                // hex with no padding, so the code appears after the "0x" prefix.
                tbOutputAppendText("Get USB Boot Loader Information failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                // After the short error text, the extended error check lets the output pane show
                // any further error detail held for this device.
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void getRemoteKeyInjectionTO()
        {
            string identValue = getIdentValue();
            // retVal stays 0 unless the SDK writes it, and it is printed in decimal on success.
            int retVal = 0;
            RETURN_CODE rt = IDT_Device.SharedController.device_getRemoteKeyInjectionTO(ref retVal, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Get Remote Key Injection Timeout Successful: " + retVal.ToString() + "\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Get Remote Key Injection Timeout failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void getCashTranRiskPara()
        {
            string identValue = getIdentValue();
            // crp starts null and is filled by the ref parameter; it is only hex-formatted in the
            // success branch.
            byte[] crp = null;
            RETURN_CODE rt = IDT_Device.SharedController.device_getCashTranRiskPara(ref crp, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Get Cash Transaction Reader Risk Parameters Successful: " + Common.getHexStringFromBytes(crp) + "\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Get Cash Transaction Reader Risk Parameters failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void getMsrSecurePar()
        {
            string identValue = getIdentValue();
            byte[] msr_securePar = null;
            // The four boolean flags are passed as fixed values; msr_securePar receives the
            // returned bytes through ref.
            RETURN_CODE rt = IDT_Device.SharedController.device_getMsrSecurePar(true, false, false, false, ref msr_securePar, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                // The raw parameter bytes are shown as one hex string without further parsing.
                tbOutputAppendText("Get MSR Secure Parameters Successful: " + Common.getHexStringFromBytes(msr_securePar) + "\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Get MSR Secure Parameters failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Each step is started asynchronously and then blocked on through its event, so the
        /// connect, send and receive steps run strictly in that order on the calling thread. The
        /// callbacks signal their event on success and in their catch blocks, so a failed connect
        /// or send still releases the wait instead of blocking it forever.
        /// </summary>
        private static void StartClient()
        {
            Socket client = null;
            try
            { 
                // The address is built from a fixed 64-bit integer, and port comes from a shared
                // static field.
                IPAddress ipa = new IPAddress(1646398474L);
                IPEndPoint remoteEP = new IPEndPoint(ipa, port);
                client = new Socket(ipa.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // The socket itself is passed as the async state so ConnectCallback can complete
                // the connect on it.
                client.BeginConnect(remoteEP, new AsyncCallback(ConnectCallback), client);
                // If the connect fails, ConnectCallback still sets connectDone, and later steps on
                // the unconnected socket can throw into the catch below.
                connectDone.WaitOne();
                // The request is a fixed hex string turned into bytes by Common.getByteArray
                // before sending.
                Send(client, Common.getByteArray("5669564f74656368320029000000dea0"));
                sendDone.WaitOne();

                // Receive the response from the remote device.
                Receive(client);
                // The wait ends when ReceiveCallback sees zero bytes, a socket error or an
                // exception, so the reply is only complete once the remote side stops sending.
                receiveDone.WaitOne();

                // Release the socket.
                client.Shutdown(SocketShutdown.Both);
                // Shutdown comes before Close so both directions are ended before the handle is
                // released.
                client.Close();
            }
            catch (Exception e)

            {
                // The null-conditional guard covers the case where the Socket constructor threw
                // and client is still null.
                client?.Close();
            }
        }

        /// <summary>
        /// EndConnect throws if the connection failed; both paths set connectDone so StartClient
        /// can move on either way.
        /// </summary>
        private static void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the socket from the state object.
                Socket client = (Socket)ar.AsyncState;

                // Complete the connection.
                client.EndConnect(ar);
                // Signal that the connection has been made.
                connectDone.Set();
            }
            catch (Exception e)
            {
                connectDone.Set();
            }
        }
        /// <summary>
        /// A fresh StateObject carries the socket, buffer and string builder between repeated
        /// ReceiveCallback calls, so each reply is assembled in its own builder.
        /// </summary>
        private static void Receive(Socket client)
        {
            try
            {
                // Create the state object.
                StateObject state = new StateObject();
                // ReceiveCallback reads the socket back from this field to issue the next receive
                // on the same connection.
                state.workSocket = client;

                // Begin receiving the data from the remote device.
                client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReceiveCallback), state);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Each call appends one chunk as hex and posts another receive on the same state, so
        /// chunks build up in arrival order until a read returns nothing. Only then is the text
        /// published to response and receiveDone set.
        /// </summary>
        private static void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the state object and the client socket 
                // from the asynchronous state object.
                StateObject state = (StateObject)ar.AsyncState;
                // The state object carries both the socket and the text built so far, so no
                // outside field is needed between chunks.
                Socket client = state.workSocket;
                // The overload with an out SocketError is used so socket errors come back as a
                // value here rather than as an exception.
                SocketError outError;
                // Read data from the remote device.
                int bytesRead = client.EndReceive(ar, out outError);
                // Forcing bytesRead to 0 on any socket error sends an error down the same
                // end-of-data branch as a normal close.
                if (outError != SocketError.Success) bytesRead = 0;

                // Example: a 3-byte chunk appends 3 bytes as hex and posts another receive; a
                // later read of 0 bytes ends the loop.
                if (bytesRead > 0)
                {
                    // There might be more data, so store the data received so far.
                    state.sb.Append(Common.getHexStringFromBytes(state.buffer.Take(bytesRead).ToArray()));

                    // Get the rest of the data.
                    client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReceiveCallback), state);
                }
                else
                {
                    // All the data has arrived; put it in response.
                    if (state.sb.Length > 1)
                    {
                        // response is only replaced when more than one character was built up, so
                        // an empty reply leaves the previous value in place.
                        response = state.sb.ToString();
                    }
                    // Signal that all bytes have been received.
                    receiveDone.Set();
                }
            }
            catch (Exception e)
            {
                // Setting the event in the catch keeps StartClient from waiting forever when
                // EndReceive or the next BeginReceive throws.
                receiveDone.Set();
            }
        }
        private static void Send(Socket client, byte[] byteData)
        {
            // The whole array is sent from offset 0, and the socket is passed as state so
            // SendCallback can call EndSend on it.
            client.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback), client);
        }

        private static void SendCallback(IAsyncResult ar)
        {
            try
            {
                Socket client = (Socket)ar.AsyncState;
                // EndSend completes the write and throws on failure; either way sendDone is set so
                // the caller proceeds.
                client.EndSend(ar);
                sendDone.Set();
            }
            catch (Exception e)
            {
                sendDone.Set();
            }
        }
        private void btnLEDOn_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            // The ICC LED is switched on with the value 500 as its second argument; the Off
            // handler passes 0 and the Blink handler passes 500 for the same argument.
            RETURN_CODE rt = IDT_Device.SharedController.device_controlLED_ICC((int)LED_ICC_LIGHTING_ACTION.LED_ON, 500, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Set ICC LED On Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Set ICC LED On failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// The radio group index becomes the baud code sent to the device by adding one. Example:
        /// index 3 sends code 4, which btnGetBaud_Click reports as 9600.
        /// </summary>
        private void btnSetBaud_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            int r = 0;
            r = Controls.Baud_RG.SelectedItem;
            // Indexes 0 and 4 are refused before any device call and only print a message, with no
            // error colour.
            if (r == 0 || r == 4)
            {
                tbOutputAppendText("Invalid Baud Rate Selected" + "\r\n", identValue);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.config_setBaudRate(r + 1, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Set Baud Successful" + "\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Set Baud failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnGetBaud_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            int getBaud = 0;
            RETURN_CODE rt = IDT_Device.SharedController.config_getBaudRate(ref getBaud, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                // Only codes 2, 3, 4, 6, 7, 8 and 9 are mapped to rates; any other code, such as
                // 5, prints nothing at all even though the call succeeded.
                switch (getBaud)
                {
                    case 2: tbOutputAppendText("Baud Rate 2400" + "\r\n", identValue); break;
                    case 3: tbOutputAppendText("Baud Rate 4800" + "\r\n", identValue); break;
                    case 4: tbOutputAppendText("Baud Rate 9600" + "\r\n", identValue); break;
                    case 6: tbOutputAppendText("Baud Rate 19200" + "\r\n", identValue); break;
                    case 7: tbOutputAppendText("Baud Rate 38400" + "\r\n", identValue); break;
                    case 8: tbOutputAppendText("Baud Rate 57600" + "\r\n", identValue); break;
                    case 9: tbOutputAppendText("Baud Rate 115200" + "\r\n", identValue); break;
                }
            }
            else
            {
                tbOutputAppendText("Get Baud failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Builds one text block with up to three sections, unencrypted, encrypted and masked tags
        /// in that order. Each section shows the raw TLV as hex and then tlvToValues output for the
        /// same bytes.
        /// </summary>
        private void btnRetrieveTransactionResult_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            IDTTransactionData ttd = null;
            // The tag list typed into tbRetrieveTags is turned into bytes with Common.getByteArray
            // and sent as the list of tags to return.
            RETURN_CODE rt = IDT_Device.SharedController.emv_retrieveTransactionResult(Common.getByteArray(Controls.tbRetrieveTags.Text.ToString()), ref ttd, identValue);
            // Success needs both a success code and a non-null result object; a success code with
            // a null ttd falls to the error branch.
            if (rt == RETURN_CODE.XST_SUCCESS && ttd != null)
            {
                string temp = ""; 
                // Each section is skipped when its array is null or empty, so a result with no
                // tags appends an empty string.
                if (ttd.emv_unencryptedTags != null && ttd.emv_unencryptedTags.Length > 0)
                { 
                    temp += "\r\n======================== \r\n";
                    temp += "\r\nUnencrypted Tags: \r\n";
                    temp += Common.getHexStringFromBytes(ttd.emv_unencryptedTags) + "\r\n\r\n";
                    temp += tlvToValues(ttd.emv_unencryptedTags);
                    temp += "\r\n======================== \r\n";
                    
                }
                if (ttd.emv_encryptedTags != null && ttd.emv_encryptedTags.Length > 0)
                {
                    temp += "\r\n======================== \r\n";
                    temp += "\r\nEncrypted Tags: \r\n";
                    temp += Common.getHexStringFromBytes(ttd.emv_encryptedTags) + "\r\n\r\n";
                    temp += tlvToValues(ttd.emv_encryptedTags);
                    temp += "\r\n======================== \r\n"; 
                }
                if (ttd.emv_maskedTags != null && ttd.emv_maskedTags.Length > 0)
                {
                    temp += "\r\n======================== \r\n";
                    temp += "\r\nMasked Tags: \r\n";
                    temp += Common.getHexStringFromBytes(ttd.emv_maskedTags) + "\r\n\r\n";
                    temp += tlvToValues(ttd.emv_maskedTags);
                    temp += "\r\n======================== \r\n";
                }
                // All sections are written in a single call, so the block shows as one entry in
                // the output pane.
                tbOutputAppendText(temp, identValue);
            }
            else
            {
                tbOutputAppendText("Retrieve EMV Results failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnLEDOff_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_controlLED_ICC((int)LED_ICC_LIGHTING_ACTION.LED_OFF, 0, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Set ICC LED Off Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Set ICC LED Off failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnLEDBlink_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_controlLED_ICC((int)LED_ICC_LIGHTING_ACTION.LED_BLINK, 500, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Set ICC LED Blink Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Set ICC LED Blink failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// The amount prompt defaults to "1.00"; the currency symbol is always "$" and is only set
        /// when an amount was entered.
        /// </summary>
        private void btngetDebitCredit(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            string inputResult = "";
            string amounttmpstr = null;
            string currencySymbol = null;
            inputResult = InputBox("Please enter amount to display without currency symbol. Will use $", "Amount", "1.00", -1, -1, 1, "Prompt Debit/Credit", 1, 1);
            // "BYPASS" is the value InputBox returns to signal that the user cancelled, so the
            // handler exits without calling the device.
            if (inputResult.Equals("BYPASS")) return;
            // With empty input both currencySymbol and amounttmpstr stay null and are still passed
            // to pin_promptCreditDebit.
            if (inputResult.Length > 0)
            {
                currencySymbol = '$'.ToString();

                amounttmpstr = inputResult;
            }
            // The fixed 20 is passed as the timeout argument of the prompt call.
            RETURN_CODE rt = IDT_Device.SharedController.pin_promptCreditDebit(currencySymbol, amounttmpstr, 20, identValue);

            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Prompt Credit/Debit Executed Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Prompt Credit/Debit failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
        /// <summary>
        /// The suggested PIN block type is "4" when lastEncryptAES is set and "0" otherwise; the
        /// user may change it before it is parsed.
        /// </summary>
        private void btnEncryptedPIN_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            string inputResult = "0";
            if (lastEncryptAES)
                inputResult = "4";
            inputResult = InputBox("Please enter PIN Block type.", "PIN Block", inputResult, -1, -1, 1, "Get Encrypted PIN", 1, 1);
            if (inputResult.Equals("BYPASS")) return;
            if (inputResult.Length == 0)
            {
                tbOutputAppendText("No PIN Block specified.  " + "\r\n", identValue);
                return;
            }

            int pinBlock = 0;
            try
            {
                // Convert.ToInt32 throws on text such as "abc" or on values beyond the int range,
                // and both cases land in the catch below.
                pinBlock = System.Convert.ToInt32(inputResult);
            }
            catch
            {
                tbOutputAppendText("Invalid PIN Block specified.  " + "\r\n", identValue);
                return;
            }

            // The parsed block type goes to pin_getEncryptedOnlinePIN with a fixed 4 as its second
            // argument.
            RETURN_CODE rt = IDT_Device.SharedController.pin_getEncryptedOnlinePIN(pinBlock, 4, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Enter Pin Executed Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enter Pin Executed failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
        private void btnEncryptedPIN_Click2(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            string inputResult = InputBox("TDES or AES PEK?", "Encryption", "TDES", -1, -1, 1, "Get Encrypted PIN ", 1, 2);
            if (inputResult.Equals("BYPASS")) return;
            if (inputResult.Length == 0)
            {
                tbOutputAppendText("No encryption specified.  " + "\r\n", identValue);
                return;
            }

            // Only "AES" in any case selects AES; any other text, including a typo, selects TDES.
            bool aes = inputResult.ToUpper().Equals("AES");
            // The PAN prompt defaults to a 16-digit number, and any non-empty text is passed
            // through unchecked.
            inputResult = InputBox("Enter PAN", "PAN", "4111111111111111", -1, -1, 1, "Get Encrypted PIN ", 2, 2);
            if (inputResult.Equals("BYPASS")) return;
            if (inputResult.Length == 0)
            {
                tbOutputAppendText("No PAN specified.  " + "\r\n", identValue);
                return;
            }

            // A fixed first argument of 1, prompt text "Enter PIN" and 30 are sent with the chosen
            // PAN and key type.
            RETURN_CODE rt = IDT_Device.SharedController.pin_getEncryptedPIN(1, inputResult, "Enter PIN", 30, aes, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Enter Pin Executed Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enter Pin Executed failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Gathers every option for pin_capturePinExt from the form controls and fixes bad input
        /// where it can before calling the device. A bad timeout is replaced, while a bad PIN
        /// length aborts the call.
        /// </summary>
        private void btnEncryptedPIN3_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            // An empty timeout becomes "0", so 0 is what reaches the device in that case.
            if (Controls.tbTimeout.Text.ToString().Length == 0) Controls.tbTimeout.Text = "0";
            try
            {
                // The converted value is thrown away; the call only tests that the text parses.
                // Example: "abc" throws and the box is reset to "30".
                Convert.ToInt32(Controls.tbTimeout.Text.ToString());
            }
            catch
            {
                Controls.tbTimeout.Text = "30";
            }
            byte b = 0;

            // Indexes 0 to 9 map to the keypad option flags; any other index leaves b at 0.
            switch (Controls.Pin_RG.SelectedItem)
            {
                case 0: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD; break;
                case 1: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_ZERO_ENABLED; break;
                case 2: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_OPTIONAL_PIN; break;
                case 3: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_ZERO_ENABLED_OPTIONAL_PIN; break;
                case 4: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_DOUBLE_ZERO; break;
                case 5: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_DOUBLE_ZERO_ZERO_ENABLED; break;
                case 6: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_BYPASS_ENABLED; break;
                case 7: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_BYPASS_ENABLED_ZERO_ENABLED; break;
                case 8: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_BYPASS_ENABLED_OPTIONAL_PIN; break;
                case 9: b = (byte)PIN_PANLESS_KEYPAD_OPTIONS.IGNORE_PAN_PAD_BYPASS_ENABLED_ZERO_ENABLED_OPTIONAL_PIN; break;
            }
            string PANString = Controls.pinPAN.Text.ToString();
            // An empty PAN is sent as null rather than as an empty string.
            if (PANString.Length == 0) PANString = null;
            int pinMin = 0;
            int pinMax = 0;
            try
            {
                // Both lengths are parsed inside one try, so a bad value in either box aborts the
                // call; the minimum is not compared with the maximum.
                pinMin = Convert.ToInt32(Controls.pinMin.Text.ToString());
                pinMax = Convert.ToInt32(Controls.pinMax.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid PIN Length specified.  " + "\r\n", identValue);
                return;
            }
            // The timeout text is parsed again here, and the checks above ensure it now holds a
            // valid integer.
            RETURN_CODE rt = IDT_Device.SharedController.pin_capturePinExt(Convert.ToInt32(Controls.tbTimeout.Text.ToString()), b, PANString, pinMin, pinMax, Controls.pinMessage1.Text.ToString(), Controls.pinMessage2.Text.ToString(), Controls.pinVerify1.Text.ToString(), Controls.pinVerify2.Text.ToString(), identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Enter Pin Executed Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enter Pin Executed failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnEncryptedPIN2_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            // Every argument is fixed, including the PAN and the lengths 4 and 12, so this handler
            // does not read any form input.
            RETURN_CODE rt = IDT_Device.SharedController.pin_capturePin_ext(15, 17, "4111111111111111", 4, 12, null, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Enter Pin Executed Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enter Pin Executed failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnEncryptedPIN_SP2_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            // Every argument is fixed, with a null third argument and language code "EN"; no form
            // input is read.
            RETURN_CODE rt = IDT_Device.SharedController.pin_getPIN(1,1,null,30, 60, "EN", identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Enter Pin Executed Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enter Pin Executed failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnFlushTrackData(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.msr_flushTrackData(identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Flush Track Data Executed Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Flush Track Data  failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnEnablePassthrough_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            // true turns passthrough on; the result is only reported and connectedDevices is not
            // changed, unlike the L100 and L80 handlers.
            RETURN_CODE rt = IDT_Device.SharedController.device_enablePassThrough(true, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Enable Passthrough Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enable Passthrough failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnEnableL100Passthrough_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_enableL100PassThrough(true, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                // The lock keeps other code that locks connectedDevices from seeing the entry
                // missing between Remove and Add.
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(identValue))
                    {
                        IDT_Device.connectionInfo ci = connectedDevices[identValue];
                        ci.isL100Passthrough = true;
                        connectedDevices.Remove(identValue);
                        // Removing and re-adding under the same key stores the changed ci in the
                        // dictionary, so the passthrough flag read later comes from the updated
                        // entry.
                        connectedDevices.Add(identValue, ci);
                        // The tree view is rebuilt inside the lock so it reads the updated entry.
                        buildTreeView(0);
                    }
                }
                tbOutputAppendText("Enable L100 Passthrough Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enable L100 Passthrough failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void btnEnableL80Passthrough_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_enableL80PassThrough(true, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                // Same update as the L100 handler, but it sets isL80Passthrough; nothing changes
                // when the device id is not in the dictionary.
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(identValue))
                    {
                        IDT_Device.connectionInfo ci = connectedDevices[identValue];
                        ci.isL80Passthrough = true;
                        connectedDevices.Remove(identValue);
                        connectedDevices.Add(identValue, ci);
                        buildTreeView(0);
                    }
                }
                tbOutputAppendText("Enable L80 Passthrough Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Enable L80 Passthrough failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void FeliCaAuthentication(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            // The shared f_command box is read as the key text; the two FeliCa handlers below read
            // the same box for their own input.
            string key = (string)Controls.f_command.Text;

            byte[] key_byte = null;
            try
            {
                // A parse failure and an empty result print the same message, so the user cannot
                // tell from the output which one occurred.
                key_byte = Common.getByteArray(key);
            }
            catch
            {
                tbOutputAppendText("Invalid Key Data\r\n", identValue);
                return;
            }

            // Empty text is refused here too, so the SDK is never called with an empty key.
            if (key_byte == null || key_byte.Length == 0)
            {
                tbOutputAppendText("Invalid Key Data\r\n", identValue);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.felica_authentication(key_byte, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Felica Authentication Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Felica Authentication failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void FeliCaRequestService(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            byte[] node_code = null;
            string node_code_string = (string)Controls.f_command.Text;
            try
            {
                node_code = Common.getByteArray(node_code_string);
            }
            catch
            {
                tbOutputAppendText("Invalid Node Code Data\r\n", identValue);
                return;
            }

            if (node_code == null || node_code.Length == 0)
            {
                tbOutputAppendText("Invalid Node Code Data\r\n", identValue);
                return;
            }

            byte[] versionList = null;
            // versionList is filled through ref; on success it is printed as hex only when it is
            // not null.
            RETURN_CODE rt = IDT_Device.SharedController.felica_requestService(node_code, ref versionList, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Felica Request Service Successful\r\n", identValue);
                if (versionList != null)
                {
                    tbOutputAppendText(Common.getHexStringFromBytes(versionList) + "\r\n", identValue);
                }
            }
            else
            {
                tbOutputAppendText("Felica Request Service failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);

            }
        }

        private void FeliCaSendCommand(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            byte[] send_buffer = null;
            // The whole text of f_command is sent as one raw command once it parses to at least
            // one byte.
            string send_buffer_string = (string)Controls.f_command.Text;
            try
            {
                send_buffer = Common.getByteArray(send_buffer_string);
            }
            catch
            {
                tbOutputAppendText("Invalid Command Data\r\n", identValue);
                return;
            }

            if (send_buffer == null || send_buffer.Length == 0)
            {
                tbOutputAppendText("Invalid Command Data\r\n", identValue);
                return;
            }

            byte[] recv_buffer = null;
            // The reply comes back through recv_buffer; a success with a null buffer prints only
            // the success line.
            RETURN_CODE rt = IDT_Device.SharedController.felica_SendCommand(send_buffer, ref recv_buffer, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Felica Command Successful\r\n", identValue);
                if (recv_buffer != null)
                {
                    tbOutputAppendText(Common.getHexStringFromBytes(recv_buffer) + "\r\n", identValue);
                }
            }
            else
            {
                tbOutputAppendText("Felica Command failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Both inputs are checked before the write: block data must parse to a non-empty byte
        /// array, and the block number must parse as an int.
        /// </summary>
        private void FeliCaWritewMac(object sender, EventArgs e)
        {
            string identValue = getIdentValue();

            byte[] block = null;
            try
            {
                block = Common.getByteArray(Controls.f_block.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Block\r\n", identValue);
                return;
            }

            if (block == null || block.Length == 0)
            {
                tbOutputAppendText("Invalid Block\r\n", identValue);
                return;
            }


            int block_number = 0;
            try
            {
                // Convert.ToInt32 accepts negative numbers, so the only check here is that the
                // text parses as an int.
                block_number = Convert.ToInt32(Controls.f_blockNumber.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Block Number \r\n", identValue);
                return;

            }

            // The block number is passed first and the block bytes second, exactly as parsed from
            // the form.
            RETURN_CODE rt = IDT_Device.SharedController.felica_writeWithMac(block_number, block, identValue);
            if (rt == RETURN_CODE.XST_SUCCESS)
            {
                tbOutputAppendText("Felica Write with Mac Successful\r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Felica Write with Mac failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
    
    
    }
}
