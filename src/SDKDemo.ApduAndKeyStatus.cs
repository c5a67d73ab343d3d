/*
 * Button handlers for a demo form that drive a card-reader device through the SDK. Each one reads
 * the target device identifier from getIdentValue, makes one call on IDT_Device.SharedController,
 * and writes the outcome to the output pane with tbOutputAppendText. On failure, each handler
 * prints the return code in hex with its text from errorCode.getErrorString and then calls
 * checkLastExtendedErrorCode for more detail. The handlers keep no state of their own; they share
 * only the SDK controller, the identifier and the output pane. The key-status handler does the
 * most work, decoding the returned byte array differently for each device type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

using IDTechSDK;

namespace USDKDemo
{
    partial class SDKDemo
    {
        /// <summary>
        /// Prompts on the device for an amount, with every argument fixed in code and nothing asked
        /// of the user. The hex text in strPublicKey is turned into bytes by Common.getByteArray
        /// and handed to the SDK unchanged.
        /// </summary>
        private void btnpinAmountEntry_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();
            string strPublicKey = "A5E127FF41A1EB69C542BB033AA8CBA9085C45731BC476515294459E5FA1965E701C2D6E4C21718B0FF8895B5BC98E8AB321FB5A09EABA985DE8A6F7B9CF74381DBFB9F2360B3CA31F41EE8DFC7B48055AFDDE6D592F3F444C8432370741E6B6B1F94FC5A3FD4BF63242C4EB1C73A1721137988090F7EB767DDBE2BF04DFCFC3B9DB62B04AB3E7B4F2FBE64C7D01D02FD8CD5FE9D6755C8FD784987A76AC473F2E000A097C0313C85180C061D83CD462728B2C044E1F31040361909D24FA9F93B0427A39B18CC06F4CE57C900A0D484A41F662DA3276F38BE11BD0190CE7E88D2D3063C46AE7871B3AE8C2BAD14A3114C47FBC641C7B574FE9416413688FB0D1";
            RETURN_CODE rt = IDT_Device.SharedController.pin_promptForAmountInput("Enter cash value", Common.getByteArray(strPublicKey), false, 1, 15, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Prompt for Amount Entry Command Successful\r\n", identifier);
            }
            else
            {
                // The return code is cast to ushort and formatted with {0:X}, which adds no zero
                // padding, so a code of 0x0F01 prints as 0xF01. checkLastExtendedErrorCode runs
                // only after the line above has been written, so its detail appears below the main
                // error.
                tbOutputAppendText("Prompt for Key Amount Command Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);                
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Asks the user for a timeout, then starts a key-entry prompt on the device with that
        /// timeout. Most of the handler validates the typed text before any device call is made.
        /// </summary>
        private void btnpinKeyEntry2_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            string timeout = InputBox("Please enter timeout value in seconds (5 - 180)", "Timeout", "30", -1, -1, 1, "Prompt Key Input", 1, 1);

            // A result of "BYPASS" from InputBox ends the handler without writing anything. An
            // empty string is reported as a missing timeout. Neither case reaches the device.
            if (timeout.Equals("BYPASS"))
            { return; }
            else if (timeout.Length == 0)
            {
                tbOutputAppendText("No timeout specified.  \r\n", identifier);
                return;
            }
            else
            {
                // The initial 30 is only a default for the variable. It is always overwritten by
                // the parse below or the handler returns first.
                short tm = 30;
                try
                {
                    // Convert.ToInt16 throws FormatException for non-numeric text and
                    // OverflowException outside -32768..32767. For example, "45" gives 45, while
                    // "abc" and "40000" both land in the catch block. A value that parses is
                    // passed on as typed.
                    tm = Convert.ToInt16(timeout);
                }
                catch
                {
                    tbOutputAppendText("Invalid value specified.  \r\n", identifier);
                    return;
                }
                // The first argument is the fixed value 1, and the five trailing arguments are all
                // null.
                RETURN_CODE rt = IDT_Device.SharedController.pin_promptForInput_ext(1, tm, identifier, null, null, null, null, null);
                if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Prompt for Key Entry Command Successful\r\n", identifier);
                }
                else
                {
                    tbOutputAppendText("Prompt for Key Entry Command Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                    checkLastExtendedErrorCode(identifier);
                }
            }
        }

        /// <summary>
        /// Like the first amount handler, but it uses pin_promptForAmount, puts the number 30
        /// first, uses a different fixed hex string and shows its own prompt text. As before, the
        /// user enters nothing on the PC side.
        /// </summary>
        private void btnpinAmountEntry2_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();
            string strPublicKey = "7D23BC58D7D9555D33EBF4CD8E7A19F867DE213A82BC44DC94AC77B58B10E97A240F37480035BF7B08986C46F023E584F674DC60A2FE5FF6B0EE630CB4891C81D10A33EDC5DC5CF3C7A409726FA96AEDDFE63C4BE87464A28BBF48A90FC5497CE7B0629D2717CCBB44C9C8A46B736E483D015679B060D7B1DEA38E5966B50AB07100E736A12CB392ACF32427B9607CC3D46EBC35464A6D27B7D7864A4D80FB93350C5B3B793E912AACA9F5DBBEC8A8D571EA10654F94D6D19D0F4A54DD1DA6AE71195785D495C67AABD3BC05A45C83DA547FD74C46BBC4011B1C8AF8B44C4BB185108465A08A31AB8AC69D47B09CA147DD1427651497F6B19CFA9BDB41E99EC0";
            RETURN_CODE rt = IDT_Device.SharedController.pin_promptForAmount(30, 1, 12, "DEMO: Enter Amt.", Common.getByteArray(strPublicKey), identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Prompt for Amount Entry Command Successful\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("Prompt for Amount Entry Command Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }


        /// <summary>
        /// Cancels a pending magnetic-stripe swipe on the selected device.
        /// </summary>
        private void btnTurnOffMSR_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.msr_cancelMSRSwipe(identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("MSR Turned Off successfully\r\n", identifier);
                // The LED call runs only when the cancel succeeds, so after a failed cancel the
                // LED is left as it was.
                SoftwareController.MSR_LED_RED_SOLID();
            }
            else
            {
                tbOutputAppendText("MSR Turned Off failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Sends the APDU typed in the tbAPDU text box to the card and dumps the response bytes as
        /// hex.
        /// </summary>
        private void btnSendAPDU_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            // The one-byte array is only a starting value for the ref argument. The length printed
            // later is the length of whatever array the SDK hands back, not this 1.
            byte[] dataResponse = new byte[1];

            // The APDU is passed as the raw text from the box; this handler does no hex parsing or
            // validation of it.
            RETURN_CODE rt = IDT_Device.SharedController.icc_exchangeAPDU(Controls.tbAPDU.Text.ToString(), ref dataResponse, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Each byte is formatted with X2 and concatenated without separators, so a
                // response of { 0x90, 0x00 } prints as "9000" with length [2].
                tbOutputAppendText("Exchange APDU data (length [" + dataResponse.Length + "]):\r\n" + string.Concat(dataResponse.ToArray().Select(b => b.ToString("X2")).ToArray()) + "\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("Exchange APDU failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Sends the same text-box APDU as the plain handler, but through
        /// icc_exchangeEncryptedAPDU. The response is shown in the same length-plus-hex form.
        /// </summary>
        private void btnSendAPDUEncrypted_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            byte[] dataResponse = new byte[1];

            RETURN_CODE rt = IDT_Device.SharedController.icc_exchangeEncryptedAPDU(Controls.tbAPDU.Text.ToString(), ref dataResponse, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Exchange Encrypted APDU data (length [" + dataResponse.Length + "]):\r\n" + string.Concat(dataResponse.ToArray().Select(b => b.ToString("X2")).ToArray()) + "\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("Exchange Encrypted APDU failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Makes the same icc_exchangeEncryptedAPDU call, with the same input and output format, as
        /// the handler just above.
        /// </summary>
        private void btnSendEncryptedAPDU_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            byte[] dataResponse = new byte[1];

            RETURN_CODE rt = IDT_Device.SharedController.icc_exchangeEncryptedAPDU(Controls.tbAPDU.Text.ToString(), ref dataResponse, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Exchange Encrypted APDU data (length [" + dataResponse.Length + "]):\r\n" + string.Concat(dataResponse.ToArray().Select(b => b.ToString("X2")).ToArray()) + "\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("Exchange Encrypted APDU failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }
        /// <summary>
        /// Runs btnReboot_Click on a thread-pool task using the default scheduler and no
        /// cancellation. This handler returns at once and does not wait for the reboot call or see
        /// its result.
        /// </summary>
        private void btnReboot_Click_thread(object sender, EventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                btnReboot_Click(sender, e);
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// Asks for confirmation before resetting the device's non-volatile memory. Any answer
        /// other than OK returns before the identifier is read or the device is contacted.
        /// </summary>
        private void btnResetNVM_Click(object sender, EventArgs e)
        {
            var Result = MessageBox.Show("Reset non-volatile memory? This will erase EEPROM (but retains encryption keys) and reboot the device.", "Reset NVM?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (Result != DialogResult.OK) return;

            string identifier = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_resetNVM(identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("EEPROM cleared successfully\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("EEPROM cleared failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Sends a reboot command to the selected device and reports the return code. It can run on
        /// the UI thread directly or on a background task through btnReboot_Click_thread.
        /// </summary>
        private void btnReboot_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_rebootDevice(identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Device Reboot successfully\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("Device Reboot failed Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Reads the device's date and time as a string and prints it.
        /// </summary>
        private void dateTimeString(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            // The empty string is the starting value for the ref argument. On success the printed
            // text is whatever the SDK put there.
            string dateTime = "";
            RETURN_CODE rt = IDT_Device.SharedController.device_getDateTimeString(ref dateTime, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Date/Time String: " + dateTime + "\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("Get Date/Time String Fail Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Reads the key status bytes and decodes them according to the device type. UIMP1 prints
        /// raw hex, UIMP2 uses a six-byte variant-key layout, and every other type uses a six-byte
        /// loaded/STOP layout.
        /// </summary>
        private void btnGetKeyStatus_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();
            byte[] keyStatus = null;

            // Chooses between the flat six-byte layout and the record-list layout in the UIMP2
            // branch. With false, the six-byte decoding is used.
            bool keyArrayMode = false;

            // getDeviceType is read again for the second test, so each branch depends on the type
            // reported at the moment of that check.
            if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_UIMP1)
            {
                RETURN_CODE rt = IDT_Device.SharedController.device_getKeyStatus(ref keyStatus, identifier);
                // A null array is sent to the error branch even when the return code is success,
                // so the decoding never dereferences null.
                if ((rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS) && keyStatus != null)
                {
                    // UIMP1 status is not decoded; the whole array is printed as one hex string.
                    tbOutputAppendText("Key Status = " + Common.getHexStringFromBytes(keyStatus) + "\r\n", identifier);
                }
                else
                {
                    tbOutputAppendText("Get Key Status Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                    checkLastExtendedErrorCode(identifier);
                }
            }
            else if (IDT_Device.getDeviceType() == IDT_DEVICE_Types.IDT_DEVICE_UIMP2)
            {
                RETURN_CODE rt = IDT_Device.SharedController.device_getKeyStatus(ref keyStatus, identifier);
                if ((rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS) && keyStatus != null)
                {
                    if (keyArrayMode == false)
                    {
                        // Only an array of exactly six bytes is decoded. Any other length prints
                        // nothing after a successful call.
                        if (keyStatus != null && keyStatus.Length == 6)
                        {
                            // Byte 0 flags a PIN variant key, and bytes 1 and 2 then flag its
                            // master and session keys. The PIN check wins, so with bytes { 1, 1,
                            // 0, 1, 1, 1 } only "PIN Variant Key" and "Master Key Exist" are
                            // printed and bytes 3 to 5 are ignored.
                            if (keyStatus[0] == 0x01)
                            {
                                tbOutputAppendText("PIN Variant Key\r\n", identifier);
                                if (keyStatus[1] == 0x01)
                                {
                                    tbOutputAppendText("Master Key Exist\r\n", identifier);
                                }
                                if (keyStatus[2] == 0x01)
                                {
                                    tbOutputAppendText("Session Key Exist\r\n", identifier);
                                }
                            }
                            else if (keyStatus[3] == 0x01)
                            {
                                tbOutputAppendText("Data Variant Key\r\n", identifier);
                                if (keyStatus[4] == 0x01)
                                {
                                    tbOutputAppendText("Master Key Exist\r\n", identifier);
                                }
                                if (keyStatus[5] == 0x01)
                                {
                                    tbOutputAppendText("Session Key Exist\r\n", identifier);
                                }
                            }
                            else
                            {
                                tbOutputAppendText("No Variant Key\r\n", identifier);
                            }
                        }
                    }
                    else
                    {
                        // In the record layout, bytes 0 and 1 hold the key count, low byte first.
                        // For example, { 0x03, 0x00, ... } gives 3.
                        int numKey = keyStatus[1];
                        numKey = ((numKey << 8) & 0xFF00 | keyStatus[0]);

                        // Each record is 4 bytes starting at offset 2: a type byte, a two-byte
                        // value (low byte first) and a loaded flag. Record i therefore starts at 2
                        // + 4*i, so record 1 occupies offsets 6 to 9, and the array must hold at
                        // least 2 + 4*numKey bytes.
                        for (int i = 0; i < numKey; i++)
                        {
                            // Only types 0x14, 0x02, 0x05 and 0x0C produce output. Records of any
                            // other type are skipped silently.
                            switch (keyStatus[2 + (i * 4)])
                            {
                                case 0x14:
                                    if (keyStatus[2 + (i * 4) + 3] == 0x01)
                                    {
                                        tbOutputAppendText("LCL - KEK Key Loaded\r\n", identifier);
                                    }
                                    else
                                    {
                                        tbOutputAppendText("LCL - KEK Key NOT Loaded\r\n", identifier);
                                    }
                                    break;
                                case 0x02:
                                    if (keyStatus[2 + (i * 4) + 3] == 0x01)
                                    {
                                        tbOutputAppendText("Data encryption Key Loaded\r\n", identifier);
                                    }
                                    else
                                    {
                                        tbOutputAppendText("Data encryption Key NOT Loaded\r\n", identifier);
                                    }
                                    break;
                                case 0x05:
                                    // For type 0x05, the two middle bytes pick between the two
                                    // DUKPT keys. Bytes 0x10, 0x00 combine to 0x0010 and mean MTK,
                                    // and any other value is reported as MAC.
                                    if (((keyStatus[2 + (i * 4) + 2] << 8) & 0xFF00 | keyStatus[2 + (i * 4) + 1]) == 0x0010)
                                    {
                                        if (keyStatus[2 + (i * 4) + 3] == 0x01)
                                        {
                                            tbOutputAppendText("MTK DUKPT Key Loaded\r\n", identifier);
                                        }
                                        else
                                        {
                                            tbOutputAppendText("MTK DUKPT Key NOT Loaded\r\n", identifier);
                                        }
                                    }
                                    else
                                    {
                                        if (keyStatus[2 + (i * 4) + 3] == 0x01)
                                        {
                                            tbOutputAppendText("MAC DUKPT Key Loaded\r\n", identifier);
                                        }
                                        else
                                        {
                                            tbOutputAppendText("MAC DUKPT Key NOT Loaded\r\n", identifier);
                                        }
                                    }
                                    break;
                                case 0x0C:
                                    if (keyStatus[2 + (i * 4) + 3] == 0x01)
                                    {
                                        tbOutputAppendText("RKI - KEK Remote Key Injection Key Loaded\r\n", identifier);
                                    }
                                    else
                                    {
                                        tbOutputAppendText("RKI - KEK Remote Key Injection Key NOT Loaded\r\n", identifier);
                                    }
                                    break;

                            }
                        }
                    }
                }
                else
                {
                    tbOutputAppendText("Get Key Status Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                    checkLastExtendedErrorCode(identifier);
                }
            }
            else
            {
                // Device types other than UIMP1 and UIMP2 use fixed positions: 0 PIN DUKPT, 1 PIN
                // master, 2 PIN session, 3 MSR DUKPT, 4 ICC DUKPT, 5 admin. Indexes 0 to 5 are
                // read with no length check, so the array must hold at least six bytes.
                RETURN_CODE rt = IDT_Device.SharedController.device_getKeyStatus(ref keyStatus, identifier);
                if ((rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS) && keyStatus != null)
                {
                    tbOutputAppendText("Get Key Status successful\r\n", identifier);

                    // For the DUKPT and admin bytes, 1 means loaded, 0xFF means STOP, and any
                    // other value means not loaded. For example, 0x00 and 0x02 both print NOT
                    // Loaded.
                    if (keyStatus[0] == 1)
                    {
                        tbOutputAppendText("PIN DUKPT Key Loaded\r\n", identifier);
                    }
                    else if (keyStatus[0] == 0xFF)
                    {
                        tbOutputAppendText("PIN DUKPT Key STOP\r\n", identifier);
                    }
                    else
                    {
                        tbOutputAppendText("PIN DUKPT Key NOT Loaded\r\n", identifier);
                    }
                    // The master and session bytes have no STOP case, so 0xFF here prints NOT
                    // Loaded.
                    if (keyStatus[1] == 1)
                    {
                        tbOutputAppendText("PIN Master Key Loaded\r\n", identifier);
                    }
                    else
                    {
                        tbOutputAppendText("PIN Master Key NOT Loaded\r\n", identifier);
                    }
                    if (keyStatus[2] == 1)
                    {
                        tbOutputAppendText("PIN Session Key Loaded\r\n", identifier);
                    }
                    else
                    {
                        tbOutputAppendText("PIN Session Key NOT Loaded\r\n", identifier);
                    }
                    if (keyStatus[3] == 1)
                    {
                        tbOutputAppendText("MSR DUKPT Key Loaded\r\n", identifier);
                    }
                    else if (keyStatus[3] == 0xFF)
                    {
                        tbOutputAppendText("MSR DUKPT Key STOP\r\n", identifier);
                    }
                    else
                    {
                        tbOutputAppendText("MSR DUKPT Key NOT Loaded\r\n", identifier);
                    }
                    if (keyStatus[4] == 1)
                    {
                        tbOutputAppendText("ICC DUKPT Key Loaded\r\n", identifier);
                    }
                    else if (keyStatus[4] == 0xFF)
                    {
                        tbOutputAppendText("ICC DUKPT Key STOP\r\n", identifier);
                    }
                    else
                    {
                        tbOutputAppendText("ICC DUKPT Key NOT Loaded\r\n", identifier);
                    }
                    if (keyStatus[5] == 1)
                    {
                        tbOutputAppendText("Admin Key Loaded\r\n", identifier);
                    }
                    else
                        if (keyStatus[5] == 0xFF)
                    {
                        tbOutputAppendText("Admin Key STOP\r\n", identifier);
                    }
                    else
                    {
                        tbOutputAppendText("Admin Key NOT Loaded\r\n", identifier);
                    }
                }
                else
                {
                    tbOutputAppendText("Get Key Status Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                    checkLastExtendedErrorCode(identifier);
                }
            }
        }

        /// <summary>
        /// Reads the key serial number used for APDU exchange and prints its length and bytes as
        /// concatenated hex.
        /// </summary>
        private void btnGetKSN_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            byte[] dataResponse = new byte[1];
            RETURN_CODE rt = IDT_Device.SharedController.icc_getAPDU_KSN(ref dataResponse, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("KSN (length [" + dataResponse.Length + "]):\r\n" + string.Concat(dataResponse.ToArray().Select(b => b.ToString("X2")).ToArray()) + "\r\n", identifier);
            }
            else
            {
                tbOutputAppendText("Get KSN Fail Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Asks the device which kind of key its ICC DUKPT key is. 0 is shown as Data, 1 as PIN,
        /// and any other value as Error.
        /// </summary>
        private void btnGetDeviceKeyTypeForICCDUKPTKey_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            byte type = 0;
            RETURN_CODE rt = IDT_Device.SharedController.device_getKeyTypeForICCDUKPT(ref type, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (type == 0x00)
                {
                    tbOutputAppendText("Key Type For ICCDUKPT Key: Data\r\n", identifier);
                }
                else if (type == 0x01)
                {
                    tbOutputAppendText("Key Type For ICCDUKPT Key: PIN\r\n", identifier);
                }
                else
                {
                    tbOutputAppendText("Key Type For ICCDUKPT Key: Error\r\n", identifier);
                }
            }
            else
            {
                tbOutputAppendText("Get Key Type For ICC DUKPT Key Fail Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Asks the device for the ICC DUKPT key format. 0 is shown as TDES, 1 as AES, and any
        /// other value as None.
        /// </summary>
        private void btnGetDeviceKeyFormatForICCDUKPTKey_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();
            byte type = 0;

            RETURN_CODE rt = IDT_Device.SharedController.device_getKeyFormatForICCDUKPT(ref type, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (type == 0x00)
                {
                    tbOutputAppendText("Key Format For ICCDUKPT Key: TDES\r\n", identifier);
                }
                else if (type == 0x01)
                {
                    tbOutputAppendText("Key Format For ICCDUKPT Key: AES\r\n", identifier);
                }
                else
                {
                    tbOutputAppendText("Key Format For ICCDUKPT Key: None\r\n", identifier);
                }
            }
            else
            {
                tbOutputAppendText("Get Key Format For ICC DUKPT Key Fail Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\n\r", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }

        }

        /// <summary>
        /// Not an event handler: takes the desired admin key state and sends it to the device. On
        /// success the message follows the requested flag, not any state read back from the device.
        /// </summary>
        void EnableAdminKey(bool enable)
        {
            string identifier = getIdentValue();

            RETURN_CODE rt = IDT_Device.SharedController.device_enableAdminKey(enable, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (enable)
                {
                    tbOutputAppendText("Admin Key Enabled\r\n", identifier);
                }
                else
                {
                    tbOutputAppendText("Admin Key Disabled\r\n", identifier);
                }
            }
            else
            {
                tbOutputAppendText("Admin Key enable/disable Fail Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Same decoding as the device_ key-type handler, 0 Data, 1 PIN, otherwise Error, but the
        /// value comes from icc_getKeyTypeForICCDUKPT.
        /// </summary>
        private void btnGetKeyTypeForICCDUKPTKey_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();

            byte type = 0;
            RETURN_CODE rt = IDT_Device.SharedController.icc_getKeyTypeForICCDUKPT(ref type, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (type == 0x00)
                {
                    tbOutputAppendText("Key Type For ICC DUKPT Key: Data\r\n", identifier);
                }
                else if (type == 0x01)
                {
                    tbOutputAppendText("Key Type For ICCDUKPT Key: PIN\r\n", identifier);
                }
                else
                {
                    tbOutputAppendText("Key Type For ICCDUKPT Key: Error\r\n", identifier);
                }
            }
            else
            {
                tbOutputAppendText("Get Key Type For ICC DUKPT Key Fail Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }
        }

        /// <summary>
        /// Same decoding as the device_ key-format handler, 0 TDES, 1 AES, otherwise None, but the
        /// value comes from icc_getKeyFormatForICCDUKPT.
        /// </summary>
        private void btnGetKeyFormatForICCDUKPTKey_Click(object sender, EventArgs e)
        {
            string identifier = getIdentValue();
            byte type = 0;

            RETURN_CODE rt = IDT_Device.SharedController.icc_getKeyFormatForICCDUKPT(ref type, identifier);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (type == 0x00)
                {
                    tbOutputAppendText("Key Format For ICCDUKPT Key: TDES\r\n", identifier);
                }
                else if (type == 0x01)
                {
                    tbOutputAppendText("Key Format For ICCDUKPT Key: AES\r\n", identifier);
                }
                else
                {
                    tbOutputAppendText("Key Format For ICCDUKPT Key: None\r\n", identifier);
                }
            }
            else
            {
                tbOutputAppendText("Get Key Format For ICC DUKPT Key Fail Error Code: 0x" + String.Format("{0:X}", (ushort)rt) + ": " + errorCode.getErrorString(rt) + "\n\r", identifier, color_error);
                checkLastExtendedErrorCode(identifier);
            }

        }

    }
}
