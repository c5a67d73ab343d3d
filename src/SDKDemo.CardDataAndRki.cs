/*
 * Turns SDK transaction callbacks into readable text and runs device queries and remote key
 * injection for the demo UI. displayCardData builds one string from an IDTTransactionData section
 * by section and writes it once at the end, except for PIN events, which write their own lines and
 * return early. The version, firmware, bootloader and device-tree handlers share one pattern: read
 * the ident with getIdentValue, call a method on IDT_Device.SharedController that fills a ref
 * result, then append either the result or a hex error code followed by
 * checkLastExtendedErrorCode. The RKI entry points prompt for a key name and hand it to
 * btnStartRKI_Click, which confirms a blank name and then calls device_RemoteKeyInjection. Shared
 * class state touched here is lastEncryptAES, which displayCardData writes, and currentFlags,
 * which is read to pick the RT1050 or RT1052 label.
 */
namespace USDKDemo
{
    using IDTechSDK;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using Terminal.Gui;
    using Color = System.Drawing.Color;


    partial class SDKDemo
    {
        /// <summary>
        /// Formats one transaction callback into the output pane. Most sections are appended to a
        /// local string in a fixed order (raw data, captured fields, tracks, TLV groups, flags,
        /// encryption, EMV result, diagnostics, contactless app) and shown in one SetOutputText
        /// call, so the block appears in that order. Only the PIN branch, the hex MSR dump and the
        /// EMV LCD updates write straight away, ahead of the block.
        /// </summary>
        private void displayCardData(IDTTransactionData cardData, string ident)
        {
            // Accumulator for the whole block; every appended piece ends in \r\n so the output
            // stays line-based.
            string str = "";
            // The Base64 raw payload is shown only when present and non-empty, and it heads the
            // block.
            if ((cardData != null) && (cardData.Base64 != null) && (cardData.Base64.Length > 0))
            {
                str = ((str + "Raw Data (Base 64):\r\n") + cardData.Base64 + "\r\n\r\n");
            }
            // Fast EMV text follows the Base64 section, again only when non-empty.
            if ((cardData != null) && (cardData.fastEMV != null) && (cardData.fastEMV.Length > 0))
            {
                str = str + "Fast EMV Data: " + cardData.fastEMV + "\r\n\r\n";
            }
            // PIN events print KSN, PIN block and key-entry fields one by one, each only if
            // non-empty, then return. The Base64 and fast EMV text already gathered in str is
            // dropped for this event, and the clearCallbackData call at the end is not reached.
            if (cardData.Event == EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_PIN_DATA)
            {
                this.SetOutputText("PIN Data received:\r\n", ident, color_success);
                if ((cardData.pin_KSN != null) && (cardData.pin_KSN.Length > 0))
                {
                    this.SetOutputText("KSN: " + cardData.pin_KSN + "\r\n", ident, color_success);
                }
                if ((cardData.pin_pinblock != null) && (cardData.pin_pinblock.Length > 0))
                {
                    this.SetOutputText("PINBLOCK: " + cardData.pin_pinblock + "\r\n", ident, color_success);
                }
                if ((cardData.pin_KeyEntry != null) && (cardData.pin_KeyEntry.Length > 0))
                {
                    this.SetOutputText("Key Entry: " + cardData.pin_KeyEntry + "\r\n", ident, color_success);
                }
                return;
            }
            // The hex dump of raw MSR bytes is limited to card-data events and is written
            // immediately, so it appears above the accumulated block rather than inside it.
            if ((cardData.Event == EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_CARD_DATA) && (cardData.msr_rawData != null))
            {
                this.SetOutputText("Raw Data (HEX): \r\n" + Common.getHexStringFromBytes(cardData.msr_rawData) + "\r\n", ident, color_success);
            }
            // Captured data takes one of two paths. When captured_KSN is set, every captured field
            // is shown as hex, and only this path shows the PAN first and last digits and the
            // captured MAC values. Without a KSN but with a captured PAN, the PAN, expiry and CSC
            // bytes are decoded as text instead.
            if (cardData.captured_KSN != null)
            {
                if (cardData.captured_InitialVector != null)
                {
                    str = str + "Man. Captured Initial Vector: " + Common.getHexStringFromBytes(cardData.captured_InitialVector) + "\r\n";
                }
                if (cardData.captured_KSN != null)
                {
                    str = str + "Man. Captured KSN: " + Common.getHexStringFromBytes(cardData.captured_KSN) + "\r\n";
                }
                if (cardData.captured_PAN != null)
                {
                    str = str + "Man. Captured Encrypted PAN: " + Common.getHexStringFromBytes(cardData.captured_PAN) + "\r\n";
                }
                if (cardData.captured_Expiry != null)
                {
                    str = str + "Man. Captured Encrypted Expiry: " + Common.getHexStringFromBytes(cardData.captured_Expiry) + "\r\n";
                }
                if (cardData.captured_CSC != null)
                {
                    str = str + "Man. Captured Encrypted CSC: " + Common.getHexStringFromBytes(cardData.captured_CSC) + "\r\n";
                }
                if ((cardData.captured_firstPANDigits != null) && (cardData.captured_firstPANDigits.Length > 0))
                {
                    str = str + "PAN First Digits: " + cardData.captured_firstPANDigits + "\r\n";
                }
                if ((cardData.captured_lastPANDigits != null) && (cardData.captured_lastPANDigits.Length > 0))
                {
                    str = str + "PAN Last Digits: " + cardData.captured_lastPANDigits + "\r\n";
                }
                if (cardData.captured_MACValue != null)
                {
                    str = str + "Man. Captured MAC: " + Common.getHexStringFromBytes(cardData.captured_MACValue) + "\r\n";
                }
                if (cardData.captured_MACKSN != null)
                {
                    str = str + "Man. Captured MAC KSN: " + Common.getHexStringFromBytes(cardData.captured_MACKSN) + "\r\n";
                }
            }
            else if (cardData.captured_PAN != null)
            {
                if (cardData.captured_PAN != null)
                {
                    // Bytes are decoded as UTF-8, so bytes 0x34 0x31 print as "41"; any byte
                    // sequence is accepted without error.
                    str = str + "Man. Captured  PAN: " + Encoding.UTF8.GetString(cardData.captured_PAN) + "\r\n";
                }
                if (cardData.captured_Expiry != null)
                {
                    str = str + "Man. Captured  Expiry: " + Encoding.UTF8.GetString(cardData.captured_Expiry) + "\r\n";
                }
                if (cardData.captured_CSC != null)
                {
                    str = str + "Man. Captured  CSC: " + Encoding.UTF8.GetString(cardData.captured_CSC) + "\r\n";
                }
            }
            // The device serial number is added only when it is a non-empty string.
            if ((cardData.device_RSN != null) && (cardData.device_RSN.Length > 0))
            {
                str = str + "Serial Number: " + cardData.device_RSN + "\r\n";
            }
            // Clear track text is gated on the reported track length, not on the string itself, so
            // a length of 0 hides the track even when text is set.
            if (cardData.msr_track1Length > 0)
            {
                str = str + "Track 1: " + cardData.msr_track1 + "\r\n";
            }
            // Encrypted and hash values are gated by null checks independent of the clear length,
            // so a single track can produce clear, encrypted and hash lines together, or any
            // subset of them.
            if (cardData.msr_encTrack1 != null)
            {
                str = str + "Track 1 Encrypted: " + Common.getHexStringFromBytes(cardData.msr_encTrack1) + "\r\n";
            }
            if (cardData.msr_hashTrack1 != null)
            {
                str = str + "Track 1 Hash: " + Common.getHexStringFromBytes(cardData.msr_hashTrack1) + "\r\n";
            }
            if (cardData.msr_track2Length > 0)
            {
                str = str + "Track 2: " + cardData.msr_track2 + "\r\n";
            }
            if (cardData.msr_encTrack2 != null)
            {
                str = str + "Track 2 Encrypted: " + Common.getHexStringFromBytes(cardData.msr_encTrack2) + "\r\n";
            }
            if (cardData.msr_hashTrack2 != null)
            {
                str = str + "Track 2 Hash: " + Common.getHexStringFromBytes(cardData.msr_hashTrack2) + "\r\n";
            }
            if (cardData.msr_track3Length > 0)
            {
                str = str + "Track 3: " + cardData.msr_track3 + "\r\n";
            }
            if (cardData.msr_encTrack3 != null)
            {
                str = str + "Track 3 Encrypted: " + Common.getHexStringFromBytes(cardData.msr_encTrack3) + "\r\n";
            }
            if (cardData.msr_hashTrack3 != null)
            {
                str = str + "Track 3 Hash: " + Common.getHexStringFromBytes(cardData.msr_hashTrack3) + "\r\n";
            }
            // The MSR KSN prints as hex whenever present, separate from the captured KSN shown
            // above.
            if (cardData.msr_KSN != null)
            {
                str = str + "KSN: " + Common.getHexStringFromBytes(cardData.msr_KSN) + "\r\n";
            }
            // The clearing record is shown as one hex line, then parsed with
            // Common.processTLVUnencrypted (second argument false), and each returned key/value
            // pair becomes a "key: value" line. A null or zero-length record skips the section.
            if ((cardData.emv_clearingRecord != null) && (cardData.emv_clearingRecord.Length != 0))
            {
                str = str + "\r\nCTLS Clearing Record: \r\n";
                str = str + Common.getHexStringFromBytes(cardData.emv_clearingRecord) + "\r\n";
                foreach (KeyValuePair<string, string> pair in Common.processTLVUnencrypted(cardData.emv_clearingRecord, false))
                {
                    str = str + pair.Key + ": " + pair.Value + "\r\n";
                }
                str = str + "\r\n\r\n";
            }
            // The unencrypted, encrypted and masked tag groups share one layout: separator, title,
            // hex dump, the tlvToValues rendering, separator. Each group is skipped when null or
            // empty.
            if ((cardData.emv_unencryptedTags != null) && (cardData.emv_unencryptedTags.Length != 0))
            {
                str = str + "\r\n======================== \r\n";
                str = str + "\r\nUnencrypted Tags: \r\n";
                str = str + Common.getHexStringFromBytes(cardData.emv_unencryptedTags) + "\r\n\r\n";
                str = str + this.tlvToValues(cardData.emv_unencryptedTags);
                str = str + "\r\n======================== \r\n";
            }
            if ((cardData.emv_encryptedTags != null) && (cardData.emv_encryptedTags.Length != 0))
            {
                str = str + "\r\n======================== \r\n";
                str = str + "\r\nEncrypted Tags: \r\n";
                str = str + Common.getHexStringFromBytes(cardData.emv_encryptedTags) + "\r\n\r\n";
                str = str + this.tlvToValues(cardData.emv_encryptedTags);
                str = str + "\r\n======================== \r\n";
            }
            if ((cardData.emv_maskedTags != null) && (cardData.emv_maskedTags.Length != 0))
            {
                str = str + "\r\n======================== \r\n";
                str = str + "\r\nMasked Tags: \r\n";
                str = str + Common.getHexStringFromBytes(cardData.emv_maskedTags) + "\r\n\r\n";
                str = str + this.tlvToValues(cardData.emv_maskedTags);
                str = str + "\r\n======================== \r\n";
            }
            // Advise and reversal flags each add a fixed line only when true.
            if (cardData.emv_hasAdvise)
            {
                str = str + "CARD RESPONSE HAS ADVISE\r\n";
            }
            if (cardData.emv_hasReversal)
            {
                str = str + "CARD RESPONSE HAS REVERSAL\r\n";
            }
            // iccPresent and isCTLS are three-way values: 1 prints TRUE, 2 prints FALSE, and any
            // other value prints nothing.
            if (cardData.iccPresent == 1)
            {
                str = str + "ICC Present: TRUE\r\n";
            }
            if (cardData.iccPresent == 2)
            {
                str = str + "ICC Present: FALSE\r\n";
            }
            if (cardData.isCTLS == 1)
            {
                str = str + "CTLS Capture: TRUE\r\n";
            }
            if (cardData.isCTLS == 2)
            {
                str = str + "CTLS Capture: FALSE\r\n";
            }
            // Extended field bytes appear only when the array is non-empty.
            if ((cardData.msr_extendedField != null) && (cardData.msr_extendedField.Length != 0))
            {
                str = str + "Extended Field Bytes: " + Common.getHexStringFromBytes(cardData.msr_extendedField) + "\r\n";
            }
            // lastEncryptAES is class state that outlives this call. Every non-PIN event resets it
            // to false and sets it only for AES capture, while PIN events return before this line
            // and leave the previous value in place.
            lastEncryptAES = false;
            // Each encryption check compares against one enum value, so at most one line is added.
            // A capture type not in the list adds no encryption line.
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TDES)
            {
                str = str + "Encryption Type: TDES\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_AES)
            {
                lastEncryptAES = true;
                str = str + "Encryption Type: AES\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TRANS_ARMOR_PKI)
            {
                str = str + "Encryption Type: TRANS_ARMOR_PKI\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_TRANS_ARMOR_TDES)
            {
                str = str + "Encryption Type: TRANS_ARMOR_TDES\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_VOLTAGE)
            {
                str = str + "Encryption Type: VOLTAGE\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_VISA_FPE)
            {
                str = str + "Encryption Type: VISA_FPE\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_VERIFONE_FPE)
            {
                str = str + "Encryption Type: VERIFONE_FPE\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_DESJARDIN)
            {
                str = str + "Encryption Type: DESJARDIN\r\n";
            }
            if (cardData.captureEncryptType == CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_NONE)
            {
                str = str + "Encryption Type: NONE\r\n";
            }
            // The key variant is reported only for encrypted data; a variant other than data or
            // PIN adds nothing.
            if (cardData.captureEncryptType != CAPTURE_ENCRYPT_TYPE.CAPTURE_ENCRYPT_TYPE_NONE)
            {
                if (cardData.msr_keyVariantType == KEY_VARIANT_TYPE.KEY_VARIANT_TYPE_DATA)
                {
                    str = str + "Key Type: Data Variant\r\n";
                }
                else if (cardData.msr_keyVariantType == KEY_VARIANT_TYPE.KEY_VARIANT_TYPE_PIN)
                {
                    str = str + "Key Type: PIN Variant\r\n";
                }
            }
            // Salt, MAC, MAC KSN and session ID are each printed as hex only when present.
            if (cardData.msr_salt != null)
            {
                str = str + "Salt: " + Common.getHexStringFromBytes(cardData.msr_salt) + "\r\n";
            }
            if (cardData.mac != null)
            {
                str = str + "MAC: " + Common.getHexStringFromBytes(cardData.mac) + "\r\n";
            }
            if (cardData.macKSN != null)
            {
                str = str + "MAC KSN: " + Common.getHexStringFromBytes(cardData.macKSN) + "\r\n";
            }
            if (cardData.msr_sessionID != null)
            {
                str = str + "Session ID: " + Common.getHexStringFromBytes(cardData.msr_sessionID) + "\r\n";
            }
            // Key management is always printed for non-PIN events, even when nothing else applies,
            // using the enum's ToString name.
            str = str + "Key Mgmt: " + cardData.msr_keyManagement.ToString() + "\r\n";
            // The EMV result is decoded only for EMV data events. Every listed code appends its
            // own name. Both approval codes and CALL YOUR BANK also update the LCD, and any
            // unlisted code falls back to errorCode.getErrorString.
            if (cardData.Event == EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_DATA_EMV_DATA)
            {
                switch (cardData.emv_resultCode)
                {
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_APPROVED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_APPROVED\r\n";
                        // LCD updates happen here, before the text block is written at the end, so
                        // the LCD changes first.
                        this.SetOutputTextLCD("APPROVED", ident, false);
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_APPROVED_OFFLINE:
                        this.SetOutputTextLCD("APPROVED", ident, false);
                        str = str + "EMV RESULT: EMV_RESULT_CODE_APPROVED_OFFLINE\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_DECLINED_OFFLINE:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_DECLINED_OFFLINE\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_DECLINED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_DECLINED\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_GO_ONLINE:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_GO_ONLINE\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_CALL_YOUR_BANK:
                        this.SetOutputTextLCD("CALL YOUR BANK", ident, false);
                        str = str + "EMV RESULT: EMV_RESULT_CODE_CALL_YOUR_BANK\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_NOT_ACCEPTED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_NOT_ACCEPTED\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_FALLBACK_TO_MSR:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_FALLBACK_TO_MSR\r\n";
                        // FALLBACK_TO_MSR first sends an empty LCD message, then the text built by
                        // getLCDDisplayMessage.
                        this.SetOutputTextLCD("", ident, false);
                        this.SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4e }, 0x23), ident, false);
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_TIMEOUT:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_TIMEOUT\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_AUTHENTICATE_TRANSACTION:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_AUTHENTICATE_TRANSACTION\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_SWIPE_NON_ICC:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_SWIPE_NON_ICC\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_CTLS_TWO_CARDS:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_CTLS_TWO_CARDS\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_CTLS_TERMINATE:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_CTLS_TERMINATE\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_CTLS_TERMINATE_TRY_ANOTHER:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_CTLS_TERMINATE_TRY_ANOTHER\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_GO_ONLINE_CTLS:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_GO_ONLINE_CTLS\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_FAILED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_FAILED\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_MSR_SWIPE_CAPTURED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_MSR_SWIPE_CAPTURED\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_REQUEST_ONLINE_PIN:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_REQUEST_ONLINE_PIN\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_REQUEST_SIGNATURE:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_REQUEST_SIGNATURE\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_ADVISE_REQUIRED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_ADVISE_REQUIRED\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_REVERSAL_REQUIRED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_REVERSAL_REQUIRED\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_ADVISE_REVERSAL_REQUIRED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_ADVISE_REVERSAL_REQUIRED\r\n";
                        break;
                    case EMV_RESULT_CODE.EMV_RESULT_CODE_NO_ADVISE_REVERSAL_REQUIRED:
                        str = str + "EMV RESULT: EMV_RESULT_CODE_NO_ADVISE_REVERSAL_REQUIRED\r\n";
                        break;
                    default:
                        str = str + "EMV RESULT: " + errorCode.getErrorString(cardData.emv_resultCode) + "\r\n";
                        break;
                }
            }
            // Each numeric diagnostic field is translated by its errorCode helper only when
            // greater than zero, so a zero value is omitted entirely.
            if (cardData.emv_transaction_Error_Code > 0)
            {
                str = str + "Transaction Error: " + errorCode.getTransError(cardData.emv_transaction_Error_Code) + "\r\n";
            }
            if (cardData.emv_RF_State > 0)
            {
                str = str + "RF State: " + errorCode.getRFState(cardData.emv_RF_State) + "\r\n";
            }
            if (cardData.emv_ESC > 0)
            {
                str = str + "Extended Status Code: " + errorCode.getExtendedStatusCode(cardData.emv_ESC) + "\r\n";
            }
            if (cardData.emv_appErrorFn > 0)
            {
                str = str + "App Error Function: " + errorCode.getEMVAppErrorFn(cardData.emv_appErrorFn) + "\r\n";
            }
            if (cardData.emv_appErrorState > 0)
            {
                str = str + "App Error State: " + errorCode.getEMVAppErrorState(cardData.emv_appErrorState) + "\r\n";
            }
            // The contactless application is printed only for values above zero. A value that is
            // not in the switch leaves the label with no name appended.
            if (cardData.ctlsApplication > 0)
            {
                str = str + "Contactless Application: ";
                switch (cardData.ctlsApplication)
                {
                    case CTLS_APPLICATION.CTLS_APPLICATION_AMEX:
                        str = str + "CTLS_APPLICATION_AMEX\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_DISCOVER:
                        str = str + "CTLS_APPLICATION_DISCOVER\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_MASTERCARD:
                        str = str + "CTLS_APPLICATION_MASTERCARD\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_VISA:
                        str = str + "CTLS_APPLICATION_VISA\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_SPEEDPASS:
                        str = str + "CTLS_APPLICATION_SPEEDPASS\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_GIFT_CARD:
                        str = str + "CTLS_APPLICATION_GIFT_CARD\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_DINERS_CLUB:
                        str = str + "CTLS_APPLICATION_DINERS_CLUB\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_EN_ROUTE:
                        str = str + "CTLS_APPLICATION_EN_ROUTE\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_JCB:
                        str = str + "CTLS_APPLICATION_JCB\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_VIVO_DIAGNOSTIC:
                        str = str + "CTLS_APPLICATION_VIVO_DIAGNOSTIC\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_HID:
                        str = str + "CTLS_APPLICATION_HID\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_MSR_SWIPE:
                        str = str + "CTLS_APPLICATION_MSR_SWIPE\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_RESERVED:
                        str = str + "CTLS_APPLICATION_RESERVED\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_DES_FIRE_TRACK_DATA:
                        str = str + "CTLS_APPLICATION_DES_FIRE_TRACK_DATA\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_DES_FIRE_RAW_DATA:
                        str = str + "CTLS_APPLICATION_DES_FIRE_RAW_DATA\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_RBS:
                        str = str + "CTLS_APPLICATION_RBS\r\n";
                        break;
                    case CTLS_APPLICATION.CTLS_APPLICATION_VIVO_COMM:
                        str = str + "CTLS_APPLICATION_VIVO_COMM\r\n";
                        break;
                }
            }
            // The whole block goes out in one call in the success colour. clearCallbackData then
            // receives a fresh empty capture buffer and the cardData reference, both by ref.
            this.SetOutputText(str, ident, color_success);
            str = "";
            byte[] captureData = new byte[0];
            this.clearCallbackData(ref captureData, ref cardData);
        }

        /// <summary>
        /// A one-line delegate to Form.checkLastExtendedErrorCode, so every failure path in this
        /// partial can follow its own error line with the same extended-error check.
        /// </summary>
        private void checkLastExtendedErrorCode(string ident)
        {
            Form.checkLastExtendedErrorCode(ident);
        }



        private void btnTID_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Reads every version field with a single device_getVersions call into a SpectrumInfoExt.
        /// A failing return code, or a success that leaves the object null, prints the code and
        /// stops. The code is printed in hex, so a code of 10 shows as "0xA".
        /// </summary>
        private void getVersion()
        {
            string ident = getIdentValue();
            SpectrumInfoExt spectrumInfo = null;
            RETURN_CODE rc = IDT_Device.SharedController.device_getVersions(ref spectrumInfo, ident);
            if ((rc != RETURN_CODE.RETURN_CODE_EXE_SUCCESS) || (spectrumInfo == null))
            {
                this.tbOutputAppendText("Get Version Fail Error Code: 0x" + ((ushort)rc).ToString("X") + ": " + errorCode.getErrorString(rc) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
                return;
            }
            // The UID is labelled and shown as hex. The remaining version strings print
            // unlabelled, one per line and only when non-null, in default colour because null is
            // passed as the colour.
            if (spectrumInfo.UID != null)
            {
                this.tbOutputAppendText("\r\nUID: " + Common.getHexStringFromBytes(spectrumInfo.UID) + "\r\n", ident, null);
            }
            if (spectrumInfo.firmwareVersion != null)
            {
                this.tbOutputAppendText(spectrumInfo.firmwareVersion + "\r\n", ident, null);
            }
            if (spectrumInfo.applicationVersion != null)
            {
                this.tbOutputAppendText(spectrumInfo.applicationVersion + "\r\n", ident, null);
            }
            if (spectrumInfo.hardwareVersion != null)
            {
                this.tbOutputAppendText(spectrumInfo.hardwareVersion + "\r\n", ident, null);
            }
            if (spectrumInfo.msrHead != null)
            {
                this.tbOutputAppendText(spectrumInfo.msrHead + "\r\n", ident, null);
            }
            if (spectrumInfo.appBootloader != null)
            {
                this.tbOutputAppendText(spectrumInfo.appBootloader + "\r\n", ident, null);
            }
            if (spectrumInfo.fwBootloader != null)
            {
                this.tbOutputAppendText(spectrumInfo.fwBootloader + "\r\n", ident, null);
            }
        }
		
		/// <summary>
		/// The same flag goes to the SDK and to the label choice. true prints "Device Tree Ver",
		/// and false prints "Device Tree " followed by model, so the default empty model yields
		/// "Device Tree : …".
		/// </summary>
		private void btnDeviceTree_Click(bool isDeviceTree, string model="")
        {
            string ident = getIdentValue();
            string deviceTreeVer = "";
            RETURN_CODE rc = IDT_Device.SharedController.device_getDeviceTreeVersion(ref deviceTreeVer, isDeviceTree, ident);
            if (rc == RETURN_CODE.RETURN_CODE_EXE_SUCCESS)
            {
                if (isDeviceTree)
                {
                    this.tbOutputAppendText("Device Tree Ver: " + deviceTreeVer + "\r\n", ident, null);
                }
                else
                {
                    this.tbOutputAppendText("Device Tree "+model+": " + deviceTreeVer + "\r\n", ident, null);
                }
            }
            else
            {
                this.tbOutputAppendText("Get Device Tree Fail Error Code: 0x" + ((ushort)rc).ToString("X") + ": " + errorCode.getErrorString(rc) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Firmware version query using the shared success/error pattern; the ref string starts
        /// empty and is only printed on success.
        /// </summary>
        private void btnFirmware_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            string deviceFirmwareVer = "";
            RETURN_CODE rc = IDT_Device.SharedController.device_getFirmwareVersion(ref deviceFirmwareVer, ident);
            if (rc == RETURN_CODE.RETURN_CODE_EXE_SUCCESS)
            {
                this.tbOutputAppendText("Firmware Ver: " + deviceFirmwareVer + "\r\n", ident, null);
            }
            else
            {
                this.tbOutputAppendText("Get Firmware Fail Error Code: 0x" + ((ushort)rc).ToString("X") + ": " + errorCode.getErrorString(rc) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

		/// <summary>
		/// Bootloader version query with the same pattern as the firmware handler.
		/// </summary>
		private void bootloader_Click(object sender, System.EventArgs e) 
		{
            string ident = getIdentValue();
            string bootloaderVer = "";
            RETURN_CODE rc = IDT_Device.SharedController.device_getBootloaderVersion(ref bootloaderVer, ident);
            if (rc == RETURN_CODE.RETURN_CODE_EXE_SUCCESS)
            {
                this.tbOutputAppendText("Bootloader Ver: " + bootloaderVer + "\r\n", ident, null);
            }
            else
            {
                this.tbOutputAppendText("Get Bootloader Fail Error Code: 0x" + ((ushort)rc).ToString("X") + ": " + errorCode.getErrorString(rc) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
		}


        /// <summary>
        /// The label is RT1052 only when currentFlags exists and reports Gen 3; null flags or any
        /// other generation keep RT1050. The label only affects the printed text, and the SDK call
        /// is the same either way.
        /// </summary>
        private void bootloader1050_Click(object sender, System.EventArgs e)
        {
            string gen = "RT1050";
            if ((currentFlags != null) && (currentFlags.Gen == 3))
            {
                gen = "RT1052";
            }
            string ident = getIdentValue();
            string bootloaderVer = "";
            RETURN_CODE rc = IDT_Device.SharedController.device_get1050BootloaderVersion(ref bootloaderVer, ident);
            if (rc == RETURN_CODE.RETURN_CODE_EXE_SUCCESS)
            {
                this.tbOutputAppendText(gen+ " Bootloader Ver: " + bootloaderVer + "\r\n", ident, null);
            }
            else
            {
                this.tbOutputAppendText("Get " + gen+" Bootloader Fail Error Code: 0x" + ((ushort)rc).ToString("X") + ": " + errorCode.getErrorString(rc) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// The same RT1050/RT1052 label rule as the bootloader handler, applied to the firmware
        /// version query.
        /// </summary>
        private void btnRT1050Firmware_Click(object sender, System.EventArgs e)
        {
            string ident = getIdentValue();
            string rt1050FirmwareVer = "";
            string gen = "RT1050";
            if ((currentFlags != null) && (currentFlags.Gen == 3))
            {
                gen = "RT1052";
            }
            RETURN_CODE rc = IDT_Device.SharedController.device_getRT1050FirmwareVersion(ref rt1050FirmwareVer, ident);
            if (rc == RETURN_CODE.RETURN_CODE_EXE_SUCCESS)
            {
                this.tbOutputAppendText(gen+" Firmware Ver: " + rt1050FirmwareVer + "\r\n", ident, null);
            }
            else
            {
                this.tbOutputAppendText("Get "+gen+"Firmware Fail Error Code: 0x" + ((ushort)rc).ToString("X") + ": " + errorCode.getErrorString(rc) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Test-key entry point. updateURL runs before the prompt, so the URL is refreshed even if
        /// the user then backs out.
        /// </summary>
        private void btnStartRKI_Test_Click(){
            updateURL();
            
            // An InputBox return of "BYPASS" ends the handler with no key injection; any other
            // text, including empty, is passed on as the key name.
            string keyName = InputBox("Please enter key name if available.  Otherwise, leave blank for default key.", "Key Name","",-1,-1,1,"Execute PKI RKI - Demo",1,1);
            if (keyName.Equals("BYPASS")){
                return;
            }
            btnStartRKI_Click(true, keyName);
        }

        /// <summary>
        /// Production-key entry point; identical to the test path except for the prompt title and
        /// the false flag passed on.
        /// </summary>
        private void btnStartRKI_Prod_Click(){
            updateURL();

            string keyName = InputBox("Please enter key name if available.  Otherwise, leave blank for default key.", "Key Name","",-1,-1,1,"Execute PKI RKI - Prod",1,1);
            if (keyName.Equals("BYPASS")){
                return;
            }
            btnStartRKI_Click(false, keyName);
        }

        /// <summary>
        /// Runs remote key injection. isTest selects the test or production key type, and keyname
        /// chooses a specific key, with empty meaning the default key.
        /// </summary>
        private void btnStartRKI_Click(bool isTest, string keyname) 
        {
            string ident = getIdentValue();
            // If zero length (blank) then present a warning dialog
            if (String.IsNullOrEmpty(keyname)) {
                // A null or empty name needs explicit confirmation, and any answer other than Yes
                // returns before any output or device call.
                if (MessageBox.Show("A keyname was not provide. Proceed with RKI using default key?",
                                    "Proceed with RKI?", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    != DialogResult.Yes)
                {
                    return;
                }
            }
            
            // Null is normalised to an empty string after the confirmation, so the SDK never
            // receives a null key name.
            if (keyname is null){
                keyname = "";
            }
            this.tbOutputAppendText("\r\nStaring RKI Process.  Please Wait...\r\n", ident, null);

            // Production is the default key type, switched to test only when isTest is true.
            RKI_KEY_TYPE pki_rki_keytype = RKI_KEY_TYPE.RKI_KEY_TYPE_PRODUCTION;

            if (isTest){
                pki_rki_keytype = RKI_KEY_TYPE.RKI_KEY_TYPE_TEST;
            }


			// Blocks until the SDK returns. Only its return code decides between the success line
			// and the hex error code with the extended-error follow-up.
			RETURN_CODE rc = IDT_Device.SharedController.device_RemoteKeyInjection(pki_rki_keytype, keyname, ident, false);

			if (rc == RETURN_CODE.RETURN_CODE_EXE_SUCCESS)
            {
                this.tbOutputAppendText("\r\nRKI Successful\r\n", ident, null);
            }
            else
            {
                this.tbOutputAppendText("RKI Fail Error Code: 0x" + ((ushort)rc).ToString("X") + ": " + errorCode.getErrorString(rc) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

    }
}
