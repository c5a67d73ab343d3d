// Stand-in for the ID TECH Universal SDK: members whose memory key comes from their data (AID, CAPK, group, file),
// raw reader commands, and the long operations (firmware update, file transfer, configuration) that report progress.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IDTechSDK.Configs;
using Newtonsoft.Json.Linq;

namespace IDTechSDK
{
    public partial class IDT_Device
    {
        // Keyed stores: AID (tag 9F06 or given), CAPK (RID + index = first 6 bytes), CRL entries (9 bytes each), exceptions (12 bytes each), configuration group (tag FFE4).
        static string Tag(byte[] tlv, string tag) => Common.processTLVUnencrypted(tlv, false).TryGetValue(tag, out string v) ? v : null;
        public RETURN_CODE emv_setApplicationData(byte[] p0, byte[] p1, string p2) => (p0 != null && p0.Length > 0 ? p0 : Common.getByteArray(Tag(p1, "9F06"))) is byte[] aid && aid.Length > 0 ? Put(p2, K("emv_ApplicationData", aid), p1) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE ctls_setApplicationData(byte[] p0, string p1) => Tag(p0, "9F06") is string aid ? Put(p1, K("ctls_ApplicationData", aid), p0) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE emv_setCAPK(byte[] p0, string p1) => p0 != null && p0.Length >= 6 ? Put(p1, K("emv_CAPK", p0.Take(6).ToArray()), p0) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE ctls_setCAPK(byte[] p0, string p1) => p0 != null && p0.Length >= 6 ? Put(p1, K("ctls_CAPK", p0.Take(6).ToArray()), p0) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE ctls_setConfigurationGroup(byte[] p0, string p1) => Tag(p0, "FFE4") is string g ? Put(p1, K("ctls_ConfigurationGroup", Convert.ToInt32(g, 16)), p0) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE emv_setCRL(byte[] p0, string p1) => p0 == null || p0.Length == 0 || p0.Length % 9 != 0 ? RETURN_CODE.RETURN_CODE_INVALID_ARG : On(p1, r => { foreach (var c in p0.Chunk(9)) r.memory[K("emv_CRL", c)] = Sim.From(c); return OK; });
        public RETURN_CODE emv_removeCRL(byte[] p0, string p1) => On(p1, r => { foreach (var c in (p0 ?? new byte[0]).Chunk(9)) r.memory.Remove(K("emv_CRL", c)); return OK; });
        public RETURN_CODE emv_setException(byte[] p0, string p1) => p0 == null || p0.Length == 0 || p0.Length % 12 != 0 ? RETURN_CODE.RETURN_CODE_INVALID_ARG : Put(p1, K("emv_Exception", p0), p0);
        public RETURN_CODE emv_removeAllExceptions(string p0) => Del(p0, "emv_Exception", true);

        /// <summary>The key parts of every subject stored under a prefix ("emv_CAPK" -> each RID+index).</summary>
        static RETURN_CODE Keys(string ident, string prefix, out List<byte[]> keys)
        {
            var found = new List<byte[]>();
            var rc = On(ident, r => { found.AddRange(r.memory.Properties().Where(p => p.Name.StartsWith(prefix + ":")).Select(p => Common.getByteArray(p.Name.Substring(prefix.Length + 1)))); return found.Count == 0 ? RETURN_CODE.RETURN_CODE_NO_DATA : OK; });
            keys = found;
            return rc;
        }
        static RETURN_CODE List(string ident, string prefix, ref byte[][] v) { var rc = Keys(ident, prefix, out var k); if (rc == OK) v = k.ToArray(); return rc; }
        static RETURN_CODE Concat(string ident, string prefix, ref byte[] v) { var rc = Keys(ident, prefix, out var k); if (rc == OK) v = k.SelectMany(x => x).ToArray(); return rc; }
        public RETURN_CODE emv_retrieveAIDList(ref byte[][] p0, string p1) => List(p1, "emv_ApplicationData", ref p0);
        public RETURN_CODE device_retrieveAIDList(ref byte[][] p0, string p1) => List(p1, "emv_ApplicationData", ref p0);
        public RETURN_CODE ctls_retrieveAIDList(ref byte[][] p0, string p1) => List(p1, "ctls_ApplicationData", ref p0);
        public RETURN_CODE emv_retrieveCAPKList(ref byte[] p0, string p1) => Concat(p1, "emv_CAPK", ref p0);
        public RETURN_CODE ctls_retrieveCAPKList(ref byte[] p0, string p1) => Concat(p1, "ctls_CAPK", ref p0);
        public RETURN_CODE emv_retrieveCRLList(ref byte[] p0, string p1) => Concat(p1, "emv_CRL", ref p0);
        // CRL status from the CRLs stored: version (none kept: 0), number of records, size of a record, 4 bytes each.
        public RETURN_CODE emv_getCRLStatus(ref byte[] p0, string p1) { var rc = Keys(p1, "emv_CRL", out var k); if (rc == OK) p0 = new byte[4].Concat(Common.getByteArray(k.Count.ToString("X8") + k[0].Length.ToString("X8"))).ToArray(); return rc; }
        public RETURN_CODE emv_retrieveExceptionList(ref byte[] p0, string p1) => Concat(p1, "emv_Exception", ref p0);
        public RETURN_CODE ctls_getAllConfigurationGroups(out byte[][] p0, string p1)
        {
            var groups = new List<byte[]>();
            var rc = On(p1, r => { groups.AddRange(r.memory.Properties().Where(p => p.Name.StartsWith("ctls_ConfigurationGroup:")).Select(p => To<byte[]>(p.Value))); return groups.Count == 0 ? RETURN_CODE.RETURN_CODE_NO_DATA : OK; });
            p0 = groups.ToArray();
            return rc;
        }

        // Settings by function id.
        RETURN_CODE GetOne<T>(string ident, string key, ref T v) { var rc = Get(ident, key, 1, out var t); if (t != null) v = To<T>(t[0]); return rc; }
        public RETURN_CODE icc_setSetting(byte p0, byte p1, string p2) => Put(p2, K("icc_Setting", p0), p1);
        public RETURN_CODE icc_getSetting(byte p0, ref byte p1, string p2) => GetOne(p2, K("icc_Setting", p0), ref p1);
        public RETURN_CODE icc_setSettings(byte p0, byte[] p1, string p2) => Put(p2, K("icc_Settings", p0), p1);
        public RETURN_CODE icc_getSettings(byte p0, ref byte[] p1, string p2) => GetOne(p2, K("icc_Settings", p0), ref p1);
        public RETURN_CODE msr_setSetting(byte p0, byte p1, string p2) => Put(p2, K("msr_Setting", p0), p1);
        public RETURN_CODE msr_getSetting(byte p0, ref byte p1, string p2) => GetOne(p2, K("msr_Setting", p0), ref p1);
        public RETURN_CODE msr_setSettings(byte p0, byte[] p1, string p2) => Put(p2, K("msr_Settings", p0), p1);
        public RETURN_CODE msr_getSettings(byte p0, ref byte[] p1, string p2) => GetOne(p2, K("msr_Settings", p0), ref p1);
        // MSR options kept as the reader reports them: one bit a track; the function status [enabled, buffer mode, notification].
        static byte Bits(params bool[] on) => (byte)on.Select((b, i) => b ? 1 << i : 0).Sum();
        RETURN_CODE Status(string ident, string action, int at, params bool[] v) => On(ident, r =>
        {
            Log(r, action, v.Cast<object>().ToArray());
            var s = r.memory["msr_FunctionStatus"] as JArray ?? new JArray(false, false, false);
            for (int i = 0; i < v.Length; i++) s[at + i] = v[i];
            r.memory["msr_FunctionStatus"] = s;
            return OK;
        });
        // Tags: added tags replace the same tags and keep the others; a tag list gives only its tags (all of them when it is empty).
        static byte[] AddTags(byte[] tlv, byte[] add) { var d = Common.processTLVUnencrypted(tlv, false); foreach (var e in Common.processTLVUnencrypted(add, false)) d[e.Key] = e.Value; return Common.Encode(d.Select(e => (Common.getByteArray(e.Key), Common.getByteArray(e.Value)))); }
        static byte[] Only(byte[] tlv, byte[] list) { var want = Common.Tags(list); return want.Count == 0 || tlv == null ? tlv : Common.Encode(Common.Tlv(tlv).Where(e => want.Contains(Common.getHexStringFromBytes(e.tag)))); }
        // Transactions report the amounts given (cents, BCD) in tags 9F02 / 9F03, also kept in the stored card; a completion with a response code other than "00" (3030)
        // reports its stored event (else the card) as declined.
        static Action<SimReader, JToken> Amounts(byte[] tags) => (r, ev) => { foreach (var t in new[] { ev, r.memory["card"] }.Where(e => e != null).SelectMany(e => e.SelectTokens("$..emv_unencryptedTags")).OfType<JValue>().ToList()) t.Value = Common.getHexStringFromBytes(AddTags(To<byte[]>(t), tags)); };
        static Action<SimReader, JToken> Amounts(double amount, double other) => Amounts(Common.getByteArray("9F0206" + ((long)Math.Round(amount * 100)).ToString("D12") + "9F0306" + ((long)Math.Round(other * 100)).ToString("D12")));
        static bool Approving(byte[] code) => Common.getHexStringFromBytes(code) is "" or "3030";
        static void Declined(SimReader r, JToken ev) => (ev is JArray a ? a.Last : ev)["emv_resultCode"] = Sim.From(EMV_RESULT_CODE.EMV_RESULT_CODE_DECLINED);
        public RETURN_CODE msr_getTerminalData(byte[] p0, ref byte[] p1, string p2) { var rc = GetOne(p2, "msr_TerminalData", ref p1); if (rc == OK) p1 = Only(p1, p0); return rc; }
        public RETURN_CODE emv_trySetTerminalData(byte[] p0, ref byte[] p1, ref byte[] p2, bool p3, string p4) { p1 = new byte[0]; p2 = new byte[0]; return Put(p4, "emv_TerminalData", p0); }
        public RETURN_CODE ctls_trySetTerminalData(byte[] p0, ref byte[] p1, ref byte[] p2, string p3) { p1 = new byte[0]; p2 = new byte[0]; return Put(p3, "ctls_TerminalData", p0); }

        // The last transaction's result: what is stored under "card" (buffered MSR data: "msr_MSRData", the last swipe in buffer mode, which msr_clearMSRData removes).
        public RETURN_CODE device_getTransactionResults(ref IDTTransactionData p0, string p1) => GetOne(p1, "card", ref p0);
        static void Buffered(SimReader r, JToken ev) { if ((bool?)r.memory["msr_FunctionStatus"]?[1] == true) r.memory["msr_MSRData"] = ev is JArray a ? a.Last : ev; }
        public RETURN_CODE msr_getMSRData(ref IDTTransactionData p0, string p1) => GetOne(p1, "msr_MSRData", ref p0);
        public RETURN_CODE emv_retrieveTransactionResult(byte[] p0, ref IDTTransactionData p1, string p2) { var rc = GetOne(p2, "card", ref p1); if (rc == OK) { p1.emv_unencryptedTags = Only(p1.emv_unencryptedTags, p0); p1.emv_encryptedTags = Only(p1.emv_encryptedTags, p0); p1.emv_maskedTags = Only(p1.emv_maskedTags, p0); } return rc; }

        // Raw commands: reply stored under "VivoCommand:CCSS[:data]" (command, sub-command in hex) or "DataCommand:<command hex>".
        RETURN_CODE Vivo(string ident, int cmd, int sub, byte[] data, ref byte[] resp)
        {
            string key = K("VivoCommand", cmd.ToString("X2") + sub.ToString("X2")), sent = data != null && data.Length > 0 ? K(key, data) : key;
            JToken reply = null;
            // The log keeps the bytes sent; replies stored as an array are the reader's next answers, one a call (the last one stays).
            var rc = On(ident, r => { Log(r, sent); reply = r.memory[sent] ?? r.memory[key]; if (reply is JArray q && q.Count > 1) { reply = q[0]; q.RemoveAt(0); } return OK; });
            resp = To<byte[]>(reply?.DeepClone());
            return rc;
        }
        public RETURN_CODE device_sendVivoCommandP2(int p0, int p1, byte[] p2, ref byte[] p3, string p4) => Vivo(p4, p0, p1, p2, ref p3);
        public RETURN_CODE device_sendVivoCommandP2_ext(byte p0, byte p1, byte[] p2, ref byte[] p3, int p4, bool p5, string p6) => Vivo(p6, p0, p1, p2, ref p3);
        public RETURN_CODE device_sendVivoCommandP3_ext(byte p0, byte p1, byte[] p2, ref byte[] p3, int p4, bool p5, string p6) => Vivo(p6, p0, p1, p2, ref p3);
        public RETURN_CODE device_sendVivoCommandP4_ext(byte p0, byte p1, byte[] p2, ref byte[] p3, int p4, bool p5, string p6) => Vivo(p6, p0, p1, p2, ref p3);
        public RETURN_CODE device_sendDataCommand(string p0, bool p1, ref byte[] p2) => device_sendDataCommand_ext(p0, p1, ref p2, 0, false, "");
        public RETURN_CODE device_sendDataCommand_ext(string p0, bool p1, ref byte[] p2, int p3, bool p4, string p5)
        {
            var rc = Cmd(p5, K("DataCommand", Common.getByteArray(p0)), 1, out var v);
            p2 = To<byte[]>(At(v, 0));
            // a reader with nothing to say lets the caller's timeout run out (unless no response is expected)
            if (rc == OK && v == null && p3 > 0 && !p4) { System.Threading.Thread.Sleep(p3); rc = RETURN_CODE.RETURN_CODE_NO_DATA; }
            return rc;
        }

        // Files: "file:<path>" holds {size, time}.
        static string FileKey(string dir, string name, bool sd) => "file:" + (sd ? "sd/" : "") + Path.Combine(dir ?? "", name ?? "").Replace('\\', '/').TrimStart('/');
        public RETURN_CODE device_transferFile(string p0, byte[] p1, bool p2, string p3) => Progress(p3, "device_transferFile", p1, FIRMWARE_TYPE.FIRMWARE_UNASSIGNED, Transfer.File, r => r.memory[FileKey("", p0, p2)] = new JObject { ["size"] = p1.Length, ["time"] = DateTime.Now.ToString("yyyyMMddHHmmss") });
        public RETURN_CODE device_deleteFile(string p0, bool p1, string p2) => On(p2, r => r.memory.Remove(FileKey("", p0, p1)) ? OK : RETURN_CODE.RETURN_CODE_NO_DATA);
        public RETURN_CODE device_queryFile(string p0, string p1, bool p2, ref bool p3, ref string p4, ref int p5, string p6)
        {
            JToken f = null;
            var rc = On(p6, r => { f = r.memory[FileKey(p0, p1, p2)]?.DeepClone(); return OK; });
            p3 = f != null;
            if (f != null) { p4 = (string)f["time"]; p5 = (int)f["size"]; }
            return rc;
        }
        public RETURN_CODE device_listDirectory(object p0, bool p1, bool p2, ref string p3, string p4)
        {
            string prefix = FileKey(p0 as string, "", p2);
            string list = null;
            var rc = On(p4, r => { list = string.Join(",", r.memory.Properties().Select(p => p.Name).Where(n => n.StartsWith(prefix) && (p2 || !n.StartsWith("file:sd/"))).Select(n => n.Substring(prefix.Length))); return OK; });
            p3 = list ?? p3;
            return rc;
        }

        // Firmware updates and transfers: read the given bytes, report progress through the callback, then success.
        enum Transfer { Firmware, Zip, File, Callback }
        RETURN_CODE Progress(string ident, string member, byte[] bytes, FIRMWARE_TYPE type, Transfer kind, Action<SimReader> done = null, FirmwareUpdateCallback cb = null) => On(ident, r =>
        {
            if (bytes == null || bytes.Length == 0) return RETURN_CODE.RETURN_CODE_INVALID_ARG;
            Log(r, member, type, bytes.Length);
            int total = Math.Min(16, (bytes.Length + 1023) / 1024);
            void Report(DeviceState s, RETURN_CODE rc, byte[] d = null)
            {
                if (kind == Transfer.Callback) { var k = r.ident; Sim.Queue(() => cb?.Invoke(d, rc, k)); }
                else Sim.Post(r, s, d, null, null, rc);
            }
            if (kind != Transfer.File) r.memory["infirmwareUpdate"] = true;
            if (kind == Transfer.Zip) Report(DeviceState.FirmwareFromZipStart, OK);
            Report(kind == Transfer.File ? DeviceState.FIRMWARE_FILE_TRANSFER : DeviceState.PROGRESS,
                kind == Transfer.File ? RETURN_CODE.FILE_TRANSFER_START : kind == Transfer.Callback ? RETURN_CODE.RETURN_CODE_DO_START_FIRMWARE_UPDATE : RETURN_CODE.FIRMWARE_UPDATE_START);
            for (int i = 1; i <= total; i++)
            {
                int sent = (int)((long)bytes.Length * i / total);
                if (kind == Transfer.File) Report(DeviceState.FIRMWARE_FILE_TRANSFER, RETURN_CODE.PROGRESS_FILE_TRANSFER, new[] { (byte)(sent >> 16), (byte)(sent >> 8), (byte)sent, (byte)(bytes.Length >> 16), (byte)(bytes.Length >> 8), (byte)bytes.Length });
                else Report(DeviceState.PROGRESS, kind == Transfer.Callback ? RETURN_CODE.RETURN_CODE_RESEND_BLOCK : RETURN_CODE.RETURN_CODE_WAITING_FOR_DATA_LIVECD, new[] { (byte)(i >> 8), (byte)i, (byte)(total >> 8), (byte)total, (byte)type });
            }
            done?.Invoke(r);
            if (kind != Transfer.File) r.memory["infirmwareUpdate"] = false;
            if (kind == Transfer.File) Report(DeviceState.FIRMWARE_FILE_TRANSFER, RETURN_CODE.FILE_TRANSFER_SUCCESS);
            else if (kind == Transfer.Zip) Report(DeviceState.FirmwareFromZipComplete, OK);
            else { Report(DeviceState.PROGRESS, kind == Transfer.Callback ? RETURN_CODE.RETURN_CODE_DO_PROCESS_FIRMWARE_UPDATE : RETURN_CODE.FIRMWARE_UPDATE_INPROGRESS); Report(DeviceState.PROGRESS, OK); }
            return OK;
        });
        static byte[] ReadFile(string path) => path != null && File.Exists(path) ? File.ReadAllBytes(path) : null;
        public RETURN_CODE device_updateFirmware(byte[] p0, string p1, int p2, object p3, string p4) => Progress(p4, "device_updateFirmware", p0, FIRMWARE_TYPE.DEVICE_APP, Transfer.Firmware);
        public RETURN_CODE device_updateDeviceFirmware(byte[] p0, string p1) => Progress(p1, "device_updateDeviceFirmware", p0, FIRMWARE_TYPE.DEVICE_APP, Transfer.Firmware);
        public RETURN_CODE device_updateFirmwareType(FIRMWARE_TYPE p0, byte[] p1, string p2) => Progress(p2, "device_updateFirmwareType", p1, p0, Transfer.Firmware);
        public RETURN_CODE device_updateFirmwareFromZip(byte[] p0, string p1) => Progress(p1, "device_updateFirmwareFromZip", p0, FIRMWARE_TYPE.DEVICE_APP, Transfer.Zip);
        public RETURN_CODE device_updateDeviceFromManifest(string p0, string p1) => Progress(p1, "device_updateDeviceFromManifest", ReadFile(p0), FIRMWARE_TYPE.DEVICE_APP, Transfer.Zip);
        public RETURN_CODE device_updateFirmwareIP(string p0, int p1, FirmwareUpdateCallback p2, string p3) => Progress(p3, "device_updateFirmwareIP", ReadFile(p0), FIRMWARE_TYPE.DEVICE_APP, Transfer.Callback, null, p2);
        public RETURN_CODE device_rrcDownloadApp(string p0, byte[] p1, string p2) => Progress(p2, "device_rrcDownloadApp", p1, FIRMWARE_TYPE.DEVICE_APP, Transfer.File, r => r.memory[K("device_rrcApp", p0)] = p1.Length);

        // Configuration (ViVOconfig): writes keep the file under "device_Configuration"; verify compares; read copies it to memory.
        RETURN_CODE Configure(string ident, byte[] bytes, VC_OPERATION_TYPE op) => bytes == null ? RETURN_CODE.RETURN_CODE_INVALID_ARG : On(ident, r =>
        {
            string text = Encoding.UTF8.GetString(bytes);
            Log(r, "device_sendConfiguration", op, bytes.Length);
            RETURN_CODE rc = op == VC_OPERATION_TYPE.VC_OPERATION_VERIFY
                ? ((string)r.memory["device_Configuration"] == text ? RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_VERIFY_SUCCESS : RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_VERIFY_FAILED)
                : RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_WRITE_SUCCESS;
            if (op != VC_OPERATION_TYPE.VC_OPERATION_VERIFY) r.memory["device_Configuration"] = text;
            Sim.Post(r, DeviceState.DV_UPLOAD_MESSAGE, Encoding.UTF8.GetBytes(errorCode.getErrorString(rc) + "\r\n"), null, null, rc);
            return OK;
        });
        public RETURN_CODE device_sendConfiguration(string p0, VC_OPERATION_TYPE p1, bool p2, string p3, bool p4) => Configure(p3, ReadFile(p0), p1);
        public RETURN_CODE device_sendConfigurationFromZip(byte[] p0, string p1, VC_OPERATION_TYPE p2, bool p3, string p4, bool p5) => Configure(p4, p0, p2);
        public RETURN_CODE device_readConfigurationToMemory(string p0, InstallRules p1, List<DeviceCommand> p2, string p3, bool p4) => On(p3, r =>
        {
            var cfg = r.memory["device_Configuration"];
            var rc = cfg == null ? RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_READ_FAILED : RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_READ_SUCCESS;
            if (cfg != null) r.memory["device_ConfigurationFromMemory"] = cfg.DeepClone();
            Log(r, "device_readConfigurationToMemory", p0, p1);
            Sim.Post(r, DeviceState.DV_UPLOAD_MESSAGE, Encoding.UTF8.GetBytes(errorCode.getErrorString(rc) + "\r\n"), null, null, rc);
            return OK;
        });

        // The reader's log ("device_log"), handed to the given callback.
        public RETURN_CODE device_logRead(LogReadCallback p0, string p1) => On(p1, r => { if (r.memory["device_log"] is JToken l) { string s = (string)l, k = r.ident; Sim.Queue(() => p0?.Invoke(s, k)); return OK; } return RETURN_CODE.RETURN_CODE_NO_DATA; });
        public RETURN_CODE device_logClear(string p0) => Del(p0, "device_log", false);
    }
}
