/*
 * Runs the demo's device actions for firmware updates, remote key injection, magnetic-stripe and
 * signature capture, and on-device key entry. Most handlers read the target identifier from
 * getIdentValue, call one method on IDT_Device.SharedController, and print the result. On failure
 * they print the return code in hex with its getErrorString text and then call
 * checkLastExtendedErrorCode. File-based actions use Form.openFile and continue only when exactly
 * one file comes back. Asynchronous IP update progress arrives in fwUpdateCallback, which hands
 * off to resendFW while fwLoops is positive. InputBox answers of BYPASS end a prompt early.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using IDTechSDK;
using static IDTechSDK.errorCode;
using static IDTechSDK.IDT_Device;
using static IDTechSDK.Common;
using System.IO;


namespace USDKDemo
{
    internal partial class SDKDemo
    {
        #region firmwareupdate

        /// <summary>
        /// Starts an update driven by a manifest by passing the path of the chosen .json file, not
        /// its bytes, to device_updateDeviceFromManifest. Unlike most handlers here, success is
        /// tested against DEVICE_SUCCESS rather than RETURN_CODE_DO_SUCCESS.
        /// </summary>
        void btnUpdateFirmwareMan_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string fileTemp = null;

            List<string> fileNames = Form.openFile("Select File", "Please select a .json Manifest file", false, new List<string>() { ".json", ".*" });//select firmware file
            // A cancelled picker returns no names, so fileTemp stays null and the handler does
            // nothing further.
            if (fileNames.Count == 1)
            {
                fileTemp = fileNames[0];
            }

            if (fileTemp != null)
            {
                RETURN_CODE rc = IDT_Device.SharedController.device_updateDeviceFromManifest(fileTemp, ident);

                if (rc == RETURN_CODE.DEVICE_SUCCESS)
                {
                    tbOutputAppendText("Firmware Update Started...\r\n", ident);
                }
                else
                {
                    tbOutputAppendText($"Firmware Update Failed Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }
        /// <summary>
        /// Sends a single .bin or .bin.sig image, passing both its bytes and its name with
        /// ".bin.sig" removed to device_updateFirmware.
        /// </summary>
        void btnUpdateFirmware_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string filename = null;
            string fileTemp = null;

            List<string> fileNames = Form.openFile("Select File", "Please select a firmware file", false, new List<string>() { ".bin.sig", ".bin", ".*" });//select firmware file

            if (fileNames.Count == 1)
            {
                fileTemp = fileNames[0];
            }

            // The null-conditional keeps filename null when nothing was picked. For example, a
            // path ending "SP K21 APP V1.00.bin.sig" gives "SP K21 APP V1.00", while a plain
            // ".bin" name keeps its extension.
            filename = Path.GetFileName(fileTemp)?.Replace(".bin.sig", "");

            if (fileTemp != null)
            {
                // The file is rejected only when all three tests hold: the name starts with
                // neither prefix and is not exactly 20 characters long. For example, "abc.bin" (7
                // characters, no prefix) is rejected.
                if ((!filename.StartsWith("SP K21 APP V")) && (!filename.StartsWith("SP MAX APP V")) && (filename.Length != 20))
                {
                    tbOutputAppendText("Invalid filename\r\n", ident);
                    return;
                }

                // The whole file is read into memory before the SDK call.
                byte[] fw = System.IO.File.ReadAllBytes(fileTemp);

                RETURN_CODE rc = IDT_Device.SharedController.device_updateFirmware(fw, filename, 0, null, ident);     //NULL:NOSIG

                if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Firmware Update Started...\r\n", ident);
                }
                else
                {
                    tbOutputAppendText($"Firmware Update Failed Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// ZIP update that also keeps per-ident bookkeeping. The file bytes are stored in
        /// fwFileDict before the call, and the start time goes into fwStartTime only after a
        /// successful start. On failure, all five per-ident dictionaries lose their entry for this
        /// ident.
        /// </summary>
        void btnUpdateFirmwareZIP_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string fileTemp = null;

            List<string> fileNames = Form.openFile("Select File", "Please select a zip file", false, new List<string>() { ".zip", ".*" });//select firmware file
            if (fileNames.Count == 1)
            {
                fileTemp = fileNames[0];
            }

            if (fileTemp != null)
            {
                RETURN_CODE rc = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

                byte[] fileContents = System.IO.File.ReadAllBytes(fileTemp);

                // fwLoopCurrentCounter is the lock object for every update to these dictionaries
                // in this method, so code that takes the same lock sees them change together.
                lock (fwLoopCurrentCounter)
                {
                    // Removing first lets a repeat run replace the earlier entry; Dictionary.Add
                    // alone would throw ArgumentException on a duplicate key.
                    if (fwFileDict.ContainsKey(ident))
                    {
                        fwFileDict.Remove(ident);
                    }

                    fwFileDict.Add(ident, fileContents);
                }
                rc = IDT_Device.SharedController.device_updateFirmwareFromZip(fileContents, ident);

                if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    lock (fwLoopCurrentCounter)
                    {
                        if (fwStartTime.ContainsKey(ident))
                        {
                            fwStartTime.Remove(ident);
                        }

                        // Records local wall-clock time for this ident, replacing any earlier
                        // start time.
                        fwStartTime.Add(ident, DateTime.Now);
                    }
                    tbOutputAppendText("Firmware Update Started...\r\n", ident);

                }
                else
                {
                    // Clears every per-ident entry, including loop counters and timing this method
                    // never set, so a failed start leaves nothing behind for this ident.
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
                    tbOutputAppendText($"Firmware Update Failed Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }
        /// <summary>
        /// Chooses the SDK entry point by file name. Names ending in ZIP, in any letter case, go to
        /// device_updateFirmwareFromZip, and all others go to device_updateDeviceFirmware. No
        /// fwFileDict or timing entries are made here.
        /// </summary>
        void btnUpdateFirmwareIDG_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string fileTemp = null;

            List<string> fileNames = Form.openFile("Select File", "Please select a firmware file", false, new List<string>() { ".fm", ".txt", ".bin", ".zip", ".*" });//select firmware file

            if (fileNames.Count == 1)
            {
                fileTemp = fileNames[0];
            }

            if (fileTemp != null)
            {
                RETURN_CODE rc = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

                byte[] fileContents = System.IO.File.ReadAllBytes(fileTemp);
                // The test has no dot, so any name whose last three letters are zip, in any case,
                // takes the ZIP path.
                if (fileTemp.ToUpper().EndsWith("ZIP"))
                {
                    rc = IDT_Device.SharedController.device_updateFirmwareFromZip(fileContents, ident);
                }
                else
                {
                    rc = IDT_Device.SharedController.device_updateDeviceFirmware(fileContents, ident);
                }

                if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Firmware Update Started...\r\n", ident);

                }
                else
                {
                    tbOutputAppendText($"Firmware Update Failed Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }

        }

        /// <summary>
        /// Only reports that the command is unsupported; nothing is sent to a device.
        /// </summary>
        void btnUpdateFirmwareIDG1050_Click2(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            tbOutputAppendText("Command not supported on terminal version of uDemo",ident);
        }

        /// <summary>
        /// Two-stage remote key injection. The first prompt picks demo or production keys; the
        /// second picks a key from a numbered menu built from two server queries. skipCheck,
        /// foundKeys, foundKeysName and rkisb persist between calls, so a run with skipCheck set
        /// reuses the last menu without querying the server again.
        /// </summary>
        private void rkiSelectKey(string input = null)
        {
            string ident = getIdentValue();
            if (input == null)
            {
                input = InputBox("RKI Key Type?\r\n1 = Demo Key\r\n2 = Production Key\r\n\r\n", "Key Type", "1", -1, -1, 1, "RKI With Selectable Keys", 1, 2);
            }

            // BYPASS at the first prompt clears skipCheck, so the next run queries the server
            // again. BYPASS at the second prompt sets it instead.
            if (input.Equals("BYPASS"))
            {
                skipCheck = false;
                return;
            }

            try
            {
                if ((!input.Equals("1")) && (!input.Equals("2")))
                {
                    tbOutputAppendText("Invalid type selected\r\n", ident);
                    return;
                }
            }
            catch
            {
                tbOutputAppendText("Invalid type selected\r\n", ident);
                return;
            }

            bool isProduction = false;
            // Input is already known to be "1" or "2" here, so "2" selects production and "1"
            // selects demo.
            isProduction = input.Equals("2");        //2 = Production Keys, else Demo Keys


            // When skipCheck is true, this block is skipped and the second prompt shows the rkisb
            // text from the previous run.
            if (skipCheck == false)
            {
                string resultMessage = null;
                Dictionary<string, RKI_KEY_TYPE> activeKeys = null;
                string resultMessageSelectable = null;
                Dictionary<string, RKI_KEY_TYPE> selectableKeys = null;
                tbOutputAppendText($"Checking server for available keys. Please wait...\r\n", ident);
                // The same status call is made twice, with false here and true below. The results
                // go into activeKeys and selectableKeys respectively, and either failure stops the
                // method before the cached menu is touched.
                if (IDT_Device.SharedController.device_getRKIStatus(isProduction, false, ref resultMessage, ref activeKeys, ident) != RETURN_CODE.DEVICE_SUCCESS)
                {
                    tbOutputAppendText($"Could not retrieve active key info from server\r\n", ident);
                    return;
                }

                if (IDT_Device.SharedController.device_getRKIStatus(isProduction, true, ref resultMessageSelectable, ref selectableKeys, ident) != RETURN_CODE.DEVICE_SUCCESS)
                {
                    tbOutputAppendText($"Could not retrieve selectaable key info from server\r\n", ident);
                    return;
                }
                tbOutputAppendText($"Server Communication Sucessful\r\n", ident);

                // The menu and both collections are rebuilt together so that menu number n always
                // matches foundKeysName[n - 1].
                foundKeys.Clear();
                foundKeysName.Clear();
                rkisb = new StringBuilder();

                // A null dictionary from the SDK is treated as empty so the counts below can be
                // read.
                if (activeKeys == null)
                    activeKeys = new Dictionary<string, RKI_KEY_TYPE>();

                if (selectableKeys == null)
                    selectableKeys = new Dictionary<string, RKI_KEY_TYPE>();

                int count = 1;

                // More than one active key stops the method before a menu is built, which keeps
                // menu item 1 reserved for the single active slot.
                if (activeKeys.Count > 1)
                {
                    tbOutputAppendText($"Multiple Active Keys returned from server. Only one key allowed.  Cannot continue\r\n", ident);
                    return;
                }

                // With no active key, item 1 is still filled with a "NONE " placeholder of type
                // TYPE_UNKNOWN, so selectable keys always start at 2.
                if (activeKeys.Count == 0)
                {
                    rkisb.AppendLine($"{count.ToString()} - Active: NONE");
                    // Active and placeholder names carry a trailing space, and selectable names do
                    // not. This keeps an active key and a selectable key with the same name as
                    // separate dictionary keys, so Add does not throw; the space is trimmed before
                    // injection.
                    foundKeys.Add($"NONE ", RKI_KEY_TYPE.TYPE_UNKNOWN);
                    foundKeysName.Add($"NONE ");
                    count++;
                }
                else
                {
                    foreach (KeyValuePair<string, RKI_KEY_TYPE> keyPair in activeKeys)
                    {
                        rkisb.AppendLine($"{count.ToString()} - Active: {keyPair.Key}");
                        foundKeys.Add($"{keyPair.Key} ", keyPair.Value);
                        foundKeysName.Add($"{keyPair.Key} ");
                        count++;
                    }
                }

                // Example: no active key and selectable keys A and B give the menu "1 - Active:
                // NONE", "2 - Selectable: A", "3 - Selectable: B", with foundKeysName ["NONE ",
                // "A", "B"].
                if (selectableKeys.Count == 0)
                {
                    rkisb.AppendLine($"{count.ToString()} - Selectable: Not Available");
                    foundKeys.Add($"Not Available ", RKI_KEY_TYPE.TYPE_UNKNOWN);
                    foundKeysName.Add($"Not Available ");
                    count++;
                }
                else
                {
                    foreach (KeyValuePair<string, RKI_KEY_TYPE> keyPair in selectableKeys)
                    {
                        rkisb.AppendLine($"{count.ToString()} - Selectable: {keyPair.Key}");
                        foundKeys.Add($"{keyPair.Key}", keyPair.Value);
                        foundKeysName.Add($"{keyPair.Key}");
                        count++;
                    }
                }
            }

            string selected = InputBox($"RKI Key?\r\n{rkisb.ToString()}", "Select Key", "1", -1, -1, 1, "RKI With Selectable Keys", 2, 2);
            if (selected.Equals("BYPASS"))
            {
                skipCheck = true;
                return;
            }

            int selection = 0;
            try
            {
                // Non-numeric text makes Convert.ToInt32 throw, and the catch below reports it as
                // an invalid type.
                selection = Convert.ToInt32(selected);
                if ((selection < 1) || (selection > (foundKeysName.Count + 1)))
                {
                    tbOutputAppendText("Invalid type selected\r\n", ident);
                    return;
                }
            }
            catch
            {
                tbOutputAppendText("Invalid type selected\r\n", ident);
                return;
            }

            string nameOut = "";
            if (selection > 0)
            {
                // Indexing happens only when the list is long enough; otherwise nameOut stays as
                // initialised.
                if (foundKeys.Count > (selection - 1))
                    nameOut = foundKeysName[selection - 1];
            }
            RKI_KEY_TYPE keyTypeOut = RKI_KEY_TYPE.TYPE_UNKNOWN;

            // The placeholders are in foundKeys with TYPE_UNKNOWN, so choosing one passes this
            // check. For example, choosing 1 when no key is active finds "NONE " and sends
            // TYPE_UNKNOWN.
            if (foundKeys.ContainsKey(nameOut))
            {
                keyTypeOut = foundKeys[nameOut];
            }
            else
            {
                tbOutputAppendText("Could not determine key type. Please verify server response.\r\n", ident);
                return;
            }

            // The trailing space only served to keep names distinct in foundKeys, so it is
            // stripped before the name leaves this method.
            nameOut = nameOut.TrimEnd(' ');
            // Choice 1, the active slot, always sends an empty key name, whatever was listed
            // there; other choices send the selectable key's name.
            if (selection == 1)
                nameOut = "";


            // Success is tested against DEVICE_SUCCESS.
            RETURN_CODE rc = IDT_Device.SharedController.device_RemoteKeyInjection(keyTypeOut, nameOut, ident);
            if (rc == RETURN_CODE.DEVICE_SUCCESS)
            {
                tbOutputAppendText($"\r\nRKI Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText($"RKI Fail Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident);
                checkLastExtendedErrorCode(ident);
            }
        }
        /// <summary>
        /// Prompts for a certificate file of any extension, reads its bytes into memory, and prints
        /// a message chosen from rc, which is set to RETURN_CODE_DO_SUCCESS just above.
        /// </summary>
        private void loadCACert(byte type)
        {
            string ident = getIdentValue();
            string filename = null;
            IDT_Device.getProtocolType();
            IDT_Device.getDeviceType();

            List<string> fileNames = Form.openFile("Select File", "Please select a certificate file", false, new List<string>() { ".*" });//select certificate file

            if (fileNames.Count == 1)
            {
                filename = fileNames[0];
            }

            if (filename != null)
            {
                IDT_Device.hasUI(false);
                RETURN_CODE rc = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

                byte[] fileContents = System.IO.File.ReadAllBytes(filename);

                if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText($"Load Cert Success...\r\n", ident);
                }
                else
                {
                    tbOutputAppendText($"Load Cert Failed Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }

        /// <summary>
        /// Updates one firmware component chosen by numeric type. A caller can pass input to skip
        /// the type prompt, and BYPASS returns without doing anything.
        /// </summary>
        public void btnUpdateFirmwareIDG1050_Click(object sender, EventArgs e, string input = null)
        {
            string ident = getIdentValue();
            // The label becomes RT1052 when currentFlags reports bootloader generation VERSION_03;
            // it only changes the prompt text.
            string dType = "RT1050";    //RT1052

            if ((currentFlags != null) && (currentFlags.Gen == (int)IDTechSDK.BOOTLOADER_VERSION.VERSION_03))
                dType = "RT1052";

            if (input == null)
            {
                input = InputBox($"Firmware type?\r\n0 = External EMV CTL2 Kernel\r\n1 = PPSE Kernel\r\n2 = VCPS Kernel(Visa)\r\n3 = MChip Kernel\r\n4 = DPass Kernel\r\n5 = Amex Kernel\r\n6 = Interac Kernel\r\n7 = CUP Kernel\r\n8 = JCB Kernel\r\n9 = APVAS\r\n10 = SmartTap\r\n11 = SCRP\r\n12 = ADF SDK\r\n13 = ADF App\r\n16 = {dType} FW / Bootloader\r\n17 = {dType} Device Tree\r\n49 = Device Tree PRJ\r\n224 = PK Package\r\n225 = Zip Archive (Manifest/Concierge)\r\n252 = NEO3 Bootloader\r\n253 = K81 Bootloader A\r\n254 = K81 Bootloader B\r\n255 = K81 FW\r\n\r\n", "Firmware Type", "255", -1, -1, 1, "Update Firmware/Kernels", 1, 1);
            }

            if (input.Equals("BYPASS"))
                return;
            FIRMWARE_TYPE dataType = FIRMWARE_TYPE.FIRMWARE_UNASSIGNED;
            try
            {
                // Any integer casts to the enum without error. Only non-numeric text or text
                // outside the int range throws here, and the range check comes next.
                dataType = (FIRMWARE_TYPE)Convert.ToInt32(input);
            }
            catch
            {
                tbOutputAppendText("Invalid type selected\r\n", ident);
                return;
            }

            // Accepts the raw codes 252–255, 224 and 225, the four named unified types, or
            // anything from EMV_CTL2_KERNEL to ADF_APP_KERNEL inclusive. For example, "225" fails
            // its own test and is accepted, while "300" passes every test and is rejected.
            if (((int)dataType != 255) &&
     ((int)dataType != 254) &&
     ((int)dataType != 253) &&
     ((int)dataType != 252) &&
     ((int)dataType != 224) &&
     ((int)dataType != 225) &&
     (dataType != FIRMWARE_TYPE.K81_UNIFIED) &&
        (dataType != FIRMWARE_TYPE.BOOTLOADER_UNIFIED) &&
        (dataType != FIRMWARE_TYPE.BOOTLOADER_UNIFIED_TREE) &&
        (dataType != FIRMWARE_TYPE.BOOTLOADER_UNIFIED_PRJ) &&
        ((dataType < FIRMWARE_TYPE.EMV_CTL2_KERNEL) || (dataType > FIRMWARE_TYPE.ADF_APP_KERNEL)))
            {
                tbOutputAppendText("Invalid type selected\r\n", ident);
                return;
            }

            string filename = null;
            IDT_Device.getProtocolType();
            IDT_Device.getDeviceType();

            List<string> fileNames = Form.openFile("Select File", "Please select a firmware file", false, new List<string>() { ".fm", ".txt", ".bin", ".zip", ".*" });//select firmware file


            if (fileNames.Count == 1)
            {
                filename = fileNames[0];
            }

            if (filename != null)
            {
                IDT_Device.hasUI(false);
                RETURN_CODE rc = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

                byte[] fileContents = System.IO.File.ReadAllBytes(filename);
                // The chosen type and the whole file are passed together; the file extension does
                // not affect which path is taken.
                rc = IDT_Device.SharedController.device_updateFirmwareType(dataType, fileContents, ident);

                if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText($"Firmware Update Started...\r\n", ident);

                }
                else
                {
                    tbOutputAppendText($"Firmware Update Failed Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }

            }
        }

        /// <summary>
        /// Progress callback given to device_updateFirmwareIP, which routes each status code to
        /// output. On success while fwLoops is positive, it starts the next image through resendFW
        /// instead of reporting completion, so a multi-image test moves forward one callback at a
        /// time.
        /// </summary>
        private void fwUpdateCallback(byte[] data, RETURN_CODE transactionResultCode, string ident)
        {

            switch (transactionResultCode)
            {
                case RETURN_CODE.RETURN_CODE_DO_SUCCESS:
                    if (fwLoops > 0)
                    {
                        resendFW();
                    }
                    else
                    {
                        SetOutputText(" Firmware Update Successful\n", ident);
                    }
                    break;
                // Block numbers assume at least two bytes, one byte each for current and total.
                // With more than three bytes they are read as big-endian 16-bit values: {0x01,
                // 0x02, 0x00, 0x10} gives block 258 of 16. A fifth byte, if present, names the
                // firmware type.
                case RETURN_CODE.RETURN_CODE_RESEND_BLOCK:
                    {
                        int currentBlock = data[0];
                        int totalBlocks = data[1];
                        if (data.Length > 3)
                        {
                            currentBlock = (data[0] * 256) + data[1];
                            totalBlocks = (data[2] * 256) + data[3];
                        }
                        string firmtype = "";
                        if (data.Length > 4)
                            firmtype = IDTechSDK.Common.FirmwareType((FIRMWARE_TYPE)data[4]);
                        SetOutputTextLCD(firmtype + "\r\n Sent block " + currentBlock.ToString() + " of " + totalBlocks.ToString() + "\n", ident);
                        break;
                    }
                case RETURN_CODE.RETURN_CODE_DO_PROCESS_FIRMWARE_UPDATE:
                    SetOutputText(" Applying Firmware Update....\n", ident);
                    break;
                case RETURN_CODE.RETURN_CODE_DO_ENTER_BOOTLOADER_MODE:
                    SetOutputText(" Entering Bootloader Mode....\n", ident);
                    break;
                case RETURN_CODE.RETURN_CODE_DO_START_FIRMWARE_UPDATE:
                    SetOutputText(" Starting Firmware Update\n", ident);
                    break;
                // Unrecognised codes print the error, then any payload decoded as ASCII text.
                default:
                    SetOutputText($" Firmware Update Error Code: 0x{(ushort)transactionResultCode:X}: {getErrorString(transactionResultCode)}\r\n", ident);
                    if (data != null && data.Length > 0)
                        SetOutputText(Encoding.ASCII.GetString(data), ident);
                    break;
            }
        }

        /// <summary>
        /// Only reports that the command is unsupported.
        /// </summary>
        void MultiFW()
        {
            string ident = getIdentValue();
            tbOutputAppendText("Command not supported on terminal version of uDemo", ident);
        }

        /// <summary>
        /// Counts fwLoops down and picks the next image from the remainder mod 3, sending each to
        /// fwip with type 1 and fwUpdateCallback, so every successful update triggers the next.
        /// Example: from 7, the count goes 6 (fwfileK81, "2 loops remaining"), 5 (fwfile88), 4
        /// (fwfile98), 3 (fwfileK81) and so on, until 0 prints completion.
        /// </summary>
        private RETURN_CODE resendFW()
        {
            string ident = getIdentValue();
            fwLoops--;
            if (fwLoops == 0)
            {
                SetOutputText(" FW test completed successfully", ident);
                return RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            }

            // fwUpdateCallback calls this only when fwLoops is positive, so after the decrement
            // and the zero check, step here is 0, 1 or 2.
            int step = fwLoops % 3;
            if (step == 0)
            {
                int remaining = fwLoops / 3;
                SetOutputText(" Starting next FW update loop. " + remaining.ToString() + " loops remaining\n", ident);
                return IDT_Device.SharedController.device_updateFirmwareIP(fwfileK81, 1, new FirmwareUpdateCallback(fwUpdateCallback), fwip);
            }

            if (step == 1)
            {
                return IDT_Device.SharedController.device_updateFirmwareIP(fwfile98, 1, new FirmwareUpdateCallback(fwUpdateCallback), fwip);
            }

            if (step == 2)
            {
                return IDT_Device.SharedController.device_updateFirmwareIP(fwfile88, 1, new FirmwareUpdateCallback(fwUpdateCallback), fwip);
            }

            SetOutputTextLog(null, color_out, ident);
            return RETURN_CODE.RETURN_CODE_ERR_OTHER;
        }

        /// <summary>
        /// Starts a single IP update from a chosen file. Setting fwLoops to 0 first makes the
        /// callback report success rather than start another loop.
        /// </summary>
        void btnUpdateFirmwareIP()
        {
            RETURN_CODE result;

            fwLoops = 0;
            string ident = getIdentValue();
            string filename = null;
            List<string> fileNames = Form.openFile("Select File", "Please select a .json Manifest file", false, new List<string>() { ".json", ".*" });//select firmware file
            if (fileNames.Count == 1)
            {
                filename = fileNames[0];
            }
            string dType = "RT1050";

            if ((currentFlags != null) && (currentFlags.Gen == (int)IDTechSDK.BOOTLOADER_VERSION.VERSION_03))
                dType = "RT1052";

            if (filename != null)
            {

                string input = InputBox($"Firmware type?\r\n0 = K81\r\n1 = {dType}", "Firmware Type", "0", -1, -1, 1, "Update Device Firmware IP", 1, 2);
                if (input.Equals("BYPASS"))
                    return;

                if (!(input.Equals("0") || input.Equals("1")))
                {
                    tbOutputAppendText("Invalid type selected\r\n", ident);
                    return;
                }

                if (input.Equals("1"))
                {
                	// Only for type 1 over an IP connection is ident replaced by a typed address,
                	// defaulting to _lastIP. The update and its messages then target that address.
                	if (IDT_Device.getConnectionType() == DEVICE_INTERFACE_Types.DEVICE_INTERFACE_IP)
                	{
                    	ident = InputBox("Please enter device IP address", "IP Address", _lastIP, -1, -1, 1, "Update Device Firmware IP", 2, 2);
                    	if (ident.Equals("BYPASS"))
                        	return;
                	}
                }

                // Convert.ToInt32 cannot throw here, because input was checked above to be "0" or
                // "1", which becomes the type number.
                result = IDT_Device.SharedController.device_updateFirmwareIP(filename, Convert.ToInt32(input), new FirmwareUpdateCallback(fwUpdateCallback), ident);

                if (result == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                {
                    tbOutputAppendText("Firmware Update Started...\r\n", ident);
                }
                else
                {
                    tbOutputAppendText($"Firmware Update Failed Error Code: 0x{(ushort)result:X}: {getErrorString(result)}\r\n", ident, color_error);
                    checkLastExtendedErrorCode(ident);
                }
            }
        }
        #endregion //firmwareupdate

        #region msrfunctions
        /// <summary>
        /// Turns automatic MSR capture on; it differs from the Off handler only in the first
        /// argument, false here and true there.
        /// </summary>
        void btnAutoCaptureMSROn(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            RETURN_CODE rc = IDT_Device.SharedController.msr_captureMode(false, false, ident);

            if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Auto Capture MSR successful; Ready to swipe.  Results will appear anywhere there is a text entry prompt\r\n", ident);
            }
            else
            {
                tbOutputAppendText($"Unable to activate Auto Capture MSR: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// Asks for an image format number and starts signature capture with 60 as the first
        /// argument.
        /// </summary>
        void captureSig(object sender, EventArgs e)
        {

            string ident = getIdentValue();
            string input = InputBox($"Image Format: 1 = bitemap, 2 = png, 3 = raw", "Image Type", "1", -1, -1, 1, "Capture Signature", 1, 1);
            if (input.Equals("BYPASS"))
                return;
            if (input.Length == 0)
            {
                tbOutputAppendText("No image format specified.  \r\n", ident);
                return;
            }

            byte format = 0;
            try
            {
                // Convert.ToByte rejects non-numeric text and values outside 0–255. Any other
                // number, such as 7, is passed to the SDK unchecked.
                format = Convert.ToByte(input);
            }
            catch
            {
                tbOutputAppendText("Invalid image format specified.  \r\n", ident);
                return;
            }

            RETURN_CODE rc = IDT_Device.SharedController.lcd_captureSignature(60, format, ident);

            if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Capture Signature started successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText($"Capture Signature Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        void resetInitialState(object sender, EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rc = IDT_Device.SharedController.lcd_resetInitialState(ident);

            if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Reset Initial State successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText($"Reset Initial State Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        void btnAutoCaptureMSROff(object sender, EventArgs e)
        {
            string ident = getIdentValue();

            RETURN_CODE rc = IDT_Device.SharedController.msr_captureMode(true, false, ident);

            if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Auto Capture MSR disabled\r\n", ident);
            }
            else
            {
                tbOutputAppendText($"Unable to deactivate Auto Capture MSR: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        /// <summary>
        /// The three timeouts are static members of IDT_Device, so the values set here stay in
        /// effect for later operations, not just this swipe.
        /// </summary>
        void btnTurnOnMSR_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            IDT_Device.removalTimeout = 10;
            IDT_Device.insertTimeout = 10;
            IDT_Device.transactionTimeout = 60;
            // Starts the swipe with 90 as its first argument; the static timeouts above are set
            // before this call.
            RETURN_CODE rc = IDT_Device.SharedController.msr_startMSRSwipe_ext(90, ident);

            if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("MSR Turned On successfully; Ready to swipe\r\n", ident);

            }
            else
            {
                tbOutputAppendText($"Start Swipe Failed Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        #endregion //msrfunctions

        #region uifunctions
        /// <summary>
        /// Does nothing while Form is null. The optional colour is accepted but not passed on to
        /// Form.
        /// </summary>
        private void tbOutputAppendText(string text, string ident, Color? c = null)
        {
            if (Form == null)
                return;

            Form.tbOutputAppendText(text, ident);
        }
        /// <summary>
        /// ident defaults to "app" for callers that have no device context.
        /// </summary>
        void SetOutputText(string text, string ident = "app", Color? c = null)
        {
            if (Form == null)
                return;

            Form.SetOutputText(text, ident);
        }

        #region uihelpers

        /// <summary>
        /// Answers a pending MSR prompt using the msrPromptData and msrPromptIdent fields as its
        /// input. Empty input cancels the transaction through btnCancelTransaction_Click. Other
        /// input is converted with getByteArray and sent to emv_callbackResponseMSR, and any
        /// exception, including from the conversion, is printed.
        /// </summary>
        private void DisplayMSRPrompMethod()
        {
            string data = msrPromptData;
            string ident = msrPromptIdent;

            try
            {
                string input = InputBox("Please provide MSR data, or clear to cancel transaction", "Please provide MSR data", data, -1, -1, 10, "_msrPrompt", 1, 1);
                if (input.Equals("BYPASS"))
                    return;
                if (input.Length == 0)
                {
                    btnCancelTransaction_Click(sender: null, e: null);

                }
                else
                {
                    IDT_Device.SharedController.emv_callbackResponseMSR(getByteArray(input), ident);
                }


            }
            catch (Exception f)
            {
                tbOutputAppendText(f.Message + "\r\n", ident, color_error);
            }
            data = "";
        }
        private void SetTitleText(string text)
        {
        }
        /// <summary>
        /// Does nothing while Form is null, and passes neither color to Form; resendFW calls this
        /// with null text.
        /// </summary>
        void SetOutputTextLog(string text, Color color, string ident)
        {
            if (Form == null)
                return;
            Form.SetOutputTextLog(text, ident);
        }
        #endregion

        #region RemotePinEntry
        /// <summary>
        /// Shows an on-device key entry prompt, passing the fixed hex literal below through
        /// getByteArray along with fixed prompt text and arguments.
        /// </summary>
        void btnpinKeyEntry_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            string clkey = "80774ED82C8037776108A5E9E6B8F00070E7ADE1A3E6143B59B94EBCB15712DB99ECA2A2193903F8FAEC83A516B2436F0C83EA143BB133620E6F94C7D47272C37657A46D9B49783F5D3DDA46CAECAE168A28D9540D526F8A1D8EC50F1D051FFFC6A22622C99E46A4A6178DA030D25F613119F1C8800A08933696E411742528415B5889E9ABD24BDF2E807A0518C78E87B085218A3A18E291862CDDDFA4B066EB1D4C0747D4800FD35D0DA47C250F7DB44146699B853354081619C8B5FB3B66C293186588DA69CFD654202734408106FAD639EAF2932D8D8611EBA2262728B4047AF1617370D29CDE9DD81B2B7934699F765E50017029A3739813686B194D12E2";

            RETURN_CODE rc = IDT_Device.SharedController.pin_promptForKeyInput("Enter:", getByteArray(clkey), false, 1, 16, ident);

            if (rc == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Prompt for Key Entry Command Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText($"Prompt for Key Entry Command Error Code: 0x{(ushort)rc:X}: {getErrorString(rc)}\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
        #endregion
        #endregion
    }
}
