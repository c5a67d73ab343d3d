/*
 * Button handlers and helpers of the demo form that drive a card reader through the SDK's shared
 * controller: the LCD backlight, LEDs, beeper and LED ownership, kernel configuration, key serial
 * numbers, the magnetic-stripe and ICC readers, files and directories on the device, and RRC app
 * control. Every handler follows one path. It reads the target device identifier with
 * getIdentValue, gathers any user input through InputBox, makes one SDK call (three in a row in
 * the MSR status handler), and appends a result line tagged with that identifier. A failed call
 * prints its return code in hex with the text from errorCode.getErrorString, in color_error, and
 * then calls checkLastExtendedErrorCode for the same identifier. The beeper and MSR LED handlers
 * also update the shared SoftwareController flags, but only after the device accepts the change.
 */
using IDTechSDK;
using System;

namespace USDKDemo
{
    partial class SDKDemo
    {
        /// <summary>
        /// Turns the LCD backlight off on the selected device by passing false to
        /// lcd_enableBacklight; nothing in this handler records the new state, so only the status
        /// button below reports it.
        /// </summary>
        private void btndisableBacklight_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            // The identifier read above goes to the SDK call and to every output line, so each
            // result is tagged with the device the command was sent to.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_enableBacklight(false, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Backlight Disabled Successful\r\n"), ident);
            }
            else
            {
                // Failure text shows the code in hex, so a return code whose integer value is 26
                // prints as 0x1A, followed by the SDK's description of that code.
                tbOutputAppendText(string.Format("Backlight Disabled failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                // The extended error check runs only after the basic failure line has been
                // written, with the same identifier.
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnbacklightStatus_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            Boolean status = false;

            // status starts false and is filled through ref; on success true prints ENABLED and
            // false prints DISABLED.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_getBacklightStatus(ref status, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Backlight status: {0}\r\n", status == true ? "ENABLED" : "DISABLED"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Get backlight status failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Hands beeper control to the firmware by passing true to config_setBeeperController; the
        /// MSR status handler further down reports a true beeper-controller reading as firmware.
        /// </summary>
        void btnControBeepWithFW_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.config_setBeeperController(true, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The shared flag is cleared only after the device confirms, so a failed call
                // leaves SoftwareController.softwareControlBeeper as it was.
                SoftwareController.softwareControlBeeper = false;
                tbOutputAppendText("Beep controller with FW successfully\r\n", ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Beep controller with FW failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Hands the MSR LED to software. The first argument to config_setLEDController is false
        /// here and true in the firmware handler below, while the second argument stays false in
        /// both.
        /// </summary>
        void btnControMSRLEDWithSW_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.config_setLEDController(false, false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The flag is set to the opposite of the first argument sent, so true means
                // software control, and it changes only on success.
                SoftwareController.softwareControlMSRLED = true;
                tbOutputAppendText("MSR LED controller with SW successfully\r\n", ident);
            }
            else
            {
                tbOutputAppendText(string.Format("MSR LED controller with SW failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        void btnControMSRLEDWithFW_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.config_setLEDController(true, false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Mirror of the software handler: once firmware control is confirmed, the flag
                // goes back to false.
                SoftwareController.softwareControlMSRLED = false;
                tbOutputAppendText("MSR LED controller with FW successfully\r\n", ident);
            }
            else
            {
                tbOutputAppendText(string.Format("MSR LED controller with FW failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Switches the LED on with device_controlLED. The on and off handlers send identical
        /// arguments except the second, which is 0x01 here and 0x00 in the off handler.
        /// </summary>
        private void btnLED_MSR_ON_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_controlLED(255, 0x01, 500, 500, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format(" LED On Successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format(" LED On failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnLED_MSR_OFF_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_controlLED(255, 0x00, 500, 500, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format(" LED Off Successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format(" LED Off failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Blink request. Unlike on and off, it changes the first argument as well as the second,
        /// while the two 500 values are the same in all three LED handlers.
        /// </summary>
        private void btnLED_MSR_BLINK_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_controlLED(0x01, 0x22, 500, 500, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Set MSR Blue LED Blink Successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Set MSR Blue LED Blink failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Asks for a kernel configuration number and sends it with
        /// emv_setTerminalMajorConfiguration. The input must pass three checks first, and any
        /// failed check prints a message and returns without a device call.
        /// </summary>
        private void setConfig()
        {
            string ident = getIdentValue();

            string input = InputBox("Please Enter Kernel Configuration Number (1-23)", "Set Kernel Configuration", "", -1, -1, 1, "Set Kernel Config", 1, 1);

            // When InputBox returns BYPASS, the method ends quietly, before the empty check and
            // with no output.
            if (input.Equals("BYPASS"))
            {
                return;
            }

            // An empty entry gets its own message instead of falling through to the parse error.
            if (input == null || input.Length == 0)
            {
                tbOutputAppendText(string.Format("No Kernel Value Specified\r\n"), ident);
                return;
            }
            int config = 0;
            try
            {
                // Convert.ToInt32 accepts a leading sign and surrounding white space, so " 7 "
                // becomes 7. Text such as "7a", or a number beyond the int range, throws and is
                // caught below.
                config = Convert.ToInt32(input);
            }
            catch
            {
                tbOutputAppendText(string.Format("Invalid Kernel Value\r\n"), ident);
                return;
            }

            // Range check on the parsed value: 1 and 23 pass, while 0, -3 or 24 parse fine but are
            // rejected here with the range message.
            if(config < 1 || config > 23)
            {
                tbOutputAppendText(string.Format("Kernel values must be between 1 and 23\r\n"), ident);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.emv_setTerminalMajorConfiguration(config, ident);
            
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Set Configuration Success\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Set Configuration failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the key serial number for the key slot given by type and prints it as hex; type is
        /// passed through unchanged to device_getSpectrumProKSN.
        /// </summary>
        void getDUKPT(int type)
        {
            string ident = getIdentValue();

            // keyID starts null and is filled through ref. A successful call that leaves it null
            // or zero-length is reported as having no KSN instead of printing an empty hex string.
            byte[] keyID = null;
            
            RETURN_CODE rt = IDT_Device.SharedController.device_getSpectrumProKSN(type, ref keyID, ident);

            if(rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if(keyID != null && keyID.Length != 0)
                {
                    tbOutputAppendText("DUKPT KSN = " + Common.getHexStringFromBytes(keyID) + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("No DUKPT KSN for that key\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText(string.Format("DUKPT KSN failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Asks the device to clear its stored magnetic-stripe data; no card data is read or shown
        /// here.
        /// </summary>
        void btnclearMSRData(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.msr_clearMSRData(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clear MSR Data Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Clear MSR Data failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Fetches the stored card read. The IDTTransactionData object comes back through ref and
        /// goes to displayCardData only when the call succeeds, so a result from a failed call is
        /// never displayed.
        /// </summary>
        void btngetMSRData(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            IDTTransactionData data = null;
            RETURN_CODE rt = IDT_Device.SharedController.msr_getMSRData(ref data, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get MSR Data Successful\r\n", ident);
                displayCardData(data, ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Get MSR Data failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Enables the ICC reader, with notification on or off according to the checkbox state at
        /// the moment of the click.
        /// </summary>
        private void btnEnableICC_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.icc_enable(Controls.checkBoxWithICCNotification.Checked, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("ICC Enable successfully\r\n", ident);
            }
            else
            {
                tbOutputAppendText(string.Format("ICC Enable failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reports online approval through ctls_updateBalance, then runs a timed sequence of LCD
        /// messages.
        /// </summary>
        private void approveOnline(string id = null)
        {
            string ident = getIdentValue();
            if(id != null)
            {
                // id defaults to null; any non-null value, even an empty string, replaces the
                // form's identifier for the SDK call, the output and the LCD messages.
                ident = id;
            }
            RETURN_CODE rt = IDT_Device.SharedController.ctls_updateBalance(0x00, null, null, null, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("ApproveOnline successful\r\n", ident);

                // The LCD is cleared first (the only call here with false as its third argument).
                // A message chosen with convertLang() then stays up for the Common.pause(2000)
                // interval before the second message replaces it, so the method returns only after
                // that pause.
                SetOutputTextLCD("", ident, false);
                SetOutputTextLCD(getLCDDisplayMessage(convertLang(), 3), ident);
                Common.pause(2000);
                SetOutputTextLCD(getLCDDisplayMessage(new byte[2] { 0x45, 0x4E }, 35), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("ApproveOnline  failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads free and used storage. Both values start at 0 and are printed as byte counts only
        /// when the call succeeds.
        /// </summary>
        void btnFreeSpace(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            int free = 0;
            int used = 0;
            RETURN_CODE rt = IDT_Device.SharedController.device_getDriveFreeSpace(ref free, ref used, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Free Drive Space  = " + free + " bytes" + "\r\n", ident);
                tbOutputAppendText("Used Drive Space  = " + used + " bytes" + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Free Drive Space failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                               ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Makes no device call and only writes a not-available line for the current identifier.
        /// </summary>
        void readFileFromSD(Object sender, System.EventArgs e)
        {
            tbOutputAppendText("Read from file not available on Terminal app\r\n", getIdentValue());
        }

        /// <summary>
        /// Checks whether a file exists on the device after three prompts: location, directory and
        /// filename. BYPASS at any prompt stops the method before the device is contacted.
        /// </summary>
        void queryDirectory(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            // The last two InputBox arguments go 1, 3 then 2, 3 then 3, 3 across the three prompts
            // of this sequence.
            string location = InputBox("Memory Location", "Please Enter 1 for Flash Memory, or 2 for SDCard", "1", -1, -1, 1, "Query File", 1, 3);
            if (location.Equals("BYPASS"))
            {
                return;
            }

            // A blank directory is passed on as an empty string, which the prompt text describes
            // as the root directory.
            string path = InputBox("Directory", "File Directory. Leave blank for root directory", "", -1, -1, 1, "Query File", 2, 3);
            if (path.Equals("BYPASS"))
            {
                return;
            }

            string filename = InputBox("Filename", "Name of file to query", "", -1, -1, 1, "Query File", 3, 3);
            if (filename.Equals("BYPASS"))
            {
                return;
            }

            string timestamp = null;
            Int32 fileSize = 0;
            Boolean fileExists = false;
            // Only an exact "2" makes the location flag true. "1", an empty entry or any other
            // text all pass false, which is the flash choice in the prompt.
            RETURN_CODE rt = IDT_Device.SharedController.device_queryFile(path, filename, location.Equals("2"), ref fileExists, ref timestamp, ref fileSize, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (fileExists != true)
                {
                    tbOutputAppendText("File Does Not Exist\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("File Exists\r\n", ident);
                    // The timestamp is parsed only when it is exactly 14 characters, the length of
                    // yyyyMMddHHmmss: four digits of year plus two each for month, day, hour
                    // (24-hour), minute and second. Any other length, or null, prints that no
                    // timestamp exists.
                    if (timestamp != null && timestamp.Length == 14)
                    {
                        string format = "yyyyMMddHHmmss";
                        // A null format provider makes ParseExact use the current culture, and
                        // ToString below also formats in the current culture, so the displayed
                        // text follows the machine's settings.
                        DateTime exactTime = DateTime.ParseExact(timestamp, format, null);
                        tbOutputAppendText("Timestamp = " + exactTime.ToString() + "\r\n", ident);
                    }
                    else
                    {
                        tbOutputAppendText("Timestamp does not exist\r\n", ident);
                    }
                    // The size is printed whenever the file exists, even when the timestamp was
                    // missing.
                    tbOutputAppendText("Filesize = " + fileSize.ToString() + "\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText(string.Format("Query File failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Lists the contents of the chosen memory with device_listDirectory and prints one entry
        /// per line.
        /// </summary>
        void btnListDirectory(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            // list starts as an empty string and comes back through ref as one comma-separated
            // string.
            string list = "";

            string location = InputBox("Memory Location", "Please Enter 1 for Flash Memory, or 2 for SDCard", "1", -1, -1, 1, "List Directory", 1, 1);
            if (location.Equals("BYPASS"))
            {
                return;
            }

            // The null directory and the true flag go to the SDK as fixed values; the only user
            // choice is the location, again true only for an exact "2".
            RETURN_CODE rt = IDT_Device.SharedController.device_listDirectory(null, true, location.Equals("2"), ref list, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Commas become CRLF and the split is on LF alone, so every entry but the last
                // keeps a trailing CR. For example, "a,b,c" becomes "a\r\nb\r\nc" and then "a\r",
                // "b\r" and "c". An empty list yields one empty entry, which prints as a blank
                // line.
                list = list.Replace(",", "\r\n");

                char[] split = new char[] { '\n' };
                string[] files = list.Split(split);

                tbOutputAppendText(string.Format("List directory successful\r\n"), ident);

                foreach (string file in files)
                {
                    tbOutputAppendText(file + "\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText(string.Format("List directory failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Creates a directory named by the user. BYPASS and an empty name both return without
        /// output or a device call.
        /// </summary>
        void btnCreateDirectory(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            string directoryName = InputBox("Please Enter Directory Name", "Create Directory", "", -1, -1, 1, "Create Directory", 1, 1);

            if (directoryName.Equals("BYPASS"))
            {
                return;
            }

            if (directoryName == null || directoryName.Length == 0)
            {
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_createDirectory(directoryName, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Create Directory successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Create Directory failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Deletes a directory by name. Apart from BYPASS, the entry goes to device_deleteDirectory
        /// as typed, with no empty check and no location prompt.
        /// </summary>
        void btnDeleteDirectory(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            string file = InputBox("Please Enter Directory To Delete", "Delete File/Directory", "", -1, -1, 1, "Delete Directory", 1, 1);

            if (file.Equals("BYPASS"))
            {
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_deleteDirectory(file, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Delete File/Directory successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Delete File/Directory failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Ends the RRC connection. Like the connect handler below, it takes no input besides the
        /// identifier.
        /// </summary>
        void DisconnectRRC(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_rrcDisconnect(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Disconnect from RRC successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Disconnect from RRC failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        void ConnectRRC(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_rrcConnect(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Connect to RRC successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Connect to RRC failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Starts the named app. The run, uninstall and install handlers share one shape: a prompt,
        /// a stop on BYPASS or an empty name, then one device_rrc call with the name as typed.
        /// </summary>
        void RunAppRRC(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            string file = InputBox("Please Enter App To Run", "Run App", "", -1, -1, 1, "RunAppRRC", 1, 2);

            if (file.Equals("BYPASS"))
            {
                return;
            }

            if (file == null || file.Length == 0)
            {
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_rrcRunApp(file, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Run App successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Run App failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        void UninstallAppRRC(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            string file = InputBox("Please Enter App To Uninstall", "Uninstall App", "", -1, -1, 1, "UninstallAppRRC", 1, 2);

            if (file.Equals("BYPASS"))
            {
                return;
            }

            if (file == null || file.Length == 0)
            {
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_rrcUninstallApp(file, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Uninstall App successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Uninstall App failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        void InstallAppRRC(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            string file = InputBox("Please Enter App To Install", "Install App", "", -1, -1, 1, "InstallAppRRC", 1, 2);

            if (file.Equals("BYPASS"))
            {
                return;
            }

            if (file == null || file.Length == 0)
            {
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_rrcInstallApp(file, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Install App successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Install App failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Deletes a file after two prompts, name first. BYPASS or an empty name stops the method
        /// before the location is asked for, so the second prompt appears only after a non-empty
        /// name.
        /// </summary>
        void btnDeleteFile(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            string file = InputBox("Please Enter File To Delete", "Delete File/Directory", "", -1, -1, 1, "Delete File", 1, 2);

            if (file.Equals("BYPASS"))
            {
                return;
            }

            if (file == null || file.Length == 0)
            {
                return;
            }

            string location = InputBox("Memory Location", "Please Enter 1 for Flash Memory, or 2 for SDCard", "1", -1, -1, 1, "Delete File", 2, 2);
            if (location.Equals("BYPASS"))
            {
                return;
            }

            // Same location rule as the query and list handlers: the flag is true only for an
            // exact "2".
            RETURN_CODE rt = IDT_Device.SharedController.device_deleteFile(file, location.Equals("2"), ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Delete File/Directory successful\r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Delete File/Directory failed Error Code: 0x{0:X}: {1}\r\n",
                                                 (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Disables the ICC reader; unlike the enable handler, no notification setting is read or
        /// sent.
        /// </summary>
        private void btnDisableICC_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.icc_disable(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("ICC Disable successfully\r\n", ident);
            }
            else
            {
                tbOutputAppendText(string.Format("ICC Disable failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends a UID to the device with device_setUID. The prompt is prefilled with a default
        /// value, and the entry is passed as text with no length or hex check here.
        /// </summary>
        void setUID(Object sender, System.EventArgs e)
        {
            string ident = getIdentValue();

            string uid = InputBox("Please enter SpectrumPro UID to use", "UID", "0001020304050607", -1, -1, 1, "Set UID", 1, 1);

            if (uid.Equals("BYPASS"))
            {
                return;
            }

            // An empty entry is reported and stops the method, while BYPASS returns earlier
            // without output.
            if (uid.Length == 0)
            {
                tbOutputAppendText(string.Format("No UID specified.  \r\n"), ident);
                return;
            }

            SpectrumInfo info = new SpectrumInfo();
            RETURN_CODE rt = IDT_Device.SharedController.device_setUID(uid, 2, ref info, 100, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(string.Format("Start UID Success  \r\n"), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Start UID Failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads whether the ICC reader is enabled and whether notification is on; both values
        /// start false and are filled through ref.
        /// </summary>
        private void btnGetICCFunctionStatus_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            Boolean status = false;
            Boolean notificationStatus = false;

            RETURN_CODE rt = IDT_Device.SharedController.icc_getFunctionStatus(ref status, ref notificationStatus, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // When the reader is disabled, the notification flag is not reported. In the else
                // branch status is always true, so the Enabled text is the one picked.
                if(status == false)
                {
                    tbOutputAppendText("ICC Reader Disabled.", ident);
                }
                else
                {
                    tbOutputAppendText(String.Format("ICC Reader {0}{1}\r\n",
                        status == true ? "Enabled " : "Disabled ", notificationStatus == true ? " with Notification." : " without Notification."), ident);
                }
            }
            else
            {
                tbOutputAppendText(string.Format("Get ICC Function Status Failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Runs three queries in a row: MSR function status, beeper controller and MSR LED
        /// controller. Each is reported on its own, and a failure prints its error while the method
        /// still goes on to the next query.
        /// </summary>
        private void btnGetMSRFunctionStatus_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            Boolean status = false;
            Boolean bufferMode = false;
            Boolean notificationStatus = false;

            RETURN_CODE rt = IDT_Device.SharedController.msr_getFunctionStatus(ref status, ref bufferMode, ref notificationStatus, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (status == false)
                {
                    tbOutputAppendText("MSR Reader Disabled.", ident);
                }
                else
                {
                    // The line is built from three parts: Enabled (status is true in this branch),
                    // Buffer Mode or Auto Mode from bufferMode, and the notification wording.
                    tbOutputAppendText(String.Format("MSR Reader {0}{1}{2}\r\n",
                        status == true ? "Enabled " : "Disabled ", bufferMode == true ? "Buffer Mode " : "Auto Mode ", notificationStatus == true ? " with Notification." : " without Notification."), ident);
                }
            }
            else
            {
                tbOutputAppendText(string.Format("Get MSR Function Status Failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

            // A Common.pause(300) separates consecutive device commands. status is reused, and
            // each query overwrites it, so every report reads the value from the call just made.
            Common.pause(300);
            rt = IDT_Device.SharedController.config_getBeeperController(ref status, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // true is reported as firmware, the same value the firmware beeper handler sends
                // to hand control over.
                tbOutputAppendText(String.Format("Beeper controller by {0}{1}\r\n",
                    status == true ? "firmware. " : "software. ", ""), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Get Beeper controller Failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

            Common.pause(300);
            Boolean statusOnly = false;
            rt = IDT_Device.SharedController.config_getLEDController(ref status, ref statusOnly, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // As with the beeper, true means firmware, which is the first argument the
                // firmware LED handler sends.
                tbOutputAppendText(String.Format("MSR LED controller by {0}\r\n",
                    status == true ? "firmware. " : "software. "), ident);
            }
            else
            {
                tbOutputAppendText(string.Format("Get MSR LED controller Failed Error Code: 0x{0:X}: {1}\r\n",
                                                     (int)rt, errorCode.getErrorString(rt)),
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
    }
}
