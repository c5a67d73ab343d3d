/*
 * Handlers that read and write a card reader's DUKPT key settings, read its KSN, salt KCV and fuse
 * status, and set or read its poll mode. Each handler first gets the target device identifier from
 * getIdentValue. Some handlers then collect numbers through InputBox and range-check them. Each
 * makes a single call on IDT_Device.SharedController with that identifier and appends the outcome
 * to the output for the same device. On failure it prints the return code in hex with its text,
 * then calls checkLastExtendedErrorCode for further detail.
 */
using System;
using Terminal.Gui;

using IDTechSDK;

namespace USDKDemo
{
    //config commands
    partial class SDKDemo
    {
        /// <summary>
        /// Set DUKPT PEK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setDUKPTPEK(object sender, EventArgs e)
        {
            // The identifier is read once and reused for the device call and for every output
            // line, so all messages from this handler are tagged with the same device.
            string strDevice = getIdentValue();

            String strTemp = InputBox("Please enter Key Slot for PEK (0-9)\r\n", "Key Slot PEK", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set Keyslot DUKPT PEK", 1, 1);
            // A prompt result of "BYPASS" ends the handler before any value is parsed or sent to
            // the device.
            if (strTemp.Equals("BYPASS")) { return; }

            Byte byPEK = 0;
            // Convert.ToByte throws on non-numeric or empty text and on values outside 0-255. For
            // example, "300" overflows and lands in the catch, which reports the entry as invalid.
            try { byPEK = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            // Parsing alone admits 0-255; this narrows it to the ten slots offered in the prompt.
            // For example, "12" parses but is rejected here, and no device call is made.
            if (byPEK > 9) { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            byte[] byResponse = null;
            // The leading true selects the PEK slot. setDUKPTDEK makes the same call with false to
            // set the DEK slot.
            RETURN_CODE rt = IDT_Device.SharedController.config_setKeyslot_PEK_DEK(true, byPEK, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Set DUKPT PEK Successful\r\n" + Common.getHexStringFromBytes(byResponse) + "\r\n", strDevice); }
            else
            {
                // The return code is cast to UInt16 and printed in uppercase hex, so a value of
                // 255 reads "0xFF". The SDK's text for that code follows it.
                tbOutputAppendText("Set DUKPT PEK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                // The extended error is checked only after the basic code has been printed, so the
                // detailed reason appears below the summary line.
                checkLastExtendedErrorCode(strDevice);
            }

        }

        /// <summary>
        /// Set DUKPT DEK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setDUKPTDEK(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            // Same 0-9 slot prompt, parsing and range check as the PEK handler, applied to the
            // data encryption key slot.
            String strTemp = InputBox("Please enter Key Slot for DEK (0-9)\r\n", "Key Slot DEK", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set Keyslot DUKPT DEK", 1, 1);
            if (strTemp.Equals("BYPASS")) { return; }

            Byte byDEK = 0;
            try { byDEK = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            if (byDEK > 9) { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            byte[] byResponse = null;
            // false picks the DEK side of the shared PEK/DEK slot setter.
            RETURN_CODE rt = IDT_Device.SharedController.config_setKeyslot_PEK_DEK(false, byDEK, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Set DUKPT DEK Successful\r\n" + Common.getHexStringFromBytes(byResponse) + "\r\n", strDevice); }
            else
            {
                tbOutputAppendText("Set DUKPT DEK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get DUKPT PEK DEK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getDUKPTDEKPEK(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            Byte byPEKKeyslot = 0;
            Byte byDEKKeyslot = 0;
            // Both slot numbers are returned together through ref parameters; the zero initial
            // values are what is printed if the call leaves them unchanged.
            RETURN_CODE rt = IDT_Device.SharedController.config_getKeyslot_PEK_DEK(ref byPEKKeyslot, ref byDEKKeyslot, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // 0xFF is read as no slot assigned. Any other value is printed as a slot number,
                // including values above the 0-9 range the setters accept.
                if (byPEKKeyslot != 0xFF)
                { tbOutputAppendText("PEK Key Slot " + byPEKKeyslot + "\r\n", strDevice); }
                else
                { tbOutputAppendText("PEK Key Slot Does Not Exist\r\n", strDevice); }

                if (byDEKKeyslot != 0xFF)
                { tbOutputAppendText("DEK Key Slot " + byDEKKeyslot + "\r\n", strDevice); }
                else
                { tbOutputAppendText("DEK Key Slot Does Not Exist\r\n", strDevice); }
            }
            else
            {
                tbOutputAppendText("Get DUKPT PEK/DEK failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Check DUKPT Key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkDUKPTKey(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();

            // The prompt suggests index 5. Unlike the slot prompts, no range check follows
            // parsing, so any value from 0 to 255 goes to the device.
            String strTemp = InputBox("Please enter Key Index\r\n", "Key Index", "5", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Check DUKPT Key", 1, 1);
            if (strTemp.Equals("BYPASS")) { return; }

            Byte byIndex = 0;
            try { byIndex = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            byte[] byResponse = null;
            // On success the returned bytes are printed as a hex string, with no further decoding.
            RETURN_CODE rt = IDT_Device.SharedController.config_checkDUKPTKey(byIndex, ref byResponse, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Check DUKPT Key Successful\r\n" + Common.getHexStringFromBytes(byResponse) + "\r\n", strDevice); }
            else
            {
                tbOutputAppendText("Check DUKPT Key failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Set DEK Variant
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setDEK(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            String strTemp = InputBox("Please enter DEK Variant Type\r\n0 = Data Variant\r\n1=Pin Variant", "Variant Type", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DEK Variant Type", 1, 1);
            if (strTemp.Equals("BYPASS")) { return; }

            byte byDEK = 0;
            try { byDEK = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            // Only 0 (data variant) and 1 (PIN variant) are sent; any value of 2 or more is
            // rejected.
            if (byDEK < 0 || byDEK > 1) { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }

            RETURN_CODE rt = IDT_Device.SharedController.config_setDEKVariantType(byDEK, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Set DEK Variant Type Successful\r\n", strDevice); }
            else
            {
                tbOutputAppendText("Set DEK Variant Type failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get DEK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getDEK(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            byte byDEK = 0;
            // The current variant comes back through the ref parameter and is read by getDEK's
            // display logic below.
            RETURN_CODE rt = IDT_Device.SharedController.config_getDEKVariantType(ref byDEK, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Zero prints as data variant and every other value as PIN variant, so an
                // unexpected byte is also shown as PIN. This message has no trailing line break.
                tbOutputAppendText("Get DEK Variant Type Successful\r\n" + ((byDEK == 0) ? "Data Variant" : "Pin Variant"), strDevice);
            }
            else
            {
                tbOutputAppendText("Get DEK Variant Type failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }

        }

        /// <summary>
        /// Get DUKPT Attributes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getDUKPTAttribute(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();

            String strTemp = InputBox("Please enter Key Slot\r\n", "Key Slot", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "DUKPT Attribute", 1, 1);
            if (strTemp.Equals("BYPASS")) { return; }

            byte byKeySlot = 0;
            // A non-numeric or out-of-byte entry is rejected. Beyond that the slot is not
            // range-checked, and the device's reply decides whether the slot is valid.
            try { byKeySlot = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Key Slot\r\n", strDevice); return; }
            
            // Three outputs are filled by the attribute query below: management scheme, encryption
            // type and key usage.
            byte byEncryptionType = 0, byKeyManage = 0, byKeyUsage = 0;

            // The arguments are positional: management comes before encryption type, which is the
            // reverse of the declaration order above. Keep the ref order matched to the SDK
            // parameters when editing.
            RETURN_CODE rt = IDT_Device.SharedController.config_getDUKPT_DEK_Attribution(byKeySlot, ref byKeyManage, ref byEncryptionType, ref byKeyUsage, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get DUKPT Attribute Successful\r\n", strDevice);

                // Management 0 is shown as TDES, with the other two bytes read as output type and
                // data/PIN variant. Any nonzero management falls to the AES branch, where the same
                // two bytes mean working key type and key usage.
                if (byKeyManage == 0)
                {
                    tbOutputAppendText("Management = TDES\r\n", strDevice);
                    // Each value is tested against its known codes independently, and an unknown
                    // code prints no line at all. For example, encryption type 3 under TDES
                    // management omits the output line but still shows the variant.
                    if (byEncryptionType == 0)
                    { tbOutputAppendText("Output = TDES\r\n", strDevice); }
                    if (byEncryptionType == 1)
                    { tbOutputAppendText("Output = AES-128\r\n", strDevice); }
                    if (byEncryptionType == 2)
                    { tbOutputAppendText("Output = TransArmor\r\n", strDevice); }
                    if (byKeyUsage == 0)
                    { tbOutputAppendText("Variant = Data Key\r\n", strDevice); }
                    if (byKeyUsage == 1)
                    { tbOutputAppendText("Variant = Pin Key\r\n", strDevice); }
                }
                else
                {
                    tbOutputAppendText("Management = AES\r\n", strDevice);
                    // In the AES branch the encryption byte names the working key: 0, 1 and 2 map
                    // to TDES, TDES3 and AES-128. These match the choices offered by
                    // setDUKPTAttributeAES.
                    if (byEncryptionType == 0)
                        tbOutputAppendText("Working Key = TDES\r\n", strDevice);
                    if (byEncryptionType == 1)
                        tbOutputAppendText("Working Key = TDES3\r\n", strDevice);
                    if (byEncryptionType == 2)
                        tbOutputAppendText("Working Key = AES-128\r\n", strDevice);
                    // Key usage here has three readings, 0 to 2, against only two in the TDES
                    // branch, matching the usage prompt in setDUKPTAttributeAES.
                    if (byKeyUsage == 0)
                        { tbOutputAppendText("Key Usage = Encrypt/Decrypt\r\n", strDevice); }
                    if (byKeyUsage == 1)
                        { tbOutputAppendText("Key Usage = Encrypt\r\n", strDevice); }
                    if (byKeyUsage == 2)
                        { tbOutputAppendText("Key Usage = Decrypt\r\n", strDevice); }
                }
                
             }
            else
            {
                tbOutputAppendText("Get DUKPT Attribute failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Set DUKPT Attribute TDES
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setDUKPTAttributeTDES(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            // The last two InputBox arguments run 1, 2, 3 out of 3 across this handler's three
            // prompts.
            String strTemp = InputBox("Please enter Key Slot\r\n", "Key Slot", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DUKPT Attribute TDES", 1, 3);
            if (strTemp.Equals("BYPASS")) { return; }

            byte byKeySlot = 0;
            try { byKeySlot = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Key Slot\r\n", strDevice); return; }

            strTemp = InputBox("Please enter DUKPT Encryption Type\r\n0 = TDES\r\n1 = AES\r\n2 = TransArmor", "Encryption Type", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DUKPT Attribute TDES", 2, 3);
            // "BYPASS" at any of the three prompts abandons the whole sequence. Nothing is sent
            // unless all three values are entered and pass their checks.
            if (strTemp.Equals("BYPASS")) { return; }
            byte byEncType = 0;
            try { byEncType = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Encryption Type\r\n", strDevice); return; }
            // Encryption type must be 0-2 here and the variant must be 0-1 below, matching the
            // choices listed in each prompt.
            if (byEncType < 0 || byEncType > 2) { tbOutputAppendText("Invalid Encryption Type\r\n", strDevice); return; }

            strTemp = InputBox("Please enter Variant Type\r\n0 = Data Key\r\n1 = PIN Key", "Variant Type", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DUKPT Attribute TDES", 3, 3);
            if (strTemp.Equals("BYPASS")) { return; }
            byte byKeyVariant = 0;
            try { byKeyVariant = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Variant\r\n", strDevice); return; }
            if (byKeyVariant < 0 || byKeyVariant > 1) { tbOutputAppendText("Invalid Variant\r\n", strDevice); return; }

            // The slot, encryption type and variant go to the TDES form of the attribute setter.
            // getDUKPTAttribute shows them under its TDES-management branch.
            RETURN_CODE rt = IDT_Device.SharedController.config_setDUKPT_DEK_Attribution_TDES(byKeySlot, byEncType, byKeyVariant, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Set DUKPT Attribute TDES Successful\r\n", strDevice); }
            else
            {
                tbOutputAppendText("Set DUKPT Attribute TDES failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Set DUKPT Attribute AES
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setDUKPTAttributeAES(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();

            String strTemp = InputBox("Please enter Key Slot\r\n", "Key Slot", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DUKPT Attribute AES", 1, 3);
            if (strTemp.Equals("BYPASS")) { return; }

            byte byKeySlot = 0;
            try { byKeySlot = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Key Slot\r\n", strDevice); return; }

            // The working key takes 0-2 and usage takes 0-2 below. These are the codes
            // getDUKPTAttribute decodes in its AES branch.
            strTemp = InputBox("Please enter DUKPT Working Key\r\n0 = TDES\r\n1 = TDES3\r\n2 = AES-128", "Working Key", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DUKPT Attribute AES", 2, 3);
            if (strTemp.Equals("BYPASS")) { return; }
            byte byKeyWorking = 0;
            try { byKeyWorking = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Working Key\r\n", strDevice); return; }
            // A value of 3 or more is rejected before the usage prompt appears, so the user is not
            // asked for usage after a bad working key.
            if (byKeyWorking < 0 || byKeyWorking > 2) { tbOutputAppendText("Invalid Working Key\r\n", strDevice); return; }

            strTemp = InputBox("Please enter Key Usage\r\n0 = Encryption/Decryption\r\n1 = Encryption\r\n2 = Decryption", "Key Usage", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DUKPT Attribute AES", 3, 3);
            if (strTemp.Equals("BYPASS")) { return; }
            byte byKeyUsage = 0;
            try { byKeyUsage = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Key Usage\r\n", strDevice); return; }
            if (byKeyUsage < 0 || byKeyUsage > 2) { tbOutputAppendText("Key Usage\r\n", strDevice); return; }

            // The slot, working key and usage go to the AES form of the attribute setter.
            RETURN_CODE rt = IDT_Device.SharedController.config_setDUKPT_DEK_Attribution_AES(byKeySlot, byKeyWorking, byKeyUsage, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Set DUKPT Attribute AES Successful\r\n", strDevice); }
            else
            {
                tbOutputAppendText("Set DUKPT Attribute AES failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Set DUKPT Encryption
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setDUKPT(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            // This sets one encryption type with no key slot. Its 0-2 codes are the same as the
            // TDES attribute's encryption type.
            String strTemp = InputBox("Please enter DUKPT Encryption Type\r\n0 = TDES\r\n1 = AES\r\n2 = TransArmor", "Encryption Type", "0", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set DUKPT Encryption Type", 1, 1);
            if (strTemp.Equals("BYPASS")) { return; }

            byte byEncType = 0;
            try { byEncType = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            if (byEncType < 0 || byEncType > 2) { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }

            RETURN_CODE rt = IDT_Device.SharedController.config_setDUKPTEncryptionType(byEncType, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Set DUKPT Encryption Type Successful\r\n", strDevice); }
            else
            {
                tbOutputAppendText("Set DUKPT Encryption Type failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get DUKPT Encryption
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getDUKPT(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            byte byEncType = 0;
            RETURN_CODE rt = IDT_Device.SharedController.config_getDUKPTEncryptionType(ref byEncType, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The type starts as "Unknown", so a value outside 0-2 still produces a readable
                // line instead of being skipped.
                String encType = "Unknown";
                if (byEncType == 0) encType = "TDES";
                if (byEncType == 1) encType = "AES";
                if (byEncType == 2) encType = "TransArmor";
                tbOutputAppendText("Get DUKPT Encryption Type Successful\r\n" +"Encryption: "+ encType, strDevice);
            }
            else
            {
                tbOutputAppendText("Get DUKPT Encryption Type failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get 1050 SRK Fuse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void get1050FuseStatus(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();

            Byte[] byResp = null;
            String productName = "RT1050";
            // The default chip name changes only when currentFlags is present and reports Gen 3.
            // The name is used only to label the messages below.
            if (currentFlags != null && currentFlags.Gen == 3) productName = "RT1052";

            RETURN_CODE rt = IDT_Device.SharedController.device_get1050FuseStatus(ref byResp, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // A successful call with an empty array is reported as an unprogrammed fuse;
                // non-empty data is printed in hex.
                if (byResp.Length > 0)
                {
                    tbOutputAppendText("Get " + productName + " SRK Fuse Status Successful\r\n" +
                        "Data: " + Common.getHexStringFromBytes(byResp), strDevice);
                }
                else
                {
                    tbOutputAppendText("Get " + productName + " SRK Fuse Status Successful\r\n" +
                        "SRK fuse has not been programmed", strDevice);
                }
                
            }
            else
            {
                tbOutputAppendText("Get " + productName + " SRK Fuse Status failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get DUKPT KSN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getDUKPTKSN(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            Byte[] byResp = null;
            // The KSN bytes are printed as hex exactly as returned, with no length check.
            RETURN_CODE rt = IDT_Device.SharedController.config_getDUKPT_KSN(ref byResp, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Get DUKPT KSN Successful\r\n" + "KSN: " + Common.getHexStringFromBytes(byResp), strDevice); }
            else
            {
                tbOutputAppendText("Get DUKPT KSN failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get Salt KCV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getSaltKCV(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            Byte[] byResp = null;
            // The KCV bytes are printed as hex exactly as returned.
            RETURN_CODE rt = IDT_Device.SharedController.config_getSalt_KCV(ref byResp, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            { tbOutputAppendText("Get Salt KCV Successful\r\n" + "KCV: " + Common.getHexStringFromBytes(byResp), strDevice); }
            else
            {
                tbOutputAppendText("Get Salt KCV failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Set Poll Mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setPollMode(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            // The prompt default is empty, so accepting it unchanged makes Convert.ToByte throw
            // and gives "Invalid Entry". A mode must be typed.
            String strTemp = InputBox("Please enter Poll Mode\r\n", "Poll Mode", "", -1, -1, DialogInputTypeEnum.NUMBER_INPUT, "Set Poll Mode", 1, 1);
            if (strTemp.Equals("BYPASS")) { return; }

            Byte byPollMode = 0;
            try { byPollMode = Convert.ToByte(strTemp); }
            catch { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }
            // Modes 0-4 are accepted. The dedicated buttons send fixed values: 0 for auto and 1
            // for on demand.
            if (byPollMode < 0 || byPollMode > 4) { tbOutputAppendText("Invalid Entry\r\n", strDevice); return; }

            RETURN_CODE rt = IDT_Device.SharedController.device_setPollMode(byPollMode, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Poll Mode Successful\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Set Poll Mode failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get Pool Mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getPollMode(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            byte mode = 0;
            // The mode comes back through the ref parameter and is printed as a plain decimal
            // number, for example "= 1".
            RETURN_CODE rt = IDT_Device.SharedController.device_getPollMode(ref mode, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Poll Mode Auto Successful = " + mode + "\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Get Poll Mode Auto failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Set Poll Mode On Demand
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPollOnDemand_Click(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            // Mode 1 is sent without a prompt; btnAutoPoll_Click sends 0 through the same call.
            RETURN_CODE rt = IDT_Device.SharedController.device_setPollMode(1, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Poll On Demand Successful\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Poll On Demand failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }
    }
}
