/*
 * Demo screen handlers that prompt for input, call the shared IDT_Device controller's LCD methods,
 * and write each result or error code to the output box, plus two touch menus built from raw 0x83
 * device commands. Every handler first gets an ident string from getIdentValue and passes it to
 * every controller call and output line. On failure, each handler logs the return code in hex with
 * its error text in color_error, then calls checkLastExtendedErrorCode. The menu methods record
 * which menu is showing in currentPiscesMenu, which displayPreviousMenu reads back. They move
 * between menus by calling each other directly rather than by returning.
 */
using System;
using System.Collections.Generic;
using IDTechSDK;

namespace USDKDemo
{
    partial class SDKDemo
    {
        /// <summary>
        /// Takes no input; the whole operation is one controller call, and its return code alone
        /// picks the message.
        /// </summary>
        private void loadScreenInfo()
        {
            String identString = getIdentValue();

            RETURN_CODE res = IDT_Device.SharedController.lcd_loadScreenInfo(identString);

            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Load Screen Info Successful\r\n", identString);
            }
            else
            {
                // The cast to ushort formats the numeric code in hex, so a code of 10 prints as
                // "0xA", followed by the text errorCode gives for it.
                tbOutputAppendText("Load Screen Info failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);

                // Runs only after the failure line has been written, so the extended error follows
                // the base error in the output.
                checkLastExtendedErrorCode(identString);
            }

            return;
        }
        /// <summary>
        /// Same flow as loadScreenInfo: one controller call, then a success line or an error line
        /// followed by the extended-error check.
        /// </summary>
        private void clearScreenInfo()
        {
            String identString = getIdentValue();

            RETURN_CODE res = IDT_Device.SharedController.lcd_clearScreenInfo(identString);

            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clear Screen Info Successful\r\n", identString);
            }
            else
            {
                tbOutputAppendText("Clear Screen Info failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);

                checkLastExtendedErrorCode(identString);
            }

            return;
        }
        /// <summary>
        /// Two prompts, screen then object, must both pass before lcd_removeItem runs. A "BYPASS"
        /// answer to either prompt ends the method with no output.
        /// </summary>
        private void removeObject()
        {
            String identString = getIdentValue();

            // The trailing arguments are 1, 2 here and 2, 2 on the second prompt. Only this method
            // uses a two-prompt sequence.
            string screenName = InputBox("Please enter screen name", "Remove Object", "0", -1, -1, InputBoxType.TEXT, "Remove Object", 1, 2);
            if (screenName.Equals("BYPASS"))
            {
                return;
            }
            else if (screenName.Length == 0)
            {
                // An empty name is reported and the dialog is cleared. Only removeObject calls
                // clearDialog on this path.
                tbOutputAppendText("No Screen Name Specified.  \r\n", identString);
                clearDialog();
                return;
            }

            string objectName = InputBox("Please enter object name", "Remove Object", "0", -1, -1, InputBoxType.TEXT, "Remove Object", 2, 2);
            if (objectName.Equals("BYPASS"))
            {
                return;
            }
            else if (objectName.Length == 0)
            {
                tbOutputAppendText("No Object Name Specified.  \r\n", identString);
                clearDialog();
                return;
            }

            // The order of arguments is screen name, then object name, then the ident string.
            RETURN_CODE res = IDT_Device.SharedController.lcd_removeItem(screenName, objectName, identString);

            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Remove Item Successful\r\n", identString);
            }
            else
            {
                tbOutputAppendText("Remove Item failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                checkLastExtendedErrorCode(identString);
            }

            return;
        }
		/// <summary>
		/// Both outputs are passed by ref, so the SDK can fill the count and replace the dictionary
		/// before they are printed.
		/// </summary>
		private void getAllScreens()
        {
            String identString = getIdentValue();

            // Starts at 0, so if the call fails without setting it, nothing is listed.
            Byte screenCount = 0;
            
			Dictionary<UInt16, string> screenList = new Dictionary<UInt16, string>();

            RETURN_CODE res = IDT_Device.SharedController.lcd_getAllScreens(ref screenCount, ref screenList, identString);
            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Number of Screens: " + screenCount.ToString()+ "\r\n", identString);
                
				// The decision rests on the returned count, not the dictionary size. A count above
				// 0 with an empty dictionary prints only the "Number of Screens" line.
				if (screenCount > 0)
                {
					// Entries print in dictionary enumeration order, key first as the screen ID.
					foreach (KeyValuePair<UInt16, string> screen in screenList)
                        tbOutputAppendText("Screen ID: " + screen.Key.ToString() + "  Screen Name: " + screen.Value + "\r\n", identString);
                }
                else
                {
                    tbOutputAppendText("No Screen to List\r\n", identString);
                }
            }
            else
            {
                tbOutputAppendText("Get All Screens failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                
				checkLastExtendedErrorCode(identString);
            }

            return;
        }
        /// <summary>
        /// Lists the objects on one named screen; an empty name or "BYPASS" stops before any device
        /// call.
        /// </summary>
        private void getAllObjects()
        {
            String identString = getIdentValue();

            string screenName = InputBox("Please enter screen name to get all its objects.", "Get Objects", "", -1, -1, InputBoxType.TEXT, "Get All Objects on Screen", 1, 1);
            if (screenName.Equals("BYPASS"))
            {
                return;
            }
            else if (screenName.Length == 0)
            {
                tbOutputAppendText("No Screen Name Specified.  \r\n", identString);
                return;
            }

            // Filled through ref together with objectCount; the count decides between the listing
            // branch and the "No object exist" line.
            Dictionary<UInt16, string> objectList = new Dictionary<UInt16, string>();
            Byte objectCount = 0;

            RETURN_CODE res = IDT_Device.SharedController.lcd_getAllObjects(screenName, ref objectCount, ref objectList, identString);
            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Unlike getAllScreens, the count line is printed only when the count is above
                // zero.
                if (objectCount > 0)
                {
                    tbOutputAppendText("Number of objects exist on Screen " + screenName + ": " + objectCount.ToString() + "\r\n", identString);
                    foreach (KeyValuePair<UInt16, string> obj in objectList)
                        tbOutputAppendText("Object ID: " + obj.Key.ToString() + "  Object Name: " + obj.Value + "\r\n", identString);
                }
                else
                {
                    tbOutputAppendText("No object exist on " + screenName + "\r\n", identString);
                }
            }
            else
            {
                tbOutputAppendText("Get All Objects Failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                
				checkLastExtendedErrorCode(identString);
            }
            return;
        }
        /// <summary>
        /// Checks whether a named screen exists; the answer comes back in the screenId out-value,
        /// not in the return code.
        /// </summary>
        private void queryScreenbyName()
        {
            String identString = getIdentValue();

            string screenName = InputBox("Please enter screen name", "Query Screens by Name", "", -1, -1, InputBoxType.TEXT, "Query Screen by Name", 1, 1);
            if (screenName.Equals("BYPASS"))
            {
                return;
            }
            else if (screenName.Length == 0)
            {
                tbOutputAppendText("No Screen Name Specified.  \r\n", identString);
                return;
            }

            // Read as a flag below: exactly 1 is reported as "exists", and every other value,
            // including 0, as "does not exist".
            Byte screenId = 0;

            RETURN_CODE res = IDT_Device.SharedController.lcd_queryScreenbyName(screenName, ref screenId, identString);
            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (screenId == 1)
                {
                    tbOutputAppendText("Screen " + screenName + " exists\r\n", identString);
                }
                else
                {
                    tbOutputAppendText(screenName + " does not exist\r\n", identString);
                }
            }
            else
            {
                // This failure text also contains the word "Successful"; it is still written in
                // color_error like the other failures.
                tbOutputAppendText("Query Screen by Name Successful failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                
				checkLastExtendedErrorCode(identString);
            }

            return;
        }
        /// <summary>
        /// Reports how many screens hold an object with the given name, then lists those screen
        /// names.
        /// </summary>
        private void queryObjectbyName()
        {
            String identString = getIdentValue();

            string objectName = InputBox("Please enter object name", "Query Object by Name", "", -1, -1, InputBoxType.TEXT, "Query Object by Name", 1, 1);
            if (objectName.Equals("BYPASS"))
            {
                return;
            }
            else if (objectName.Length == 0)
            {
                tbOutputAppendText("No Object Name Specified.  \r\n", identString);
                return;
            }

            // Filled by the SDK along with screenList; a count of 0 selects the "does not exist"
            // message even if the list holds entries.
            Byte screenCount = 0;
            
			List<string> screenList = new List<string>();

            RETURN_CODE res = IDT_Device.SharedController.lcd_queryObjectbyName(objectName, ref screenCount, ref screenList, identString);
            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (screenCount > 0)
                {
                    tbOutputAppendText("Number of Object " + objectName + " existing: " + screenCount.ToString() + " \r\n", identString);

                    // One output line per returned screen name, in list order.
                    foreach (string screenName in screenList)
                        tbOutputAppendText("Screen " + screenName + "\r\n", identString);
                }

                else
                {
                    tbOutputAppendText("Object " + objectName + " does not exist\r\n", identString);
                }
            }
            else
            {
                tbOutputAppendText("Query Object by Name failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                checkLastExtendedErrorCode(identString);
            }
            
			return;
        }
        /// <summary>
        /// The typed ID stays a string for display and is converted to a ushort only for the device
        /// call.
        /// </summary>
        private void queryScreenbyID()
        {
            String identString = getIdentValue();
            string screenId = InputBox("Please enter screen ID", "Query Screens by ID", "", -1, -1, InputBoxType.TEXT, "Query Screen by ID", 1, 1);
            if (screenId.Equals("BYPASS"))
            {
                return;
            }
            else if (screenId.Length == 0)
            {
                tbOutputAppendText("No Screen ID Specified.  \r\n", identString);
                return;
            }

            // The SDK sets this to 1 when the screen exists and also fills screenName by ref.
            Byte qscreenId = 0;
            string screenName = "";

            ushort id = 0;
            // Convert.ToUInt16 throws on non-numeric text such as "abc" and on values out of range
            // such as "70000" or "-1". The catch turns either case into one message and returns
            // before any device call.
            try
            {
                id = Convert.ToUInt16(screenId);
            }
            catch
            {
                tbOutputAppendText("No Valid Screen ID Specified.  \r\n", identString);
                return;
            }

            RETURN_CODE res = IDT_Device.SharedController.lcd_queryScreenbyID(id, ref qscreenId, ref screenName, identString);
            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The echoed ID is the raw text the user typed, so "007" prints as "007" although
                // 7 was sent.
                if (qscreenId == 1)
                {
                    tbOutputAppendText("Screen ID: " + screenId + "  Screen Name: " + screenName + " exists\r\n", identString);
                }
                else
                {
                    tbOutputAppendText("Screen ID: " + screenId + " does not exist\r\n", identString);
                }
            }
            else
            {
                tbOutputAppendText("Query Screen by ID failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                checkLastExtendedErrorCode(identString);
            }
            return;
        }
        /// <summary>
        /// Same parse-then-query pattern as queryScreenbyID, but the result is a count and a list
        /// of the screens that contain the object.
        /// </summary>
        private void queryObjectbyID()
        {
            String identString = getIdentValue();
            string objectId = InputBox("Please enter object ID", "Query Object by ID", "", -1, -1, InputBoxType.TEXT, "Query Object by ID", 1, 1);
            if (objectId.Equals("BYPASS"))
            {
                return;
            }
            else if (objectId.Length == 0)
            {
                tbOutputAppendText("No Object ID Specified.  \r\n", identString);
                return;
            }

            Byte screenCount = 0;
            
			List<string> screenList = new List<string>();

            ushort id = 0;
            // The same guard as in queryScreenbyID: any conversion exception ends the method
            // before lcd_queryObjectbyID.
            try
            {
                id = Convert.ToUInt16(objectId);
            }
            catch
            {
                tbOutputAppendText("No Valid Object ID Specified.  \r\n", identString);
                return;
            }

            RETURN_CODE res = IDT_Device.SharedController.lcd_queryObjectbyID(id, ref screenCount, ref screenList, identString);
            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // When the count is positive, a header line is printed before the screen list.
                if (screenCount > 0)
                {
                    tbOutputAppendText("Number of Object ID " + objectId + " existing: " + screenCount.ToString() + " \r\n", identString);
                    tbOutputAppendText("Screens containing Object ID " + objectId + ":\r\n", identString);

                    foreach (string screenName in screenList)
                        tbOutputAppendText("Screen " + screenName + "\r\n", identString);
                }
                else
                {
                    tbOutputAppendText("Object ID: " + objectId + " does not exist\r\n", identString);
                }
            }
            else
            {
                tbOutputAppendText("Query Object by ID failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                checkLastExtendedErrorCode(identString);
            }
            return;
        }
        /// <summary>
        /// Accepts 0 to 100 in two stages: Convert.ToByte rejects text and anything outside 0 to
        /// 255, then the range check below rejects 101 to 255.
        /// </summary>
        private void setBacklight()
        {
            String identString = getIdentValue();

            string backlightPercentage = InputBox("Please enter backlight percentage (range 0-100)", "Set Backlight", "", -1, -1, InputBoxType.TEXT, "Set Backlight", 1, 1);
            if (backlightPercentage.Equals("BYPASS"))
            {
                return;
            }
            else if (backlightPercentage.Length == 0)
            {
                tbOutputAppendText("No Value Specified.  \r\n", identString);
                return;
            }

            Byte backlight = 0;
            // For example, "300" overflows a byte and is caught here, while "150" converts and is
            // rejected by the next check.
            try
            {
                backlight = Convert.ToByte(backlightPercentage);
            }
            catch
            {
                tbOutputAppendText("Invalid value specified.  \r\n", identString);
                return;
            }

            // Since a byte cannot be negative, in effect only the upper bound rejects input here;
            // for example, 150 fails and 100 passes.
            if (backlight < 0 || backlight > 100)
            {
                tbOutputAppendText("Invalid value specified. Must be a value between 0 and 100  \r\n", identString);
                return;
            }

            // The first argument is passed as a constant true; only the percentage comes from the
            // user.
            RETURN_CODE res = IDT_Device.SharedController.lcd_setBacklight(true, backlight, identString);
            if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Backlight Successful\r\n", identString);
            }
            else
            {
                tbOutputAppendText("Set Backlight Failed Error Code: 0x" + string.Format("{0:X}", (ushort)res) + ": " + errorCode.getErrorString(res) + "\r\n", identString, color_error);
                checkLastExtendedErrorCode(identString);
            }

            return;
        }

        /// <summary>
        /// Stores the selected command name in the shared command field; nothing else happens here.
        /// </summary>
        public void tvCommands_AfterSelect(String Command)
        {
            command = Command;
        }

        /// <summary>
        /// Builds the top-level touch menu with raw 0x83 commands, waits until the polled device
        /// state ends the wait, then reads the chosen item and dispatches it. The sub-menus it
        /// opens are called from inside this method, so each navigation adds a frame to the call
        /// stack.
        /// </summary>
        private void piscesMainMenu()
        {
            String identString = getIdentValue();
            // 0 is the value displayPreviousMenu maps back to this menu.
            currentPiscesMenu = 0;
            // Custom display mode is turned off before it is turned on. If turning it on fails,
            // the display is reset to its initial state and no menu is drawn.
            IDT_Device.SharedController.lcd_customDisplayMode(false, identString);
            if (IDT_Device.SharedController.lcd_customDisplayMode(true, identString) != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                IDT_Device.SharedController.lcd_resetInitialState(identString);
                return;
            }
            // The same clear call is sent twice in a row with argument 1.
            IDT_Device.SharedController.lcd_clearDisplay(1, identString);
            IDT_Device.SharedController.lcd_clearDisplay(1, identString);

            byte[] unusedResponse = null;

            // Sub-command 0x03 with a fixed payload; its response is not kept.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x03, Common.getByteArray("300031350000003100390030005650383830302044656d6f00"), ref unusedResponse, identString);
            byte[] executeButtonId = null;
            // The response from sub-command 0x05 is kept in executeButtonId. The wait loop
            // compares reply bytes 4 to 7 against it, but only when it is exactly 4 bytes long.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x05, Common.getByteArray("30003335300000003100390030004578656375746500FFFFFF0000000000"), ref executeButtonId, identString);
            byte[] styleTag = null;
            // The reply from sub-command 0x10 is kept as styleTag. It is hex-encoded to prefix
            // each 0x11 item, and it is sent raw with 0x15 to read the selection.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x10, Common.getByteArray("313100353500313700313100310034000000001F"), ref styleTag, identString);

            // The tag is turned back into hex text so it can be joined to each item payload string
            // before Common.getByteArray converts the result back to bytes.
            string styleTagHex = Common.getHexStringFromBytes(styleTag);

            // There are eight 0x11 calls, each with the tag as prefix. Their order matches the
            // numbers 1 to 8 handled in the switch below.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e20457869742044656d6f00312e310000000001"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e204465766963652046756e6374696f6e7300312e320000000000"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e2043544c532046756e6374696f6e7300312e330000000000"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e204d53522046756e6374696f6e7300312e340000000000"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e20454d562046756e6374696f6e7300312e350000000000"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e204C43442046756e6374696f6e7300312e360000000000"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e2050494E2046756e6374696f6e7300312e370000000000"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e204765742053444b2056657273696f6e00312e380000000000"), ref unusedResponse, identString);

            // Sub-command 0x06 with payload 00 is sent once here and then again on every pass of
            // the wait loop. After it, 0x0C is sent once with no data.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x06, Common.getByteArray("00"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x0C, null, ref unusedResponse, identString);

            // This loop polls with 0x06. A null reply sleeps one second and retries. A reply of
            // any other shape or value polls again at once, with no delay.
            Boolean loop = true;
            while (loop)
            {
                byte[] wait = null;
                IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x06, Common.getByteArray("00"), ref wait, identString);

                if (wait == null)
                {
                    System.Threading.Thread.Sleep(1000);

                    continue;
                }
                else if (wait.Length == 11)
                {
                    // Three 11-byte replies are recognized, each with byte 1 and byte 3 both equal
                    // to 0x03. Byte 10 then picks the path: 0x0D goes on to read the selection,
                    // while 0x08 and 0x1B both leave custom mode and reset.
                    if (wait[1] == 0x03 && wait[3] == 0x03 && wait[10] == 0x0D)
                    {
                        loop = false;
                        break;
                    }
                    else if (wait[1] == 0x03 && wait[3] == 0x03 && wait[10] == 0x08)
                    {
                        // On the main menu, byte 10 = 0x08 has no earlier menu to go back to, so
                        // it ends the demo the same way 0x1B does.
                        IDT_Device.SharedController.lcd_customDisplayMode(false, identString);
                        IDT_Device.SharedController.lcd_resetInitialState(identString);
                        return;
                    }
                    else if (wait[1] == 0x03 && wait[3] == 0x03 && wait[10] == 0x1B)
                    {
                        IDT_Device.SharedController.lcd_customDisplayMode(false, identString);
                        IDT_Device.SharedController.lcd_resetInitialState(identString);
                        return;
                    }
                }
                else if (wait.Length > 16 && executeButtonId != null && executeButtonId.Length == 4)
                {
                    // A reply longer than 16 bytes ends the wait when byte 1 is 0x03 and bytes 4
                    // to 7 equal the four bytes of executeButtonId.
                    if (wait[1] == 0x03 && wait[4] == executeButtonId[0] && wait[5] == executeButtonId[1] && wait[6] == executeButtonId[2] && wait[7] == executeButtonId[3])
                    {
                        loop = false;
                        break;
                    }
                }
            }

            byte[] mresponse = null;
            // Asks for the selected item by sending the raw styleTag with 0x15; a null reply skips
            // the dispatch completely.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x15, styleTag, ref mresponse, identString);

            if (mresponse != null)
            {

                int touchedItem = 0;

                // The digit bytes sit at index 2, and at index 3 for two digits. A 4-byte reply
                // with mresponse[2] = 0x33 gives 3. A 5-byte reply with 0x31, 0x32 gives 1*10 + 2
                // = 12.
                if (mresponse.Length == 4)
                    touchedItem = mresponse[2] - 0x30;
                if (mresponse.Length == 5)
                    touchedItem = (mresponse[2] - 0x30) * 10 + mresponse[3] - 0x30;

                // Any other reply length leaves touchedItem at 0, which falls to default and does
                // nothing. So does any number above 8.
                switch (touchedItem)
                {
                    // Item 1 leaves custom display mode and resets the display, which ends the
                    // demo menus.
                    case 1:
                        IDT_Device.SharedController.lcd_customDisplayMode(false, identString);
                        IDT_Device.SharedController.lcd_resetInitialState(identString);
                        break;
                    case 2:
                        piscesDeviceMenu();
                        break;
                    case 3:
                        piscesCTLSMenu();
                        break;
                    case 4:
                        piscesMSRMenu();
                        break;
                    case 5:
                        piscesEMVMenu();
                        break;
                    case 6:
                        piscesLCDMenu();
                        break;
                    case 7:
                        piscesPINMenu();
                        break;
                    case 8:
                        {
                            // Item 8 reads the version string from the SDK itself, not from the
                            // device, and passes it to showPiscesResults.
                            String sdkVersion = IDT_Device.SDK_Version();
                            showPiscesResults("SDK Version: " + sdkVersion);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Redraws the menu named by currentPiscesMenu. Note that the numbering here differs from
        /// the main-menu item numbers: 3 here is the MSR menu, which is item 4 on the main menu.
        /// </summary>
        private void displayPreviousMenu()
        {
            // Any value outside 0 to 6 falls to default and redraws nothing.
            switch (currentPiscesMenu)
            {
                case 0:
                    piscesMainMenu();
                    break;
                case 1:
                    piscesDeviceMenu();
                    break;
                case 2:
                    piscesCTLSMenu();
                    break;
                case 3:
                    piscesMSRMenu();
                    break;
                case 4:
                    piscesEMVMenu();
                    break;
                case 5:
                    piscesLCDMenu();
                    break;
                case 6:
                    piscesPINMenu();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Draws a two-item MSR menu. It then keeps polling and dispatching in an outer loop until
        /// one item moves to another menu or the display is reset.
        /// </summary>
        private void piscesMSRMenu()
        {
            String identString = getIdentValue();

            // Setting 3 here lets displayPreviousMenu come back to this menu.
            currentPiscesMenu = 3;
            IDT_Device.SharedController.lcd_customDisplayMode(false, identString);
            // If custom mode cannot be turned on, this menu falls back to piscesDeviceMenu instead
            // of resetting the display.
            if (IDT_Device.SharedController.lcd_customDisplayMode(true, identString) != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                piscesDeviceMenu();
                return;
            }
            IDT_Device.SharedController.lcd_clearDisplay(1, identString);
            IDT_Device.SharedController.lcd_clearDisplay(1, identString);

            byte[] unusedResponse = null;
            
            // The command sequence matches the main menu: a 0x03 payload, a 0x05 button whose ID
            // is kept, and a 0x10 style tag reused in the 0x11 items and in 0x15.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x03, Common.getByteArray("300031350000003100390030004d5352204d656e7500"), ref unusedResponse, identString);
            byte[] executeButtonId = null;
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x05, Common.getByteArray("30003335300000003100390030004578656375746500FFFFFF0000000000"), ref executeButtonId, identString);
            byte[] styleTag = null;
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x10, Common.getByteArray("313100353500313700313100310034000000001F"), ref styleTag, identString);

            string styleTagHex = Common.getHexStringFromBytes(styleTag);

            // Item payloads are ordered so that the first is read back as 1 and the second as 2 in
            // the switch below.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e204261636b20546f204d61696e204d656e7500342e310000000001"), ref unusedResponse, identString);
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x11, Common.getByteArray(styleTagHex + "3e3e205374617274204d5352205472616e73616374696f6e00342e320000000000"), ref unusedResponse, identString);
            // This 0x06 is sent only once, before the outer loop. Each later pass sends only 0x0C
            // before it polls again.
            IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x06, Common.getByteArray("00"), ref unusedResponse, identString);

            // Stays true when the selection reply is null or names an unhandled item, so the menu
            // is polled again. Items 1 and 2 clear it.
            Boolean inMSRMenu = true;
            while (inMSRMenu)
            {
                // Resent at the start of every pass, so an unhandled selection waits for input
                // again without redrawing the menu.
                IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x0C, null, ref unusedResponse, identString);
                Boolean loop = true;
                while (loop)
                {
                    byte[] wait = null;
                    IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x06, Common.getByteArray("00"), ref wait, identString);

                    if (wait == null)
                    {
                        // A null poll reply waits one second before the next 0x06 poll, as in the
                        // main menu.
                        System.Threading.Thread.Sleep(1000);

                        continue;
                    }
                    else if (wait.Length == 11)
                    {
                        if (wait[1] == 0x03 && wait[3] == 0x03 && wait[10] == 0x0D)
                        {
                            loop = false;
                            break;
                        }
                        else if (wait[1] == 0x03 && wait[3] == 0x03 && wait[10] == 0x08)
                        {
                            // Here byte 10 = 0x08 reopens the main menu and returns, where on the
                            // main menu the same value resets the display.
                            piscesMainMenu();
                            return;
                        }
                        else if (wait[1] == 0x03 && wait[3] == 0x03 && wait[10] == 0x1B)
                        {
                            // The 0x1B case leaves custom mode and resets the display, the same as
                            // on the main menu.
                            IDT_Device.SharedController.lcd_customDisplayMode(false, identString);
                            IDT_Device.SharedController.lcd_resetInitialState(identString);
                            return;
                        }
                    }
                    else if (wait.Length > 16 && executeButtonId != null && executeButtonId.Length == 4)
                    {
                        // The execute-button match is the same as in the main menu. It needs a
                        // reply longer than 16 bytes and a 4-byte executeButtonId.
                        if (wait[1] == 0x03 && wait[4] == executeButtonId[0] && wait[5] == executeButtonId[1] && wait[6] == executeButtonId[2] && wait[7] == executeButtonId[3])
                        {
                            loop = false;
                            break;
                        }
                    }
                }

                // The selection is read with the same 0x15 request and the same digit decoding as
                // in piscesMainMenu.
                byte[] mresponse = null;
                IDT_Device.SharedController.device_sendVivoCommandP2(0x83, 0x15, styleTag, ref mresponse, identString);

                if (mresponse != null)
                {
                    int touchedItem = 0;

                    if (mresponse.Length == 4)
                        touchedItem = mresponse[2] - 0x30;
                    if (mresponse.Length == 5)
                        touchedItem = (mresponse[2] - 0x30) * 10 + mresponse[3] - 0x30;

                    // Only items 1 and 2 end the outer loop. Any other value, including 0 from a
                    // reply of unexpected length, polls again.
                    switch (touchedItem)
                    {
                        case 1:
                            inMSRMenu = false;
                            piscesMainMenu();
                            break;
                        case 2:
                            {
                                inMSRMenu = false;
                                // Item 2 ends the loop and passes a fixed message to
                                // showPiscesResults; no card transaction is started here.
                                showPiscesResults("TODO MSR->Start MSR Transaction");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
