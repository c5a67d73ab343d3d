// Stand-in for the ID TECH Universal SDK: SDK-wide statics (callback, monitoring, settings) and the small helper classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IDTechSDK
{
    public partial class IDT_Device
    {
        public static IDT_Device SharedController { get; } = new IDT_Device();

        // Static SDK settings: plain members that keep what is set.
        public static int insertTimeout { get; set; }
        public static int removalTimeout { get; set; }
        public static int transactionTimeout { get; set; }
        static readonly Dictionary<string, object> settings = new Dictionary<string, object>();
        static RETURN_CODE Keep(string name, object v) { lock (settings) settings[name] = v; return OK; }

        public static string SDK_Version() => "stand-in " + typeof(IDT_Device).Assembly.GetName().Version;

        public static RETURN_CODE setCallbackIP(SDKMessageCallback callback, string ident) { Sim.callback = callback; return OK; }

        /// <summary>Reports every attached reader as Connected, from the stand-in's own thread.</summary>
        public static RETURN_CODE startUSBMonitoring()
        {
            // Posts Connected once for each reader in the readers file and then watches nothing,
            // whereas the SDK's USB monitoring goes on reporting readers as they are attached or
            // removed.
            foreach (var r in Sim.Readers) Sim.Post(r, DeviceState.Connected, encodeConnectionInfo(r.info));
            return OK;
        }

        public static RETURN_CODE closeAllCommConnections()
        {
            // Posts Disconnect for each reader but closes nothing, where the SDK closes its open
            // connections.
            foreach (var r in Sim.Readers) Sim.Post(r, DeviceState.Disconnect);
            return OK;
        }

        static byte[] encodeConnectionInfo(connectionInfo c) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(c));
        public static connectionInfo decodeConnectionInfo(byte[] data) => data == null || data.Length == 0 ? null : JsonConvert.DeserializeObject<connectionInfo>(Encoding.UTF8.GetString(data));

        public static IDT_DEVICE_Types getDeviceType() => Sim.Find("")?.type ?? default(IDT_DEVICE_Types);
        public static DEVICE_INTERFACE_Types getConnectionType() => Enum.TryParse((string)Sim.Find("")?.memory["connectionType"], out DEVICE_INTERFACE_Types t) ? t : default(DEVICE_INTERFACE_Types);
        public static DEVICE_PROTOCOL_Types getProtocolType() => Enum.TryParse((string)Sim.Find("")?.memory["protocolType"], out DEVICE_PROTOCOL_Types t) ? t : default(DEVICE_PROTOCOL_Types);

        public static RETURN_CODE calcNextITP(bool isItp, string ident) => SharedController.Do(ident, "calcNextITP", isItp);
        public static RETURN_CODE calcNextNGA(bool isNga, string ident) => SharedController.Do(ident, "calcNextNGA", isNga);
        public static RETURN_CODE device_wakeDevice(string macAddress, string ipAddress) => Keep("device_wakeDevice", new[] { macAddress, ipAddress });
        public static RETURN_CODE emv_allowFallback(bool enable, string ident) => SharedController.Put(ident, "emv_allowFallback", enable);
        public static RETURN_CODE emv_autoAuthenticate(bool enable, string ident) => SharedController.Put(ident, "emv_autoAuthenticate", enable);
        public static RETURN_CODE emv_forceOnline(bool enable, string ident) => SharedController.Put(ident, "emv_forceOnline", enable);
        public static RETURN_CODE getRKI_URL(ref string url, string ident) { lock (settings) { if (!settings.TryGetValue("RKI_URL", out object v)) return RETURN_CODE.RETURN_CODE_NO_DATA; url = (string)v; } return OK; }
        public static RETURN_CODE setRKI_URL(string url, string ident) => Keep("RKI_URL", url);
        public static RETURN_CODE setdelay9003Read(string ident, int delay) => Keep("delay9003Read:" + ident, delay);
        public static RETURN_CODE setdelayRead(string ident, int delay) => Keep("delayRead:" + ident, delay);
        public static RETURN_CODE setdelayWrite(string ident, int delay) => Keep("delayWrite:" + ident, delay);
        public static RETURN_CODE hasUI(bool hasUi) => Keep("hasUI", hasUi);
        public static bool isClientSDK() => false;
        public static int lastExtendedErrorCode() { lock (settings) return settings.TryGetValue("lastExtendedErrorCode", out object v) ? (int)v : 0; }
        public static string getlastErrorString(string ident) { lock (settings) return settings.TryGetValue("lastErrorString", out object v) ? (string)v : ""; }

        // IP sockets: the stand-in opens none; addresses are only stored.
        public static RETURN_CODE ip_closeSocket(string ident, IDT_DEVICE_Types type, DEVICE_PROTOCOL_Types protocol) { lock (settings) settings.Remove("socket:" + ident); return OK; }
        public static List<string> ip_getSocketList() { lock (settings) return settings.Keys.Where(k => k.StartsWith("socket:")).Select(k => k.Substring(7)).ToList(); }
        public static bool ip_isConnected(string ident, int value) { lock (settings) return settings.ContainsKey("socket:" + ident); }
        /// <summary>Fills fastEMV from the record's unencrypted tags (tag=value lines); false when there are none.</summary>
        public bool createFastEMVData(ref IDTTransactionData cardData, string ident)
        {
            if (cardData?.emv_unencryptedTags == null || cardData.emv_unencryptedTags.Length == 0) return false;
            cardData.fastEMV = string.Join("\n", Common.processTLVUnencrypted(cardData.emv_unencryptedTags, false).Select(kv => kv.Key + "=" + kv.Value));
            return true;
        }

        /// <summary>Connects to the attached readers whose ident is an IP address (the stand-in's list of IP devices).</summary>
        public RETURN_CODE ip_autoConnectToSocket() { foreach (var r in Sim.Readers.Where(r => System.Net.IPAddress.TryParse(r.ident, out _))) Keep("socket:" + r.ident, true); return Keep("ip_autoConnectToSocket", true); }
        public RETURN_CODE ip_monitorSocketConnectionStatus(bool enable, bool option, int value1, int value2) => Keep("ip_monitorSocketConnectionStatus", new object[] { enable, option, value1, value2 });
    }

    public static class ICCVOLTAGE
    {
        public const byte ICC_VOLTAGE__5V = 0x00;
        public const byte ICC_VOLTAGE_ASYNC = 0x08;
    }

    public class CommInfo
    {
        public bool infirmwareUpdate;
    }

    public static class Profile
    {
        /// <summary>The connection record of the reader an ident names (null when none).</summary>
        public static CommInfo getComm(string ident)
        {
            var r = Sim.Find(ident);
            if (r == null) return null;
            lock (r) return new CommInfo { infirmwareUpdate = (bool?)r.memory["infirmwareUpdate"] ?? false };
        }
    }

    public static class IDTechSoftwareDevice
    {
        public static EMV_Callback emvCallbackInfo;
        public static string m_posOnlinePIN;
        public static void UpdateEMVResponse(EMV_Callback cb) => IDT_Device.SharedController.Do("", "UpdateEMVResponse", cb?.callbackType);
        public static void WarringBeep() => IDT_Device.SharedController.Do("", "WarringBeep");
    }

    public static class SoftwareController
    {
        public static bool softwareControlBeeper;
        public static bool softwareControlMSRLED;
        public static void MSR_LED_GREEN_SOLID() => IDT_Device.SharedController.Do("", "MSR_LED_GREEN_SOLID");
        public static void MSR_LED_RED_SOLID() => IDT_Device.SharedController.Do("", "MSR_LED_RED_SOLID");
    }

    public partial class IDTTransactionData
    {
        public IDTTransactionData() { }
        /// <summary>Builds the record from raw TLV bytes (the unencrypted EMV tags).</summary>
        public IDTTransactionData(byte[] raw) { emv_unencryptedTags = raw; }
    }

}
