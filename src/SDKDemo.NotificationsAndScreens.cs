/*
 * Methods on the demo form that each drive one device feature: reader configuration, keypress
 * capture, card notifications, power modes, LCD screens and objects, the white list and the
 * encryption certificate and ID. Each handler reads input from an InputBox prompt or from a form
 * control, checks it locally, makes one call on IDT_Device.SharedController and writes either a
 * success line or a formatted error line to the output box. The ident string from getIdentValue is
 * fetched first in each handler and passed unchanged to the SDK call and to every
 * tbOutputAppendText call it makes. An InputBox answer equal to "BYPASS" makes the handler return
 * with no output. After a failure, most handlers also call checkLastExtendedErrorCode.
 */
using System;
using System.Text;
using IDTechSDK;

namespace USDKDemo
{
    partial class SDKDemo
    {
        #region private methods

        /// <summary>
        /// Sends raw bytes typed by the user as an NFC command through ctls_nfcCommand and prints
        /// the device reply as hex. The prompt's default is "FF30".
        /// </summary>
        private void sendNFCCommand()
        {
            string ident = getIdentValue();

            string response = InputBox("Please enter a NFC command in hex format.  The device must be in pass through mode.", "Enter Command", "FF30", -1, -1, 1, "Send NFC Command", 1, 1);

            // "BYPASS" is matched exactly and case-sensitively. Any other text, including an empty
            // string, goes on to parsing.
            if (response.Equals("BYPASS") == true)
            {
                return;
            }

            byte[] d = null;
            try
            {
                d = Common.getByteArray(response);
            }
            catch
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            // A null or zero-length result is rejected here as well, so an empty payload never
            // reaches ctls_nfcCommand.
            if (d == null || d.Length == 0)
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            byte[] r = null;
            // r is filled by the SDK and is printed only on success. The failure branch never
            // reads it.
            RETURN_CODE rt = IDT_Device.SharedController.ctls_nfcCommand(d, out r, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Send NFC Command Success: " + IDTechSDK.Common.getHexStringFromBytes(r) + "\r\n", ident);
            }
            else
            {
                // The error code is cast to UInt16 and printed as unpadded uppercase hex, then
                // followed by its text from errorCode.getErrorString. For example, a code with
                // numeric value 61 prints as "0x3D". Unlike most handlers below, this one does not
                // call checkLastExtendedErrorCode on failure.
                tbOutputAppendText("Send NFC Command Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        #region config msr

        /// <summary>
        /// Takes the configuration bytes from the tbInterfaceControl text box, not from a prompt,
        /// and passes them to msr_setConfiguration. If parsing throws, the method stops with
        /// "Invalid Data". A parse that succeeds is sent without a length check.
        /// </summary>
        private void setConfiguration()
        {
            string ident = getIdentValue();

            byte[] configuration = null;
            try
            {
                configuration = Common.getByteArray(Controls.tbInterfaceControl.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.msr_setConfiguration(configuration, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("\r\nSet Configuratiuon Successful-\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Configuraiton Failed - Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Reads the current configuration with msr_getConfiguration. On success it prints it as
        /// hex, or prints only the success header if the SDK returned a null array.
        /// </summary>
        private void getConfiguration()
        {
            string ident = getIdentValue();

            byte[] configResponse = null;
            RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.msr_getConfiguration(out configResponse, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("\r\nGet Configuratiuon Successful-\r\n", ident);
                if (configResponse != null)
                {
                    tbOutputAppendText(IDTechSDK.Common.getHexStringFromBytes(configResponse) + "\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText("Get Configuraiton Failed - Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Reads the track format byte with config_getTrackFormat and prints one of three fixed
        /// descriptions.
        /// </summary>
        private void getTrack()
        {
            string ident = getIdentValue();

            byte trackops = 0;
            RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.config_getTrackFormat(out trackops, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("\r\nRetrieve Track Options Successful-\r\n", ident);
                // Only the values 0, 1 and 2 have a description. For any other value, such as 5,
                // the output is just the "Retrieve Track Options Successful" header, with no
                // error.
                if (trackops == 0)
                {
                    tbOutputAppendText("Get Track Options Successful\r\n" + "No Sentinels, No LRC" + "\r\n\r\n", ident);
                }
                if (trackops == 1)
                {
                    tbOutputAppendText("Get Track Options Successful\r\n" + "Include Sentinels, No LRC" + "\r\n\r\n", ident);
                }
                if (trackops == 2)
                {
                    tbOutputAppendText("Get Track Options Successful\r\n" + "Include Sentinels, Include LRC" + "\r\n\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText("Get Track Options Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Asks for a 12-character string and starts PIN capture with device_capturePINFromLast12.
        /// The fixed arguments 4, 8 and 20 are passed unchanged.
        /// </summary>
        private void getPIN()
        {
            string ident = getIdentValue();

            string response = InputBox("Enter Last 12 PAN.", "Enter PAN", "123412341234", -1, -1, 1, "Get PIN From Last 12", 1, 1);
            if (response.Equals("BYPASS") == true)
            {
                return;
            }

            // Only the length is checked. Any 12 characters pass, digits or not, while
            // "12341234123" (11) or a 13-character entry is rejected before the SDK is called.
            if (response.Length != 12)
            {
                tbOutputAppendText("Correct PAN not specified\r\n", ident);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_capturePINFromLast12(4, 8, 20, response, ident);
            // Success here means only that the call returned success, which the output reports as
            // a start. No PIN data is read in this method.
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Start getPAN Successful" + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Start getPAN Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Queries whether keypress value capture is enabled and prints ON or OFF from the value
        /// the device reports.
        /// </summary>
        private void getkeyOn()
        {
            string ident = getIdentValue();

            bool on = false;
            RETURN_CODE rt = IDT_Device.SharedController.pin_getKeypressCapture(out on, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (on == true)
                {
                    tbOutputAppendText("Key Value Capture ON" + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Key Value Capture OFF" + "\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText("Key Value Capture ERROR: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets keypress value capture to isOn. On success it prints the requested state; it does
        /// not read the setting back, so getkeyOn is the way to confirm it.
        /// </summary>
        private void keyOn(bool isOn)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.pin_setKeypressCapture(isOn, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (isOn == true)
                {
                    tbOutputAppendText("Key Value Capture ON" + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Key Value Capture OFF" + "\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText("Key Value Capture ERROR: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Converts a hex tag list with Common.updateTags_Old_To_New and prints both the input and
        /// the converted bytes.
        /// </summary>
        private void convertTags()
        {
            string ident = getIdentValue();
            string response = InputBox("Enter Old Format Tag List?", "Convert Tags", "", -1, -1, 1, "Convert Old to New", 1, 1);

            if (response.Equals("BYPASS") == true)
            {
                return;
            }

            // An empty answer ends the method silently, with no message.
            if (response.Length > 0)
            {
                // The raw input is echoed before parsing, so an unparsable entry appears under
                // "Old Tags" followed by "Invalid Data".
                tbOutputAppendText("Old Tags\r\n" + response + "\r\n", ident);

                byte[] b = null;
                try
                {
                    b = (IDTechSDK.Common.getByteArray(response));
                }
                catch
                {
                    tbOutputAppendText("Invalid Data\r\n", ident);
                    return;
                }
                b = IDTechSDK.Common.updateTags_Old_To_New(b);

                tbOutputAppendText("New Tags\r\n" + IDTechSDK.Common.getHexStringFromBytes(b) + "\r\n", ident);
            }
        }

        #endregion

        #region Device

        /// <summary>
        /// Button handler that asks the SDK whether it is busy. Every non-success code is reported
        /// as "SDK Busy", together with its hex value and text.
        /// </summary>
        private void btnCheckSDKStatus_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt_sdk = IDT_Device.SharedController.checkSDKStatus(ident);

            if (rt_sdk == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("SDK Not Busy" + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("SDK Busy: 0x" + String.Format("{0:X}", (UInt16)rt_sdk) + ": " + errorCode.getErrorString(rt_sdk) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// notifyON and notifyOFF show the same auto-capture prompt and differ only in the enable
        /// flag they pass to setCardNotification.
        /// </summary>
        private void notifyON()
        {
            string response = InputBox("Auto Capture MSR Data?", "Auto Capture", "YES", -1, -1, 1, "Turn On Notifications", 1, 1);

            if (response.Equals("BYPASS") == true)
            {
                return;
            }

            setCardNotification(true, response);
        }
        private void notifyOFF()
        {
            string response = InputBox("Auto Capture MSR Data?", "Auto Capture", "YES", -1, -1, 1, "Turn Off Notifications", 1, 1);

            if (response.Equals("BYPASS") == true)
            {
                return;
            }
            setCardNotification(false, response);
        }

        /// <summary>
        /// Turns card notifications on or off through device_cardNotification. The fixed argument 2
        /// is passed unchanged.
        /// </summary>
        private void setCardNotification(bool enable, string response)
        {
            string ident = getIdentValue();

            // This comparison is exact and case-sensitive: "YES" turns auto capture on, while
            // "yes", "Yes" or an empty answer turns it off. lowPowerMode, by contrast, upper-cases
            // its answers first.
            bool autoCapture = response.Equals("YES");

            RETURN_CODE rt = IDT_Device.SharedController.device_cardNotification(enable, 2, autoCapture, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (enable == true)
                {
                    tbOutputAppendText("Notifications Enabled" + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Notifications Disabled" + "\r\n", ident);
                }
            }
            else
            {
                // The failure text names the direction that was requested. No extended error code
                // is fetched on this path.
                if (enable == true)
                {
                    tbOutputAppendText("Enable Notifications Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                }
                else
                {
                    tbOutputAppendText("Disable Notifications Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                }
            }
        }

        /// <summary>
        /// Calls device_enableSecureHeadForMSII with no other input and reports the result.
        /// </summary>
        private void useSecureHead()
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_enableSecureHeadForMSII(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Enable Secure Head successful" + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Enable Secure Head Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Asks two yes/no questions in sequence, then calls device_lowPowerMode with the two
        /// flags. The last two InputBox arguments go 1,2 for the first prompt and 2,2 for the
        /// second, the same pattern cloneScreen uses for its two prompts.
        /// </summary>
        private void lowPowerMode()
        {
            string ident = getIdentValue();

            string stopMode = InputBox("Stop Mode?  Enter YES for Stop Mode, or NO for Sleep Mode", "Low Power Mode", "YES", -1, -1, 1, "Enter Low Power Mode", 1, 2);

            if (stopMode.Equals("BYPASS") == true)
            {
                return;
            }
            // An empty answer at either prompt prints a message and calls clearDialog before
            // returning. A "BYPASS" answer returns without calling clearDialog.
            if (stopMode.Length == 0)
            {
                tbOutputAppendText("No response specified.  \r\n", ident);
                clearDialog();
                return;
            }

            string wakeOnTO = InputBox("Wake On Transaction?  Enter YES to wake from swipe/tap, or NO to ignore swipe/tap", "Wake Mode", "YES", -1, -1, 1, "Enter Low Power Mode", 2, 2);

            if (wakeOnTO.Equals("BYPASS") == true)
            {
                return;
            }
            if (wakeOnTO.Length == 0)
            {
                tbOutputAppendText("No response specified.  \r\n", ident);
                clearDialog();
                return;
            }

            // Answers are upper-cased before comparison, so "yes" and "Yes" count as YES. Any
            // other non-empty text, such as "no" or "maybe", leaves the flag false.
            bool stop = false;
            if (stopMode.ToUpper().Equals("YES") == true)
            {
                stop = true;
            }
            bool wake = false;
            if (wakeOnTO.ToUpper().Equals("YES") == true)
            {
                wake = true;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_lowPowerMode(stop, wake, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Low Power Mode Successful." + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Low Power Mode failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        #endregion

        #region LCD

        /// <summary>
        /// Clones an existing screen under a new name with lcd_cloneScreen and prints the numeric
        /// ID the device assigns to the clone. Both names default to "0".
        /// </summary>
        private void cloneScreen()
        {
            string ident = getIdentValue();

            string original = InputBox("Please enter existing screen name to clone.", "Clone Screen", "0", -1, -1, 1, "Clone Screen", 1, 2);

            if (original.Equals("BYPASS") == true)
            {
                return;
            }
            // Each name must be non-empty. As in lowPowerMode, an empty answer clears the dialog,
            // while "BYPASS" does not.
            if (original.Length == 0)
            {
                tbOutputAppendText("No Screen Name Specified.  \r\n", ident);
                clearDialog();
                return;
            }

            string clone = InputBox("Please enter name of clone screen.", "Clone Screen", "0", -1, -1, 1, "Clone Screen", 2, 2);

            if (clone.Equals("BYPASS") == true)
            {
                return;
            }
            if (clone.Length == 0)
            {
                tbOutputAppendText("No Clone Name Specified.  \r\n", ident);
                clearDialog();
                return;
            }

            UInt16 cloneID = 0;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_cloneScreen(original, clone, out cloneID, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clone Screen Successful.  Screen ID: " + cloneID.ToString() + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Clone Screen failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        #endregion

        #region white list

        /// <summary>
        /// Puts the device into standby with device_enterStandbyMode and reports the result.
        /// </summary>
        private void standby()
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_enterStandbyMode(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Standby Mode Successful.  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Standby Mode failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends hex-entered white list data with config_setWhiteList.
        /// </summary>
        private void setWhiteList()
        {
            string ident = getIdentValue();

            string response = InputBox("Please enter whitelist data.", "White List", "", -1, -1, 1, "Set White List ", 1, 1);

            if (response.Equals("BYPASS") == true)
            {
                return;
            }

            // The empty check runs before parsing, so an empty answer gets "No Data Provided"
            // rather than "Invalid Data".
            if (response.Length == 0)
            {
                tbOutputAppendText("No Data Provided.  \r\n", ident);
                return;
            }

            byte[] whiteList = null;
            try
            {
                whiteList = Common.getByteArray(response);
            }
            catch
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.config_setWhiteList(whiteList, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set White List Successful.  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set White List Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the white list as a string-to-string dictionary and prints each entry as "key  :
        /// value" in the dictionary's enumeration order.
        /// </summary>
        private void getWhiteList()
        {
            string ident = getIdentValue();

            System.Collections.Generic.Dictionary<string, string> whitelist = null;

            RETURN_CODE rt = IDT_Device.SharedController.config_getWhiteList(out whitelist, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("get White List Executed Successful.  " + "\r\n", ident);
                // On success with a null or empty dictionary, only the header line is printed.
                if (whitelist != null && whitelist.Count > 0)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in whitelist)
                    {
                        tbOutputAppendText(kvp.Key + "  :  " + kvp.Value + "\r\n", ident);
                    }
                }
            }
            else
            {
                tbOutputAppendText("Get White List Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        #endregion

        #region screen objects

        /// <summary>
        /// Adds an LED object to a screen using the values in the screen-object text boxes, then
        /// prints the screen and object IDs the device assigned.
        /// </summary>
        private void addLED()
        {
            string ident = getIdentValue();

            // The screen ID, object ID, alignment, x and y fields must all be non-empty, and the
            // LED field must be exactly 8 characters long. For example, "00FF00" (6 characters) is
            // rejected with "Parameters not valid".
            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.alignmentT.Text.ToString().Length == 0 || Controls.xt.Text.ToString().Length == 0 || Controls.yt.Text.ToString().Length == 0 || Controls.ledt.Text.ToString().Length != 8)
            {
                tbOutputAppendText("Parameters not valid." + "\r\n", ident);
            }
            else
            {
                // This block only checks that the numbers parse; the converted values are
                // discarded. Alignment must parse as a byte (0–255) and x and y as UInt16
                // (0–65535), so "256" or "-1" throws and gives "Invalid Arguments". Width, height
                // and font ID may be left empty, but if filled in they must parse too, even though
                // this call does not send them.
                try
                {
                    if (Controls.alignmentT.Text.ToString().Length > 0)
                    {
                        Convert.ToByte(Controls.alignmentT.Text.ToString());
                    }
                    if (Controls.xt.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.xt.Text.ToString());
                    }
                    if (Controls.yt.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.yt.Text.ToString());
                    }
                    if (Controls.widtht.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.widtht.Text.ToString());
                    }
                    if (Controls.heightt.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.heightt.Text.ToString());
                    }
                    if (Controls.fontidt.Text.ToString().Length > 0)
                    {
                        Convert.ToByte(Controls.fontidt.Text.ToString());
                    }
                }
                catch
                {
                    tbOutputAppendText("Invalid Arguments." + "\r\n", ident);
                    return;
                }

                // i is replaced by the out argument of lcd_addLED; its screenID and objectID are
                // read only on success.
                lcdItem i = new lcdItem();
                // The same fields are converted a second time here; the try block above is what
                // keeps these conversions from throwing on bad numbers. The LED text is turned
                // into bytes with Common.getByteArray outside that try block.
                RETURN_CODE rt = IDT_Device.SharedController.lcd_addLED(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Convert.ToByte(Controls.alignmentT.Text.ToString()), Convert.ToUInt16(Controls.xt.Text.ToString()), Convert.ToUInt16(Controls.yt.Text.ToString()), out i, Common.getByteArray(Controls.ledt.Text.ToString()), ident);

                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Create LED successful.  Assigned Screen: " + i.screenID.ToString() + " / ID: " + i.objectID.ToString() + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Create  LED failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Adds an Ethernet object to a screen. The required fields and the parse checks are the
        /// same as in addLED, except that no LED field is used.
        /// </summary>
        private void addEthernet()
        {
            string ident = getIdentValue();

            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.alignmentT.Text.ToString().Length == 0 || Controls.xt.Text.ToString().Length == 0 || Controls.yt.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Parameters not valid." + "\r\n", ident);
            }
            else
            {
                try
                {
                    if (Controls.alignmentT.Text.ToString().Length > 0)
                    {
                        Convert.ToByte(Controls.alignmentT.Text.ToString());
                    }
                    if (Controls.xt.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.xt.Text.ToString());
                    }
                    if (Controls.yt.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.yt.Text.ToString());
                    }
                    if (Controls.widtht.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.widtht.Text.ToString());
                    }
                    if (Controls.heightt.Text.ToString().Length > 0)
                    {
                        Convert.ToUInt16(Controls.heightt.Text.ToString());
                    }
                    if (Controls.fontidt.Text.ToString().Length > 0)
                    {
                        Convert.ToByte(Controls.fontidt.Text.ToString());
                    }
                }
                catch
                {
                    tbOutputAppendText("Invalid Arguments." + "\r\n", ident);
                    return;
                }

                lcdItem i = new lcdItem();
                // Unlike lcd_addLED, this call takes no extra byte data; the assigned screen and
                // object IDs come back through i.
                RETURN_CODE rt = IDT_Device.SharedController.lcd_addEthernet(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Convert.ToByte(Controls.alignmentT.Text.ToString()), Convert.ToUInt16(Controls.xt.Text.ToString()), Convert.ToUInt16(Controls.yt.Text.ToString()), out i, ident);
                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Add Ethernet successful.  Assigned Screen: " + i.screenID.ToString() + " / ID: " + i.objectID.ToString() + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Add Ethernet  10-Key failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }

        }

        #endregion

        #region TransArmor

        /// <summary>
        /// Every handler in this class calls this first; the value comes from Form.getIdentValue
        /// and is passed to each SDK call and output line.
        /// </summary>
        private string getIdentValue()
        {
            return Form.getIdentValue();
        }

        /// <summary>
        /// Sends certificate data from the tbTA text box to device_setTransArmorEncryption. The
        /// text is accepted in one of two forms, chosen by its first characters.
        /// </summary>
        private void setEncryption()
        {
            string ident = getIdentValue();

            string der = Controls.tbTA.Text.ToString();
            if (der.Length == 0)
            {
                tbOutputAppendText("No certificate entered.  \r\n", ident);
            }
            else
            {
                byte[] derData = null;
                // Text starting with "--" is sent as its ASCII bytes without any parsing.
                // Encoding.ASCII turns any non-ASCII character into '?'.
                if (der.StartsWith("--"))
                {
                    derData = Encoding.ASCII.GetBytes(der);
                }
                else
                {
                    // Any other text is parsed as hex. A parse exception gives the hex-specific
                    // error and nothing is sent.
                    try
                    {
                        derData = Common.getByteArray(der);
                    }
                    catch
                    {
                        tbOutputAppendText("Invalid .DER Hex Data Entered.  \r\n", ident);
                        return;
                    }
                }
                RETURN_CODE rt = IDT_Device.SharedController.device_setTransArmorEncryption(derData, ident);

                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Set TransArmor Encryption Successful." + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Set TransArmor Encryption failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Sets the ID with device_setTransArmorID. The default shown in the prompt is eight zeros.
        /// </summary>
        private void setTID()
        {
            string ident = getIdentValue();

            string response = InputBox("Please enter TransArmor ID to set.", "Set TransArmor ID", "00000000", -1, -1, 1, "Set TransArmor ID", 1, 1);

            if (response.Equals("BYPASS") == true)
            {
                return;
            }
            // Only the length is enforced. Any 8 characters pass, whether or not they are digits,
            // despite what the message says.
            if (response.Length != 8)
            {
                tbOutputAppendText("TID must be 8 digits.  \r\n", ident);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_setTransArmorID(response, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set TransArmor ID Successful." + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set TransArmor ID failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the ID with device_getTransArmorID and prints the string the SDK returns, exactly
        /// as returned.
        /// </summary>
        private void getTID()
        {
            string ident = getIdentValue();

            string s = null;
            RETURN_CODE rt = IDT_Device.SharedController.device_getTransArmorID(out s, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get TransArmor ID Successful. ID: " + s + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get TransArmor ID failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        #endregion

        #region screens

        /// <summary>
        /// Asks the device for the name of the active screen and prints it on its own line after
        /// the success line.
        /// </summary>
        private void getActiveScreen()
        {
            string ident = getIdentValue();

            string activeScreen = "";

            RETURN_CODE rt = IDT_Device.SharedController.lcd_getActiveScreen(out activeScreen, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Active Screen Successful." + "\r\n", ident);
                tbOutputAppendText("Screen Name: " + activeScreen + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Active Screen failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Destroys the named screen with lcd_destroyScreen; the default name is "0". An empty name
        /// prints a message, and no SDK call is made.
        /// </summary>
        private void destroyScreen()
        {
            string ident = getIdentValue();

            string response = InputBox("Please enter Screen name to Destroy.", "Destroy Screen", "0", -1, -1, 1, "Destroy Screen", 1, 1);

            if (response.Equals("BYPASS") == true)
            {
                return;
            }
            if (response.Length == 0)
            {
                tbOutputAppendText("No screen specified.  \r\n", ident);
            }
            else
            {
                RETURN_CODE rt = IDT_Device.SharedController.lcd_destroyScreen(response, ident);
                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Destroy Screen Successful." + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Destroy Screen failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Creates a screen with the given name and prints the ushort ID the device assigns to it.
        /// Unlike cloneScreen, the prompt has no default name, so the user must type one.
        /// </summary>
        private void createScreen()
        {
            string ident = getIdentValue();

            ushort screenID = 0;
            string response = InputBox("Please enter screen name for screen.", "Create Screen", "", -1, -1, 1, "Create Screen", 1, 1);

            if (response.Equals("BYPASS") == true)
            {
                return;
            }
            // An empty name is reported and no SDK call is made. In that case screenID stays 0,
            // but it is never printed.
            if (response.Length == 0)
            {
                tbOutputAppendText("No screen name specified.  \r\n", ident);
            }
            else
            {
                RETURN_CODE rt = IDT_Device.SharedController.lcd_createScreen(response, out screenID, ident);
                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Create Screen Successful.  Screen ID: " + screenID.ToString() + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Create Screen failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }

        }

        #endregion
        #endregion
    }
}
