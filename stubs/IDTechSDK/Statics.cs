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

        public static RETURN_CODE setCallbackIP(SDKMessageCallback p0, string p1) { Sim.callback = p0; return OK; }

        /// <summary>Reports every attached reader as Connected, from the stand-in's own thread.</summary>
        public static RETURN_CODE startUSBMonitoring()
        {
            foreach (var r in Sim.Readers) Sim.Post(r, DeviceState.Connected, encodeConnectionInfo(r.info));
            return OK;
        }

        public static RETURN_CODE closeAllCommConnections()
        {
            foreach (var r in Sim.Readers) Sim.Post(r, DeviceState.Disconnect);
            return OK;
        }

        static byte[] encodeConnectionInfo(connectionInfo c) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(c));
        public static connectionInfo decodeConnectionInfo(byte[] p0) => p0 == null || p0.Length == 0 ? null : JsonConvert.DeserializeObject<connectionInfo>(Encoding.UTF8.GetString(p0));

        public static IDT_DEVICE_Types getDeviceType() => Sim.Find("")?.type ?? default(IDT_DEVICE_Types);
        public static DEVICE_INTERFACE_Types getConnectionType() => Enum.TryParse((string)Sim.Find("")?.memory["connectionType"], out DEVICE_INTERFACE_Types t) ? t : default(DEVICE_INTERFACE_Types);
        public static DEVICE_PROTOCOL_Types getProtocolType() => Enum.TryParse((string)Sim.Find("")?.memory["protocolType"], out DEVICE_PROTOCOL_Types t) ? t : default(DEVICE_PROTOCOL_Types);

        public static RETURN_CODE calcNextITP(bool p0, string p1) => SharedController.Do(p1, "calcNextITP", p0);
        public static RETURN_CODE calcNextNGA(bool p0, string p1) => SharedController.Do(p1, "calcNextNGA", p0);
        public static RETURN_CODE device_wakeDevice(string p0, string p1) => Keep("device_wakeDevice", new[] { p0, p1 });
        public static RETURN_CODE emv_allowFallback(bool p0, string p1) => SharedController.Put(p1, "emv_allowFallback", p0);
        public static RETURN_CODE emv_autoAuthenticate(bool p0, string p1) => SharedController.Put(p1, "emv_autoAuthenticate", p0);
        public static RETURN_CODE emv_forceOnline(bool p0, string p1) => SharedController.Put(p1, "emv_forceOnline", p0);
        public static RETURN_CODE getRKI_URL(ref string p0, string p1) { lock (settings) { if (!settings.TryGetValue("RKI_URL", out object v)) return RETURN_CODE.RETURN_CODE_NO_DATA; p0 = (string)v; } return OK; }
        public static RETURN_CODE setRKI_URL(string p0, string p1) => Keep("RKI_URL", p0);
        public static RETURN_CODE setdelay9003Read(string p0, int p1) => Keep("delay9003Read:" + p0, p1);
        public static RETURN_CODE setdelayRead(string p0, int p1) => Keep("delayRead:" + p0, p1);
        public static RETURN_CODE setdelayWrite(string p0, int p1) => Keep("delayWrite:" + p0, p1);
        public static RETURN_CODE hasUI(bool p0) => Keep("hasUI", p0);
        public static bool isClientSDK() => false;
        public static int lastExtendedErrorCode() { lock (settings) return settings.TryGetValue("lastExtendedErrorCode", out object v) ? (int)v : 0; }
        public static string getlastErrorString(string p0) { lock (settings) return settings.TryGetValue("lastErrorString", out object v) ? (string)v : ""; }

        // IP sockets: the stand-in opens none; addresses are only stored.
        public static RETURN_CODE ip_closeSocket(string p0, IDT_DEVICE_Types p1, DEVICE_PROTOCOL_Types p2) { lock (settings) settings.Remove("socket:" + p0); return OK; }
        public static List<string> ip_getSocketList() { lock (settings) return settings.Keys.Where(k => k.StartsWith("socket:")).Select(k => k.Substring(7)).ToList(); }
        public static bool ip_isConnected(string p0, int p1) { lock (settings) return settings.ContainsKey("socket:" + p0); }
        /// <summary>Fills fastEMV from the record's unencrypted tags (tag=value lines); false when there are none.</summary>
        public bool createFastEMVData(ref IDTTransactionData p0, string p1)
        {
            if (p0?.emv_unencryptedTags == null || p0.emv_unencryptedTags.Length == 0) return false;
            p0.fastEMV = string.Join("\n", Common.processTLVUnencrypted(p0.emv_unencryptedTags, false).Select(kv => kv.Key + "=" + kv.Value));
            return true;
        }

        /// <summary>Connects to the attached readers whose ident is an IP address (the stand-in's list of IP devices).</summary>
        public RETURN_CODE ip_autoConnectToSocket() { foreach (var r in Sim.Readers.Where(r => System.Net.IPAddress.TryParse(r.ident, out _))) Keep("socket:" + r.ident, true); return Keep("ip_autoConnectToSocket", true); }
        public RETURN_CODE ip_monitorSocketConnectionStatus(bool p0, bool p1, int p2, int p3) => Keep("ip_monitorSocketConnectionStatus", new object[] { p0, p1, p2, p3 });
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
