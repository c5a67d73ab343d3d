/*
 * Builds three interactive menus on the device's own display (contactless, device, and EMV) and
 * runs each one until the user picks an action or leaves. Each menu method follows the same order:
 * it records its menu number in currentPiscesMenu, switches the custom display mode off and back
 * on, and clears the screen. It then sends a series of device_sendVivoCommandP2 calls that set up
 * a title, an execute button and a menu, appending one item at a time. Next it polls for input
 * events, reads the chosen item number, and either runs an SDK call and shows the result through
 * showPiscesResults or hands control to another menu method.
 */
using System.Linq;
using System.Text;

namespace USDKDemo {
    internal partial class SDKDemo {

        /// <summary>
        /// Draws the contactless menu and blocks the calling thread while it waits for input. It
        /// returns after a selection that shows a result, after a move to another menu, or after
        /// the reset-display path. If the custom display mode cannot be turned on, it falls back to
        /// piscesDeviceMenu rather than drawing anything.
        /// </summary>
        private void piscesCTLSMenu() {
            string identValue = getIdentValue();
            // Each menu writes its own number into this shared field: 1 for the device menu, 2 for
            // this one and 4 for the EMV menu. The field is set before any device command, so it
            // is already updated even when the method falls back to another menu.
            currentPiscesMenu = 2;
            // The mode is turned off and then on. Only the second return code is checked, because
            // the first assignment to rCode is overwritten before anything reads it.
            IDTechSDK.RETURN_CODE rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(false,identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(true,identValue);
            // If the display cannot enter custom mode, no menu is built and the device menu is
            // shown in its place.
            if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                piscesDeviceMenu();
                return;
            }
            // The display is cleared twice with the same argument, and neither return code is
            // inspected.
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_clearDisplay(1, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_clearDisplay(1,identValue);
            byte[] vivoResponse = null;
            // Sub-command 3 sends a fixed hex payload. Its reply goes into vivoResponse, which is
            // only used as scratch space and is overwritten by later calls.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 3, IDTechSDK.Common.getByteArray("3000313500000031003900300043544c53204d656e7500"), ref vivoResponse, identValue);
            byte[] executeButtonId = null;
            // The reply to sub-command 5 is kept as executeButtonId. The input loop below compares
            // its first four bytes with bytes 4 to 7 of long events, so this call must run before
            // polling starts.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 5, IDTechSDK.Common.getByteArray("30003335300000003100390030004578656375746500FFFFFF0000000000"), ref executeButtonId, identValue);
            byte[] newMenuResponse = null;
            // The reply to sub-command 16 is the menu handle that the rest of the method depends
            // on. Its hex form prefixes every item payload, and its raw bytes are sent with
            // sub-command 21 to read the selection.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 16, IDTechSDK.Common.getByteArray("313100353500313700313100310034000000001F"), ref newMenuResponse, identValue);
            // The handle is turned back into hex text so it can be joined with each item's hex
            // payload. The joined text is then converted into one byte array per item.
            string newMenuResults = IDTechSDK.Common.getHexStringFromBytes(newMenuResponse);
            // Sub-command 17 adds an item to the menu named by the handle prefix. Five items are
            // added here, and the switch below acts on selection numbers 1 to 5, so items and
            // cases have to be kept in step when either is changed.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204261636b20546f204d61696e204d656e7500332e310000000001"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e2053746172742043544c53205472616e73616374696f6e00332e320000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204c697374204149447300332e330000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204c697374205465726d696e616c204461746100332e340000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204c697374204341504b00332e350000000000"), ref vivoResponse, identValue);
            // One sub-command 6 with a single zero byte is sent before the loop. This is the same
            // request the polling loop uses, and its reply is discarded.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, IDTechSDK.Common.getByteArray("00"), ref vivoResponse, identValue);
            bool mainLoopFlag = true;
            // The outer loop repeats whenever a selection is missing, cannot be parsed, or matches
            // no case. Each pass sends sub-command 12 again and then polls for input.
            while(mainLoopFlag) {
                // Sub-command 12 with no data is sent at the start of every pass, before any
                // polling.
                rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 12, null, ref vivoResponse, identValue);
                bool sensorLoopFlag = true;
                // The polling loop ends only on an 11-byte event ending in 13 or a long event that
                // matches the execute button. The 8 and 27 events return from the method directly.
                while(sensorLoopFlag) {
                    byte[] sensorResponse = null;
                    // A fresh null buffer is used on each poll, so a null after the call means
                    // this poll produced no reply. The return code of this call is not read.
                    IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, IDTechSDK.Common.getByteArray("00"), ref sensorResponse, identValue);
                    if(sensorResponse != null) {
                        // Short events are 11 bytes long. Each of the three patterns needs byte 1
                        // and byte 3 to equal 3, and then branches on byte 10.
                        if(sensorResponse.Length == 11) {
                            // Byte 10 equal to 13 ends polling so that the selected item is read
                            // next.
                            if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 13) {
                                sensorLoopFlag = false;
                            } else if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 8) {
                                // Byte 10 equal to 8 leaves this menu for the main menu. The
                                // return stops this method from running on after piscesMainMenu
                                // comes back.
                                piscesMainMenu(); //props -> goback
                                return;
                            } else if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 27) {
                                // Byte 10 equal to 27 turns the custom display mode off and resets
                                // the display. The method then returns without showing any menu or
                                // result.
                                rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(false, identValue);
                                IDTechSDK.IDT_Device.SharedController.lcd_resetInitialState(identValue);
                                return;
                            }
                        } else if(sensorResponse.Length > 16 && executeButtonId != null && executeButtonId.Length == 4) {
                            // A long event counts as the execute button when byte 1 is 3 and bytes
                            // 4 to 7 equal the four bytes of executeButtonId in order. For
                            // example, an id of 00 00 00 07 matches only events whose bytes 4 to 7
                            // are 00 00 00 07.
                            if(sensorResponse[1] == 3 && sensorResponse[4] == executeButtonId[0] && sensorResponse[5] == executeButtonId[1] && sensorResponse[6] == executeButtonId[2] && sensorResponse[7] == executeButtonId[3]) {
                                sensorLoopFlag = false;
                            }
                        }
                    } else {
                        // The thread sleeps for one second only when a poll returns nothing.
                        // Events that arrive but match no pattern are polled again at once.
                        System.Threading.Thread.Sleep(1000);
                    }

                }
                byte[] newMenuSelected = null;
                // Sub-command 21 is sent with the raw menu handle, and the reply holds the chosen
                // item number as ASCII digits.
                rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 21, newMenuResponse, ref newMenuSelected, identValue);
                if(newMenuSelected != null) {
                    int selected = 0;
                    // In a 4-byte reply the item number is the single digit at index 2.
                    // Subtracting 48 turns the character '3' (byte 51) into 3.
                    if(newMenuSelected.Length == 4) {
                        selected = newMenuSelected[2] - 48;
                    } else if(newMenuSelected.Length == 5) {
                        // In a 5-byte reply the number has two digits at indexes 2 and 3. For
                        // example, bytes '1','0' (49, 48) give (1*10)+0 = 10. Replies of any other
                        // length leave selected at 0, which matches no case.
                        selected = ((newMenuSelected[2] - 48) * 10) + (newMenuSelected[3] - 48);
                    }
                    // There is no default case. A selection of 0 or a number outside the handled
                    // range falls out of the switch, and the outer loop draws input again.
                    switch(selected) {
                        case 1: {
                                mainLoopFlag = false;
                                piscesMainMenu(); //props -> goback
                                return;
                            }
                        case 2: {
                                mainLoopFlag = false;
                                // This item only shows a fixed placeholder text and returns.
                                showPiscesResults("TODO CTLS->Start CTLS Transaction");
                                return;
                            }
                        case 3: {
                                mainLoopFlag = false;
                                byte[][] aidValues = null;
                                // aidValues is filled only through the ref argument. Its contents
                                // are read only when the call reports success.
                                rCode = IDTechSDK.IDT_Device.SharedController.ctls_retrieveAIDList(ref aidValues, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    var results = new StringBuilder();
                                    results.Append("List AID Successful");
                                    results.Append("\r");
                                    // Count() comes from System.Linq. Each AID entry is formatted
                                    // by convertAidResponse and followed by a carriage return, so
                                    // the dialog shows one entry per line.
                                    if(aidValues.Count() > 0) {
                                        foreach(byte[] aidValue in aidValues) {
                                            results.Append(convertAidResponse(aidValue));
                                            results.Append("\r");
                                        }
                                    } else {
                                        results.Append("No Aid Files loaded");
                                    }
                                    showPiscesResults(results.ToString());
                                } else {
                                    // The return code is cast to ushort and printed as uppercase
                                    // hex without padding. A code whose value is 42 is shown as
                                    // 0x2A.
                                    showPiscesResults("List AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 4: {
                                mainLoopFlag = false;
                                byte[] terminalValues = null;
                                rCode = IDTechSDK.IDT_Device.SharedController.ctls_retrieveTerminalData(ref terminalValues, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    // The raw terminal bytes are passed to tlvToValues, and its
                                    // text is appended after the success prefix.
                                    showPiscesResults("Retrieve Terminal Successful- TLV: " + tlvToValues(terminalValues));
                                } else {
                                    showPiscesResults("Retrieve Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 5: {
                                mainLoopFlag = false;
                                byte[] capkResults = null;
                                rCode = IDTechSDK.IDT_Device.SharedController.ctls_retrieveCAPKList(ref capkResults, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    var results = new StringBuilder();
                                    results.Append("List CAPK Command Successful");
                                    results.Append("\r");
                                    if(capkResults.Length > 0) {
                                        // The CAPK reply is read in fixed 6-byte records, and each
                                        // record is printed as one hex line. For example, a
                                        // 12-byte reply gives two lines, one for bytes 0 to 5 and
                                        // one for bytes 6 to 11.
                                        for(int i = 0; i < capkResults.Length; i += 6) {
                                            byte[] capkValue = { capkResults[i], capkResults[i + 1], capkResults[i + 2], capkResults[i + 3], capkResults[i + 4], capkResults[i + 5] };
                                            results.Append(IDTechSDK.Common.getHexStringFromBytes(capkValue));
                                            results.Append("\r");
                                        }
                                    } else {
                                        results.Append("No CAPK loaded");
                                    }
                                    showPiscesResults(results.ToString());
                                } else {
                                    showPiscesResults("List CAPK failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the device menu with ten items. It follows the same setup, polling and
        /// selection-parsing steps as the contactless menu. Unlike the other two menus, items 6 to
        /// 10 do not leave the menu when they succeed, so the user can trigger several buzzer and
        /// indicator actions in a row.
        /// </summary>
        private void piscesDeviceMenu() {
            string identValue = getIdentValue();
            // This menu records 1 in the shared menu field.
            currentPiscesMenu = 1;
            IDTechSDK.RETURN_CODE rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(false, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(true, identValue);
            // If custom mode cannot be entered, this menu falls back to piscesMainMenu rather than
            // the device menu, since it is the device menu itself.
            if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                piscesMainMenu();
                return;
            }
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_clearDisplay(1, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_clearDisplay(1, identValue);
            byte[] vivoResponse = null;
            // Only the title payload differs from the other menus. The execute button and menu
            // creation payloads below are the same bytes in all three methods.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 3, IDTechSDK.Common.getByteArray("30003135000000310039003000446576696365204d656e7500"), ref vivoResponse, identValue);
            byte[] executeButtonId = null;
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 5, IDTechSDK.Common.getByteArray("30003335300000003100390030004578656375746500FFFFFF0000000000"), ref executeButtonId, identValue);
            byte[] newMenuResponse = null;
            // The handle returned here prefixes all ten item payloads that follow and is reused by
            // sub-command 21. Every item must be added after this call.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 16, IDTechSDK.Common.getByteArray("313100353500313700313100310034000000001F"), ref newMenuResponse, identValue);
            string newMenuResults = IDTechSDK.Common.getHexStringFromBytes(newMenuResponse);
            // Ten items are appended in this order, and the switch below handles selections 1 to
            // 10. A two-digit selection such as 10 arrives as the 5-byte reply form.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204261636b20546f204d61696e204d656e7500322e310000000001"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e205374617274205472616e73616374696f6e00322e320000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20476574204669726d776172652056657273696f6e00322e330000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204765742053657269616c204e756d62657200322e340000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e2050696e672044657669636500322e350000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20342073686f727420626565707300322e360000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20494343204c4544204f6e00322e370000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20494343204c4544204f666600322e380000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20426c7565204d5352204c4544204f6e00322e390000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20426c7565204d5352204c4544204f666600322e31300000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, IDTechSDK.Common.getByteArray("00"), ref vivoResponse, identValue);
            bool mainLoopFlag = true;
            while(mainLoopFlag) {
                // This is sent again after each buzzer or indicator action that succeeds, because
                // those cases break instead of returning.
                rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 12, null, ref vivoResponse, identValue);
                bool sensorLoopFlag = true;
                // The event patterns are the same as in the contactless menu: 13 reads the
                // selection, 8 goes to the main menu, 27 resets the display and returns, and a
                // long event matching the execute button reads the selection.
                while(sensorLoopFlag) {
                    byte[] sensorResponse = null;
                    IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, IDTechSDK.Common.getByteArray("00"), ref sensorResponse, identValue);
                    if(sensorResponse != null) {
                        if(sensorResponse.Length == 11) {
                            if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 13) {
                                sensorLoopFlag = false;
                            } else if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 8) {
                                piscesMainMenu(); //props -> goback
                                return;
                            } else if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 27) {
                                rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(false, identValue);
                                IDTechSDK.IDT_Device.SharedController.lcd_resetInitialState(identValue);
                                return;
                            }
                        } else if(sensorResponse.Length > 16 && executeButtonId != null && executeButtonId.Length == 4) {
                            if(sensorResponse[1] == 3 && sensorResponse[4] == executeButtonId[0] && sensorResponse[5] == executeButtonId[1] && sensorResponse[6] == executeButtonId[2] && sensorResponse[7] == executeButtonId[3]) {
                                sensorLoopFlag = false;
                            }
                        }
                    } else {
                        System.Threading.Thread.Sleep(1000);
                    }

                }
                byte[] newMenuSelected = null;
                // The selection is read with the raw handle bytes from sub-command 16, not with
                // the hex text used for the items.
                rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 21, newMenuResponse, ref newMenuSelected, identValue);
                if(newMenuSelected != null) {
                    int selected = 0;
                    if(newMenuSelected.Length == 4) {
                        selected = newMenuSelected[2] - 48;
                    } else if(newMenuSelected.Length == 5) {
                        selected = ((newMenuSelected[2] - 48) * 10) + (newMenuSelected[3] - 48);
                    }
                    // Cases 1 to 5 return after showing a result or changing menus. Cases 6 to 10
                    // keep mainLoopFlag true on success, so the outer loop sends sub-command 12
                    // again and waits for the next input.
                    switch(selected) {
                        case 1: {
                                mainLoopFlag = false;
                                piscesMainMenu(); //props -> goback
                                return;
                            }
                        case 2: {
                                mainLoopFlag = false;
                                showPiscesResults("TODO Device->Start Transaction");
                                return;
                            }
                        case 3: {
                                mainLoopFlag = false;
                                string version = "";
                                // version starts as an empty string and is filled by the ref
                                // argument. Its text is shown only when the call succeeds.
                                rCode = IDTechSDK.IDT_Device.SharedController.device_getFirmwareVersion(ref version, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    showPiscesResults("Firmware Ver: " + version);
                                } else {
                                    showPiscesResults("Get Firmware Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 4: {
                                mainLoopFlag = false;
                                string serialNumber = "";
                                // The serial number is read the same way as the firmware version
                                // and is shown only when the call succeeds.
                                rCode = IDTechSDK.IDT_Device.SharedController.config_getSerialNumber(ref serialNumber, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    showPiscesResults("Serial Number: " + serialNumber);
                                } else {
                                    showPiscesResults("Get Serial Number Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 5: {
                                mainLoopFlag = false;
                                // The ping has no output value, so only its return code decides
                                // which message is shown.
                                rCode = IDTechSDK.IDT_Device.SharedController.device_pingDevice(identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    showPiscesResults("Ping Device successful");
                                } else {
                                    showPiscesResults("Ping Device failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 6: {
                                // The flag is set to true so that a successful buzzer call leaves
                                // the user in this menu.
                                mainLoopFlag = true;
                                // The arguments 4, 0 and false are passed unchanged to the SDK.
                                // Only a failure changes the flow here.
                                rCode = IDTechSDK.IDT_Device.SharedController.device_setBuzzerLED(4, 0, false, identValue);
                                if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    // On failure the loop is told to stop. The error code, its
                                    // text from getErrorString and a line break are shown, and
                                    // then checkLastExtendedErrorCode runs with the same
                                    // identifier. After the break the while condition is false, so
                                    // the method returns.
                                    mainLoopFlag = false;
                                    showPiscesResults("4 UInt16 beeps failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode) + ": " + IDTechSDK.errorCode.getErrorString(rCode) + "\r\n");
                                    checkLastExtendedErrorCode(identValue);
                                }
                                break;
                            }
                        case 7: {
                                mainLoopFlag = true;
                                // The first argument selects the indicator (0 here and in case 8,
                                // 1 in cases 9 and 10), and the boolean turns it on or off. Each
                                // pair of cases differs only in that boolean and in its failure
                                // message.
                                rCode = IDTechSDK.IDT_Device.SharedController.device_controlIndicator(0, true, identValue);
                                if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    mainLoopFlag = false;
                                    showPiscesResults("ICC LED ON failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode) + ": " + IDTechSDK.errorCode.getErrorString(rCode) + "\r\n");
                                    // As in the buzzer case, a failure shows the message, checks
                                    // the extended error, and ends the loop after the break.
                                    checkLastExtendedErrorCode(identValue);
                                }
                                break;
                            }
                        case 8: {
                                mainLoopFlag = true;
                                rCode = IDTechSDK.IDT_Device.SharedController.device_controlIndicator(0, false, identValue);
                                if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    mainLoopFlag = false;
                                    showPiscesResults("ICC LED Off failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode) + ": " + IDTechSDK.errorCode.getErrorString(rCode) + "\r\n");
                                    checkLastExtendedErrorCode(identValue);
                                }
                                break;
                            }
                        case 9: {
                                mainLoopFlag = true;
                                rCode = IDTechSDK.IDT_Device.SharedController.device_controlIndicator(1, true, identValue);
                                if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    mainLoopFlag = false;
                                    showPiscesResults("Blue MSR LED On failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode) + ": " + IDTechSDK.errorCode.getErrorString(rCode) + "\r\n");
                                    checkLastExtendedErrorCode(identValue);
                                }
                                break;
                            }
                        case 10: {
                                mainLoopFlag = true;
                                rCode = IDTechSDK.IDT_Device.SharedController.device_controlIndicator(1, false, identValue);
                                if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    mainLoopFlag = false;
                                    showPiscesResults("Blue MSR LED Off failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode) + ": " + IDTechSDK.errorCode.getErrorString(rCode) + "\r\n");
                                    checkLastExtendedErrorCode(identValue);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the EMV menu with nine items and runs the same setup, polling and selection steps
        /// as the other menus. Every handled selection returns from the method. Most items read
        /// kernel or configuration data through emv_ SDK calls and show the text or a formatted hex
        /// error code.
        /// </summary>
        private void piscesEMVMenu() {
            string identValue = getIdentValue();
            // This menu records 4 in the shared menu field.
            currentPiscesMenu = 4;
            IDTechSDK.RETURN_CODE rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(false, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(true, identValue);
            // Like the contactless menu, a failure to enter custom mode falls back to
            // piscesDeviceMenu.
            if(rCode != IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                piscesDeviceMenu();
                return;
            }
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_clearDisplay(1, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.lcd_clearDisplay(1, identValue);
            byte[] vivoResponse = null;
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 3, IDTechSDK.Common.getByteArray("30003135000000310039003000454d56204d656e7500"), ref vivoResponse, identValue);
            byte[] executeButtonId = null;
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 5, IDTechSDK.Common.getByteArray("30003335300000003100390030004578656375746500FFFFFF0000000000"), ref executeButtonId, identValue);
            byte[] newMenuResponse = null;
            // The menu handle from this reply prefixes the nine item payloads below and is sent
            // again with sub-command 21. Selections 1 to 9 map to the switch cases in the order
            // the items are appended.
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 16, IDTechSDK.Common.getByteArray("313100353500313700313100310034000000001F"), ref newMenuResponse, identValue);
            string newMenuResults = IDTechSDK.Common.getHexStringFromBytes(newMenuResponse);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204261636b20546f204d61696e204d656e7500342e310000000001"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20537461727420454d56205472616e73616374696f6e00342e320000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204b65726e656c2056657273696f6e00342e330000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204b65726e656c20436865636b73756d00342e340000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e20436f6e66696720436865636b73756d00342e350000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204c6973742041494400342e360000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204c697374205465726d696e616c204461746100342e370000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204c697374204341504b00342e380000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, IDTechSDK.Common.getByteArray(newMenuResults + "3e3e204c6973742043524c00342e390000000000"), ref vivoResponse, identValue);
            rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, IDTechSDK.Common.getByteArray("00"), ref vivoResponse, identValue);
            bool mainLoopFlag = true;
            while(mainLoopFlag) {
                // This is sent at the top of each pass. Every handled case in this menu returns,
                // so a new pass only happens after a missing, unparsed or unhandled selection.
                rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 12, null, ref vivoResponse, identValue);
                bool sensorLoopFlag = true;
                // This uses the same event patterns as the other menus. 13 or a matching long
                // event ends polling, 8 goes to the main menu, and 27 turns off custom mode,
                // resets the display and returns.
                while(sensorLoopFlag) {
                    byte[] sensorResponse = null;
                    IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, IDTechSDK.Common.getByteArray("00"), ref sensorResponse, identValue);
                    if(sensorResponse != null) {
                        if(sensorResponse.Length == 11) {
                            if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 13) {
                                sensorLoopFlag = false;
                            } else if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 8) {
                                piscesMainMenu(); //props -> goback
                                return;
                            } else if(sensorResponse[1] == 3 && sensorResponse[3] == 3 && sensorResponse[10] == 27) {
                                rCode = IDTechSDK.IDT_Device.SharedController.lcd_customDisplayMode(false, identValue);
                                IDTechSDK.IDT_Device.SharedController.lcd_resetInitialState(identValue);
                                return;
                            }
                        } else if(sensorResponse.Length > 16 && executeButtonId != null && executeButtonId.Length == 4) {
                            if(sensorResponse[1] == 3 && sensorResponse[4] == executeButtonId[0] && sensorResponse[5] == executeButtonId[1] && sensorResponse[6] == executeButtonId[2] && sensorResponse[7] == executeButtonId[3]) {
                                sensorLoopFlag = false;
                            }
                        }
                    } else {
                        System.Threading.Thread.Sleep(1000);
                    }

                }
                byte[] newMenuSelected = null;
                // This reads the chosen item with the raw handle bytes, as in the other menus.
                rCode = IDTechSDK.IDT_Device.SharedController.device_sendVivoCommandP2(131, 21, newMenuResponse, ref newMenuSelected, identValue);
                if(newMenuSelected != null) {
                    int selected = 0;
                    // The digit parsing is the same as in the other menus. A 4-byte reply holding
                    // '7' at index 2 gives 55 - 48 = 7, which selects the terminal data case.
                    if(newMenuSelected.Length == 4) {
                        selected = newMenuSelected[2] - 48;
                    } else if(newMenuSelected.Length == 5) {
                        selected = ((newMenuSelected[2] - 48) * 10) + (newMenuSelected[3] - 48);
                    }
                    switch(selected) {
                        case 1: {
                                mainLoopFlag = false;
                                piscesMainMenu(); //props -> goback
                                return;
                            }
                        case 2: {
                                mainLoopFlag = false;
                                showPiscesResults("TODO EMV->Start EMV Transaction");
                                return;
                            }
                        case 3: {
                                mainLoopFlag = false;
                                string kernelVersion = "";
                                // This case and the two that follow each fill a string through a
                                // ref argument and show it after a fixed label, or show the hex
                                // return code on failure.
                                rCode = IDTechSDK.IDT_Device.SharedController.emv_getEMVKernelVersion(ref kernelVersion, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    showPiscesResults("EMV Kernel Version: " + kernelVersion);
                                } else {
                                    showPiscesResults("EMV Kernel Version failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 4: {
                                mainLoopFlag = false;
                                string kernelValue = "";
                                rCode = IDTechSDK.IDT_Device.SharedController.emv_getEMVKernelCheckValue(ref kernelValue, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    showPiscesResults("EMV Kernel Check Value: " + kernelValue);
                                } else {
                                    showPiscesResults("EMV Kernel Check Value failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 5: {
                                mainLoopFlag = false;
                                string configValue = "";
                                rCode = IDTechSDK.IDT_Device.SharedController.emv_getEMVConfigurationCheckValue(ref configValue, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    showPiscesResults("EMV Configuration Check Value: " + configValue);
                                } else {
                                    showPiscesResults("EMV Configuration Check Value failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 6: {
                                mainLoopFlag = false;
                                byte[][] aidValues = null;
                                // This uses the EMV AID list call instead of the contactless one.
                                // Unlike the contactless version, the empty-list message is
                                // followed by a carriage return.
                                rCode = IDTechSDK.IDT_Device.SharedController.emv_retrieveAIDList(ref aidValues, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    var results = new StringBuilder();
                                    results.Append("List AID Successful");
                                    results.Append("\r");
                                    if(aidValues.Count() > 0) {
                                        foreach(byte[] aidValue in aidValues) {
                                            results.Append(convertAidResponse(aidValue));
                                            results.Append("\r");
                                        }
                                    } else {
                                        results.Append("No AID files available");
                                        results.Append("\r");
                                    }
                                    showPiscesResults(results.ToString());
                                } else {
                                    showPiscesResults("List AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 7: {
                                mainLoopFlag = false;
                                byte[] terminalValues = null;
                                // The EMV terminal data bytes are formatted by tlvToValues, as in
                                // the contactless menu.
                                rCode = IDTechSDK.IDT_Device.SharedController.emv_retrieveTerminalData(ref terminalValues, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    showPiscesResults("Retrieve Terminal Successful- TLV: " + tlvToValues(terminalValues));
                                } else {
                                    showPiscesResults("Retrieve Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 8: {
                                mainLoopFlag = false;
                                byte[] capkResults = null;
                                rCode = IDTechSDK.IDT_Device.SharedController.emv_retrieveCAPKList(ref capkResults, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    var results = new StringBuilder();
                                    results.Append("List CAPK Command Successful");
                                    results.Append("\r");
                                    if(capkResults.Length > 0) {
                                        // EMV CAPK replies are split into 6-byte records, with one
                                        // hex line per record, matching the contactless listing.
                                        for(int i = 0; i < capkResults.Length; i += 6) {
                                            byte[] capkValue = { capkResults[i], capkResults[i + 1], capkResults[i + 2], capkResults[i + 3], capkResults[i + 4], capkResults[i + 5] };
                                            results.Append(IDTechSDK.Common.getHexStringFromBytes(capkValue));
                                            results.Append("\r");
                                        }
                                    } else {
                                        results.Append("No CAPK's Loaded");
                                        results.Append("\r");
                                    }
                                    showPiscesResults(results.ToString());
                                } else {
                                    showPiscesResults("List CAPK failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                        case 9: {
                                mainLoopFlag = false;
                                byte[] crlResults = null;
                                // The CRL reply is read only after a successful return code.
                                rCode = IDTechSDK.IDT_Device.SharedController.emv_retrieveCRLList(ref crlResults, identValue);
                                if(rCode == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS) {
                                    var results = new StringBuilder();
                                    results.Append("List CRL Successful");
                                    results.Append("\r");
                                    // Unlike the CAPK listing, a null CRL buffer is checked here
                                    // and produces the empty message instead of being indexed.
                                    if(crlResults != null && crlResults.Length > 0) {
                                        // CRL records are 9 bytes each. For example, an 18-byte
                                        // reply prints two hex lines, one for bytes 0 to 8 and one
                                        // for bytes 9 to 17.
                                        for(int i = 0; i < crlResults.Length; i += 9) {
                                            byte[] crlValue = { crlResults[i], crlResults[i + 1], crlResults[i + 2], crlResults[i + 3], crlResults[i + 4], crlResults[i + 5], crlResults[i + 6], crlResults[i + 7], crlResults[i + 8] };
                                            results.Append(IDTechSDK.Common.getHexStringFromBytes(crlValue));
                                            results.Append("\r");
                                        }
                                    } else {
                                        results.Append("No CRL Loaded");
                                        results.Append("\r");
                                    }
                                    showPiscesResults(results.ToString());
                                } else {
                                    showPiscesResults("List CRL failed Error Code: 0x" + string.Format("{0:X}", (ushort)rCode));
                                }
                                return;
                            }
                    }
                }
            }
        }
    }
}
