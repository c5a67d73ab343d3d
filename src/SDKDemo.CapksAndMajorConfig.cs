/*
 * Button handlers in the demo's partial SDKDemo class that each send one terminal configuration or
 * CAPK command to the device through IDT_Device.SharedController and write the result to the
 * output area. Each handler that talks to the device reads the target ident with getIdentValue and
 * makes one synchronous SDK call with it; btnOnlineOK also lets a caller override the ident. On
 * RETURN_CODE_DO_SUCCESS the handler appends a success line. Any other code is appended in
 * color_error, and then checkLastExtendedErrorCode is called for the same ident. The CAPK commands
 * come in emv_ and ctls_ pairs that share the same text boxes, prompts and messages. loadCTLSCAPK
 * is the only member here that moves work off the calling thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using IDTechSDK;
using NStack;
using Terminal.Gui;
using Attribute = Terminal.Gui.Attribute;


namespace USDKDemo
{
    internal partial class SDKDemo
    {

        /// <summary>
        /// Stores the kernel major configuration chosen in comboBoxTermConfig. The combo box index
        /// starts at zero but the value sent starts at one, so the first entry sends 1 and the
        /// third entry (index 2) sends 3.
        /// </summary>
        private void btnSaveMajorConfig_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            int config = Controls.comboBoxTermConfig.SelectedItem;
            rt = IDT_Device.SharedController.emv_setTerminalMajorConfiguration(config + 1, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Terminal Major Config Successful:  " + "\r\n", ident);
            }
            else
            {
                // The return code is cast to UInt16 and formatted with {0:X}, so a code whose
                // value is 42 appears as 0x2A, followed by the SDK's error string for it. Every
                // failure branch in this file uses this same format.
                tbOutputAppendText("Set Terminal Major Config failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);

                // Called only on the failure path, after the failure line has been written.
                checkLastExtendedErrorCode(ident);
            }

        }

        /// <summary>
        /// Reports an approved online authorization by passing true to
        /// ctls_displayOnlineAuthResult. The optional id lets other code reuse this handler for a
        /// specific device instead of the one selected in the UI. A null id keeps the result of
        /// getIdentValue.
        /// </summary>
        private void btnOnlineOK(object sender, EventArgs e, string id = null)
        {
            string ident = getIdentValue();
            if (id != null)
            {
                ident = id;
            }
            RETURN_CODE rt;

            rt = IDT_Device.SharedController.ctls_displayOnlineAuthResult(true, null, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Display Online Result OK Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Display Online Result OK  failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Counterpart of btnOnlineOK that passes false. It has no id override, so it always
        /// targets the ident from getIdentValue.
        /// </summary>
        private void btnOnlineNotOK(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;

            rt = IDT_Device.SharedController.ctls_displayOnlineAuthResult(false, null, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Display Online Result Not OK Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Display Online Result Not OK  failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Reads the major configuration into config, which starts at 0 and is filled through the
        /// ref argument. The value is printed exactly as returned, with no one subtracted. It
        /// therefore matches the number sent by btnSaveMajorConfig_Click, not the combo box index.
        /// </summary>
        private void btnGetMajorConfig_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            int config = 0;
            rt = IDT_Device.SharedController.emv_getTerminalMajorConfiguration(ref config, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Kernel Major Config: " + config.ToString() + "  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Kernel Major Config failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Sends the contents of tbTerm as terminal data through ctls_setTerminalData. The success
        /// and failure text is the same as in btnSaveTermDEVICE_Click, so the output does not show
        /// which call was made.
        /// </summary>
        public void btnSaveTermCTLS_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            // This handler passes the text to Common.getByteArray without any checks of its own.
            byte[] vals = Common.getByteArray(Controls.tbTerm.Text.ToString());
            rt = IDT_Device.SharedController.ctls_setTerminalData(vals, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Terminal Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Save Terminal failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Reads the same tbTerm box as btnSaveTermCTLS_Click and differs only in calling
        /// device_setTerminalData.
        /// </summary>
        private void btnSaveTermDEVICE_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            byte[] vals = Common.getByteArray(Controls.tbTerm.Text.ToString());
            rt = IDT_Device.SharedController.device_setTerminalData(vals, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Terminal Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Save Terminal failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Saves the CAPK held in tbCAPKData with emv_setCAPK. btnSaveCAPKCTLS_Click sends the same
        /// bytes with ctls_setCAPK and prints the same messages, so the output does not say which
        /// one was written.
        /// </summary>
        private void btnSaveCAPK_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            byte[] vals = Common.getByteArray(Controls.tbCAPKData.Text.ToString());
            rt = IDT_Device.SharedController.emv_setCAPK(vals, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Save CAPK Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Save CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnSaveCAPKCTLS_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            byte[] vals = Common.getByteArray(Controls.tbCAPKData.Text.ToString());
            rt = IDT_Device.SharedController.ctls_setCAPK(vals, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Save CAPK Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Save CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Asks for the RID/Index of one CAPK, prefilled with a000009999, and fetches it with
        /// emv_retrieveCAPK. The answer takes one of three paths: the literal BYPASS ends the
        /// handler at once, an empty string falls into the empty branch and does nothing, and
        /// anything else is turned into bytes and sent.
        /// </summary>
        private void btnRetrieveCAPK_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string input = InputBox(
                                "Please enter RID/Index of CAPK to retrieve",
                                "CAPK",
                                "a000009999",
                                -1, -1, 0, "Retrieve CAPK");
            // Equals is an exact, case-sensitive comparison, so only the string BYPASS causes the
            // early return.
            if (input.Equals("BYPASS"))
            {
                return;
            }
            // An empty answer sends no command and writes no output.
            if (input.Length == 0)
            {

            }
            else
            {
                // val starts as null and is filled through the ref argument. It is read only on
                // success, where getHexStringFromBytes prints it.
                byte[] val = null;
                RETURN_CODE rt;
                rt = IDT_Device.SharedController.emv_retrieveCAPK(Common.getByteArray(input), ref val, ident);

                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Retrieve CAPK Successful:   " + Common.getHexStringFromBytes(val) + "  " + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Retrieve CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Same flow as btnRetrieveCAPK_Click but calls ctls_retrieveCAPK. The only difference in
        /// the prompt is a trailing space in the dialog's last argument.
        /// </summary>
        private void btnRetrieveCAPKCTLS_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string input = InputBox(
                                "Please enter RID/Index of CAPK to retrieve",
                                "CAPK",
                                "a000009999",
                                -1, -1, 0, "Retrieve CAPK ");
            if (input.Equals("BYPASS"))
            {
                return;
            }
            if (input.Length == 0)
            {

            }
            else
            {
                byte[] val = null;
                RETURN_CODE rt;
                rt = IDT_Device.SharedController.ctls_retrieveCAPK(Common.getByteArray(input), ref val, ident);

                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Retrieve CAPK Successful:   " + Common.getHexStringFromBytes(val) + "  " + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Retrieve CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Removes one CAPK with emv_removeCAPK, using the same BYPASS, empty and send handling as
        /// the retrieve handlers. No bytes come back, so only the return code is reported.
        /// </summary>
        private void btnRemoveCAPK_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string input = InputBox(
                                "Please enter RID/Index of CAPK to remove",
                                "CAPK",
                                "a000009999",
                                -1, -1, 0, "Remove CAPK");
            if (input.Equals("BYPASS"))
            {
                return;
            }
            if (input.Length == 0)
            {

            }
            else
            {
                RETURN_CODE rt;
                rt = IDT_Device.SharedController.emv_removeCAPK(Common.getByteArray(input), ident);

                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Remove CAPK Successful:  " + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Remove CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// The ctls_removeCAPK version of btnRemoveCAPK_Click, with identical prompt handling and
        /// messages.
        /// </summary>
        private void btnRemoveCAPKCTLS_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string input = InputBox(
                                "Please enter RID/Index of CAPK to remove",
                                "CAPK",
                                "a000009999",
                                -1, -1, 0, "Remove CAPK ");
            if (input.Equals("BYPASS"))
            {
                return;
            }
            if (input.Length == 0)
            {

            }
            else
            {
                RETURN_CODE rt;
                rt = IDT_Device.SharedController.ctls_removeCAPK(Common.getByteArray(input), ident);

                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Remove CAPK Successful:  " + "\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Remove CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Lists the stored CAPKs through emv_retrieveCAPKList. The returned buffer is walked in
        /// fixed 6-byte steps and each step is printed as one hex line. A 12-byte reply therefore
        /// yields two lines, for bytes 0 to 5 and 6 to 11.
        /// </summary>
        private void btnListCAPK_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            byte[] val = null;
            rt = IDT_Device.SharedController.emv_retrieveCAPKList(ref val, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("List CAPK Command Successful  " + "\r\n", ident);
                // A successful but empty reply prints No CAPKs Found instead of any entries.
                if (val.Length != 0)
                {
                    // Each 6-byte group is copied into its own array, so getHexStringFromBytes
                    // prints exactly one entry per line.
                    for (int i = 0; i < val.Length; i += 6)
                    {
                        byte[] arr = new byte[] { val[i], val[i + 1], val[i + 2], val[i + 3], val[i + 4], val[i + 5] };
                        tbOutputAppendText(Common.getHexStringFromBytes(arr) + " " + "\r\n", ident);
                    }
                }
                else
                {
                    tbOutputAppendText("No CAPKs Found  " + "\r\n", ident);
                }

            }
            else
            {
                tbOutputAppendText("List CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// The ctls_retrieveCAPKList version of the list. Unlike the emv list, an empty successful
        /// reply prints only the success line, with no No CAPKs Found message.
        /// </summary>
        private void btnListCAPKCTLS_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rt;
            byte[] val = null;
            rt = IDT_Device.SharedController.ctls_retrieveCAPKList(ref val, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("List CAPK Successful  " + "\r\n", ident);
                if (val.Length != 0)
                {
                    for (int i = 0; i < val.Length; i += 6)
                    {
                        byte[] arr = new byte[] { val[i], val[i + 1], val[i + 2], val[i + 3], val[i + 4], val[i + 5] };
                        tbOutputAppendText(Common.getHexStringFromBytes(arr) + " " + "\r\n", ident);
                    }
                }

            }
            else
            {
                tbOutputAppendText("List CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Removes every stored CAPK with emv_removeAllCAPK. The Please Wait line is written before
        /// the call because the call is synchronous, and its result is printed only after it
        /// returns.
        /// </summary>
        private void btnRemoveAllCAPK_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            tbOutputAppendText("Please Wait. Removing All CAPK...\r\n", ident);
            RETURN_CODE rt;

            rt = IDT_Device.SharedController.emv_removeAllCAPK(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Remove all CAPK Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Remove all CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// The ctls_removeAllCAPK version, with the same wait message and result handling.
        /// </summary>
        private void btnRemoveAllCAPKCTLS_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            tbOutputAppendText("Please Wait. Removing All CAPK...\r\n", ident);
            RETURN_CODE rt;

            rt = IDT_Device.SharedController.ctls_removeAllCAPK(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Remove all CAPK Successful:  " + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Remove all CAPK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Makes no device call. It only writes a message that the command is not supported on the
        /// terminal version.
        /// </summary>
        private void loadCTLSCAPKDisk()
        {
            string ident = getIdentValue();
            tbOutputAppendText("Command not supported on terminal version of uDemo", ident);
        }

        /// <summary>
        /// Runs _loadCTLSCAPK as a task on TaskScheduler.Default, which is the thread pool, and
        /// returns at once. CancellationToken.None means the task cannot be cancelled from here.
        /// The returned Task is not kept, so nothing in this method waits for it or observes its
        /// outcome.
        /// </summary>
        private void loadCTLSCAPK()
        {
            Task.Factory.StartNew(() =>
            {
                _loadCTLSCAPK();

            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }
    }
}
