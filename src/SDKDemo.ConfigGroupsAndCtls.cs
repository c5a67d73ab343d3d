/*
 * Handles the demo's menu and button actions that drive an IDTech reader through
 * IDT_Device.SharedController: EMV exception and CRL lists, ping and raw NEO passthrough commands,
 * contactless configuration groups, beeps, transactions, MSR track selection, QuickChip HID mode
 * and burst mode. Each handler first takes the selected device identifier from getIdentValue and
 * passes it to most SDK calls, so every action goes to that one device. Results go to
 * tbOutputAppendText; a failed SDK return code is printed in hex with its text from
 * errorCode.getErrorString, usually followed by checkLastExtendedErrorCode for the same
 * identifier. Input comes from Controls text fields or from modal InputBox prompts, and the shared
 * pinMode flag and connectedDevices dictionary are the only class state written here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Terminal.Gui;
using IDTechSDK;

namespace USDKDemo
{
    internal partial class SDKDemo
    {
        /// <summary>
        /// Reads the hex text in tbCRLList and stores it on the device as the EMV exception list.
        /// btnSaveCRL_Click reads the same box, so whatever is typed there goes to whichever save
        /// button is pressed.
        /// </summary>
        private void btnSaveExc_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            // Common.getByteArray converts the box text to the byte array sent. Nothing here
            // checks that the text is non-empty or well formed.
            byte[] excData = Common.getByteArray(Controls.tbCRLList.Text.ToString());

            RETURN_CODE rt = IDT_Device.SharedController.emv_setException(excData, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Save Exception Successful:  " + "\r\n", guidInfo);
            }
            else
            {
                // The return code is cast to ushort and formatted with {0:X}, which gives
                // uppercase hex without zero padding: a code of 0x0A prints as "0xA". This pattern
                // repeats in every failure branch below.
                tbOutputAppendText("Save Exception failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Follows the same steps as btnSaveExc_Click, but the bytes go through emv_setCRL and are
        /// stored as the certificate revocation list.
        /// </summary>
        private void btnSaveCRL_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            byte[] excData = Common.getByteArray(Controls.tbCRLList.Text.ToString());

            RETURN_CODE rt = IDT_Device.SharedController.emv_setCRL(excData, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Save CRL Successful:  " + "\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Save CRL failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Clears the exception list. The identifier is the only argument, so there is no input to
        /// check.
        /// </summary>
        private void btnRemoveAllExp_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.emv_removeAllExceptions(guidInfo);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Remove all Exceptions Successful:  " + "\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Remove all Exceptions failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// CRL counterpart of btnRemoveAllExp_Click. It clears the whole revocation list in one
        /// call.
        /// </summary>
        private void btnRemoveAllCRL_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.emv_removeAllCRL(guidInfo);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Remove all CRL Successful:  " + "\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Remove all CRL failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        private void isConnected(object sender, EventArgs e)
        {
        }

        private void btnPingDevice_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            // Ping returns only a status code. No response data is read or shown.
            RETURN_CODE rt = IDT_Device.SharedController.device_pingDevice(guidInfo);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Ping Device successful\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Ping Device failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        private void btnInterfaceControl_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            // The tbInterfaceControl text is converted and passed straight to
            // device_controlUserInterface with no length or format check.
            RETURN_CODE rt = IDT_Device.SharedController.device_controlUserInterface(Common.getByteArray(Controls.tbInterfaceControl.Text.ToString()), guidInfo);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Interface Control successful\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Interface Control Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Sends a fixed command and subcommand pair through the P2 passthrough with no payload. It
        /// reuses the timeout box and the no-response checkbox of the NEO passthrough panel, so
        /// those settings apply here too.
        /// </summary>
        private void continueBooting()
        {
            String guidInfo = getIdentValue();
            byte[] result = null;
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // tbTimeoutNeo must hold a decimal integer. Convert.ToInt32 throws on any other text,
            // and this method has no try/catch around the call.
            rt = IDT_Device.SharedController.device_sendVivoCommandP2_ext(0x77, 0x06, null, ref result, Convert.ToInt32(Controls.tbTimeoutNeo.Text.ToString()), Controls.cbNoResponseNeo.Checked, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // result stays null when the SDK hands back no payload. Only a non-null payload is
                // printed, as hex.
                if (result == null)
                {
                    tbOutputAppendText("Continue Boot Command successful\r\n", guidInfo);
                }
                else
                {
                    tbOutputAppendText("Continue Boot Command successful:" + Common.getHexStringFromBytes(result) + "\r\n", guidInfo);
                }
            }
            else
            {
                tbOutputAppendText("Continue Boot Command Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Sends a user-built NEO passthrough command. The command and subcommand bytes come from
        /// text boxes, the payload from either the hex or the ASCII box, and the radio group picks
        /// the frame type.
        /// </summary>
        private void btnSendNeoCommand_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            byte[] result = null;
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Both boxes must hold exactly two characters. For example, "2C" passes, while "2" or
            // "2C0" are rejected before any conversion. Only element [0] of each converted array
            // is sent.
            if (Controls.tbp2cmd.Text.ToString().Length != 2 || Controls.tbp2sub.Text.ToString().Length != 2)
            {
                tbOutputAppendText("Invalid Parameters\r\n", guidInfo);
                return;
            }
            // The hex data box is the default payload. A non-empty ASCII box replaces it entirely,
            // so the two boxes are never combined.
            byte[] data = Common.getByteArray(Controls.tbp2data.Text.ToString());
            if (Controls.tbp2Ascii.Text.ToString().Length > 0)
            {
                data = Encoding.ASCII.GetBytes(Controls.tbp2Ascii.Text.ToString());
            }
            // The NeoRG index picks the frame: 0 gives P2, 1 gives P3 and 2 gives P4. For any
            // other index, no call is made, rt keeps its initial success value, and the success
            // branch runs with result still null.
            bool P2 = (Controls.NeoRG.SelectedItem == 0);
            bool P3 = (Controls.NeoRG.SelectedItem == 1);
            bool P4 = (Controls.NeoRG.SelectedItem == 2);
            if (P2)
            {
                // Every call converts the command and subcommand text again and takes the first
                // byte. The timeout box is parsed with Convert.ToInt32 outside any try/catch.
                rt = IDT_Device.SharedController.device_sendVivoCommandP2_ext(Common.getByteArray(Controls.tbp2cmd.Text.ToString())[0], Common.getByteArray(Controls.tbp2sub.Text.ToString())[0], data, ref result, Convert.ToInt32(Controls.tbTimeoutNeo.Text.ToString()), Controls.cbNoResponseNeo.Checked, guidInfo);
            }
            else if (P3)
            {
                rt = IDT_Device.SharedController.device_sendVivoCommandP3_ext(Common.getByteArray(Controls.tbp2cmd.Text.ToString())[0], Common.getByteArray(Controls.tbp2sub.Text.ToString())[0], data, ref result, Convert.ToInt32(Controls.tbTimeoutNeo.Text.ToString()), Controls.cbNoResponseNeo.Checked, guidInfo);
            }
            else if (P4)
            {
                rt = IDT_Device.SharedController.device_sendVivoCommandP4_ext(Common.getByteArray(Controls.tbp2cmd.Text.ToString())[0], Common.getByteArray(Controls.tbp2sub.Text.ToString())[0], data, ref result, Convert.ToInt32(Controls.tbTimeoutNeo.Text.ToString()), Controls.cbNoResponseNeo.Checked, guidInfo);
            }
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (result == null)
                {
                    tbOutputAppendText("Send P2 Command successful\r\n" + Common.EncodeBytesToString(result), guidInfo);
                }
                else
                {
                    // A non-null payload is shown twice: as a hex string and as text from
                    // Common.EncodeBytesToString.
                    tbOutputAppendText("Send P2 Command successful:" + Common.getHexStringFromBytes(result) + "\r\nASCII: " + Common.EncodeBytesToString(result) + "\r\n", guidInfo);
                }
            }
            else
            {
                tbOutputAppendText("Send P2 Command Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Lists every contactless configuration group stored on the device. It prints each group's
        /// number, its raw bytes and its decoded TLV values.
        /// </summary>
        private void btnGetAllConfigGroups_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            byte[][] Configs = null;
            RETURN_CODE rt = IDT_Device.SharedController.ctls_getAllConfigurationGroups(out Configs, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get All Configs Group Successful  \r\n", guidInfo);
                // Success can still come with a null or empty array. In that case only the header
                // line is printed.
                if (Configs != null && Configs.Count() > 0)
                {                    
                    foreach (var Config in Configs)
                    {
                        // Each group is parsed as unencrypted TLV into a dictionary keyed by tag
                        // hex string. The group number is then looked up in that dictionary.
                        Dictionary<string, string> dict = Common.processTLVUnencrypted(Config, false);
                        // The group number defaults to 0 when neither tag is present. DFEE2D is
                        // read first and FFE4 second, so FFE4 wins when a group carries both.
                        int group = 0;
                        if (dict.ContainsKey("DFEE2D"))
                        {
                            // Tag values are hex strings, so base 16 is used: a value "0A" gives
                            // group 10, and "0100" gives 256.
                            group = Convert.ToInt32(dict["DFEE2D"], 16);
                        }
                        if (dict.ContainsKey("FFE4"))
                        {
                            group = Convert.ToInt32(dict["FFE4"], 16);
                        }
                        tbOutputAppendText(" Config Group , Group number : " + group.ToString() + "\r\n" + "===================\r\n\r\n", guidInfo);
                        tbOutputAppendText(Common.getHexStringFromBytes(Config) + " " + "\r\n", guidInfo);
                        tbOutputAppendText(" --------------\r\n", guidInfo);
                        // The same bytes go to tlvToValues, so the raw hex and the decoded form
                        // appear one after the other in the output.
                        tbOutputAppendText(tlvToValues(Config), guidInfo);
                        tbOutputAppendText(" ===================\r\n\r\n", guidInfo);
                    }                    
                }
            }
            else
            {
                tbOutputAppendText("Get All Config Groups failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }
        /// <summary>
        /// Removes every group by first listing them with ctls_getAllConfigurationGroups and then
        /// calling ctls_removeConfigurationGroup once per group number found.
        /// </summary>
        private void btnRemoveAllConfigGroups_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            byte[][] Configs = null;
            RETURN_CODE rt = IDT_Device.SharedController.ctls_getAllConfigurationGroups(out Configs, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Removing All Configuration Groups...  \r\n", guidInfo);
                if (Configs != null && Configs.Count() > 0) {
                    foreach (var Config in Configs)
                    {
                        Dictionary<string, string> dict = Common.processTLVUnencrypted(Config, false);
                        // The tag order is the reverse of btnGetAllConfigGroups_Click. Here DFEE2D
                        // is read last and wins when both tags are present.
                        int group = 0;
                        if (dict.ContainsKey("FFE4"))
                        {
                            group = Convert.ToInt32(dict["FFE4"], 16);
                        }
                        if (dict.ContainsKey("DFEE2D"))
                        {
                            group = Convert.ToInt32(dict["DFEE2D"], 16);
                        }
                        // A group number of 0 is skipped, whether no tag was found or the tag held
                        // 0. Group 0 is therefore never removed by this loop.
                        if (group != 0)
                        {
                            tbOutputAppendText("Removing Configuration Groups " + group.ToString() + "...", guidInfo);
                            // Each removal is independent. A failure is printed with its code and
                            // checkLastExtendedErrorCode is called, then the loop goes on to the
                            // next group.
                            RETURN_CODE rt1 = IDT_Device.SharedController.ctls_removeConfigurationGroup(group, guidInfo);
                            if (rt1 == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                            {
                                tbOutputAppendText("DONE\r\n\r\n", guidInfo);
                                tbOutputAppendText("Remove Configuration Groups Successful: " + group.ToString(), guidInfo);
                            }
                            else
                            {
                                tbOutputAppendText("FAILED\r\n", guidInfo);
                                tbOutputAppendText("Error Code: 0x" + String.Format("{0:X}", (ushort)rt1) + ": " + errorCode.getErrorString(rt1) + "\r\n\r\n", guidInfo);
                                checkLastExtendedErrorCode(guidInfo);
                            }
                        }
                    }
                }
            }
            else
            {
                // This branch is reached only when the initial listing fails. In that case nothing
                // has been removed.
                tbOutputAppendText("Removing Configuration Group failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Prompts for one group number and removes that group.
        /// </summary>
        private void btnRemoveConfigGroups_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            // The prompt is pre-filled with "1". A reply of "BYPASS" or an empty reply ends the
            // handler without any output.
            String input = InputBox("Please enter configuration group to remove", "Group", "1", -1, -1, true, "Remove Config Group ", true, true);
            if (input.Equals("BYPASS"))
            {
                return;
            }
            if (input.Length == 0)
            {
                return;
            }
            int grp = 0;
            try
            {
                // Unlike the tag values above, the typed number is parsed as decimal. "10" removes
                // group 10, while "0A" throws and prints "Invalid Config Group". Negative numbers
                // are not rejected here.
                grp = Convert.ToInt32(input);
            }
            catch
            {
                tbOutputAppendText("Invalid Config Group \r\n", guidInfo);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.ctls_removeConfigurationGroup(grp, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Remove Config Group Successful  \r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Remove Config Group failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Prompts for one group number (pre-filled "0") and asks the device to reset that group.
        /// It uses the same BYPASS, empty and decimal-parse rules as btnRemoveConfigGroups_Click.
        /// </summary>
        private void btnResetConfigGroups_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            String input = InputBox("Please enter configuration group to reset", "Group", "0", -1, -1, true, "Reset Config Group", true, true);
            if (input.Equals("BYPASS"))
            {
                return;
            }
            if (input.Length == 0)
            {
                return;
            }
            int grp = 0;
            try
            {
                grp = Convert.ToInt32(input);
            }
            catch
            {
                tbOutputAppendText("Invalid Config Group \r\n", guidInfo);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.ctls_resetConfigurationGroup(grp, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Reset Config Group Successful  \r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Reset Config Group failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Prompts for one group number (pre-filled "0") and prints that group's raw hex and
        /// decoded TLV, in the same layout as btnGetAllConfigGroups_Click.
        /// </summary>
        private void btnGetConfigGroup_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            String input = InputBox("Please enter configuration group to retrieve", "Group", "0", -1, -1, true, "Get Config Group ", true, true);
            if (input.Equals("BYPASS"))
            {
                return;
            }
            if (input.Length == 0)
            {
                return;
            }
            byte[] config = null;
            int grp = 0;
            try
            {
                grp = Convert.ToInt32(input);
            }
            catch
            {
                tbOutputAppendText("Invalid Config Group \r\n", guidInfo);
                return;
            }
            RETURN_CODE rt = IDT_Device.SharedController.ctls_getConfigurationGroup(grp, out config, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Config Group Successful  \r\n", guidInfo);
                // A successful call can still return a null config. Then only the success line is
                // printed.
                if (config != null)
                {
                    tbOutputAppendText(" Config Group \r\n===================\r\n\r\n", guidInfo);
                    tbOutputAppendText(Common.getHexStringFromBytes(config) + " " + "\r\n", guidInfo);
                    tbOutputAppendText(" --------------\r\n", guidInfo);
                    tbOutputAppendText(tlvToValues(config), guidInfo);
                    tbOutputAppendText(" ===================\r\n\r\n", guidInfo);
                }
            }
            else
            {
                tbOutputAppendText("Get Connfig Group failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Picks the beep call by connection type. A HID device not reached through a hub uses
        /// device_controlBeep with explicit numeric arguments; every other case uses
        /// device_sendBeep.
        /// </summary>
        private void btnBeep_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_HID &&
                IDT_Device.getProtocolType() != DEVICE_PROTOCOL_Types.DEVICE_PROTOCOL_HUB)
            {
                rt = IDT_Device.SharedController.device_controlBeep(1, 4000, 3000, guidInfo);
            }
            else
            {
                rt = IDT_Device.SharedController.device_sendBeep(3, guidInfo);
            }

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Beep Command successful:\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Beep Control Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Starts a contactless-only transaction for the amount in ctlsAmt, with the optional tags
        /// from ctlsTags.
        /// </summary>
        private void btnStartCTLS_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            byte[] tags = Common.getByteArray(Controls.ctlsTags.Text.ToString());

            // pinMode is cleared before each start, here and in btnStartAll_Click. The fallback,
            // auto-authenticate and force-online settings are then pushed from their checkboxes
            // each time, before the start call.
            pinMode = false;
            IDT_Device.emv_allowFallback(Controls.cbAllowFallback.Checked, guidInfo);
            IDT_Device.emv_autoAuthenticate(Controls.cbAutoAuthenticate.Checked, guidInfo);
            IDT_Device.emv_forceOnline(Controls.cbForceOnline.Checked, guidInfo);

            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            try
            {
                rt = IDT_Device.SharedController.ctls_startTransaction(Convert.ToDouble(Controls.ctlsAmt.Text.ToString()),
                0.0, 2, 0, 30, tags, false, false, guidInfo);
            }
            catch
            {
                tbOutputAppendText("Invalid amount\r\n", guidInfo);
                return;
            }

            // COMMAND_STATUS_TRANSACTION_PENDING is treated the same as success, since the
            // transaction then continues on the device.
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS || rt == RETURN_CODE.COMMAND_STATUS_TRANSACTION_PENDING)
            {
                tbOutputAppendText("Start CTLS Successful\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Start CTLS failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Prompts for a track choice from 0 to 7 and sends it with msr_setMSRTrack. Per the prompt
        /// text, Track 1, 2 and 3 add 1, 2 and 4, so 5 means Track 1 plus Track 3. 0 is listed
        /// separately as all tracks.
        /// </summary>
        private void setTracks()
        {
            String guidInfo = getIdentValue();
            String input = InputBox("Please enter Track Choice\n0=All Tracks\n1=Track 1\n2=Track 2\n3=Track 1 + Track 2\n4=Track 3\n5=Track 1 + Track 3\n6=Track 2 + Track 3\n7=Track 1 + Track 2 + Track 3", "Track Choice", "0", -1, -1, true, "Set Tracks", true, true);
            if (input.Equals("BYPASS"))
            {
                return;
            }
            // Unlike the configuration group prompts, an empty reply is not checked on its own.
            // Convert.ToInt32("") throws, so an empty reply prints "Invalid Choice".
            int trk = -1;
            try
            {
                trk = Convert.ToInt32(input);
            }
            catch
            {
                tbOutputAppendText("Invalid Choice\r\n", guidInfo);
                return;
            }
            // Values outside 0 to 7 are rejected before any device call.
            if (trk < 0 || trk > 7)
            {
                tbOutputAppendText("Invalid Choice\r\n", guidInfo);
                return;
            }

            RETURN_CODE rt = IDT_Device.SharedController.msr_setMSRTrack(trk, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Track Successful\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Set Track failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Asks the device for its certificate type and maps 0, 1 and 2 to text. Any other value
        /// returns success but prints nothing.
        /// </summary>
        private void certType()
        {
            int ctype = 0;
            String guidInfo = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_certificateType(ref ctype, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (ctype == 0)
                {
                    tbOutputAppendText("Unknown Certificate Type\r\n", guidInfo);
                }
                else if (ctype == 1)
                {
                    tbOutputAppendText("Demo Certificate Type\r\n", guidInfo);
                }
                else if (ctype == 2)
                {
                    tbOutputAppendText("Production Certificate Type\r\n", guidInfo);
                }
            }
            else
            {
                tbOutputAppendText("Get Certificate Type failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Maps the flag to a mode byte: true sends 2 and false sends 0. The local connection
        /// record is only updated when the device accepts the change.
        /// </summary>
        private void enableHID(bool enable)
        {
            byte hidMode = 0;
            if (enable)
            {
                hidMode = 2;
            }
            String guidInfo = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setQuickChipHIDMode(hidMode, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (enable)
                {
                    tbOutputAppendText("Enable HID Mode Successful\r\n", guidInfo);
                }
                else
                {
                    tbOutputAppendText("Disable HID Mode Successful\r\n", guidInfo);
                }
                //
                // update treeview 
                //
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(guidInfo))
                    {
                        // The record is read into a local, changed, then removed and added back
                        // under the same key. The dictionary therefore holds the new isQCKB value
                        // even if connectionInfo is a value type.
                        IDT_Device.connectionInfo data = connectedDevices[guidInfo];
                        data.isQCKB = enable;
                        connectedDevices.Remove(guidInfo);
                        connectedDevices.Add(guidInfo, data);
                        buildTreeView(0);
                    }
                }
            }
            else
            {
                tbOutputAppendText("Set HID Mode failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }
        /// <summary>
        /// Reads the current MSR track setting and prints the number as returned, without mapping
        /// it to track names.
        /// </summary>
        private void getTracks()
        {
            int ctrk = 0;
            String guidInfo = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.msr_getMSRTrack(ref ctrk, guidInfo);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Track Successful:  " + ctrk.ToString() + "\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Get Track failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Starts a transaction on all interfaces. If the device supports contactless and the
        /// additional tags do not already pick an interface, the user is asked to choose one first.
        /// </summary>
        private void btnStartAll_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();

            bool combined = false;
            // The return code of isCombinedInterface is not checked; only the out flag is used.
            IDT_Device.SharedController.isCombinedInterface(out combined, guidInfo);

            // Contactless is assumed for a QC_MINI device or any device reporting a combined
            // interface. Only then is the interface prompt offered.
            bool CTLS = IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_QC_MINI;
            if (combined == true)
            {
                CTLS = true;
            }
            // The tags are upper-cased so that the DFEF37 search below matches whatever case the
            // user typed.
            String ctag = Controls.tbAdditionalTags.Text.ToString().ToUpper();

            IDT_Device.emv_allowFallback(Controls.cbAllowFallback.Checked, guidInfo);
            IDT_Device.emv_autoAuthenticate(Controls.cbAutoAuthenticate.Checked, guidInfo);
            IDT_Device.emv_forceOnline(Controls.cbForceOnline.Checked, guidInfo);

            // The prompt is skipped when the user's tags already contain DFEF3701, so a
            // user-supplied interface value is never overridden.
            if (CTLS && ctag.IndexOf("DFEF3701") == -1)
            {
                //
                // Asks for interface to be used for transaction 
                //
                String input1 = InputBox("Please enter Interface Choice\n1=MSR\n2=Contactless\n3=MSR+Contactless\n4=Contact\n5=Contact+MSR\n6=Contact+Contactless\n7=Contact+MSR+Contactless", "Interface", "7", -1, -1, true, "Start Trans", true, true);
                if (input1.Equals("BYPASS"))
                {
                    return;
                }
                int inter = 0;
                try
                {
                    inter = Convert.ToInt32(input1);
                }
                catch { }
                if (inter < 1 || inter > 7)
                {
                    tbOutputAppendText("Invalid Interface\r\n", guidInfo);
                    return;
                }
                // This appends the TLV for tag DFEF37 with length 01 and a one-digit value. For
                // example, choice 6 adds "DFEF370106" after any user tags. The single-digit format
                // holds because inter is limited to 1 to 7.
                ctag = ctag + "DFEF37010" + inter.ToString();
            }
            byte[] tags = Common.getByteArray(ctag);

            pinMode = false;
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            try
            {
                // Same try/catch rule as btnStartCTLS_Click: any exception from the amount parse
                // or the call prints "Invalid amount". The fixed timeout argument here is 180,
                // where the contactless start uses 30.
                rt = IDT_Device.SharedController.device_startTransaction(Convert.ToDouble(Controls.tbAmount.Text.ToString()),
                0.0, 2, 0, 180, tags, null, false, 0, guidInfo);
            }
            catch
            {
                tbOutputAppendText("Invalid amount\r\n", guidInfo);
                return;
            }

            // A pending status counts as a successful start, as in btnStartCTLS_Click.
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS || rt == RETURN_CODE.COMMAND_STATUS_TRANSACTION_PENDING)
            {
                tbOutputAppendText("Start Transaction Successful\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Start Transaction failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        /// <summary>
        /// Cancels through the contactless API only. This handler has no separate path for a
        /// transaction started with btnStartAll_Click.
        /// </summary>
        private void btnCancelCTLS_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.ctls_cancelTransaction(guidInfo);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Cancel Transaction Successful\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Cancel Transaction failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        private void btnBurstModeOn_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            // Burst mode is switched with a single byte argument: 0x1 here for on, 0x0 in
            // btnBurstModeOff_Click for off.
            RETURN_CODE rt = IDT_Device.SharedController.device_setBurstMode(0x1, guidInfo);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Burst Mode On Successful\r\n", guidInfo);
            }
            else
            {
                tbOutputAppendText("Set Burst Mode On failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

        private void btnBurstModeOff_Click(object sender, EventArgs e)
        {
            String guidInfo = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_setBurstMode(0x0, guidInfo);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Burst Mode Off Successful\r\n" , guidInfo);
            }
            else
            {
                tbOutputAppendText("Set Burst Mode Off failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", guidInfo, color_error);
                checkLastExtendedErrorCode(guidInfo);
            }
        }

    }
}
