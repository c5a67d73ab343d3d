/*
 * Drives a connected card reader through the shared controller from a text-based demo UI: each
 * handler reads the current identifier with getIdentValue, sends one or more device commands, and
 * writes the result or a formatted error to the output pane. Failures print the return code as hex
 * plus its error string and then call checkLastExtendedErrorCode. Raw commands, arm-to-read and
 * all-settings requests go through device_sendDataCommand_ext after calcNextITP or calcNextNGA has
 * been called for that identifier. Polling runs on a background thread that loops while the shared
 * keepInLoop flag stays true; StopPollingData clears that flag and rebuilds the tree view. Other
 * handlers read or set date and time, clear PAN digits, expiration masking, ICC DUKPT key format
 * and swipe encryption, and decode the six-byte card reader status.
 */
using System;
using System.Collections.Generic;
using Terminal.Gui;
using IDTechSDK;
using System.Text;
using System.Threading;

namespace USDKDemo
{
    partial class SDKDemo
    {
       
        /// <summary>
        /// Sends a fixed list of hex command strings one after another and prints each response in
        /// hex under its label. All calls share one response buffer passed by ref, and return codes
        /// are not inspected, so each line shows the buffer as that call left it. The order of the
        /// sends matches the order of the output lines.
        /// </summary>
        private void btnUniPayScript(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            byte[] bytRespData = new byte[0];
            IDT_Device.SharedController.device_sendDataCommand("7831", true, ref bytRespData);
            tbOutputAppendText("Get FW Version: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("784630", true, ref bytRespData);
            tbOutputAppendText("Key Status: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("78520102", true, ref bytRespData);
            tbOutputAppendText("Key Type: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("78520103", true, ref bytRespData);
            tbOutputAppendText("Encryption Mode: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("72520104", true, ref bytRespData);
            tbOutputAppendText("Card Type: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("72520105", true, ref bytRespData);
            tbOutputAppendText("L1 Transaction Timeout: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("72520120", true, ref bytRespData);
            tbOutputAppendText("Prefix, postfix PAN: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("72520121", true, ref bytRespData);
            tbOutputAppendText("ASCII Mask CharID: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("72520122", true, ref bytRespData);
            tbOutputAppendText("BCD Mask CharID: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("725200", true, ref bytRespData);
            tbOutputAppendText("ICC Settings: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("735200", true, ref bytRespData);
            tbOutputAppendText("MSR Settings: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("7D5200", true, ref bytRespData);
            tbOutputAppendText("AudioJack Setting: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("72520103", true, ref bytRespData);
            tbOutputAppendText("ICC Voltage: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("73520149", true, ref bytRespData);
            tbOutputAppendText("PrePAN: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("73520150", true, ref bytRespData);
            tbOutputAppendText("DispExpDate: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("7352017E", true, ref bytRespData);
            tbOutputAppendText("SecurityLevel: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("73520184", true, ref bytRespData);
            tbOutputAppendText("EnOption: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);

            IDT_Device.SharedController.device_sendDataCommand("73520186", true, ref bytRespData);
            tbOutputAppendText("MaskOption: " + Common.getHexStringFromBytes(bytRespData) + "\r\n", ident);
        }

        /// <summary>
        /// Builds a command from the command box, or from the ASCII box when that box is not empty,
        /// and sends it with the chosen mode, timeout and no-response option. Success prints the
        /// response twice, first as hex and then as printable text.
        /// </summary>
        private void btnSendDataCommand_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            byte[] resp = null;
            // An empty command box ends the handler, even when the ASCII box has text.
            if (Controls.tbCommand.Text.ToString().Length == 0)
                return;

            // Spaces are removed so that input such as "78 31" becomes "7831".
            string command = Controls.tbCommand.Text.ToString().Replace(" ", "");
            // A non-empty ASCII box replaces the hex command: its text is encoded as ASCII and
            // turned into hex, so "AB" becomes "4142".
            if (Controls.tbCommandAscii.Text.ToString().Length > 0)
                command = Common.getHexStringFromBytes(Encoding.ASCII.GetBytes(Controls.tbCommandAscii.Text.ToString()));


            Boolean isNGA = false, isITP = false;


            // The radio group picks the mode: item 1 sets NGA, item 2 sets ITP, and any other item
            // leaves both false.
            if (Controls.NGA_RG.SelectedItem == 2)
                isITP = true;
            if (Controls.NGA_RG.SelectedItem == 1)
                isNGA = true;

            int timeout = 0;
            try
            {
                // Convert.ToInt32 throws on empty or non-numeric text and on values outside the
                // int range; the catch reports this and sends nothing.
                timeout = Convert.ToInt32(Controls.tbTimout.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Timeout\r\n", ident);
                return;
            }

            // Both calcNext calls run before the send, each with its own flag; the send's second
            // argument is true when either mode is selected.
            IDT_Device.calcNextITP(isITP, ident);
            IDT_Device.calcNextNGA(isNGA, ident);
            RETURN_CODE rt = IDT_Device.SharedController.device_sendDataCommand_ext(command, (isITP || isNGA), ref resp,
                timeout, Controls.cbNoResponse.Checked, ident);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Send Command Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
            else
            {
                // Hex is printed before the loop below, because that loop overwrites resp in
                // place.
                tbOutputAppendText("Send Command Response HEX: " + Common.getHexStringFromBytes(resp) + "\r\n", ident);
                // Bytes below 32 or above 125 become 63 ('?'), so 0x41 stays 'A' and 0x0D prints
                // as '?'; 126 ('~') is also replaced.
                for (int i = 0; i < resp.Length; i++)
                    if (resp[i] < 32 || resp[i] > 125)
                        resp[i] = 63;
                tbOutputAppendText("Send Command Response ASCII: " + System.Text.Encoding.UTF8.GetString(resp) + "\r\n", ident);
            }
        }

        /// <summary>
        /// Sends the fixed command string "500130" with a 3000 timeout and expects a response, then
        /// reports only success or failure; the response bytes are not printed.
        /// </summary>
        private void ArmToRead()
        {
            String ident = getIdentValue();
            String strData = "500130";
            byte[] resp = new byte[0];
            // calcNextITP is called with true, yet the send below passes false as its second
            // argument.
            IDT_Device.calcNextITP( true, ident);
            RETURN_CODE rt = IDT_Device.SharedController.device_sendDataCommand_ext(strData, false, ref resp,
                3000, false, ident);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Arm to Read Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
            else
            {
                tbOutputAppendText("Arm to Read Success:\r\n", ident);
            }
        }

        /// <summary>
        /// Sends the fixed command string "521F" the same way as ArmToRead, but prints the response
        /// as hex when the call succeeds.
        /// </summary>
        private void AllSettings()
        {
            String ident = getIdentValue();
            String strData = "521F";
            byte[] resp = new byte[0];
            IDT_Device.calcNextITP(true, ident);
            RETURN_CODE rt = IDT_Device.SharedController.device_sendDataCommand_ext(strData, false, ref resp,
                3000, false, ident);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("All Settings Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
            else
            {
                tbOutputAppendText("All Settings: " + Common.getHexStringFromBytes(resp) + "\r\n", ident);
            }
        }

        /// <summary>
        /// Builds the tree view with buildSecureMagTree2 first, then starts the polling loop on a
        /// background thread so the handler returns at once. As a background thread it does not
        /// keep the process alive when the application exits.
        /// </summary>
        private void StartPollingData()
        {
        
            buildSecureMagTree2();
            Thread thread = new Thread(StartPollingDataThread) { IsBackground = true };
            thread.Start();
        }


        /// <summary>
        /// Polling loop: it sets keepInLoop, calls calcNextITP once, then sends "510130" repeatedly
        /// until keepInLoop is cleared, either by StopPollingData or by a single-byte response of
        /// 6.
        /// </summary>
        private void StartPollingDataThread()
        {
            String ident = getIdentValue();

            // keepInLoop is set here, inside the thread, so a StopPollingData call that runs
            // before this line is overwritten and polling starts anyway.
            keepInLoop = true;
            String strData = "510130";
            byte[] resp = new byte[0];

            IDT_Device.calcNextITP(true, ident);
            while (keepInLoop)
            {
                // The same resp array is passed by ref on every pass; a failed call leaves the
                // loop running and is not reported.
                RETURN_CODE rt = IDT_Device.SharedController.device_sendDataCommand_ext(strData, true, ref resp,
                    3000, false, ident);

                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    // Output goes through SetOutputText, not tbOutputAppendText as the other
                    // handlers use.
                    SetOutputText("Captured Polling Data: " + Common.getHexStringFromBytes(resp) + "\r\n", ident);

                    // Only a response of exactly one byte with value 6 stops polling; longer
                    // responses are printed and the loop continues.
                    if (resp != null && resp.Length == 1)
                        if (resp[0] == 6)
                        {
                            keepInLoop = false;
                            StopPollingData(ident);
                        }
                }
                // Waits 500 between sends after both successful and failed calls; the loop checks
                // keepInLoop only after this pause.
                Common.pause(500);
            }
        }


        /// <summary>
        /// Clears the shared flag that StartPollingDataThread checks and rebuilds the tree view
        /// with buildTreeView(0). It can be called from the polling thread itself. The ident
        /// argument is not used.
        /// </summary>
        private void StopPollingData(string ident)
        {
            keepInLoop = false;
           
            buildTreeView(0);


        }

        /// <summary>
        /// Reads the task ID, sub-function ID and data boxes as byte arrays and sends them through
        /// device_sendMacDataCommand, then prints the response as hex and as printable text.
        /// </summary>
        private void btnSendMacDataCommand_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            // Task ID and function ID are both required; the data box may be empty.
            if (Controls.tbTaskID.Text.ToString().Length == 0)
                return;

            if (Controls.tbFID.Text.ToString().Length == 0)
                return;

            byte[] taskID = Common.getByteArray(Controls.tbTaskID.Text.ToString());
            byte[] subFuncID = Common.getByteArray(Controls.tbFID.Text.ToString());
            byte[] data = Common.getByteArray(Controls.tbMacData.Text.ToString());
            byte[] resp = new byte[0];

            // Only the first byte of the parsed task ID is sent; the whole function ID array is
            // passed as the sub-function.
            RETURN_CODE rt = IDT_Device.SharedController.device_sendMacDataCommand(taskID[0], subFuncID,
                data, Controls.cbMacData.Checked, ref resp, ident);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Send Mac Command Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
            else
            {
                tbOutputAppendText("Send Mac Command Response HEX: " + Common.getHexStringFromBytes(resp) + "\r\n", ident);
                // Uses the same in-place '?' replacement as btnSendDataCommand_Click, after the
                // hex line has been written.
                for (int i = 0; i < resp.Length; i++)
                    if (resp[i] < 32 || resp[i] > 125)
                        resp[i] = 63;
                tbOutputAppendText("Send Mac Command Response ASCII: " + System.Text.Encoding.UTF8.GetString(resp) + "\r\n", ident);
            }
        }

        /// <summary>
        /// Calls device_setDateTime with no date or time value from the UI, so the value written
        /// comes from inside the controller call.
        /// </summary>
        private void btnsetDateTime_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setDateTime(ident);
            if (rt != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Date Time Unsuccessful0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
            else
                tbOutputAppendText("Set Date Time Successful\r\n", ident);
        }

        /// <summary>
        /// Reads the reader status and decodes it bit by bit into one output line per set flag. The
        /// decoding runs only when the call succeeds and returns exactly six bytes. A success with
        /// any other length goes to the error branch, which then prints the success code.
        /// </summary>
        private void btnpollCardReader_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            byte[] pollData = null;

            RETURN_CODE rt = IDT_Device.SharedController.device_pollCardReader(ref pollData, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS && pollData != null && pollData.Length == 6)
            {
                tbOutputAppendText("Poll Card Reader Successful: " + Common.getHexStringFromBytes(pollData) + "\r\n", ident);
                // Byte 0 holds key validity flags; bits 0x10 and 0x20 are not decoded.
                if ((pollData[0] & 0x01) == 0x01)
                    tbOutputAppendText("Device Manufacturing CA data valid\r\n", ident);
                if ((pollData[0] & 0x02) == 0x02)
                    tbOutputAppendText("Device Manufacturing Secure data valid\r\n", ident);
                if ((pollData[0] & 0x04) == 0x04)
                    tbOutputAppendText("HOST_CR_MASTER_DUKPT Key valid\r\n", ident);
                if ((pollData[0] & 0x08) == 0x08)
                    tbOutputAppendText("HOST_CR_MAC Keys valid(Authenticated)\r\n", ident);
                if ((pollData[0] & 0x40) == 0x40)
                    tbOutputAppendText("DATA_DUKPT Key Valid\r\n", ident);
                if ((pollData[0] & 0x80) == 0x80)
                    tbOutputAppendText("Key is initialized (MFK and RSA Key pairs)\r\n", ident);

                // Byte 1 holds further key flags; bits 0x02, 0x40 and 0x80 are not decoded.
                if ((pollData[1] & 0x01) == 0x01)
                    tbOutputAppendText("Firmware Key Valid\r\n", ident);
                if ((pollData[1] & 0x04) == 0x04)
                    tbOutputAppendText("CR_PINPAD_MASTER_DUKPT Key valid\r\n", ident);
                if ((pollData[1] & 0x08) == 0x08)
                    tbOutputAppendText("CR_PINPAD_MAC Keys valid(Authenticated)\r\n", ident);
                if ((pollData[1] & 0x10) == 0x10)
                    tbOutputAppendText("DATA Pairing DUKPT Key valid\r\n", ident);
                if ((pollData[1] & 0x20) == 0x20)
                    tbOutputAppendText("PIN Pairing DUKPT Key Valid\r\n", ident);

                // Byte 2 holds tamper and sensor error flags; bit 0x01 is not decoded.
                if ((pollData[2] & 0x02) == 0x02)
                    tbOutputAppendText("Tamper Switch #1 Error\r\n", ident);
                if ((pollData[2] & 0x04) == 0x04)
                    tbOutputAppendText("Battery Backup Error\r\n", ident);
                if ((pollData[2] & 0x08) == 0x08)
                    tbOutputAppendText("Temperature Error\r\n", ident);
                if ((pollData[2] & 0x10) == 0x10)
                    tbOutputAppendText("Voltage Sensor Error\r\n", ident);
                if ((pollData[2] & 0x20) == 0x20)
                    tbOutputAppendText("Firmware Authentication Error\r\n", ident);
                if ((pollData[2] & 0x40) == 0x40)
                    tbOutputAppendText("Tamper Switch #2 Error\r\n", ident);
                if ((pollData[2] & 0x80) == 0x80)
                    tbOutputAppendText("Removal Tamper Error\r\n", ident);

                // Byte 3 is split into nibbles: the high nibble gives whole volts and the low
                // nibble gives tenths, so 0x36 prints "3.6V". A low nibble above 9 still prints as
                // a number, so 0x3C prints "3.12V".
                int volts = pollData[3] >> 4; int tenths = pollData[3] & 0x0F;
                tbOutputAppendText("Battery Voltage " + volts.ToString() + "." + tenths.ToString() + "V\r\n", ident);

                // Byte 4 holds log, card and sensor state flags.
                if ((pollData[4] & 0x01) == 0x01)
                    tbOutputAppendText("Log is Full\r\n", ident);
                if ((pollData[4] & 0x02) == 0x02)
                    tbOutputAppendText("Mag Data Present\r\n", ident);

                if ((pollData[4] & 0x04) == 0x04)
                    tbOutputAppendText("Card Insert\r\n", ident);
                if ((pollData[4] & 0x08) == 0x08)
                    tbOutputAppendText("Removal Sensor Disconnected\r\n", ident);
                if ((pollData[4] & 0x10) == 0x10)
                    tbOutputAppendText("Card Seated\r\n", ident);
                if ((pollData[4] & 0x20) == 0x20)
                    tbOutputAppendText("Latch Mechanism Active\r\n", ident);
                if ((pollData[4] & 0x40) == 0x40)
                    tbOutputAppendText("Removal Sensor Active\r\n", ident);
                if ((pollData[4] & 0x80) == 0x80)
                    tbOutputAppendText("Tamper Detector Active\r\n", ident);

                // Byte 5 holds connection and firmware flags; bits 0x08, 0x40 and 0x80 each print
                // one of two texts, so those three lines always appear.
                if ((pollData[5] & 0x01) == 0x01)
                    tbOutputAppendText("SAM Available\r\n", ident);
                if ((pollData[5] & 0x02) == 0x02)
                    tbOutputAppendText("Chip Card Reader Available\r\n", ident);
                if ((pollData[5] & 0x04) == 0x04)
                    tbOutputAppendText("Host Connected\r\n", ident);
                if ((pollData[5] & 0x08) == 0x08)
                    tbOutputAppendText("Production Certificates\r\n", ident);
                else
                    tbOutputAppendText("Test Certificates\r\n", ident);
                if ((pollData[5] & 0x10) == 0x10)
                    tbOutputAppendText("PINPAD connected\r\n", ident);
                if ((pollData[5] & 0x20) == 0x20)
                    tbOutputAppendText("MSR Header connected\r\n", ident);
                if ((pollData[5] & 0x40) == 0x40)
                    tbOutputAppendText("K21 Production Firmware\r\n", ident);
                else
                    tbOutputAppendText("K21 Manufacture Firmware\r\n", ident);

                if ((pollData[5] & 0x80) == 0x80)
                    tbOutputAppendText("MAXQ Production Firmware\r\n", ident);
                else
                    tbOutputAppendText("MAXQ Manufacture Firmware\r\n", ident);

            }
            else
            {
                tbOutputAppendText("Poll Card Reader Unsuccessful0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }


        /// <summary>
        /// Reads the device date and time and prints it as month/day/year and hour:minute:second.
        /// The returned bytes are turned into hex and read as pairs of digits.
        /// </summary>
        private void btngetDateTime_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            byte[] getData = null;
            RETURN_CODE rt = IDT_Device.SharedController.device_getDateTime(ref getData, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS && getData != null)
            {
                // The first six bytes are read as hex pairs, so a result whose hex begins
                // "AABBCCDDEEFF" prints as "BB/CC/20AA  DD:EE:FF"; the year pair always gets "20"
                // added in front.
                string strdatetime = Common.getHexStringFromBytes(getData);
                tbOutputAppendText("Get Date Time Successful " +
                    strdatetime.Substring(2, 2) + "/" + strdatetime.Substring(4, 2) + "/20" + strdatetime.Substring(0, 2) + "  " +
                    strdatetime.Substring(6, 2) + ":" + strdatetime.Substring(8, 2) + ":" + strdatetime.Substring(10, 2) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Date Time Unsuccessful0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets the ICC DUKPT key format to 0, which this handler labels TDES.
        /// </summary>
        private void btnTDES_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setKeyFormatForICCDUKPT(0, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Format TDES Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Format TDES Unsuccessful: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets the ICC DUKPT key format to 1, which this handler labels AES.
        /// </summary>
        private void btnAES_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setKeyFormatForICCDUKPT(1, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Format AES Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Format AES Unsuccessful: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Calls pin_getPAN with fixed arguments and reports only whether the call was accepted; no
        /// PAN data is read or printed here.
        /// </summary>
        private void btnGetPAN(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.pin_getPAN(true, 120, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Get PAN Executed Successfully\r\n", ident);
            else
            {
                tbOutputAppendText("Get PAN Unsuccessful: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Prompts for the number of clear PAN digits and sends it as one byte with
        /// msr_setClearPANID.
        /// </summary>
        private void btnSetPAN_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            string clearPan = InputBox("Clear Pan", "Set Clear Pan Digits", "", -1, -1, 1, "Set PAN Clear Digits", 1, 1);

            // The InputBox result "BYPASS" ends the handler without sending anything.
            if (clearPan.Equals("BYPASS"))
                return;

            RETURN_CODE rt = 0;
            try
            {
                // Convert.ToByte accepts only decimal text from 0 to 255, so "4" sends 4 while
                // "300" or "x" is reported as invalid. The catch also covers any exception thrown
                // by msr_setClearPANID.
                byte bytClearPan = Convert.ToByte(clearPan);
                rt = IDT_Device.SharedController.msr_setClearPANID(bytClearPan, ident);    
            }
            catch
            {
                tbOutputAppendText("Invalid Clear Pan Digits\r\n", ident);
                return;
            }

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Set Clear Pan Digits Successful\r\n", ident);
            else
            {
                tbOutputAppendText("Set Clear Pan Digits Unsuccessful0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the clear-PAN-digit setting into one byte and prints it as a decimal number.
        /// </summary>
        private void btnGetClearPAN_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            byte bytClearPanID = 0;
            RETURN_CODE rt = IDT_Device.SharedController.msr_getClearPANID(ref bytClearPanID, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Get Clear PAN Digits Response: " + bytClearPanID + "\r\n", ident);
            else
            {
                tbOutputAppendText("Get Clear PAN Digits Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Reads the expiration mask byte; only 0x30 counts as masked, and every other value,
        /// including 0, prints as unmasked.
        /// </summary>
        private void btnGetExpirationMask_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            byte bytMaskExp = 0;
            RETURN_CODE rt = IDT_Device.SharedController.msr_getExpirationMask(ref bytMaskExp, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Expiration Masking: " + (bytMaskExp == 0x30 ? "Masked" : "Unmasked") + "\r\n", ident);
            else
            {
                tbOutputAppendText("Expiration Masking Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }


        /// <summary>
        /// Turns expiration masking on by passing true to msr_setExpirationMask; btnUnmaskExp_Click
        /// passes false to turn it off.
        /// </summary>
        private void btnMaskExp_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.msr_setExpirationMask(true, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Set Expiration Mask Successful\r\n", ident);
            else
            {
                tbOutputAppendText("Set Expiration Mask Unsuccessful0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        private void btnUnmaskExp_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.msr_setExpirationMask(false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Set Expiration Unmask Successful\r\n", ident);
            else
            {
                tbOutputAppendText("Set Expiration Unmask Unsuccessful0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets swipe encryption with the raw value 1, which this handler labels TDES.
        /// </summary>
        private void btnSwipeTDES_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.msr_setSwipeEncryption(1, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Set Swipe Encryption TDES Successful\r\n", ident);
            else
            {
                tbOutputAppendText("Set Swipe Encryption TDES Unsuccessful: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets swipe encryption with the raw value 2, which this handler labels AES.
        /// </summary>
        private void btnSwipeAES_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.msr_setSwipeEncryption(2, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Set Swipe Encryption AES Successful\r\n", ident);
            else
            {
                tbOutputAppendText("Set Swipe Encryption AES Unsuccessful: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the swipe encryption setting. The getter reports it as the ASCII digits '1' to '3'
        /// (0x31 to 0x33), while the setters above pass the raw numbers 1 and 2.
        /// </summary>
        private void btnSwipeEncryption_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            byte bytSwipeEnc = 0;
            RETURN_CODE rt = IDT_Device.SharedController.msr_getSwipeEncryption(ref bytSwipeEnc, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Any value other than 0x31, 0x32 or 0x33, including 0, prints as None.
                if (bytSwipeEnc == 0x31)
                    tbOutputAppendText("Swipe Encryption for MSR: TDES" + "\r\n", ident);
                else if (bytSwipeEnc == 0x32)
                    tbOutputAppendText("Swipe Encryption for MSR: AES" + "\r\n", ident);
                else if (bytSwipeEnc == 0x33)
                    tbOutputAppendText("Swipe Encryption for MSR: TransArmor RSA Encryption" + "\r\n", ident);
                else
                    tbOutputAppendText("Swipe Encryption for MSR: None" + "\r\n", ident);
            }
            else
                tbOutputAppendText("Swipe Encryption for MSR  Fail Error Code: 0x" +
                    string.Format("{0:X}", (ushort)rt) + "\n\r", ident);
        }
    }
}
