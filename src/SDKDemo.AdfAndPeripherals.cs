/*
 * Menu-action handlers that drive a connected device through IDT_Device.SharedController. They
 * cover ADF mode and flash, JTAG, keypad, output format, remote key injection, LCD media, camera
 * and QR scanning, date, SSL and WiFi settings, and per-device I/O delays. Most handlers first
 * resolve the target device with getIdentValue, pass that ident to a single SDK call, and compare
 * the RETURN_CODE with RETURN_CODE_DO_SUCCESS. Results go to the shared output pane through
 * tbOutputAppendText or SetOutputText. Failures print the code in hex with
 * errorCode.getErrorString text in color_error, and several handlers then call
 * checkLastExtendedErrorCode. Handlers that need user values read them from InputBox prompts or
 * the form's text fields and parse them before any device call, stopping early on bad input.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;

using IDTechSDK;
using static IDTechSDK.IDT_Device;
using Terminal.Gui;
using static USDKDemo.Controls;

namespace USDKDemo
{
    partial class SDKDemo
    {
        /// <summary>
        /// Reads the device's in-memory configuration as a JSON string and offers it for saving.
        /// When ident is null, the device chosen by getIdentValue is used; a caller can pass an
        /// ident to target a specific device instead.
        /// </summary>
        void saveConfigurationFile(string ident = null)
        {
            if (ident == null)
            {
                ident = getIdentValue();
            }

            // jsonString starts as null, so an SDK call that leaves the ref untouched is reported
            // the same way as an empty result.
            string jsonString = null;
            IDT_Device.SharedController.device_getConfigurationFromMemory(ref jsonString, ident);
            // Both null and zero-length results show the message and skip the save dialog
            // entirely.
            if (jsonString == null || jsonString.Length == 0)
            {
                SetOutputText("No valid configuration file found for this device.", ident);
            }
            else
            {
				// Encoding.ASCII replaces any character outside 7-bit ASCII with '?', so the saved
				// bytes match the JSON text only when it is pure ASCII.
				Form.saveFile(Encoding.ASCII.GetBytes(jsonString), "Save JSON");
            }
        }

        /// <summary>
        /// Both download entries reuse the firmware-update click handler with null sender and event
        /// arguments. Only the third string argument differs ("12" here, "13" below), so any change
        /// to how that handler reads this argument affects both entries.
        /// </summary>
        void DownloadSDK()
        {
            btnUpdateFirmwareIDG1050_Click(null, null, "12");
        }
        void DownloadApplication()
        {
            btnUpdateFirmwareIDG1050_Click(null, null, "13");
        }

        /// <summary>
        /// Starts or stops the ADF application and returns whether the device accepted the request.
        /// Any state other than ADF_APP_STOP is labelled "Start" in the messages.
        /// </summary>
        bool ApplicationControl(ADF_APP_CONTROL state)
        {
            string ident = getIdentValue();

            string command = "Start";
            if (state == ADF_APP_CONTROL.ADF_APP_STOP)
                command = "Stop";

            // A first failure is not final. After a blocking 3000 ms pause on the calling thread,
            // the identical call is sent once more, so at most two attempts are made. The method
            // returns false only when both attempts fail; success on either one reaches the
            // success message below.
            if (IDT_Device.SharedController.adf_ApplicationControl(state, ident) != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                Thread.Sleep(3000);
                if (IDT_Device.SharedController.adf_ApplicationControl(state, ident) != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    SetOutputText("Unable to " + command + " application.", ident); return false;
                }
            }

            SetOutputText(command + " Application Successful.  \r\n", ident);
            return true;
        }

        /// <summary>
        /// Enables the keypad in a single SDK call with no retry, and reports the outcome for the
        /// current ident.
        /// </summary>
        void enableKeypad()
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.pin_enableKeypad(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Enable Keypad Success: \r\n", ident);
            }
            else
            {
                // The code is cast to ushort and formatted with {0:X}, which gives unpadded
                // uppercase hex; for example, a numeric value of 10 prints as 0xA, followed by the
                // errorCode.getErrorString text. The same format recurs in the handlers below.
                tbOutputAppendText("Enable Keypad Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Erases one flash region and returns true only on success. The label is "App" just for
        /// ADF_APP_RAW and "SDK" for any other type value, and that label appears in all three
        /// messages.
        /// </summary>
        bool EraseFlash(ADF_TYPE type)
        {
            string ident = getIdentValue();
            string s = "SDK";
            if (type == ADF_TYPE.ADF_APP_RAW)
                s = "App";
            // The progress line is appended before the call, so it appears ahead of the result in
            // the output pane.
            tbOutputAppendText("Erasing " + s + " Flash... \r\n", ident);
            RETURN_CODE rt = IDT_Device.SharedController.adf_eraseFlash(type, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(s + " Erase Flash Success: \r\n", ident);
                return true;
            }
            else
            {
                tbOutputAppendText(s + " Erase Flash Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
            // Reached only from the error branch, because the success branch returns true first.
            return false;
        }

        /// <summary>
        /// Turns ADF mode on or off in one attempt, unlike ApplicationControl, which retries once.
        /// The label text follows the enable flag.
        /// </summary>
        void EnableADF(bool enable)
        {
            string ident = getIdentValue();
            string s = "Disable";
            if (enable)
                s = "Enable";

            RETURN_CODE rt = IDT_Device.SharedController.adf_setADFMode(enable, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(s + " ADF Success: \r\n", ident);
            }
            else
            {
                tbOutputAppendText(s + " ADF Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Same shape as EnableADF but sends the flag to adf_setJTAG; true is labelled "Enable" and
        /// false "Disable".
        /// </summary>
        void EnableJTAG(bool enable)
        {
            string ident = getIdentValue();
            string s = "Disable";
            if (enable)
                s = "Enable";

            RETURN_CODE rt = IDT_Device.SharedController.adf_setJTAG(enable, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText(s + " JTAG Success: \r\n", ident);
            }
            else
            {
                tbOutputAppendText(s + " JTAG Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        void GetADFRunningStatus()
        {
            string ident = getIdentValue();

            bool mode = false;
            // mode is read only when the call succeeds; on failure its false default is ignored
            // and only the error code is shown.
            RETURN_CODE rt = IDT_Device.SharedController.adf_getADFMode(ref mode, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (mode)
                {
                    tbOutputAppendText("ADF is enabled\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("ADF is disabled\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText("Get ADF Mode Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Clears the device's white list after a confirmation prompt.
        /// </summary>
        void clearWhiteList()
        {
            string ident = getIdentValue();

            // Only a No result cancels; any other dialog result goes on to the SDK call.
            if (MessageBox.Show("Clear White List? Any entries on the current white list will output as encrypted data after removal.", "", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.device_clearWhiteList(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clear White List Success: \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Clear White List Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Reads the output type for swipe (isSwipe true) or manual entry (false). The returned
        /// integer maps 0, 1 and 2 to Original, Enhanced and XML; any other value, such as 3,
        /// prints UNKNOWN with the same swipe or manual label.
        /// </summary>
        void getOutputType(bool isSwipe)
        {
            string ident = getIdentValue();
            int val = 0;
            RETURN_CODE rt = IDT_Device.SharedController.device_getOutputType(isSwipe, ref val, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                string s = "Manual";
                if (isSwipe) s = "Swipe";

                if (val == 0)
                    tbOutputAppendText("\r\nOriginal Output Type: " + s + "\r\n", ident);
                else if (val == 1)
                    tbOutputAppendText("\r\nEnhanced Output Type: " + s + "\r\n", ident);
                else if (val == 2)
                    tbOutputAppendText("\r\nXML Output Type: " + s + "\r\n", ident);
                else
                    tbOutputAppendText("\r\nUNKNOWN Output Type: " + s + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Output Type Failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                // Called after the primary error line, with the same ident, so its output follows
                // it.
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Writes the output type for swipe or manual entry and reports the result.
        /// </summary>
        void setOutputType(bool isSwipe, int value)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setOutputType(isSwipe, value, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                string s = "Manual";
                if (isSwipe) s = "Swipe";

                // These are independent ifs, so a successful call with a value other than 0, 1 or
                // 2 appends no message at all. For value 2 the message names Swipe/Manual rather
                // than the s label.
                if (value == 0)
                    tbOutputAppendText("\r\nSet Original Output Type Successful: " + s + "\r\n", ident); 
                if (value == 1)
                    tbOutputAppendText("\r\nSet Enhanced Output Type Successful: " + s + "\r\n", ident);
                if (value == 2)
                    tbOutputAppendText("\r\nSet XML Output Type Successful: Swipe/Manual\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Output Type Failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        void updateURL()
        {
        }

        /// <summary>
        /// Runs remote key injection, passing isTest straight to device_startRKI together with the
        /// ident, false and null.
        /// </summary>
        void RKIPKI(bool isTest)
        {
            string ident = getIdentValue();
            updateURL();

            tbOutputAppendText("\r\nStaring RKI Process.  Please Wait...\r\n", ident);
            RETURN_CODE ret = IDT_Device.SharedController.device_startRKI(isTest, ident, false, null);
            if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("\r\nRKI Successful\r\n", ident);
                // Success returns here, so checkLastExtendedErrorCode below runs only after a
                // failure.
                return;
            }
            else
            {
                tbOutputAppendText("RKI Fail Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
            }
            checkLastExtendedErrorCode(ident);
        }

        /// <summary>
        /// Sets a per-device delay through the static IDT_Device.setdelay9003Read, keyed by ident,
        /// rather than through SharedController.
        /// </summary>
        void writeKeyDelay()
        {
            string ident = getIdentValue();
            int val = 0;

            string s = InputBox("Please enter the delay (in milliseconds) that must pass before reading response to 90-03 or 4932.",
                        "Enter Write Key Delay",
                        "", -1, -1, true, "Set Write Key Delay", 1, 1);

            // An InputBox result of exactly "BYPASS" ends the method with no output and no change
            // to the delay.
            if (s.Equals("BYPASS"))
            {
                return;
            }

            try
            {
                // Convert.ToInt32 throws on text such as "abc" or "5000000000", which is beyond
                // int range, and both cases land in the catch. A negative entry like "-5" parses
                // and is stored, because no range check follows.
                val = Convert.ToInt32(s);
            }
            catch
            {
                tbOutputAppendText("Invalid delay value\r\n", ident);
                return;
            }

            // The stored value is echoed back only after the setter returns.
            IDT_Device.setdelay9003Read(ident, val);
            tbOutputAppendText("New Value For Write Key Delay: " + val + "\r\n", ident);
        }

        /// <summary>
        /// Same prompt, parse and store pattern as writeKeyDelay, but the value goes to
        /// IDT_Device.setdelayWrite for the chosen ident.
        /// </summary>
        void writeDelay()
        {
            string ident = getIdentValue();
            int val = 0;

            string s = InputBox("Please enter the delay (in milliseconds) that must pass after the previous command response was received before the next command can be sent.",
                       "Enter Write Delay",
                       "", -1, -1, true, "Set Write Delay", 1, 1);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            try
            {
                // Non-numeric or out-of-int-range text is rejected here; any int, including zero
                // or a negative value, is accepted.
                val = Convert.ToInt32(s);
            }
            catch
            {
                tbOutputAppendText("Invalid delay value\r\n", ident);
                return;
            }

            IDT_Device.setdelayWrite(ident, val);
            tbOutputAppendText("New Value For Write Delay: " + val + "\r\n", ident);
        }

        /// <summary>
        /// Same pattern again, storing the value through IDT_Device.setdelayRead for the chosen
        /// ident.
        /// </summary>
        void readDelay()
        {
            string ident = getIdentValue();
            int val = 0;

            string s = InputBox("Please enter the delay (in milliseconds) that must pass after the command is sent before a read request can be executed.",
                       "Enter Read Delay",
                       "", -1, -1, true, "Set Read Delay", 1, 1);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            try
            {
                // As in the other delay setters, only parse failures are rejected before the value
                // is stored.
                val = Convert.ToInt32(s);
            }
            catch
            {
                tbOutputAppendText("Invalid delay value\r\n", ident);
                return;
            }

            IDT_Device.setdelayRead(ident, val);
            tbOutputAppendText("New Value For Read Delay: " + val + "\r\n", ident);
        }

        /// <summary>
        /// Prompts for a video file name, prefilled with "swipe1.avi", and passes the entered text
        /// unchanged to lcd_startScreenSaver.
        /// </summary>
        void startScreenSaver()
        {
            string ident = getIdentValue();
            string s = InputBox("Please enter name of video file located on SD card.",
                        "Enter Name",
                        "swipe1.avi", -1, -1, true, "Start Screen Saver", 1, 1);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            byte[] response = null;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_startScreenSaver(s, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Start Screen Saver Success: " + Common.getHexStringFromBytes(response) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Start Screen Saver Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Prompts for an audio file name, prefilled with "audio.wav", and sends it to
        /// lcd_playAudio along with a fixed 0x0001 argument.
        /// </summary>
        void playAudio()
        {
            string ident = getIdentValue();
            string s = InputBox("Please enter name of audio file located on SD card.",
                        "Enter Name",
                        "audio.wav", -1, -1, true, "Play Audio", 1, 1);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            byte[] response = null;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_playAudio(s, 0x0001, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Start Audio Success: " + Common.getHexStringFromBytes(response) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Start Audio Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Stops audio playback with no prompt and reports the result.
        /// </summary>
        void stopAudio()
        {
            string ident = getIdentValue();

            byte[] response = null;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_stopAudio(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Stop Audio Success: " + Common.getHexStringFromBytes(response) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Stop Audio Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Starts QR scanning with a fixed first argument of 30 and reports the result.
        /// </summary>
        void startQR()
        {
            string ident = getIdentValue();
            byte[] response = null;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_startScanQR(30, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Start QR Success: " + Common.getHexStringFromBytes(response) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Start QR Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Stops QR scanning for the current ident, with no prompt.
        /// </summary>
        void stopQR()
        {
            string ident = getIdentValue();

            byte[] response = null;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_stopScanQR(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Stop QR Success: " + Common.getHexStringFromBytes(response) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Stop QR Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }
        /// <summary>
        /// Starts camera capture with a fixed first argument of 30, mirroring startQR.
        /// </summary>
        void startCamera()
        {
            string ident = getIdentValue();
            byte[] response = null;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_startCameraCapture(30, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Start Camera Success: " + Common.getHexStringFromBytes(response) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Start Camera Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Stops camera capture for the current ident, with no prompt.
        /// </summary>
        void stopCamera()
        {
            string ident = getIdentValue();

            byte[] response = null;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_stopCameraCapture(ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Stop Camera Success: " + Common.getHexStringFromBytes(response) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Stop Camera Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
            }
        }

        /// <summary>
        /// Passes the caller's val to device_setLanguage without checking it; on failure the
        /// extended error check follows.
        /// </summary>
        void setLanguage(int val)
        {
            string ident = getIdentValue();

            RETURN_CODE ret = IDT_Device.SharedController.device_setLanguage(val, ident);
            if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Language executed successfully.\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Language failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Collects year, month and day through three chained prompts. Each value is parsed and
        /// range-checked before the next prompt appears, so a bypassed or invalid entry ends the
        /// method without contacting the device.
        /// </summary>
        void setDate()
        {
            string ident = getIdentValue();

            string s = InputBox("Enter Year (0-9999)",
                       "Enter Year",
                       "2019", -1, -1, true, "Set Date", 1, 3);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            int year = 0;

            try
            {
                // The year is parsed as int, then limited to 0–9999 below; for example, "12000"
                // parses but is rejected by the range check.
                year = Convert.ToInt32(s);
            }
            catch
            {
                tbOutputAppendText("Invalid Year\r\n", ident);
                return;
            }

            if (year < 0 || year > 9999)
            {
                tbOutputAppendText("Invalid Year\r\n", ident);
                return;
            }

            s = InputBox("Enter Month (1-12)",
                       "Enter Month",
                       "01", -1, -1, true, "Set Date", 2, 3);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            short month = 0;

            try
            {
                // Month and day use Convert.ToInt16, so "40000" throws OverflowException and is
                // reported the same way as non-numeric text.
                month = Convert.ToInt16(s);
            }
            catch
            {
                tbOutputAppendText("Invalid Month\r\n", ident);
                return;
            }

            if (month < 1 || month > 12)
            {
                tbOutputAppendText("Invalid Month\r\n", ident);
                return;
            }

            s = InputBox("Enter Day (1-31)",
                       "Enter Day",
                       "01", -1, -1, true, "Set Date", 3, 3);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            short day = 0;

            try
            {
                day = Convert.ToInt16(s);
            }
            catch
            {
                tbOutputAppendText("Invalid Day\r\n", ident);
                return;
            }

            // Only the 1–31 range is checked here, so month 2 with day 31 reaches config_setDate
            // unchanged, and the device's return code decides the outcome.
            if (day < 1 || day > 31)
            {
                tbOutputAppendText("Invalid Day\r\n", ident);
                return;
            }

            RETURN_CODE ret = IDT_Device.SharedController.config_setDate(year, month, day, ident);
            if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Date executed successfully.\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Date failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        void getDate()
        {
            string ident = getIdentValue();

            int year = 0;
            int month = 0;
            int day = 0;
            // The three ints are filled by ref and printed as plain numbers without zero padding;
            // for example, March prints as "Month=  3".
            RETURN_CODE ret = IDT_Device.SharedController.config_getDate(ref year, ref month, ref day, ident);
            if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Date executed successfully.\r\n", ident);
                tbOutputAppendText("Year=  " + year + "\r\n", ident);
                tbOutputAppendText("Month=  " + month + "\r\n", ident);
                tbOutputAppendText("Day=  " + day + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Date failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the wired SSL server address and port from the device.
        /// </summary>
        void getWiredSSL()
        {
            string ident = getIdentValue();

            string address = null;
            int port = 0;

            // The try covers both the SDK call and the output. Any exception raised there is
            // reported as "Invalid paramters." instead of as an error code.
            try
            {
                RETURN_CODE ret = IDT_Device.SharedController.config_getSSLServerEthernet(ref address, ref port, ident);
                if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Get Wired SSL Address successfully.\r\n", ident);
                    tbOutputAppendText("Address = " + address + ".\r\n", ident);
                    tbOutputAppendText("Port = " + port + ".\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Get Wired SSL Address failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
            catch
            {
                tbOutputAppendText("Invalid paramters.\r\n", ident);
            }
        }

        /// <summary>
        /// Host and port come from the shared tSSLServer and tSSLServerPort fields. Port text such
        /// as "443a" makes Convert.ToInt32 throw while the arguments are evaluated, so the catch
        /// message appears and config_setSSLServerEthernet is never called.
        /// </summary>
        void setWiredSSL()
        {
            string ident = getIdentValue();

            try
            {
                RETURN_CODE ret = IDT_Device.SharedController.config_setSSLServerEthernet(tSSLServer.Text.ToString(), Convert.ToInt32(tSSLServerPort.Text.ToString()), ident);
                if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Set Wired SSL Address successfully.\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Set Wired SSL Address failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
            catch
            {
                tbOutputAppendText("Invalid paramters.\r\n", ident);
            }
        }

        /// <summary>
        /// Uses the same two form fields as setWiredSSL but sends them through
        /// config_sendSSLRequestWiFi. A bad port is caught the same way, before any call is made.
        /// </summary>
        void setWiFiSSL()
        {
            string ident = getIdentValue();

            try
            {
                RETURN_CODE ret = IDT_Device.SharedController.config_sendSSLRequestWiFi(tSSLServer.Text.ToString(), Convert.ToInt32(tSSLServerPort.Text.ToString()), ident);
                if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Send WiFi SSL Request successfully.\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Send WiFi SSL Request failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
            catch
            {
                tbOutputAppendText("Invalid paramters.\r\n", ident);
            }
        }

        /// <summary>
        /// Only the work mode is converted to int; the SSL port is passed as text. The ident sits
        /// between the gateway and SSL server arguments, so the argument order here must follow the
        /// SDK method's parameter order.
        /// </summary>
        void setWiFiConfig()
        {
            string ident = getIdentValue();

            try
            {
                RETURN_CODE ret = IDT_Device.SharedController.config_setWifiConfig(Convert.ToInt32(tWorkMode.Text.ToString()), tSSID.Text.ToString(), tPassword.Text.ToString(), tIPAddress.Text.ToString()
                                                                                 , tSubnet.Text.ToString(), tGateway.Text.ToString(), ident, tSSLServer.Text.ToString(), tSSLServerPort.Text.ToString());
                if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Set WiFi Config successfully.\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Set WiFi Config failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
            catch
            {
                tbOutputAppendText("Invalid paramters.\r\n", ident);
            }
        }

        void getWiFiConfig()
        {
            string ident = getIdentValue();

            int mode = 0;
            string ssid = null, password = null, ipAddress = null, subnet = null, gateway = null, sslServer = null, sslServerPort = null;
            // Every string starts as null and is filled by ref. Unlike getWiredSSL, there is no
            // try/catch here, and any value left null concatenates as empty text in the lines
            // below.
            RETURN_CODE ret = IDT_Device.SharedController.config_getWifiConfig(ref mode, ref ssid, ref password, ref ipAddress, ref subnet,
                                                                              ref gateway, ref sslServer, ref sslServerPort, ident);
            if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get WiFi Config successfully.\r\n", ident);
                tbOutputAppendText("Mode = " + mode + "\r\n", ident);
                tbOutputAppendText("SSID = " + ssid + "\r\n", ident);
                tbOutputAppendText("Password = " + password + "\r\n", ident);
                tbOutputAppendText("IP Address = " + ipAddress + "\r\n", ident);
                tbOutputAppendText("Subnet = " + subnet + "\r\n", ident);
                tbOutputAppendText("Gateway = " + gateway + "\r\n", ident);
                tbOutputAppendText("SSL Remote IP = " + sslServer + "\r\n", ident);
                tbOutputAppendText("SSL Remote Port = " + sslServerPort + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get WiFi Config failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Prompts for a wireless work mode and sends it to config_setWirelessWorkMode.
        /// </summary>
        void setWorkMode()
        {
            string ident = getIdentValue();

            string s = InputBox("Set Wireless Work Mode (0-5)",
                       "Work Mode",
                       "0", -1, -1, true, "Set Wireless Work Mode", 1, 1);

            if (s.Equals("BYPASS"))
            {
                return;
            }

            short workMode = 0;

            try
            {
                // Only parsing is checked. Although the prompt says 0–5, an entry such as 9 passes
                // through to config_setWirelessWorkMode, and the device's return code decides the
                // outcome.
                workMode = Convert.ToInt16(s);
            }
            catch
            {
                tbOutputAppendText("Invalid Work Mode\r\n", ident);
                return;
            }

            RETURN_CODE ret = IDT_Device.SharedController.config_setWirelessWorkMode(workMode, ident);
            if (ret == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set WiFi Work Mode successfully.\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set WiFi Work Mode failed Error Code: 0x" + String.Format("{0:X}", (ushort)ret) + ": " + errorCode.getErrorString(ret) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
    }
}
