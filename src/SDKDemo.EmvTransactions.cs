/*
 * Wires the demo's terminal buttons for swipe options and EMV transactions to
 * IDT_Device.SharedController, reading each setting from the controls and printing the result to
 * the output pane. Most handlers first fetch the device identifier with getIdentValue and pass it
 * to every SDK call, so one click always targets the device selected at that moment. On success
 * they print a short message. On failure they print the return code in hex with its SDK error text
 * in color_error, and most then call checkLastExtendedErrorCode. The EMV buttons expose start,
 * authenticate, complete and cancel as separate steps. Default AID loading chains many writes
 * through firstFailure, and two helpers format AID records and module bytes.
 */
using System;
using System.Collections.Generic;
using IDTechSDK;
using Terminal.Gui;

namespace USDKDemo
{
    internal partial class SDKDemo
    {
        /// <summary>
        /// Sends the four track checkboxes to the reader as its forced-encryption setting, in the
        /// order track 1, track 2, track 3, then the cbT30 option.
        /// </summary>
        private void btnSetSwipeForceEncryption_Click(object sender, EventArgs e)
        {
            // The identifier is read once and reused for the SDK call and every message, so output
            // lines carry the same device tag as the command.
            string sID = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;

            // Overwrites the TEST_RETURN_CODE placeholder; that starting value is never shown
            // because this call always assigns rt first.
            rt = IDT_Device.SharedController.msr_setSwipeForcedEncryptionOption(Controls.cbT1.Checked, Controls.cbT2.Checked, Controls.cbT3.Checked, Controls.cbT30.Checked, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Set Swipe Force Encryption  Successful" + "\r\n", sID);
            else
            {
                // The code is cast to ushort and formatted with {0:X}, so a code of 4660 prints as
                // "0x1234" before the SDK's error string.
                tbOutputAppendText("Set Swipe Force Encryption Unsuccessful: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                // Asks for the extended error only after a failure, so successful runs print
                // nothing extra.
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Reads the forced-encryption byte back from the reader and reports one bit per track, in
        /// the same order the set handler writes them.
        /// </summary>
        private void btnGetSwipeForceEncryption_Click(object sender, EventArgs e)
        {

            string sID = getIdentValue();
            // Starts at zero and is filled through the ref argument. If the call fails the value
            // is not examined at all.
            byte optionByte = 0;
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;

            // The byte is only decoded when the call reports RETURN_CODE_DO_SUCCESS, so a stale or
            // zero value is never shown as a real setting.
            rt = IDT_Device.SharedController.msr_getSwipeForcedEncryptionOption(ref optionByte, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Each test masks a single bit and compares it with that bit's own value. For
                // optionByte 0x05 this gives track 1 ON, track 2 OFF, track 3 ON and option 0 OFF.
                if ((optionByte & 0x01) == 1)
                    tbOutputAppendText("Track 1 Swipe Force Encryption: ON" + "\r\n", sID);
                else
                    tbOutputAppendText("Track 1 Swipe Force Encryption: OFF" + "\r\n", sID);


                if ((optionByte & 0x02) == 2)
                    tbOutputAppendText("Track 2 Swipe Force Encryption: ON" + "\r\n", sID);
                else
                    tbOutputAppendText("Track 2 Swipe Force Encryption: OFF" + "\r\n", sID);

                if ((optionByte & 0x04) == 4)
                    tbOutputAppendText("Track 3 Swipe Force Encryption: ON" + "\r\n", sID);
                else
                    tbOutputAppendText("Track 3 Swipe Force Encryption: OFF" + "\r\n", sID);

                // Bit 0x08 is the fourth flag, matching the fourth checkbox (cbT30) that the set
                // handler passes.
                if ((optionByte & 0x08) == 8)
                    tbOutputAppendText("Track 3 Option 0 Swipe Force Encryption: ON" + "\r\n", sID);
                else
                    tbOutputAppendText("Track 3 Option 0 Swipe Force Encryption: OFF" + "\r\n", sID);
            }
            else
                tbOutputAppendText("Get Swipe Force Encryption  Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + "\n\r", sID);
        }

        /// <summary>
        /// Writes the three mask checkboxes to the reader in track order 1, 2, 3.
        /// </summary>
        private void btnSetSwipeMaskOption_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;

            // Only three flags are sent here, unlike the four in the forced-encryption setter, so
            // the get handler below decodes just bits 0x01 to 0x04.
            rt = IDT_Device.SharedController.msr_setSwipeMaskOption(Controls.cbM1.Checked, Controls.cbM2.Checked, Controls.cbM3.Checked, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Set Swipe Mask Option  Successful" + "\r\n", sID);
            else 
            {
                tbOutputAppendText("Set Swipe Mask Option Unsuccessful: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Reads the mask option byte and prints ON or OFF for tracks 1 to 3.
        /// </summary>
        private void btnGetSwipeMaskOption_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            byte optionByte = 0;
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;

            // The byte comes back through ref and is decoded only on success.
            rt = IDT_Device.SharedController.msr_getSwipeMaskOption(ref optionByte, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Same single-bit test as the encryption reader. A byte of 0x06 reports track 1
                // OFF, track 2 ON and track 3 ON. Bits above 0x04 are ignored.
                if ((optionByte & 0x01) == 1)
                    tbOutputAppendText("Track 1 Mask Option: ON" + "\r\n", sID);
                else
                    tbOutputAppendText("Track 1 Mask Option: OFF" + "\r\n", sID);


                if ((optionByte & 0x02) == 2)
                    tbOutputAppendText("Track 2 Mask Option: ON" + "\r\n", sID);
                else
                    tbOutputAppendText("Track 2 Mask Option: OFF" + "\r\n", sID);

                if ((optionByte & 0x04) == 4)
                    tbOutputAppendText("Track 3 Mask Option: ON" + "\r\n", sID);
                else
                    tbOutputAppendText("Track 3 Mask Option: OFF" + "\r\n", sID);
            }
            else
                tbOutputAppendText("Get Mask Option  Fail Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
        }


        /// <summary>
        /// Starts an EMV transaction. It first pushes the fallback, auto-authenticate and
        /// force-online choices to the SDK, then parses the amount and calls emv_startTransaction
        /// with any extra tags typed by the user.
        /// </summary>
        private void btnEMVStart_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            // The additional-tags box is converted from hex text to bytes before anything is sent,
            // so the same bytes go to the start call however the amount parse turns out.
            byte[] additionalTag = Common.getByteArray(Controls.tbAdditionalTags.Text.ToString());
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;


            // These three static calls set per-device flags ahead of the start call so the kernel
            // sees them for this transaction. Their return codes are not checked.
            IDT_Device.emv_allowFallback(Controls.cbAllowFallback.Checked, sID);
            IDT_Device.emv_autoAuthenticate(Controls.cbAutoAuthenticate.Checked, sID);
            IDT_Device.emv_forceOnline(Controls.cbForceOnline.Checked, sID);

            // pinMode is shared with other members of the class. It is cleared before every start
            // attempt, even when the amount then fails to parse.
            pinMode = false;
            try
            {
                rt = IDT_Device.SharedController.emv_startTransaction(Convert.ToDouble(Controls.tbAmount.Text.ToString()), 0, 2, 0, 200, additionalTag, Controls.cbForceOnline.Checked, false, sID);
            }
            catch
            {
                // Returns without calling checkLastExtendedErrorCode, because no SDK code exists
                // to report when the exception came from parsing.
                tbOutputAppendText("Invalid amount" + "\r\n", sID);
                return;

            }
            // RETURN_CODE_EMV_SEE_PHONE counts as a successful start here, as it does in the
            // authenticate and complete handlers.
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS || rt == RETURN_CODE.RETURN_CODE_EMV_SEE_PHONE)
                tbOutputAppendText("Start EMV Successful" + "\r\n", sID);
            else
            {
                tbOutputAppendText("Start EMV failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Cancels through the EMV layer with emv_cancelTransaction and reports the same text as
        /// the device-level cancel below.
        /// </summary>
        private void btnCancelTransaction_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;
            rt = IDT_Device.SharedController.emv_cancelTransaction(sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Cancel Transaction Successful" + "\r\n", sID);
            else
            {
                tbOutputAppendText("Cancel Transaction failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }
        /// <summary>
        /// Cancels through device_cancelTransaction instead of the EMV call. The two handlers
        /// differ only in which SDK method they invoke, and their messages are identical.
        /// </summary>
        private void btnCancelTransactions_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;
            rt = IDT_Device.SharedController.device_cancelTransaction(sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Cancel Transaction Successful" + "\r\n", sID);
            else
            {
                tbOutputAppendText("Cancel Transaction failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Loads a fixed set of AID records into the device, choosing the set by connection type
        /// and device. All writes are always attempted, and the single reported result is the first
        /// failure among them.
        /// </summary>
        private void btnDefaultADI_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            // Printed before any write so the user sees progress while the writes, one after
            // another, block this handler.
            tbOutputAppendText("Please Wait. Loading Default AID...\r\n", sID);

            byte[] aidBytes, conditionsBytes;
            // Seeded with success rather than the test placeholder because firstFailure only takes
            // a new code while the running result is still success.
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // The first branch covers a Bluetooth connection whose current device name equals
            // NEONAME. Other Bluetooth devices fall to the next branch, and every other protocol
            // uses the final else.
            if (IDT_Device.getProtocolType() == DEVICE_PROTOCOL_Types.PROTOCOL_BLUETOOTH && Form.currentDevice.Equals(NEONAME))
            {
                // conditionsBytes is reused by every later write until it is reassigned. So
                // A0000001524010 is sent with the same conditions as A000000152, and
                // A0000000042203 with the same conditions as A0000000041010.
                aidBytes = Common.getByteArray("A00000002501");
                conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A000000152");
                conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000001524010");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000041010");
                conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000042203");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000031010");
                conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000980840");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A000000333010108");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000006200620");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000651010");
                conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
            }
            else if (IDT_Device.getProtocolType() == DEVICE_PROTOCOL_Types.PROTOCOL_BLUETOOTH)
            {
                // Within Bluetooth, the VP3350_WL device type gets its own conditions strings.
                // Every other Bluetooth device uses the lower-case strings in the else branch.
                if (IDT_Device.getDeviceType() == global::IDTechSDK.IDT_DEVICE_Types.SDK_TYPE_VP3350_WL)
                {
                    // The AID list and order are the same as in the NEONAME branch. Only the
                    // conditions hex passed with each record differs.
                    aidBytes = Common.getByteArray("A00000002501");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400000000df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A000000152");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400000000df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000001524010");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000041010");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400000000df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000042203");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000031010");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400000000df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000980840");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A000000333010108");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000006200620");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000651010");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400000000df25039f3704df28039f0802DFEE150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                }
                else
                {
                    // Same AIDs again, in the same order. Common.getByteArray receives lower-case
                    // hex here, so both cases of hex digits must parse to the same bytes.
                    aidBytes = Common.getByteArray("A00000002501");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802dfee150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A000000152");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802dfee150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000001524010");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000041010");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802dfee150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000042203");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000031010");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802dfee150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000980840");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A000000333010108");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000006200620");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                    aidBytes = Common.getByteArray("A0000000651010");
                    conditionsBytes = Common.getByteArray("9f01065649534130305f5701005f2a0208409f090200965f3601029f1b0400003a98df25039f3704df28039f0802dfee150101df13050000000000df14050000000000df15050000000000df180100df170400002710df190100");
                    rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                }
                }
            else
            {
            // The non-Bluetooth branch writes a different order and set of AIDs. Several records
            // are sent with conditions strings that begin at a different tag from the Bluetooth
            // ones.
            aidBytes = Common.getByteArray("A0000000031010");
                conditionsBytes = Common.getByteArray("9F01065649534130305F5701005F2A0208409F090200965F3601029F1B0400003A98DF25039F3704DF28039F0802DFEE150101DF13050000000000DF14050000000000DF15050000000000DF180100DF170400002710DF190100");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000980840");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A000000333010108");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000006200620");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                // Conditions are assigned before the AID from here on. Each write uses whichever
                // conditions string was assigned most recently above it.
                conditionsBytes = Common.getByteArray("9F01065649534130305F5701005F2A0208409F090200965F3601029F1B0400003A98DF25039F3704DF28039F0802DFEE150101DF13050000000000DF14050000000000DF15050000000000DF180100DF170400002710DF190100");
                aidBytes = Common.getByteArray("A0000000032010");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                // This string is shared by A0000000041010 and A0000000042203, because the second
                // write reuses it without reassigning.
                conditionsBytes = Common.getByteArray("5F5701005F2A0208409F090200025F3601029F1B0400003A98DF25039F3704DF28039F0802DFEE150101DF13050000000000DF14050000000000DF15050000000000DF180100DF170400002710DF190100");
                aidBytes = Common.getByteArray("A0000000041010");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000042203");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                conditionsBytes = Common.getByteArray("5F5701005F2A0208409F090200015F3601029F1B0400003A98DF25039F3704DF28039F0802DFEE150101DF13050000000000DF14050000000000DF15050000000000DF180100DF170400002710DF190100");
                aidBytes = Common.getByteArray("A00000002501");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                conditionsBytes = Common.getByteArray("5F5701005F2A0208409F090200015F3601029F1B0400003A98DF25039F3704DF28039F0802DFEE150101DF13050000000000DF14050000000000DF15050000000000DF180100DF170400002710DF190100");
                aidBytes = Common.getByteArray("A0000001523010");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                conditionsBytes = Common.getByteArray("5F5701005F2A0208409F090200015F3601029F1B0400003A98DF25039F3704DF28039F0802DFEE150101DF13050000000000DF14050000000000DF15050000000000DF180100DF170400002710DF190100");
                aidBytes = Common.getByteArray("A0000001524010");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000001524010");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
                aidBytes = Common.getByteArray("A0000000651010");
                conditionsBytes = Common.getByteArray("9F01065649534130305F5701005F2A0208409F090200965F3601029F1B0400003A98DF25039F3704DF28039F0802DFEE150101DF13050000000000DF14050000000000DF15050000000000DF180100DF170400002710DF190100");
                rt = firstFailure(rt, IDT_Device.SharedController.emv_setApplicationData(aidBytes, conditionsBytes, sID));
            }
            // rt holds the first failing code from any of the writes, or the last write's code if
            // all succeeded. A later success cannot hide an earlier failure.
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("Default AID Successful" + "\r\n", sID);
            else
            {
                tbOutputAppendText("Default AID failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// The result of a series of writes: the first failure, else the latest result.
        /// </summary>
        private static RETURN_CODE firstFailure(RETURN_CODE results, RETURN_CODE latest)
        {
            // Once results is not success it is returned unchanged. With results=success and
            // latest=X the answer is X, and with results=E (a failure) and latest=success it stays
            // E. Chaining it over a series therefore yields the first failure, or success when
            // every write succeeded.
            return results == RETURN_CODE.RETURN_CODE_DO_SUCCESS ? latest : results;
        }

        /// <summary>
        /// Sends the hex from the authenticate box as the authentication data for the transaction
        /// already in progress.
        /// </summary>
        private void btnEMVAuthenticate_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            // An empty box converts to whatever Common.getByteArray returns for empty text, and
            // that value is passed through unchanged.
            byte[] authenticate = Common.getByteArray(Controls.tbAuthenticate.Text.ToString());
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;
            rt = IDT_Device.SharedController.emv_authenticateTransaction(authenticate, sID);
            // Treats RETURN_CODE_EMV_SEE_PHONE as success, matching the start handler.
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS || rt == RETURN_CODE.RETURN_CODE_EMV_SEE_PHONE)
                tbOutputAppendText("Authenticate EMV Successful" + "\r\n", sID);
            else
            {
                tbOutputAppendText("Authenticate EMV failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }
        /// <summary>
        /// Completes the transaction with the host response code, the no-host flag and any extra
        /// TLV. The optional id lets a caller direct the completion to a specific device instead of
        /// the one shown in the identifier control.
        /// </summary>
        private void btnEMVComplete_Click(object sender, EventArgs e, String id = null)
        {
            string sID = getIdentValue();
            // A non-null id replaces the value from getIdentValue, so every later call and message
            // uses the passed identifier.
            if (id != null)
            {
                sID = id;
            }
            // Default two-byte response code, used unless the user supplies exactly four hex
            // characters.
            byte[] resp = new byte[] { 0x30, 0x30 };
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;
            byte[] TLV = Common.getByteArray(Controls.tbComplete.Text.ToString());

            // Only a four-character entry is converted, giving two bytes such as "3030" into
            // {0x30, 0x30}. Any other length keeps the default and is never parsed.
            if (Controls.responseCode8A.Text.ToString().Length == 4)
            {
                resp = Common.getByteArray(Controls.responseCode8A.Text.ToString());
            }

            // The two null arguments are passed as they stand, and the complete box supplies the
            // TLV bytes.
            rt = IDT_Device.SharedController.emv_completeTransaction(Controls.cbNoHost.Checked, resp, null, null, TLV, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS || rt == RETURN_CODE.RETURN_CODE_EMV_SEE_PHONE)
            {
                // Both accepted codes reach this block. The SEE_PHONE code gets its own message so
                // the user can tell it apart from plain success.
                if(RETURN_CODE.RETURN_CODE_EMV_SEE_PHONE == rt)
                    tbOutputAppendText("Complete EMV Command Accepted with '10'" + "\r\n", sID);
                else
                    tbOutputAppendText("Complete EMV Command Accepted" + "\r\n", sID);
            }
            else
            {
                tbOutputAppendText("Complete EMV failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Asks the device for its EMV kernel version string and prints it.
        /// </summary>
        private void btnKernelVersion_Click(object sender, EventArgs e)
        {
            string sID = getIdentValue();
            // Starts as an empty string and is filled through ref. It is printed only on success.
            string kernel = "";
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;
            rt = IDT_Device.SharedController.emv_getEMVKernelVersion(ref kernel, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("EMV Kernel Version: " + kernel + "\r\n", sID);
            else
            {
                tbOutputAppendText("EMV Kernel Version failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Forwards the beep, LED and on/off values to device_setBuzzerLED unchanged and reports
        /// the outcome. The caller decides the byte values.
        /// </summary>
        private void VP8800BeepLCD(byte beep, byte led, bool turnOn)
        {
            string sID = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;
            rt = IDT_Device.SharedController.device_setBuzzerLED(beep, led, turnOn, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("BEEP/LCD send successfully" + "\r\n", sID);
            else
            {
                tbOutputAppendText("BEEP/LCD failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Forwards an indicator number and an on/off flag to device_controlIndicator. The caller
        /// chooses which indicator number to send.
        /// </summary>
        private void VP8800LED(int indicator, bool turnOn)
        {
            string sID = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.TEST_RETURN_CODE;
            rt = IDT_Device.SharedController.device_controlIndicator(indicator, turnOn, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                tbOutputAppendText("LED send successfully" + "\r\n", sID);
            else
            {
                tbOutputAppendText("LED failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

        /// <summary>
        /// Turns a raw AID record into a readable line. Records starting with 0xDF or 0xFF are
        /// parsed for interface, group and AID bytes. Any other record is returned as plain hex,
        /// and null or empty input yields "".
        /// </summary>
        private string convertAidResponse(byte[] response)
        {
            getIdentValue();

            String sResult;
            // Null and zero-length input both take the else path and return "" before any index is
            // read.
            if (response != null && response.Length > 0)
            {
                // Only these two lead bytes are parsed. A record starting with any other byte
                // comes back as its full hex string.
                if (response[0] == 0xDF || response[0] == 0xFF)
                {
                    try
                    {
                        // A 0xDF lead shifts every later field one byte to the right. With offset
                        // 1 the group is read from index 4, the length from index 7, and the AID
                        // bytes from index 8.
                        int offset = 0;
                        if (response[0] == 0xDF)
                            offset = 1;
                        // The group is a single byte, wrapped in an array so it can be printed
                        // with the same hex helper as the AID.
                        byte[] aidGroup = new byte[] { response[3 + offset] };
                        // The length byte sets how many AID bytes are copied. If it is 7 and
                        // offset is 0, bytes 7 through 13 are taken.
                        int dataLen = response[6 + offset];
                        byte[] pbData = new byte[dataLen];
                        string wholeTag = IDTechSDK.Common.getHexStringFromBytes(response).ToUpper();
                        bool isContact = false;
                        // The interface is decided by searching the whole record's hex for either
                        // marker anywhere in it. Finding either one labels the line CONTACT, and
                        // otherwise it is labelled CTLS.
                        if (wholeTag.IndexOf("FFE70102") >= 0 || wholeTag.IndexOf("DFEE4F0102") >= 0)
                            isContact = true;

                        // If the record is shorter than the indexes or the length byte require,
                        // this copy or the reads above throw and the catch takes over.
                        Array.Copy(response, 7 + offset, pbData, 0, dataLen);
                        sResult = (isContact ? "CONTACT - " : "CTLS - ") + "Group: " +
                            IDTechSDK.Common.getHexStringFromBytes(aidGroup) +
                            " - AID: " + IDTechSDK.Common.getHexStringFromBytes(pbData);
                    }
                    catch
                    {
                        // On any parse exception the caller still gets a line: a fixed prefix
                        // followed by the full record in hex.
                        sResult = "BAD DATA ENCOUNTERED - " + IDTechSDK.Common.getHexStringFromBytes(response);
                    }
                }
                else
                {
                    // Returns directly, skipping the shared return at the end, because no parsing
                    // was done.
                    return IDTechSDK.Common.getHexStringFromBytes(response);
                }
            }
            else
            {
                //we were given an empty string
                return "";
            }

            return sResult;

        }


        /// <summary>
        /// Reads the module descriptors for the given ADF type and prints each one as hex, followed
        /// by a version built from four of its bytes.
        /// </summary>
        private void RetrieveModuleBytes(IDTechSDK.ADF_TYPE type)
        {
            string sID = getIdentValue();
            // Starts as null and is replaced through ref by the SDK.
            List<byte[]> allData = null;
            RETURN_CODE rt = IDT_Device.SharedController.adf_getModuleBytes(type, ref allData, sID);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // A successful call that returns null or an empty list is reported separately and
                // ends the method, so the loop below never runs on null.
                if (allData == null || allData.Count == 0)
                {
                    tbOutputAppendText("Get Module bytes success, but no module info found  " + "\r\n", sID);
                    return;
                }
                // Numbers each printed entry from 0, using a post-increment inside the message.
                int count = 0;
                foreach (byte[] pbModData in allData)
                {
                    tbOutputAppendText((count++).ToString() + ":    " + Common.getHexStringFromBytes(pbModData) + "  \r\n", sID);
                    var version = new System.Version(pbModData[7], pbModData[6], pbModData[5], pbModData[4]);
                    tbOutputAppendText("Version: " + version.ToString() + "  \r\n", sID);
                }
            }
            else
            {
                tbOutputAppendText("Get Module bytes failed Error Code: 0x" + string.Format("{0:X}", (ushort)rt) + ": " + IDTechSDK.errorCode.getErrorString(rt) + "\r\n", sID, color_error);
                checkLastExtendedErrorCode(sID);
            }
        }

    }
}
