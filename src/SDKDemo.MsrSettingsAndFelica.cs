/*
 * Each handler in this part of the demo class reads the selected device identifier, parses hex or
 * decimal text from the shared Controls fields, and sends one request through the SDK's shared
 * controller for FeliCa card access, passthrough and MSR modes, MSR and ICC settings, white lists,
 * RKL keys and device queries. Results are written to the output pane with tbOutputAppendText.
 * Failures print the return code in hex with its text from errorCode.getErrorString, and most then
 * call checkLastExtendedErrorCode. Handlers that change a device's mode update its entry in the
 * shared connectedDevices map under a lock and rebuild the tree view, so the UI matches the new
 * state.
 */
#nullable disable
using System;
using IDTechSDK;
using Terminal.Gui;

namespace USDKDemo
{
    internal partial class SDKDemo
    {
        /// <summary>
        /// Reads blocks with a MAC using only the block list and block count fields; unlike
        /// FeliCaRead it takes no service code. Each input is checked in turn and the first bad one
        /// ends the handler with a message, so no request is sent with partly parsed input.
        /// </summary>
        void FeliCaReadwMac(object sender, System.EventArgs e)
        {
            // The identifier is read once at the start and used for the request and for every
            // output line, so later output goes to the same device even if the selection changes.
            string ident = getIdentValue();
            byte[] block_list = null;
            try
            {
            // A parse exception is caught below and reported as an invalid block list; a null or
            // empty result is rejected by the check that follows, so both cases print the same
            // message.
            block_list = IDTechSDK.Common.getByteArray(Controls.f_blockList.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Block List \r\n", ident);
                return;
            }

            // Empty text can parse without throwing, so this check blocks a request with no blocks
            // at all.
            if (block_list == null || block_list.Length == 0)
            {
                tbOutputAppendText("Invalid Block List \r\n", ident);
                return;
            }

            int numberOfBlocks = 0;
            try
            {
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text, for example
                // "abc" or "99999999999", and the catch turns that into a message. The count is
                // not compared with the length of block_list here; both go to the SDK as entered.
                numberOfBlocks = Convert.ToInt32(Controls.f_numBlocks.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Number of Blocks \r\n", ident);
                return;
            }

            byte[] tagsBuffpayload = null;

            // The response buffer starts as null and is filled through the ref argument; it is
            // printed only when the call succeeds and sets it.
            RETURN_CODE rt = IDT_Device.SharedController.felica_readWithMac(numberOfBlocks, block_list, ref tagsBuffpayload, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Felica Read with Mac Successful\r\n", ident);
                // A successful call can leave the buffer null, so the hex dump is skipped in that
                // case rather than printing an empty line.
                if (tagsBuffpayload != null)
                {
                    tbOutputAppendText(IDTechSDK.Common.getHexStringFromBytes(tagsBuffpayload) + "\r\n", ident);
                }
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                // The return code is cast to ushort and formatted with X, which gives uppercase
                // hex with no padding: a code whose numeric value is 3073 prints as "0xC01".
                tbOutputAppendText("Felica Read with Mac failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                // After the main code and its text, the extended error code is looked up for the
                // same device so the output pane can show more detail.
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Writes block data using a service code, block list, block data and block count. The
        /// service code text comes from the f_command field, which FeliCaRead also uses for its
        /// service code.
        /// </summary>
        void FeliCaWrite(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            byte[] sv_code = null;
            try
            {
                // Service code parsing follows the same two steps as the block list: a thrown
                // exception and an empty result both print the same message.
                sv_code = IDTechSDK.Common.getByteArray(Controls.f_command.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Service Code\r\n", ident);
                return;
            }

            // A null or empty service code is rejected before any device call.
            if (sv_code == null || sv_code.Length == 0)
            {
                tbOutputAppendText("Invalid Service Code\r\n", ident);
                return;
            }

            byte[] block_list = null;
            try
            {
                block_list = IDTechSDK.Common.getByteArray(Controls.f_blockList.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Block List \r\n", ident);
                return;
            }

            if (block_list == null || block_list.Length == 0)
            {
                tbOutputAppendText("Invalid Block List \r\n", ident);
                return;
            }

            byte[] block_data = null;
            try
            {
                // Block data has only the exception check; an empty array passes through to the
                // SDK unlike the service code and block list.
                block_data = IDTechSDK.Common.getByteArray(Controls.f_block.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Block\r\n", ident);
                return;
            }

            int blockCount = 0;
            try
            {
                // The block count is parsed with Convert.ToInt32, so text like "3" gives 3 while
                // empty or non-numeric text lands in the catch.
                blockCount = Convert.ToInt32(Controls.f_blockCount.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Block Count\r\n", ident);
                return;
            }

            byte[] tagsBuffpayload = null;

            // On success the ref buffer may hold response bytes, which are printed as hex only
            // when it is not null.
            RETURN_CODE rt = IDTechSDK.IDT_Device.SharedController.felica_write(sv_code, blockCount, block_list, block_data, ref tagsBuffpayload, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Felica Write Successful\r\n", ident);
                if (tagsBuffpayload != null)
                {
                    tbOutputAppendText(IDTechSDK.Common.getHexStringFromBytes(tagsBuffpayload) + "\r\n", ident);
                }
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Felica Write failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads blocks by service code, block list and block count. The inputs are validated in
        /// the same order and with the same rules as in FeliCaWrite, minus the block data field.
        /// </summary>
        void FeliCaRead(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            byte[] serviceCode = null;
            try
            {
                // The service code comes from the same f_command field that FeliCaWrite reads.
                serviceCode = IDTechSDK.Common.getByteArray(Controls.f_command.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Service Code\r\n", ident);
                return;
            }

            if (serviceCode == null || serviceCode.Length == 0)
            {
                tbOutputAppendText("Invalid Service Code\r\n", ident);
                return;
            }

            byte[] block_list = null;
            try
            {
                block_list = IDTechSDK.Common.getByteArray(Controls.f_blockList.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Block List \r\n", ident);
                return;
            }

            if (block_list == null || block_list.Length == 0)
            {
                tbOutputAppendText("Invalid Block List \r\n", ident);
                return;
            }

            int numberOfBlocks = 0;
            try
            {
                // Non-numeric or out-of-range text throws and ends the handler before the read is
                // sent.
                numberOfBlocks = Convert.ToInt32(Controls.f_numBlocks.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Number of Blocks\r\n", ident);
                return;
            }

            byte[] tagsBuffpayload = null;

            // The read result arrives through the ref buffer and is printed as hex only on success
            // with a non-null buffer.
            RETURN_CODE rt = IDT_Device.SharedController.felica_read(serviceCode, numberOfBlocks, block_list, ref tagsBuffpayload, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Felica Read Successful\r\n", ident);
                if (tagsBuffpayload != null)
                {
                    tbOutputAppendText(IDTechSDK.Common.getHexStringFromBytes(tagsBuffpayload) + "\r\n", ident);
                }
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Felica Read failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends a request to turn passthrough off. Unlike the L100 and L80 variants, it leaves the
        /// stored connection info and the tree view unchanged.
        /// </summary>
        private void btnDisablePassthrough_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_enablePassThrough(false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Disable Passthrough Successful\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Disable Passthrough failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Turns L100 passthrough off and, on success, clears the matching flag in the stored
        /// connection info so the tree view reflects it.
        /// </summary>
        private void btnDisableL100Passthrough_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_enableL100PassThrough(false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The lock guards connectedDevices against other code that reads or updates it,
                // and covers the lookup, the write-back and the tree rebuild as one step.
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(ident))
                    {
                        IDT_Device.connectionInfo info = connectedDevices[ident];
                        // The flag is changed on the local info value read from the map.
                        info.isL100Passthrough = false;
                        // Removing and adding the entry under the same key stores the changed info
                        // back in the map whether the entry is held by value or by reference.
                        connectedDevices.Remove(ident);
                        connectedDevices.Add(ident, info);
                        // The tree view is rebuilt only when the device was found in the map; an
                        // unknown identifier still reports success but leaves the UI as it was.
                        buildTreeView(0);
                    }
                }
                tbOutputAppendText("Disable L100 Passthrough Successful\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Disable L100 Passthrough failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Turns L80 passthrough off and, on success, clears the stored isL80Passthrough flag in
        /// the same way as the L100 handler.
        /// </summary>
        private void btnDisableL80Passthrough_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_enableL80PassThrough(false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(ident))
                    {
                        IDT_Device.connectionInfo info = connectedDevices[ident];
                        // The change is made to the local info and then written back by the Remove
                        // and Add that follow.
                        info.isL80Passthrough = false;
                        connectedDevices.Remove(ident);
                        connectedDevices.Add(ident, info);
                        buildTreeView(0);
                    }
                }

                tbOutputAppendText("Disable L80 Passthrough Successful\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Disable L80 Passthrough failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Sets MSR auto mode by calling the capture mode request with both flags false.
        /// </summary>
        private void btnAutoMode_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            // The first argument false picks auto mode; the second is fixed to false here, while
            // buffer mode takes it from a checkbox.
            RETURN_CODE rt = IDT_Device.SharedController.msr_captureMode(false, false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("MSR Set Auto Mode successfully\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("MSR Set Auto Mode failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sets MSR buffer mode; the second flag comes from the MSR notification checkbox at the
        /// moment of the click.
        /// </summary>
        private void btnBufferMode_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            // The first argument true picks buffer mode, the opposite of the auto mode handler.
            RETURN_CODE rt = IDT_Device.SharedController.msr_captureMode(true, Controls.checkBoxMSR_Notification.Checked, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("MSR Set Buffer Mode successfully\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("MSR Set Buffer Mode failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends the MSR disable request and reports the outcome.
        /// </summary>
        private void btnDisableMSR_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.msr_disable(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("MSR Disable successfully\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("MSR Disable failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends the MSR enable request and reports the outcome.
        /// </summary>
        private void btnEnableMSR_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.msr_enable(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("MSR Enabled successfully\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("MSR Enable failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Switches the USB interface to keyboard mode after the user confirms. On success the
        /// stored connection info is marked as keyboard, and an audio device type is changed to its
        /// keyboard variant.
        /// </summary>
        private void btnUSBKB_Click(object sender, System.EventArgs e)
        {
            DialogResult result = MessageBox.Show("Enter KB Mode?", "Switch Mode?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            // Any answer other than OK returns before the identifier is read or any command is
            // sent.
            if (result != DialogResult.OK)
            {
                return;
            }
            string ident = getIdentValue();
            tbOutputAppendText("Sending command to change mode....\r\n", ident);
            // The identifier is passed by ref, so the SDK can replace it during the switch.
            RETURN_CODE rt = IDT_Device.SharedController.msr_switchUSBInterfaceMode(true, ref ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The identifier is read again from the UI after the switch, and that value is
                // used for output and for the map lookup below.
                ident = getIdentValue();
                tbOutputAppendText("MSR Enter into USB KB Successful.\r\n", ident);
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(ident))
                    {
                        IDT_Device.connectionInfo info = connectedDevices[ident];
                        // The keyboard flag is set whatever the device type; only the type change
                        // below depends on it being the audio type.
                        info.isKB = true;
                        // Only IDT_DEVICE_AUDIO becomes IDT_DEVICE_AUDIO_KB; other types keep
                        // their type while isKB is still set.
                        if (info.type == IDT_DEVICE_Types.IDT_DEVICE_AUDIO)
                        {
                            info.type = IDT_DEVICE_Types.IDT_DEVICE_AUDIO_KB;
                        }
                        // Writing the entry back through Remove and Add stores the changed info
                        // under the same key, and the tree is rebuilt to show it.
                        connectedDevices.Remove(ident);
                        connectedDevices.Add(ident, info);
                        buildTreeView(0);
                    }
                }
            }
            else
            {
                ident = getIdentValue();
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("MSR Enter into USB KB  failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends the backdoor key verify request and reports success or the decoded error.
        /// </summary>
        private void btnVerifyBackdoorKey_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_verifyBackdoorKey(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Verify Backdoor Key successfully\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Verify Backdoor Key failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the DRS data into a buffer through a ref argument and prints it as hex on success.
        /// </summary>
        private void btnGet_DRS_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] buff = null;
            RETURN_CODE rt = IDT_Device.SharedController.device_getDRS(ref buff, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get DRS successfully\r\n", ident);
                // On success the buffer filled by the call is shown as a hex string on its own
                // line.
                tbOutputAppendText(IDTechSDK.Common.getHexStringFromBytes(buff) + "\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Get DRS failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Runs the device self check and reports the result.
        /// </summary>
        private void btnSelfCheck_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.device_selfCheck(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Self Check successfully\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Self Check failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Switches the USB interface back to HID mode after the user confirms, undoing the
        /// keyboard flag and type change made by btnUSBKB_Click.
        /// </summary>
        private void btnUSBHID_Click(object sender, System.EventArgs e)
        {
            DialogResult result = MessageBox.Show("Enter HID Mode?", "Switch Mode?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (result != DialogResult.OK)
            {
                return;
            }
            string ident = getIdentValue();
            tbOutputAppendText("Sending command to change mode....\r\n", ident);
            // Passing false selects HID mode; as in the keyboard switch, the identifier can be
            // replaced through the ref argument.
            RETURN_CODE rt = IDT_Device.SharedController.msr_switchUSBInterfaceMode(false, ref ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The identifier is read again from the UI so the lookup and output use the
                // current selection.
                ident = getIdentValue();
                tbOutputAppendText(" Enter into USB HID Mode successful.\r\n", ident);
                lock (connectedDevices)
                {
                    if (connectedDevices.ContainsKey(ident))
                    {
                        IDT_Device.connectionInfo info = connectedDevices[ident];
                        info.isKB = false;
                        // Only IDT_DEVICE_AUDIO_KB goes back to IDT_DEVICE_AUDIO, the inverse of
                        // the mapping in btnUSBKB_Click.
                        if (info.type == IDT_DEVICE_Types.IDT_DEVICE_AUDIO_KB)
                        {
                            info.type = IDT_DEVICE_Types.IDT_DEVICE_AUDIO;
                        }
                        connectedDevices.Remove(ident);
                        connectedDevices.Add(ident, info);
                        buildTreeView(0);
                    }
                }
            }
            else
            {
                ident = getIdentValue();
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText(" Enter into USB HID Mode failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Writes an MSR setting. The multi checkbox decides whether the whole setting array or
        /// only its first byte is sent; in both cases only the first byte of the function ID is
        /// used.
        /// </summary>
        private void btnSetMultiSetting_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] feature = null;
            byte[] setting = null;
            try
            {
                feature = IDTechSDK.Common.getByteArray(Controls.textBoxFunctionID.Text.ToString());
                setting = IDTechSDK.Common.getByteArray(Controls.textBoxMSRSetting.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }
            // An empty function ID or setting would make the index reads below fail, so both must
            // hold at least one byte.
            if (feature.Length == 0 || setting.Length == 0)
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            RETURN_CODE setRt = RETURN_CODE.DO_SUCCESS;
            // With the checkbox on, the full setting array is sent; with it off, only setting[0]
            // is sent. A two-byte setting field therefore sends both bytes in multi mode and only
            // the first in single mode, and a two-byte function ID sends only its first byte
            // either way.
            if (Controls.cbMulti.Checked)
                setRt = IDT_Device.SharedController.msr_setSettings(feature[0], setting, ident);
            else
                setRt = IDT_Device.SharedController.msr_setSetting(feature[0], setting[0], ident);

            // Success is tested against RETURN_CODE.DO_SUCCESS, the same constant used to start
            // setRt.
            if (setRt == RETURN_CODE.DO_SUCCESS)
            {
                tbOutputAppendText("Set  MSR  Successful\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(setRt);
                tbOutputAppendText("Set  MSR Unsuccessful: 0x" + $"{(ushort)setRt:X}" + ": " + errorString + "\r\n", ident, color_error);

                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads an MSR setting for the first byte of the function ID, in multi or single mode by
        /// the same checkbox as the set handler.
        /// </summary>
        private void btnGetMultiSetting_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] setting = null;
            byte byteSetting = 0;
            byte[] feature = null;
            try
            {
                feature = IDTechSDK.Common.getByteArray(Controls.textBoxFunctionID.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }
            if (feature.Length == 0)
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            // In multi mode the SDK fills the setting array through the ref argument; in single
            // mode it fills one byte.
            RETURN_CODE getRt = RETURN_CODE.DO_SUCCESS;
            if (Controls.cbMulti.Checked)
                getRt = IDT_Device.SharedController.msr_getSettings(feature[0], ref setting, ident);
            else
            {
                // The single byte starts at 0 and is set by the call through the ref argument.
                getRt = IDT_Device.SharedController.msr_getSetting(feature[0], ref byteSetting, ident);
                // Wrapping the single byte in a one-element array lets both modes print through
                // the same hex dump below; a returned 0x1F prints as one byte.
                setting = new byte[1] { byteSetting };
            }
            if (getRt == RETURN_CODE.DO_SUCCESS)
            {
                tbOutputAppendText("Get MSR Setting " + IDTechSDK.Common.getHexStringFromBytes(setting) + "\r\n", ident);
            }
            else
            {
                // This failure path prints only the hex code, with no error text and no extended
                // error lookup.
                tbOutputAppendText("Get MSR Setting  Fail Error Code: 0x" + $"{(ushort)getRt:X}" + "\n\r", ident);
            }
        }

        /// <summary>
        /// Writes an ICC setting using the same fields and the same single or multi rule as the MSR
        /// set handler, but through the icc_ requests.
        /// </summary>
        private void btnSetMultiSettingICC_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] feature = null;
            byte[] setting = null;
            try
            {
                feature = IDTechSDK.Common.getByteArray(Controls.textBoxFunctionID.Text.ToString());
                setting = IDTechSDK.Common.getByteArray(Controls.textBoxMSRSetting.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }
            if (feature.Length == 0 || setting.Length == 0)
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            RETURN_CODE setRt = RETURN_CODE.DO_SUCCESS;
            // Multi mode sends the whole setting array, single mode only setting[0]; only
            // feature[0] is used in either mode.
            if (Controls.cbMulti.Checked)
                setRt = IDT_Device.SharedController.icc_setSettings(feature[0], setting, ident);
            else
                setRt = IDT_Device.SharedController.icc_setSetting(feature[0], setting[0], ident);

            if (setRt == RETURN_CODE.DO_SUCCESS)
            {
                tbOutputAppendText("Set  ICC  Successful\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(setRt);
                tbOutputAppendText("Set  ICC Unsuccessful: 0x" + $"{(ushort)setRt:X}" + ": " + errorString + "\r\n", ident, color_error);

                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads an ICC setting for the first function ID byte, wrapping a single returned byte in
        /// an array so both modes print the same way.
        /// </summary>
        private void btnGetMultiSettingICC_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] setting = null;
            byte byteSetting = 0;
            byte[] feature = null;
            try
            {
                feature = IDTechSDK.Common.getByteArray(Controls.textBoxFunctionID.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }
            if (feature.Length == 0)
            {
                tbOutputAppendText("Invalid Data\r\n", ident);
                return;
            }

            // As in the MSR read, only the hex code is printed on failure.
            RETURN_CODE getRt = RETURN_CODE.DO_SUCCESS;
            if (Controls.cbMulti.Checked)
                getRt = IDT_Device.SharedController.icc_getSettings(feature[0], ref setting, ident);
            else
            {
                getRt = IDT_Device.SharedController.icc_getSetting(feature[0], ref byteSetting, ident);
                setting = new byte[1] { byteSetting };
            }
            if (getRt == RETURN_CODE.DO_SUCCESS)
            {
                tbOutputAppendText("Get ICC Setting " + IDTechSDK.Common.getHexStringFromBytes(setting) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get ICC Setting  Fail Error Code: 0x" + $"{(ushort)getRt:X}" + "\n\r", ident);
            }
        }

        /// <summary>
        /// Sets the MSR white list through the FromBDK request, with an optional MAC taken from its
        /// own field.
        /// </summary>
        private void btnSetMSRWhiteListFromBDK_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] whitelist = null;
            byte[] mac = null;
            try
            {
                whitelist = IDTechSDK.Common.getByteArray(Controls.whiteListtb.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid White List\r\n", ident);
                return;
            }

            try
            {
                // The MAC is parsed only when its field holds text; an empty field leaves mac null
                // and that null is passed to the request.
                if (Controls.mactb.Text.ToString().Length > 0)
                {
                    mac = IDTechSDK.Common.getByteArray(Controls.mactb.Text.ToString());
                }
            }
            catch
            {
                tbOutputAppendText("Invalid MAC\r\n", ident);
                return;
            }
            // The white list is sent as parsed; no length check is made on it here.
            RETURN_CODE rt = IDT_Device.SharedController.msr_setWhiteListFromBDK(whitelist, mac, ident);
            if (rt == RETURN_CODE.DO_SUCCESS)
            {
                tbOutputAppendText("Set MSR White List  Successful\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Set MSR White List Unsuccessful: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Loads RKL keys from a key count, a TR-31 key block, a nonce and an HMAC. On success the
        /// device returns KV, a device nonce and a device HMAC through ref arguments, and all three
        /// are printed as hex.
        /// </summary>
        private void btnSetRKLKeys_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            short numKeys = 0;

            try
            {
                // Convert.ToInt16 accepts -32768 to 32767; text such as "40000" overflows and
                // lands in the catch, and negative values pass this check.
                numKeys = Convert.ToInt16(Controls.RKLKeys.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Number of Keys\r\n", ident);
                return;
            }

            byte[] TR31 = null;
            byte[] nonce = null;
            byte[] hmac = null;
            try
            {
                TR31 = IDTechSDK.Common.getByteArray(Controls.RKLTR31.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid TRL-31 Keyblock\r\n", ident);
                return;
            }

            try
            {
                nonce = IDTechSDK.Common.getByteArray(Controls.RKLNonce.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Nonce\r\n", ident);
                return;
            }
            // The nonce must be exactly 8 bytes; 7 or 9 bytes stops the handler with this message
            // before the request is sent.
            if (nonce.Length != 8)
            {
                tbOutputAppendText("Invalid Nonce. Must be 8 bytes.\r\n", ident);
                return;
            }
            try
            {
                hmac = IDTechSDK.Common.getByteArray(Controls.RKLHMAC.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid HMAC\r\n", ident);
                return;
            }
            // The HMAC must be exactly 32 bytes; the TR-31 block above has no length check.
            if (hmac.Length != 32)
            {
                tbOutputAppendText("Invalid HMAC. Must be 32 bytes\r\n", ident);
                return;
            }

            byte[] KV = null;
            byte[] deviceNonce = null;
            byte[] deviceHMAC = null;

            // The three ref outputs start as null and are set by the call.
            RETURN_CODE rt = IDT_Device.SharedController.config_setRKLKeys(numKeys, TR31, nonce, hmac, ref KV, ref deviceNonce, ref deviceHMAC, ident);
            if (rt == RETURN_CODE.DO_SUCCESS)
            {
                tbOutputAppendText("Set RKL Keys Successful\r\n", ident);
                // KV, device nonce and device HMAC are printed in that order, each on its own line
                // with a label.
                tbOutputAppendText("KV: " + IDTechSDK.Common.getHexStringFromBytes(KV) + "\r\n", ident);
                tbOutputAppendText("Device Nonce: " + IDTechSDK.Common.getHexStringFromBytes(deviceNonce) + "\r\n", ident);
                tbOutputAppendText("Device HMAC: " + IDTechSDK.Common.getHexStringFromBytes(deviceHMAC) + "\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Set RKL Keys Unsuccessful: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Sets the MSR white list through msr_setWhiteList, with the same parsing rules as the
        /// FromBDK handler: a thrown white list parse stops the handler, and an empty MAC field
        /// sends a null MAC.
        /// </summary>
        private void btnSetMSRWhiteList_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            byte[] whitelist = null;
            byte[] mac = null;
            try
            {
                whitelist = IDTechSDK.Common.getByteArray(Controls.whiteListtb.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid White List\r\n", ident);
                return;
            }

            try
            {
                if (Controls.mactb.Text.ToString().Length > 0)
                {
                    mac = IDTechSDK.Common.getByteArray(Controls.mactb.Text.ToString());
                }
            }
            catch
            {
                tbOutputAppendText("Invalid MAC\r\n", ident);
                return;
            }
            // The only difference from btnSetMSRWhiteListFromBDK_Click is the request called here.
            RETURN_CODE rt = IDT_Device.SharedController.msr_setWhiteList(whitelist, mac, ident);
            if (rt == RETURN_CODE.DO_SUCCESS)
            {
                tbOutputAppendText("Set MSR White List  Successful\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("Set MSR White List Unsuccessful: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Reads the MSR white list into a buffer through a ref argument and prints it as hex, or
        /// prints only the hex return code on failure.
        /// </summary>
        private void btnGetMSRWhiteList_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            byte[] whitelist = null;
            RETURN_CODE rt = IDT_Device.SharedController.msr_RetrieveWhiteList(ref whitelist, ident);
            if (rt == RETURN_CODE.DO_SUCCESS)
            {
                // The white list bytes filled by the call are printed after the label on one line.
                tbOutputAppendText("Get MSR White List " + IDTechSDK.Common.getHexStringFromBytes(whitelist) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get MSR White List Fail Error Code: 0x" + $"{(ushort)rt:X}" + "\n\r", ident);
            }
        }

        /// <summary>
        /// Reads the EMV kernel check value as a string through a ref argument and prints it, or
        /// prints the decoded error and checks the extended error code.
        /// </summary>
        private void btnGetKernalCheckValue_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            // The value starts as an empty string, so if the call succeeds without setting it the
            // output line shows only the label.
            string kernalCheckValue = "";
            RETURN_CODE rt = IDT_Device.SharedController.emv_getEMVKernelCheckValue(ref kernalCheckValue, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("EMV Kernel Check Value: " + kernalCheckValue + "\r\n", ident);
            }
            else
            {
                string errorString = errorCode.getErrorString(rt);
                tbOutputAppendText("EMV Kernel Check Value failed Error Code: 0x" + $"{(ushort)rt:X}" + ": " + errorString + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
    }
}
