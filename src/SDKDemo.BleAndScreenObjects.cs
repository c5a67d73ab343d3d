/*
 * Implements demo actions that configure a connected device through IDT_Device.SharedController:
 * the Bluetooth name and password, the swipe and done switch values, LCD screen objects (text,
 * buttons, images, and their position, color and label), button events, DRL risk parameters and
 * contactless terminal data. Each method obtains identValue before its SDK call and gathers input
 * either from an InputBox prompt or from the shared Controls text fields. It then checks or
 * pre-parses that input and makes one SDK call. Results are written through tbOutputAppendText
 * tagged with identValue. Every SDK failure branch prints the return code in hex with its
 * getErrorString text in color_error, then calls checkLastExtendedErrorCode.
 */
using IDTechSDK;
using Terminal.Gui;
using System;
using NStack;
using System.Linq;
using System.Drawing;
using System.Diagnostics;
using static IDTechSDK.errorCode;

namespace USDKDemo
{
    internal partial class SDKDemo
    {
        /// <summary>
        /// Asks for the literal confirmation YES. Any other answer, including a different letter
        /// case, logs a cancel message without touching the device. The SDK call passes null for
        /// the name and for both passwords, whereas setBLEParameters passes all three as entered.
        /// </summary>
        private void resetBLEPassword()
        {
            var identValue = getIdentValue();
            var password = InputBox("Reset BLE Password to 123456?", "Please Confirm with YES", "YES", -1, -1, 1, "Reset BLE Password", 1, 1);
            // A BYPASS result from InputBox ends the method with no output at all, unlike the
            // cancel path below, which logs a message.
            if (password.Equals("BYPASS")) return;

            if (!password.Equals("YES"))
            {
                tbOutputAppendText("PW Reset Cancelled.  \r\n", identValue);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.config_setBluetoothParameters(null, null, null, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("PW Reset Successful\r\n", identValue);
            else
            {
                // The return code is cast to ushort and formatted with {0:X}, so a code whose
                // value is 10 prints as 0xA, followed by its text from getErrorString. Every
                // failure branch in this file uses this same layout.
                tbOutputAppendText("PW Reset failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                // Called only on failure, after the error line has already been written, so any
                // extended detail follows it in the output.
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Reads the Bluetooth name into bleName through a ref parameter. bleName starts null, and
        /// concatenating a null string adds nothing, so if the call succeeds without setting it the
        /// line ends right after "BLE Name = ".
        /// </summary>
        private void getBLEName()
        {
            var identValue = getIdentValue();

            string bleName = null;

            RETURN_CODE rt = IDT_Device.SharedController.device_getBLEName(ref bleName, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("BLE Name = " + bleName + "\r\n", identValue);
            else
            {
                tbOutputAppendText("Get BLE Name failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Walks through three prompts in a fixed order (name, current password, new password),
        /// numbered 1, 2 and 3 of 3 in the trailing InputBox arguments. It stops at the first
        /// prompt that returns BYPASS or fails its check. A rejected entry logs a message and calls
        /// clearDialog before returning, while BYPASS returns without doing either.
        /// </summary>
        private void setBLEParameters()
        {
            var identValue = getIdentValue();
            var name = InputBox("Please enter name for BLE to discover.", "Enter name", "", -1, -1, 1, "Set BLE Parameters", 1, 3);
            if (name.Equals("BYPASS")) return;

            if (name.Length == 0)
            {
                tbOutputAppendText("No name specified.  \r\n", identValue);
                clearDialog();
                return;
            }

            var oldHex = InputBox("Please enter the current BLE password (6 digits).", "Enter Current Password", "", -1, -1, 1, "Set BLE Parameters", 2, 3);
            if (oldHex.Equals("BYPASS")) return;

            // Only the length is checked, so any six characters pass, digits or not, and the
            // string goes to the SDK unchanged. The new password below follows the same rule.
            if (oldHex.Length != 6)
            {
                tbOutputAppendText("No 6 digit Password specified.  \r\n", identValue);
                clearDialog();
                return;
            }

            var newhex = InputBox("Please enter the new BLE password (6 digits).", "Enter new Password", "", -1, -1, 1, "Set BLE Parameters", 3, 3);
            if (newhex.Equals("BYPASS")) return;

            if (newhex.Length != 6)
            {
                tbOutputAppendText("No 6 digit Password specified.  \r\n", identValue);
                clearDialog();
                return;
            }


            // Name, current password and new password are passed exactly as typed, with no
            // trimming or conversion.
            RETURN_CODE rt = IDT_Device.SharedController.config_setBluetoothParameters(name, oldHex, newhex, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Set BLE Name Successful\r\n", identValue);
            else
            {
                tbOutputAppendText("Set BLE Name failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Reads one six-character string and splits it into three two-character fields: characters
        /// 0–1 become swipe, 2–3 become done, and 4–5 become delay. The three values are then sent
        /// together in one SDK call.
        /// </summary>
        private void setSwipeandDone()
        {
            var identValue = getIdentValue();

            // The prefilled default 000000 produces zero for all three fields if accepted as is.
            var value = InputBox("Please set Swipe button value and Done button value (The value length are three bytes)", "Set Button Value", "000000", -1, -1, 1, "Set Swipe and Done", 1, 1);
            if (value.Equals("BYPASS")) return;
            // The length must be exactly six, so a shorter entry such as 0102 is refused before
            // any parsing.
            if (value.Length != 6)
            {
                tbOutputAppendText("No 6 digit Value specified.  \r\n", identValue);
                return;
            }

            byte swipe = 0;
            byte done = 0;
            byte delay = 0;
            try
            {
                // Convert.ToByte(string) parses decimal text, so 010203 gives swipe 1, done 2 and
                // delay 3. Two decimal digits cap each field at 99, inside the byte range. A pair
                // such as 0A throws FormatException, and -1 throws OverflowException.
                swipe = Convert.ToByte(value.Substring(0, 2));
                done = Convert.ToByte(value.Substring(2, 2));
                delay = Convert.ToByte(value.Substring(4, 2));
            }
            catch
            {
                // Any parse exception ends here, so the SDK is never called with partly parsed
                // values.
                tbOutputAppendText("Invalid Value specified.  \r\n", identValue);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.config_setSwipeandDone(swipe, done, delay, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Set Swipe Switch and Done Switch Value Successful\r\n", identValue);
            else
            {
                tbOutputAppendText("Set Buttons\' Value failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// All three outputs start at zero and are filled through ref parameters. Swipe and done
        /// are reported as disabled only when exactly zero and as enabled for any other value.
        /// Delay is printed as its decimal number of seconds.
        /// </summary>
        private void getSwipeandDone()
        {
            var identValue = getIdentValue();

            byte swipe = 0;
            byte done = 0;
            byte delay = 0;
            RETURN_CODE rt = IDT_Device.SharedController.config_getSwipeandDone(ref swipe, ref done, ref delay, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
            {
                if (swipe == 0)
                    tbOutputAppendText("the SWIPE switch is disabled\r\n", identValue);
                else
                    tbOutputAppendText("the SWIPE switch is enabled\r\n", identValue);

                if (done == 0)
                    tbOutputAppendText("the DONE switch is disabled\r\n", identValue);
                else
                    tbOutputAppendText("the DONE switch is enabled\r\n", identValue);

                tbOutputAppendText("The delay time is set to " + delay.ToString() + " seconds\r\n", identValue);


            }
            else
            {
                tbOutputAppendText("Get Buttons\' Value failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Moves an existing object, identified by the screen ID and object ID text, to new
        /// coordinates. Screen, object, alignment, new X and new Y must all be non-empty. The other
        /// layout fields are optional but are still parsed whenever they hold text, so bad text
        /// there also blocks the call.
        /// </summary>
        private void updateTextPosition()
        {
            var identValue = getIdentValue();

            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.alignmentT.Text.ToString().Length == 0 || Controls.newxt.Text.ToString().Length == 0 || Controls.newyt.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Parameters not valid.\r\n", identValue);
                return;
            }

            //convert lengths to numbers
            try
            {
                // The conversion results are discarded; the block only proves that each non-empty
                // field parses. That way the repeated conversions in the SDK call below, which sit
                // outside any try, cannot throw. For example, 70000 in a UInt16 field overflows
                // its 65535 limit and is reported as Invalid Arguments.
                if (Controls.alignmentT.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.alignmentT.Text.ToString());
                if (Controls.xt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.xt.Text.ToString());
                if (Controls.yt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.yt.Text.ToString());
                if (Controls.widtht.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.widtht.Text.ToString());
                if (Controls.heightt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.heightt.Text.ToString());
                if (Controls.fontidt.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.fontidt.Text.ToString());
                // New X and new Y are checked as bytes here, so only 0–255 gets through, even
                // though the call below converts them to UInt16. An entry of 300 is therefore
                // rejected as Invalid Arguments.
                if (Controls.newxt.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.newxt.Text.ToString());
                if (Controls.newyt.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.newyt.Text.ToString());

            }
            catch
            {
                tbOutputAppendText("Invalid Arguments.\r\n", identValue);
                return;
            }


            // Alignment is converted again to byte and new X and Y to UInt16, while the screen and
            // object IDs are passed as plain text.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_updatePosition(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Convert.ToByte(Controls.alignmentT.Text.ToString()), Convert.ToUInt16(Controls.newxt.Text.ToString()), Convert.ToUInt16(Controls.newyt.Text.ToString()), identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Update Position Successful.\r\n", identValue);
            else
            {
                tbOutputAppendText("Update Position Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }

        }

        /// <summary>
        /// Needs screen ID, object ID and color text. The color string is turned into bytes by
        /// Common.getByteArray, with no parse check in this method before the call.
        /// </summary>
        private void updateTextColor()
        {
            var identValue = getIdentValue();

            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.colort.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Parameters not valid.\r\n", identValue);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.lcd_updateColor(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Common.getByteArray(Controls.colort.Text.ToString()), identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Update Color Successful.\r\n", identValue);
            else
            {
                tbOutputAppendText("Update Color Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }

        }

        /// <summary>
        /// Changes an object's label text. All three fields must be non-empty, and all are passed
        /// as strings with no conversion.
        /// </summary>
        private void updateTextLabel()
        {
            var identValue = getIdentValue();
            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.labelt.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Parameters not valid.\r\n", identValue);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.lcd_updateLabel(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Controls.labelt.Text.ToString(), identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Update Label successful.\r\n", identValue);
            else
            {
                tbOutputAppendText("Update Label failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Creates a button from the Controls fields. Screen, object, alignment, X and Y must be
        /// non-empty, while label, width, height and font may be empty. Width, height and font are
        /// parsed only so that bad text is rejected; they are not passed to lcd_addButton.
        /// </summary>
        private void addButton()
        {
            var identValue = getIdentValue();
            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.alignmentT.Text.ToString().Length == 0 || Controls.xt.Text.ToString().Length == 0 || Controls.yt.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Parameters not valid.\r\n", identValue);
                return;
            }

            //convert lengths to numbers
            try
            {
                // Same discard-the-result check as in updateTextPosition: the later conversions in
                // the SDK call depend on these having succeeded.
                if (Controls.alignmentT.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.alignmentT.Text.ToString());
                if (Controls.xt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.xt.Text.ToString());
                if (Controls.yt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.yt.Text.ToString());
                if (Controls.widtht.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.widtht.Text.ToString());
                if (Controls.heightt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.heightt.Text.ToString());
                if (Controls.fontidt.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.fontidt.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Arguments.\r\n", identValue);
                return;
            }

            // createdItem is filled by the SDK through ref, and its screenID and objectID are
            // printed on success.
            lcdItem createdItem = new lcdItem();

            // The button type is the combo box's selected index plus one, so the first entry is
            // sent as 1. The argument after createdItem is passed as null.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_addButton(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Convert.ToByte(Controls.buttonCB.SelectedItem + 1), Convert.ToByte(Controls.alignmentT.Text.ToString()), Convert.ToUInt16(Controls.xt.Text.ToString()), Convert.ToUInt16(Controls.yt.Text.ToString()), Controls.labelt.Text.ToString(), ref createdItem, null, identValue);

            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Create button successful.  Assigned Screen: " + createdItem.screenID + " / ID: " + createdItem.objectID + "\r\n", identValue);
            else
            {
                tbOutputAppendText("Create  Button failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Needs all ten fields. Unlike addButton and addImage, it also requires width, height,
        /// font, color and label, and it passes every one of them to lcd_addText.
        /// </summary>
        private void addText()
        {
            var identValue = getIdentValue();
            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.alignmentT.Text.ToString().Length == 0 || Controls.xt.Text.ToString().Length == 0 || Controls.yt.Text.ToString().Length == 0 || Controls.widtht.Text.ToString().Length == 0 || Controls.heightt.Text.ToString().Length == 0 || Controls.fontidt.Text.ToString().Length == 0 || Controls.colort.Text.ToString().Length == 0 || Controls.labelt.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Parameters not valid.\r\n", identValue);
                return;
            }

            //convert lengths to numbers
            try
            {
                if (Controls.alignmentT.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.alignmentT.Text.ToString());
                if (Controls.xt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.xt.Text.ToString());
                if (Controls.yt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.yt.Text.ToString());
                if (Controls.widtht.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.widtht.Text.ToString());
                if (Controls.heightt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.heightt.Text.ToString());
                if (Controls.fontidt.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.fontidt.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Arguments.\r\n", identValue);
                return;
            }

            lcdItem createdItem = new lcdItem();

            // The argument order is screen, object, alignment byte, X, Y, width and height as
            // UInt16, font byte, color bytes from Common.getByteArray, then the label text.
            RETURN_CODE rt = IDT_Device.SharedController.lcd_addText(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Convert.ToByte(Controls.alignmentT.Text.ToString()), Convert.ToUInt16(Controls.xt.Text.ToString()), Convert.ToUInt16(Controls.yt.Text.ToString()), Convert.ToUInt16(Controls.widtht.Text.ToString()), Convert.ToUInt16(Controls.heightt.Text.ToString()), Convert.ToByte(Controls.fontidt.Text.ToString()), Common.getByteArray(Controls.colort.Text.ToString()), Controls.labelt.Text.ToString(), ref createdItem, identValue);

            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Create text successful.  Assigned Screen: " + createdItem.screenID + " / ID: " + createdItem.objectID + "\r\n", identValue);
            else
            {
                tbOutputAppendText("Create Text failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Requires the label as well as screen, object, alignment, X and Y; the label text is the
        /// last string handed to lcd_addImage. Width, height and font are validated when present
        /// but are not sent.
        /// </summary>
        private void addImage()
        {
            var identValue = getIdentValue();
            if (Controls.screenIDT.Text.ToString().Length == 0 || Controls.objectIDt.Text.ToString().Length == 0 || Controls.alignmentT.Text.ToString().Length == 0 || Controls.xt.Text.ToString().Length == 0 || Controls.yt.Text.ToString().Length == 0 || Controls.labelt.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Parameters not valid.\r\n", identValue);
                return;
            }

            //convert lengths to numbers
            try
            {
                if (Controls.alignmentT.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.alignmentT.Text.ToString());
                if (Controls.xt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.xt.Text.ToString());
                if (Controls.yt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.yt.Text.ToString());
                if (Controls.widtht.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.widtht.Text.ToString());
                if (Controls.heightt.Text.ToString().Length > 0)
                    Convert.ToUInt16(Controls.heightt.Text.ToString());
                if (Controls.fontidt.Text.ToString().Length > 0)
                    Convert.ToByte(Controls.fontidt.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Arguments.\r\n", identValue);
                return;
            }

            lcdItem createdItem = new lcdItem();

            RETURN_CODE rt = IDT_Device.SharedController.lcd_addImage(Controls.screenIDT.Text.ToString(), Controls.objectIDt.Text.ToString(), Convert.ToByte(Controls.alignmentT.Text.ToString()), Convert.ToUInt16(Controls.xt.Text.ToString()), Convert.ToUInt16(Controls.yt.Text.ToString()), Controls.labelt.Text.ToString(), ref createdItem, identValue);

            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Create Image successful.  Assigned Screen: " + createdItem.screenID + " / ID: " + createdItem.objectID + "\r\n", identValue);
            else
            {
                tbOutputAppendText("Create Image failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        private void getDrlReaderRiskPara()
        {
            var identValue = getIdentValue();

            // The index is entered as decimal text with a default of 01, which parses to 1.
            // Non-numeric text or a value outside 0–255 is reported as incorrect before any device
            // call.
            var indexString = InputBox("Please enter DRL index", "index", "01", -1, -1, 1, "DRL Reader Risk Parameters", 1, 1);
            if (indexString.Equals("BYPASS")) return;
            if (indexString.Length == 0)
            {
                tbOutputAppendText("No DRL index specified.  \r\n", identValue);
                return;
            }

            byte index = 0;
            try
            {
                index = Convert.ToByte(indexString);
            }
            catch
            {
                tbOutputAppendText("Incorrect DRL index specified.  \r\n", identValue);
                return;
            }



            // drlParams starts null and is filled through ref. On success it is printed as hex via
            // Common.getHexStringFromBytes.
            byte[] drlParams = null;
            RETURN_CODE rt = IDT_Device.SharedController.device_getDrlReaderRiskPara(index, ref drlParams, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Get DRL Reader Risk Parameters Successful: " + Common.getHexStringFromBytes(drlParams) + "\r\n", identValue);
            else
            {
                tbOutputAppendText("Get DRL Reader Risk Parameters failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Polls the device for the last button event. A successful call that leaves the screen
        /// name empty is reported as no click, and the IDs, names and long-press flag are then not
        /// printed.
        /// </summary>
        private void getButtonEvent()
        {
            ushort buttonID = 0;
            ushort screenID = 0;
            string screenName = ""; string buttonName = "";
            var identValue = getIdentValue();
            bool isLongPress = false;
            RETURN_CODE rt = IDT_Device.SharedController.lcd_getButtonEvent(ref screenID, ref buttonID, ref screenName, ref buttonName, ref isLongPress, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
            {
                // The empty screen name, not the numeric IDs, decides whether an event happened,
                // because both IDs start at zero whether or not the SDK set them.
                if (screenName == "")
                {
                    tbOutputAppendText("No Button Clicked\r\n", identValue);
                }
                else
                {
                    tbOutputAppendText("Last Clicked Screen ID: " + screenID.ToString() + "\r\n", identValue);
                    tbOutputAppendText("Last Clicked Button ID: " + buttonID.ToString() + "\r\n", identValue);
                    tbOutputAppendText("Last Clicked Screen Name: " + screenName + "\r\n", identValue);
                    tbOutputAppendText("Last Clicked Button Name: " + buttonName + "\r\n", identValue);
                    if (isLongPress)
                        tbOutputAppendText("Button Pressed, is LongPress: TRUE\n", identValue);
                    else
                        tbOutputAppendText("Button Pressed, is LongPress: FALSE\n", identValue);
                }
            }
            else
            {
                tbOutputAppendText("Last Clicked Button failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }

        }

        /// <summary>
        /// Sends the bytes from the tbTerm text field as contactless terminal data. On success the
        /// SDK may also return TLVs it rejected and TLVs it updated from a previous format. Each of
        /// these is printed as hex only when it is non-null and non-empty.
        /// </summary>
        private void btnTrySaveTermCTLS_Click(object sender, EventArgs e)
        {
            var identValue = getIdentValue();

            byte[] rejectedTlv = null;
            byte[] updatedTlv = null;

            // The tbTerm text is converted with Common.getByteArray; this method does no separate
            // validation of it.
            byte[] content = Common.getByteArray(Controls.tbTerm.Text.ToString());

            RETURN_CODE rt = IDT_Device.SharedController.ctls_trySetTerminalData(content, ref rejectedTlv, ref updatedTlv, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
            {
                tbOutputAppendText("Set Terminal Successful:  \r\n", identValue);

                if (rejectedTlv != null && rejectedTlv.Length > 0)
                    tbOutputAppendText("The following TLV were rejected by firmware: " + Common.getHexStringFromBytes(rejectedTlv) + "  \r\n", identValue);
                if (updatedTlv != null && updatedTlv.Length > 0)
                    tbOutputAppendText("The following TLV are the updated values from a previous format: " + Common.getHexStringFromBytes(updatedTlv) + "  \r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Save Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }

        }

        /// <summary>
        /// Displays a screen by name. An empty name is refused before the call, and BYPASS ends the
        /// method silently.
        /// </summary>
        private void showScreen()
        {
            var identValue = getIdentValue();

            var screenName = InputBox("Please enter screen name to display.", "Display Screen", "", -1, -1, 1, "Show Screen", 1, 1);
            if (screenName.Equals("BYPASS")) return;

            if (screenName.Length == 0)
            {
                tbOutputAppendText("No screen specified.  \r\n", identValue);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.lcd_showScreen(screenName, identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Show Screen Successful\r\n", identValue);
            else
            {
                tbOutputAppendText("Show Screen failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Takes no input: it makes a single SDK call with only identValue and reports the result
        /// like the other actions.
        /// </summary>
        private void storeScreenInfo()
        {
            var identValue = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.lcd_storeScreenInfo(identValue);
            if (RETURN_CODE.RETURN_CODE_DO_SUCCESS == rt)
                tbOutputAppendText("Store Screen Info Successful\r\n", identValue);
            else
            {
                tbOutputAppendText("Store Screen Info failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + getErrorString(rt) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
    }
}
