// Stand-in for the ID TECH Universal SDK (simulated readers; see README.md). Members of IDT_Device.SharedController, each one line over the reader memory (Sim.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using IDTechSDK.Configs;
using Newtonsoft.Json.Linq;

namespace IDTechSDK
{
    public partial class IDT_Device
    {
        public RETURN_CODE adf_ApplicationControl(ADF_APP_CONTROL control, string ident) => Do(ident, "adf_ApplicationControl", control);
        public RETURN_CODE adf_eraseFlash(ADF_TYPE type, string ident) => Do(ident, "adf_eraseFlash", type);
        public RETURN_CODE adf_getADFMode(ref bool enabled, string ident) { var rc = Get(ident, K("adf_ADFMode"), 1, out var v); enabled = v == null ? enabled : To<bool>(v[0]); return rc; }
        public RETURN_CODE adf_getModuleBytes(ADF_TYPE type, ref List<byte[]> modules, string ident) { var rc = Get(ident, K("adf_ModuleBytes", type), 1, out var v); modules = v == null ? modules : To<List<byte[]>>(v[0]); return rc; }
        public RETURN_CODE adf_getModuleInfo(ADF_TYPE type, ref List<ADF_Info> info, string ident) { var rc = Get(ident, K("adf_ModuleInfo", type), 1, out var v); info = v == null ? info : To<List<ADF_Info>>(v[0]); return rc; }
        public RETURN_CODE adf_setADFMode(bool enable, string ident) => Put(ident, "adf_ADFMode", enable);
        public RETURN_CODE adf_setJTAG(bool enable, string ident) => Put(ident, "adf_JTAG", enable);
        public RETURN_CODE checkSDKStatus(string ident) => Do(ident, "checkSDKStatus");
        public RETURN_CODE config_checkDUKPTKey(byte keyIndex, ref byte[] response, string ident) { var rc = Get(ident, K("config_DUKPTKey", keyIndex), 1, out var v); response = v == null ? response : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getBLEMACAddress(ref byte[] macAddress, string ident) { var rc = Get(ident, K("config_BLEMACAddress"), 1, out var v); macAddress = v == null ? macAddress : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getBaudRate(ref int baudRate, string ident) { var rc = Get(ident, K("config_BaudRate"), 1, out var v); baudRate = v == null ? baudRate : To<int>(v[0]); return rc; }
        public RETURN_CODE config_getBeeperController(ref bool firmware, string ident) { var rc = Get(ident, K("config_BeeperController"), 1, out var v); firmware = v == null ? firmware : To<bool>(v[0]); return rc; }
        public RETURN_CODE config_getDEKVariantType(ref byte variant, string ident) { var rc = Get(ident, K("config_DEKVariantType"), 1, out var v); variant = v == null ? variant : To<byte>(v[0]); return rc; }
        public RETURN_CODE config_getDUKPTEncryptionType(ref byte encryptionType, string ident) { var rc = Get(ident, K("config_DUKPTEncryptionType"), 1, out var v); encryptionType = v == null ? encryptionType : To<byte>(v[0]); return rc; }
        public RETURN_CODE config_getDUKPT_DEK_Attribution(byte keySlot, ref byte keyManagement, ref byte encryptionType, ref byte keyUsage, string ident) { var rc = Get(ident, K("config_DUKPT_DEK_Attribution", keySlot), 3, out var v); keyManagement = v == null ? keyManagement : To<byte>(v[0]); encryptionType = v == null ? encryptionType : To<byte>(v[1]); keyUsage = v == null ? keyUsage : To<byte>(v[2]); return rc; }
        public RETURN_CODE config_getDUKPT_KSN(ref byte[] ksn, string ident) { var rc = Get(ident, K("config_DUKPT_KSN"), 1, out var v); ksn = v == null ? ksn : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getDataKeySlot(ref int slot, string ident) { var rc = Get(ident, K("config_DataKeySlot"), 1, out var v); slot = v == null ? slot : To<int>(v[0]); return rc; }
        public RETURN_CODE config_getDate(ref int year, ref int month, ref int day, string ident) { var rc = Get(ident, K("config_Date"), 3, out var v); year = v == null ? year : To<int>(v[0]); month = v == null ? month : To<int>(v[1]); day = v == null ? day : To<int>(v[2]); return rc; }
        public RETURN_CODE config_getEncryptionControl(ref bool msrEnabled, ref bool emvEnabled, string ident) { var rc = Get(ident, K("config_EncryptionControl"), 2, out var v); msrEnabled = v == null ? msrEnabled : To<bool>(v[0]); emvEnabled = v == null ? emvEnabled : To<bool>(v[1]); return rc; }
        public RETURN_CODE config_getEthernetMACAddress(ref byte[] macAddress, string ident) { var rc = Get(ident, K("config_EthernetMACAddress"), 1, out var v); macAddress = v == null ? macAddress : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getKeySlotInfo(int keyIndex, int slot, ref byte[] info, string ident) { var rc = Get(ident, K("config_KeySlotInfo", keyIndex, slot), 1, out var v); info = v == null ? info : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getKeyslot_PEK_DEK(ref byte pekSlot, ref byte dekSlot, string ident) { var rc = Get(ident, K("config_Keyslot_PEK_DEK"), 2, out var v); pekSlot = v == null ? pekSlot : To<byte>(v[0]); dekSlot = v == null ? dekSlot : To<byte>(v[1]); return rc; }
        public RETURN_CODE config_getLEDController(ref bool firmware, ref bool statusOnly, string ident) { var rc = Get(ident, K("config_LEDController"), 2, out var v); firmware = v == null ? firmware : To<bool>(v[0]); statusOnly = v == null ? statusOnly : To<bool>(v[1]); return rc; }
        public RETURN_CODE config_getMasking(ref byte prePan, ref byte postPan, ref byte asciiMask, ref byte byteMask, ref bool expirationMask, string ident) { var rc = Get(ident, K("config_Masking"), 5, out var v); prePan = v == null ? prePan : To<byte>(v[0]); postPan = v == null ? postPan : To<byte>(v[1]); asciiMask = v == null ? asciiMask : To<byte>(v[2]); byteMask = v == null ? byteMask : To<byte>(v[3]); expirationMask = v == null ? expirationMask : To<bool>(v[4]); return rc; }
        public RETURN_CODE config_getModelNumber(ref string model, string ident) { var rc = Get(ident, K("config_ModelNumber"), 1, out var v); model = v == null ? model : To<string>(v[0]); return rc; }
        public RETURN_CODE config_getNetworkConfiguration(ref bool staticIp, ref string ipAddress, ref string subnet, ref string gateway, ref string dns, string ident) { var rc = Get(ident, K("config_NetworkConfiguration"), 5, out var v); staticIp = v == null ? staticIp : To<bool>(v[0]); ipAddress = v == null ? ipAddress : To<string>(v[1]); subnet = v == null ? subnet : To<string>(v[2]); gateway = v == null ? gateway : To<string>(v[3]); dns = v == null ? dns : To<string>(v[4]); return rc; }
        public RETURN_CODE config_getPINKeySlot(ref int slot, string ident) { var rc = Get(ident, K("config_PINKeySlot"), 1, out var v); slot = v == null ? slot : To<int>(v[0]); return rc; }
        public RETURN_CODE config_getSSLServerEthernet(ref string address, ref int port, string ident) { var rc = Get(ident, K("config_SSLServerEthernet"), 2, out var v); address = v == null ? address : To<string>(v[0]); port = v == null ? port : To<int>(v[1]); return rc; }
        public RETURN_CODE config_getSalt_KCV(ref byte[] saltKcv, string ident) { var rc = Get(ident, K("config_Salt_KCV"), 1, out var v); saltKcv = v == null ? saltKcv : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getSerialNumber(ref string serialNumber, string ident) { var rc = Get(ident, K("config_SerialNumber"), 1, out var v); serialNumber = v == null ? serialNumber : To<string>(v[0]); return rc; }
        public RETURN_CODE config_getStatusKeySlots(ref byte[] status, string ident) { var rc = Get(ident, K("config_StatusKeySlots"), 1, out var v); status = v == null ? status : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getSwipeandDone(ref byte swipe, ref byte done, ref byte delay, string ident) { var rc = Get(ident, K("config_SwipeandDone"), 3, out var v); swipe = v == null ? swipe : To<byte>(v[0]); done = v == null ? done : To<byte>(v[1]); delay = v == null ? delay : To<byte>(v[2]); return rc; }
        public RETURN_CODE config_getTime(ref int hour, ref int minute, string ident) { var rc = Get(ident, K("config_Time"), 2, out var v); hour = v == null ? hour : To<int>(v[0]); minute = v == null ? minute : To<int>(v[1]); return rc; }
        public RETURN_CODE config_getTrackFormat(out byte format, string ident) { var rc = Get(ident, K("config_TrackFormat"), 1, out var v); format = To<byte>(At(v, 0)); return rc; }
        public RETURN_CODE config_getWhiteList(out Dictionary<string, string> whiteList, string ident) { var rc = Get(ident, K("config_WhiteList"), 1, out var v); whiteList = Common.processTLVUnencrypted(To<byte[]>(At(v, 0)), false); return rc; }
        public RETURN_CODE config_getWiFiMACAddress(ref byte[] macAddress, string ident) { var rc = Get(ident, K("config_WiFiMACAddress"), 1, out var v); macAddress = v == null ? macAddress : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getWifiConfig(ref int mode, ref string ssid, ref string password, ref string ipAddress, ref string subnet, ref string gateway, ref string sslServer, ref string sslServerPort, string ident) { var rc = Get(ident, K("config_WifiConfig"), 8, out var v); mode = v == null ? mode : To<int>(v[0]); ssid = v == null ? ssid : To<string>(v[1]); password = v == null ? password : To<string>(v[2]); ipAddress = v == null ? ipAddress : To<string>(v[3]); subnet = v == null ? subnet : To<string>(v[4]); gateway = v == null ? gateway : To<string>(v[5]); sslServer = v == null ? sslServer : To<string>(v[6]); sslServerPort = v == null ? sslServerPort : To<string>(v[7]); return rc; }
        public RETURN_CODE config_getWirelessWorkMode(ref int workMode, string ident) { var rc = Get(ident, K("config_WirelessWorkMode"), 1, out var v); workMode = v == null ? workMode : To<int>(v[0]); return rc; }
        public RETURN_CODE config_sendSSLRequestWiFi(string address, int port, string ident) => Do(ident, "config_sendSSLRequestWiFi", address, port);
        public RETURN_CODE config_setBaudRate(int baudRate, string ident) => Put(ident, "config_BaudRate", baudRate);
        public RETURN_CODE config_setBeeperController(bool firmware, string ident) => Put(ident, "config_BeeperController", firmware);
        public RETURN_CODE config_setBluetoothParameters(string name, string oldPassword, string newPassword, string ident) => On(ident, r => { if (name != null) r.memory["device_BLEName"] = name; r.memory["config_BluetoothParameters"] = new JArray(Sim.From(name), Sim.From(oldPassword), Sim.From(newPassword)); return OK; });
        public RETURN_CODE config_setDEKVariantType(byte variant, string ident) => Put(ident, "config_DEKVariantType", variant);
        public RETURN_CODE config_setDUKPTEncryptionType(byte encryptionType, string ident) => Put(ident, "config_DUKPTEncryptionType", encryptionType);
        public RETURN_CODE config_setDUKPT_DEK_Attribution_AES(byte keySlot, byte workingKey, byte keyUsage, string ident) => Put(ident, K("config_DUKPT_DEK_Attribution", keySlot), 1, workingKey, keyUsage);
        public RETURN_CODE config_setDUKPT_DEK_Attribution_TDES(byte keySlot, byte encryptionType, byte variant, string ident) => Put(ident, K("config_DUKPT_DEK_Attribution", keySlot), 0, encryptionType, variant);
        public RETURN_CODE config_setDataKeySlot(int slot, string ident) => Put(ident, "config_DataKeySlot", slot);
        public RETURN_CODE config_setDate(int year, short month, short day, string ident) => Put(ident, "config_Date", year, month, day);
        public RETURN_CODE config_setEncryptionControl(bool msrEnabled, bool emvEnabled, string ident) => Put(ident, "config_EncryptionControl", msrEnabled, emvEnabled);
        public RETURN_CODE config_setEthernetMACAddress(byte[] macAddress, string ident) => Put(ident, "config_EthernetMACAddress", macAddress);
        public RETURN_CODE config_setKeyslot_PEK_DEK(bool isPek, byte slot, string ident) => On(ident, r => { var a = r.memory["config_Keyslot_PEK_DEK"] as JArray ?? new JArray(0xFF, 0xFF); a[isPek ? 0 : 1] = slot; r.memory["config_Keyslot_PEK_DEK"] = a; return OK; });
        public RETURN_CODE config_setLEDController(bool firmware, bool statusOnly, string ident) => Put(ident, "config_LEDController", firmware, statusOnly);
        public RETURN_CODE config_setMasking(byte prePan, byte postPan, byte asciiMask, byte byteMask, bool expirationMask, string ident) => Put(ident, "config_Masking", prePan, postPan, asciiMask, byteMask, expirationMask);
        public RETURN_CODE config_setNetworkConfiguration(bool staticIp, string ipAddress, string subnet, string gateway, string dns, string ident) => Put(ident, "config_NetworkConfiguration", staticIp, ipAddress, subnet, gateway, dns);
        public RETURN_CODE config_setPINKeySlot(int slot, string ident) => Put(ident, "config_PINKeySlot", slot);
        public RETURN_CODE config_setRKLKeys(short keyCount, byte[] tr31, byte[] nonce, byte[] hmac, ref byte[] kv, ref byte[] deviceNonce, ref byte[] deviceHmac, string ident) { var rc = Cmd(ident, K("config_setRKLKeys", keyCount, tr31, nonce, hmac), 3, out var v); kv = v == null ? kv : To<byte[]>(v[0]); deviceNonce = v == null ? deviceNonce : To<byte[]>(v[1]); deviceHmac = v == null ? deviceHmac : To<byte[]>(v[2]); return rc; }
        public RETURN_CODE config_setSSLServerEthernet(string address, int port, string ident) => Put(ident, "config_SSLServerEthernet", address, port);
        public RETURN_CODE config_setSwipeandDone(byte swipe, byte done, byte delay, string ident) => Put(ident, "config_SwipeandDone", swipe, done, delay);
        public RETURN_CODE config_setTime(int hour, int minute, string ident) => Put(ident, "config_Time", hour, minute);
        public RETURN_CODE config_setTrackFormat(byte format, string ident) => Put(ident, "config_TrackFormat", format);
        public RETURN_CODE config_setWhiteList(byte[] whiteList, string ident) => Put(ident, "config_WhiteList", whiteList);
        public RETURN_CODE config_setWifiConfig(int mode, string ssid, string password, string ipAddress, string subnet, string gateway, string ident, string sslServer, string sslServerPort) => Put(ident, "config_WifiConfig", mode, ssid, password, ipAddress, subnet, gateway, sslServer, sslServerPort);
        public RETURN_CODE config_setWirelessWorkMode(short workMode, string ident) => Put(ident, "config_WirelessWorkMode", workMode);
        public RETURN_CODE ctls_activateTransaction(int timeout, byte[] tlv, bool option1, bool option2, string ident) => Start(ident, "ctls_activateTransaction", "card", Amounts(Only(tlv, Common.getByteArray("9F029F03"))), new object[] { timeout, tlv, option1, option2 });
        public RETURN_CODE ctls_cancelTransaction(string ident) => Cancel(ident, "ctls_cancelTransaction");
        public RETURN_CODE ctls_displayOnlineAuthResult(bool approved, object value, string ident) => Start(ident, "ctls_displayOnlineAuthResult", null, approved, value);
        public RETURN_CODE ctls_getConfigurationGroup(int group, out byte[] tlv, string ident) { var rc = Get(ident, K("ctls_ConfigurationGroup", group), 1, out var v); tlv = To<byte[]>(At(v, 0)); return rc; }
        public RETURN_CODE ctls_nfcCommand(byte[] command, out byte[] response, string ident) { var rc = Cmd(ident, K("ctls_nfcCommand", command), 1, out var v); response = To<byte[]>(At(v, 0)); return rc; }
        public RETURN_CODE ctls_removeAllCAPK(string ident) => Del(ident, "ctls_CAPK", true);
        public RETURN_CODE ctls_removeApplicationData(byte[] aid, string ident) => Del(ident, K("ctls_ApplicationData", aid), false);
        public RETURN_CODE ctls_removeCAPK(byte[] capkId, string ident) => Del(ident, K("ctls_CAPK", capkId), false);
        public RETURN_CODE ctls_removeConfigurationGroup(int group, string ident) => Del(ident, K("ctls_ConfigurationGroup", group), false);
        public RETURN_CODE ctls_resetConfigurationGroup(int group, string ident) => On(ident, r => { string k = K("ctls_ConfigurationGroup", group); if (r.start[k] is JToken t) r.memory[k] = t.DeepClone(); else r.memory.Remove(k); return OK; });
        public RETURN_CODE ctls_retrieveApplicationData(byte[] aid, ref byte[] tlv, string ident) { var rc = Get(ident, K("ctls_ApplicationData", aid), 1, out var v); tlv = v == null ? tlv : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE ctls_retrieveCAPK(byte[] capkId, ref byte[] capk, string ident) { var rc = Get(ident, K("ctls_CAPK", capkId), 1, out var v); capk = v == null ? capk : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE ctls_retrieveTerminalData(ref byte[] tlv, string ident) { var rc = Get(ident, K("ctls_TerminalData"), 1, out var v); tlv = v == null ? tlv : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE ctls_setDefaultConfiguration(string ident) => Put(ident, "ctls_DefaultConfiguration");
        public RETURN_CODE ctls_setTerminalData(byte[] tlv, string ident) => Put(ident, "ctls_TerminalData", tlv);
        public RETURN_CODE ctls_startTransaction(double amount, double otherAmount, int exponent, int type, int timeout, byte[] tags, bool option1, bool option2, string ident) => Start(ident, "ctls_startTransaction", "card", Amounts(amount, otherAmount), new object[] { amount, otherAmount, exponent, type, timeout, tags, option1, option2 });
        public RETURN_CODE ctls_updateBalance(int value1, object value2, object value3, object value4, string ident) => Start(ident, "ctls_updateBalance", null, value1, value2, value3, value4);
        public RETURN_CODE device_PKI_RKI(bool isProduction, string ident, bool option, string keyName) => Do(ident, "device_PKI_RKI", isProduction, option, keyName);
        public RETURN_CODE device_RemoteKeyInjection(RKI_KEY_TYPE keyType, string keyName, string ident) => Do(ident, "device_RemoteKeyInjection", keyType, keyName);
        public RETURN_CODE device_RemoteKeyInjection(RKI_KEY_TYPE keyType, string keyName, string ident, bool option) => Do(ident, "device_RemoteKeyInjection", keyType, keyName, option);
        public RETURN_CODE device_StartRKI(int type, string ident, bool option) => Do(ident, "device_StartRKI", type, option);
        public RETURN_CODE device_Symmetric_RKI(bool isProduction, string ident, bool option, string keyName) => Do(ident, "device_Symmetric_RKI", isProduction, option, keyName);
        public RETURN_CODE device_buzzerOnOff(string ident) => Do(ident, "device_buzzerOnOff");
        public RETURN_CODE device_calibrateParameters(byte delta, string ident) => Do(ident, "device_calibrateParameters", delta);
        public RETURN_CODE device_cancelTransaction(string ident) => Cancel(ident, "device_cancelTransaction");
        public RETURN_CODE device_capturePINFromLast12(byte minLength, byte maxLength, byte timeout, string pan, string ident) => Start(ident, "device_capturePINFromLast12", null, minLength, maxLength, timeout, pan);
        public RETURN_CODE device_cardNotification(bool enable, byte value, bool autoCapture, string ident) => Do(ident, "device_cardNotification", enable, value, autoCapture);
        public RETURN_CODE device_certificateType(ref int type, string ident) { var rc = Cmd(ident, K("device_certificateType"), 1, out var v); type = v == null ? type : To<int>(v[0]); return rc; }
        public RETURN_CODE device_clearWhiteList(string ident) => Del(ident, K("config_WhiteList"), false);
        public RETURN_CODE device_controlBeep(int value, int frequency, int duration, string ident) => Do(ident, "device_controlBeep", value, frequency, duration);
        public RETURN_CODE device_controlIndicator(int indicator, bool on, string ident) => Do(ident, "device_controlIndicator", indicator, on);
        public RETURN_CODE device_controlLED(int index, int control, int onTime, int offTime, string ident) => Do(ident, "device_controlLED", index, control, onTime, offTime);
        public RETURN_CODE device_controlLED_ICC(int action, int interval, string ident) => Do(ident, "device_controlLED_ICC", action, interval);
        public RETURN_CODE device_controlUserInterface(byte[] control, string ident) => Do(ident, "device_controlUserInterface", control);
        public RETURN_CODE device_createDirectory(string directory, string ident) => Do(ident, "device_createDirectory", directory);
        public RETURN_CODE device_deleteDirectory(string directory, string ident) => Del(ident, K("device_Directory", directory), false);
        public RETURN_CODE device_disBlueLED(string ident) => Do(ident, "device_disBlueLED");
        public RETURN_CODE device_enaBlueLED(byte[] sequence, string ident) => Do(ident, "device_enaBlueLED", sequence);
        public RETURN_CODE device_enableAdminKey(bool enable, string ident) => Do(ident, "device_enableAdminKey", enable);
        public RETURN_CODE device_enableL100PassThrough(bool enable, string ident) => Do(ident, "device_enableL100PassThrough", enable);
        public RETURN_CODE device_enableL80PassThrough(bool enable, string ident) => Do(ident, "device_enableL80PassThrough", enable);
        public RETURN_CODE device_enablePassThrough(bool enable, string ident) => Do(ident, "device_enablePassThrough", enable);
        public RETURN_CODE device_enableSecureHeadForMSII(string ident) => Do(ident, "device_enableSecureHeadForMSII");
        public RETURN_CODE device_enterStandbyMode(string ident) => Do(ident, "device_enterStandbyMode");
        public RETURN_CODE device_enterStopMode(string ident) => Do(ident, "device_enterStopMode");
        public RETURN_CODE device_extendedErrorCondition(bool enable, string ident) => Do(ident, "device_extendedErrorCondition", enable);
        public RETURN_CODE device_get1050BootloaderVersion(ref string version, string ident) { var rc = Get(ident, K("device_1050BootloaderVersion"), 1, out var v); version = v == null ? version : To<string>(v[0]); return rc; }
        public RETURN_CODE device_get1050FuseStatus(ref byte[] status, string ident) { var rc = Get(ident, K("device_1050FuseStatus"), 1, out var v); status = v == null ? status : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getBLEName(ref string name, string ident) { var rc = Get(ident, K("device_BLEName"), 1, out var v); name = v == null ? name : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getBatteryVoltage(ref string voltage, string ident) { var rc = Get(ident, K("device_BatteryVoltage"), 1, out var v); voltage = v == null ? voltage : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getBootloaderVersion(ref string version, string ident) { var rc = Get(ident, K("device_BootloaderVersion"), 1, out var v); version = v == null ? version : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getCashTranRiskPara(ref byte[] parameters, string ident) { var rc = Get(ident, K("device_CashTranRiskPara"), 1, out var v); parameters = v == null ? parameters : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getConfigurationFromMemory(ref string json, string ident) { var rc = Get(ident, K("device_ConfigurationFromMemory"), 1, out var v); json = v == null ? json : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getDRS(ref byte[] drs, string ident) { var rc = Get(ident, K("device_DRS"), 1, out var v); drs = v == null ? drs : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getDateTime(ref byte[] dateTime, string ident) { var rc = Get(ident, K("device_DateTime"), 1, out var v); dateTime = v == null ? dateTime : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getDateTimeString(ref string dateTime, string ident) { var rc = Get(ident, K("device_DateTimeString"), 1, out var v); dateTime = v == null ? dateTime : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getDeviceTime(ref DateTime dateTime, string ident) { var rc = Get(ident, K("device_DeviceTime"), 1, out var v); dateTime = v == null ? dateTime : To<DateTime>(v[0]); return rc; }
        public RETURN_CODE device_getDeviceTreeVersion(ref string version, bool isDeviceTree, string ident) { var rc = Get(ident, K("device_DeviceTreeVersion", isDeviceTree), 1, out var v); version = v == null ? version : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getDriveFreeSpace(ref int free, ref int used, string ident) { var rc = Get(ident, K("device_DriveFreeSpace"), 2, out var v); free = v == null ? free : To<int>(v[0]); used = v == null ? used : To<int>(v[1]); return rc; }
        public RETURN_CODE device_getDrlReaderRiskPara(byte index, ref byte[] parameters, string ident) { var rc = Get(ident, K("device_DrlReaderRiskPara", index), 1, out var v); parameters = v == null ? parameters : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getFirmwareVersion(ref string version, string ident) { var rc = Get(ident, K("device_FirmwareVersion"), 1, out var v); version = v == null ? version : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getHardwareInfor(ref string info, string ident) { var rc = Get(ident, K("device_HardwareInfor"), 1, out var v); info = v == null ? info : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getKeyFormatForICCDUKPT(ref byte format, string ident) { var rc = Get(ident, K("device_KeyFormatForICCDUKPT"), 1, out var v); format = v == null ? format : To<byte>(v[0]); return rc; }
        public RETURN_CODE device_getKeyStatus(ref byte[] status, string ident) { var rc = Get(ident, K("device_KeyStatus"), 1, out var v); status = v == null ? status : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getKeyTypeForICCDUKPT(ref byte keyType, string ident) { var rc = Get(ident, K("device_KeyTypeForICCDUKPT"), 1, out var v); keyType = v == null ? keyType : To<byte>(v[0]); return rc; }
        public RETURN_CODE device_getLightSensorVal(ref ushort value, string ident) { var rc = Get(ident, K("device_LightSensorVal"), 1, out var v); value = v == null ? value : To<ushort>(v[0]); return rc; }
        public RETURN_CODE device_getMerchantRecord(int index, ref byte[] record, string ident) { var rc = Get(ident, K("device_MerchantRecord", index), 1, out var v); record = v == null ? record : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getModuleVer(ref string version, string ident) { var rc = Get(ident, K("device_ModuleVer"), 1, out var v); version = v == null ? version : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getMsrSecurePar(bool option1, bool option2, bool option3, bool option4, ref byte[] parameters, string ident) { var rc = Get(ident, K("device_MsrSecurePar", option1, option2, option3, option4), 1, out var v); parameters = v == null ? parameters : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getOutputType(bool isSwipe, ref int type, string ident) { var rc = Get(ident, K("device_OutputType", isSwipe), 1, out var v); type = v == null ? type : To<int>(v[0]); return rc; }
        public RETURN_CODE device_getPIPMode(ref int mode, string ident) { var rc = Get(ident, K("device_PIPMode"), 1, out var v); mode = v == null ? mode : To<int>(v[0]); return rc; }
        public RETURN_CODE device_getPollMode(ref byte mode, string ident) { var rc = Get(ident, K("device_PollMode"), 1, out var v); mode = v == null ? mode : To<byte>(v[0]); return rc; }
        public RETURN_CODE device_getProcessorType(ref byte[] type, string ident) { var rc = Get(ident, K("device_ProcessorType"), 1, out var v); type = v == null ? type : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getProductType(ref byte[] type, string ident) { var rc = Get(ident, K("device_ProductType"), 1, out var v); type = v == null ? type : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getQuickChipMode(ref bool enabled, string ident) { var rc = Get(ident, K("device_QuickChipMode"), 1, out var v); enabled = v == null ? enabled : To<bool>(v[0]); return rc; }
        public RETURN_CODE device_getRKIStatus(bool isProduction, bool multiKey, ref string message, ref Dictionary<string, RKI_KEY_TYPE> keys, string ident) { var rc = Get(ident, K("device_RKIStatus", isProduction, multiKey), 2, out var v); message = v == null ? message : To<string>(v[0]); keys = v == null ? keys : To<Dictionary<string, RKI_KEY_TYPE>>(v[1]); return rc; }
        public RETURN_CODE device_getRT1050FirmwareVersion(ref string version, string ident) { var rc = Get(ident, K("device_RT1050FirmwareVersion"), 1, out var v); version = v == null ? version : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getRemoteKeyInjectionTO(ref int timeout, string ident) { var rc = Get(ident, K("device_RemoteKeyInjectionTO"), 1, out var v); timeout = v == null ? timeout : To<int>(v[0]); return rc; }
        public RETURN_CODE device_getSelfCheckTime(ref byte hour, ref byte minute, string ident) { var rc = Get(ident, K("device_SelfCheckTime"), 2, out var v); hour = v == null ? hour : To<byte>(v[0]); minute = v == null ? minute : To<byte>(v[1]); return rc; }
        public RETURN_CODE device_getSpectrumProKSN(int type, ref byte[] ksn, string ident) { var rc = Get(ident, K("device_SpectrumProKSN", type), 1, out var v); ksn = v == null ? ksn : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getTransArmorID(out string id, string ident) { var rc = Get(ident, K("device_TransArmorID"), 1, out var v); id = To<string>(At(v, 0)); return rc; }
        public RETURN_CODE device_getUIDofMCU(ref string uid, string ident) { var rc = Get(ident, K("device_UIDofMCU"), 1, out var v); uid = v == null ? uid : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getUsbBootLoader(ref string info, string ident) { var rc = Get(ident, K("device_UsbBootLoader"), 1, out var v); info = v == null ? info : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getVersions(ref SpectrumInfoExt info, string ident) { var rc = Get(ident, K("device_Versions"), 1, out var v); info = v == null ? info : To<SpectrumInfoExt>(v[0]); return rc; }
        public RETURN_CODE device_listenForNotifications(bool enable, string ident) => Do(ident, "device_listenForNotifications", enable);
        public RETURN_CODE device_logEnable(bool enable, string ident) => Do(ident, "device_logEnable", enable);
        public RETURN_CODE device_lowPowerMode(bool stop, bool wake, string ident) => Do(ident, "device_lowPowerMode", stop, wake);
        public RETURN_CODE device_offYellowLED(string ident) => Do(ident, "device_offYellowLED");
        public RETURN_CODE device_onYellowLED(string ident) => Do(ident, "device_onYellowLED");
        public RETURN_CODE device_pingDevice(string ident) => Do(ident, "device_pingDevice");
        public RETURN_CODE device_pollCardReader(ref byte[] data, string ident) { var rc = Get(ident, K("device_CardReader"), 1, out var v); data = v == null ? data : To<byte[]>(v[0]); return rc; }
        /// <summary>
        /// The timeout is ignored here: the stored card type and serial number come back at once,
        /// whereas the real SDK polls the reader for a token until that timeout runs out.
        /// </summary>
        public RETURN_CODE device_pollForToken(byte timeout, ref byte cardType, ref byte[] serialNumber, string ident) { var rc = Get(ident, K("device_ForToken"), 2, out var v); cardType = v == null ? cardType : To<byte>(v[0]); serialNumber = v == null ? serialNumber : To<byte[]>(v[1]); return rc; }
        public RETURN_CODE device_rebootDevice(string ident) => Do(ident, "device_rebootDevice");
        public RETURN_CODE device_resetNVM(string ident) => Do(ident, "device_resetNVM");
        public RETURN_CODE device_retrieveTerminalData(ref byte[] tlv, string ident) { var rc = Get(ident, K("device_TerminalData"), 1, out var v); tlv = v == null ? tlv : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_rrcConnect(string ident) => Do(ident, "device_rrcConnect");
        public RETURN_CODE device_rrcDisconnect(string ident) => Do(ident, "device_rrcDisconnect");
        public RETURN_CODE device_rrcInstallApp(string appName, string ident) => Do(ident, "device_rrcInstallApp", appName);
        public RETURN_CODE device_rrcRunApp(string appName, string ident) => Do(ident, "device_rrcRunApp", appName);
        public RETURN_CODE device_rrcUninstallApp(string appName, string ident) => Do(ident, "device_rrcUninstallApp", appName);
        public RETURN_CODE device_selfCheck(string ident) => Do(ident, "device_selfCheck");
        public RETURN_CODE device_sendBeep(int value, string ident) => Do(ident, "device_sendBeep", value);
        public RETURN_CODE device_sendMacDataCommand(byte taskId, byte[] subFunction, byte[] data, bool macData, ref byte[] response, string ident) { var rc = Cmd(ident, K("device_sendMacDataCommand", taskId, subFunction, data, macData), 1, out var v); response = v == null ? response : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_sendPAE(string command, ref string result, int timeout, string ident) { var rc = Cmd(ident, K("device_sendPAE", command, timeout), 1, out var v); result = v == null ? result : To<string>(v[0]); return rc; }
        public RETURN_CODE device_setBurstMode(int mode, string ident) => Put(ident, "device_BurstMode", mode);
        public RETURN_CODE device_setBuzzerLED(byte beep, byte led, bool turnOn, string ident) => Put(ident, "device_BuzzerLED", beep, led, turnOn);
        public RETURN_CODE device_setDateTime(string ident) => Put(ident, "device_DateTime", Common.getByteArray(DateTime.Now.ToString("yyMMddHHmmss")));
        public RETURN_CODE device_setKeyFormatForICCDUKPT(int format, string ident) => Put(ident, "device_KeyFormatForICCDUKPT", format);
        public RETURN_CODE device_setLanguage(int language, string ident) => Put(ident, "device_Language", language);
        public RETURN_CODE device_setMerchantRecord(int index, bool enabled, string merchantId, object value, string ident) => Put(ident, K("device_MerchantRecord", index), new[] { (byte)(enabled ? 1 : 0) }.Concat(System.Text.Encoding.ASCII.GetBytes(merchantId + value)).ToArray());
        public RETURN_CODE device_setOutputType(bool isSwipe, int type, string ident) => Put(ident, K("device_OutputType", isSwipe), type);
        public RETURN_CODE device_setPIPMode(int mode, ref string ident) => Put(ident, "device_PIPMode", mode);
        public RETURN_CODE device_setPollMode(byte mode, string ident) => Put(ident, "device_PollMode", mode);
        public RETURN_CODE device_setQuickChipHIDMode(byte mode, string ident) => Put(ident, "device_QuickChipHIDMode", mode);
        public RETURN_CODE device_setQuickChipMode(bool enable, string ident) => Put(ident, "device_QuickChipMode", enable);
        public RETURN_CODE device_setSelfCheckTime(byte hour, byte minute, string ident) => Put(ident, "device_SelfCheckTime", hour, minute);
        public RETURN_CODE device_setSleepModeTime(int time, string ident) => Put(ident, "device_SleepModeTime", time);
        public RETURN_CODE device_setTerminalData(byte[] tlv, string ident) => Put(ident, "device_TerminalData", tlv);
        public RETURN_CODE device_setTransArmorEncryption(byte[] certificate, string ident) => Put(ident, "device_TransArmorEncryption", certificate);
        public RETURN_CODE device_setTransArmorID(string id, string ident) => Put(ident, "device_TransArmorID", id);
        public RETURN_CODE device_setUID(string uid, int value1, ref SpectrumInfo info, int value2, string ident) { var rc = Cmd(ident, K("device_setUID", uid, value1, value2), 1, out var v); info = v == null ? info : To<SpectrumInfo>(v[0]); return rc; }
        public RETURN_CODE device_startRKI(bool isTest, string ident, bool option, object value) => Do(ident, "device_startRKI", isTest, option, value);
        public RETURN_CODE device_startTransaction(double amount, double otherAmount, int exponent, int type, int timeout, byte[] tags, object value1, bool option, int value2, string ident) => Start(ident, "device_startTransaction", "card", Amounts(amount, otherAmount), new object[] { amount, otherAmount, exponent, type, timeout, tags, value1, option, value2 });
        public RETURN_CODE device_terminalInfo(ref byte[] info, string ident) { var rc = Cmd(ident, K("device_terminalInfo"), 1, out var v); info = v == null ? info : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_verifyBackdoorKey(string ident) => Do(ident, "device_verifyBackdoorKey");
        public RETURN_CODE emv_addTerminalData(byte[] tlv, string ident) => On(ident, r => Set(r, "emv_TerminalData", Sim.From(AddTags(To<byte[]>(r.memory["emv_TerminalData"]), tlv))));
        public RETURN_CODE emv_authenticateTransaction(byte[] tlv, string ident) => Start(ident, "emv_authenticateTransaction", null, tlv);
        public RETURN_CODE emv_callbackResponseLCD(EMV_LCD_DISPLAY_MODE mode, int selection, string ident) => Start(ident, "emv_callbackResponseLCD", null, mode, selection);
        public RETURN_CODE emv_callbackResponseMSR(byte[] msrData, string ident) => Start(ident, "emv_callbackResponseMSR", null, msrData);
        public RETURN_CODE emv_callbackResponsePIN(EMV_PIN_MODE mode, object value, byte[] pin) => Start("", "emv_callbackResponsePIN", null, mode, value, pin);
        public RETURN_CODE emv_callbackResponsePIN(EMV_PIN_MODE mode, object value, byte[] pin, string ident) => Start(ident, "emv_callbackResponsePIN", null, mode, value, pin);
        public RETURN_CODE emv_callbackResponsePIN_ETC(EMV_PIN_MODE mode, object value1, object value2, string ident) => Start(ident, "emv_callbackResponsePIN_ETC", null, mode, value1, value2);
        public RETURN_CODE emv_cancelTransaction(string ident) => Cancel(ident, "emv_cancelTransaction");
        public RETURN_CODE emv_clearTransactionLog(string ident) => On(ident, r => { r.memory.Remove("emv_TransactionLogStatus"); r.memory.Remove("emv_TransactionLogRecord"); return OK; });
        public RETURN_CODE emv_completeTransaction(bool noHost, byte[] responseCode, object value1, object value2, byte[] tlv, string ident) => Approving(responseCode) ? Start(ident, "emv_completeTransaction", null, noHost, responseCode, value1, value2, tlv) : Start(ident, "emv_completeTransaction", "card", Declined, new object[] { noHost, responseCode, value1, value2, tlv });
        public RETURN_CODE emv_getEMVConfigurationCheckValue(ref string checkValue, string ident) { var rc = Get(ident, K("emv_EMVConfigurationCheckValue"), 1, out var v); checkValue = v == null ? checkValue : To<string>(v[0]); return rc; }
        public RETURN_CODE emv_getEMVKernelCheckValue(ref string checkValue, string ident) { var rc = Get(ident, K("emv_EMVKernelCheckValue"), 1, out var v); checkValue = v == null ? checkValue : To<string>(v[0]); return rc; }
        public RETURN_CODE emv_getEMVKernelVersion(ref string version, string ident) { var rc = Get(ident, K("emv_EMVKernelVersion"), 1, out var v); version = v == null ? version : To<string>(v[0]); return rc; }
        public RETURN_CODE emv_getExemptionLogStatus(ref byte[] status, string ident) { var rc = Get(ident, K("emv_ExemptionLogStatus"), 1, out var v); status = v == null ? status : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_getTerminalMajorConfiguration(ref int config, string ident) { var rc = Get(ident, K("emv_TerminalMajorConfiguration"), 1, out var v); config = v == null ? config : To<int>(v[0]); return rc; }
        public RETURN_CODE emv_getTransactionLogRecord(ref byte[] record, ref int remaining, string ident) { var rc = Get(ident, K("emv_TransactionLogRecord"), 2, out var v); record = v == null ? record : To<byte[]>(v[0]); remaining = v == null ? remaining : To<int>(v[1]); return rc; }
        public RETURN_CODE emv_getTransactionLogStatus(ref byte[] status, string ident) { var rc = Get(ident, K("emv_TransactionLogStatus"), 1, out var v); status = v == null ? status : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_removeAllApplicationData(string ident) => Del(ident, "emv_ApplicationData", true);
        public RETURN_CODE emv_removeAllCAPK(string ident) => Del(ident, "emv_CAPK", true);
        public RETURN_CODE emv_removeAllCRL(string ident) => Del(ident, "emv_CRL", true);
        public RETURN_CODE emv_removeApplicationData(byte[] aid, string ident) => Del(ident, K("emv_ApplicationData", aid), false);
        public RETURN_CODE emv_removeCAPK(byte[] capkId, string ident) => Del(ident, K("emv_CAPK", capkId), false);
        public RETURN_CODE emv_removeException(byte[] exception, string ident) => Del(ident, K("emv_Exception", exception), false);
        public RETURN_CODE emv_removeTerminalData(string ident) => Del(ident, K("emv_TerminalData"), false);
        public RETURN_CODE emv_removeTransactionAmountLog(string ident) => Del(ident, K("emv_TransactionAmountLog"), false);
        public RETURN_CODE emv_retrieveApplicationData(byte[] aid, ref byte[] tlv, string ident) { var rc = Get(ident, K("emv_ApplicationData", aid), 1, out var v); tlv = v == null ? tlv : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_retrieveCAPK(byte[] capkId, ref byte[] capk, string ident) { var rc = Get(ident, K("emv_CAPK", capkId), 1, out var v); capk = v == null ? capk : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_retrieveTerminalData(ref byte[] tlv, string ident) { var rc = Get(ident, K("emv_TerminalData"), 1, out var v); tlv = v == null ? tlv : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_setTerminalData(byte[] tlv, string ident) => Put(ident, "emv_TerminalData", tlv);
        public RETURN_CODE emv_setTerminalDataVP8800(byte[] tlv, int configNumber, string ident) => Put(ident, "emv_TerminalDataVP8800", tlv, configNumber);
        public RETURN_CODE emv_setTerminalMajorConfiguration(int config, string ident) => Put(ident, "emv_TerminalMajorConfiguration", config);
        public RETURN_CODE emv_startTransaction(double amount, int otherAmount, int exponent, int type, int timeout, byte[] tags, bool forceOnline, bool option, string ident) => Start(ident, "emv_startTransaction", "card", Amounts(amount, otherAmount), new object[] { amount, otherAmount, exponent, type, timeout, tags, forceOnline, option });
        public RETURN_CODE icc_disable(string ident) => Do(ident, "icc_disable");
        public RETURN_CODE icc_enable(bool withNotification, string ident) => Do(ident, "icc_enable", withNotification);
        public RETURN_CODE icc_exchangeAPDU(string apdu, ref byte[] response, string ident) { var rc = Cmd(ident, K("icc_exchangeAPDU", apdu), 1, out var v); response = v == null ? response : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE icc_exchangeEncryptedAPDU(string apdu, ref byte[] response, string ident) { var rc = Cmd(ident, K("icc_exchangeEncryptedAPDU", apdu), 1, out var v); response = v == null ? response : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE icc_getAPDU_KSN(ref byte[] ksn, string ident) { var rc = Get(ident, K("icc_APDU_KSN"), 1, out var v); ksn = v == null ? ksn : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE icc_getClearPANID(ref byte preLength, ref byte postLength, string ident) { var rc = Get(ident, K("icc_ClearPANID"), 2, out var v); preLength = v == null ? preLength : To<byte>(v[0]); postLength = v == null ? postLength : To<byte>(v[1]); return rc; }
        public RETURN_CODE icc_getFunctionStatus(ref bool enabled, ref bool notification, string ident) { var rc = Get(ident, K("icc_FunctionStatus"), 2, out var v); enabled = v == null ? enabled : To<bool>(v[0]); notification = v == null ? notification : To<bool>(v[1]); return rc; }
        public RETURN_CODE icc_getICCReaderStatus(ref byte status, string ident) { var rc = Get(ident, K("icc_ICCReaderStatus"), 1, out var v); status = v == null ? status : To<byte>(v[0]); return rc; }
        public RETURN_CODE icc_getICCStatus(ref byte[] powerStatus, ref byte[] atr, string ident) { var rc = Get(ident, K("icc_ICCStatus"), 2, out var v); powerStatus = v == null ? powerStatus : To<byte[]>(v[0]); atr = v == null ? atr : To<byte[]>(v[1]); return rc; }
        public RETURN_CODE icc_getKeyFormatForICCDUKPT(ref byte format, string ident) { var rc = Get(ident, K("icc_KeyFormatForICCDUKPT"), 1, out var v); format = v == null ? format : To<byte>(v[0]); return rc; }
        public RETURN_CODE icc_getKeyTypeForICCDUKPT(ref byte keyType, string ident) { var rc = Get(ident, K("icc_KeyTypeForICCDUKPT"), 1, out var v); keyType = v == null ? keyType : To<byte>(v[0]); return rc; }
        public RETURN_CODE icc_powerOffICC(string ident) => Do(ident, "icc_powerOffICC");
        public RETURN_CODE icc_powerOnICC(ref byte[] atr, byte voltage, string ident) { var rc = Cmd(ident, K("icc_powerOnICC", voltage), 1, out var v); atr = v == null ? atr : To<byte[]>(v[0]); return rc == OK && v == null ? RETURN_CODE.RETURN_CODE_NO_DATA : rc; }
        public RETURN_CODE icc_setClearPANID(byte preLength, byte postLength, string ident) => Put(ident, "icc_ClearPANID", preLength, postLength);
        public RETURN_CODE icc_setKeyTypeForICCDUKPT(byte keyType, string ident) => Put(ident, "icc_KeyTypeForICCDUKPT", keyType);
        public RETURN_CODE icc_setReadingCharacteristics(int characteristics, string ident) => Put(ident, "icc_ReadingCharacteristics", characteristics);
        public RETURN_CODE isCombinedInterface(out bool combined, string ident) { var rc = Cmd(ident, K("isCombinedInterface"), 1, out var v); combined = To<bool>(At(v, 0)); return rc; }
        public RETURN_CODE lcd_captureSignature(int timeout, byte format, string ident) => Start(ident, "lcd_captureSignature", null, timeout, format);
        public RETURN_CODE lcd_clearInputEvents(string ident) => Del(ident, K("lcd_InputEvents"), false);
        public RETURN_CODE lcd_customDisplayMode(bool enable, string ident) => Do(ident, "lcd_customDisplayMode", enable);
        public RETURN_CODE lcd_displayButton(ushort x, ushort y, ushort width, ushort height, int value1, ushort font, ushort alignment, string label, ref byte[] id, object value2, object value3, string ident) => Display(ident, new JObject { ["type"] = "Button", ["alignment"] = alignment, ["x"] = x, ["y"] = y, ["width"] = width, ["height"] = height, ["font"] = font, ["label"] = label }, ref id);
        public RETURN_CODE lcd_displayText(ushort x, ushort y, int width, int height, int value, ushort font, ushort alignment, string label, ref byte[] id, string ident) => Display(ident, new JObject { ["type"] = "Text", ["alignment"] = alignment, ["x"] = x, ["y"] = y, ["width"] = width, ["height"] = height, ["font"] = font, ["label"] = label }, ref id);
        public RETURN_CODE lcd_getActiveScreen(out string screenName, string ident) { var rc = Get(ident, K("lcd_ActiveScreen"), 1, out var v); screenName = To<string>(At(v, 0)); return rc; }
        public RETURN_CODE lcd_getBacklightStatus(ref bool enabled, string ident) { var rc = Get(ident, K("lcd_BacklightStatus"), 1, out var v); enabled = v == null ? enabled : To<bool>(v[0]); return rc; }
        public RETURN_CODE lcd_getButtonEvent(ref ushort screenId, ref ushort buttonId, ref string screenName, ref string buttonName, ref bool longPress, string ident) { var rc = Get(ident, K("lcd_ButtonEvent"), 5, out var v); screenId = v == null ? screenId : To<ushort>(v[0]); buttonId = v == null ? buttonId : To<ushort>(v[1]); screenName = v == null ? screenName : To<string>(v[2]); buttonName = v == null ? buttonName : To<string>(v[3]); longPress = v == null ? longPress : To<bool>(v[4]); return rc; }
        public RETURN_CODE lcd_getInputEvent(byte timeout, string ident) => Start(ident, "lcd_getInputEvent", null, timeout);
        public RETURN_CODE lcd_linkUIWithTransactionMessageId(byte messageId, string screenName, string ident) => Do(ident, "lcd_linkUIWithTransactionMessageId", messageId, screenName);
        public RETURN_CODE lcd_playAudio(string fileName, int value, string ident) => Do(ident, "lcd_playAudio", fileName, value);
        public RETURN_CODE lcd_resetInitialState(string ident) => Do(ident, "lcd_resetInitialState");
        public RETURN_CODE lcd_setBackgroundImage(string imageName, bool option, string ident) => Put(ident, "lcd_BackgroundImage", imageName, option);
        public RETURN_CODE lcd_setBacklight(bool enable, byte percentage, string ident) => Put(ident, "lcd_Backlight", enable, percentage);
        public RETURN_CODE lcd_setDisplayImage(string imageName, int x, int y, int value, bool option1, bool option2, string ident) => Put(ident, "lcd_DisplayImage", imageName, x, y, value, option1, option2);
        public RETURN_CODE lcd_setForeBackColor(byte[] foreColor, byte[] backColor, string ident) => Put(ident, "lcd_ForeBackColor", foreColor, backColor);
        public RETURN_CODE lcd_startCameraCapture(int timeout, string ident) => Start(ident, "lcd_startCameraCapture", null, timeout);
        public RETURN_CODE lcd_startScanQR(int timeout, string ident) => Start(ident, "lcd_startScanQR", null, timeout);
        public RETURN_CODE lcd_startScreenSaver(string fileName, string ident) => Do(ident, "lcd_startScreenSaver", fileName);
        public RETURN_CODE lcd_startSlideShow(string folder, int x, int y, int value1, bool option1, bool option2, bool option3, int delay, int value2, bool option4, string ident) => Do(ident, "lcd_startSlideShow", folder, x, y, value1, option1, option2, option3, delay, value2, option4);
        public RETURN_CODE lcd_stopAudio(string ident) => Do(ident, "lcd_stopAudio");
        public RETURN_CODE lcd_stopCameraCapture(string ident) => Cancel(ident, "lcd_stopCameraCapture");
        public RETURN_CODE lcd_stopScanQR(string ident) => Cancel(ident, "lcd_stopScanQR");
        public RETURN_CODE msr_RetrieveWhiteList(ref byte[] whiteList, string ident) { var rc = Get(ident, K("msr_WhiteList"), 1, out var v); whiteList = v == null ? whiteList : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE msr_cancelMSRSwipe(string ident) => Cancel(ident, "msr_cancelMSRSwipe");
        public RETURN_CODE msr_cancelTransaction(string ident) => Cancel(ident, "msr_cancelTransaction");
        public RETURN_CODE msr_captureMode(bool bufferMode, bool notification, string ident) => Status(ident, "msr_captureMode", 1, bufferMode, notification);
        public RETURN_CODE msr_clearMSRData(string ident) => Del(ident, K("msr_MSRData"), false);
        public RETURN_CODE msr_disable(string ident) => Status(ident, "msr_disable", 0, false);
        public RETURN_CODE msr_enable(string ident) => Status(ident, "msr_enable", 0, true);
        public RETURN_CODE msr_flushTrackData(string ident) => Do(ident, "msr_flushTrackData");
        public RETURN_CODE msr_getClearPANID(ref byte clearDigits, string ident) { var rc = Get(ident, K("msr_ClearPANID"), 1, out var v); clearDigits = v == null ? clearDigits : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getConfiguration(out byte[] configuration, string ident) { var rc = Get(ident, K("msr_Configuration"), 1, out var v); configuration = To<byte[]>(At(v, 0)); return rc; }
        public RETURN_CODE msr_getExpirationMask(ref byte mask, string ident) { var rc = Get(ident, K("msr_ExpirationMask"), 1, out var v); mask = v == null ? mask : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getFunctionStatus(ref bool enabled, ref bool bufferMode, ref bool notification, string ident) { var rc = Get(ident, K("msr_FunctionStatus"), 3, out var v); enabled = v == null ? enabled : To<bool>(v[0]); bufferMode = v == null ? bufferMode : To<bool>(v[1]); notification = v == null ? notification : To<bool>(v[2]); return rc; }
        public RETURN_CODE msr_getMSRTrack(ref int track, string ident) { var rc = Get(ident, K("msr_MSRTrack"), 1, out var v); track = v == null ? track : To<int>(v[0]); return rc; }
        public RETURN_CODE msr_getSwipeEncryption(ref byte encryption, string ident) { var rc = Get(ident, K("msr_SwipeEncryption"), 1, out var v); encryption = v == null ? encryption : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getSwipeForcedEncryptionOption(ref byte option, string ident) { var rc = Get(ident, K("msr_SwipeForcedEncryptionOption"), 1, out var v); option = v == null ? option : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getSwipeMaskOption(ref byte option, string ident) { var rc = Get(ident, K("msr_SwipeMaskOption"), 1, out var v); option = v == null ? option : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_resetTerminalData(string ident) => Do(ident, "msr_resetTerminalData");
        public RETURN_CODE msr_setClearPANID(byte clearDigits, string ident) => Put(ident, "msr_ClearPANID", clearDigits);
        public RETURN_CODE msr_setConfiguration(byte[] configuration, string ident) => Put(ident, "msr_Configuration", configuration);
        public RETURN_CODE msr_setExpirationMask(bool mask, string ident) => Put(ident, "msr_ExpirationMask", (byte)(mask ? 0x30 : 0x31));
        public RETURN_CODE msr_setMSRTrack(int track, string ident) => Put(ident, "msr_MSRTrack", track);
        public RETURN_CODE msr_setSwipeEncryption(int encryption, string ident) => Put(ident, "msr_SwipeEncryption", (byte)(0x30 + encryption));
        public RETURN_CODE msr_setSwipeForcedEncryptionOption(bool track1, bool track2, bool track3, bool track3Card0, string ident) => Put(ident, "msr_SwipeForcedEncryptionOption", Bits(track1, track2, track3, track3Card0));
        public RETURN_CODE msr_setSwipeMaskOption(bool track1, bool track2, bool track3, string ident) => Put(ident, "msr_SwipeMaskOption", Bits(track1, track2, track3));
        public RETURN_CODE msr_setTerminalData(byte[] tlv, string ident) => Put(ident, "msr_TerminalData", tlv);
        /// <summary>
        /// The MAC argument is dropped here and in the BDK variant on the next line, and the
        /// whitelist bytes are stored as given; the real SDK sends the MAC to the reader together
        /// with the whitelist.
        /// </summary>
        public RETURN_CODE msr_setWhiteList(byte[] whiteList, byte[] mac, string ident) => Put(ident, "msr_WhiteList", whiteList);
        public RETURN_CODE msr_setWhiteListFromBDK(byte[] whiteList, byte[] mac, string ident) => Put(ident, "msr_WhiteList", whiteList);
        public RETURN_CODE msr_startKeyedTransaction(int timeout, bool zip, bool cvc, bool address, bool mod10, string ident) => Start(ident, "msr_startKeyedTransaction", "card", timeout, zip, cvc, address, mod10);
        public RETURN_CODE msr_startMSRSwipe_ext(int timeout, string ident) => Start(ident, "msr_startMSRSwipe_ext", "card", Buffered, new object[] { timeout });
        public RETURN_CODE msr_startSwipeTransaction(int timeout, byte[] data, string ident) => Start(ident, "msr_startSwipeTransaction", "card", Buffered, new object[] { timeout, data });
        public RETURN_CODE msr_switchUSBInterfaceMode(bool keyboard, ref string ident) => Do(ident, "msr_switchUSBInterfaceMode", keyboard);
        public RETURN_CODE pin_cancelPINEntry(string ident) => Cancel(ident, "pin_cancelPINEntry");
        public RETURN_CODE pin_capturePinExt(int timeout, byte keypadOptions, string pan, int minLength, int maxLength, string message1, string message2, string verifyMessage1, string verifyMessage2, string ident) => Start(ident, "pin_capturePinExt", null, timeout, keypadOptions, pan, minLength, maxLength, message1, message2, verifyMessage1, verifyMessage2);
        public RETURN_CODE pin_capturePin_ext(int value1, int value2, string pan, int minLength, int maxLength, object value3, string ident) => Start(ident, "pin_capturePin_ext", null, value1, value2, pan, minLength, maxLength, value3);
        public RETURN_CODE pin_enableKeypad(string ident) => Do(ident, "pin_enableKeypad");
        public RETURN_CODE pin_getEncryptedOnlinePIN(int blockType, int value, string ident) => Start(ident, "pin_getEncryptedOnlinePIN", null, blockType, value);
        public RETURN_CODE pin_getEncryptedPIN(int value, string pan, string prompt, int timeout, bool aes, string ident) => Start(ident, "pin_getEncryptedPIN", null, value, pan, prompt, timeout, aes);
        public RETURN_CODE pin_getFunctionKey(int timeout, string ident) => Start(ident, "pin_getFunctionKey", null, timeout);
        public RETURN_CODE pin_getKeypressCapture(out bool enabled, string ident) { var rc = Get(ident, K("pin_KeypressCapture"), 1, out var v); enabled = To<bool>(At(v, 0)); return rc; }
        public RETURN_CODE pin_getManualPanEntry(bool option1, bool option2, bool option3, string ident) => Start(ident, "pin_getManualPanEntry", null, option1, option2, option3);
        public RETURN_CODE pin_getPAN(bool option, int timeout, string ident) => Start(ident, "pin_getPAN", null, option, timeout);
        public RETURN_CODE pin_getPIN(int value1, int value2, object value3, int value4, int value5, string language, string ident) => Start(ident, "pin_getPIN", null, value1, value2, value3, value4, value5, language);
        public RETURN_CODE pin_getPanEntry_ext(bool option1, bool option2, bool option3, bool option4, bool option5, ushort mcrFlags, bool option6, string ident, object value1, object value2, object value3) => Start(ident, "pin_getPanEntry_ext", null, option1, option2, option3, option4, option5, mcrFlags, option6, value1, value2, value3);
        public RETURN_CODE pin_promptCreditDebit(string currency, string amount, int timeout, string ident) => Start(ident, "pin_promptCreditDebit", null, currency, amount, timeout);
        public RETURN_CODE pin_promptForAmount(int timeout, int minLength, int maxLength, string prompt, byte[] publicKey, string ident) => Start(ident, "pin_promptForAmount", null, timeout, minLength, maxLength, prompt, publicKey);
        public RETURN_CODE pin_promptForAmountInput(string prompt, byte[] publicKey, bool option, int minLength, int maxLength, string ident) => Start(ident, "pin_promptForAmountInput", null, prompt, publicKey, option, minLength, maxLength);
        public RETURN_CODE pin_promptForInput_ext(int value1, short timeout, string ident, object value2, object value3, object value4, object value5, object value6) => Start(ident, "pin_promptForInput_ext", null, value1, timeout, value2, value3, value4, value5, value6);
        public RETURN_CODE pin_promptForKeyInput(string prompt, byte[] key, bool option, int minLength, int maxLength, string ident) => Start(ident, "pin_promptForKeyInput", null, prompt, key, option, minLength, maxLength);
        public RETURN_CODE pin_sendBeep(int frequency, int duration, string ident) => Do(ident, "pin_sendBeep", frequency, duration);
        public RETURN_CODE pin_setKeypressCapture(bool enable, string ident) => Put(ident, "pin_KeypressCapture", enable);

        public class connectionInfo
        {
            public IDT_DEVICE_Types type;
            public bool isL80Passthrough;
            public bool isL100Passthrough;
            public bool isQCKB;
            public bool isKB;
            public int Gen;
            public int isAlternate;
            public int pid;
        }
    }
}
