/*
 * Drives a device's LCD through raw command-131 payloads and also holds the demo's button handlers
 * for network sockets, standby, wake, PAE commands and configuration writes and reads.
 * piscesLCDMenu and piscesPINMenu each take over the display, build a titled screen with one
 * on-screen button and a three-item menu, and poll for input until a hardware key or that button
 * ends the wait; they then ask the device which item was chosen and branch to piscesMainMenu or
 * showPiscesResults. showPiscesResults wraps text onto a response screen and goes back through
 * displayPreviousMenu. Most handlers resolve the device identifier with getIdentValue first and
 * report results through tbOutputAppendText. The static dictionaries, delegates and reset events
 * are shared across the partial class.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using IDTechSDK.Configs;
using System.Linq;
using System.Text;
using System.Diagnostics;
using IDTechSDK;
using System.IO;
using Terminal.Gui;
using System.Net.Sockets;
using System.Threading;
using System.Drawing;
using Newtonsoft.Json;


namespace USDKDemo
{
    partial class SDKDemo
    {


        #region Private Functions

        #endregion

        #region LCD_Functions

        /// <summary>
        /// Records 5 in currentPiscesMenu and turns custom display mode off and then on; only the
        /// enable result is checked, and on failure control goes to piscesDeviceMenu. It then draws
        /// the screen, polls input, and queries the selected item until a known item or a hardware
        /// key leaves the method.
        /// </summary>
        private void piscesLCDMenu()
        {
            string _ident = getIdentValue();
            currentPiscesMenu = 5;
            IDT_Device.SharedController.lcd_customDisplayMode(false, _ident);
            RETURN_CODE retCode;
            retCode = IDT_Device.SharedController.lcd_customDisplayMode(true, _ident);
            if (retCode != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                piscesDeviceMenu();
                return;
            }
            retCode = IDT_Device.SharedController.lcd_clearDisplay(1, _ident);
            // Display First Screen
            retCode = IDT_Device.SharedController.lcd_clearDisplay(1, _ident);
            byte[] rData = null;
            // The title, button and menu payloads are fixed hex strings turned into bytes with
            // Common.getByteArray; the return codes of these drawing calls are not checked.
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 3, Common.getByteArray("300031350000003100390030004c4344204d656e7500"), ref rData, _ident);
            byte[] executeButtonId = null;
            // The reply to this subcommand-5 call is kept as executeButtonId. Later touch frames
            // are matched against it, and only a 4-byte reply makes that match possible.
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 5, Common.getByteArray("30003335300000003100390030004578656375746500FFFFFF0000000000"), ref executeButtonId, _ident);
            byte[] newMenuResponse = null;
            // The raw reply of this subcommand-16 call is reused twice: hex-encoded as a prefix
            // for each subcommand-17 item payload, and sent unchanged with subcommand 21 to read
            // back the selection.
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 16, Common.getByteArray("313100353500313700313100310034000000001F"), ref newMenuResponse, _ident);
            // If the device returned nothing, newMenuResults is built from a null array, so the
            // item payloads below depend on this reply being present.
            string newMenuResults = Common.getHexStringFromBytes(newMenuResponse);

            // Three items are added in turn; the switch below handles selections 1, 2 and 3.
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, Common.getByteArray(newMenuResults + "3e3e204261636b20546f204d61696e204d656e7500352e310000000001"), ref rData, _ident);
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, Common.getByteArray(newMenuResults + "3e3e2043617074757265205369676e617475726500352e320000000000"), ref rData, _ident);
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, Common.getByteArray(newMenuResults + "3e3e2053746172742044656661756c7420536c69646573686f7700352e330000000000"), ref rData, _ident);
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, Common.getByteArray("00"), ref rData, _ident);
            // INPUT LOOP
            Boolean inLcdMenu = true;

            // Each pass clears cached input, waits for one terminating event, then reads the
            // selection; an unrecognised selection repeats the pass.
            while (inLcdMenu)
            {

                // clear any input from the cache
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 12, null, ref rData, _ident);
                // user input loop
                Boolean inUserInputLoop = true;
                // Polls with subcommand 6 until a hardware OK key or the on-screen button arrives.
                // Clear and cancel leave the whole method from inside this loop.
                while (inUserInputLoop)
                {
                    byte[] userCaptureDataTemp = null;
                    retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, Common.getByteArray("00"), ref userCaptureDataTemp, _ident);
                    // A null reply is treated as no input yet; the loop sleeps one second before
                    // polling again and has no other way out.
                    if (userCaptureDataTemp == null)
                    {
                        // could be a timeout, delay a second
                        System.Threading.Thread.Sleep(1000);
                    }
                    else if (userCaptureDataTemp.Length == 11)
                    {
                        // hardware buttons flow: 8 = clear, 13 = OK, 27 = cancel
                        if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 13)
                        {
                            // OK only ends the wait; the item is still decided by the
                            // subcommand-21 query below.
                            inUserInputLoop = false;
                        }
                        if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 8)
                        {
                            // The clear key goes straight to the main menu without reading a
                            // selection.
                            piscesMainMenu();
                            return;
                        }
                        if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 27)
                        {
                            // exit from demo mode
                            retCode = IDT_Device.SharedController.lcd_customDisplayMode(false, _ident);
                            // After leaving custom display mode the LCD is reset to its initial
                            // state and the method returns without showing another screen.
                            retCode = IDT_Device.SharedController.lcd_resetInitialState(_ident);
                            return;
                        }
                    }
                    else if (userCaptureDataTemp.Length > 16 && executeButtonId != null && executeButtonId.Length == 4 &&
                         userCaptureDataTemp[1] == 0x03 &&
                        userCaptureDataTemp[4] == executeButtonId[0] && userCaptureDataTemp[5] == executeButtonId[1] && userCaptureDataTemp[6] == executeButtonId[2] && userCaptureDataTemp[7] == executeButtonId[3])
                    {
                        // Touch frames must be longer than 16 bytes with byte 1 equal to 0x03, and
                        // bytes 4 to 7 must equal the 4-byte executeButtonId; a touch on anything
                        // else is ignored.
                        inUserInputLoop = false;
                    }
                }
                byte[] menuCaptureData = null;
                // Sends the saved subcommand-16 reply unchanged so the device reports which item
                // of that menu is selected.
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 21, newMenuResponse, ref menuCaptureData, _ident);
                if (menuCaptureData != null)
                {
                    int itemClicked = 0;
                    // A 4-byte reply carries one ASCII digit at index 2; subtracting 48, the code
                    // of '0', gives the number, so '3' becomes 3.
                    if (menuCaptureData.Length == 4)
                    {
                        itemClicked = menuCaptureData[2] - 48;
                    }
                    if (menuCaptureData.Length == 5)
                    {
                        // A 5-byte reply carries two ASCII digits at indexes 2 and 3; for '1' and
                        // '2' this is (1 × 10) + 2 = 12. Any other length leaves itemClicked at 0.
                        itemClicked = ((menuCaptureData[2] - 48) * 10) + (menuCaptureData[3] - 48);
                    }
                    // Items 1 to 3 end the loop before branching; any other value, including 0,
                    // falls to default and the outer loop waits for input again.
                    switch (itemClicked)
                    {
                        case (1):
                            inLcdMenu = false;
                            piscesMainMenu();
                            break;
                        case (2):
                            inLcdMenu = false;
                            showPiscesResults("TODO LCD->Capture Signature");
                            break;
                        case (3):
                            inLcdMenu = false;
                            showPiscesResults("TODO LCD->Start Default Slideshow");
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        #endregion

        #region PIN_Functions

        /// <summary>
        /// Works like piscesLCDMenu but records 6 in currentPiscesMenu and uses its own title and
        /// item payloads. Its input handling, selection decoding and exits match that method: clear
        /// goes to piscesMainMenu, cancel resets the LCD and returns, and items 1 to 3 branch.
        /// </summary>
        private void piscesPINMenu()
        {
            string _ident = getIdentValue();

            currentPiscesMenu = 6;
            IDT_Device.SharedController.lcd_customDisplayMode(false, _ident);
            RETURN_CODE retCode;
            retCode = IDT_Device.SharedController.lcd_customDisplayMode(true, _ident);
            if (retCode != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                piscesDeviceMenu();
                return;
            }
            retCode = IDT_Device.SharedController.lcd_clearDisplay(1, _ident);
            // Display First Screen
            retCode = IDT_Device.SharedController.lcd_clearDisplay(1, _ident);
            byte[] rData = null;
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 3, Common.getByteArray("3000313500000031003900300050494E204d656e7500"), ref rData, _ident);
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 3, Common.getByteArray("3000313500000031003900300050494E204d656e7500"), ref rData, _ident);
            byte[] executeButtonId = null;
            // The button reply becomes executeButtonId, and touch frames are matched against its 4
            // bytes just as in piscesLCDMenu.
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 5, Common.getByteArray("30003335300000003100390030004578656375746500FFFFFF0000000000"), ref executeButtonId, _ident);
            byte[] newMenuResponse = null;
            // As in piscesLCDMenu, this reply prefixes each item payload and is later sent alone
            // with subcommand 21.
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 16, Common.getByteArray("313100353500313700313100310034000000001F"), ref newMenuResponse, _ident);
            string newMenuResults = Common.getHexStringFromBytes(newMenuResponse);

            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, Common.getByteArray(newMenuResults + "3e3e204261636b20546f204d61696e204d656e7500362e310000000001"), ref rData, _ident);
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, Common.getByteArray(newMenuResults + "3e3e20436170747572652050494e00362e320000000000"), ref rData, _ident);
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 17, Common.getByteArray(newMenuResults + "3e3e2050726f6d7074204372656469742f446562697400362e330000000000"), ref rData, _ident);
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, Common.getByteArray("00"), ref rData, _ident);
            // INPUT LOOP
            Boolean inPINMenu = true;

            while (inPINMenu)
            {


                // clear any input from the cache
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 12, null, ref rData, _ident);
                // user input loop
                Boolean inUserInputLoop = true;
                while (inUserInputLoop)
                {
                    byte[] userCaptureDataTemp = null;
                    // Same polling rules as the LCD menu: a null reply sleeps one second, 11-byte
                    // frames carry hardware keys, and longer frames are matched against the button
                    // id.
                    retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, Common.getByteArray("00"), ref userCaptureDataTemp, _ident);
                    if (userCaptureDataTemp == null)
                    {
                        // could be a timeout, delay a second
                        System.Threading.Thread.Sleep(1000);
                    }
                    else if (userCaptureDataTemp.Length == 11)
                    {
                        // hardware buttons flow: 8 = clear, 13 = OK, 27 = cancel
                        if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 13)
                        {
                            inUserInputLoop = false;
                        }
                        if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 8)
                        {
                            piscesMainMenu();
                            return;
                        }
                        if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 27)
                        {
                            // exit from demo mode
                            retCode = IDT_Device.SharedController.lcd_customDisplayMode(false, _ident);
                            retCode = IDT_Device.SharedController.lcd_resetInitialState(_ident);
                            return;
                        }
                    }
                    else if (userCaptureDataTemp.Length > 16 && executeButtonId != null && executeButtonId.Length == 4 &&
                         userCaptureDataTemp[1] == 0x03 &&
                        userCaptureDataTemp[4] == executeButtonId[0] && userCaptureDataTemp[5] == executeButtonId[1] && userCaptureDataTemp[6] == executeButtonId[2] && userCaptureDataTemp[7] == executeButtonId[3])
                    {
                        inUserInputLoop = false;
                    }
                }
                byte[] menuCaptureData = null;
                // The selection is decoded from ASCII digits exactly as in piscesLCDMenu; lengths
                // other than 4 or 5 give 0 and repeat the outer loop.
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 21, newMenuResponse, ref menuCaptureData, _ident);
                if (menuCaptureData != null)
                {
                    int itemClicked = 0;
                    if (menuCaptureData.Length == 4)
                    {
                        itemClicked = menuCaptureData[2] - 48;
                    }
                    if (menuCaptureData.Length == 5)
                    {
                        itemClicked = ((menuCaptureData[2] - 48) * 10) + (menuCaptureData[3] - 48);
                    }
                    switch (itemClicked)
                    {
                        case (1):
                            inPINMenu = false;
                            piscesMainMenu();
                            break;
                        case (2):
                            inPINMenu = false;
                            showPiscesResults("TODO PIN->Capture PIN");
                            break;
                        case (3):
                            inPINMenu = false;
                            inPINMenu = false;
                            showPiscesResults("TODO PIN->Prompt Credit/Debit");
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        #endregion


        /// <summary>
        /// Shows text on a response screen with a single on-screen button, waits for OK, clear,
        /// that button or cancel, and then calls displayPreviousMenu. Cancel alone skips
        /// displayPreviousMenu after resetting the LCD. A null argument is shown as empty, and
        /// trailing or leading NUL characters are trimmed first.
        /// </summary>
        private void showPiscesResults(string results)
        {

            string _ident = getIdentValue();

            if (results == null)
            {
                results = "";
            }
            results = results.Trim('\0');
            RETURN_CODE retCode;
            retCode = IDT_Device.SharedController.lcd_customDisplayMode(false, _ident);
            retCode = IDT_Device.SharedController.lcd_customDisplayMode(true, _ident);
            if (retCode != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // If custom display mode cannot be enabled, no screen is drawn and the previous
                // menu is shown at once.
                this.displayPreviousMenu();
                return;
            }
            retCode = IDT_Device.SharedController.lcd_clearDisplay(1, _ident);
            // Display First Screen
            retCode = IDT_Device.SharedController.lcd_clearDisplay(1, _ident);
            byte[] rData = null;
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 3, Common.getByteArray("30003135000000310039003000526573706f6e736500"), ref rData, _ident);
            byte[] backButtonId = null;
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 5, Common.getByteArray("30003335300000003100390030004261636b00FFFFFF0000000000"), ref backButtonId, _ident);

            // Put 20 character break every 20 characters
            byte[] bData = System.Text.Encoding.ASCII.GetBytes(results);
            // The output buffer is twice the input length because a CR or LF byte is written as
            // two spaces.
            byte[] bDataToSend = new byte[bData.Length * 2];
            int bIndex = 0;
            int count = 0;
            int breakIndex = 20;
            // count tracks characters since the last space. When it passes 20, a space is inserted
            // before the current byte and count resets. For 25 characters with no spaces, the
            // output is 20 characters, a space and 5 characters, 26 bytes in all. Any space in the
            // text also resets count.
            for (var i = 0; i < bData.Length; i++)
            {
                count++;
                if (count > breakIndex)
                {
                    bDataToSend[bIndex++] = (byte)' ';
                    count = 0;
                }
                byte b = bData[i];
                if (b == 0x0A || b == 0x0D)
                {
                    b = (byte)' ';
                    bDataToSend[bIndex++] = b;
                }
                bDataToSend[bIndex++] = b;
                if (b == ' ')
                {
                    count = 0;
                }
            }
            // The wrapped text is capped at 3999 bytes before hex encoding; longer text is cut off
            // without notice.
            if (bIndex > 3999)
            {
                bIndex = 3999; ;
            }
            byte[] bDataFinal = new byte[bIndex];
            Array.Copy(bDataToSend, bDataFinal, bIndex);
            String resultString = Common.getHexStringFromBytes(bDataFinal);
            // Non-empty text is hex-encoded, placed after a fixed prefix and given a trailing 00
            // terminator. Empty text sends a separate fixed payload instead.
            if (resultString.Length > 0)
            {
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 40, Common.getByteArray("37003535003330340032393200310034003200" + resultString + "00"), ref rData, _ident);

            }
            else
            {
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 40, Common.getByteArray("370035350033303400323932003100340032004e6f204461746120417661696c61626c6500"), ref rData, _ident);

            }
            // Only the text-display call is checked here; if it failed, a third fixed payload is
            // sent in place of the text.
            if (retCode != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 40, Common.getByteArray("3700353500333034003239320031003400320043616e6e6f7420646973706c617920737472696e672e20556e657870656374656420666f726d61742e00"), ref rData, _ident);

            }
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, Common.getByteArray("00"), ref rData, _ident);
            // clear any input from the cache
            retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 12, null, ref rData, _ident);

            Boolean inUserInputLoop = true;
            // Unlike the menus, the clear key only ends the wait here, so both OK and clear lead
            // to displayPreviousMenu.
            while (inUserInputLoop)
            {
                byte[] userCaptureDataTemp = null;
                retCode = IDT_Device.SharedController.device_sendVivoCommandP2(131, 6, Common.getByteArray("00"), ref userCaptureDataTemp, _ident);
                if (userCaptureDataTemp == null)
                {
                    // could be a timeout, delay a second
                    System.Threading.Thread.Sleep(1000);
                }
                else if (userCaptureDataTemp.Length == 11)
                {
                    // hardware buttons flow: 8 = clear, 13 = OK, 27 = cancel
                    if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 13)
                    {
                        inUserInputLoop = false;
                    }

                    if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 8)
                    {
                        inUserInputLoop = false;
                    }
                    if (userCaptureDataTemp[1] == 0x03 && userCaptureDataTemp[3] == 0x03 && userCaptureDataTemp[10] == 27)
                    {
                        // exit from demo mode
                        retCode = IDT_Device.SharedController.lcd_customDisplayMode(false, _ident);
                        retCode = IDT_Device.SharedController.lcd_resetInitialState(_ident);
                        return;
                    }
                }
                else if (userCaptureDataTemp.Length > 16 && backButtonId != null && backButtonId.Length == 4 &&
                     userCaptureDataTemp[1] == 0x03 &&
                    userCaptureDataTemp[4] == backButtonId[0] && userCaptureDataTemp[5] == backButtonId[1] && userCaptureDataTemp[6] == backButtonId[2] && userCaptureDataTemp[7] == backButtonId[3])
                {
                    inUserInputLoop = false;
                }
            }
            this.displayPreviousMenu();


        }


        private void btnStatic_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Asks for an address, prefilled with currentIPAddress or a fixed default when that is
        /// empty. A reply of "BYPASS" ends the handler silently, and an empty reply is reported.
        /// The close uses a fixed device type and the socket protocol.
        /// </summary>
        private void btnCloseSocket_Click(object sender, EventArgs e)
        {
            string _ident = getIdentValue();
            string ipAddress = this.currentIPAddress;
            if (this.currentIPAddress == null || this.currentIPAddress.Length == 0)
            {
                ipAddress = "10.12.32.98";
            }

            string add = InputBox("What IP Address Is NEO 2 Device To Close Located At?", "Close IP Address", ipAddress, -1, -1, 1, "  close", 1, 1);
            if (add.Equals("BYPASS"))
            {
                return;
            }
            if (add.Length == 0)
            {
                tbOutputAppendText("No IP Address specified.  " + "\r\n", _ident);
                return;
            }

            IDT_Device.ip_closeSocket(add, IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S3, DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_socket);
        }

        private void btnAutoConnectToSocket_Click(object sender, EventArgs e)
        {
            string _ident = getIdentValue();
            // The two output lines bracket the ip_autoConnectToSocket call, so the second is
            // written only after that call returns.
            DialogResult result = MessageBox.Show("Would you like to scan for IP devices as listed in NEO2_Devices.xml?", "Scan for devices", MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                tbOutputAppendText("Scan started....\r\n", _ident);
                IDT_Device.SharedController.ip_autoConnectToSocket();
                tbOutputAppendText("Scan finished....\r\n", _ident);
            }

        }

        /// <summary>
        /// Returns silently when there is no identifier. Otherwise it reports ip_isConnected with
        /// an argument of 10, then always prints the checkSDKStatus result in the error colour,
        /// whatever it is.
        /// </summary>
        private void btnIsIPConnected_Click(object sender, EventArgs e)
        {
            string _ident = getIdentValue();
            if (_ident.Length == 0)
            {
                return;
            }

            if (IDT_Device.ip_isConnected(_ident, 10))
            {
                tbOutputAppendText("Device Connected\r\n", _ident);
            }
            else
            {
                tbOutputAppendText("Device Not Connected\r\n", _ident);
            }


            RETURN_CODE retCode = IDT_Device.SharedController.checkSDKStatus(_ident);
            tbOutputAppendText("Check SDK Status: " + errorCode.getErrorString(retCode) + "\r\n", _ident, this.color_error);



        }

        private void btnEnterStandby_Click(object sender, EventArgs e)
        {
            string _ident = getIdentValue();
            string theIdent = this.currentIPAddress;
            if (this.currentIPAddress == null || this.currentIPAddress.Length == 0)
            {
                theIdent = _ident;
            }

            // The prompt is prefilled with currentIPAddress, or with the selected identifier when
            // no IP is stored; whatever is entered is passed to device_enterStandbyMode.
            string add = InputBox("What Is The Device Identifer for the NEO 2 Device To Put Into Standby?", "Enter Standby", theIdent, -1, -1, 1, " standby", 1, 1);
            if (add.Equals("BYPASS"))
            {
                return;
            }
            if (add.Length == 0)
            {
                tbOutputAppendText("No IP Address specified.  " + "\r\n", _ident);
                return;
            }

            RETURN_CODE retCode = IDT_Device.SharedController.device_enterStandbyMode(add);
            if (retCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Standby Mode Successful\r\n", _ident);
            }
            else
            {

                // The return code is cast to ushort and printed in hex, so a code of 257 appears
                // as 0x101, followed by its text from errorCode.getErrorString.
                tbOutputAppendText("Standby Mode Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", _ident, this.color_error);

            }
        }

        private void btnWakeByMAC_Click(object sender, EventArgs e)
        {
            string _ident = getIdentValue();

            string mac = InputBox("What MAC Address To Wake?", "MAC Address", "782079001028", -1, -1, 1, " mac", 1, 1);

            if (mac.Equals("BYPASS"))
            {
                return;
            }
            // Only the length is checked; exactly 12 characters are required, but they are not
            // checked to be hex digits.
            if (mac.Length != 12)
            {
                tbOutputAppendText("Invalid MAC address.  " + "\r\n", _ident);
                return;
            }

            // Wakes by MAC only, passing an empty string in the IP position; btnWakeByIP does the
            // reverse.
            RETURN_CODE retCode = IDT_Device.device_wakeDevice(mac, "");
            if (retCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Wake Executed Successful\r\n", _ident);
            }
            else
            {

                tbOutputAppendText("Wake  Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", _ident, this.color_error);

            }
        }

        private void btnWakeByIP_Click(object sender, EventArgs e)
        {
            string _ident = getIdentValue();


            string add = InputBox("What IP Address To Wake?", "IP Address", _ident, -1, -1, 1, " Wake IP", 1, 1);

            if (add.Equals("BYPASS"))
            {
                return;
            }

            if (add.Length == 0)
            {
                tbOutputAppendText("Invalid IP address.  " + "\r\n", _ident);
                return;
            }

            RETURN_CODE retCode = IDT_Device.device_wakeDevice("", add);
            if (retCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Wake Executed Successful\r\n", _ident);
            }
            else
            {

                tbOutputAppendText("Wake  Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", _ident, this.color_error);

            }
        }

        /// <summary>
        /// Opens the page through the shell only when the user confirms with OK.
        /// </summary>
        private void btnOpenParsomatic_Click(object sender, EventArgs e)
        {

            if (MessageBox.Show("Open Fabrikam Parsomatic in Web Browser?", "Parsomatic", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Process.Start(new ProcessStartInfo("https://tools.fabrikam.example/hosted-files/tools/parsomatic.html") { UseShellExecute = true });
            }
        }

        private void button13_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Sends a PAE command to the selected device and prints the result. On failure it also
        /// calls checkLastExtendedErrorCode and prints any partial reply.
        /// </summary>
        public void sendPAE(string command)
        {
            string _ident = getIdentValue();

            string paeResult = "";
            int paeTimeout = 8000;
            try
            {
                // The timeout comes from the paeTimeout field; any text that does not convert, or
                // any other exception, leaves the default 8000.
                paeTimeout = Convert.ToInt32(Controls.paeTimeout.Text.ToString());
            }
            catch
            {
            }
            RETURN_CODE retCode = IDT_Device.SharedController.device_sendPAE(command, ref paeResult, paeTimeout, _ident);
            if (retCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Send PAE Successful\r\n", _ident);
                tbOutputAppendText(paeResult, _ident);
            }
            else
            {
                tbOutputAppendText("Send PAE failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", _ident, this.color_error);
                checkLastExtendedErrorCode(_ident);
                if (paeResult != null && paeResult.Length > 0)
                {
                    tbOutputAppendText(paeResult, _ident);
                }
            }
        }


        /// <summary>
        /// Takes each full 8-character block and walks it from its last character to its first,
        /// keeping only characters of one index parity. Since each block starts at a multiple of 8,
        /// "ABCDEFGH" gives "HFDB", or "GECA" when isReversed is set. Characters after the last
        /// full block are dropped, and input of 2 to 7 characters returns "".
        /// </summary>
        private String encToBin(String val, Boolean isReversed)
        {
            if (val == null || val.Length < 2)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();

            int evenOrOdd = 1;
            if (isReversed)
            {
                evenOrOdd = 0;
            }

            for (int i = 0; i <= val.Length - 8; i += 8)
            {
                if ((i + 7) % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i + 7, 1));
                }

                if ((i + 6) % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i + 6, 1));
                }

                if ((i + 5) % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i + 5, 1));
                }

                if ((i + 4) % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i + 4, 1));
                }

                if ((i + 3) % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i + 3, 1));
                }

                if ((i + 2) % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i + 2, 1));
                }

                if ((i + 1) % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i + 1, 1));
                }

                if (i % 2 == evenOrOdd)
                {
                    sb.Append(val.Substring(i, 1));
                }

            }

            return sb.ToString();
        }




        /// <summary>
        /// Parses each 4-character group as a base-2 number and appends it as a hex digit, so
        /// "10100011" gives "A3". Trailing characters that do not fill a group are ignored, and any
        /// character other than 0 or 1 makes Convert.ToUInt32 throw.
        /// </summary>
        private String BinStrtoHexStr(String strBin)
        {
            int len = strBin.Length / 4;
            uint value = 0;
            String hexStr = "";
            for (int i = 0; i < len; i++)
            {
                value = Convert.ToUInt32(strBin.Substring(i * 4, 4), 2);
                hexStr += String.Format("{0:X000}", value);

            }
            return hexStr;
        }


        /// <summary>
        /// Only prints a not-supported message; nothing is sent to the device.
        /// </summary>
        private void readVC()
        {

            string ident = getIdentValue();
            tbOutputAppendText("Command not supported on terminal version of uDemo", ident);
        }

        /// <summary>
        /// Picks the first file from the dialog and does nothing if none is chosen. It then selects
        /// a write mode and sends the file. isVerify overrides the indicator, and the abort
        /// checkbox is passed through as isAbort.
        /// </summary>
        private void writeVC(Boolean isVerify)
        {

            string ident = getIdentValue();
            String fileName = null;
   
            // Indicator index 0 selects the VCM primary write with reboot, index 2 selects GCM
            // only, and any other index keeps the plain write.
            Boolean isVcm = Controls.VCIndicator.SelectedItem == 0;
            Boolean isGcm = Controls.VCIndicator.SelectedItem == 2;

            Boolean isAbort = Controls.abortFW.Checked;
            List<string> jsonFile = Form.openFile("Select Files", "Select Configuration File", true, new List<string> {".json", ".zip", ".*"});
            if (jsonFile.Count>0)
            {
                fileName = jsonFile[0];
            }
            if (!String.IsNullOrEmpty(fileName))
            {
                VC_OPERATION_TYPE option = VC_OPERATION_TYPE.VC_OPERATION_WRITE;
                if (isVcm)
                {
                    option = VC_OPERATION_TYPE.VC_OPERATION_WRITE_VCM_PRIMARY_REBOOT;
                }

                if (isGcm)
                {
                    option = VC_OPERATION_TYPE.VC_OPERATION_WRITE_GCM_ONLY;
                }

                if (isVerify)
                {
                    option = VC_OPERATION_TYPE.VC_OPERATION_VERIFY;
                }
                
                RETURN_CODE retCode = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
                // Any name containing ".ZIP" in upper case, such as "profile.Zip", is read into
                // memory and sent with its bare file name. Every other file is passed by path.
                if (fileName.ToUpper().Contains(".ZIP"))
                {
                    // process bytes
                    byte[] contents = File.ReadAllBytes(fileName);
                    retCode = IDT_Device.SharedController.device_sendConfigurationFromZip(contents, Path.GetFileName(fileName), option, isAbort, ident, false);

                }
                else
                {
                    retCode = IDT_Device.SharedController.device_sendConfiguration(fileName, option, isAbort, ident, false);

                }


                if (retCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {

                    tbOutputAppendText("ViVOconfig Success: " + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("ViVOconfig Result Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", ident, this.color_error);
                }
            }
        }

        /// <summary>
        /// Reads the configuration JSON from device memory. A null or shorter-than-10-character
        /// result is reported both in the output and in a dialog, and nothing is saved; otherwise
        /// saveConfigurationFile is called.
        /// </summary>
        private void captureComplete(string ident)
        {
            string js = null;
            IDT_Device.SharedController.device_getConfigurationFromMemory(ref js, ident);
            if (js == null || js.Length < 10)
            {
                SetOutputText("ViVOconfig > profile not loaded from device", "app");
                MessageBox.Show("There was a problem reading your configuration file", "Error Saving File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            this.saveConfigurationFile(ident);
        }
        /// <summary>
        /// Maps configuration result codes to dialogs; each code matches at most one branch, and
        /// codes not listed show nothing. Only a read success offers to save, and only a Yes answer
        /// calls saveConfigurationFile.
        /// </summary>
        private void vcComplete(RETURN_CODE resultCode, string ident)
        {


            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_VERIFY_SUCCESS)
            {
                MessageBox.Show("Verification process completed successfully. No differences found.", "Verify Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_SUCCESS_WITH_WARNING)
            {
                MessageBox.Show("Verification process completed with warnings. Please evaluate the log.", "Verify with Errors", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_VERIFY_FAILED)
            {
                MessageBox.Show("Verification process FAILED. Please evaluate the log.", "Verify Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_WRITE_SUCCESS)
            {
                MessageBox.Show("Write process completed successfully.", "Write Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_WRITE_SUCCESS_WITH_WARNING)
            {
                MessageBox.Show("Write process completed with warnings. Please evaluate the log.", "Write with Errors", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_WRITE_FAILED)
            {
                MessageBox.Show("Write process FAILED. Please evaluate the log.", "Write Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_READ_SUCCESS)
            {

                if (MessageBox.Show("Read process completed successfully. Save file to disk?", "Read Success", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    this.saveConfigurationFile(ident);
                }
            }
            if (resultCode == RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_READ_FAILED)
            {
                MessageBox.Show("Read process FAILED. Please evaluate the log.", "Read Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Uses the cbIdent field rather than getIdentValue. "BYPASS" returns without any response;
        /// empty input is answered with bypass mode and no data. Otherwise the hex text is
        /// converted to bytes and sent as the PIN blob with the mode stored in emvc.pin_pinMode.
        /// </summary>
        private void callbackEMV()
        {
            string ident = cbIdent;


            string pinBlobHex = InputBox("Please enter PIN Blob as Hex Data", "Data", "", -1, -1, 10, "_callbackEMV", 1, 1);
            if (pinBlobHex.Equals("BYPASS"))
            {
                return;
            }
            if (pinBlobHex.Length == 0)
            {
                tbOutputAppendText("No data specified.  " + "\r\n", ident);
                IDT_Device.SharedController.emv_callbackResponsePIN(EMV_PIN_MODE.EMV_PIN_MODE_BYPASS, null, null, ident);
                return;
            }
            IDT_Device.SharedController.emv_callbackResponsePIN(emvc.pin_pinMode, null, Common.getByteArray(pinBlobHex), ident);
        }

        /// <summary>
        /// Starts a configuration read into memory using the memo, rules and cmds fields; the
        /// message reports only whether the read was started.
        /// </summary>
        public void executeRead(string ident)
        {
            RETURN_CODE retCode = IDT_Device.SharedController.device_readConfigurationToMemory(memo, rules, cmds, ident, false);
            if (retCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Start Read Success: " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Start Read Failed: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", ident, this.color_error);
            }

        }

        private void closeClient()
        {

        }
        #region Class Properties

        #region Nested Types

        /// <summary>
        /// Groups a socket, a fixed 256-byte buffer created with the object, and a StringBuilder.
        /// </summary>
        public class StateObject
        {

            public Socket workSocket = null;

            public const int BufferSize = 256;

            public byte[] buffer = new byte[BufferSize];

            public StringBuilder sb = new StringBuilder();
        }
        #endregion



        #endregion


        #region Delegates
        private delegate void DisplayMSRPrompt();
        /// <summary>
        /// Signature for text-output callbacks; the nullable colour lets a caller omit a colour.
        /// </summary>
        private delegate void SetTextCallback(string text, string ident, System.Drawing.Color? c);
        private delegate void SetTextCallbackWithTextAlign(string text, string ident, bool withAlign = false);
        private delegate void SetTitleTextCallback(string text);
        private delegate void ShowPINPad(Boolean showPINButton);
        #endregion

        #region Private Variables
        private static bool _loopMSR = false;
        private static Boolean inInit = false;
        private static Boolean formIsClosing = false;

        #endregion

        #region Public Variables

        /// <summary>
        /// Static, so every SDKDemo instance shares one device dictionary keyed by string.
        /// </summary>
        public static Dictionary<string, IDT_Device.connectionInfo> connectedDevices = new Dictionary<string, IDT_Device.connectionInfo>();
        private static Object tabLock = new Object();

        #endregion

        #region FW Variables

        #endregion


        #region FW Functions

        /// <summary>
        /// These static maps are keyed by string; fwTiming holds, per key, a further map from an
        /// int to a TimeSpan.
        /// </summary>
        private static Dictionary<string, int> fwLoopTotalCounter = new Dictionary<string, int>();
        private static Dictionary<string, int> fwLoopCurrentCounter = new Dictionary<string, int>();
        private static Dictionary<string, Dictionary<int, TimeSpan>> fwTiming = new Dictionary<string, Dictionary<int, TimeSpan>>();

        private static Dictionary<string, byte[]> fwFileDict = new Dictionary<string, byte[]>();
        private static Dictionary<string, DateTime> fwStartTime = new Dictionary<string, DateTime>();
        private delegate void config2(string text, string ident);
        private delegate void refreshAllDevices(string ident);

        #endregion

        #region TCPIP Functions
        // ManualResetEvent instances signal completion.  
        private static ManualResetEvent connectDone =
            new ManualResetEvent(false);
        /// <summary>
        /// Each event is created unsignalled, so a wait on it blocks until something calls Set.
        /// </summary>
        private static ManualResetEvent sendDone =
            new ManualResetEvent(false);
        private static ManualResetEvent receiveDone =
            new ManualResetEvent(false);

        // The response from the remote device.  
        private static String response = String.Empty;

        /// <summary>
        /// Defaults to "en" and is shared by all instances because it is static.
        /// </summary>
        private static string _sLanguage = "en";
        private static string theCurrentIP = "";
        #endregion





    }
}
