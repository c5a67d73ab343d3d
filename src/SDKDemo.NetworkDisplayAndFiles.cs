/*
 * Device-configuration actions for the demo class, each following one pattern. A handler reads
 * input from InputBox, returns quietly if the reply is "BYPASS", checks the reply and makes one
 * call on IDT_Device.SharedController. It then writes success or failure to the output pane
 * through tbOutputAppendText. On failure it prints the RETURN_CODE as hex with its error string,
 * then calls checkLastExtendedErrorCode. Display handlers turn custom display mode off and then on
 * before drawing, and off again followed by lcd_resetInitialState after setting a background;
 * inInit, fileCounter, fileDownloads, directory, isSDCard and currentFWFile are class fields these
 * handlers set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IDTechSDK;

namespace USDKDemo
{
    internal partial class SDKDemo
    {
        #region INTERNAL
        /// <summary>
        /// Sends a calibration request whose single byte argument is the delta typed by the user.
        /// </summary>
        private void ctlsDelay(object sender, System.EventArgs e)
        {
            // Prompt for number of delta steps
            string ident = getIdentValue();
            // Every handler takes ident once from getIdentValue and passes it to the SDK call and
            // to each output line, so all messages from one action share the same identifier.
            string deltaSteps = InputBox("Please input Delta Value (empty value to cancel).", "Delta Value", "2", -1, -1, true, "Calibration", 1, 1);
            // InputBox returns "BYPASS" when the dialog is cancelled or skipped; every prompt in
            // this class checks for that value first and returns without writing output.
            if( deltaSteps == "BYPASS" )
                return;

            // Only one-character replies get through, so "2" is accepted and "12" is rejected as
            // if nothing had been entered.
            if (deltaSteps.Length == 0 || deltaSteps.Length > 1)
            {
                tbOutputAppendText("No delta value specified.  \r\n", ident);
                return;
            }
            // For a single digit, "2" becomes byte 2, which is what device_calibrateParameters
            // receives.
            byte data = Convert.ToByte(deltaSteps);

            RETURN_CODE ret_code = IDT_Device.SharedController.device_calibrateParameters(data, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Calibrate Success  \r\n", ident);
            }
            else
            {
                // The return code is cast to ushort and formatted as uppercase hex without leading
                // zeros, so a code whose value is 255 prints as "0xFF", followed by the text from
                // errorCode.getErrorString.
                tbOutputAppendText("Calibrate Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                // Called only after a failure, so the extended error is queried right after the
                // command that failed.
                checkLastExtendedErrorCode(ident);
            }
        }

        /*****  Network Settings  *****/
        private void setMacAddress()
        {
            // mac address
            string ident = getIdentValue();
            // The prompt asks for a 6-byte address, which is 12 characters at two per byte, e.g.
            // "001122334455".
            string macAddress = InputBox("Please enter valid 6-byted Mac Address.", "Mac Address", "000000000000", -1, -1, true, "Set Mac Address", 1, 1);
            if( macAddress == "BYPASS" )
                return;

            // Only the length is checked here, so any 12-character string reaches
            // Common.getByteArray.
            if (macAddress.Length != 12)
            {
                tbOutputAppendText("Invalid Address Specified.  \r\n", ident);
                return;
            }

            RETURN_CODE ret_code = IDT_Device.SharedController.config_setEthernetMACAddress(Common.getByteArray(macAddress), ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The device keeps using its current address until it restarts, which the success
                // message tells the user.
                tbOutputAppendText("Set Mac Address Success.  Will be valid on next reboot  \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Mac Address Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// parameter picks which radio's address is read: 0 for Ethernet, 1 for Wi-Fi, 2 for
        /// Bluetooth LE.
        /// </summary>
        private void getMacAddress(byte parameter)
        {
            string ident = getIdentValue();
            byte[] macAddress = null;
            // ret_code starts as success and is overwritten only by the branch whose parameter
            // matches.
            RETURN_CODE ret_code = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            if (parameter == 0)
                ret_code = IDT_Device.SharedController.config_getEthernetMACAddress(ref macAddress, ident);
            if (parameter == 1)
                ret_code = IDT_Device.SharedController.config_getWiFiMACAddress(ref macAddress, ident);
            if (parameter == 2)
                ret_code = IDT_Device.SharedController.config_getBLEMACAddress(ref macAddress, ident);


            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The bytes filled in through the ref argument are printed as one hex string.
                tbOutputAppendText("Mac Address = " + Common.getHexStringFromBytes(macAddress) + " \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Mac Address Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends the network fields typed into the form to the device in a single call.
        /// </summary>
        private void setNetwork()
        {
            // network
            string ident = getIdentValue();
            bool staticIP = false;
            // Item 1 of the btnStatic selector means a static address; any other item is sent as
            // false, i.e. DHCP.
            staticIP = (Controls.btnStatic.SelectedItem == 1);

            // The address, subnet, gateway and DNS text boxes are passed on as strings, with no
            // format check in this method.
            RETURN_CODE ret_code = IDT_Device.SharedController.config_setNetworkConfiguration(staticIP, Controls.tbNetworkAddress.Text.ToString(), Controls.tbNetworkSubnet.Text.ToString(), Controls.tbNetworkGateway.Text.ToString(), Controls.tbNetworkDNS.Text.ToString(), ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Like the MAC address, the new settings take effect only after the device
                // restarts.
                tbOutputAppendText("Set Network Success.  Will be valid on next reboot  \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Network Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the network settings back and prints each one on its own line.
        /// </summary>
        private void getNetwork()
        {
            string ident = getIdentValue();
            bool staticIP = false;
            string ipAddress = null;
            string subnet = null;
            string gateway = null;
            string dns = null;

            // All five values come back through ref parameters and are read only when the call
            // succeeds.
            RETURN_CODE ret_code = IDT_Device.SharedController.config_getNetworkConfiguration(ref staticIP, ref ipAddress, ref subnet, ref gateway, ref dns, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The flag picks the mode line: static addressing when true, DHCP when false.
                if (staticIP)
                    tbOutputAppendText("Static Address \r\n", ident);
                else
                    tbOutputAppendText("DHCP \r\n", ident);

                tbOutputAppendText("IP Address = " + ipAddress + "\r\n", ident);
                tbOutputAppendText("Subnet = " + subnet + "\r\n", ident);
                tbOutputAppendText("Gateway = " + gateway + "\r\n", ident);
                tbOutputAppendText("DNS = " + dns + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Network Address Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /***** End Network Settings Test *****/

        /***** Display Settings  *****/
        private void displayImage(object sender, System.EventArgs e)
        {
            // need image name to display
            string ident = getIdentValue();
            // Asks for the name of an image to show; an empty reply cancels with a message.
            string imageName = InputBox("What image would you like to display (empty value to cancel)?", "Image To Display", "", -1, -1, true, "Display Image", 1, 1);
            if( imageName == "BYPASS" )
                return;

            if (imageName.Length == 0)
            {
                tbOutputAppendText("No image specified.  \r\n", ident);
                return;
            }

            // Custom display mode is turned off and then on again before drawing. Both return
            // codes are overwritten, so only the result of lcd_setDisplayImage is reported.
            RETURN_CODE ret_code = IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            ret_code = IDT_Device.SharedController.lcd_customDisplayMode(true, ident);

            // Draws the named image at position 0,0, with the remaining arguments passed as the
            // fixed values shown.
            ret_code = IDT_Device.SharedController.lcd_setDisplayImage(imageName, 0, 0, 2, false, true, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Display Image Success  \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Display Image Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets the default background image and then either starts a calibration or reports the
        /// background result, depending on inInit.
        /// </summary>
        private void finishBackground()
        {
            string ident = getIdentValue();
            RETURN_CODE ret_code = IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            ret_code = IDT_Device.SharedController.lcd_customDisplayMode(true, ident);

            // Fixed path for the default background image, relative to the device's image storage.
            string backgroundName = @"DefaultBackground/default.png";
            // ret_code keeps this call's result, because the two calls below discard theirs.
            ret_code = IDT_Device.SharedController.lcd_setBackgroundImage(backgroundName, true, ident);

            // Leaving custom display mode and resetting the initial state returns the screen to
            // its normal flow after the background has been written.
            IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            IDT_Device.SharedController.lcd_resetInitialState(ident);


            // When inInit is set, this call ends an initialization sequence. A calibration of type
            // 0x02 follows, and the background result is not printed.
            if (inInit == true)
            {
                // The message tells the user to follow the prompts on the terminal screen during
                // calibration.
                tbOutputAppendText("Execute Calibration: PLEASE SEE VP8800 SCREEN  \r\n", ident);
                byte Type = 0x02;
                IDT_Device.SharedController.device_calibrateParameters(Type, ident);
                // inInit is cleared in both branches, so a later call reports the background
                // result instead of calibrating again.
                inInit = false;
            }
            else
            {
                inInit = false;

                if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Background Image Success  \r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Background Image Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Only prints a "not supported" notice and sends nothing to the device.
        /// </summary>
        private void setDefaultSlideShow(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            // This notice has no trailing line break, so the next output line continues on the
            // same line.
            tbOutputAppendText("Command not supported on terminal version of uDemo", ident);
        }

        /// <summary>
        /// Like setDefaultSlideShow, only prints the "not supported" notice.
        /// </summary>
        private void setDefaultBackground(object sender, System.EventArgs e)
        {
            // background
            string ident = getIdentValue();
            tbOutputAppendText("Command not supported on terminal version of uDemo", ident);
        }

        /// <summary>
        /// Same sequence as finishBackground, but with an image name entered by the user and always
        /// reporting the result.
        /// </summary>
        private void setBackground(object sender, System.EventArgs e)
        {
            // need image name to display
            string ident = getIdentValue();
            string imageName = InputBox("What image would you like to display as background (empty value to cancel)?", "Background To Display", "", -1, -1, true, "Set Background", 1, 1);
            if( imageName == "BYPASS" )
                return;

            if (imageName.Length == 0)
            {
                tbOutputAppendText("No image specified.  \r\n", ident);
                return;
            }

            // Off-then-on toggle of custom display mode before the background is changed; both
            // return codes are overwritten.
            RETURN_CODE ret_code = IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            ret_code = IDT_Device.SharedController.lcd_customDisplayMode(true, ident);

            ret_code = IDT_Device.SharedController.lcd_setBackgroundImage(imageName, true, ident);

            // Leaves custom mode and resets the screen state whether or not setting the background
            // succeeded.
            IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            IDT_Device.SharedController.lcd_resetInitialState(ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Background Image Success  \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Background Image Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Clears the background by passing a null image name with false as the second argument.
        /// </summary>
        private void removeBackground(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE ret_code = IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            ret_code = IDT_Device.SharedController.lcd_customDisplayMode(true, ident);

            // This is the result that gets reported; the mode toggles around it discard theirs.
            ret_code = IDT_Device.SharedController.lcd_setBackgroundImage(null, false, ident);

            IDT_Device.SharedController.lcd_customDisplayMode(false, ident);
            IDT_Device.SharedController.lcd_resetInitialState(ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Background Image Remove Success  \r\n", ident);

                // After a successful removal the display is cleared with argument 1; its return
                // code is ignored.
                IDT_Device.SharedController.lcd_clearDisplay(1, ident);
            }
            else
            {
                tbOutputAppendText("Background Image Remove Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Asks for two colours as six-character RGB strings, foreground first and then background,
        /// and sends both in one call.
        /// </summary>
        private void setColor(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            // Default reply "FFFFFF" is white for the foreground, following the RGB examples in
            // the prompt.
            string colorStr = InputBox("Foreground RGB. 000000 = black, FF0000 = red, 00FF00 = green, 0000FF = blue, FFFFFF = white",
                "Foreground Color", "FFFFFF", -1, -1, true, "Set Colors", 1, 2);

            if( colorStr == "BYPASS" )
                return;

            // A reply that is null or not exactly six characters ends the action without any
            // message, e.g. "FFF" is dropped.
            if (colorStr == null || colorStr.Length != 6)
            {
                return;
            }

            // Default "000000" is black for the background.
            string bkgrdColorStr = InputBox("Background RGB. 000000 = black, FF0000 = red, 00FF00 = green, 0000FF = blue, FFFFFF = white",
                "Background Color", "000000", -1, -1, true, "Set Colors", 2, 2);

            if( bkgrdColorStr == "BYPASS" )
                return;

            // Same silent length rule for the background colour.
            if (bkgrdColorStr == null || bkgrdColorStr.Length != 6)
            {
                return;
            }

            // Each six-character string is turned into a byte array by Common.getByteArray, e.g.
            // "FF0000" for red.
            RETURN_CODE ret_code = IDT_Device.SharedController.lcd_setForeBackColor(Common.getByteArray(colorStr), Common.getByteArray(bkgrdColorStr), ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Color Success  \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Color Success Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /***** End Display Settings Test *****/
        private void setKeyTypeforEncryptKey()
        {
            // Sets the key type used for the ICC DUKPT key from a number typed by the user.
            string ident = getIdentValue();
            string keyType = InputBox("Set Key Type for ICC DUKPT Key", "Please enter ICC DUKPT key type", "0", -1, -1, true, "Set DUKPT Key Type", 1, 1);
            if( keyType == "BYPASS" )
                return;

            // Only an empty reply is caught here; the text then goes straight into Convert.ToByte.
            if (keyType.Length == 0)
            {
                tbOutputAppendText("No key type specified.  \r\n", ident);
                return;
            }
            // The reply is parsed as a decimal byte, so "0" is sent as key type 0.
            RETURN_CODE ret_code = IDT_Device.SharedController.icc_setKeyTypeForICCDUKPT(Convert.ToByte(keyType), ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Key Type for ICC DUKPT Key Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Key Type for ICC DUKPT Key failed" + "0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n"  , ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Asks in two steps for how many leading and trailing PAN digits are left in clear, then
        /// sends both together.
        /// </summary>
        private void setPanLength()
        {
            string ident = getIdentValue();
            string preLength = InputBox("Set Pre PAN Data Len", "Please enter Pre PAN length", "0", -1, -1, true, "Set Pre/Post PAN Data Len", 1, 2);
            if( preLength == "BYPASS" )
                return;
            // If the first reply is empty, the action stops before the second prompt.
            if (preLength.Length == 0)
            {
                tbOutputAppendText("No Pre PAN length specified.  \r\n", ident);
                return;
            }
            string postLength = InputBox("Set Post PAN Data Len", "Please enter Post PAN length", "0", -1, -1, true, "Set Pre/Post PAN Data Len", 2, 2);
            if( postLength == "BYPASS" )
                return;
            // Both values are required; an empty post length cancels the whole action and nothing
            // is sent.
            if (postLength.Length == 0)
            {
                tbOutputAppendText("No Post PAN length specified.  \r\n", ident);
                return;
            }
            // Both replies are parsed as decimal bytes, e.g. "6" and "4" are sent as 6 and 4.
            RETURN_CODE ret_code = IDT_Device.SharedController.icc_setClearPANID(Convert.ToByte(preLength), Convert.ToByte(postLength), ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Pre/Pro Pan Digits Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Pre/Pro Pan Digits Unsuccessful" + "0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Reads the clear PAN digit counts back and prints the pre and post values on separate
        /// lines.
        /// </summary>
        private void getPanLength()
        {
            string ident = getIdentValue();
            byte preLength = 0;
            byte postLength = 0;
            // Both counts start at 0 and are filled in through ref parameters; they are printed
            // only on success.
            RETURN_CODE ret_code = IDT_Device.SharedController.icc_getClearPANID(ref preLength, ref postLength, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Pre PAN Digits Response: " + preLength + "\r\n", ident);
                tbOutputAppendText("Get Post PAN Digits Response: " + postLength + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Pre/Post PAN Digits Fail Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Links a transaction message ID to a named screen, prompting for the ID first and then
        /// the screen name.
        /// </summary>
        private void LinkMessageID(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            byte msgID = 0;
            string input = InputBox("Message ID", "Please Enter Message ID", "", -1, -1, true, "Link MessageID to Screen", 1, 2);
            if( input == "BYPASS" )
                return;
            // A null reply ends the action before parsing.
            if (input == null)
                return;

            try
            {
                // byte.Parse accepts only 0 to 255, so "256", "-1" or "abc" go to the catch block
                // and the action stops with a message.
                msgID = byte.Parse(input);
            }
            catch
            {
                tbOutputAppendText("Invalid input for Message ID.  Valid values are 0 - 255", ident);
                return;
            }

            // The screen name defaults to "1" and is passed on without checking.
            string screenName = InputBox("Screen Name", "Please Enter Screen Name", "1", -1, -1, true, "Link MessageID to Screen", 2, 2);
            if( screenName == "BYPASS" )
                return;
            RETURN_CODE ret_code = IDT_Device.SharedController.lcd_linkUIWithTransactionMessageId(msgID, screenName, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Message ID Success\r\n", ident);
            }
            else
            {
                // Unlike the other handlers, this failure line includes no error code; details
                // come only from checkLastExtendedErrorCode.
                tbOutputAppendText("Set Message ID Failed \r\n", ident);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends the first selected file to the device under an optional directory, on flash or SD
        /// card. The selection is kept in class fields.
        /// </summary>
        private void TransferFile(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            // The transfer fields are cleared first, so a cancelled or empty selection leaves
            // fileDownloads null and nothing is sent.
            fileCounter = 0;
            fileDownloads = null;
            directory = null;

            string directoryStr = InputBox("Directory (leave blank if root)", "Please Enter Directory Name", "", -1, -1, true, "Transfer File", 1, 2);
            if( directoryStr == "BYPASS" )
                return;

            // Blank means the root. A name without a trailing slash gets one, so "images" becomes
            // "images/" and "images/" stays as it is.
            if (directoryStr == null)
                directoryStr = "";
            if (directoryStr.Length > 0 && !directoryStr.EndsWith("/"))
                directoryStr = directoryStr + "/";
            directory = directoryStr;

            string input = InputBox("Memory Location", "Please Enter 1 for Flash Memory, or 2 for SDCard", "1", -1, -1, true, "Transfer File", 2, 2);
            if( input == "BYPASS" )
                return;
            // Only the exact reply "2" selects the SD card; "1" or any other text means flash.
            isSDCard = input.Equals("2");

            // The file picker allows several files and any extension; every chosen path is copied
            // into fileDownloads.
            List<string> selectedFiles = Form.openFile("Select Files", "Select Files to Transfer", true, new List<string>() { ".*" });
            // With no files chosen, fileDownloads stays null and the transfer block below is
            // skipped.
            if (selectedFiles.Count > 0)
            {
                int index = 0;
                fileDownloads = new string[selectedFiles.Count];
                foreach (string fileName in selectedFiles)
                {
                    fileDownloads[index++] = fileName;
                }
            }

            if (fileDownloads != null)
            {
                // Only the first selected file is read and sent here, even when more were chosen.
                byte[] data = File.ReadAllBytes(fileDownloads[0]);
                // The name on the device is the directory prefix plus the local file name, e.g.
                // "images/" and "C:\pics\logo.png" give "images/logo.png".
                RETURN_CODE ret_code = IDT_Device.SharedController.device_transferFile($"{directoryStr}{Path.GetFileName(fileDownloads[0])}", data, isSDCard, ident);

                if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    // fileCounter goes up only after a successful send, so it counts files the
                    // device accepted.
                    fileCounter++;
                    tbOutputAppendText("Sending " + Path.GetFileName(fileDownloads[0]) + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("File Transfer Failed " + Path.GetFileName(fileDownloads[0]) + " Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }

                // currentFWFile is set to the first file's name whether or not the transfer
                // succeeded.
                currentFWFile = Path.GetFileName(fileDownloads[0]);
            }
        }

        /// <summary>
        /// Downloads the first selected file as an application under a name entered by the user.
        /// </summary>
        private void TransferFileRRC(object sender, System.EventArgs e)
        {
            // need name of application, to enter.
            string ident = getIdentValue();
            // Resets the same transfer fields as TransferFile; directory stays null because no
            // path prefix is used here.
            fileCounter = 0;
            fileDownloads = null;
            directory = null;

            string appName = InputBox("Please Enter Name of Application", "Application Name", "", -1, -1, true, "TransferFileRRC", 1, 2);
            if( appName == "BYPASS" )
                return;
            // A null or empty application name ends the action without a message.
            if (string.IsNullOrEmpty(appName))
            {
                return;
            }

            List<string> selectedFiles = Form.openFile("Select Files", "Select Files to Transfer", true, new List<string>() { ".*" });
            // Selected paths are copied into fileDownloads in picker order; only element 0 is used
            // below.
            if (selectedFiles.Count > 0)
            {
                int index = 0;
                fileDownloads = new string[selectedFiles.Count];
                foreach (string fileName in selectedFiles)
                {
                    fileDownloads[index++] = fileName;
                }
            }

            if (fileDownloads != null)
            {
                byte[] data = File.ReadAllBytes(fileDownloads[0]);
                // The file's bytes are sent with the application name instead of a device path.
                RETURN_CODE ret_code = IDT_Device.SharedController.device_rrcDownloadApp(appName, data, ident);

                if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    // Counts the accepted file, as in TransferFile.
                    fileCounter++;
                    tbOutputAppendText("Sending " + Path.GetFileName(fileDownloads[0]) + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("File Transfer Failed " + Path.GetFileName(fileDownloads[0]) + " Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }

                // Records the first file's name regardless of the outcome.
                currentFWFile = Path.GetFileName(fileDownloads[0]);
            }
        }

        /// <summary>
        /// Sends the command to disable the blue LED sequence and reports the result.
        /// </summary>
        private void disBlueLED()
        {
            string ident = getIdentValue();
            RETURN_CODE ret_code = IDT_Device.SharedController.device_disBlueLED(ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Disable Blue LED Sequence Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Disable Blue LED Sequence Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Enables a blue LED sequence given as a string that Common.getByteArray turns into bytes.
        /// </summary>
        private void enaBlueLED()
        {
            string ident = getIdentValue();
            string input = InputBox("Please input Blue LED sequence", "000000000150", "", -1, -1, true, "Enable Blue LED Sequence", 1, 1);
            if( input == "BYPASS" )
                return;

            // Accepts 6 to 42 characters, e.g. the 12-character "000000000150" shown in the
            // prompt; shorter or longer input is rejected with a message.
            if (input.Length < 6 || input.Length > 42)
            {
                tbOutputAppendText("Input Is Not valid(Input length should be between 4 to 25 bytes length).  \r\n", ident);
                return;
            }

            // The checked string is converted to the byte sequence sent with the enable command.
            byte[] seq = Common.getByteArray(input);
            RETURN_CODE ret_code = IDT_Device.SharedController.device_enaBlueLED(seq, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Enable Blue LED Sequence Success  \r\n", ident);
            }
            else
            {
                tbOutputAppendText("Enable Blue LED Sequence Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Turns the yellow LED on and reports the result.
        /// </summary>
        private void onYellowLED()
        {
            string ident = getIdentValue();
            RETURN_CODE ret_code = IDT_Device.SharedController.device_onYellowLED(ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Turn On Yellow LED Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Turn On Yellow LED Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Turns the yellow LED off and reports the result.
        /// </summary>
        private void offYellowLED()
        {
            string ident = getIdentValue();
            RETURN_CODE ret_code = IDT_Device.SharedController.device_offYellowLED(ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Turn Off Yellow LED Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Turn Off Yellow LED Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Sends the buzzer on/off command, which takes no arguments, and reports the result.
        /// </summary>
        private void buzzerOnOff()
        {
            string ident = getIdentValue();
            RETURN_CODE ret_code = IDT_Device.SharedController.device_buzzerOnOff(ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Buzzer On/Off Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Buzzer On/Off Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Reads the light sensor and prints the value as a decimal number.
        /// </summary>
        private void getLightSensorVal()
        {
            string ident = getIdentValue();
            ushort val = 0;
            // val starts at 0 and is printed only when the call succeeds.
            RETURN_CODE ret_code = IDT_Device.SharedController.device_getLightSensorVal(ref val, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Light Sensor Value: " + val + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Light Sensor Value Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets the daily self-check time from an hour and a minute entered in two prompts.
        /// </summary>
        private void setSelfCheckTime()
        {
            string ident = getIdentValue();
            string input = InputBox("Please set a specific hours for 24hrs self-check", "hours", "23", -1, -1, true, "Set Self-Check Time", 1, 2);
            if( input == "BYPASS" )
                return;

            // An empty hour reply ends the action before the minute prompt is shown.
            if (input.Length == 0)
                return;

            string minuteInput = InputBox("Please set a specific minutes for 24hrs self-check", "minutes", "59", -1, -1, true, "Set Self-Check Time", 2, 2);
            if( minuteInput == "BYPASS" )
                return;

            if (minuteInput.Length == 0)
                return;

            byte hour = 0;
            byte min = 0;
            // Parsing waits until both replies are in. A reply that is not a number from 0 to 255
            // makes Convert.ToByte throw, and the action ends silently.
            try
            {
                hour = Convert.ToByte(input);
            }
            catch
            {
                return;
            }
            try
            {
                min = Convert.ToByte(minuteInput);
            }
            catch
            {
                return;
            }
            // The defaults "23" and "59" give hour 23 and minute 59; no further range check is
            // made here.
            RETURN_CODE ret_code = IDT_Device.SharedController.device_setSelfCheckTime(hour, min, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Self-Check Time Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Self-Check Time Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the self-check time back and prints the hour and minute on separate lines.
        /// </summary>
        private void getSelfCheckTime()
        {
            string ident = getIdentValue();
            byte hour = 0;
            byte min = 0;

            // Both values are filled in through ref parameters and printed only when the call
            // succeeds.
            RETURN_CODE ret_code = IDT_Device.SharedController.device_getSelfCheckTime(ref hour, ref min, ident);

            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Hour = " + hour + "\r\n", ident);
                tbOutputAppendText("Minute = " + min + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Self Check Time Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the device clock and prints it.
        /// </summary>
        private void getDeviceTime()
        {
            string ident = getIdentValue();
            // dt starts as the local time and is replaced through the ref parameter; it is printed
            // only on success.
            DateTime dt = DateTime.Now;
            RETURN_CODE ret_code = IDT_Device.SharedController.device_getDeviceTime(ref dt, ident);
            if (ret_code == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The DateTime is converted with its default string form, which follows the
                // current culture.
                tbOutputAppendText("Time = " + dt + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Time Failed Error Code: 0x" + string.Format("{0:X}", (ushort)ret_code) + ": " + errorCode.getErrorString(ret_code) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        #endregion INTERNAL
    }
}
