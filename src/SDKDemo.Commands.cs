/*
 * Runs one device or demo action chosen by an exact label string. executeCommand matches the label
 * against a single switch and calls one handler per case, with no fall-through. The `first` flag
 * decides whether clearDialog runs before dispatch. Many handlers have event-handler signatures
 * and are called with null sender and null arguments. Several labels differ from each other only
 * by leading or trailing spaces, and each of those spellings reaches a different handler. Any
 * label that matches no case falls through to an empty default and does nothing.
 */
using IDTechSDK;

namespace USDKDemo
{
    /// <summary>
    /// The command dispatcher: runs the command named by a Commands-tree label, or re-runs a command
    /// with the label its dialog was opened with.
    /// </summary>
    internal partial class SDKDemo
    {
        /// <summary>
        /// Executes the command whose label is given. Labels match exactly (case and spaces);
        /// unknown labels (category nodes) do nothing. "Send PAE Command", "Download Utility" and
        /// "Read Device Config" are run by the form itself.
        /// </summary>
        /// <param name="command">label of the command</param>
        /// <param name="first">true when started from Execute Command, false when re-run by a dialog</param>
        public void executeCommand(string command, bool first)
        {
            // Only a call with first set to true reaches clearDialog. A re-run from a dialog
            // passes false and goes straight to the switch, so clearDialog is skipped on that
            // path. clearDialog always runs before the handler, never after it.
            if (first)
            {
                clearDialog();
            }

            // A C# switch on a string compares ordinally, so case and every space must match
            // exactly. "get serial number" or "Get Serial Number " (with a trailing space) finds
            // no case. A null command also matches no case and lands in the empty default without
            // throwing. C# rejects duplicate case strings, so each exact label reaches exactly one
            // handler.
            switch (command)
            {
                // Read device identity, versions, health
                case "Get App Module Info": RetrieveModuleInformation(ADF_TYPE.ADF_APP_RAW); break;
                // The App and SDK labels differ only in the ADF_TYPE they pass: "App" uses
                // ADF_APP_RAW and "SDK" uses ADF_SRED_RAW. The same pairing is repeated for the
                // module-bytes reads and for the flash erases further down.
                case "Get SDK Module Info": RetrieveModuleInformation(ADF_TYPE.ADF_SRED_RAW); break;
                // Handlers shaped like button events are called here with null for both the sender
                // and the event arguments. Inside them, any read of those parameters sees null,
                // whichever of these labels started the call.
                case "Get Terminal Info": btnterminalinfo(null, null); break;
                case "Get EMV Kernel Version": btnKernelVersion_Click(null, null); break;
                // This uses the same App/SDK pairing as the module-info labels above, but reaches
                // RetrieveModuleBytes instead of RetrieveModuleInformation.
                case "Get App Module Bytes": RetrieveModuleBytes(ADF_TYPE.ADF_APP_RAW); break;
                case "Get SDK Module Bytes": RetrieveModuleBytes(ADF_TYPE.ADF_SRED_RAW); break;
                case "Get Model Number": btnModelNumber_Click(null, null); break;
                case "Get Battery Voltage": btnBatteryVoltage_Click(null, null); break;
                case "Get Serial Number": btnGetSerialNumber_Click(null, null); break;
                case "Get 1050 Fuse Status": get1050FuseStatus(null, null); break;
                case "Get Product Type": getProductType(); break;
                case "Get Processor Type": getProcessorType(); break;
                case "Get Hardware Info": getHardwareInfor(); break;
                case "Get UID of MCU": getUIDofMCU(); break;
                case "Get Module Version": getModuleVer(); break;
                case "Get Date Time String": dateTimeString(null, null); break;
                case "Get Light Sensor Value": getLightSensorVal(); break;
                case "Get Device Time": getDeviceTime(); break;
                case "Ping Device": btnPingDevice_Click(null, null); break;
                case "Get Certificate Type": certType(); break;
                case "Get USB Bootloader": getUsbBootLoader(); break;
                case "Get Drive Free Space": btnFreeSpace(null, null); break;
                case "Check SDK Status": btnCheckSDKStatus_Click(null, null); break;
                case "Get EMV Config Check Value": btnGetConfigurationCV_Click(null, null); break;
                case "Get DRS": btnGet_DRS_Click(null, null); break;
                case "Self Check": btnSelfCheck_Click(null, null); break;
                case "Get EMV Kernel Check Value": btnGetKernalCheckValue_Click(null, null); break;
                case "Get Versions": getVersion(); break;
                // Both device-tree labels share one handler. The plain label passes true and
                // nothing else. The PRJ label passes false together with the string "PRJ". The
                // second argument is the only place the two calls differ besides the boolean.
                case "Get Device Tree Version": btnDeviceTree_Click(true); break;
                case "Get Device Tree PRJ Version": btnDeviceTree_Click(false, "PRJ"); break;
                case "Get Firmware Version": btnFirmware_Click(null, null); break;
                case "Get Bootloader Version": bootloader_Click(null, null); break;
                case "Get 1050 Bootloader Version": bootloader1050_Click(null, null); break;
                case "Get RT1050 Firmware Version": btnRT1050Firmware_Click(null, null); break;
                case "Is IP Connected": btnIsIPConnected_Click(null, null); break;
                // Device housekeeping: reboot, power and poll modes
                case "Enter Stop Mode": btnEnterStopMode_Click(null, null); break;
                case "Set Sleep Mode": btnsetSleepMode_Click(null, null); break;
                case "Set Poll Mode": setPollMode(null, null); break;
                case "Get Poll Mode": getPollMode(null, null); break;
                case "Poll On Demand": btnPollOnDemand_Click(null, null); break;
                case "Auto Poll": btnAutoPoll_Click(null, null); break;
                // One method serves both extended-error labels. The boolean picks the state: true
                // for "Enable" and false for "Disable".
                case "Enable Extended Errors": enableErrors(true); break;
                case "Disable Extended Errors": enableErrors(false); break;
                // "Reboot Device (Background)" and "Reboot Device" are separate labels that reach
                // two distinct reboot handlers, btnReboot_Click_thread and btnReboot_Click.
                case "Reboot Device (Background)": btnReboot_Click_thread(null, null); break;
                case "Reset NVM": btnResetNVM_Click(null, null); break;
                case "Reboot Device": btnReboot_Click(null, null); break;
                case "Calibration": ctlsDelay(null, null); break;
                case "Continue Booting": continueBooting(); break;
                case "Burst Mode On": btnBurstModeOn_Click(null, null); break;
                case "Burst Mode Off": btnBurstModeOff_Click(null, null); break;
                case "Enter Low Power Mode": lowPowerMode(); break;
                case "Enter Standby Mode": standby(); break;
                // Indicators: LEDs, beeper, buzzer
                case "4 Short Beeps": VP8800BeepLCD(4, 0, false); break;
                // VP8800LED takes an indicator index and a state. Going by these four labels,
                // index 0 is the ICC indicator and index 1 is the MSR indicator. The boolean is
                // true for "On" and false for "Off".
                case "ICC Indicator On": VP8800LED(0, true); break;
                case "ICC Indicator Off": VP8800LED(0, false); break;
                case "MSR Indicator On": VP8800LED(1, true); break;
                case "MSR Indicator Off": VP8800LED(1, false); break;
                case "Send Beep": btnSendBeep_Click(null, null); break;
                case "Disable Blue LED Sequence": disBlueLED(); break;
                case "Enable Blue LED Sequence": enaBlueLED(); break;
                case "Yellow LED On": onYellowLED(); break;
                case "Yellow LED Off": offYellowLED(); break;
                case "Buzzer On/Off": buzzerOnOff(); break;
                case "Interface Control": btnInterfaceControl_Click(null, null); break;
                case "Beep": btnBeep_Click(null, null); break;
                // These ICC and MSR LED labels call separate click handlers for each of on, off
                // and blink. They do not share VP8800LED with the "Indicator" labels above.
                case "ICC LED On": btnLEDOn_Click(null, null); break;
                case "ICC LED Off": btnLEDOff_Click(null, null); break;
                case "ICC LED Blink": btnLEDBlink_Click(null, null); break;
                // The beeper and MSR-LED control labels come in Software/Firmware pairs, but the
                // pairs are not adjacent. The software beeper label is listed after the MSR LED
                // cases, so search by exact label rather than by position.
                case "Beeper Controlled By Firmware": btnControBeepWithFW_Click(null, null); break;
                case "MSR LED Controlled By Software": btnControMSRLEDWithSW_Click(null, null); break;
                case "MSR LED Controlled By Firmware": btnControMSRLEDWithFW_Click(null, null); break;
                case "MSR LED On": btnLED_MSR_ON_Click(null, null); break;
                case "MSR LED Off": btnLED_MSR_OFF_Click(null, null); break;
                case "MSR LED Blink": btnLED_MSR_BLINK_Click(null, null); break;
                case "Beeper Controlled By Software": btnControBeepWithSW_Click(null, null); break;
                // Clock, language, serial and comm tuning
                case "Set RKI URL": seturl(); break;
                case "Set Time": setTime(); break;
                case "Get Time": getTime(); break;
                case "Set Swipe and Done": setSwipeandDone(); break;
                case "Get Swipe and Done": getSwipeandDone(); break;
                case "Set Self-Check Time": setSelfCheckTime(); break;
                case "Get Self-Check Time": getSelfCheckTime(); break;
                case "Set Baud": btnSetBaud_Click(null, null); break;
                case "Get Baud": btnGetBaud_Click(null, null); break;
                case "Set Write Key Delay": writeKeyDelay(); break;
                case "Set Write Delay": writeDelay(); break;
                case "Set Read Delay": readDelay(); break;
                // setLanguage is reached with 0 only. No other label here passes a different
                // language value.
                case "Set Language English": setLanguage(0); break;
                case "Set Date": setDate(); break;
                case "Get Date": getDate(); break;
                case "Set Date Time": btnsetDateTime_Click(null, null); break;
                case "Get Date Time": btngetDateTime_Click(null, null); break;
                // Interface-mode switching
                case "Start Listening": startListen(); break;
                case "Stop Listening": stopListen(); break;
                case "QuickChip On": QCOn(); break;
                case "QuickChip Off": QCOff(); break;
                case "Get QuickChip Mode": GetQCMode(); break;
                case "Get Device Mode": getDeviceMode(); break;
                // setDeviceMode receives 0 for HID, 1 for KB and 3 for HID-KB. No label in this
                // switch passes 2.
                case "Set HID Mode": setDeviceMode(0); break;
                case "Set KB Mode": setDeviceMode(1); break;
                case "Set HID-KB Mode": setDeviceMode(3); break;
                // enableHID is a separate method from setDeviceMode. It takes a boolean: true for
                // "Enable HID Mode" and false for "Disable HID Mode".
                case "Enable HID Mode": enableHID(true); break;
                case "Disable HID Mode": enableHID(false); break;
                // Each of the three passthrough variants (plain, L100, L80) has its own enable
                // handler and its own disable handler, so these labels reach six different
                // handlers.
                case "Enable Passthrough": btnEnablePassthrough_Click(null, null); break;
                case "Enable L100 Passthrough": btnEnableL100Passthrough_Click(null, null); break;
                case "Enable L80 Passthrough": btnEnableL80Passthrough_Click(null, null); break;
                case "Disable Passthrough": btnDisablePassthrough_Click(null, null); break;
                case "Disable L100 Passthrough": btnDisableL100Passthrough_Click(null, null); break;
                case "Disable L80 Passthrough": btnDisableL80Passthrough_Click(null, null); break;
                case "Switch To USB KB": btnUSBKB_Click(null, null); break;
                case "Switch To USB HID": btnUSBHID_Click(null, null); break;
                // Network, Wi-Fi, BLE, IP sockets
                case "Get Socket List": getSocketList(null, null); break;
                case "Get Wireless Work Mode": getWorkMode(); break;
                case "Reset BLE Password": resetBLEPassword(); break;
                case "Get BLE Name": getBLEName(); break;
                case "Set BLE Parameters": setBLEParameters(); break;
                case "Set Mac Address": setMacAddress(); break;
                // getMacAddress selects the interface by index. Ethernet is 0, WiFi is 1 and BLE
                // is 2, as the three labels show.
                case "Get Ethernet Mac Address": getMacAddress(0); break;
                case "Get WiFi Mac Address": getMacAddress(1); break;
                case "Get BLE Mac Address": getMacAddress(2); break;
                case "Set Network Info": setNetwork(); break;
                case "Get Network Info": getNetwork(); break;
                case "Get Wired SSL Server Address": getWiredSSL(); break;
                case "Set Wired SSL Server Address": setWiredSSL(); break;
                case "Send SSL Wifi Connect Request": setWiFiSSL(); break;
                case "Set WiFi Configuration": setWiFiConfig(); break;
                case "Get WiFi Configuration": getWiFiConfig(); break;
                case "Set Wireless Work Mode": setWorkMode(); break;
                case "Start Socket Monitor": startMonitor(); break;
                case "Stop Socket Monitor": stopMonitor(); break;
                // These four labels begin with spaces: two before "close", and one before
                // "standby", "mac" and "Wake IP". A caller has to pass those exact spaces.
                // Trimming the label before dispatch would send all four into the empty default.
                case "  close": btnCloseSocket_Click(null, null); break;
                case "Auto Connect To Socket": btnAutoConnectToSocket_Click(null, null); break;
                case " standby": btnEnterStandby_Click(null, null); break;
                case " mac": btnWakeByMAC_Click(null, null); break;
                case " Wake IP": btnWakeByIP_Click(null, null); break;
                // MSR swipe and keyed capture
                case "Auto Capture MSR On": btnAutoCaptureMSROn(null, null); break;
                case "Auto Capture MSR Off": btnAutoCaptureMSROff(null, null); break;
                case "Turn On MSR": btnTurnOnMSR_Click(null, null); break;
                // "MSR Function Status" calls the underscore-prefixed handler. "Get MSR Function
                // Status", further down, calls btnGetMSRFunctionStatus_Click. These are two
                // different handlers, chosen only by the label text.
                case "MSR Function Status": _btnGetMSRFunctionStatus_Click(null, null); break;
                case "Turn Off MSR": btnTurnOffMSR_Click(null, null); break;
                // Swipe start, keyed start and swipe cancel each have their own handler. The
                // cancel label does not reach the keyed start, and the keyed label does not reach
                // the swipe start.
                case "Start Swipe Transaction": startSwipeTransaction(null, null); break;
                case "Start Keyed Transaction": startKeyedTransaction(null, null); break;
                case "Cancel Swipe Transaction": cancelSwipeTransaction(null, null); break;
                case "Flush Track Data": btnFlushTrackData(null, null); break;
                case "Clear MSR Data": btnclearMSRData(null, null); break;
                case "Get MSR Data": btngetMSRData(null, null); break;
                case "Get MSR Function Status": btnGetMSRFunctionStatus_Click(null, null); break;
                // One notification pair uses two parameterless methods, notifyON and notifyOFF.
                // The ICC notification labels further down use a single method with a boolean
                // instead.
                case "Turn On Notifications": notifyON(); break;
                case "Turn Off Notifications": notifyOFF(); break;
                case "Enter Auto Mode": btnAutoMode_Click(null, null); break;
                case "Enter Buffer Mode": btnBufferMode_Click(null, null); break;
                case "Disable MSR": btnDisableMSR_Click(null, null); break;
                case "Enable MSR": btnEnableMSR_Click(null, null); break;
                // MSR configuration: encryption, masking, track format
                case "Set Swipe Force Enc.": btnSetSwipeForceEncryption_Click(null, null); break;
                case "Get Swipe Force Enc.": btnGetSwipeForceEncryption_Click(null, null); break;
                case "Set Swipe Mask": btnSetSwipeMaskOption_Click(null, null); break;
                case "Get Swipe Mask": btnGetSwipeMaskOption_Click(null, null); break;
                // "Set Masking" and "Get Masking" call setMask and getMask. These are separate
                // from the "Swipe Mask" labels above, which use click handlers.
                case "Set Masking": setMask(); break;
                case "Get Masking": getMask(); break;
                case "Set Track Format": setTrack(); break;
                case "Set Enc. Control": btnSetEncryptionControl_Click(null, null); break;
                case "Get Enc. Control": btnGetEncryptionControl_Click(null, null); break;
                case "Set Tracks": setTracks(); break;
                case "Get Tracks": getTracks(); break;
                case "Reset MSR Terminal Data": resetMSRTerminalData(null, null); break;
                case "Set MSR Terminal Data": setMSRTerminalData(null, null); break;
                case "Get MSR Terminal Data": getMSRTerminalData(null, null); break;
                case "Set Configuration": setConfiguration(); break;
                case "Get Configuration": getConfiguration(); break;
                case "Get Track Format": getTrack(); break;
                case "Use Secure Head": useSecureHead(); break;
                case "Set TransArmor Encryption": setEncryption(); break;
                case "Set TransArmor ID": setTID(); break;
                case "Get TransArmor ID": getTID(); break;
                // getOutputType's boolean picks the channel: true for "Swipe" and false for
                // "Manual".
                case "Get Swipe Output Type": getOutputType(true); break;
                case "Get Manual Output Type": getOutputType(false); break;
                // setOutputType takes the channel boolean followed by a format number. Original is
                // 0 and Enhanced is 1 on either channel. Only the swipe channel is reached with 2,
                // through the XML label. For example, "Set Manual Output Type Enhanced" becomes
                // setOutputType(false, 1).
                case "Set Swipe Output Type Original": setOutputType(true, 0); break;
                case "Set Swipe Output Type Enhanced": setOutputType(true, 1); break;
                case "Set Manual Output Type Original": setOutputType(false, 0); break;
                case "Set Manual Output Type Enhanced": setOutputType(false, 1); break;
                case "Set XML Output Type": setOutputType(true, 2); break;
                case "Set MSR Setting": btnSetMultiSetting_Click(null, null); break;
                case "Get MSR Setting": btnGetMultiSetting_Click(null, null); break;
                // The PAN clear-digit labels and the expiration-mask labels each have their own
                // handlers. "Get Expiration Mask" reads the setting, and the Mask and Unmask
                // labels each set it.
                case "Set PAN Clear Digits": btnSetPAN_Click(null, null); break;
                case "Get PAN Clear Digits": btnGetClearPAN_Click(null, null); break;
                case "Get Expiration Mask": btnGetExpirationMask_Click(null, null); break;
                case "Mask Expiration": btnMaskExp_Click(null, null); break;
                case "Unmask Expiration": btnUnmaskExp_Click(null, null); break;
                // TDES and AES swipe encryption are selected by two separate handlers. "Get Swipe
                // Encryption" reads the setting back through a third handler.
                case "Swipe Encryption TDES": btnSwipeTDES_Click(null, null); break;
                case "Swipe Encryption AES": btnSwipeAES_Click(null, null); break;
                case "Get Swipe Encryption": btnSwipeEncryption_Click(null, null); break;
                // MSR white list
                case "Set White List ": setWhiteList(); break;
                case "Get White List ": getWhiteList(); break;
                // "Clear White List" and "Set White List From BDK" each have only one spelling,
                // with no trailing space.
                case "Clear White List": clearWhiteList(); break;
                case "Set White List From BDK": btnSetMSRWhiteListFromBDK_Click(null, null); break;
                case "Set White List": btnSetMSRWhiteList_Click(null, null); break;
                case "Get White List": btnGetMSRWhiteList_Click(null, null); break;
                // EMV contact transaction
                case "Start EMV Trans": btnEMVStart_Click(null, null); break;
                // "Cancel EMV Trans" and "Cancel Trans" reach different handlers:
                // btnCancelTransaction_Click and btnCancelTransactions_Click. The names differ
                // only by a final "s".
                case "Cancel EMV Trans": btnCancelTransaction_Click(null, null); break;
                case "Cancel Trans": btnCancelTransactions_Click(null, null); break;
                // Authenticate and Complete each have their own handler, separate from Start. This
                // switch does not enforce any order between these three labels; each call
                // dispatches on its own.
                case "Authenticate EMV Trans": btnEMVAuthenticate_Click(null, null); break;
                case "Complete EMV Trans": btnEMVComplete_Click(null, null); break;
                case "Get Transaction Results": btngetTransResults(null, null); break;
                case "Fast EMV": FastEMV(); break;
                // "Start Trans" calls btnStartAll_Click. It is a separate handler from "Start EMV
                // Trans" and from "Start CTLS Trans".
                case "Start Trans": btnStartAll_Click(null, null); break;
                case "Retrieve Tags": btnRetrieveTransactionResult_Click(null, null); break;
                // Each of the three PIN-pad keys (Backspace, Enter, Cancel) has its own click
                // handler.
                case "PIN Pad Backspace": btnPINPadBack_Click(null, null); break;
                case "PIN Pad Enter": btnPINPadEnter_Click(null, null); break;
                case "PIN Pad Cancel": btnPINPadCancel_Click(null, null); break;
                // Contactless transaction and NFC
                case "Activate Transaction": activateTransaction(); break;
                case "Load CTLS Default Configuration": loadCTLSDefault(); break;
                case "Poll For Token": pollForToken(); break;
                // Two distinct handlers report the online authorization outcome, one for OK and
                // one for Not OK. Neither takes an argument that selects the outcome.
                case "Online Auth Result OK": btnOnlineOK(null, null); break;
                case "Online Auth Result Not OK": btnOnlineNotOK(null, null); break;
                case "Start CTLS Trans": btnStartCTLS_Click(null, null); break;
                case "Cancel CTLS Trans": btnCancelCTLS_Click(null, null); break;
                case "Send NFC Command": sendNFCCommand(); break;
                // Direct ICC / APDU and ICC DUKPT settings
                case "Power On ICC": btnPowerOnICC_Click(null, null); break;
                case "Power Off ICC": btnPowerOffICC_Click(null, null); break;
                case "Get ICC Reader Status": btnGetICCReaderStatus_Click(null, null); break;
                case "Get ICC Status": btnGetICCStatus_Click(null, null); break;
                case "Send APDU": btnSendAPDU_Click(null, null); break;
                // "Send Encrypted APDU (Alt)" calls btnSendAPDUEncrypted_Click. "Send Encrypted
                // APDU" calls btnSendEncryptedAPDU_Click. The two labels differ only by the
                // "(Alt)" suffix.
                case "Send Encrypted APDU (Alt)": btnSendAPDUEncrypted_Click(null, null); break;
                case "Send Encrypted APDU": btnSendEncryptedAPDU_Click(null, null); break;
                case "Get APDU KSN": btnGetKSN_Click(null, null); break;
                // The ICC DUKPT key type and key format each have a "Device" variant and a plain
                // variant, making four labels in total, each with its own handler.
                case "Get Device ICC DUKPT Key Type": btnGetDeviceKeyTypeForICCDUKPTKey_Click(null, null); break;
                case "Get Device ICC DUKPT Key Format": btnGetDeviceKeyFormatForICCDUKPTKey_Click(null, null); break;
                case "Get ICC DUKPT Key Type": btnGetKeyTypeForICCDUKPTKey_Click(null, null); break;
                case "Get ICC DUKPT Key Format": btnGetKeyFormatForICCDUKPTKey_Click(null, null); break;
                case "Set DUKPT Key Type": setKeyTypeforEncryptKey(); break;
                case "Set Pre/Post PAN Data Len": setPanLength(); break;
                case "Get Pre/Post PAN Data Len": getPanLength(); break;
                case "Enable ICC": btnEnableICC_Click(null, null); break;
                case "Disable ICC": btnDisableICC_Click(null, null); break;
                case "Get ICC Function Status": btnGetICCFunctionStatus_Click(null, null); break;
                // The ICC notification labels share one method. true means "On" and false means
                // "Off".
                case "ICC Notifications On": notifications(true); break;
                case "ICC Notifications Off": notifications(false); break;
                case "Set ICC Setting": btnSetMultiSettingICC_Click(null, null); break;
                case "Get ICC Setting": btnGetMultiSettingICC_Click(null, null); break;
                // The TDES and AES key formats for ICC DUKPT are set through two separate
                // handlers. Neither passes a format value.
                case "Set ICC DUKPT Key Format TDES": btnTDES_Click(null, null); break;
                case "Set ICC DUKPT Key Format AES": btnAES_Click(null, null); break;
                // Manage AIDs
                case "List AID": btnListAid_Click(null, null); break;
                case "List AID ": btnListAidCTLS_Click(null, null); break;
                case "List AID  ": btnListAidALL_Click(null, null); break;
                // Retrieve, Remove and Save follow the same rule: the spelling with one trailing
                // space reaches the CTLS handler, and the unspaced spelling reaches the plain one.
                case "Retrieve AID": btnRetrieveAid_Click(null, null); break;
                case "Retrieve AID ": btnRetrieveAidCTLS_Click(null, null); break;
                case "Remove AID": btnRemoveAid_Click(null, null); break;
                case "Remove AID ": btnRemoveAidCTLS_Click(null, null); break;
                case "Save AID": btnSaveAID_Click(null, null); break;
                case "Save AID ": btnSaveAIDCTLS_Click(null, null); break;
                // "Remove All AID" and "Load Default AID" exist only without a trailing space, so
                // a spaced spelling of either falls to default.
                case "Remove All AID": btnRemoveAids_Click(null, null); break;
                case "Load Default AID": btnDefaultADI_Click(null, null); break;
                // Manage CAPKs
                case "Save CAPK": btnSaveCAPK_Click(null, null); break;
                case "Save CAPK ": btnSaveCAPKCTLS_Click(null, null); break;
                case "Retrieve CAPK": btnRetrieveCAPK_Click(null, null); break;
                case "Retrieve CAPK ": btnRetrieveCAPKCTLS_Click(null, null); break;
                case "Remove CAPK": btnRemoveCAPK_Click(null, null); break;
                case "Remove CAPK ": btnRemoveCAPKCTLS_Click(null, null); break;
                case "List CAPK": btnListCAPK_Click(null, null); break;
                case "List CAPK ": btnListCAPKCTLS_Click(null, null); break;
                case "Remove All CAPK": btnRemoveAllCAPK_Click(null, null); break;
                case "Remove All CAPK ": btnRemoveAllCAPKCTLS_Click(null, null); break;
                // "Load CAPK From File " exists only with its trailing space. "Load Default CAPK "
                // (with the space) calls loadCTLSCAPK. "Load Default CAPK" (without it) calls
                // loadDefaultCAPK with null arguments.
                case "Load CAPK From File ": loadCTLSCAPKDisk(); break;
                case "Load Default CAPK ": loadCTLSCAPK(); break;
                case "Load Default CAPK": loadDefaultCAPK(null, null); break;
                // Terminal data and kernel configuration
                case "Retrieve Terminal Data": btnRetriveTerm_Click(null, null); break;
                case "Retrieve Terminal Data ": btnRetriveTermCTLS_Click(null, null); break;
                case "Retrieve Terminal Data  ": btnRetriveTermDEVICE_Click(null, null); break;
                case "Remove Terminal Data": btnRemoveTerm_Click(null, null); break;
                case "Add Terminal Data": btnAddTerm_Click(null, null); break;
                // "Try Save Terminal Data" and its one-space form split into the plain and CTLS
                // try-save handlers, following the same spacing rule.
                case "Try Save Terminal Data": btnTrySaveTerm_Click(null, null); break;
                // "Set Terminal Data" calls btnSaveTermVP8800_Click. That handler is distinct from
                // every "Save Terminal Data" spelling.
                case "Set Terminal Data": btnSaveTermVP8800_Click(null, null); break;
                case "Save Terminal Data": btnSaveTerm_Click(null, null); break;
                case "Try Save Terminal Data ": btnTrySaveTermCTLS_Click(null, null); break;
                case "Set Major Term Config": btnSaveMajorConfig_Click(null, null); break;
                case "Get Major Term Config": btnGetMajorConfig_Click(null, null); break;
                case "Save Terminal Data ": btnSaveTermCTLS_Click(null, null); break;
                case "Save Terminal Data  ": btnSaveTermDEVICE_Click(null, null); break;
                // Kernel configuration and tag conversion call parameterless methods. Their input,
                // if any, is not supplied here.
                case "Set Kernel Config": setConfig(); break;
                case "Convert Old to New": convertTags(); break;
                // CRL, exceptions, EMV logs
                case "Get CRL Status": btnCRLStatus_Click(null, null); break;
                case "Get Transaction Log Record": btngetLogRecord_Click(null, null); break;
                case "Remove Transaction Amount Log": btnRemoveTransactionAmountLog_Click(null, null); break;
                case "Get Transaction Log Status": btnGetLogStatus_Click(null, null); break;
                case "Get Exemption Log Status": btnExemptionStatus_Click(null, null); break;
                case "Clear Transaction Log": btnClearLog_Click(null, null); break;
                case "Save Exception": btnSaveExc_Click(null, null); break;
                case "Save CRL": btnSaveCRL_Click(null, null); break;
                case "Remove All Exceptions": btnRemoveAllExp_Click(null, null); break;
                case "Remove All CRL": btnRemoveAllCRL_Click(null, null); break;
                case "Remove Exception": btnRemoveExc_Click(null, null); break;
                case "Remove CRL": btnRemoveCRL_Click(null, null); break;
                case "List Exceptions": btnListExc_Click(null, null); break;
                case "List CRL": btnListCRL_Click(null, null); break;
                // CTLS configuration groups and reader risk parameters
                case "Save Configuration Group": btnSaveConfiguration_Click(null, null); break;
                // The three risk-parameter labels in this group (DRL, cash, MSR secure) call
                // parameterless getters, not click handlers.
                case "DRL Reader Risk Parameters": getDrlReaderRiskPara(); break;
                case "Get All Config Groups": btnGetAllConfigGroups_Click(null, null); break;
                case "Remove All Config Groups": btnRemoveAllConfigGroups_Click(null, null); break;
                case "Remove Config Group ": btnRemoveConfigGroups_Click(null, null); break;
                case "Reset Config Group": btnResetConfigGroups_Click(null, null); break;
                case "Get Config Group ": btnGetConfigGroup_Click(null, null); break;
                case "Cash Transaction Risk Parameters": getCashTranRiskPara(); break;
                case "MSR Secure Parameters": getMsrSecurePar(); break;
                // PIN, amount and key entry on a PIN pad
                case "Prompt Key Entry": btnpinKeyEntry_Click(null, null); break;
                case "Cancel PIN Entry": btnCancelPIN_Click(null, null); break;
                case "Get PAN Entry": btnGetPan_Click(null, null); break;
                case "Get Manual PAN Entry": btnGetManualPan_Click(null, null); break;
                case "Get Function Key": btngetFunctionKey_Click(null, null); break;
                case "Prompt Amount Entry": btnpinAmountEntry_Click(null, null); break;
                case "Prompt Key Input": btnpinKeyEntry2_Click(null, null); break;
                case "Prompt For Amount": btnpinAmountEntry2_Click(null, null); break;
                case "Prompt Debit/Credit": btngetDebitCredit(null, null); break;
                // "Get Encrypted PIN" (unspaced) calls btnEncryptedPIN_Click. "Get Encrypted PIN "
                // (one trailing space) calls btnEncryptedPIN_Click2.
                case "Get Encrypted PIN": btnEncryptedPIN_Click(null, null); break;
                case "Get Encrypted PIN ": btnEncryptedPIN_Click2(null, null); break;
                // The handler numbers do not follow label order. "Capture PIN Extended" calls
                // btnEncryptedPIN3_Click, and "Capture PIN" calls btnEncryptedPIN2_Click.
                case "Capture PIN Extended": btnEncryptedPIN3_Click(null, null); break;
                case "Capture PIN": btnEncryptedPIN2_Click(null, null); break;
                case "Get PIN": btnEncryptedPIN_SP2_Click(null, null); break;
                case "Get PIN From Last 12": getPIN(); break;
                // "Get Key Value Capture" reads through getkeyOn. The On and Off labels pass true
                // and false to keyOn.
                case "Get Key Value Capture": getkeyOn(); break;
                case "Key Value Capture On": keyOn(true); break;
                case "Key Value Capture Off": keyOn(false); break;
                case "Enable Keypad": enableKeypad(); break;
                // "Get PAN" calls btnGetPAN. That is a different method from btnGetPan_Click,
                // which "Get PAN Entry" reaches, and the two names differ only in case.
                case "Get PAN": btnGetPAN(null, null); break;
                // Line LCD on PIN pads and SpectrumPro
                case "Disable Backlight": btndisableBacklight_Click(null, null); break;
                case "Get Backlight Status": btnbacklightStatus_Click(null, null); break;
                // customdisplay receives true for "On" and false for "Off".
                case "Custom Display Mode On": customdisplay(true); break;
                case "Custom Display Mode Off": customdisplay(false); break;
                // "Clear Line #", "Clear Display" and "Clear All Lines" are three distinct
                // handlers.
                case "Clear Line #": btnclearLineNumber_Click(null, null); break;
                case "Clear Display": btnclearDisplay_Click(null, null); break;
                case "Clear All Lines": btnclearAllLines_Click(null, null); break;
                case "Save Prompt": btnsavePrompt_Click(null, null); break;
                case "Display Prompt": btndisplayPrompt_Click(null, null); break;
                case "Display Message": btndisplayMessage_Click(null, null); break;
                case "Enable Backlight": btnenableBacklight_Click(null, null); break;
                // Graphic LCD: screens and objects
                case "Reset Initial State": resetInitialState(null, null); break;
                case "Load Screen Info": loadScreenInfo(); break;
                case "Clear Screen Info": clearScreenInfo(); break;
                case "Remove Object": removeObject(); break;
                case "Get All Screens": getAllScreens(); break;
                case "Get All Objects on Screen": getAllObjects(); break;
                case "Query Screen by Name": queryScreenbyName(); break;
                case "Query Object by Name": queryObjectbyName(); break;
                case "Query Screen by ID": queryScreenbyID(); break;
                case "Query Object by ID": queryObjectbyID(); break;
                case "Clear Input Event": clearInputEvent(); break;
                case "Get Input Event": getInputEvent(); break;
                case "Display Text": displayText(); break;
                case "Display Button": displayButton(); break;
                // The three Update labels (position, color, label) each reach their own method.
                // All three method names refer to text.
                case "Update Position": updateTextPosition(); break;
                case "Update Color": updateTextColor(); break;
                case "Update Label": updateTextLabel(); break;
                case "Add Button": addButton(); break;
                case "Add Text": addText(); break;
                case "Add Image": addImage(); break;
                case "Get Button Event": getButtonEvent(); break;
                case "Show Screen": showScreen(); break;
                case "Store Screen Info": storeScreenInfo(); break;
                case "Link MessageID to Screen": LinkMessageID(null, null); break;
                case "Clone Screen": cloneScreen(); break;
                case "Add LED": addLED(); break;
                case "Add Ethernet": addEthernet(); break;
                case "Get Active Screen": getActiveScreen(); break;
                case "Destroy Screen": destroyScreen(); break;
                case "Create Screen": createScreen(); break;
                // Graphic LCD media
                case "Capture Signature": captureSig(null, null); break;
                case "Start Slideshow": startSlideShow(null, null); break;
                case "Set Backlight": setBacklight(); break;
                case "Display Image": displayImage(null, null); break;
                case "Set Default Slideshow": setDefaultSlideShow(null, null); break;
                case "Set Default Background": setDefaultBackground(null, null); break;
                case "Set Background": setBackground(null, null); break;
                case "Remove Background": removeBackground(null, null); break;
                case "Set Colors": setColor(null, null); break;
                case "Start Screen Saver": startScreenSaver(); break;
                case "Play Audio": playAudio(); break;
                case "Stop Audio": stopAudio(); break;
                case "Start QR Scan": startQR(); break;
                case "Stop QR Scan": stopQR(); break;
                case "Start Camera": startCamera(); break;
                case "Stop Camera": stopCamera(); break;
                // On-device demo menu
                case "VP8800 Demo": piscesMainMenu(); break;
                // FeliCa
                case "FeliCa Authentication": FeliCaAuthentication(null, null); break;
                case "FeliCa Request Service": FeliCaRequestService(null, null); break;
                case "FeliCa Send Command": FeliCaSendCommand(null, null); break;
                case "FeliCa Write w/Mac": FeliCaWritewMac(null, null); break;
                case "FeliCa Read w/Mac": FeliCaReadwMac(null, null); break;
                case "FeliCa Write": FeliCaWrite(null, null); break;
                case "FeliCa Read": FeliCaRead(null, null); break;
                // Firmware update
                case "Update Firmware From Manifest": btnUpdateFirmwareMan_Click(null, null); break;
                case "Update Firmware": btnUpdateFirmware_Click(null, null); break;
                case "Update Firmware From ZIP": btnUpdateFirmwareZIP_Click(null, null); break;
                case "Update Device Firmware": btnUpdateFirmwareIDG_Click(null, null); break;
                case "Update Firmware 1050": btnUpdateFirmwareIDG1050_Click2(null, null); break;
                case "Update Firmware/Kernels": btnUpdateFirmwareIDG1050_Click(null, null); break;
                case "Multi Firmware Update": MultiFW(); break;
                // The IP update and the two download labels call parameterless methods.
                case "Update Device Firmware IP": btnUpdateFirmwareIP(); break;
                case "Download SDK": DownloadSDK(); break;
                case "Download Application": DownloadApplication(); break;
                // Device file system, app management (ADF/RRC)
                case "Transfer File": TransferFile(null, null); break;
                // "TransferFileRRC", "RunAppRRC", "UninstallAppRRC" and "InstallAppRRC" are
                // written without spaces, and must be matched in that exact form.
                case "TransferFileRRC": TransferFileRRC(null, null); break;
                case "Read File From SD": readFileFromSD(null, null); break;
                case "Query File": queryDirectory(null, null); break;
                case "List Directory": btnListDirectory(null, null); break;
                case "Create Directory": btnCreateDirectory(null, null); break;
                case "Delete Directory": btnDeleteDirectory(null, null); break;
                case "Disconnect RRC": DisconnectRRC(null, null); break;
                case "Connect RRC": ConnectRRC(null, null); break;
                case "RunAppRRC": RunAppRRC(null, null); break;
                case "UninstallAppRRC": UninstallAppRRC(null, null); break;
                case "InstallAppRRC": InstallAppRRC(null, null); break;
                case "Delete File": btnDeleteFile(null, null); break;
                // ApplicationControl takes an ADF_APP_CONTROL value. Here it receives
                // ADF_APP_STOP, ADF_APP_START, ADF_SRED_START and ADF_UX_START. As with ADF_TYPE
                // above, the label "SDK" pairs with the SRED value.
                case "Stop ADF Application": ApplicationControl(ADF_APP_CONTROL.ADF_APP_STOP); break;
                case "Start ADF Application": ApplicationControl(ADF_APP_CONTROL.ADF_APP_START); break;
                case "Start ADF SDK": ApplicationControl(ADF_APP_CONTROL.ADF_SRED_START); break;
                case "Start ADF UX": ApplicationControl(ADF_APP_CONTROL.ADF_UX_START); break;
                // EraseFlash uses the same App/SDK pairing of ADF_TYPE values as the module-info
                // and module-bytes labels.
                case "Erase App Flash": EraseFlash(ADF_TYPE.ADF_APP_RAW); break;
                case "Erase SDK Flash": EraseFlash(ADF_TYPE.ADF_SRED_RAW); break;
                // The ADF and JTAG enable labels each pass true, and their disable labels pass
                // false, to one method per feature.
                case "Enable ADF": EnableADF(true); break;
                case "Disable ADF": EnableADF(false); break;
                case "Enable JTAG": EnableJTAG(true); break;
                case "Disable JTAG": EnableJTAG(false); break;
                case "Get ADF Running Status": GetADFRunningStatus(); break;
                // Key management: RKI, key slots, DUKPT
                case "RKI With Selectable Keys": rkiSelectKey(); break;
                case "Load CA Certificate": loadCACert(0); break;
                // SymmetricRKI receives 1 for Rev. A PROD, 2 for Rev. B PROD, 4 for Rev. A DEMO
                // and 5 for Rev. B DEMO. No label passes 3.
                case "Start RKI Rev. A - PROD": SymmetricRKI(1); break;
                case "Start RKI Rev. B - PROD": SymmetricRKI(2); break;
                case "Start RKI Rev. A - DEMO": SymmetricRKI(4); break;
                case "Start RKI Rev. B - DEMO": SymmetricRKI(5); break;
                case "RKI Request": RKI(); break;
                // The "Symmetric RKI" labels reach four separate methods. The "A" labels call
                // SymmetricRKI_Demo and SymmetricRKI_Prod. The "B" labels call PKIRKI_Demo and
                // PKIRKI_Prod.
                case "Symmetric RKI A - DEMO": SymmetricRKI_Demo(); break;
                case "Symmetric RKI A - PROD": SymmetricRKI_Prod(); break;
                case "Symmetric RKI B - DEMO": PKIRKI_Demo(); break;
                case "Symmetric RKI B - PROD": PKIRKI_Prod(); break;
                case "Get Data Key Slot": getDataKeySlot(); break;
                case "Set Data Key Slot": setDataKeySlot(); break;
                case "Get PIN Key Slot": getPINKeySlot(); break;
                case "Set PIN Key Slot": setPINKeySlot(); break;
                case "Status All Key Slots": getStatusAllKeySlots(); break;
                case "Single Key Slot Info": getInfoSingleKeySlot(); break;
                // The DUKPT PEK and DEK setters each have their own handler. A single getter,
                // getDUKPTDEKPEK, serves both.
                case "Set Keyslot DUKPT PEK": setDUKPTPEK(null, null); break;
                case "Set Keyslot DUKPT DEK": setDUKPTDEK(null, null); break;
                case "Get Keyslot DUKPT PEK/DEK": getDUKPTDEKPEK(null, null); break;
                case "Check DUKPT Key": checkDUKPTKey(null, null); break;
                case "Set DEK Variant Type": setDEK(null, null); break;
                case "Get DEK Variant Type": getDEK(null, null); break;
                case "DUKPT Attribute": getDUKPTAttribute(null, null); break;
                case "Set DUKPT Attribute TDES": setDUKPTAttributeTDES(null, null); break;
                case "Set DUKPT Attribute AES": setDUKPTAttributeAES(null, null); break;
                // getDUKPT is called in two forms. Here it takes null, null. The "SpectrumPro KSN"
                // labels call it with a single number instead, so the arguments decide which form
                // runs.
                case "Set DUKPT Encryption Type": setDUKPT(null, null); break;
                case "Get DUKPT Encryption Type": getDUKPT(null, null); break;
                case "Get DUKPT KSN": getDUKPTKSN(null, null); break;
                case "Get Salt KCV": getSaltKCV(null, null); break;
                // For RKIStatus, true means PROD and false means DEMO.
                case "RKI Status - PROD": RKIStatus(true); break;
                case "RKI Status - DEMO": RKIStatus(false); break;
                case "Get Key Status": btnGetKeyStatus_Click(null, null); break;
                case "Enable Admin Key": EnableAdminKey(true); break;
                case "Disable Admin Key": EnableAdminKey(false); break;
                case "Get RKI Timeout": getRemoteKeyInjectionTO(); break;
                // getDUKPT receives 0 and 1, matching the KSN index in each label.
                case "Get SpectrumPro KSN 0": getDUKPT(0); break;
                case "Get SpectrumPro KSN 1": getDUKPT(1); break;
                // RKIPKI uses the opposite polarity to RKIStatus: true means Demo and false means
                // Prod. Reusing a boolean from one of these labels for the other method would swap
                // the environments.
                case "Start PKI RKI - Demo": RKIPKI(true); break;
                case "Start PKI RKI - Prod": RKIPKI(false); break;
                case "Verify Backdoor Key": btnVerifyBackdoorKey_Click(null, null); break;
                case "Set RKL Keys": btnSetRKLKeys_Click(null, null); break;
                // The "Execute PKI RKI" labels call parameterless click methods, which are
                // separate from the RKIPKI calls above. Demo maps to btnStartRKI_Test_Click.
                case "Execute PKI RKI - Demo": btnStartRKI_Test_Click(); break;
                case "Execute PKI RKI - Prod": btnStartRKI_Prod_Click(); break;
                // Device configuration files (ViVOconfig)
                case "Save Config From Memory": saveConfigurationFile(); break;
                case "Read ViVOconfig": readVC(); break;
                // writeVC receives false for "Set Config From File" and true for "Verify Device
                // Config".
                case "Set Config From File": writeVC(false); break;
                case "Verify Device Config": writeVC(true); break;
                // Raw or legacy command access and scripted reads
                case "Read Log": readLog(); break;
                case "Clear Log": clearLog(); break;
                // enableLog receives true for "Enable Log" and false for "Disable Log".
                case "Enable Log": enableLog(true); break;
                case "Disable Log": enableLog(false); break;
                case "Send NEO Command": btnSendNeoCommand_Click(null, null); break;
                case "Set UID": setUID(null, null); break;
                case "Set Merchant Record": btnsetMerchantRecord(null, null); break;
                case "Get Merchant Record": btngetMerchantRecord(null, null); break;
                case "Parsomatic": btnOpenParsomatic_Click(null, null); break;
                case "UniPay Script": btnUniPayScript(null, null); break;
                case "Send Data Command": btnSendDataCommand_Click(null, null); break;
                case "Arm To Read": ArmToRead(); break;
                case "All Settings": AllSettings(); break;
                case "Start Polling Data": StartPollingData(); break;
                // getIdentValue is evaluated first, and its result is passed straight to
                // StopPollingData. Nothing is stored between the start and stop polling labels
                // inside this switch.
                case "Stop Polling Data": StopPollingData(getIdentValue()); break;
                case "Send Command": btnSendMacDataCommand_Click(null, null); break;
                case "Poll Card Reader": btnpollCardReader_Click(null, null); break;
                // Dialog re-entry points of the callbacks (not tree items)
                case "_msrPrompt": DisplayMSRPrompMethod(); break;
                case "_callbackEMV": callbackEMV(); break;
                case "_mcpog": mcpog(); break;
                // Category nodes land here, as does any label that differs from a case by case,
                // spacing or spelling. Nothing is called, clearDialog has already run if first was
                // true, and the method returns normally.
                default:
                    break;
            }
        }
    }
}
