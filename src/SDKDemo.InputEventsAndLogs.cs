/*
 * Device-control handlers for the demo UI. Each one reads the current device identifier with
 * getIdentValue, calls a single IDT_Device.SharedController method with that identifier, and
 * writes the outcome to the output pane for the same identifier. Parameters come from InputBox
 * dialogs or the Controls text fields and are checked before the device call, so rejected input
 * never reaches the controller. Failures are shown as a hex return code plus the
 * errorCode.getErrorString text, and some handlers then call checkLastExtendedErrorCode. The
 * QuickChip handlers also rewrite the matching connectedDevices entry under a lock and call
 * buildTreeView.
 */
using System;
using System.Collections.Generic;
using IDTechSDK;
using NStack;
using Terminal.Gui;
using System.Threading;
using static IDTechSDK.Common;

namespace USDKDemo
{
    partial class SDKDemo
    {
        // -----------------------------------V3 API
        // -----------------------------------API IMPLEMENTATIONS

        private void getWorkMode()
        {
            // The same identifier goes to the controller call and to every output call, so the
            // result is logged against the device that was queried.
            string ident = getIdentValue();
            int workmode = 0;

            // workmode starts at 0 and comes back through the ref argument; the success branch
            // prints whatever value it holds after the call.
            RETURN_CODE rt = IDT_Device.SharedController.config_getWirelessWorkMode(ref workmode, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get WiFi Work Mode successfully = " + workmode + ".\r\n", ident);
            }
            else
            {
                // "{0:X}" prints the ushort code in uppercase hex without padding, so a code of
                // 255 appears as "0xFF", followed by the text errorCode.getErrorString gives for
                // it.
                tbOutputAppendText("Get WiFi Work Mode failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                // This runs after the primary message, so any extended detail appears below the
                // failing call's line.
                checkLastExtendedErrorCode(ident);
            }
        }

        private void setTime()
        {
            string ident = getIdentValue();
            string ans;
            int hour;
            int minute;

            // The answer comes back as a string and is compared with the "BYPASS" sentinel before
            // any parsing, so a bypassed dialog sends nothing to the device and prints nothing.
            ans = InputBox("Enter Hour (0-23)", "Enter Hour", "12", -1, -1, 1, "Set Time", 1, 2);

            if (ans.Equals("BYPASS")) { return; }

            hour = 0;
            try
            {
                // Convert.ToInt32 throws on non-numeric text or text beyond the int range, and
                // both cases land in the catch below.
                hour = Convert.ToInt32(ans);
            }
            catch
            {
                clearDialog();
                tbOutputAppendText("Invalid Hour\r\n", ident);
                return;
            }
            // Parsing alone is not enough: "24" parses but is rejected here, while "07" parses to
            // 7 and passes.
            if (hour < 0 || hour > 23)
            {
                clearDialog();
                tbOutputAppendText("Invalid Hour\r\n", ident);
                return;
            }

            ans = InputBox("Enter Minute (0-59)", "Enter Minute", "00", -1, -1, 1, "Set Time", 2, 2);

            if (ans.Equals("BYPASS")) { return; }

            minute = 0;
            try
            {
                // Convert.ToInt16 rejects text outside -32768..32767 by throwing. In-range text
                // such as "75" parses and is then rejected by the range check below.
                minute = Convert.ToInt16(ans);
            }
            catch
            {
                tbOutputAppendText("Invalid Minute\r\n", ident);
                return;
            }
            if (minute < 0 || minute > 59)
            {
                tbOutputAppendText("Invalid Minute\r\n", ident);
                return;
            }

            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // This line is reached only after the hour has passed the 0–23 check and the minute
            // the 0–59 check.
            rt = IDT_Device.SharedController.config_setTime(hour, minute, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Time executed successfully.\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Time failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void getTime()
        {
            string ident = getIdentValue();
            int hour = 0;
            int minute = 0;

            // Both values start at 0 and are read back through ref. They are printed only on
            // success, one line each.
            RETURN_CODE rt = IDT_Device.SharedController.config_getTime(ref hour, ref minute, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Time executed successfully.\r\n", ident);
                tbOutputAppendText("Hour=" + "  " + hour + "\r\n", ident);
                tbOutputAppendText("Minute=" + "  " + minute + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Time failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void startListen()
        {
            string ident = getIdentValue();
            // Passing true turns listening on. stopListen below makes the same call with false,
            // and neither one checks a return code.
            IDT_Device.SharedController.device_listenForNotifications(true, ident);
            SetOutputText("Start listening for notifications ON-\r\n", ident);
        }

        private void stopListen()
        {
            string ident = getIdentValue();
            IDT_Device.SharedController.device_listenForNotifications(false, ident);
            SetOutputText("Stop listening for notifications OFF-\r\n", ident);
        }

        private void clearInputEvent()
        {
            string ident = getIdentValue();
            // The call returns only a status code, which selects the success or error message.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_clearInputEvents(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clear Input Events executed successfully.\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Clear Input Events failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void getInputEvent()
        {
            string ident = getIdentValue();
            string ans;
            byte timeout;

            ans = InputBox("Enter timeout value", "Enter Timeout", "20", -1, -1, 1, "Get Input Event", 1, 1);

            if (ans.Equals("BYPASS")) { return; }

            timeout = 0;
            try
            {
                // Convert.ToByte accepts only 0–255, so "300" or "-1" throws and is reported as
                // invalid. There is no further range check, so "0" is passed through.
                timeout = Convert.ToByte(ans);
            }
            catch
            {
                tbOutputAppendText("Invalid Timeout Value Value\r\n", ident);
                return;
            }

            // Only a status code comes back here. The success message is printed when the call
            // returns, and this method reads no event data itself.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_getInputEvent(timeout, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Input Event executed successfully. Awaiting event... successful.\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Input Event failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void displayText()
        {
            string ident = getIdentValue();
            // Alignment, x, y, font id and label are required. Width and height may be blank here
            // because they are only checked when filled in.
            if (Convert.ToString(Controls.alignmentT.Text).Length == 0 ||
                Convert.ToString(Controls.xt.Text).Length == 0 ||
                Convert.ToString(Controls.yt.Text).Length == 0 ||
                Convert.ToString(Controls.fontidt.Text).Length == 0 ||
                Convert.ToString(Controls.labelt.Text).Length == 0) { tbOutputAppendText("Parameters not valid.\r\n", ident); return; }

            // This is a dry-run parse: the converted values are thrown away, and the only purpose
            // is to throw on bad text. For example, an x of "70000" overflows UInt16 and an
            // alignment of "300" overflows byte, so both end in "Invalid Arguments." before any
            // device call.
            try
            {
                if (Convert.ToString(Controls.alignmentT.Text).Length > 0) { Convert.ToByte(Controls.alignmentT.Text.ToString());}
                if (Convert.ToString(Controls.xt.Text).Length > 0) { Convert.ToUInt16(Controls.xt.Text.ToString()); }
                if (Convert.ToString(Controls.yt.Text).Length > 0) { Convert.ToUInt16(Controls.yt.Text.ToString()); }
                if (Convert.ToString(Controls.widtht.Text).Length > 0) { Convert.ToUInt16(Controls.widtht.Text.ToString()); }
                if (Convert.ToString(Controls.heightt.Text).Length > 0) { Convert.ToUInt16(Controls.heightt.Text.ToString()); }
                if (Convert.ToString(Controls.fontidt.Text).Length > 0) { Convert.ToByte(Controls.fontidt.Text.ToString()); }
            }
            catch { tbOutputAppendText("Invalid Arguments.\r\n", ident); return; }

            // ids starts as null and is filled through ref. On success it is printed as hex as the
            // assigned ID.
            byte[] ids = null;
            // The x, y, font id and alignment text is converted again inline. It is the same text
            // that passed the checks above, and font id and alignment are passed as UInt16
            // although they were checked as bytes.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_displayText(Convert.ToUInt16(Controls.xt.Text.ToString()), Convert.ToUInt16(Controls.yt.Text.ToString()), 0, 0, 1, Convert.ToUInt16(Controls.fontidt.Text.ToString()), Convert.ToUInt16(Controls.alignmentT.Text.ToString()), Controls.labelt.Text.ToString(), ref ids, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Display text successful.  Assigned ID: " + getHexStringFromBytes(ids) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Display Text failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void QCOn()
        {
            // Any answer other than OK returns before the device is contacted.
            if (MessageBox.Show("Enable QuickChip QB KB Mode and change terminal settings to 5C?", "Switch Mode?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
            var ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setQuickChipMode(true, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The identifier is read again after the device call. The entry updated below is
                // the one keyed by the identifier current at this point.
                ident = getIdentValue();
                tbOutputAppendText("Quickchip Mode On Successful.\r\n", ident);
                // The lock serialises this read-modify-write with any other code that locks
                // connectedDevices. If the key is absent, the mode change is still reported but no
                // entry is changed and buildTreeView is not called.
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(ident))
                    {
                        IDT_Device.connectionInfo conN = connectedDevices[ident];
                        conN.isQCKB = true;
                        // The entry is read, its isQCKB flag is set, and then it is removed and
                        // added back under the same key, so the dictionary afterwards holds the
                        // updated entry. buildTreeView(0) is then called while the lock is still
                        // held.
                        connectedDevices.Remove(ident);
                        connectedDevices.Add(ident, conN);
                        buildTreeView(0);
                    }
                }
            }
            else
            {
                ident = getIdentValue();
                tbOutputAppendText("Quickchip Mode On failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }
        private void QCOff()
        {
            // This mirrors QCOn, except it passes false to the device and clears isQCKB on the
            // stored entry.
            if (MessageBox.Show("Disable QuickChip QB KB Mode, return to HID mode, and change terminal settings to 2C?", "Switch Mode?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
            var ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setQuickChipMode(false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                ident = getIdentValue();
                tbOutputAppendText("Quickchip Mode Off Successful.\r\n", ident);
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(ident))
                    {
                        IDT_Device.connectionInfo conN = connectedDevices[ident];
                        conN.isQCKB = false;
                        connectedDevices.Remove(ident);
                        connectedDevices.Add(ident, conN);
                        buildTreeView(0);
                    }
                }
            }
            else
            {
                ident = getIdentValue();
                tbOutputAppendText("Quickchip Mode Off failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }

        private void GetQCMode()
        {
            bool val = false;
            var ident = getIdentValue();
            // val starts false and is read back through ref. On success its value alone picks the
            // "On" or "Off" line.
            RETURN_CODE rt = IDT_Device.SharedController.device_getQuickChipMode(ref val, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (val == true)
                    tbOutputAppendText("Quickchip Mode Is On.\r\n", ident);
                else
                    tbOutputAppendText("Quickchip Mode Is Off.\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Quickchip Mode  failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }

        private void displayButton()
        {
            string ident = getIdentValue();
            // Unlike displayText, all seven fields are required here, including width and height.
            if (Convert.ToString(Controls.alignmentT.Text).Length == 0 ||
                Convert.ToString(Controls.widtht.Text).Length == 0 ||
                Convert.ToString(Controls.heightt.Text).Length == 0 ||
                Convert.ToString(Controls.xt.Text).Length == 0 ||
                Convert.ToString(Controls.yt.Text).Length == 0 ||
                Convert.ToString(Controls.fontidt.Text).Length == 0 ||
                Convert.ToString(Controls.labelt.Text).Length == 0) { tbOutputAppendText("Parameters not valid.\r\n", ident); return; }

            // As in displayText, these conversions only exist to throw on non-numeric or
            // out-of-range text. Their results are discarded.
            try
            {
                if (Convert.ToString(Controls.alignmentT.Text).Length > 0) { Convert.ToByte(Controls.alignmentT.Text.ToString()); }
                if (Convert.ToString(Controls.xt.Text).Length > 0) { Convert.ToUInt16(Controls.xt.Text.ToString()); }
                if (Convert.ToString(Controls.yt.Text).Length > 0) { Convert.ToUInt16(Controls.yt.Text.ToString()); }
                if (Convert.ToString(Controls.widtht.Text).Length > 0) { Convert.ToUInt16(Controls.widtht.Text.ToString()); }
                if (Convert.ToString(Controls.heightt.Text).Length > 0) { Convert.ToUInt16(Controls.heightt.Text.ToString()); }
                if (Convert.ToString(Controls.fontidt.Text).Length > 0) { Convert.ToByte(Controls.fontidt.Text.ToString()); }
            }
            catch { tbOutputAppendText("Invalid Arguments.\r\n", ident); return; }

            byte[] ids = null;
            // Width and height are passed here along with position, font id, alignment and label.
            // ids is filled through ref, and the two arguments after it are passed as null.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_displayButton(Convert.ToUInt16(Controls.xt.Text.ToString()), Convert.ToUInt16(Controls.yt.Text.ToString()), Convert.ToUInt16(Controls.widtht.Text.ToString()), Convert.ToUInt16(Controls.heightt.Text.ToString()), 1, Convert.ToUInt16(Controls.fontidt.Text.ToString()), Convert.ToUInt16(Controls.alignmentT.Text.ToString()), Controls.labelt.Text.ToString(), ref ids, null, null, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Display Button successful.  Assigned ID: " + getHexStringFromBytes(ids) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Display Button failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        //LOG
        void logCallback(String log, String ip)
        {
            // The identifier is read when the callback runs, not captured from readLog. Each call
            // prints the ip argument, a colon and a space, the log text, then CRLF.
            var ident = getIdentValue();
            SetOutputText(ip + ": " + log + "\r\n", ident);
        }
        private void readLog()
        {
            var ident = getIdentValue();
            // logCallback is handed to the controller as a delegate. The success line is printed
            // only after this call returns.
            RETURN_CODE rt = IDT_Device.SharedController.device_logRead(logCallback, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                SetOutputText("Read Log Successful-\r\n", ident);
            }
            else
            {
                // Only the code and its text are reported here. No extended error check follows,
                // which is also true of the other log, configuration and masking handlers below.
                tbOutputAppendText("Read Log Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        private void clearLog()
        {
            var ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_logClear(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                SetOutputText("Clear Log Successful-\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Clear Log Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        //LOAD_DEFAULT_CTLS_CONFIG
        private void loadCTLSDefault()
        {
            var ident = getIdentValue();
            // The call takes only the identifier, and its status code alone selects the message.
            RETURN_CODE rt = IDT_Device.SharedController.ctls_setDefaultConfiguration(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                SetOutputText("Default Configuration Successful-\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Default Configuration Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        //ENABLE_ERRORS
        private void enableErrors(Boolean val)
        {
            var ident = getIdentValue();
            // val is both sent to the device and used to choose between the enable and disable
            // messages on success.
            RETURN_CODE rt = IDT_Device.SharedController.device_extendedErrorCondition(val, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (val)
                    SetOutputText("Enable Errors Successful-\r\n", ident);
                else
                    SetOutputText("Disable Errors Successful-\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Enable/Disasble Errors Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        //ENABLE_LOG
        private void enableLog(Boolean val)
        {
            var ident = getIdentValue();
            // Same shape as enableErrors: the flag goes to the device, and on success it chooses
            // which message is printed.
            RETURN_CODE rt = IDT_Device.SharedController.device_logEnable(val, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (val)
                    SetOutputText("Enable Log Successful-\r\n", ident);
                else
                    SetOutputText("Disable Log Successful-\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Enable/Disasble Log Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        private void setMask()
        {
            string ident = getIdentValue();
            string ans;
            byte prePan;
            byte postPan;
            byte asciiMask;
            byte byteMask;
            bool exp;

            // Masking is collected as five dialogs in a fixed order: pre-PAN, post-PAN, mask
            // character, byte mask, then expiration. A "BYPASS" at any step abandons the whole
            // operation, and nothing is sent.
            ans = InputBox("Enter Pre-Pan Clear Digits (0-6)", "Enter PrePan", "6", -1, -1, 1, "Set Masking", 1, 5);

            if (ans.Equals("BYPASS")) { return; }

            prePan = 0;
            try
            {
                prePan = Convert.ToByte(ans);
            }
            catch
            {
                clearDialog();
                tbOutputAppendText("Invalid PrePan Value\r\n", ident);
                return;
            }
            // Parsed values 0 through 6 are accepted. "7" parses as a byte but is rejected here.
            if (prePan < 0 || prePan > 6)
            {
                clearDialog();
                tbOutputAppendText("Invalid PrePan Value\r\n", ident);
                return;
            }

            ans = InputBox("Enter Post-Pan Clear Digits (0-6)", "Enter PostPan", "4", -1, -1, 1, "Set Masking", 2, 5);

            if (ans.Equals("BYPASS")) { return; }

            postPan = 0;
            try
            {
                postPan = Convert.ToByte(ans);
            }
            catch
            {
                clearDialog();
                tbOutputAppendText("Invalid PostPan Value\r\n", ident);
                return;
            }
            // The same 0–6 rule applies to the post-PAN count, so "6" passes and "9" is rejected.
            if (postPan < 0 || postPan > 6)
            {
                clearDialog();
                tbOutputAppendText("Invalid PostPan Value\r\n", ident);
                return;
            }

            ans = InputBox("Enter Masking Character as Hex Value (0x20 - 0x7f)", "Enter Masking", "2A", -1, -1, 1, "Set Masking", 3, 5);

            if (ans.Equals("BYPASS")) { return; }

            asciiMask = 0x2A;
            try
            {
                // getByteArray turns the answer into bytes, and exactly one byte is required. Any
                // other length is rejected before the range check.
                byte[] temp = IDTechSDK.Common.getByteArray(ans);
                if (temp.Length != 1)
                {
                    tbOutputAppendText("Invalid Masking Value\r\n", ident);
                    return;
                }
                asciiMask = temp[0];
            }
            catch
            {
                clearDialog();
                tbOutputAppendText("Invalid Masking Value\r\n", ident);
                return;
            }
            // The single byte must lie in 0x20–0x7F. For example, 0x2A passes, while 0x1F or 0x80
            // is rejected.
            if (asciiMask < 0x20 || asciiMask > 0x7f)
            {
                clearDialog();
                tbOutputAppendText("Invalid Masking Value\r\n", ident);
                return;
            }

            ans = InputBox("Enter Byte Masking as Hex Value (0x0A - 0x0F)", "Enter Byte Masking", "0C", -1, -1, 1, "Set Masking", 4, 5);

            if (ans.Equals("BYPASS")) { return; }

            byteMask = 0x2A;
            try
            {
                // As for the mask character, the answer must convert to exactly one byte.
                byte[] temp = IDTechSDK.Common.getByteArray(ans);
                if (temp.Length != 1)
                {
                    tbOutputAppendText("Invalid Byte Masking Value\r\n", ident);
                    return;
                }
                byteMask = temp[0];
            }
            catch
            {
                tbOutputAppendText("Invalid Byte Masking Value\r\n", ident);
                clearDialog();
                return;
            }
            // Only 0x0A–0x0F is accepted. For example, 0x0C passes and 0x10 is rejected.
            if (byteMask < 0x0A || byteMask > 0x0F)
            {
                tbOutputAppendText("Invalid Masking Value\r\n", ident);
                clearDialog();
                return;
            }

            ans = InputBox("Mask Expiration Date? (YES/NO)", "Mask Expiration", "NO", -1, -1, 1, "Set Masking", 5, 5);

            if (ans.Equals("BYPASS")) { return; }

            // The comparison is case-insensitive through ToUpper, so "yes" or "Yes" turn
            // expiration masking on. Any other answer, including an empty one, turns it off
            // without an error.
            exp = ans.ToUpper().Equals("YES");

            // This line is reached only after all four byte values have passed their checks.
            RETURN_CODE rt = IDT_Device.SharedController.config_setMasking(prePan, postPan, asciiMask, byteMask, exp, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Masking Options Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Masking Options Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        private void getMask()
        {
            string ident = getIdentValue();

            byte prePan = 0;
            byte postPan = 0;
            byte asciiMask = 0;
            byte byteMask = 0;
            bool exp = false;

            // All five values start at zero or false and are read back through ref. On success the
            // two digit counts are printed in decimal, and the two mask bytes are printed as hex
            // through one-byte arrays.
            RETURN_CODE rt = IDT_Device.SharedController.config_getMasking(ref prePan, ref postPan, ref asciiMask, ref byteMask, ref exp, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("\r\nRetrieve Masking Successful-\r\n", ident);
                tbOutputAppendText("PrePAN = " + prePan + "\r\n", ident);
                tbOutputAppendText("PostPAN = " + postPan + "\r\n", ident);
                tbOutputAppendText("ASCII Masking = " + getHexStringFromBytes(new byte[] { asciiMask }) + "\r\n", ident);
                tbOutputAppendText("Byte Masking = " + getHexStringFromBytes(new byte[] { byteMask }) + "\r\n", ident);

                if (exp)
                    tbOutputAppendText("Expiration Masking = TRUE\r\n\r\n", ident);
                else
                    tbOutputAppendText("Expiration Masking = FALSE\r\n\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Masking Options Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        private void pollForToken()
        {
            string ident = getIdentValue();
            string ans;
            int timeout;
            byte cardType = 0;
            byte[] serialNumber = null;

            ans = InputBox("How many seconds would you like to poll for token? You must be in passthrough mode for this to execute.", "Timeout", "15", -1, -1, 1, "Poll For Token", 1, 1);
            if (ans.Equals("BYPASS")) { return; }
            // An empty answer is rejected with its own message before parsing is attempted.
            if (ans.Equals(""))
            {
                tbOutputAppendText("No Timeout Value Specified\r\n", ident);
                return;
            }

            timeout = 10;

            try
            {
                // Although timeout is an int, Convert.ToByte limits it to 0–255. "300" throws and
                // is reported as invalid, so the (byte) cast at the device call cannot lose
                // digits.
                timeout = Convert.ToByte(ans);
            }
            catch
            {
                tbOutputAppendText("Invalid timeout value\r\n", ident);
                return;
            }

            // The prompt to tap a card is printed before the device call is made, using the parsed
            // timeout.
            tbOutputAppendText("Please tap card within the next " + timeout + " seconds\r\n", ident);

            // cardType and serialNumber start as 0 and null and are filled through ref.
            RETURN_CODE rt = IDT_Device.SharedController.device_pollForToken((byte)timeout, ref cardType, ref serialNumber, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Poll Token Successful\r\n", ident);
                // Codes 0x00–0x07 each print one description. Any other value prints no type line,
                // but the serial number is still printed below.
                switch (cardType)
                {
                    case 0x00:
                        tbOutputAppendText("No Card Found\r\n", ident);
                        break;
                    case 0x01:
                        tbOutputAppendText("ISO 14443 Type A, Supports 14443-4\r\n", ident);
                        break;
                    case 0x02:
                        tbOutputAppendText("ISO 14443 Type B, Supports 14443-4\r\n", ident);
                        break;
                    case 0x03:
                        tbOutputAppendText("Mifare Type A - Standard" + "\r\n", ident);
                        break;
                    case 0x04:
                        tbOutputAppendText("Myfare Type A - Ultralight" + "\r\n", ident);
                        break;
                    case 0x05:
                        tbOutputAppendText("ISO 14443 Type A, Does Not Support 14443-4" + "\r\n", ident);
                        break;
                    case 0x06:
                        tbOutputAppendText("ISO 14443 Type B, Does Not Support 14443-4" + "\r\n", ident);
                        break;
                    case 0x07:
                        tbOutputAppendText("14443 Type A and Mifare - NFC Phone" + "\r\n", ident);
                        break;
                }

                // The serial number is printed as hex whatever the card type was, including when
                // 0x00 reported no card.
                tbOutputAppendText("Serial Number: " + IDTechSDK.Common.getHexStringFromBytes(serialNumber) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Poll for token  Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }

        private void setTrack()
        {
            string ident = getIdentValue();
            string ans = InputBox("Enter Format-\r\n0 = No Sentinels, No LRC\r\n1 = Include Sentinels, No LRC\r\n2 = Include Sentinels, Include LRC", "Enter Track Format", "1", -1, -1, 1, "Set Track Format", 1, 1);
            if (ans.Equals("BYPASS")) { return; }

            // Only the exact strings "0", "1" and "2" are accepted. " 1" or "01" are rejected, so
            // the conversion below cannot throw and the byte cast is exact.
            if (!ans.Equals("1") && !ans.Equals("0") && !ans.Equals("2"))
            {
                tbOutputAppendText("Incorrect Track Option\r\n", ident);
                return;
            }

            // The chosen digit goes to the device as a single byte, so "2" is sent as 2.
            RETURN_CODE rt = IDT_Device.SharedController.config_setTrackFormat((byte)Convert.ToInt16(ans), ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Track Options Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Track Options Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + (errorCode.getErrorString(rt) + "\r\n"), ident, color_error);
            }
        }
    }
}
