/*
 * Demo handlers for remote key injection (RKI), device information, key slot configuration, ICC
 * power and status, PIN-pad prompts and an LCD slideshow, each driving the IDTechSDK shared
 * controller and reporting to the output pane. Most handlers follow the same path: read the device
 * ident with getIdentValue, call one SDK method with it, then either print the result or print the
 * return code in hex with its error string and call checkLastExtendedErrorCode with the same
 * ident. The RKI entry points call updateURL first, collect a key type or key name through
 * InputBox prompts, and hand off to a shared worker that makes the device call. Any InputBox
 * answer equal to "BYPASS" ends a flow silently, before any device call is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IDTechSDK;
using System.Threading;
using Terminal.Gui;

namespace USDKDemo
{
    partial class SDKDemo
    {
        /// <summary>
        /// Starts RKI with a numeric type the caller already chose, so unlike RKI() it asks for
        /// nothing. It reads the ident and runs updateURL before the device call and passes true as
        /// the last argument to device_StartRKI. A success code only means the process started, so
        /// the message asks the user to wait.
        /// </summary>
        private void SymmetricRKI(int type)
        {
            string  ident = getIdentValue();
            updateURL();
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_StartRKI(type, ident, true);

            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("\r\nRKI Successful Staring RKI Process.  Please Wait...", ident, null);

            }
            else
            {
                // The return code is cast to ushort and formatted with {0:X}, which has no width
                // or padding, so a code of value 10 prints as "0xA" and not "0x000A". The same
                // format is used by every failure message in this file.
                tbOutputAppendText("RKI Fail Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                

                // The lookup of the last extended error uses the same ident as the failed call, so
                // it reads the state of the device that just failed.
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Interactive RKI. It asks for a key type and then a key name, confirms when the name is
        /// empty, and calls device_RemoteKeyInjection with the parsed type. The two InputBox calls
        /// share the title "RKI Request" and differ in their last two arguments (1, 2, then 2, 2).
        /// </summary>
        private void RKI()
        {
            string ident = getIdentValue();
            updateURL();
            // The prompt text lists types 1 to 7 and suggests "7" as the default answer.
            string response = InputBox("Please enter RKI Type (1-7):\r\n" +
                                      "  1 = Rev. A Production\r\n" +
                                      "  2 = Rev. B Production\r\n" +
                                      "  3 = PKI Production\r\n" +
                                      "  4 = Rev. A Demo\r\n" +
                                      "  5 = Rev. B Demo\r\n" +
                                      "  6 = PKI Demo\r\n" +
                                      "  7 = Query Server For Key Type\r\n" +
                                      "\r\n",
                                      "RKI", "7", -1, -1, 1, "RKI Request", 1, 2);

            // A "BYPASS" answer returns before any parsing or output, so a cancelled prompt leaves
            // the output pane unchanged.
            if (response.Equals("BYPASS"))
                return;

            int type = 0;

            try
            {
                // Convert.ToInt32 throws on text that is not a whole number, for example "abc" or
                // "", and the catch turns that into "Invalid RKI Selection". It does not check the
                // range, so an answer such as "9" or "-1" parses and is passed on.
                type = Convert.ToInt32(response);
            }
            catch
            {
                tbOutputAppendText("Invalid RKI Selection", ident, null);
                return;
            }

            // An empty key name is allowed here. The block below turns it into a Yes/No
            // confirmation rather than an error.
            string keyname = InputBox("Please enter key name. Leave blank to load default/only key", "Key Name", "", -1, -1, 1, 
                 "RKI Request", 2, 2);

            if (keyname.Equals("BYPASS"))
                return;

            // Any answer other than Yes ends the flow with no output, so only an explicit Yes lets
            // an empty key name reach the device call.
            if (String.IsNullOrEmpty(keyname)) {
                if (MessageBox.Show("A keyname was not provide. Proceed with RKI using default key?", "Proceed with RKI?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
            }
                
            // The parsed int is cast straight to RKI_KEY_TYPE, for example "7" becomes
            // (RKI_KEY_TYPE)7. The last argument passed is false, whereas SymmetricRKI(int) passes
            // true to device_StartRKI.
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_RemoteKeyInjection((RKI_KEY_TYPE)type, keyname, ident, false);

            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                
                tbOutputAppendText("\r\nRKI Successful Staring RKI Process.  Please Wait...", ident, null);
                
            }
            else
            {
                tbOutputAppendText("RKI Fail Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);                
            }
        }

        /// <summary>
        /// Demo entry point for symmetric RKI. It runs updateURL, asks for a key name and forwards
        /// it to the SymmetricRKI(bool, string) worker. An empty name is not rejected here, because
        /// the worker asks for confirmation.
        /// </summary>
        private void SymmetricRKI_Demo(bool isGen4 = false)
        {
            updateURL();
            string keyname = InputBox("Please enter key name. Leave blank to load default/only key", "Key Name", "", -1, -1, 1, 
                    "Symmetric RKI A - DEMO", 1, 1);

            if (keyname.Equals("BYPASS"))
                return;
            
            // Both branches of the conditional give false, so the demo path passes isProduction =
            // false whatever isGen4 holds.
            SymmetricRKI((isGen4 ? false : false), keyname);
        }

        /// <summary>
        /// Production counterpart of SymmetricRKI_Demo. Its only differences are the prompt title
        /// and passing isProduction = true.
        /// </summary>
        private void SymmetricRKI_Prod()
        {
            updateURL();
            string keyname = InputBox("Please enter key name. Leave blank to load default/only key", "Key Name", "", -1, -1, 1,
                   "Symmetric RKI A - PROD", 1, 1);

            if (keyname.Equals("BYPASS"))
                return;

            SymmetricRKI(true, keyname);
        }

        /// <summary>
        /// Shared worker for both symmetric entry points. It does not call updateURL itself, so it
        /// relies on its callers having done so first. It reads the ident, asks for confirmation
        /// when the key name is null or empty, then calls device_Symmetric_RKI.
        /// </summary>
        private void SymmetricRKI(bool isProduction, string keyname)
        {
            

            string ident = getIdentValue();

            // String.IsNullOrEmpty treats null and "" the same, so either one triggers the
            // default-key confirmation. A name made only of spaces is not empty and skips the
            // question.
            if (String.IsNullOrEmpty(keyname))
            {
                if (MessageBox.Show("A keyname was not provide. Proceed with RKI using default key?", "Proceed with RKI?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
            }

            // The arguments are the production flag, the ident, false, and the key name, which may
            // be empty if the user confirmed the default key.
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_Symmetric_RKI(isProduction, ident, false, keyname);

            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {

                tbOutputAppendText("\r\nRKI Successful Staring RKI Process.  Please Wait...", ident, null);

            }
            else
            {
                tbOutputAppendText("RKI Fail Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Demo entry point for PKI RKI. It runs updateURL, asks for a key name under the title
        /// "Symmetric RKI B - DEMO" and forwards it to PKIRKI with isProduction = false.
        /// </summary>
        private void PKIRKI_Demo()
        {
            updateURL();
            string keyname = InputBox("Please enter key name. Leave blank to load default/only key", "Key Name", "", -1, -1, 1,
                   "Symmetric RKI B - DEMO", 1, 1);

            if (keyname.Equals("BYPASS"))
                return;

            PKIRKI(false, keyname);
        }

        /// <summary>
        /// Production entry point for PKI RKI. It has the same flow as PKIRKI_Demo but passes
        /// isProduction = true.
        /// </summary>
        private void PKIRKI_Prod()
        {
            updateURL();
            string keyname = InputBox("Please enter key name. Leave blank to load default/only key", "Key Name", "", -1, -1, 1,
                    "Symmetric RKI B - PROD", 1, 1);

            if (keyname.Equals("BYPASS"))
                return;

            PKIRKI(true, keyname);
        }

        /// <summary>
        /// PKI version of the symmetric worker. It uses the same empty-name confirmation and the
        /// same argument order, but calls device_PKI_RKI and prefixes its messages with "PKI".
        /// </summary>
        private void PKIRKI(bool isProduction, string keyname)
        {
        

            string ident = getIdentValue();

            if (String.IsNullOrEmpty(keyname))
            {
                if (MessageBox.Show("A keyname was not provide. Proceed with RKI using default key?", "Proceed with RKI?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
            }

            // The empty-name check above has already run, so this call is reached with either a
            // typed name or a confirmed empty one.
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_PKI_RKI(isProduction, ident, false, keyname);

            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {

                tbOutputAppendText("\r\nRKI Successful Staring PKI RKI Process.  Please Wait...", ident, null);

            }
            else
            {
                tbOutputAppendText("PKI RKI Fail Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the model number into a string that starts as "" and is filled by reference. The
        /// value is printed only when the call reports success.
        /// </summary>
        private void btnModelNumber_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string model = "";
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_getModelNumber(ref model, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Model Number: " + model + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Model Number Fail Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Lists IP socket connections through the static IDT_Device.ip_getSocketList, not
        /// SharedController. The ident is used only to route the output.
        /// </summary>
        private void getSocketList(Object sender, EventArgs e)
        {
            string ident = getIdentValue();
            List<string> socketList = IDTechSDK.IDT_Device.ip_getSocketList();
            // A null list and an empty list both lead to the "not found" message. Otherwise a
            // header line is printed, followed by one line per socket in list order.
            if (socketList != null && socketList.Count > 0)
            {
                tbOutputAppendText("Found Sockets: \r\n", ident, null);
                foreach (string socket in socketList)
                {
                    tbOutputAppendText(socket + "\r\n", ident, null);

                }
            }
            else
            {
                tbOutputAppendText("No IP Socket Connection Fount\r\n", ident, null);
            }
        }

        /// <summary>
        /// Reads the battery value as a string and converts it to volts by dividing by a per-device
        /// denominator.
        /// </summary>
        private void btnBatteryVoltage_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string batteryVal = "";
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_getBatteryVoltage(ref batteryVal, ident);
            // A success code alone is not enough here: the string must also be non-null and
            // non-empty. If the call succeeds but returns an empty value, the else branch runs and
            // prints the success code as the "fail" code.
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS && batteryVal != null && batteryVal.Length > 0)
            {
                // Fusion devices report in thousandths and all others in hundredths. For example,
                // "1234" shows as 1.234v on a Fusion device and as 12.34v on any other.
                int denomination = 100;
                if (IDTechSDK.IDT_Device.getDeviceType() == IDTechSDK.IDT_DEVICE_Types.IDT_DEVICE_FUSION)
                    denomination = 1000;

                double voltDenom = 0;
                try
                {
                    voltDenom = Convert.ToDouble(batteryVal) / denomination;
                }
                catch
                {
                    tbOutputAppendText("Invalid voltage amount" + "\r\n", ident, null);
                    return;

                }
                // double.ToString() prints the shortest form, so 3.7 appears as "3.7v" with no
                // fixed number of decimals.
                string voltDisplay = voltDenom.ToString() + "v";
                tbOutputAppendText("Battery Voltage: " + voltDisplay + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Battery Voltage Fail Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the serial number by reference into an initially empty string. Its success and
        /// failure reporting work the same way as the model number handler.
        /// </summary>
        private void btnGetSerialNumber_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string serial = "";
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_getSerialNumber(ref serial, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Serial Number: " + serial + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Serial Number Fail Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Powers on the ICC and prints the returned ATR in hex, followed by a confirmation line.
        /// </summary>
        private void btnPowerOnICC_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] atr = null;
            // The voltage argument is the sum of the two ICCVOLTAGE values, cast to a single byte.
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.icc_powerOnICC(ref atr, (byte)(IDTechSDK.ICCVOLTAGE.ICC_VOLTAGE__5V + IDTechSDK.ICCVOLTAGE.ICC_VOLTAGE_ASYNC), ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Each ATR byte becomes two uppercase hex digits joined with no separator, so
                // {0x3B, 0x6F} prints as "3B6F".
                String post = string.Join("", atr.Select(b => b.ToString("X2")).ToArray());
                tbOutputAppendText("ATR:" + post + "\r\n", ident, null);

                tbOutputAppendText("ICC Powered On successfully\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("ICC Powered On failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Sends the enter-stop-mode command and reports only the return code. No device data comes
        /// back.
        /// </summary>
        private void btnEnterStopMode_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_enterStopMode(ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Enter Stop Mode  successful\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Enter Stop Mode failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }

        }
        /// <summary>
        /// Cancels any PIN entry in progress on the selected device and reports only the return
        /// code.
        /// </summary>
        private void btnCancelPIN_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.pin_cancelPINEntry(ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Cancel PIN Entry  successful\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Cancel PIN Entry failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Sets the sleep-mode time from the tbSleepMode field. The text must parse as an int
        /// before the device is called.
        /// </summary>
        private void btnsetSleepMode_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            int time = 0;
            try
            {
                // An empty field also fails Convert.ToInt32 and lands in the catch. The same
                // message therefore covers both missing and non-numeric input, and no range check
                // is done before the SDK call.
                time = Convert.ToInt32((Controls.tbSleepMode.Text).ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid value entered" + "\r\n", ident, null);
                return;
            }
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_setSleepModeTime(time, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Sleep Mode  successful\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Set Sleep Mode failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Sends a beep with the frequency and duration taken from two text fields.
        /// </summary>
        private void btnSendBeep_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            // The length check runs before parsing, so an empty field gets "Missing Required
            // Parameters" rather than "Invalid Parameters".
            if ((Controls.tbFrequency.Text).ToString().Length == 0 || (Controls.tbDuration.Text).ToString().Length == 0)
            {
                tbOutputAppendText("Missing Required Parameters" + "\r\n", ident, null);
                return;
            }
            int frequency = 0;
            int duration = 0;
            try
            {
                // Both fields are parsed inside one try, so if either one fails, neither value is
                // used and the handler returns with "Invalid Parameters".
                frequency = Convert.ToInt32((Controls.tbFrequency.Text).ToString());
                duration = Convert.ToInt32(((Controls.tbDuration.Text).ToString()));
            }
            catch
            {
                tbOutputAppendText("Invalid Parameters" + "\r\n", ident, null);
                return;
            }
            // The parsed frequency and duration are passed unchanged, with no range limits applied
            // here.
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.pin_sendBeep(frequency, duration, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Beep  successful\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Beep failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }

        }
        /// <summary>
        /// Callback for a completed manual entry. It writes a header line with SetOutputText, not
        /// tbOutputAppendText, and then passes the transaction data to displayCardData for the same
        /// ident.
        /// </summary>
        private void manualEntryCallback(string ident, IDTechSDK.IDTTransactionData transactionData)
        {
            
            SetOutputText("Manual Entry Callback Callback" + "\r\n", ident, null);
            displayCardData(transactionData, ident);
        }

        /// <summary>
        /// Timeout callback for manual entry. It only writes a line and carries no card data.
        /// </summary>
        private void manualTimeoutCallback(string ident)
        {
           
            SetOutputText(": Manual Entry Timeout Callback" + "\r\n", ident, null);
        }

        /// <summary>
        /// Cancel-prompt callback for manual entry. Like the timeout callback, it only writes a
        /// line.
        /// </summary>
        private void manualCancelPromptCallback(string ident)
        {
           
            SetOutputText(": Manual Entry Cancel Prompt Callback" + "\r\n", ident, null);
        }

        /// <summary>
        /// Starts PAN entry through pin_getPanEntry_ext. Success here means the request was
        /// accepted; no PAN is printed by this handler.
        /// </summary>
        private void btnGetPan_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            // Three IDTMCRFlag values are OR-ed together and then narrowed to UInt16. The five
            // leading booleans are false, the one after the flags is true, and the three trailing
            // arguments are null.
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.pin_getPanEntry_ext(false, false, false, false, false,
                                                                                     (UInt16)(IDTechSDK.IDTMCRFlag.IDT_MCR_FLAG__PAN | IDTechSDK.IDTMCRFlag.IDT_MCR_FLAG__IPAD_TOKEN | IDTechSDK.IDTMCRFlag.IDT_MCR_FLAG__ENABLE_PAN),
                                                                                     true, ident, null, null, null);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Pan successful\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Pan failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Requests manual PAN entry with three false flags. The success and failure messages are
        /// the same text as in btnGetPan_Click.
        /// </summary>
        private void btnGetManualPan_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.pin_getManualPanEntry(false, false, false, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Pan successful\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Pan failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Requests a function key, passing 30 as the first argument. It reports only whether the
        /// request succeeded.
        /// </summary>
        private void btngetFunctionKey_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.pin_getFunctionKey(30, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Function Key  successful\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Function Key failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Fetches the last transaction result and, on success, passes it to displayCardData.
        /// </summary>
        private void btngetTransResults(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one takes the ident from SDKDemoTerminalApp.sel and
            // does not call getIdentValue.
            string ident = SDKDemoTerminalApp.sel;
            // The transaction object starts from an empty byte array and is passed by reference,
            // so displayCardData shows whatever object the SDK leaves in the variable.
            IDTechSDK.IDTTransactionData transactionData = new IDTechSDK.IDTTransactionData(new byte[] { });
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.device_getTransactionResults(ref transactionData, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Transaction Results  successful\r\n", ident, null);
                displayCardData(transactionData, ident);
            }
            else
            {
                tbOutputAppendText("Get Transaction Results failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Powers off the ICC and reports only the return code.
        /// </summary>
        private void btnPowerOffICC_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.icc_powerOffICC(ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {

                tbOutputAppendText("ICC Powered Off successfully\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("ICC Powered Off failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads a one-byte reader status and decodes its two low bits into text.
        /// </summary>
        private void btnGetICCReaderStatus_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte output = 0;
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.icc_getICCReaderStatus(ref output, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Bit 0 is read as the power state and bit 1, shifted down, as the card-seated
                // state. Higher bits are ignored. For example, 0x03 prints "[ICC Powered] [Card
                // Seated]" and 0x02 prints "[ICC Power Not Ready] [Card Seated]".
                byte audio_power_on = (byte)(output & 0x01);
                byte audio_card_inserted = (byte)((output & 0x02) >> 1);
                tbOutputAppendText("ICC Reader Status : " + (audio_power_on == 1 ? "[ICC Powered] " : "[ICC Power Not Ready] ") + (audio_card_inserted == 1 ? "[Card Seated]" : "[Card Not Seated]") + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get ICC Reader Status Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the power status and the ATR together by reference and prints each as a hex string
        /// without decoding it.
        /// </summary>
        private void btnGetICCStatus_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] pwrStatus = null;
            byte[] atr = null;
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.icc_getICCStatus(ref pwrStatus, ref atr, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("ICC  Status : " + IDTechSDK.Common.getHexStringFromBytes(pwrStatus) + "\r\n", ident, null);
                tbOutputAppendText("ATR : " + IDTechSDK.Common.getHexStringFromBytes(atr) + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get ICC  Status Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the data key slot number by reference and prints it in decimal.
        /// </summary>
        private void getDataKeySlot()
        {   string ident = getIdentValue();
            int slot = 0;
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_getDataKeySlot(ref slot, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Data Key Slot " + slot.ToString( ) + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Data Key Slot Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Shows the current RKI URL as the default answer and stores whatever non-empty value the
        /// user enters.
        /// </summary>
        private void seturl()
        {
            string ident = getIdentValue();
            string val = "";
            // The URL is read first so that it can prefill the prompt. The return value of
            // getRKI_URL is not checked, so val stays "" if nothing is written to it.
            IDTechSDK.IDT_Device.getRKI_URL(ref val, ident);
            string response = InputBox("Please enter Symmetric RKI server URL", "URL", val, -1, -1, 1, "Set RKI URL", 1, 1);

            if (response.Equals("BYPASS"))
                return;

            // An empty answer keeps the current URL and prints a notice instead.
            if (response.Length == 0)
            {
                tbOutputAppendText("No URL specified.  \r\n", ident, null);
                return;
            }
            // The result of setRKI_URL is not inspected, so the success line is printed for any
            // non-empty answer that reaches this point.
            IDTechSDK.IDT_Device.setRKI_URL(response, ident);
            tbOutputAppendText("URL Set Successful. New Value: " + response + "  \r\n", ident, null);
        }

        /// <summary>
        /// Asks for a data key slot number and writes it with config_setDataKeySlot.
        /// </summary>
        private void setDataKeySlot()
        {
            string ident = getIdentValue();
            string response = InputBox("What slot should be set for Data Key?", "Data Key Slot", "", -1, -1, 1, "Set Data Key Slot", 1, 1);

            if (response.Equals("BYPASS"))
                return;

            // An empty answer is caught before parsing, so it gets its own "No slot specified"
            // message rather than "Invalid slot".
            if (response.Length == 0)
            {
                tbOutputAppendText("No slot specified.  \r\n", ident, null);
                return;
            }

            int slot = 0;
            try
            {
                // Any int is accepted, including negative values; only text that is not a whole
                // number is rejected.
                slot = Convert.ToInt32(response);
            }
            catch
            {
                tbOutputAppendText("Invalid slot specified.  \r\n", ident, null);
                return;
            }

            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_setDataKeySlot(slot, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Data Key Slot Successful" + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Set Data Key Slot Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the PIN key slot by reference and prints it in decimal, in the same way as
        /// getDataKeySlot.
        /// </summary>
        private void getPINKeySlot()
        {
            string ident = getIdentValue();
            int slot = 0;
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_getPINKeySlot(ref slot, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("PIN Key Slot " + slot.ToString( ) + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get PIN Key Slot Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Asks for a PIN key slot and writes it. It uses the same empty and parse checks as
        /// setDataKeySlot, but calls config_setPINKeySlot.
        /// </summary>
        private void setPINKeySlot()
        {
            string ident = getIdentValue();
            string response = InputBox("What slot should be set for PIN Key?", "PIN Key Slot", "", -1, -1, 1, "Set PIN Key Slot", 1, 1);

            if (response.Equals("BYPASS"))
                return;

            if (response.Length == 0)
            {
                tbOutputAppendText("No slot specified.  \r\n", ident, null);
                return;
            }

            int slot = 0;
            try
            {
                slot = Convert.ToInt32(response);
            }
            catch
            {
                tbOutputAppendText("Invalid slot specified.  \r\n", ident, null);
                return;
            }

            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_setPINKeySlot(slot, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Pin Key Slot Successful" + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Set Pin Key Slot Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Reads the status of all key slots as raw bytes and prints them as one hex string without
        /// decoding.
        /// </summary>
        private void getStatusAllKeySlots()
        {
            string ident = getIdentValue();
            byte[] data = null;
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_getStatusKeySlots(ref data, ident);
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Slot Info " + IDTechSDK.Common.getHexStringFromBytes(data) + "\r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Get Key Slot Status Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Asks for a key index and then a slot, and prints the raw info bytes for that pair as
        /// hex.
        /// </summary>
        private void getInfoSingleKeySlot()
        {
            string ident = getIdentValue();
            string response = InputBox("What index?\r\n" +
                                       "1 = PIN Encryption Key\r\n" +
                                       "2 = Data Encryption Key\r\n" +
                                       "5 = MAC DUKPT Key\r\n" +
                                       "10 = PCI Pairing Key\r\n" +
                                       "20 = LCL-Key Encryption Key"                                       
                                       , "Key Index",
                                       "", -1, -1, 1, "Single Key Slot Info", 1, 2);

                // The index prompt lists 1, 2, 5, 10 and 20, but any integer that parses is passed
                // on.
                if (response.Equals("BYPASS"))
                    return;

                if (response.Length == 0)
                {
                    tbOutputAppendText("No index specified.  \r\n", ident, null);
                    return;
                }

                // The slot prompt appears only after the index answer has passed the "BYPASS" and
                // empty checks.
                string response_slot = InputBox("What slot?", "Key Slot", "", -1, -1, 1, "Single Key Slot Info",
                                          2, 2);

                if (response_slot.Equals("BYPASS"))
                    return;

                if (response_slot.Length == 0)
                {
                    tbOutputAppendText("No slot specified.  \r\n", ident, null);
                    return;
                }

                int index = 0;
                int slot = 0;
                try
                {
                    // Both values are parsed in one try, so a bad index or a bad slot gives the
                    // same message. For example, "2" and "0" become config_getKeySlotInfo(2, 0,
                    // ...).
                    index = Convert.ToInt32(response);
                    slot = Convert.ToInt32(response_slot);
                }
                catch
                {
                    tbOutputAppendText("Invalid index or slot specified.  \r\n", ident, null);
                    return;
                }

                byte[] data = null;
                IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_getKeySlotInfo(index, slot, ref data, ident);
                if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Key Info " + IDTechSDK.Common.getHexStringFromBytes(data) + "\r\n", ident, null);
                }
                else
                {
                    tbOutputAppendText("Get Key Info Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }

            }

        private void getCertificateInfo()
        {

        }

        /// <summary>
        /// Starts an LCD slideshow from a folder name and a delay in seconds, each taken from a
        /// prompt with a suggested default ("ss" and "3").
        /// </summary>
        private void startSlideShow(Object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string folderName = InputBox("What folder contains the images to display (empty value to cancel)?", "Folder Images", "ss", -1, -1, 1, "Start Slideshow",
                                       1, 2);

            if (folderName.Equals("BYPASS"))
                return;

            if (folderName.Length == 0)
            {
                tbOutputAppendText("No folder specified.  \r\n", ident, null);
                return;
            }

            // The delay prompt is shown only after a non-empty folder name, so cancelling here
            // leaves nothing changed on the device.
            string secs = InputBox("How many seconds between images (empty value to cancel)?", "Image Delay", "3", -1, -1, 1, "Start Slideshow",
                                       2, 2);
            if (secs.Equals("BYPASS"))
                return;

            if (secs.Length == 0)
            {
                tbOutputAppendText("No delay time specified.  \r\n", ident, null);
                return;
            }

            int delay = 0;
            try
            {
                // A non-numeric delay stops the handler before any LCD call, so the display mode
                // is not touched.
                delay = Convert.ToInt32(secs);
            }
            catch
            {
                tbOutputAppendText("Invalid delay time specified.  \r\n", ident, null);
                return;
            }

            // Custom display mode is turned off and then on before the slideshow starts. The
            // return codes of these two calls are overwritten without being checked.
            IDTechSDK.RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            rt = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(true, ident);
            // A "/" is appended to the folder name, so "ss" becomes "ss/". The parsed delay is the
            // eighth argument.
            rt = IDTechSDK.IDT_Device.SharedController.lcd_startSlideShow(folderName + "/", 0, 0, 2, true, false, true, delay, 0, true, ident);

            // Only the slideshow call decides success or failure, because rt holds its return code
            // alone.
            if (rt == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Start Slideshow Success  \r\n", ident, null);
            }
            else
            {
                tbOutputAppendText("Start Slideshow Failed Error Code: 0x" + String.Format("{0:X}", ((ushort)rt)) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
    }
}
