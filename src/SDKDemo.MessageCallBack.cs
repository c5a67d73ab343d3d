/*
 * Handles every device event the SDK reports to the demo form. MessageCallBack first stores the
 * transaction data it receives in fields: lastResultCode, lastUnencryptedTags, lastRawData and
 * lastcData. It then stops early if the form is closing or connection notices are suppressed.
 * Otherwise it switches on DeviceState and writes text to the device's output (keyed by ident) or
 * to the shared "app" output. Along the way it keeps connectedDevices and the tab and tree view
 * current, restarts firmware updates from zip while the per-ident loop counters allow, chains
 * queued file transfers, and auto-completes EMV online requests. In this method the firmware
 * dictionaries are locked on fwLoopCurrentCounter and the device map on connectedDevices.
 */
using IDTechSDK;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;

namespace USDKDemo
{
    partial class SDKDemo
    {
        /// <summary>
        /// Receives one event per call. state picks the handling, and ident names the device whose
        /// output receives the text. data, cardData, emvCallback and transactionResultCode are read
        /// only by the states that use them. Every call runs the cardData bookkeeping below before
        /// any state filtering, so even callbacks dropped later still update the stored transaction
        /// fields.
        /// </summary>
        public void MessageCallBack(IDT_DEVICE_Types type, DeviceState state, byte[] data, IDTTransactionData cardData, EMV_Callback emvCallback, RETURN_CODE transactionResultCode, string ident)
        {
            // Updated on every callback that carries card data, including non-transaction events,
            // so it always reflects the most recent cardData seen rather than the last completed
            // transaction.
            if (cardData != null)
                lastResultCode = cardData.emv_resultCode;
            // Created on first use, so the copy block further down can assign fields of lastcData
            // without checking it for null.
            if (lastcData == null)
                lastcData = new IDTTransactionData(null);
            if (cardData != null && cardData.emv_unencryptedTags != null)
            {
                // Array.Copy into a new array gives the field its own buffer, so it does not share
                // the array held by cardData.
                lastUnencryptedTags = new byte[cardData.emv_unencryptedTags.Length];
                Array.Copy(cardData.emv_unencryptedTags, lastUnencryptedTags, lastUnencryptedTags.Length);
                // The unencrypted tags are parsed into a dictionary keyed by tag name with the
                // value as a string. Only the DFEE23 entry is used here, and only when present.
                Dictionary<string, string> tlvResponse = Common.processTLVUnencrypted(cardData.emv_unencryptedTags, false);
                if (tlvResponse.ContainsKey("DFEE23"))
                {
                    // The DFEE23 value string is turned into bytes with Common.getByteArray, then
                    // rendered by Common.msrToKB. The result goes to the device's own output, not
                    // the app output.
                    String KB = Common.msrToKB(Common.getByteArray(tlvResponse["DFEE23"]));
                    SetOutputText("KB Output:\r\n", ident);
                    SetOutputText(KB + "\r\n", ident);
                }
            }
            // When card data arrives without unencrypted tags, the stored copy is dropped so it
            // cannot be mistaken for this event's tags. When cardData itself is null, the previous
            // value is kept.
            if (cardData != null && cardData.emv_unencryptedTags == null)
            {
                lastUnencryptedTags = null;
            }
            // Unlike the tag field, lastRawData keeps its previous value when new card data has no
            // raw MSR data. It is replaced only by a non-null array.
            if (cardData != null && cardData.msr_rawData != null)
            {
                lastRawData = new byte[cardData.msr_rawData.Length];
                Array.Copy(cardData.msr_rawData, lastRawData, lastRawData.Length);
            }
            // Rebuilds lastcData only for callbacks whose EMV result code is something other than
            // NONE. Every payload field is reset first, so arrays absent from the new data cannot
            // carry over from an earlier transaction.
            if (cardData != null && cardData.emv_resultCode != EMV_RESULT_CODE.EMV_RESULT_CODE_NONE)
            {
                lastcData.emv_unencryptedTags = null;
                lastcData.emv_encryptedTags = null;
                lastcData.emv_maskedTags = null;
                lastcData.msr_rawData = null;
                lastcData.fastEMV = null;
                // This value is only a placeholder. It is overwritten by the incoming result code
                // at the end of this block.
                lastcData.emv_resultCode = EMV_RESULT_CODE.EMV_RESULT_CODE_APPROVED_OFFLINE;
                lastcData.iccPresent = 0;

                // Only non-empty arrays are copied. A null or zero-length array in cardData leaves
                // the matching lastcData field null after the reset above.
                if (cardData.emv_unencryptedTags != null && cardData.emv_unencryptedTags.Length > 0)
                {
                    lastcData.emv_unencryptedTags = new byte[cardData.emv_unencryptedTags.Length];
                    System.Array.Copy(cardData.emv_unencryptedTags, lastcData.emv_unencryptedTags, cardData.emv_unencryptedTags.Length);
                }
                if (cardData.emv_encryptedTags != null && cardData.emv_encryptedTags.Length > 0)
                {
                    lastcData.emv_encryptedTags = new byte[cardData.emv_encryptedTags.Length];
                    System.Array.Copy(cardData.emv_encryptedTags, lastcData.emv_encryptedTags, cardData.emv_encryptedTags.Length);
                }
                if (cardData.emv_maskedTags != null && cardData.emv_maskedTags.Length > 0)
                {
                    lastcData.emv_maskedTags = new byte[cardData.emv_maskedTags.Length];
                    System.Array.Copy(cardData.emv_maskedTags, lastcData.emv_maskedTags, cardData.emv_maskedTags.Length);
                }
                if (cardData.msr_rawData != null && cardData.msr_rawData.Length > 0)
                {
                    lastcData.msr_rawData = new byte[cardData.msr_rawData.Length];
                    System.Array.Copy(cardData.msr_rawData, lastcData.msr_rawData, cardData.msr_rawData.Length);
                }
                // The result code and ICC-present flag are copied last, after the payload arrays.
                lastcData.emv_resultCode = cardData.emv_resultCode;
                lastcData.iccPresent = cardData.iccPresent;
            }
            // During shutdown the stored fields have already been updated, but no UI work is done.
            // The two buffers are handed to clearCallbackData by reference, and the method
            // returns.
            if (formIsClosing)
            {
                clearCallbackData(ref data, ref cardData);
                return;
            }
            // When suppression is on, these five connection-related states are dropped before the
            // switch. Connected and Disconnect therefore do not touch connectedDevices, tabs or
            // the tree view while suppression is set.
            if (suppressConnectNotification && (state == DeviceState.Connected || state == DeviceState.Disconnect ||
                                                state == DeviceState.ServerEstablished || state == DeviceState.DeviceDisconnect ||
                                                state == DeviceState.Connecting))
            {
                return;
            }
            switch (state)
            {
                // The QuickChip payload is shown as ASCII text, and only when it is non-empty.
                case DeviceState.QuickChipKBDataReceived:
                    if (data != null && data.Length > 0)
                    {
                        SetOutputText("QuickChip KB Data Received\r\n", ident);
                        SetOutputText(Encoding.ASCII.GetString(data), ident);
                    }
                    break;

                case DeviceState.DEVICE_BUTTON_DATA:
                    // The payload begins with two big-endian 16-bit IDs, screen then button. For
                    // example, bytes 0x01 0x02 0x00 0x05 give screen ID 258 and button ID 5.
                    if (data.Length > 3)
                    {
                        UInt16 screenId, buttonId;
                        screenId = (UInt16)((data[0] * 256) + data[1]);
                        buttonId = (UInt16)((data[2] * 256) + data[3]);
                        SetOutputText("Button Pressed, Screen ID: " + screenId + "\r\n", ident);
                        SetOutputText("Button Pressed, Button ID: " + buttonId + "\r\n", ident);
                    }
                    if (data.Length > 4)
                    {
                        // Byte 4 holds the screen-name length, and the name starts at byte 5. The
                        // check needs at least scrnNameLen + 5 bytes: with a length of 3, data
                        // must be at least 8 bytes long and the name is taken from bytes 5 to 7.
                        int scrnNameLen = data[4];
                        if (data.Length > (scrnNameLen + 4))
                        {
                            byte[] scrnName = new byte[scrnNameLen];
                            System.Array.Copy(data, 5, scrnName, 0, scrnNameLen);
                            SetOutputText("Button Pressed, Screen Name: " + Encoding.ASCII.GetString(scrnName) + "\r\n", ident);
                        }
                        // The button-name length byte follows the screen name, at index
                        // scrnNameLen + 5, and the name starts one byte later.
                        if (data.Length > scrnNameLen + 5)
                        {
                            int btnNameLen = data[scrnNameLen + 5];
                            // Requires the full button name to fit. For a screen name of 3 and a
                            // button name of 2, the length byte is at index 8, the name is at
                            // indexes 9 and 10, and data must be at least 11 bytes long.
                            if (data.Length > (scrnNameLen + 5 + btnNameLen))
                            {
                                byte[] btnName = new byte[btnNameLen];
                                System.Array.Copy(data, scrnNameLen + 6, btnName, 0, btnNameLen);
                                SetOutputText("Button Pressed, Button Name: " + Encoding.ASCII.GetString(btnName) + "\r\n", ident);
                            }
                        }
                    }
                    break;

                case DeviceState.ToConnect:
                    // The "app" identifier sends text to the application-wide output instead of a
                    // device tab.
                    SetOutputText("To connect\n", "app");
                    break;

                case DeviceState.Connected:
                    // A repeated Connected event for the ident that connected last is ignored.
                    // lastconnectident is cleared on Disconnect, so a device that reconnects is
                    // handled again.
                    if (!lastconnectident.Equals(ident))
                    {
                        lastconnectident = ident;
                        // connectedDevices is locked here and in the Disconnect case. Removing an
                        // existing entry first keeps Dictionary.Add from throwing on a duplicate
                        // key.
                        lock (connectedDevices)
                        {
                            if (connectedDevices.ContainsKey(ident))
                                connectedDevices.Remove(ident);
                            // Connection info is decoded and stored only when the payload has more
                            // than three bytes. With a shorter payload the device stays out of
                            // connectedDevices even though it is reported as connected.
                            if (data != null && data.Length > 3)
                            {
                                IDT_Device.connectionInfo ci = IDT_Device.decodeConnectionInfo(data);
                                connectedDevices.Add(ident, ci);
                            }
                        }
                        // The tab lookup, the app log line and the tree rebuild all run after the
                        // dictionary update, so buildTreeView reads the new entry.
                        getTab(ident);
                        SetOutputText(GetTimestamp() + "\nConnected " + ident, "app");
                        buildTreeView(1);
                        // When nothing is selected, the newly connected device becomes the
                        // selection and its tab is activated. A null ident is stored as an empty
                        // string.
                        if (SDKDemoTerminalApp.sel == null || SDKDemoTerminalApp.sel.Length == 0)
                        {
                            if (ident == null)
                                ident = "";

                            SDKDemoTerminalApp.sel = ident;
                            Form.activateTab(ident);
                        }

                    }
                    break;

                case DeviceState.Disconnect:
                    // The selection is cleared only if it points at the disconnecting device. The
                    // ident is turned into an empty string only inside this branch.
                    if (SDKDemoTerminalApp.sel != null)
                    {
                        if (ident == null)
                            ident = "";
                        if (SDKDemoTerminalApp.sel.Equals(ident))
                            SDKDemoTerminalApp.sel = "";
                    }
                    // Resetting the last-connected ident lets the next Connected event for any
                    // device, including this one, pass the repeat check.
                    lastconnectident = "";
                    lock (connectedDevices)
                    {
                        if (connectedDevices.ContainsKey(ident))
                            connectedDevices.Remove(ident);
                    }
                    // The tab is removed and the tree rebuilt after the device leaves
                    // connectedDevices, so the tree no longer lists it.
                    removeTab(ident);
                    buildTreeView(2);
                    break;

                case DeviceState.FirmwareFromZipStart:
                    SetOutputText("\nFirmware Update Process Started\n", ident);
                    break;

                case DeviceState.FirmwareFromZipComplete:
                // Both zip-complete states share one path. It records how long this pass took and,
                // while the loop counters allow, starts the same zip update again.
                case DeviceState.MultiFirwmareFromZipComplete:
                    {
                        SetOutputText("\nFirmware Update Process Completed with Success\n", ident);

                        // Both counters default to 0 when the ident has no entry. Since 0 < 0 is
                        // false, no further pass starts for a device without loop settings.
                        int loopCur = 0, loopTot = 0;
                        // In this method, all the firmware-loop dictionaries (current and total
                        // counters, start times, timing and, in the failure path, fwFileDict) are
                        // read and changed under this one lock.
                        lock (fwLoopCurrentCounter)
                        {
                            if (fwLoopCurrentCounter.ContainsKey(ident))
                                loopCur = fwLoopCurrentCounter[ident];
                            if (fwLoopTotalCounter.ContainsKey(ident))
                                loopTot = fwLoopTotalCounter[ident];
                            // Timing is recorded only when a start time exists for the ident. The
                            // elapsed time is stored under the current pass number, replacing any
                            // earlier entry for that number.
                            if (fwStartTime.ContainsKey(ident))
                            {
                                Dictionary<int, TimeSpan> dictTime;
                                if (!fwTiming.ContainsKey(ident))
                                {
                                    Dictionary<int, TimeSpan> newDictTime = new Dictionary<int, TimeSpan>();
                                    fwTiming.Add(ident, newDictTime);
                                }

                                dictTime = fwTiming[ident];
                                if (dictTime.ContainsKey(loopCur))
                                {
                                    dictTime.Remove(loopCur);
                                }
                                // Elapsed time runs from the stored start time to now. The success
                                // path further down resets the start time whenever a new pass
                                // begins, so each entry covers one pass.
                                dictTime.Add(loopCur, (DateTime.Now - fwStartTime[ident]));
                                fwTiming.Remove(ident);
                                fwTiming.Add(ident, dictTime);

                                // Every recorded pass is printed again on each completion, so the
                                // list grows by one line per pass.
                                foreach (KeyValuePair<int, TimeSpan> item in dictTime)
                                {
                                    SetOutputText("Update #" + item.Key.ToString() + " - Total Seconds: " + item.Value.TotalSeconds.ToString(), ident);
                                }
                            }
                        }
                        // Starts another pass while the current count is below the total. If the
                        // counters start at 0 and 2, completions at 0 and 1 each start a new pass
                        // and the completion at 2 stops, so three updates run in all.
                        if (loopCur < loopTot)
                        {
                            loopCur++;

                            // The incremented count is stored before the next update is started,
                            // so the completion of that update reads the new pass number.
                            lock (fwLoopCurrentCounter)
                            {
                                if (fwLoopCurrentCounter.ContainsKey(ident))
                                    fwLoopCurrentCounter.Remove(ident);
                                fwLoopCurrentCounter.Add(ident, loopCur);
                            }
                            // A new pass is started only if a zip file is stored for the ident.
                            // Without one the counter still advances, but nothing more runs.
                            if (fwFileDict.ContainsKey(ident))
                            {
                                RETURN_CODE retCode = IDT_Device.SharedController.device_updateFirmwareFromZip(fwFileDict[ident], ident);
                                // When the restart fails, all loop state for the ident is removed.
                                // Any later completion event then sees zero counters and starts
                                // nothing.
                                if (retCode !=  RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                                {
                                    lock (fwLoopCurrentCounter)
                                    {
                                        if (fwFileDict.ContainsKey(ident))
                                        {
                                            fwFileDict.Remove(ident);
                                        }
                                        if (fwLoopTotalCounter.ContainsKey(ident))
                                        {
                                            fwLoopTotalCounter.Remove(ident);
                                        }
                                        if (fwLoopCurrentCounter.ContainsKey(ident))
                                        {
                                            fwLoopCurrentCounter.Remove(ident);
                                        }
                                        if (fwTiming.ContainsKey(ident))
                                        {
                                            fwTiming.Remove(ident);
                                        }
                                        if (fwStartTime.ContainsKey(ident))
                                        {
                                            fwStartTime.Remove(ident);
                                        }
                                    }
                                    // The return code is cast to ushort and printed as hex with
                                    // its error string. A code of 0x1234, for example, prints as
                                    // 0x1234.
                                    tbOutputAppendText("Firmware Update Failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", ident, color_error);
                                    checkLastExtendedErrorCode(ident);
                                }
                                else
                                {
                                    // On a successful restart the start time is replaced with now,
                                    // so the next completion measures only the pass that just
                                    // began.
                                    lock (fwLoopCurrentCounter)
                                    {
                                        if (fwStartTime.ContainsKey(ident))
                                        {
                                            fwStartTime.Remove(ident);
                                        }
                                        fwStartTime.Add(ident, DateTime.Now);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case DeviceState.FirmwareFromZipFailed:
                    // The success or failure message is chosen by transactionResultCode. With a
                    // failure code, the hex value and the error string are printed.
                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                    {
                        SetOutputText("\nFirmware Update Process Completed with Success\n", ident);
                    }
                    else
                    {
                        SetOutputText("Firmware Update Process Completed with Failed Error Code: 0x" + String.Format("{0:X}", (ushort)transactionResultCode) + ": " + errorCode.getErrorString(transactionResultCode) + "\r\n", ident);
                    }
                    break;

                case DeviceState.ConnectFailed:
                    SetOutputText("\nConnection Failed\n", "app");
                    break;
                case DeviceState.DO_READ_PSDK_DATA:
                    // Each RKI status code is tested separately. Because transactionResultCode
                    // holds one value, at most one of these messages prints, and codes not listed
                    // print nothing here.
                    if(transactionResultCode == RETURN_CODE.PSDK_STARTING_RKI)
                    {
                        SetOutputText("Staring RKI Process.  Please Wait....\n", ident);
                    }
                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_GET_SN_FAILURE)
                    {
                        SetOutputText("RKI Error: Could not retrieve serial number\n", ident);
                    }
                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_GET_CERTS_FAILURE)
                    {
                        SetOutputText("RKI Error: Could not retrieve certificates\n", ident);
                    }
                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_GET_KDG_FAILURE)

                    {
                        SetOutputText("RKI Error: Could not retrieve key device group\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_PEDI_FAILURE)
                    {
                        SetOutputText("RKI Error: PEDI Failed\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_PEDI_REJECTED)
                    {
                        SetOutputText("RKI Error: Invalid RSA\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_PEDISetKeys_FAILURE)
                    {
                        SetOutputText("RKI Error: PEDK Failed\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_SETKEY_FAILURE)
                    {
                        SetOutputText("RKI Error: PEDK Set Keys Failed\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_PEDV_FAILURE)
                    {
                        SetOutputText("RKI Error: PEDV Failed\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_EXCHANGE_VERIFY_KEY_FAILURE)
                    {
                        SetOutputText("RKI Error: PEDV Verify Keys Failed\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_FINISHED_SUCCESS)
                    {
                        SetOutputText("RKI Update Finished: Success\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_FINISHED_MORE_KEYS_AVAILABLE)
                    {
                        SetOutputText("RKI Update Finished:  More Keys Availble\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_END_SECURE_TASKMODE_FAILED)
                    {
                        SetOutputText("RKI Error: Could not end secure task mode\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_FAIL)
                    {
                        SetOutputText("RKI Error: Unknown Failure\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_SYM_DEVICE_GET_KEY_FAILED)
                    {
                        SetOutputText("Failed on device key request, symmetric RKI.\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_SYM_SERVER_GET_KEY_FAILED)
                    {
                        SetOutputText("Failed to get keys from the server, symmetric RKI.\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_SYM_SET_KEY_FAILED)
                    {
                        SetOutputText("Failed on device to set key, symmetric RKI.\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DEVICE_SYM_VERIFY_KEY_FAILED)
                    {
                        SetOutputText("Failed to validate key with server, symmetric RKI.\n", ident);
                    }

                    if (transactionResultCode == RETURN_CODE.RETURN_CODE_RKI_DO_COMPLETE_PARAM_ERROR)
                    {
                        SetOutputText("RKI Failure.\n", ident);
                    }

                    // Any payload that comes with the RKI event is also shown as UTF-8 text,
                    // prefixed with the ident, whatever the status code was.
                    if (data != null && data.Length > 0)
                    {
                        SetOutputText(ident + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n", ident);
                    }
                    break;

                case DeviceState.DO_READ_BLUETOOTH_DATA:
                    // These raw-data states ignore an empty or missing payload. Otherwise they
                    // show it as UTF-8, and the Bluetooth variants prefix it with the ident.
                    if (data == null || data.Length == 0) break;
                    SetOutputText(ident + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n", ident);
                    break;

                case DeviceState.DEVICE_READ_COMPLETER:
                    if (data == null || data.Length == 0) break;
                    SetOutputText(System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n", ident);
                    break;

                case DeviceState.DO_READ_BLUETOOTH_BLE_DATA:
                    if (data == null || data.Length == 0) break;
                    SetOutputText(ident + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n", ident);
                    break;

                case DeviceState.DEVICE_DO_SERVER_ESTABLISHED:
                    // The server and client channel events carry their identifier as UTF-8 bytes
                    // in data, and the message goes to the app output.
                    SetOutputText("Server established in this app with identifier " + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n\r", "app");
                    break;

                case DeviceState.DEVICE_DO_SERVER_CLOSED:
                    // closeClient runs before the closed message is logged, for both a local and a
                    // remote server close.
                    closeClient();
                    SetOutputText("Server closed  in this app with identifier " + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n\r", "app");
                    break;

                case DeviceState.DEVICE_DO_REMOTE_SERVER_CLOSED:
                    closeClient();
                    SetOutputText("Remote Server closed  with identifier " + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n\r", "app");
                    break;

                case DeviceState.DEVICE_DO_CLIENT_ESTABLISHED:
                    SetOutputText("Client channel established with identifier " + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n\r", "app");
                    break;

                case DeviceState.DEVICE_DO_CLIENT_CLOSED:
                    SetOutputText("Client channel closed with identifier " + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n\r", "app");
                    break;

                case DeviceState.DEVICE_ACCESSORY_NOTIFICATION:
                    // Only a one-byte payload is interpreted. That byte is compared against each
                    // accessory notification value cast to byte.
                    if (data == null || data.Length != 1) break;
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Device_Inserted)
                    {
                        SetOutputText("AJ_NOTIFICATION_Device_Inserted\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Device_Removed)
                    {
                        SetOutputText("AJ_NOTIFICATION_Device_Removed\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Device_Connected)
                    {
                        SetOutputText("AJ_NOTIFICATION_Device_Connected\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Connect_Successful)
                    {
                        SetOutputText("AJ_NOTIFICATION_Connect_Successful\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Connect_Cancel)
                    {
                        SetOutputText("AJ_NOTIFICATION_Connect_Cancel\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Connect_Timeout)
                    {
                        SetOutputText("AJ_NOTIFICATION_Connect_Timeout\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Device_Disconnected)
                    {
                        SetOutputText("AJ_NOTIFICATION_Device_Disconnected\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Connect_Started)
                    {
                        SetOutputText("AJ_NOTIFICATION_Connect_Started\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Swipe_Started)
                    {
                        SetOutputText("AJ_NOTIFICATION_Swipe_Started\r\n", ident);
                    }
                    if (data[0] == (byte)ios_accessory_notification_types.AJ_NOTIFICATION_Profile_Config_Started)
                    {
                        SetOutputText("AJ_NOTIFICATION_Profile_Config_Started\r\n", ident);
                    }
                    break;

                case DeviceState.NOTIFICATION:
                    // This state reads the notification type from cardData, not from data. Each
                    // known type prints its own line.
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.CARD_INSERTED_BUT_NOT_SEATED)
                        SetOutputText(" Notification: Card inserted but not Seated\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.CARD_REMOVED)
                        SetOutputText(" Notification: Card Removed\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.CARD_NOT_SEATED)
                        SetOutputText(" Notification: Card not Seated\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.CARD_SEATED)
                        SetOutputText(" Notification: Card Seated\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.SWIPE_CARD)
                        SetOutputText(" Notification: Swipe Card\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.INSERT_CARD)
                        SetOutputText(" Notification: Insert Card\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.REMOVE_CARD)
                        SetOutputText(" Notification: Remove Card\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.EMV_TIMEOUT_CARD_INSERT)
                        SetOutputText(" Notification: Card Insert Timeout\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.EMV_TIMEOUT_TRANSACTION)
                        SetOutputText(" Notification: Transaction Timeout\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.EMV_TIMEOUT_CARD_REMOVE)
                        SetOutputText(" Notification: Card Remove Timeout\n", ident);
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.DEVICE_UNRESPONSIVE)
                        SetOutputText(" Notification: Device is Unresponsive\n", ident);

                    // A free-text message is shown only for the MSG notification type, and only
                    // when the message is non-null.
                    if (cardData.Notification == EVENT_NOTIFICATION_Types.MSG && cardData.message != null)
                    {
                        SetOutputText(" Notification Message:" + cardData.message + "\n", ident);
                    }
                    
                    break;
                case DeviceState.TRANSACTION_DATA:
                    {
                        // Transaction handling has two paths. Bluetooth SPP devices with a payload
                        // show it as track text. Every other case works from cardData.
                        SetOutputText("Transaction Data Found", ident, color_success);

                        if (type == IDT_DEVICE_Types.IDT_DEVICE_BT_SPP && data != null && data.Length > 0)
                        {
                            SetOutputText(" Track Data Captured:\n " + System.Text.Encoding.UTF8.GetString(data, 0, data.Length) + "\n\n", ident, color_success);
                        }
                        else
                        {
                            if (cardData == null)
                            {
                                SetOutputText("Card Data Null - Breaking", ident);
                                // Exits the state switch, so nothing else runs for a transaction
                                // callback without card data.
                                break;
                            }
                            // Offline approvals that were not uploaded count as success. When the
                            // upload failed, the result code is also changed to an online request,
                            // which sends the transaction into the Go Online handling below.
                            if (transactionResultCode == RETURN_CODE.EMV_APPROVED_OFFLINE_NOT_UPLOADED)
                                transactionResultCode = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
                            if (transactionResultCode == RETURN_CODE.EMV_APPROVED_OFFLINE_UPLOAD_FAILED)
                            {
                                transactionResultCode = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
                                if (cardData != null)
                                    cardData.emv_resultCode = EMV_RESULT_CODE.EMV_ONLINE_REQUEST;
                            }
                            if (transactionResultCode != RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                            {
                                // Any other non-success code is reported in the error colour, and
                                // no card data is displayed.
                                tbOutputAppendText("Transaction failed Error Code: 0x" + String.Format("{0:X}", (ushort)transactionResultCode) + ": " + errorCode.getErrorString(transactionResultCode) + "\r\n", ident, color_error);
                            }
                            else
                            {
                                SetOutputText("cardData.emv_resultCode = " + cardData.emv_resultCode, ident, color_success);
                                if (cardData.emv_resultCode == EMV_RESULT_CODE.EMV_ONLINE_REQUEST)
                                {
                                    SetOutputText("Go Online Detected", ident, color_success);
                                    // Auto-completion runs only when the auto-complete box is
                                    // checked and the SDK is not running as a client SDK.
                                    if (Controls.cbAutoComplete.Checked && !IDTechSDK.IDT_Device.isClientSDK())
                                    {
                                        SetOutputText("Auto Complete Detected", ident, color_success);
                                        // In No Host mode the transaction is completed with the
                                        // first argument true and no response data, after the
                                        // callback buffers are cleared.
                                        if (Controls.cbNoHost.Checked)
                                        {
                                            SetOutputText(" Online request. Auto Complete EMV Transaction. No Host\n", ident, color_success);
                                            clearCallbackData(ref data, ref cardData);
                                            IDTechSDK.IDT_Device.SharedController.emv_completeTransaction(true, null, null, null, null, ident);
                                        }
                                        else
                                        {
                                            SetOutputText(" Online request. Auto Complete EMV Transaction.\n", ident, color_success);
                                            // A default two-byte response code is used. It is
                                            // replaced when the 8A text box holds exactly four
                                            // characters, which Common.getByteArray turns into two
                                            // bytes, as it does for hex strings elsewhere in this
                                            // method.
                                            byte[] responseCode = new byte[] { 0x30, 0x30 };
                                            if (Controls.responseCode8A.Text.ToString().Length == 4)
                                            {
                                                responseCode = Common.getByteArray(Controls.responseCode8A.Text.ToString());
                                            }
                                            // The callback buffers are cleared before
                                            // emv_completeTransaction is called.
                                            clearCallbackData(ref data, ref cardData);
                                            RETURN_CODE retCode = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
                                            // Text in the tbComplete box, if any, is converted to
                                            // bytes and passed as the fifth argument. Otherwise
                                            // that argument is null.
                                            if (Controls.tbComplete.Text.ToString().Length > 0)
                                            {
                                                retCode = IDTechSDK.IDT_Device.SharedController.emv_completeTransaction(false, responseCode,
                                                    null, null, IDTechSDK.Common.getByteArray(Controls.tbComplete.Text.ToString()), ident);
                                            }
                                            else
                                            {
                                                retCode = IDTechSDK.IDT_Device.SharedController.emv_completeTransaction(false, responseCode, null, null, null, ident);
                                            }
                                            // Success and the swipe-instead code are both treated
                                            // as non-errors. Any other return code is reported
                                            // with its hex value.
                                            switch (retCode)
                                            {
                                                case RETURN_CODE.RETURN_CODE_DO_SUCCESS:
                                                case RETURN_CODE.RETURN_CODE_DO_FAILURE_DATA_NOT_FOUND_SWIPE_INSTEAD:
                                                    break;
                                                default:
                                                    SetOutputText("Auto-Complete Failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", ident, color_error);
                                                    break;
                                            }
                                        }
                                        // This break leaves the state switch, so an auto-completed
                                        // online request skips the card data display below.
                                        // Without auto-complete, execution falls through to that
                                        // display.
                                        break;
                                    }
                                }

                                // For this device type, only the raw MSR data is shown, as UTF-8
                                // text, and then the buffers are cleared.
                                if (type == IDT_DEVICE_Types.IDT_DEVICE_MAGTEK_AUDIO_JACK)
                                {
                                    if (cardData.msr_rawData != null)
                                        SetOutputText("Track Data Captured: " + System.Text.Encoding.UTF8.GetString(cardData.msr_rawData) + "\n", ident, color_success);
                                    clearCallbackData(ref data, ref cardData);

                                }
                                else if (cardData.Event == EVENT_TRANSACTION_DATA_Types.EVENT_TRANSACTION_PIN_DATA)
                                {
                                    displayCardData(cardData, ident);
                                }
                                else
                                if (cardData.Event == EVENT_TRANSACTION_DATA_Types.CARD_SWIPED
                                        || cardData.Event == EVENT_TRANSACTION_DATA_Types.CTLS_PAYPASS
                                                || cardData.Event == EVENT_TRANSACTION_DATA_Types.CTLS_PAYWAVE)
                                {
                                    // Exactly one of these flags is true, because the enclosing
                                    // condition allows only swipe, PayPass or PayWave.
                                    bool isContactless = cardData.Event != EVENT_TRANSACTION_DATA_Types.CARD_SWIPED;
                                    bool isSwiped = cardData.Event == EVENT_TRANSACTION_DATA_Types.CARD_SWIPED;
                                    // The green MSR LED is turned on for swipes and PayPass, but
                                    // not for PayWave.
                                    if (cardData.Event != EVENT_TRANSACTION_DATA_Types.CTLS_PAYWAVE)
                                    {
                                        SoftwareController.MSR_LED_GREEN_SOLID();
                                    }
                                    SetOutputText("\r\n", ident);
                                    SetOutputText("Return Code: " + transactionResultCode + "\r\n", ident, color_success);
                                    displayCardData(cardData, ident);
                                    if (cardData.Event == EVENT_TRANSACTION_DATA_Types.CTLS_PAYPASS
                                        || cardData.Event == EVENT_TRANSACTION_DATA_Types.CTLS_PAYWAVE)
                                    {
                                        // In loop mode, a contactless read re-arms the reader
                                        // through btnTurnOnMSR_Click. Swipes are not re-armed
                                        // here.
                                        if (_loopMSR)
                                        {
                                            btnTurnOnMSR_Click(null, null);
                                        }
                                    }
                                    // A go-online result triggers btnOnlineOK only when the
                                    // auto-complete box for this entry type is checked (the
                                    // contactless one for taps, the general one for swipes) and
                                    // the SDK is not a client SDK.
                                    if (transactionResultCode == RETURN_CODE.EMV_GO_ONLINE
                                       && ((isContactless && Controls.cbAutoCompleteCtls.Checked && !IDTechSDK.IDT_Device.isClientSDK()) ||
                                                (isSwiped && Controls.cbAutoComplete.Checked && !IDTechSDK.IDT_Device.isClientSDK())))
                                    {
                                        btnOnlineOK(null, null, ident);
                                    }
                                    else
                                        if (cardData.isCTLS == 1)
                                    {
                                        if ((isContactless && Controls.cbAutoCompleteCtls.Checked && !IDTechSDK.IDT_Device.isClientSDK()) ||
                                            (isSwiped && Controls.cbAutoComplete.Checked && !IDTechSDK.IDT_Device.isClientSDK()))
                                        {
                                            approveOnline(ident);
                                        }
                                    }
                                    // lastcData is set to the incoming cardData. This replaces the
                                    // field-by-field copy built at the top of the method for this
                                    // callback.
                                    lastcData = cardData;
                                }
                            }
                        }
                    }
                    break;
                case DeviceState.DEVICE_DUKPT_DATA_IN:
                    // DUKPT traffic goes to the log output as timestamped hex. Incoming and
                    // outgoing data are told apart by colour.
                    SetOutputTextLog(GetTimestamp() + " IN: " + Common.getHexStringFromBytes(data), color_in, ident);
                    break;

                case DeviceState.DEVICE_DUKPT_DATA_OUT:
                    SetOutputTextLog(GetTimestamp() + " OUT: " + Common.getHexStringFromBytes(data), color_out, ident);
                    break;

                case DeviceState.TransactionCancelled:
                    SetOutputText(" Transaction Was Cancellewd\n", ident);
                    break;

                case DeviceState.CommandTimeout:
                    SetOutputText(" Command Timeout\n", ident);
                    break;

                case DeviceState.ACTION_REQUEST:
                    if (data != null && data.Length > 0)
                    {
                        // Each set bit in the first byte adds one word, in the order checked here
                        // rather than bit order. A mask of 0x05 gives "INSERT SWIPE", and 0x11
                        // gives "INSERT REINSERT".
                        byte mask = data[0];
                        StringBuilder sb = new StringBuilder(" Card Action Request: ");
                        if ((mask & 0x01) == 0x01) sb.Append("INSERT ");
                        if ((mask & 0x10) == 0x10) sb.Append("REINSERT ");
                        if ((mask & 0x02) == 0x02) sb.Append("REMOVE ");
                        if ((mask & 0x04) == 0x04) sb.Append("SWIPE ");
                        if ((mask & 0x20) == 0x20) sb.Append("SWIPE_AGAIN ");
                        if ((mask & 0x08) == 0x08) sb.Append("TAP ");
                        if ((mask & 0x40) == 0x40) sb.Append("TAP_AGAIN ");

                        SetOutputText(sb.ToString() + "\n", ident);
                    }
                    break;

                case DeviceState.MSR_DECODE_ERROR:
                    // A decode error turns the MSR LED solid red before the error message is
                    // written.
                    SoftwareController.MSR_LED_RED_SOLID();
                    SetOutputText(" MSR Decode Error\n", ident);
                    break;

                case DeviceState.DV_UPLOAD_MESSAGE:
                    // The payload is shown as UTF-8. Then the result code is passed to vcComplete
                    // for the device.
                    string response_text = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
                    SetOutputText(response_text, ident);
                    vcComplete(transactionResultCode, ident);
                    break;

                case DeviceState.WAITING_TIMEOUT:
                    SetOutputText("Waiting For Data Timeout\n", ident);
                    // In loop mode, the reader is re-armed after a wait timeout so the demo keeps
                    // listening.
                    if (_loopMSR)
                    {
                        btnTurnOnMSR_Click(null, null);
                    }
                    break;

                case DeviceState.AMOUNT_CANCEL:
                    SetOutputText(" TransactionCancelled\n", ident);
                    // The LCD is cleared and then set to display message 35 for the given two-byte
                    // argument. The other timeout and PIN states below use the same call.
                    SetOutputTextLCD("", ident, false);
                    SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                    break;

                case DeviceState.ONLINE_PIN_TIMEOUT:
                    SetOutputText(" PIN Entry Cancelled.\n", ident);
                    SetOutputTextLCD("", ident, false);
                    SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                    break;
                case DeviceState.WARNING_DEVICE_TIMEOUT:
                    SetOutputText(" Device Timeout\n", ident);
                    SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                    break;
                case DeviceState.FAILED:
                    if ((int)transactionResultCode == 0x8300)  // MSR time out
                    {
                        SoftwareController.MSR_LED_RED_SOLID();
                    }
                    SetOutputText(" Transaction Failed: " + IDTechSDK.errorCode.getErrorString(transactionResultCode) + "\r\n", ident);
                    break;

                case DeviceState.DEVICE_PROCESSTRANSACTIONRESULT:
                    // The EMV callback is forwarded to processEMVCallback only when the SDK
                    // supplied one.
                    if (emvCallback != null)
                    {
                        processEMVCallback(emvCallback, ident);
                    }
                    break;

                case DeviceState.PINPADKEYPRESSED:
                    // With no payload, a generic key-press line is shown. A one-byte payload is
                    // shown as the ASCII key. Longer payloads produce no output.
                    if (data == null)
                    {
                        SetOutputText(" PINPad Key was pressed\n", ident);
                        break;
                    }
                    if (data.Length == 1)
                    {
                        string pressedKey = System.Text.Encoding.ASCII.GetString(data);
                        SetOutputText(" PINPad Key <" + pressedKey + "> was pressed\n", ident);
                    }
                    break;

                case DeviceState.PINPADTIMEOUT:
                    SetOutputText(" PINPad Timeout\n", ident);
                    break;

                case DeviceState.MENU_TIMEOUT:
                    SetOutputText(" Menu Entry Timeout\n", ident);
                    break;

                case DeviceState.ONLINE_PIN_SUCCESS:
                    SetOutputText(" Ready For Transaction\n", ident);
                    SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                    break;

                case DeviceState.SIGNATURE:
                    SetOutputText(" Signature\n", ident);
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    ms.Write(data, 0, data.Length);
                    try
                    {
                        ms.Dispose();
                    }
                    catch
                    {
                        SetOutputText(" Signature could not be converted to bitmap\n", ident);
                    }
                    break;

                case DeviceState.PROGRESS:
                    switch (transactionResultCode)
                    {
                        case RETURN_CODE.FIRMWARE_UPDATE_START:
                            SetOutputText(" Starting Firmware Update\n", ident);
                            // Setting lastPercent to -1 lets the first progress value, 0 percent,
                            // pass the increase check in the LiveCD chunk handling.
                            lastPercent = -1;
                            Form.SetOutputTextLCDData("", 0, 0, ident);
                            break;

                        case RETURN_CODE.RETURN_CODE_DO_SUCCESS:
                            SetOutputText(" Firmware Update Successful\n", ident);
                            SetOutputText(ident + ": Firmware Update Successful\n", "app");
                            SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                            // AugusPort devices get an extra notice that the device reboots and
                            // validates the firmware before it can be used.
                            if (type == IDT_DEVICE_Types.IDT_DEVICE_AugusPort)
                            {
                                SetOutputText("The device will now reboot and validate the firmware file.  This process may take up to 5 minutes. " +
                                    "You may proceed once device is recognized" + "\n", ident);
                            }
                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_INPROGRESS:
                            SetOutputText(" Applying Firmware Update....\n", ident);
                            SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                            break;

                        case RETURN_CODE.ENTERING_IDT_BOOTLOADER_MODE:
                            SetOutputText(" Entering Bootloader Mode....\n", ident);
                            break;
                        case RETURN_CODE.MULTI_FIRMWARE_UPDATE_PROCESS_COMPLETED:
                            SetOutputText(" Multiple Firmware Update Sequence Complete\n", ident);
                            break;
                        case RETURN_CODE.MULTI_FIRMWARE_UPDATE_PROCESS_UPDATING_NEXT:
                            SetOutputText(" Starting Next Firmware Update...\n", ident);
                            break;
                        case RETURN_CODE.MULTI_FIRMWARE_UPDATE_PROCESS_FAILED_CANCEL:
                            SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                            SetOutputText(" Multi Firmware Update process failed\n", ident);
                            break;
                        case RETURN_CODE.MULTI_FIRMWARE_UPDATE_PID_MISMATCH:
                            SetOutputText("PID Mismatch in Manifest\n", ident);
                            break;

                        case RETURN_CODE.MULTI_FIRMWARE_UPDATE_PRE_SCRIPT_NOT_FOUND:
                            SetOutputText("Script Not Found in Manifest\n", ident);
                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_UPDATE_IN_PROCESS:
                            SetOutputText("Update From Archive In Process\n", ident);
                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_UPDATE_START:
                            SetOutputText("Update From Archive Started...\n", ident);
                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_COMPLETED:
                            SetOutputText("Update From Archive Completed Successfully\n", ident);
                            SetOutputText(ident + ": Update From Archive Completed Successfully\n", "app");
                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_FAILED:
                            SetOutputText("Update From Archive Completed With Failure\n", ident);
                            SetOutputText(ident + ": Update From Archive Completed With Failure\n", "app");
                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_PROBLEM_RETRIEVING_DEVICE_INFO:
                            SetOutputText("Update From Archive Problem Retrieving Device Info\n", ident);
                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_PACKAGE_STATUS:
                            // Package status text is shown as ASCII, and only when a payload is
                            // present.
                            if (data != null && data.Length > 0)
                            {
                                string msg = System.Text.Encoding.ASCII.GetString(data);
                                SetOutputText(msg + "\n", ident);
                            }
                            break;

                        case RETURN_CODE.RETURN_CODE_WAITING_FOR_DATA_LIVECD:
                            // Short payloads carry the chunk number and total in one byte each.
                            // With more than three bytes, both are big-endian 16-bit values: 0x01
                            // 0x00 0x02 0x00 gives chunk 256 of 512.
                            int chunk = data[0];
                            int chunktotal = data[1];

                            if (data.Length > 3)
                            {
                                // Two byte numbers need converting
                                chunk = (data[0] * 256) + data[1];
                                chunktotal = (data[2] * 256) + data[3];
                            }
                            string fileLabel = "";
                            // An optional fifth byte names the firmware type, which becomes the
                            // label shown with the LCD progress.
                            if (data.Length > 4)
                            {
                                fileLabel = Common.FirmwareType((FIRMWARE_TYPE)data[4]);
                            }

                            tbOutputAppendText(null, ident);
                        
                            // The percentage is a float ratio truncated to an int. Chunk 256 of
                            // 512 gives 50. The LCD is updated only when this value rises above
                            // the last one shown, which limits redraws to about one per percent.
                            int pct = (int)(((float)chunk / chunktotal) * 100);
                            if (pct > lastPercent)
                            {
                                lastPercent = pct;
                                // The LCD progress update runs on a background task, so the
                                // callback does not wait for it. The lambda captures this call's
                                // local label, chunk and total.
                                Task.Factory.StartNew(() => {
                                    Form.SetOutputTextLCDData(fileLabel, chunk, chunktotal, ident);
                                });
                            }

                            break;

                        case RETURN_CODE.FIRMWARE_UPDATE_ERASING_SPI_FLASH:

                            // Erase progress uses one byte each for count and total, unless the
                            // payload is exactly four bytes, when both are big-endian 16-bit
                            // values. Bytes 0 5 0 10 print 50% complete.
                            int chunkErase = data[0];
                            int chunkEraseTotal = data[1];
                            if (data.Length == 4)
                            {
                                chunkErase = (data[0] * 256) + data[1];
                                chunkEraseTotal = (data[2] * 256) + data[3];
                            }
                            tbOutputAppendText(" Erasing SPI Flash: " + (int)(((float)chunkErase / chunkEraseTotal) * 100) + "% complete", ident);
                            break;

                        default:
                            // Any other progress code resets the LCD message and prints the code
                            // in hex with its error string.
                            SetOutputTextLCD(getLCDDisplayMessage(new byte[] { 0x45, 0x4E }, 35), ident, false);
                            SetOutputText(" Firmware Update Return Code: 0x" + String.Format("{0:X}", (ushort)transactionResultCode) + ": " + errorCode.getErrorString(transactionResultCode) + "\r\n", ident);
                            break;
                    }
                    break;
                case DeviceState.FIRMWARE_FILE_TRANSFER:
                    switch (transactionResultCode)
                    {
                        case RETURN_CODE.FILE_TRANSFER_START:
                            SetOutputText(" Starting File Transfer....\n", ident);
                            // The success flag is cleared at the start of each transfer, so the
                            // next success event is handled once.
                            ftSuccessful = false;
                            break;
                        case RETURN_CODE.PROGRESS_FILE_TRANSFER:
                            // Sent and total sizes are 24-bit big-endian values in bytes 0 to 2
                            // and 3 to 5. Bytes 00 10 00 and 01 00 00 show "Sent 4096 of 65536".
                            int sentSize = (data[0] << 16) + (data[1] << 8) + data[2];
                            int fileSize = (data[3] << 16) + (data[4] << 8) + data[5];

                            SetOutputTextLCD(" Sent " + sentSize + " of " + fileSize + "\n", ident, false);
                            break;
                        case RETURN_CODE.FILE_TRANSFER_SUCCESS:
                            if (ftSuccessful) break; //do not loop this again.
                            // The flag stays true until the next FILE_TRANSFER_START clears it, so
                            // repeated success events for the same transfer are ignored.
                            ftSuccessful = true;
                            SetOutputText(" File Transfer Successful\n", ident);
                            // Each waiting flag is a one-shot. It is cleared before its follow-up
                            // step runs, so that step runs once per success.
                            if (waitForBackground)
                            {
                                waitForBackground = false;
                                finishBackground();
                            }
                            if (waitForImage)
                            {
                                waitForImage = false;
                                setDefaultSlideShow(null, null);
                            }
                            // Starts the next file from fileDownloads while fileCounter is still
                            // inside the array. Each success event sends one more file to
                            // directory plus the file's name, on the SD card when isSDCard is set.
                            if (fileDownloads != null && fileDownloads.Length > fileCounter)
                            {
                                byte[] imageBytes = System.IO.File.ReadAllBytes(fileDownloads[fileCounter]);
                                SetOutputTextLog(null, color_out, ident);

                                IDTechSDK.RETURN_CODE retValue = IDTechSDK.IDT_Device.SharedController.device_transferFile(directory + System.IO.Path.GetFileName(fileDownloads[fileCounter]),
                                                imageBytes, isSDCard, ident);

                                if (retValue == IDTechSDK.RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                                {
                                    tbOutputAppendText("Sending " + System.IO.Path.GetFileName(fileDownloads[fileCounter]) + "\r\n", ident);
                                }
                                else
                                {
                                    tbOutputAppendText("File Transfer Failed " + System.IO.Path.GetFileName(fileDownloads[fileCounter]) + " Error Code: 0x" + String.Format("{0:X}", (ushort)retValue) + ": " + errorCode.getErrorString(retValue) + "\r\n", ident, color_error);
                                    checkLastExtendedErrorCode(ident);
                                }

                                // The file name is kept for the transfer error message.
                                // fileCounter advances whether or not the transfer call succeeded.
                                currentFWFile = System.IO.Path.GetFileName(fileDownloads[fileCounter]);
                                fileCounter++;
                            }
                            break;
                        default:
                            // Transfer errors name the file recorded by the last chained send.
                            SetOutputText(": " + currentFWFile + " File Transfer Error Code: 0x" + String.Format("{0:X}", (ushort)transactionResultCode) + ": " + errorCode.getErrorString(transactionResultCode) + "\r\n", ident);
                            break;
                    }
                    break;

                case DeviceState.CONFIG_GROUP:
                    // A config group is shown twice: as a raw hex dump and as tag values decoded
                    // by tlvToValues.
                    tbOutputAppendText("  Config Group \r\n===================\r\n\r\n", ident);
                    tbOutputAppendText(Common.getHexStringFromBytes(data) + " \r\n", ident);
                    tbOutputAppendText(" --------------\r\n", ident);
                    tbOutputAppendText(tlvToValues(data), ident);
                    tbOutputAppendText(" ===================\r\n\r\n", ident);
                    break;

                case DeviceState.CREDIT_DEBIT:

                    if (data != null && data.Length > 0)
                    {
                        // A first byte of 0 means credit and 1 means debit. Any other value prints
                        // nothing.
                        byte cd = data[0];
                        if (cd == 0)
                        {
                            tbOutputAppendText(" CREDIT SELECTED\r\n", ident);
                        }
                        if (cd == 1)
                        {
                            tbOutputAppendText(" DEBIT SELECTED\r\n", ident);
                        }
                    }
                    break;

                case DeviceState.CARD_INSERTED_WHEN_CTLS_REQUESTED:
                    SetOutputText(" Transaction Cancelled. Card inserted when CTLS/Swipe requested \r\n", ident);
                    break;

                case DeviceState.DEVICE_FUNCTION_KEY_PRESSED:
                    SetOutputText(" Function Key Pressed: " + Common.getHexStringFromBytes(data) + "\r\n", ident);
                    break;

                case DeviceState.FAILURE_PIN_CAPTURE:
                    SetOutputText(" Pin Capture Failed:\r\n", ident);
                    // The reason code is the first payload byte. Codes not listed print only the
                    // heading.
                    if (data == null)
                        break;

                    switch (data[0])
                    {
                        case 0x01:
                            SetOutputText(" Key Pad Cancel\r\n", ident);
                            break;
                        case 0x02:
                            SetOutputText(" External Command Cancel\r\n", ident);
                            break;
                        case 0x03:
                            SetOutputText(" Invalid Input Parameters\r\n", ident);
                            break;
                        case 0x04:
                            SetOutputText(" PAN Error\r\n", ident);
                            break;
                        case 0x05:
                            SetOutputText(" PIN DUKPT Key is absent\r\n", ident);
                            break;
                        case 0x06:
                            SetOutputText(" PIN DUKPT Key is exhausted\r\n", ident);
                            break;
                        case 0x07:
                            SetOutputText(" Display Error Message\r\n", ident);
                            break;
                        case 0x0C:
                            SetOutputText(" Not Allowed\r\n", ident);
                            break;
                    }
                    break;

                case DeviceState.ServerEstablished:
                    // Socket events go to the app output with the ident. For a failed connection,
                    // any payload is also shown as ASCII on the device's output.
                    SetOutputText(" Socket connection established to: " + ident + " \r\n", "app");
                    break;

                case DeviceState.DeviceDisconnect:
                    SetOutputText(" Socket connection failed to: " + ident + " \r\n", "app");
                    if (data == null)
                        break;
                    string responseData = System.Text.Encoding.ASCII.GetString(data);
                    SetOutputText(responseData + " \r\n", ident);
                    break;

				case DeviceState.DEVICE_LONG_PRESS_EVENT:
					// Long-press data holds a big-endian screen ID in bytes 0 and 1 and an area
					// code in byte 2. Areas other than 0 and 1 print only the screen ID.
					byte area = data[2];

					UInt16 longPressScreenId = (UInt16)((data[0] * 256) + data[1]);
					SetOutputText("Long Press, Screen ID: " + longPressScreenId + "\r\n", ident);
					if (area == 0)
						SetOutputText("Top Left Area\r\n", ident);
					if (area == 1)
						SetOutputText("Top Right Area\r\n", ident);

					break;

				case DeviceState.DEVICE_TEN_KEY_EVENT:
					if (data == null)
						break;
					// The ten-key payload is shown as ASCII, unless it is null.
					string tenKey = System.Text.Encoding.ASCII.GetString(data);
					SetOutputText("Ten Key Event: " + tenKey + "\r\n", ident);
					break;

				case DeviceState.DEVICE_CANCEL_BUTTON_EVENT:
					SetOutputText("Cancel Key Was Pressed\r\n", ident);
					break;

                case DeviceState.DEVICE_ENTER_BUTTON_EVENT:
                    SetOutputText("Enter Key Was Pressed\r\n", ident);
                    break;

                case DeviceState.CAMERA_EVENT_TIMEOUT_EVENT:
					SetOutputText(" Camera Event Timeout \r\n", ident);
					break;

                case DeviceState.CAMERA_EVENT_EVENT:
                    if (data == null)
                        break;

                    // Camera data is shown both as hex and as ASCII.
                    SetOutputText(" Camera Event Data:", ident);

                    SetOutputText("Hex Data: " + Common.getHexStringFromBytes(data), ident);
                    SetOutputText("ASCII Data: " + System.Text.Encoding.ASCII.GetString(data) + " \r\n", ident);
                    break;

                case DeviceState.SCHEME_EVENT_EVENT:
                    // A scheme event must be exactly three bytes: scheme, event category and event
                    // value. Any other length is ignored.
                    if (data == null || data.Length != 3)
                        break;
                    SetOutputText(" Event Scheme: " + String.Format("{0:X}", data[0]), ident);
                    switch (data[1])
                    {
                        case 0x01: //LED

                            SetOutputText(" LED Event: " + String.Format("{0:X}", data[2]), ident);

                            // In the LED table, the high nibble picks the LED (F for all) and the
                            // low nibble is 0 for off and 1 for on. 0x21 is LED2 ON.
                            switch (data[2])
                            {

                                case 0x00:
                                    SetOutputText("LED0 OFF", ident);
                                    break;
                                case 0x10:
                                    SetOutputText("LED1 OFF", ident);
                                    break;
                                case 0x20:
                                    SetOutputText("LED2 OFF", ident);
                                    break;
                                case 0x30:
                                    SetOutputText("LED3 OFF", ident);
                                    break;
                                case 0xF0:
                                    SetOutputText("ALL OFF", ident);
                                    break;

                                case 0x01:
                                    SetOutputText("LED0 ON", ident);
                                    break;
                                case 0x11:
                                    SetOutputText("LED1 ON", ident);
                                    break;
                                case 0x21:
                                    SetOutputText("LED2 ON", ident);
                                    break;
                                case 0x31:
                                    SetOutputText("LED3 ON", ident);
                                    break;
                                case 0xF1:
                                    SetOutputText("ALL ON", ident);
                                    break;
                            }
                            break;

                        case 0x02: //Buzzer

                            SetOutputText(" Buzzer Event: " + String.Format("{0:X}", data[2]), ident);

                            // Buzzer values in the 0x1x range are short beeps, and values in the
                            // 0x2x range are timed beeps. Unlisted values print only the hex value
                            // above.
                            switch (data[2])
                            {
                                case 0x10:
                                    SetOutputText("Short Beep No Change ", ident);
                                    break;
                                case 0x11:
                                    SetOutputText("Short Beep No Change", ident);
                                    break;
                                case 0x12:
                                    SetOutputText("Double Short Beep", ident);
                                    break;
                                case 0x13:
                                    SetOutputText("Triple Short Beep", ident);
                                    break;
                                case 0x20:
                                    SetOutputText("200ms Beep", ident);
                                    break;
                                case 0x21:
                                    SetOutputText("400ms Beep", ident);
                                    break;
                                case 0x22:
                                    SetOutputText("600ms Beep", ident);
                                    break;
                            }
                            break;

                        case 0x03: //lcd
                            SetOutputText(" LCD Event: " + String.Format("{0:X}", data[2]), ident);
                            String msg1 = "";
                            String msg2 = "";
                            // retrieveCTLSMessage fills two English message lines from the scheme
                            // byte and the event value. They are joined with CRLF and sent to the
                            // LCD without printing to the text output.
                            IDTechSDK.DisplayMessages.retrieveCTLSMessage(data[0], IDTechSDK.DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.LANGUAGE_ENGLISH, data[2], ref msg1, ref msg2);
                            String cLSMessage = msg1 + "\r\n" + msg2;
                            SetOutputTextLCD(cLSMessage, ident, false);
                            break;
                    }
                    break;
                case DeviceState.DEVICE_KEYPAD_BUTTON_DATA:
                    if (data != null)
                    {
                        // Bytes 1 to 4 are always shown as hex. Byte 0 picks how the rest is read.
                        byte[] softkeyKeyData = new byte[] { data[1], data[2], data[3], data[4] };
                        if (data[0] == (byte)type_of_data_key_published.KEY_PAD_BUTTON_COMMAND)
                        {
                            // For a keypad button, byte 7 holds the key: ASCII digits 0x30 to 0x39
                            // map to 0 to 9, and 0x0D, 0x08 and 0x1B map to ENTER, CLEAR and
                            // CANCEL. Any other value stays "<>".
                            string keyName = "<>";
                            if (data[7] == 0x30)
                                keyName = "<0>";
                            if (data[7] == 0x31)
                                keyName = "<1>";
                            if (data[7] == 0x32)
                                keyName = "<2>";
                            if (data[7] == 0x33)
                                keyName = "<3>";
                            if (data[7] == 0x34)
                                keyName = "<4>";
                            if (data[7] == 0x35)
                                keyName = "<5>";
                            if (data[7] == 0x36)
                                keyName = "<6>";
                            if (data[7] == 0x37)
                                keyName = "<7>";
                            if (data[7] == 0x38)
                                keyName = "<8>";
                            if (data[7] == 0x39)
                                keyName = "<9>";
                            if (data[7] == 0x0D)
                                keyName = "<ENTER>";
                            if (data[7] == 0x08)
                                keyName = "<CLEAR>";
                            if (data[7] == 0x1B)
                                keyName = "<CANCEL>";
                            SetOutputText("Keypad Button Pressed: " + Common.getHexStringFromBytes(softkeyKeyData) + "  key- " + keyName + "\r\n", ident);
                        }
                        if (data[0] == (byte)type_of_data_key_published.KEY_SDK_SOFTKEY_COMMAND)
                        {

                            // For a soft key, the button name runs from byte 6 to the end of the
                            // payload. It is decoded as UTF-8 and cut at the first NUL character
                            // before it is shown.
                            byte[] buttonName = new byte[data.Length - 6];
                            Array.Copy(data, 6, buttonName, 0, buttonName.Length);
                            String buttonNameValue = System.Text.Encoding.UTF8.GetString(buttonName);
                            SetOutputText("Button Pressed: " + Common.getHexStringFromBytes(softkeyKeyData) + "  text- " + buttonNameValue.Remove(buttonNameValue.IndexOf("\0")) + "\r\n", ident);
                        }
                    }
                    break;
            }
        }
    }
}
