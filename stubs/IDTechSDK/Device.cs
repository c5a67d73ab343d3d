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
        public RETURN_CODE adf_ApplicationControl(ADF_APP_CONTROL p0, string p1) => Do(p1, "adf_ApplicationControl", p0);
        public RETURN_CODE adf_eraseFlash(ADF_TYPE p0, string p1) => Do(p1, "adf_eraseFlash", p0);
        public RETURN_CODE adf_getADFMode(ref bool p0, string p1) { var rc = Get(p1, K("adf_ADFMode"), 1, out var v); p0 = v == null ? p0 : To<bool>(v[0]); return rc; }
        public RETURN_CODE adf_getModuleBytes(ADF_TYPE p0, ref List<byte[]> p1, string p2) { var rc = Get(p2, K("adf_ModuleBytes", p0), 1, out var v); p1 = v == null ? p1 : To<List<byte[]>>(v[0]); return rc; }
        public RETURN_CODE adf_getModuleInfo(ADF_TYPE p0, ref List<ADF_Info> p1, string p2) { var rc = Get(p2, K("adf_ModuleInfo", p0), 1, out var v); p1 = v == null ? p1 : To<List<ADF_Info>>(v[0]); return rc; }
        public RETURN_CODE adf_setADFMode(bool p0, string p1) => Put(p1, "adf_ADFMode", p0);
        public RETURN_CODE adf_setJTAG(bool p0, string p1) => Put(p1, "adf_JTAG", p0);
        public RETURN_CODE checkSDKStatus(string p0) => Do(p0, "checkSDKStatus");
        public RETURN_CODE config_checkDUKPTKey(byte p0, ref byte[] p1, string p2) { var rc = Get(p2, K("config_DUKPTKey", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getBLEMACAddress(ref byte[] p0, string p1) { var rc = Get(p1, K("config_BLEMACAddress"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getBaudRate(ref int p0, string p1) { var rc = Get(p1, K("config_BaudRate"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE config_getBeeperController(ref bool p0, string p1) { var rc = Get(p1, K("config_BeeperController"), 1, out var v); p0 = v == null ? p0 : To<bool>(v[0]); return rc; }
        public RETURN_CODE config_getDEKVariantType(ref byte p0, string p1) { var rc = Get(p1, K("config_DEKVariantType"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE config_getDUKPTEncryptionType(ref byte p0, string p1) { var rc = Get(p1, K("config_DUKPTEncryptionType"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE config_getDUKPT_DEK_Attribution(byte p0, ref byte p1, ref byte p2, ref byte p3, string p4) { var rc = Get(p4, K("config_DUKPT_DEK_Attribution", p0), 3, out var v); p1 = v == null ? p1 : To<byte>(v[0]); p2 = v == null ? p2 : To<byte>(v[1]); p3 = v == null ? p3 : To<byte>(v[2]); return rc; }
        public RETURN_CODE config_getDUKPT_KSN(ref byte[] p0, string p1) { var rc = Get(p1, K("config_DUKPT_KSN"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getDataKeySlot(ref int p0, string p1) { var rc = Get(p1, K("config_DataKeySlot"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE config_getDate(ref int p0, ref int p1, ref int p2, string p3) { var rc = Get(p3, K("config_Date"), 3, out var v); p0 = v == null ? p0 : To<int>(v[0]); p1 = v == null ? p1 : To<int>(v[1]); p2 = v == null ? p2 : To<int>(v[2]); return rc; }
        public RETURN_CODE config_getEncryptionControl(ref bool p0, ref bool p1, string p2) { var rc = Get(p2, K("config_EncryptionControl"), 2, out var v); p0 = v == null ? p0 : To<bool>(v[0]); p1 = v == null ? p1 : To<bool>(v[1]); return rc; }
        public RETURN_CODE config_getEthernetMACAddress(ref byte[] p0, string p1) { var rc = Get(p1, K("config_EthernetMACAddress"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getKeySlotInfo(int p0, int p1, ref byte[] p2, string p3) { var rc = Get(p3, K("config_KeySlotInfo", p0, p1), 1, out var v); p2 = v == null ? p2 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getKeyslot_PEK_DEK(ref byte p0, ref byte p1, string p2) { var rc = Get(p2, K("config_Keyslot_PEK_DEK"), 2, out var v); p0 = v == null ? p0 : To<byte>(v[0]); p1 = v == null ? p1 : To<byte>(v[1]); return rc; }
        public RETURN_CODE config_getLEDController(ref bool p0, ref bool p1, string p2) { var rc = Get(p2, K("config_LEDController"), 2, out var v); p0 = v == null ? p0 : To<bool>(v[0]); p1 = v == null ? p1 : To<bool>(v[1]); return rc; }
        public RETURN_CODE config_getMasking(ref byte p0, ref byte p1, ref byte p2, ref byte p3, ref bool p4, string p5) { var rc = Get(p5, K("config_Masking"), 5, out var v); p0 = v == null ? p0 : To<byte>(v[0]); p1 = v == null ? p1 : To<byte>(v[1]); p2 = v == null ? p2 : To<byte>(v[2]); p3 = v == null ? p3 : To<byte>(v[3]); p4 = v == null ? p4 : To<bool>(v[4]); return rc; }
        public RETURN_CODE config_getModelNumber(ref string p0, string p1) { var rc = Get(p1, K("config_ModelNumber"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE config_getNetworkConfiguration(ref bool p0, ref string p1, ref string p2, ref string p3, ref string p4, string p5) { var rc = Get(p5, K("config_NetworkConfiguration"), 5, out var v); p0 = v == null ? p0 : To<bool>(v[0]); p1 = v == null ? p1 : To<string>(v[1]); p2 = v == null ? p2 : To<string>(v[2]); p3 = v == null ? p3 : To<string>(v[3]); p4 = v == null ? p4 : To<string>(v[4]); return rc; }
        public RETURN_CODE config_getPINKeySlot(ref int p0, string p1) { var rc = Get(p1, K("config_PINKeySlot"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE config_getSSLServerEthernet(ref string p0, ref int p1, string p2) { var rc = Get(p2, K("config_SSLServerEthernet"), 2, out var v); p0 = v == null ? p0 : To<string>(v[0]); p1 = v == null ? p1 : To<int>(v[1]); return rc; }
        public RETURN_CODE config_getSalt_KCV(ref byte[] p0, string p1) { var rc = Get(p1, K("config_Salt_KCV"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getSerialNumber(ref string p0, string p1) { var rc = Get(p1, K("config_SerialNumber"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE config_getStatusKeySlots(ref byte[] p0, string p1) { var rc = Get(p1, K("config_StatusKeySlots"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getSwipeandDone(ref byte p0, ref byte p1, ref byte p2, string p3) { var rc = Get(p3, K("config_SwipeandDone"), 3, out var v); p0 = v == null ? p0 : To<byte>(v[0]); p1 = v == null ? p1 : To<byte>(v[1]); p2 = v == null ? p2 : To<byte>(v[2]); return rc; }
        public RETURN_CODE config_getTime(ref int p0, ref int p1, string p2) { var rc = Get(p2, K("config_Time"), 2, out var v); p0 = v == null ? p0 : To<int>(v[0]); p1 = v == null ? p1 : To<int>(v[1]); return rc; }
        public RETURN_CODE config_getTrackFormat(out byte p0, string p1) { var rc = Get(p1, K("config_TrackFormat"), 1, out var v); p0 = To<byte>(At(v, 0)); return rc; }
        public RETURN_CODE config_getWhiteList(out Dictionary<string, string> p0, string p1) { var rc = Get(p1, K("config_WhiteList"), 1, out var v); p0 = Common.processTLVUnencrypted(To<byte[]>(At(v, 0)), false); return rc; }
        public RETURN_CODE config_getWiFiMACAddress(ref byte[] p0, string p1) { var rc = Get(p1, K("config_WiFiMACAddress"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE config_getWifiConfig(ref int p0, ref string p1, ref string p2, ref string p3, ref string p4, ref string p5, ref string p6, ref string p7, string p8) { var rc = Get(p8, K("config_WifiConfig"), 8, out var v); p0 = v == null ? p0 : To<int>(v[0]); p1 = v == null ? p1 : To<string>(v[1]); p2 = v == null ? p2 : To<string>(v[2]); p3 = v == null ? p3 : To<string>(v[3]); p4 = v == null ? p4 : To<string>(v[4]); p5 = v == null ? p5 : To<string>(v[5]); p6 = v == null ? p6 : To<string>(v[6]); p7 = v == null ? p7 : To<string>(v[7]); return rc; }
        public RETURN_CODE config_getWirelessWorkMode(ref int p0, string p1) { var rc = Get(p1, K("config_WirelessWorkMode"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE config_sendSSLRequestWiFi(string p0, int p1, string p2) => Do(p2, "config_sendSSLRequestWiFi", p0, p1);
        public RETURN_CODE config_setBaudRate(int p0, string p1) => Put(p1, "config_BaudRate", p0);
        public RETURN_CODE config_setBeeperController(bool p0, string p1) => Put(p1, "config_BeeperController", p0);
        public RETURN_CODE config_setBluetoothParameters(string p0, string p1, string p2, string p3) => On(p3, r => { if (p0 != null) r.memory["device_BLEName"] = p0; r.memory["config_BluetoothParameters"] = new JArray(Sim.From(p0), Sim.From(p1), Sim.From(p2)); return OK; });
        public RETURN_CODE config_setDEKVariantType(byte p0, string p1) => Put(p1, "config_DEKVariantType", p0);
        public RETURN_CODE config_setDUKPTEncryptionType(byte p0, string p1) => Put(p1, "config_DUKPTEncryptionType", p0);
        public RETURN_CODE config_setDUKPT_DEK_Attribution_AES(byte p0, byte p1, byte p2, string p3) => Put(p3, K("config_DUKPT_DEK_Attribution", p0), 1, p1, p2);
        public RETURN_CODE config_setDUKPT_DEK_Attribution_TDES(byte p0, byte p1, byte p2, string p3) => Put(p3, K("config_DUKPT_DEK_Attribution", p0), 0, p1, p2);
        public RETURN_CODE config_setDataKeySlot(int p0, string p1) => Put(p1, "config_DataKeySlot", p0);
        public RETURN_CODE config_setDate(int p0, short p1, short p2, string p3) => Put(p3, "config_Date", p0, p1, p2);
        public RETURN_CODE config_setEncryptionControl(bool p0, bool p1, string p2) => Put(p2, "config_EncryptionControl", p0, p1);
        public RETURN_CODE config_setEthernetMACAddress(byte[] p0, string p1) => Put(p1, "config_EthernetMACAddress", p0);
        public RETURN_CODE config_setKeyslot_PEK_DEK(bool p0, byte p1, string p2) => On(p2, r => { var a = r.memory["config_Keyslot_PEK_DEK"] as JArray ?? new JArray(0xFF, 0xFF); a[p0 ? 0 : 1] = p1; r.memory["config_Keyslot_PEK_DEK"] = a; return OK; });
        public RETURN_CODE config_setLEDController(bool p0, bool p1, string p2) => Put(p2, "config_LEDController", p0, p1);
        public RETURN_CODE config_setMasking(byte p0, byte p1, byte p2, byte p3, bool p4, string p5) => Put(p5, "config_Masking", p0, p1, p2, p3, p4);
        public RETURN_CODE config_setNetworkConfiguration(bool p0, string p1, string p2, string p3, string p4, string p5) => Put(p5, "config_NetworkConfiguration", p0, p1, p2, p3, p4);
        public RETURN_CODE config_setPINKeySlot(int p0, string p1) => Put(p1, "config_PINKeySlot", p0);
        public RETURN_CODE config_setRKLKeys(short p0, byte[] p1, byte[] p2, byte[] p3, ref byte[] p4, ref byte[] p5, ref byte[] p6, string p7) { var rc = Cmd(p7, K("config_setRKLKeys", p0, p1, p2, p3), 3, out var v); p4 = v == null ? p4 : To<byte[]>(v[0]); p5 = v == null ? p5 : To<byte[]>(v[1]); p6 = v == null ? p6 : To<byte[]>(v[2]); return rc; }
        public RETURN_CODE config_setSSLServerEthernet(string p0, int p1, string p2) => Put(p2, "config_SSLServerEthernet", p0, p1);
        public RETURN_CODE config_setSwipeandDone(byte p0, byte p1, byte p2, string p3) => Put(p3, "config_SwipeandDone", p0, p1, p2);
        public RETURN_CODE config_setTime(int p0, int p1, string p2) => Put(p2, "config_Time", p0, p1);
        public RETURN_CODE config_setTrackFormat(byte p0, string p1) => Put(p1, "config_TrackFormat", p0);
        public RETURN_CODE config_setWhiteList(byte[] p0, string p1) => Put(p1, "config_WhiteList", p0);
        public RETURN_CODE config_setWifiConfig(int p0, string p1, string p2, string p3, string p4, string p5, string p6, string p7, string p8) => Put(p6, "config_WifiConfig", p0, p1, p2, p3, p4, p5, p7, p8);
        public RETURN_CODE config_setWirelessWorkMode(short p0, string p1) => Put(p1, "config_WirelessWorkMode", p0);
        public RETURN_CODE ctls_activateTransaction(int p0, byte[] p1, bool p2, bool p3, string p4) => Start(p4, "ctls_activateTransaction", "card", Amounts(Only(p1, Common.getByteArray("9F029F03"))), new object[] { p0, p1, p2, p3 });
        public RETURN_CODE ctls_cancelTransaction(string p0) => Cancel(p0, "ctls_cancelTransaction");
        public RETURN_CODE ctls_displayOnlineAuthResult(bool p0, object p1, string p2) => Start(p2, "ctls_displayOnlineAuthResult", null, p0, p1);
        public RETURN_CODE ctls_getConfigurationGroup(int p0, out byte[] p1, string p2) { var rc = Get(p2, K("ctls_ConfigurationGroup", p0), 1, out var v); p1 = To<byte[]>(At(v, 0)); return rc; }
        public RETURN_CODE ctls_nfcCommand(byte[] p0, out byte[] p1, string p2) { var rc = Cmd(p2, K("ctls_nfcCommand", p0), 1, out var v); p1 = To<byte[]>(At(v, 0)); return rc; }
        public RETURN_CODE ctls_removeAllCAPK(string p0) => Del(p0, "ctls_CAPK", true);
        public RETURN_CODE ctls_removeApplicationData(byte[] p0, string p1) => Del(p1, K("ctls_ApplicationData", p0), false);
        public RETURN_CODE ctls_removeCAPK(byte[] p0, string p1) => Del(p1, K("ctls_CAPK", p0), false);
        public RETURN_CODE ctls_removeConfigurationGroup(int p0, string p1) => Del(p1, K("ctls_ConfigurationGroup", p0), false);
        public RETURN_CODE ctls_resetConfigurationGroup(int p0, string p1) => On(p1, r => { string k = K("ctls_ConfigurationGroup", p0); if (r.start[k] is JToken t) r.memory[k] = t.DeepClone(); else r.memory.Remove(k); return OK; });
        public RETURN_CODE ctls_retrieveApplicationData(byte[] p0, ref byte[] p1, string p2) { var rc = Get(p2, K("ctls_ApplicationData", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE ctls_retrieveCAPK(byte[] p0, ref byte[] p1, string p2) { var rc = Get(p2, K("ctls_CAPK", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE ctls_retrieveTerminalData(ref byte[] p0, string p1) { var rc = Get(p1, K("ctls_TerminalData"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE ctls_setDefaultConfiguration(string p0) => Put(p0, "ctls_DefaultConfiguration");
        public RETURN_CODE ctls_setTerminalData(byte[] p0, string p1) => Put(p1, "ctls_TerminalData", p0);
        public RETURN_CODE ctls_startTransaction(double p0, double p1, int p2, int p3, int p4, byte[] p5, bool p6, bool p7, string p8) => Start(p8, "ctls_startTransaction", "card", Amounts(p0, p1), new object[] { p0, p1, p2, p3, p4, p5, p6, p7 });
        public RETURN_CODE ctls_updateBalance(int p0, object p1, object p2, object p3, string p4) => Start(p4, "ctls_updateBalance", null, p0, p1, p2, p3);
        public RETURN_CODE device_PKI_RKI(bool p0, string p1, bool p2, string p3) => Do(p1, "device_PKI_RKI", p0, p2, p3);
        public RETURN_CODE device_RemoteKeyInjection(RKI_KEY_TYPE p0, string p1, string p2) => Do(p2, "device_RemoteKeyInjection", p0, p1);
        public RETURN_CODE device_RemoteKeyInjection(RKI_KEY_TYPE p0, string p1, string p2, bool p3) => Do(p2, "device_RemoteKeyInjection", p0, p1, p3);
        public RETURN_CODE device_StartRKI(int p0, string p1, bool p2) => Do(p1, "device_StartRKI", p0, p2);
        public RETURN_CODE device_Symmetric_RKI(bool p0, string p1, bool p2, string p3) => Do(p1, "device_Symmetric_RKI", p0, p2, p3);
        public RETURN_CODE device_buzzerOnOff(string p0) => Do(p0, "device_buzzerOnOff");
        public RETURN_CODE device_calibrateParameters(byte p0, string p1) => Do(p1, "device_calibrateParameters", p0);
        public RETURN_CODE device_cancelTransaction(string p0) => Cancel(p0, "device_cancelTransaction");
        public RETURN_CODE device_capturePINFromLast12(byte p0, byte p1, byte p2, string p3, string p4) => Start(p4, "device_capturePINFromLast12", null, p0, p1, p2, p3);
        public RETURN_CODE device_cardNotification(bool p0, byte p1, bool p2, string p3) => Do(p3, "device_cardNotification", p0, p1, p2);
        public RETURN_CODE device_certificateType(ref int p0, string p1) { var rc = Cmd(p1, K("device_certificateType"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE device_clearWhiteList(string p0) => Del(p0, K("config_WhiteList"), false);
        public RETURN_CODE device_controlBeep(int p0, int p1, int p2, string p3) => Do(p3, "device_controlBeep", p0, p1, p2);
        public RETURN_CODE device_controlIndicator(int p0, bool p1, string p2) => Do(p2, "device_controlIndicator", p0, p1);
        public RETURN_CODE device_controlLED(int p0, int p1, int p2, int p3, string p4) => Do(p4, "device_controlLED", p0, p1, p2, p3);
        public RETURN_CODE device_controlLED_ICC(int p0, int p1, string p2) => Do(p2, "device_controlLED_ICC", p0, p1);
        public RETURN_CODE device_controlUserInterface(byte[] p0, string p1) => Do(p1, "device_controlUserInterface", p0);
        public RETURN_CODE device_createDirectory(string p0, string p1) => Do(p1, "device_createDirectory", p0);
        public RETURN_CODE device_deleteDirectory(string p0, string p1) => Del(p1, K("device_Directory", p0), false);
        public RETURN_CODE device_disBlueLED(string p0) => Do(p0, "device_disBlueLED");
        public RETURN_CODE device_enaBlueLED(byte[] p0, string p1) => Do(p1, "device_enaBlueLED", p0);
        public RETURN_CODE device_enableAdminKey(bool p0, string p1) => Do(p1, "device_enableAdminKey", p0);
        public RETURN_CODE device_enableL100PassThrough(bool p0, string p1) => Do(p1, "device_enableL100PassThrough", p0);
        public RETURN_CODE device_enableL80PassThrough(bool p0, string p1) => Do(p1, "device_enableL80PassThrough", p0);
        public RETURN_CODE device_enablePassThrough(bool p0, string p1) => Do(p1, "device_enablePassThrough", p0);
        public RETURN_CODE device_enableSecureHeadForMSII(string p0) => Do(p0, "device_enableSecureHeadForMSII");
        public RETURN_CODE device_enterStandbyMode(string p0) => Do(p0, "device_enterStandbyMode");
        public RETURN_CODE device_enterStopMode(string p0) => Do(p0, "device_enterStopMode");
        public RETURN_CODE device_extendedErrorCondition(bool p0, string p1) => Do(p1, "device_extendedErrorCondition", p0);
        public RETURN_CODE device_get1050BootloaderVersion(ref string p0, string p1) { var rc = Get(p1, K("device_1050BootloaderVersion"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_get1050FuseStatus(ref byte[] p0, string p1) { var rc = Get(p1, K("device_1050FuseStatus"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getBLEName(ref string p0, string p1) { var rc = Get(p1, K("device_BLEName"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getBatteryVoltage(ref string p0, string p1) { var rc = Get(p1, K("device_BatteryVoltage"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getBootloaderVersion(ref string p0, string p1) { var rc = Get(p1, K("device_BootloaderVersion"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getCashTranRiskPara(ref byte[] p0, string p1) { var rc = Get(p1, K("device_CashTranRiskPara"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getConfigurationFromMemory(ref string p0, string p1) { var rc = Get(p1, K("device_ConfigurationFromMemory"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getDRS(ref byte[] p0, string p1) { var rc = Get(p1, K("device_DRS"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getDateTime(ref byte[] p0, string p1) { var rc = Get(p1, K("device_DateTime"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getDateTimeString(ref string p0, string p1) { var rc = Get(p1, K("device_DateTimeString"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getDeviceTime(ref DateTime p0, string p1) { var rc = Get(p1, K("device_DeviceTime"), 1, out var v); p0 = v == null ? p0 : To<DateTime>(v[0]); return rc; }
        public RETURN_CODE device_getDeviceTreeVersion(ref string p0, bool p1, string p2) { var rc = Get(p2, K("device_DeviceTreeVersion", p1), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getDriveFreeSpace(ref int p0, ref int p1, string p2) { var rc = Get(p2, K("device_DriveFreeSpace"), 2, out var v); p0 = v == null ? p0 : To<int>(v[0]); p1 = v == null ? p1 : To<int>(v[1]); return rc; }
        public RETURN_CODE device_getDrlReaderRiskPara(byte p0, ref byte[] p1, string p2) { var rc = Get(p2, K("device_DrlReaderRiskPara", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getFirmwareVersion(ref string p0, string p1) { var rc = Get(p1, K("device_FirmwareVersion"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getHardwareInfor(ref string p0, string p1) { var rc = Get(p1, K("device_HardwareInfor"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getKeyFormatForICCDUKPT(ref byte p0, string p1) { var rc = Get(p1, K("device_KeyFormatForICCDUKPT"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE device_getKeyStatus(ref byte[] p0, string p1) { var rc = Get(p1, K("device_KeyStatus"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getKeyTypeForICCDUKPT(ref byte p0, string p1) { var rc = Get(p1, K("device_KeyTypeForICCDUKPT"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE device_getLightSensorVal(ref ushort p0, string p1) { var rc = Get(p1, K("device_LightSensorVal"), 1, out var v); p0 = v == null ? p0 : To<ushort>(v[0]); return rc; }
        public RETURN_CODE device_getMerchantRecord(int p0, ref byte[] p1, string p2) { var rc = Get(p2, K("device_MerchantRecord", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getModuleVer(ref string p0, string p1) { var rc = Get(p1, K("device_ModuleVer"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getMsrSecurePar(bool p0, bool p1, bool p2, bool p3, ref byte[] p4, string p5) { var rc = Get(p5, K("device_MsrSecurePar", p0, p1, p2, p3), 1, out var v); p4 = v == null ? p4 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getOutputType(bool p0, ref int p1, string p2) { var rc = Get(p2, K("device_OutputType", p0), 1, out var v); p1 = v == null ? p1 : To<int>(v[0]); return rc; }
        public RETURN_CODE device_getPIPMode(ref int p0, string p1) { var rc = Get(p1, K("device_PIPMode"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE device_getPollMode(ref byte p0, string p1) { var rc = Get(p1, K("device_PollMode"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE device_getProcessorType(ref byte[] p0, string p1) { var rc = Get(p1, K("device_ProcessorType"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getProductType(ref byte[] p0, string p1) { var rc = Get(p1, K("device_ProductType"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getQuickChipMode(ref bool p0, string p1) { var rc = Get(p1, K("device_QuickChipMode"), 1, out var v); p0 = v == null ? p0 : To<bool>(v[0]); return rc; }
        public RETURN_CODE device_getRKIStatus(bool p0, bool p1, ref string p2, ref Dictionary<string, RKI_KEY_TYPE> p3, string p4) { var rc = Get(p4, K("device_RKIStatus", p0, p1), 2, out var v); p2 = v == null ? p2 : To<string>(v[0]); p3 = v == null ? p3 : To<Dictionary<string, RKI_KEY_TYPE>>(v[1]); return rc; }
        public RETURN_CODE device_getRT1050FirmwareVersion(ref string p0, string p1) { var rc = Get(p1, K("device_RT1050FirmwareVersion"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getRemoteKeyInjectionTO(ref int p0, string p1) { var rc = Get(p1, K("device_RemoteKeyInjectionTO"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE device_getSelfCheckTime(ref byte p0, ref byte p1, string p2) { var rc = Get(p2, K("device_SelfCheckTime"), 2, out var v); p0 = v == null ? p0 : To<byte>(v[0]); p1 = v == null ? p1 : To<byte>(v[1]); return rc; }
        public RETURN_CODE device_getSpectrumProKSN(int p0, ref byte[] p1, string p2) { var rc = Get(p2, K("device_SpectrumProKSN", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_getTransArmorID(out string p0, string p1) { var rc = Get(p1, K("device_TransArmorID"), 1, out var v); p0 = To<string>(At(v, 0)); return rc; }
        public RETURN_CODE device_getUIDofMCU(ref string p0, string p1) { var rc = Get(p1, K("device_UIDofMCU"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getUsbBootLoader(ref string p0, string p1) { var rc = Get(p1, K("device_UsbBootLoader"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_getVersions(ref SpectrumInfoExt p0, string p1) { var rc = Get(p1, K("device_Versions"), 1, out var v); p0 = v == null ? p0 : To<SpectrumInfoExt>(v[0]); return rc; }
        public RETURN_CODE device_listenForNotifications(bool p0, string p1) => Do(p1, "device_listenForNotifications", p0);
        public RETURN_CODE device_logEnable(bool p0, string p1) => Do(p1, "device_logEnable", p0);
        public RETURN_CODE device_lowPowerMode(bool p0, bool p1, string p2) => Do(p2, "device_lowPowerMode", p0, p1);
        public RETURN_CODE device_offYellowLED(string p0) => Do(p0, "device_offYellowLED");
        public RETURN_CODE device_onYellowLED(string p0) => Do(p0, "device_onYellowLED");
        public RETURN_CODE device_pingDevice(string p0) => Do(p0, "device_pingDevice");
        public RETURN_CODE device_pollCardReader(ref byte[] p0, string p1) { var rc = Get(p1, K("device_CardReader"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_pollForToken(byte p0, ref byte p1, ref byte[] p2, string p3) { var rc = Get(p3, K("device_ForToken"), 2, out var v); p1 = v == null ? p1 : To<byte>(v[0]); p2 = v == null ? p2 : To<byte[]>(v[1]); return rc; }
        public RETURN_CODE device_rebootDevice(string p0) => Do(p0, "device_rebootDevice");
        public RETURN_CODE device_resetNVM(string p0) => Do(p0, "device_resetNVM");
        public RETURN_CODE device_retrieveTerminalData(ref byte[] p0, string p1) { var rc = Get(p1, K("device_TerminalData"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_rrcConnect(string p0) => Do(p0, "device_rrcConnect");
        public RETURN_CODE device_rrcDisconnect(string p0) => Do(p0, "device_rrcDisconnect");
        public RETURN_CODE device_rrcInstallApp(string p0, string p1) => Do(p1, "device_rrcInstallApp", p0);
        public RETURN_CODE device_rrcRunApp(string p0, string p1) => Do(p1, "device_rrcRunApp", p0);
        public RETURN_CODE device_rrcUninstallApp(string p0, string p1) => Do(p1, "device_rrcUninstallApp", p0);
        public RETURN_CODE device_selfCheck(string p0) => Do(p0, "device_selfCheck");
        public RETURN_CODE device_sendBeep(int p0, string p1) => Do(p1, "device_sendBeep", p0);
        public RETURN_CODE device_sendMacDataCommand(byte p0, byte[] p1, byte[] p2, bool p3, ref byte[] p4, string p5) { var rc = Cmd(p5, K("device_sendMacDataCommand", p0, p1, p2, p3), 1, out var v); p4 = v == null ? p4 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_sendPAE(string p0, ref string p1, int p2, string p3) { var rc = Cmd(p3, K("device_sendPAE", p0, p2), 1, out var v); p1 = v == null ? p1 : To<string>(v[0]); return rc; }
        public RETURN_CODE device_setBurstMode(int p0, string p1) => Put(p1, "device_BurstMode", p0);
        public RETURN_CODE device_setBuzzerLED(byte p0, byte p1, bool p2, string p3) => Put(p3, "device_BuzzerLED", p0, p1, p2);
        public RETURN_CODE device_setDateTime(string p0) => Put(p0, "device_DateTime", Common.getByteArray(DateTime.Now.ToString("yyMMddHHmmss")));
        public RETURN_CODE device_setKeyFormatForICCDUKPT(int p0, string p1) => Put(p1, "device_KeyFormatForICCDUKPT", p0);
        public RETURN_CODE device_setLanguage(int p0, string p1) => Put(p1, "device_Language", p0);
        public RETURN_CODE device_setMerchantRecord(int p0, bool p1, string p2, object p3, string p4) => Put(p4, K("device_MerchantRecord", p0), new[] { (byte)(p1 ? 1 : 0) }.Concat(System.Text.Encoding.ASCII.GetBytes(p2 + p3)).ToArray());
        public RETURN_CODE device_setOutputType(bool p0, int p1, string p2) => Put(p2, K("device_OutputType", p0), p1);
        public RETURN_CODE device_setPIPMode(int p0, ref string p1) => Put(p1, "device_PIPMode", p0);
        public RETURN_CODE device_setPollMode(byte p0, string p1) => Put(p1, "device_PollMode", p0);
        public RETURN_CODE device_setQuickChipHIDMode(byte p0, string p1) => Put(p1, "device_QuickChipHIDMode", p0);
        public RETURN_CODE device_setQuickChipMode(bool p0, string p1) => Put(p1, "device_QuickChipMode", p0);
        public RETURN_CODE device_setSelfCheckTime(byte p0, byte p1, string p2) => Put(p2, "device_SelfCheckTime", p0, p1);
        public RETURN_CODE device_setSleepModeTime(int p0, string p1) => Put(p1, "device_SleepModeTime", p0);
        public RETURN_CODE device_setTerminalData(byte[] p0, string p1) => Put(p1, "device_TerminalData", p0);
        public RETURN_CODE device_setTransArmorEncryption(byte[] p0, string p1) => Put(p1, "device_TransArmorEncryption", p0);
        public RETURN_CODE device_setTransArmorID(string p0, string p1) => Put(p1, "device_TransArmorID", p0);
        public RETURN_CODE device_setUID(string p0, int p1, ref SpectrumInfo p2, int p3, string p4) { var rc = Cmd(p4, K("device_setUID", p0, p1, p3), 1, out var v); p2 = v == null ? p2 : To<SpectrumInfo>(v[0]); return rc; }
        public RETURN_CODE device_startRKI(bool p0, string p1, bool p2, object p3) => Do(p1, "device_startRKI", p0, p2, p3);
        public RETURN_CODE device_startTransaction(double p0, double p1, int p2, int p3, int p4, byte[] p5, object p6, bool p7, int p8, string p9) => Start(p9, "device_startTransaction", "card", Amounts(p0, p1), new object[] { p0, p1, p2, p3, p4, p5, p6, p7, p8 });
        public RETURN_CODE device_terminalInfo(ref byte[] p0, string p1) { var rc = Cmd(p1, K("device_terminalInfo"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE device_verifyBackdoorKey(string p0) => Do(p0, "device_verifyBackdoorKey");
        public RETURN_CODE emv_addTerminalData(byte[] p0, string p1) => On(p1, r => Set(r, "emv_TerminalData", Sim.From(AddTags(To<byte[]>(r.memory["emv_TerminalData"]), p0))));
        public RETURN_CODE emv_authenticateTransaction(byte[] p0, string p1) => Start(p1, "emv_authenticateTransaction", null, p0);
        public RETURN_CODE emv_callbackResponseLCD(EMV_LCD_DISPLAY_MODE p0, int p1, string p2) => Start(p2, "emv_callbackResponseLCD", null, p0, p1);
        public RETURN_CODE emv_callbackResponseMSR(byte[] p0, string p1) => Start(p1, "emv_callbackResponseMSR", null, p0);
        public RETURN_CODE emv_callbackResponsePIN(EMV_PIN_MODE p0, object p1, byte[] p2) => Start("", "emv_callbackResponsePIN", null, p0, p1, p2);
        public RETURN_CODE emv_callbackResponsePIN(EMV_PIN_MODE p0, object p1, byte[] p2, string p3) => Start(p3, "emv_callbackResponsePIN", null, p0, p1, p2);
        public RETURN_CODE emv_callbackResponsePIN_ETC(EMV_PIN_MODE p0, object p1, object p2, string p3) => Start(p3, "emv_callbackResponsePIN_ETC", null, p0, p1, p2);
        public RETURN_CODE emv_cancelTransaction(string p0) => Cancel(p0, "emv_cancelTransaction");
        public RETURN_CODE emv_clearTransactionLog(string p0) => On(p0, r => { r.memory.Remove("emv_TransactionLogStatus"); r.memory.Remove("emv_TransactionLogRecord"); return OK; });
        public RETURN_CODE emv_completeTransaction(bool p0, byte[] p1, object p2, object p3, byte[] p4, string p5) => Approving(p1) ? Start(p5, "emv_completeTransaction", null, p0, p1, p2, p3, p4) : Start(p5, "emv_completeTransaction", "card", Declined, new object[] { p0, p1, p2, p3, p4 });
        public RETURN_CODE emv_getEMVConfigurationCheckValue(ref string p0, string p1) { var rc = Get(p1, K("emv_EMVConfigurationCheckValue"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE emv_getEMVKernelCheckValue(ref string p0, string p1) { var rc = Get(p1, K("emv_EMVKernelCheckValue"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE emv_getEMVKernelVersion(ref string p0, string p1) { var rc = Get(p1, K("emv_EMVKernelVersion"), 1, out var v); p0 = v == null ? p0 : To<string>(v[0]); return rc; }
        public RETURN_CODE emv_getExemptionLogStatus(ref byte[] p0, string p1) { var rc = Get(p1, K("emv_ExemptionLogStatus"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_getTerminalMajorConfiguration(ref int p0, string p1) { var rc = Get(p1, K("emv_TerminalMajorConfiguration"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE emv_getTransactionLogRecord(ref byte[] p0, ref int p1, string p2) { var rc = Get(p2, K("emv_TransactionLogRecord"), 2, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); p1 = v == null ? p1 : To<int>(v[1]); return rc; }
        public RETURN_CODE emv_getTransactionLogStatus(ref byte[] p0, string p1) { var rc = Get(p1, K("emv_TransactionLogStatus"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_removeAllApplicationData(string p0) => Del(p0, "emv_ApplicationData", true);
        public RETURN_CODE emv_removeAllCAPK(string p0) => Del(p0, "emv_CAPK", true);
        public RETURN_CODE emv_removeAllCRL(string p0) => Del(p0, "emv_CRL", true);
        public RETURN_CODE emv_removeApplicationData(byte[] p0, string p1) => Del(p1, K("emv_ApplicationData", p0), false);
        public RETURN_CODE emv_removeCAPK(byte[] p0, string p1) => Del(p1, K("emv_CAPK", p0), false);
        public RETURN_CODE emv_removeException(byte[] p0, string p1) => Del(p1, K("emv_Exception", p0), false);
        public RETURN_CODE emv_removeTerminalData(string p0) => Del(p0, K("emv_TerminalData"), false);
        public RETURN_CODE emv_removeTransactionAmountLog(string p0) => Del(p0, K("emv_TransactionAmountLog"), false);
        public RETURN_CODE emv_retrieveApplicationData(byte[] p0, ref byte[] p1, string p2) { var rc = Get(p2, K("emv_ApplicationData", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_retrieveCAPK(byte[] p0, ref byte[] p1, string p2) { var rc = Get(p2, K("emv_CAPK", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_retrieveTerminalData(ref byte[] p0, string p1) { var rc = Get(p1, K("emv_TerminalData"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE emv_setTerminalData(byte[] p0, string p1) => Put(p1, "emv_TerminalData", p0);
        public RETURN_CODE emv_setTerminalDataVP8800(byte[] p0, int p1, string p2) => Put(p2, "emv_TerminalDataVP8800", p0, p1);
        public RETURN_CODE emv_setTerminalMajorConfiguration(int p0, string p1) => Put(p1, "emv_TerminalMajorConfiguration", p0);
        public RETURN_CODE emv_startTransaction(double p0, int p1, int p2, int p3, int p4, byte[] p5, bool p6, bool p7, string p8) => Start(p8, "emv_startTransaction", "card", Amounts(p0, p1), new object[] { p0, p1, p2, p3, p4, p5, p6, p7 });
        public RETURN_CODE icc_disable(string p0) => Do(p0, "icc_disable");
        public RETURN_CODE icc_enable(bool p0, string p1) => Do(p1, "icc_enable", p0);
        public RETURN_CODE icc_exchangeAPDU(string p0, ref byte[] p1, string p2) { var rc = Cmd(p2, K("icc_exchangeAPDU", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE icc_exchangeEncryptedAPDU(string p0, ref byte[] p1, string p2) { var rc = Cmd(p2, K("icc_exchangeEncryptedAPDU", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE icc_getAPDU_KSN(ref byte[] p0, string p1) { var rc = Get(p1, K("icc_APDU_KSN"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE icc_getClearPANID(ref byte p0, ref byte p1, string p2) { var rc = Get(p2, K("icc_ClearPANID"), 2, out var v); p0 = v == null ? p0 : To<byte>(v[0]); p1 = v == null ? p1 : To<byte>(v[1]); return rc; }
        public RETURN_CODE icc_getFunctionStatus(ref bool p0, ref bool p1, string p2) { var rc = Get(p2, K("icc_FunctionStatus"), 2, out var v); p0 = v == null ? p0 : To<bool>(v[0]); p1 = v == null ? p1 : To<bool>(v[1]); return rc; }
        public RETURN_CODE icc_getICCReaderStatus(ref byte p0, string p1) { var rc = Get(p1, K("icc_ICCReaderStatus"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE icc_getICCStatus(ref byte[] p0, ref byte[] p1, string p2) { var rc = Get(p2, K("icc_ICCStatus"), 2, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); p1 = v == null ? p1 : To<byte[]>(v[1]); return rc; }
        public RETURN_CODE icc_getKeyFormatForICCDUKPT(ref byte p0, string p1) { var rc = Get(p1, K("icc_KeyFormatForICCDUKPT"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE icc_getKeyTypeForICCDUKPT(ref byte p0, string p1) { var rc = Get(p1, K("icc_KeyTypeForICCDUKPT"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE icc_powerOffICC(string p0) => Do(p0, "icc_powerOffICC");
        public RETURN_CODE icc_powerOnICC(ref byte[] p0, byte p1, string p2) { var rc = Cmd(p2, K("icc_powerOnICC", p1), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc == OK && v == null ? RETURN_CODE.RETURN_CODE_NO_DATA : rc; }
        public RETURN_CODE icc_setClearPANID(byte p0, byte p1, string p2) => Put(p2, "icc_ClearPANID", p0, p1);
        public RETURN_CODE icc_setKeyTypeForICCDUKPT(byte p0, string p1) => Put(p1, "icc_KeyTypeForICCDUKPT", p0);
        public RETURN_CODE icc_setReadingCharacteristics(int p0, string p1) => Put(p1, "icc_ReadingCharacteristics", p0);
        public RETURN_CODE isCombinedInterface(out bool p0, string p1) { var rc = Cmd(p1, K("isCombinedInterface"), 1, out var v); p0 = To<bool>(At(v, 0)); return rc; }
        public RETURN_CODE lcd_captureSignature(int p0, byte p1, string p2) => Start(p2, "lcd_captureSignature", null, p0, p1);
        public RETURN_CODE lcd_clearInputEvents(string p0) => Del(p0, K("lcd_InputEvents"), false);
        public RETURN_CODE lcd_customDisplayMode(bool p0, string p1) => Do(p1, "lcd_customDisplayMode", p0);
        public RETURN_CODE lcd_displayButton(ushort p0, ushort p1, ushort p2, ushort p3, int p4, ushort p5, ushort p6, string p7, ref byte[] p8, object p9, object p10, string p11) => Display(p11, new JObject { ["type"] = "Button", ["alignment"] = p6, ["x"] = p0, ["y"] = p1, ["width"] = p2, ["height"] = p3, ["font"] = p5, ["label"] = p7 }, ref p8);
        public RETURN_CODE lcd_displayText(ushort p0, ushort p1, int p2, int p3, int p4, ushort p5, ushort p6, string p7, ref byte[] p8, string p9) => Display(p9, new JObject { ["type"] = "Text", ["alignment"] = p6, ["x"] = p0, ["y"] = p1, ["width"] = p2, ["height"] = p3, ["font"] = p5, ["label"] = p7 }, ref p8);
        public RETURN_CODE lcd_getActiveScreen(out string p0, string p1) { var rc = Get(p1, K("lcd_ActiveScreen"), 1, out var v); p0 = To<string>(At(v, 0)); return rc; }
        public RETURN_CODE lcd_getBacklightStatus(ref bool p0, string p1) { var rc = Get(p1, K("lcd_BacklightStatus"), 1, out var v); p0 = v == null ? p0 : To<bool>(v[0]); return rc; }
        public RETURN_CODE lcd_getButtonEvent(ref ushort p0, ref ushort p1, ref string p2, ref string p3, ref bool p4, string p5) { var rc = Get(p5, K("lcd_ButtonEvent"), 5, out var v); p0 = v == null ? p0 : To<ushort>(v[0]); p1 = v == null ? p1 : To<ushort>(v[1]); p2 = v == null ? p2 : To<string>(v[2]); p3 = v == null ? p3 : To<string>(v[3]); p4 = v == null ? p4 : To<bool>(v[4]); return rc; }
        public RETURN_CODE lcd_getInputEvent(byte p0, string p1) => Start(p1, "lcd_getInputEvent", null, p0);
        public RETURN_CODE lcd_linkUIWithTransactionMessageId(byte p0, string p1, string p2) => Do(p2, "lcd_linkUIWithTransactionMessageId", p0, p1);
        public RETURN_CODE lcd_playAudio(string p0, int p1, string p2) => Do(p2, "lcd_playAudio", p0, p1);
        public RETURN_CODE lcd_resetInitialState(string p0) => Do(p0, "lcd_resetInitialState");
        public RETURN_CODE lcd_setBackgroundImage(string p0, bool p1, string p2) => Put(p2, "lcd_BackgroundImage", p0, p1);
        public RETURN_CODE lcd_setBacklight(bool p0, byte p1, string p2) => Put(p2, "lcd_Backlight", p0, p1);
        public RETURN_CODE lcd_setDisplayImage(string p0, int p1, int p2, int p3, bool p4, bool p5, string p6) => Put(p6, "lcd_DisplayImage", p0, p1, p2, p3, p4, p5);
        public RETURN_CODE lcd_setForeBackColor(byte[] p0, byte[] p1, string p2) => Put(p2, "lcd_ForeBackColor", p0, p1);
        public RETURN_CODE lcd_startCameraCapture(int p0, string p1) => Start(p1, "lcd_startCameraCapture", null, p0);
        public RETURN_CODE lcd_startScanQR(int p0, string p1) => Start(p1, "lcd_startScanQR", null, p0);
        public RETURN_CODE lcd_startScreenSaver(string p0, string p1) => Do(p1, "lcd_startScreenSaver", p0);
        public RETURN_CODE lcd_startSlideShow(string p0, int p1, int p2, int p3, bool p4, bool p5, bool p6, int p7, int p8, bool p9, string p10) => Do(p10, "lcd_startSlideShow", p0, p1, p2, p3, p4, p5, p6, p7, p8, p9);
        public RETURN_CODE lcd_stopAudio(string p0) => Do(p0, "lcd_stopAudio");
        public RETURN_CODE lcd_stopCameraCapture(string p0) => Cancel(p0, "lcd_stopCameraCapture");
        public RETURN_CODE lcd_stopScanQR(string p0) => Cancel(p0, "lcd_stopScanQR");
        public RETURN_CODE msr_RetrieveWhiteList(ref byte[] p0, string p1) { var rc = Get(p1, K("msr_WhiteList"), 1, out var v); p0 = v == null ? p0 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE msr_cancelMSRSwipe(string p0) => Cancel(p0, "msr_cancelMSRSwipe");
        public RETURN_CODE msr_cancelTransaction(string p0) => Cancel(p0, "msr_cancelTransaction");
        public RETURN_CODE msr_captureMode(bool p0, bool p1, string p2) => Status(p2, "msr_captureMode", 1, p0, p1);
        public RETURN_CODE msr_clearMSRData(string p0) => Del(p0, K("msr_MSRData"), false);
        public RETURN_CODE msr_disable(string p0) => Status(p0, "msr_disable", 0, false);
        public RETURN_CODE msr_enable(string p0) => Status(p0, "msr_enable", 0, true);
        public RETURN_CODE msr_flushTrackData(string p0) => Do(p0, "msr_flushTrackData");
        public RETURN_CODE msr_getClearPANID(ref byte p0, string p1) { var rc = Get(p1, K("msr_ClearPANID"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getConfiguration(out byte[] p0, string p1) { var rc = Get(p1, K("msr_Configuration"), 1, out var v); p0 = To<byte[]>(At(v, 0)); return rc; }
        public RETURN_CODE msr_getExpirationMask(ref byte p0, string p1) { var rc = Get(p1, K("msr_ExpirationMask"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getFunctionStatus(ref bool p0, ref bool p1, ref bool p2, string p3) { var rc = Get(p3, K("msr_FunctionStatus"), 3, out var v); p0 = v == null ? p0 : To<bool>(v[0]); p1 = v == null ? p1 : To<bool>(v[1]); p2 = v == null ? p2 : To<bool>(v[2]); return rc; }
        public RETURN_CODE msr_getMSRTrack(ref int p0, string p1) { var rc = Get(p1, K("msr_MSRTrack"), 1, out var v); p0 = v == null ? p0 : To<int>(v[0]); return rc; }
        public RETURN_CODE msr_getSwipeEncryption(ref byte p0, string p1) { var rc = Get(p1, K("msr_SwipeEncryption"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getSwipeForcedEncryptionOption(ref byte p0, string p1) { var rc = Get(p1, K("msr_SwipeForcedEncryptionOption"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_getSwipeMaskOption(ref byte p0, string p1) { var rc = Get(p1, K("msr_SwipeMaskOption"), 1, out var v); p0 = v == null ? p0 : To<byte>(v[0]); return rc; }
        public RETURN_CODE msr_resetTerminalData(string p0) => Do(p0, "msr_resetTerminalData");
        public RETURN_CODE msr_setClearPANID(byte p0, string p1) => Put(p1, "msr_ClearPANID", p0);
        public RETURN_CODE msr_setConfiguration(byte[] p0, string p1) => Put(p1, "msr_Configuration", p0);
        public RETURN_CODE msr_setExpirationMask(bool p0, string p1) => Put(p1, "msr_ExpirationMask", (byte)(p0 ? 0x30 : 0x31));
        public RETURN_CODE msr_setMSRTrack(int p0, string p1) => Put(p1, "msr_MSRTrack", p0);
        public RETURN_CODE msr_setSwipeEncryption(int p0, string p1) => Put(p1, "msr_SwipeEncryption", (byte)(0x30 + p0));
        public RETURN_CODE msr_setSwipeForcedEncryptionOption(bool p0, bool p1, bool p2, bool p3, string p4) => Put(p4, "msr_SwipeForcedEncryptionOption", Bits(p0, p1, p2, p3));
        public RETURN_CODE msr_setSwipeMaskOption(bool p0, bool p1, bool p2, string p3) => Put(p3, "msr_SwipeMaskOption", Bits(p0, p1, p2));
        public RETURN_CODE msr_setTerminalData(byte[] p0, string p1) => Put(p1, "msr_TerminalData", p0);
        public RETURN_CODE msr_setWhiteList(byte[] p0, byte[] p1, string p2) => Put(p2, "msr_WhiteList", p0);
        public RETURN_CODE msr_setWhiteListFromBDK(byte[] p0, byte[] p1, string p2) => Put(p2, "msr_WhiteList", p0);
        public RETURN_CODE msr_startKeyedTransaction(int p0, bool p1, bool p2, bool p3, bool p4, string p5) => Start(p5, "msr_startKeyedTransaction", "card", p0, p1, p2, p3, p4);
        public RETURN_CODE msr_startMSRSwipe_ext(int p0, string p1) => Start(p1, "msr_startMSRSwipe_ext", "card", Buffered, new object[] { p0 });
        public RETURN_CODE msr_startSwipeTransaction(int p0, byte[] p1, string p2) => Start(p2, "msr_startSwipeTransaction", "card", Buffered, new object[] { p0, p1 });
        public RETURN_CODE msr_switchUSBInterfaceMode(bool p0, ref string p1) => Do(p1, "msr_switchUSBInterfaceMode", p0);
        public RETURN_CODE pin_cancelPINEntry(string p0) => Cancel(p0, "pin_cancelPINEntry");
        public RETURN_CODE pin_capturePinExt(int p0, byte p1, string p2, int p3, int p4, string p5, string p6, string p7, string p8, string p9) => Start(p9, "pin_capturePinExt", null, p0, p1, p2, p3, p4, p5, p6, p7, p8);
        public RETURN_CODE pin_capturePin_ext(int p0, int p1, string p2, int p3, int p4, object p5, string p6) => Start(p6, "pin_capturePin_ext", null, p0, p1, p2, p3, p4, p5);
        public RETURN_CODE pin_enableKeypad(string p0) => Do(p0, "pin_enableKeypad");
        public RETURN_CODE pin_getEncryptedOnlinePIN(int p0, int p1, string p2) => Start(p2, "pin_getEncryptedOnlinePIN", null, p0, p1);
        public RETURN_CODE pin_getEncryptedPIN(int p0, string p1, string p2, int p3, bool p4, string p5) => Start(p5, "pin_getEncryptedPIN", null, p0, p1, p2, p3, p4);
        public RETURN_CODE pin_getFunctionKey(int p0, string p1) => Start(p1, "pin_getFunctionKey", null, p0);
        public RETURN_CODE pin_getKeypressCapture(out bool p0, string p1) { var rc = Get(p1, K("pin_KeypressCapture"), 1, out var v); p0 = To<bool>(At(v, 0)); return rc; }
        public RETURN_CODE pin_getManualPanEntry(bool p0, bool p1, bool p2, string p3) => Start(p3, "pin_getManualPanEntry", null, p0, p1, p2);
        public RETURN_CODE pin_getPAN(bool p0, int p1, string p2) => Start(p2, "pin_getPAN", null, p0, p1);
        public RETURN_CODE pin_getPIN(int p0, int p1, object p2, int p3, int p4, string p5, string p6) => Start(p6, "pin_getPIN", null, p0, p1, p2, p3, p4, p5);
        public RETURN_CODE pin_getPanEntry_ext(bool p0, bool p1, bool p2, bool p3, bool p4, ushort p5, bool p6, string p7, object p8, object p9, object p10) => Start(p7, "pin_getPanEntry_ext", null, p0, p1, p2, p3, p4, p5, p6, p8, p9, p10);
        public RETURN_CODE pin_promptCreditDebit(string p0, string p1, int p2, string p3) => Start(p3, "pin_promptCreditDebit", null, p0, p1, p2);
        public RETURN_CODE pin_promptForAmount(int p0, int p1, int p2, string p3, byte[] p4, string p5) => Start(p5, "pin_promptForAmount", null, p0, p1, p2, p3, p4);
        public RETURN_CODE pin_promptForAmountInput(string p0, byte[] p1, bool p2, int p3, int p4, string p5) => Start(p5, "pin_promptForAmountInput", null, p0, p1, p2, p3, p4);
        public RETURN_CODE pin_promptForInput_ext(int p0, short p1, string p2, object p3, object p4, object p5, object p6, object p7) => Start(p2, "pin_promptForInput_ext", null, p0, p1, p3, p4, p5, p6, p7);
        public RETURN_CODE pin_promptForKeyInput(string p0, byte[] p1, bool p2, int p3, int p4, string p5) => Start(p5, "pin_promptForKeyInput", null, p0, p1, p2, p3, p4);
        public RETURN_CODE pin_sendBeep(int p0, int p1, string p2) => Do(p2, "pin_sendBeep", p0, p1);
        public RETURN_CODE pin_setKeypressCapture(bool p0, string p1) => Put(p1, "pin_KeypressCapture", p0);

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
