/*
 * Click handlers and one helper in the demo form read or change a device's AID lists, application
 * data, terminal data, configuration groups and its transaction, CRL and exemption logs through
 * IDT_Device.SharedController. Each handler follows one path: getIdentValue supplies the
 * identification string that goes to the SDK call and to each tbOutputAppendText line, any
 * text-box input is converted to bytes with Common.getByteArray, and the returned RETURN_CODE
 * chooses between a success report and an error report. Every error report prints the code as hex
 * with errorCode.getErrorString in color_error and is followed by checkLastExtendedErrorCode for
 * the same identification. Returned TLV buffers are shown as a hex string and through tlvToValues.
 * No field is written here; the handlers share only the form's controls and the selected
 * identification.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IDTechSDK;


namespace USDKDemo
{
    partial class SDKDemo
    {
        /// <summary>
        /// Asks the device for the module list of the given ADF_TYPE and prints each entry. list
        /// starts null and is filled through the ref argument, so a SUCCESS with a null or empty
        /// list is handled on its own branch before any loop runs.
        /// </summary>
        private void RetrieveModuleInformation(ADF_TYPE type)
        {
            // getIdentValue is read once, and the same string is passed to the SDK call and to
            // every output line this method writes.
            string identification = getIdentValue();

            List<ADF_Info> list = null;
            RETURN_CODE rt = IDT_Device.SharedController.adf_getModuleInfo(type, ref list, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                if (list == null || list.Count == 0)
                {
                    // An empty result counts as success: it is printed in the normal color, and
                    // checkLastExtendedErrorCode is not called.
                    tbOutputAppendText("Get Module Info success, but no module info found  \r\n", identification);
                    return;
                }
                else
                {
                    // index is post-incremented inside the label, so the first module prints as
                    // "Module 0", the second as "Module 1", and so on.
                    int index = 0;
                    foreach (ADF_Info current in list)
                    {
                        tbOutputAppendText("Module " + index++.ToString() + "  \r\n", identification);
                        // Each field is printed twice: in decimal via ToString, and as 0x plus
                        // eight lowercase, zero-padded hex digits. A size of 4096 therefore shows
                        // as "4096 / 0x00001000".
                        tbOutputAppendText("  TYPE =  " + current.type.ToString() + " / " + string.Format("0x{0:x8}", current.type) + "  \r\n", identification);
                        tbOutputAppendText("  ADDRESS =  " + current.address.ToString() + " / " + string.Format("0x{0:x8}", current.address) + "  \r\n", identification);
                        tbOutputAppendText("  SIZE =  " + current.size.ToString() + " / " + string.Format("0x{0:x8}", current.size) + "  \r\n", identification);
                    }
                    return;
                }

            }
            else
            {
                // The RETURN_CODE is cast to ushort before {0:X}, so it prints as unpadded
                // uppercase hex. A value of 255 becomes "0xFF", followed by the
                // errorCode.getErrorString text, and checkLastExtendedErrorCode then runs for the
                // same identification.
                tbOutputAppendText("Get Module Info failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }



        /// <summary>
        /// Lists the AIDs held on the emv_ side. The array of byte arrays comes back through ref,
        /// and convertAidResponse renders each entry on its own output line.
        /// </summary>
        private void btnListAid_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            byte[][] aid = null;
            RETURN_CODE rt = IDT_Device.SharedController.emv_retrieveAIDList(ref aid, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("List AID Successful  \r\n", sDevName);
                // aid.Count<byte[]>() is the LINQ count and equals aid.Length here. With a null or
                // empty array only the success line appears and no AID lines follow.
                if ((aid != null) && (aid.Count<byte[]>() > 0))
                {
                    for (int j = 0; j < aid.Length; j++)
                    {
                        byte[] bytes = aid[j];
                        tbOutputAppendText(convertAidResponse(bytes) + " \r\n", sDevName);
                    }
                }
            }
            else
            {
                tbOutputAppendText("List AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
            }
        }

        /// <summary>
        /// Same flow as btnListAid_Click but through ctls_retrieveAIDList. The output text is
        /// identical, so the log alone does not show which list was read.
        /// </summary>
        private void btnListAidCTLS_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            byte[][] aid = null;
            RETURN_CODE rt = IDT_Device.SharedController.ctls_retrieveAIDList(ref aid, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("List AID Successful  \r\n", sDevName);
                if ((aid != null) && (aid.Count<byte[]>() > 0))
                {
                    for (int i = 0; i < aid.Length; i++)
                    {
                        byte[] bytes = aid[i];
                        tbOutputAppendText(convertAidResponse(bytes) + " \r\n", sDevName);
                    }
                }
            }
            else
            {
                tbOutputAppendText("List AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
            }
        }
          /// <summary>
          /// Uses device_retrieveAIDList and differs from the two handlers above only in that call
          /// and in its "List All AIDs" wording.
          /// </summary>
          private void btnListAidALL_Click(object sender, EventArgs e)
{
    string sDevName = getIdentValue();
    byte[][] aid = null;
    RETURN_CODE rt = IDT_Device.SharedController.device_retrieveAIDList(ref aid, sDevName);
    if (rt == RETURN_CODE.SUCCESS)
    {
        tbOutputAppendText("List All AIDs Successful  \r\n", sDevName);
        if ((aid != null) && (aid.Count<byte[]>() > 0))
        {
                            for (int i = 0; i < aid.Length; i++)
                            {
                                byte[] bytes = aid[i];
                                tbOutputAppendText(convertAidResponse(bytes) + " \r\n", sDevName);
                            }
        }
    }
    else
    {
        tbOutputAppendText("List All AIDs failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
        checkLastExtendedErrorCode(sDevName);
    }
}

        /// <summary>
        /// The AID typed in tbAid is converted to bytes and sent to emv_retrieveApplicationData.
        /// The TLV reply arrives through the ref argument.
        /// </summary>
        private void btnRetrieveAid_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            byte[] tlvResponse = null;
            string aid = Controls.tbAid.Text.ToString();
            RETURN_CODE rt = IDT_Device.SharedController.emv_retrieveApplicationData(Common.getByteArray(aid), ref tlvResponse, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                // A SUCCESS with no bytes is reported as "no data found" and still appends
                // tlvToValues of that null or empty buffer. Only a non-empty reply gets the raw
                // hex dump followed by the decoded tag values.
                if (tlvResponse == null || tlvResponse.Length == 0)
                {
                    tbOutputAppendText("Command executed successfully, but no data found for that AID\r\n" + tlvToValues(tlvResponse), sDevName);
                    return;
                }
                tbOutputAppendText("Retrieve AID Successful- TLV:   \r\n" + Common.getHexStringFromBytes(tlvResponse) + "  \r\n\r\nTag Values\r\n" + tlvToValues(tlvResponse), sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Retrieve AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }

        /// <summary>
        /// Contactless counterpart of btnRetrieveAid_Click. rt starts as SUCCESS but is always
        /// overwritten by the ctls_retrieveApplicationData result before it is tested.
        /// </summary>
        private void btnRetrieveAidCTLS_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            byte[] tlvResponse = null;
            RETURN_CODE rt = RETURN_CODE.SUCCESS;
            string aid = Controls.tbAid.Text.ToString();

            rt = IDT_Device.SharedController.ctls_retrieveApplicationData(Common.getByteArray(aid), ref tlvResponse, sDevName);

            if (rt == RETURN_CODE.SUCCESS)
            {
                if (tlvResponse == null || tlvResponse.Length == 0)
                {
                    tbOutputAppendText("Command executed successfully, but no data found for that AID\r\n" + tlvToValues(tlvResponse), sDevName);
                    return;
                }
                tbOutputAppendText("Retrieve AID Successful- TLV:   \r\n" + Common.getHexStringFromBytes(tlvResponse) + "  \r\n\r\nTag Values\r\n" + tlvToValues(tlvResponse), sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Retrieve AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }


        /// <summary>
        /// Removes the application data for the AID in tbAid through the emv_ call. Nothing is read
        /// back, so success means only that the SDK returned SUCCESS.
        /// </summary>
        private void btnRemoveAid_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            string aid = Controls.tbAid.Text.ToString();
            RETURN_CODE rt = IDT_Device.SharedController.emv_removeApplicationData(Common.getByteArray(aid), sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Remove AID Successful:  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Remove AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }

        /// <summary>
        /// Same as btnRemoveAid_Click but through ctls_removeApplicationData, with the same
        /// messages.
        /// </summary>
        private void btnRemoveAidCTLS_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            string aid = Controls.tbAid.Text.ToString();
            RETURN_CODE rt = IDT_Device.SharedController.ctls_removeApplicationData(Common.getByteArray(aid), sDevName);

            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Remove AID Successful:  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Remove AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }

        /// <summary>
        /// The emv_ save takes two inputs: the AID from tbAid and its data from tbAidData, each
        /// converted separately with Common.getByteArray.
        /// </summary>
        private void btnSaveAID_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            string aid = Controls.tbAid.Text.ToString();
            byte[] aidData = Common.getByteArray(Controls.tbAidData.Text.ToString());
            byte[] aidbytes = Common.getByteArray(aid);
            RETURN_CODE rt = IDT_Device.SharedController.emv_setApplicationData(aidbytes, aidData, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Save AID Successful:  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Save AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }
        /// <summary>
        /// Unlike btnSaveAID_Click, ctls_setApplicationData receives only the tbAidData bytes, and
        /// tbAid is not read. This handler falls through to the end instead of returning inside
        /// each branch, with the same effect.
        /// </summary>
        private void btnSaveAIDCTLS_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            byte[] aidData = Common.getByteArray(Controls.tbAidData.Text.ToString());
            RETURN_CODE rt = IDT_Device.SharedController.ctls_setApplicationData(aidData, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Save AID Successful:  \r\n", sDevName);
            }
            else
            {
                tbOutputAppendText("Save AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
            }
        }
        /// <summary>
        /// Reuses tbAidData as the source of the bytes passed to ctls_setConfigurationGroup, so
        /// whatever is typed there is sent as a configuration group.
        /// </summary>
        private void btnSaveConfiguration_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            byte[] aidData = Common.getByteArray(Controls.tbAidData.Text.ToString());
            RETURN_CODE rt = IDT_Device.SharedController.ctls_setConfigurationGroup(aidData, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Save Configuration Group Successful:  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Save Configuration Group failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }



        #region Contactless: Activate Transaction
        /// <summary>
        /// Starts a contactless transaction using TLV bytes from tbActivateTLV and a timeout in
        /// seconds from tbActiveTimeout. The timeout is checked before any SDK call, so bad input
        /// never reaches the device.
        /// </summary>
        private void activateTransaction()
        {
            string sDevName = getIdentValue();
            byte[] tlvData = Common.getByteArray(Controls.tbActivateTLV.Text.ToString());
            // 15 is only an initial value. The parse below either replaces it or makes the method
            // return, so 15 is never sent as a fallback.
            int iTimeout = 15;
            try
            {
                // Convert.ToInt32 throws FormatException on text such as "abc" and
                // OverflowException on numbers beyond int. Both land in the bare catch, which
                // prints "Invalid timeout" and stops.
                iTimeout = Convert.ToInt32(Controls.tbActiveTimeout.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid timeout  \r\n", sDevName);
                return;
            }
            // The accepted range is 1 to 255 inclusive. "30" passes, while "0" and "300" get a
            // message and no call is made.
            if (iTimeout < 1 || iTimeout > 255)
            {
                tbOutputAppendText("Timeout must be between 1 and 255 seconds  \r\n", sDevName); return;
            }

            // Both boolean arguments are passed as false. A SUCCESS here only reports that the
            // transaction started; this method reads no transaction result.
            RETURN_CODE rt = IDT_Device.SharedController.ctls_activateTransaction(iTimeout, tlvData, false, false, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Activate Transaction Started Successfully  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Activate Transaction failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }

        #endregion

        #region Remove AIDs
        /// <summary>
        /// Removes all emv_ application data. The wait message is appended before
        /// emv_removeAllApplicationData is called, so it appears first, and the result line follows
        /// once the call returns.
        /// </summary>
        private void btnRemoveAids_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            tbOutputAppendText("Please Wait. Removing All AID...\r\n", sDevName);
            RETURN_CODE rt = IDT_Device.SharedController.emv_removeAllApplicationData(sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Remove all AID Successful:  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Remove all AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }
      
        

        #endregion

        #region Terminal

        /// <summary>
        /// Reads terminal information through device_terminalInfo. Unlike the AID retrieval
        /// handlers there is no empty-reply branch, so a SUCCESS always prints the hex dump and
        /// tlvToValues of whatever came back.
        /// </summary>
        private void btnterminalinfo(object sender, EventArgs e)

        {


            string identification = getIdentValue();
            byte[] tlvResponse = null;
            RETURN_CODE rt = IDT_Device.SharedController.device_terminalInfo(ref tlvResponse, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Retrieve Terminal Info Successful- TLV:   \r\n" + Common.getHexStringFromBytes(tlvResponse) + "  \r\n\r\nTag Values\r\n" + tlvToValues(tlvResponse), identification);
                return;
            }
            else
            {
                tbOutputAppendText("Retrieve Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }





        }



        /// <summary>
        /// Reads terminal data with the emv_ call and prints the hex dump and decoded tag list. The
        /// two handlers below differ only in using the ctls_ and device_ calls, and all three share
        /// the same messages.
        /// </summary>
        private void btnRetriveTerm_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            byte[] tlvResponse = null;
            RETURN_CODE rt = IDT_Device.SharedController.emv_retrieveTerminalData(ref tlvResponse, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Retrieve Terminal Successful- TLV:   \r\n" + Common.getHexStringFromBytes(tlvResponse) + "  \r\n\r\nTag Values\r\n" + tlvToValues(tlvResponse), identification);
                return;
            }
            else
            {
                tbOutputAppendText("Retrieve Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// ctls_ variant of the terminal data read; the output cannot be told apart from the emv_
        /// one.
        /// </summary>
        private void btnRetriveTermCTLS_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            byte[] tlvResponse = null;
            RETURN_CODE rt = IDT_Device.SharedController.ctls_retrieveTerminalData(ref tlvResponse, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Retrieve Terminal Successful- TLV:   \r\n" + Common.getHexStringFromBytes(tlvResponse) + "  \r\n\r\nTag Values\r\n" + tlvToValues(tlvResponse), identification);
                return;
            }
            else
            {
                tbOutputAppendText("Retrieve Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }
        /// <summary>
        /// device_ variant of the terminal data read, with the same output format.
        /// </summary>
        private void btnRetriveTermDEVICE_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            byte[] tlvResponse = null;
            RETURN_CODE rt = IDT_Device.SharedController.device_retrieveTerminalData(ref tlvResponse, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Retrieve Terminal Successful- TLV:   \r\n" + Common.getHexStringFromBytes(tlvResponse) + "  \r\n\r\nTag Values\r\n" + tlvToValues(tlvResponse), identification);
                return;
            }
            else
            {
                tbOutputAppendText("Retrieve Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Removes terminal data through the emv_ call. It takes only the identification and reads
        /// no text box.
        /// </summary>
        private void btnRemoveTerm_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.emv_removeTerminalData(identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Remove Terminal Data Successful:  \r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("Remove Terminal Data failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Sends the tbTerm bytes to emv_addTerminalData. btnSaveTerm_Click, btnTrySaveTerm_Click
        /// and btnSaveTermVP8800_Click send the same text box through other calls.
        /// </summary>
        private void btnAddTerm_Click(object sender, EventArgs e)
        {

            string sDevName = getIdentValue();
            byte[] byterm = Common.getByteArray(Controls.tbTerm.Text.ToString());
            RETURN_CODE rt = IDT_Device.SharedController.emv_addTerminalData(byterm, sDevName);

            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Add Terminal Data Successful:  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Add Terminal Data Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }
        /// <summary>
        /// Sends the tbTerm bytes through emv_trySetTerminalData, which returns two extra buffers
        /// by ref: the rejected TLV and the converted TLV. The boolean argument is passed as false.
        /// </summary>
        private void btnTrySaveTerm_Click(object sender, EventArgs e)
        {
            String identification = getIdentValue();
            byte[] rejected = null;
            byte[] converted = null;
            byte[] terminalData = Common.getByteArray(Controls.tbTerm.Text.ToString());
            RETURN_CODE rt = IDT_Device.SharedController.emv_trySetTerminalData(terminalData, ref rejected, ref converted, false, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Set Terminal Successful:  \r\n", identification);
                // Each extra buffer is printed only when it is non-null and non-empty, so a plain
                // success shows just the first line.
                if (rejected != null && rejected.Length > 0)
                    tbOutputAppendText("Rejected TLV: " + Common.getHexStringFromBytes(rejected) + "  \r\n", identification);
                if (converted != null && converted.Length > 0)
                    tbOutputAppendText("Converted TLV: " + Common.getHexStringFromBytes(converted) + "  \r\n", identification);

                return;
            }
            else
            {
                tbOutputAppendText("Save Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }
        /// <summary>
        /// Asks for a configuration number with InputBox, then sends the tbTerm bytes to
        /// emv_setTerminalDataVP8800 along with that number.
        /// </summary>
        private void btnSaveTermVP8800_Click(object sender, EventArgs e)
        {
            String identification = getIdentValue();

            String sConfigNum = InputBox(
              "Please enter configuration number (1-4)", 
              "Config",
              "2",
              -1,
              -1,
              1,
              "Set Terminal Data",
              1,
              1
             );      
            
            // If InputBox returns the string "BYPASS", the handler ends silently with no output.
            if (sConfigNum.Equals("BYPASS")) {
                return;
            }
            int iConfigNum = 0;

            // A failed parse is swallowed and leaves iConfigNum at 0, which the inclusive 1–4
            // check then rejects. Both "x" and "5" print "Configuration Value Not Valid" and skip
            // the SDK call, while "3" goes on.
            try { iConfigNum = Convert.ToInt32(sConfigNum); } catch { }

            if (iConfigNum < 1 || iConfigNum > 4)
            {
                tbOutputAppendText("Configuration Value Not Valid", identification); return;
            }

            byte[] terminalData = Common.getByteArray(Controls.tbTerm.Text.ToString());

            RETURN_CODE rt = IDT_Device.SharedController.emv_setTerminalDataVP8800(terminalData, iConfigNum, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Set Terminal Successful:  \r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("Save Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Plain terminal data save through emv_setTerminalData, using the tbTerm bytes and
        /// returning no extra buffers.
        /// </summary>
        private void btnSaveTerm_Click(object sender, EventArgs e)
        {
            string sDevName = getIdentValue();
            byte[] terminalData = Common.getByteArray(Controls.tbTerm.Text.ToString());
            RETURN_CODE rt = IDT_Device.SharedController.emv_setTerminalData(terminalData, sDevName);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Set Terminal Successful:  \r\n", sDevName);
                return;
            }
            else
            {
                tbOutputAppendText("Save Terminal failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", sDevName, color_error);
                checkLastExtendedErrorCode(sDevName);
                return;
            }
        }
        /// <summary>
        /// Reads the CRL status into crlLogStatus. The array starts empty and is replaced through
        /// ref, and its hex string is then split into three fixed fields.
        /// </summary>
        private void btnCRLStatus_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            byte[] crlLogStatus = new byte[0];
            RETURN_CODE rt = IDT_Device.SharedController.emv_getCRLStatus(ref crlLogStatus, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("CRL Status:   \r\n", identification);
                // The fields sit at characters 0–7, 8–15 and 16–23 of the hex string and are
                // printed as raw hex, not as numbers. A string shorter than 24 characters makes
                // Substring throw ArgumentOutOfRangeException, and nothing here catches it.
                String statusString = Common.getHexStringFromBytes(crlLogStatus);
                tbOutputAppendText("Version Number: " + statusString.Substring(0, 8) + "  \r\n", identification);
                tbOutputAppendText("Number of Records: " + statusString.Substring(8, 8) + "  \r\n", identification);
                tbOutputAppendText("Size of Record: " + statusString.Substring(16, 8) + "  \r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("CRL Status failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Fetches one transaction log record and the count of records still remaining, both
        /// through ref arguments. The record is printed as raw hex and the count in decimal.
        /// </summary>
        private void btngetLogRecord_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            byte[] record = new byte[0];
            int remainingRecords = 0;
            RETURN_CODE rt = IDT_Device.SharedController.emv_getTransactionLogRecord(ref record, ref remainingRecords, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Number of Records Remaining: " + remainingRecords.ToString() + "  \r\n", identification);
                tbOutputAppendText("Transaction Log Record: " + Common.getHexStringFromBytes(record) + "  \r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("Transaction Log Record Status failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Removes the transaction amount log through the emv_ call; only the identification is
        /// sent.
        /// </summary>
        private void btnRemoveTransactionAmountLog_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            RETURN_CODE rt = IDT_Device.SharedController.emv_removeTransactionAmountLog(identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Remove Transaction Amount Log Successfully\r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("Remove Transaction Amount Log failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Applies the same three-field split as btnCRLStatus_Click to the transaction log status
        /// from emv_getTransactionLogStatus, with the same 24-character minimum.
        /// </summary>
        private void btnGetLogStatus_Click(object sender, EventArgs e)
        {
            string identification = getIdentValue();
            byte[] logStatus = new byte[0];
            RETURN_CODE rt = IDT_Device.SharedController.emv_getTransactionLogStatus(ref logStatus, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Transaction Log Status:   \r\n", identification);
                String statusString = Common.getHexStringFromBytes(logStatus);
                tbOutputAppendText("Version Number: " + statusString.Substring(0, 8) + "  \r\n", identification);
                tbOutputAppendText("Number of Records: " + statusString.Substring(8, 8) + "  \r\n", identification);
                tbOutputAppendText("Size of Record: " + statusString.Substring(16, 8) + "  \r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("Transaction Log Status failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Exemption log counterpart of btnGetLogStatus_Click. It uses emv_getExemptionLogStatus
        /// with the same fixed offsets and length requirement.
        /// </summary>
        private void btnExemptionStatus_Click(object sender, EventArgs e)
        {
            String identification = getIdentValue();
            byte[] logStatus = new byte[0];
            RETURN_CODE rt = IDT_Device.SharedController.emv_getExemptionLogStatus(ref logStatus, identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Exemption Log Status:   \r\n", identification);
                var statusString = Common.getHexStringFromBytes(logStatus);
                tbOutputAppendText("Version Number: " + statusString.Substring(0, 8) + "  \r\n", identification);
                tbOutputAppendText("Number of Records: " + statusString.Substring(8, 8) + "  \r\n", identification);
                tbOutputAppendText("Size of Record: " + statusString.Substring(16, 8) + "  \r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("Exemption Log Status failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        /// <summary>
        /// Clears the transaction log through emv_clearTransactionLog, which takes only the
        /// identification.
        /// </summary>
        private void btnClearLog_Click(object sender, EventArgs e)
        {
            String identification = getIdentValue();
            byte[] terminalData = Common.getByteArray(Controls.tbTerm.Text.ToString());
            RETURN_CODE rt = IDT_Device.SharedController.emv_clearTransactionLog(identification);
            if (rt == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Clear Transaction Log Successful:  \r\n", identification);
                return;
            }
            else
            {
                tbOutputAppendText("Clear Transaction Log failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identification, color_error);
                checkLastExtendedErrorCode(identification);
                return;
            }
        }

        #endregion
    }
}
