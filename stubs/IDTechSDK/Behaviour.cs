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
        public RETURN_CODE emv_setApplicationData(byte[] aidBytes, byte[] tlv, string ident) => (aidBytes != null && aidBytes.Length > 0 ? aidBytes : Common.getByteArray(Tag(tlv, "9F06"))) is byte[] aid && aid.Length > 0 ? Put(ident, K("emv_ApplicationData", aid), tlv) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE ctls_setApplicationData(byte[] tlv, string ident) => Tag(tlv, "9F06") is string aid ? Put(ident, K("ctls_ApplicationData", aid), tlv) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE emv_setCAPK(byte[] capk, string ident) => capk != null && capk.Length >= 6 ? Put(ident, K("emv_CAPK", capk.Take(6).ToArray()), capk) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE ctls_setCAPK(byte[] capk, string ident) => capk != null && capk.Length >= 6 ? Put(ident, K("ctls_CAPK", capk.Take(6).ToArray()), capk) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE ctls_setConfigurationGroup(byte[] tlv, string ident) => Tag(tlv, "FFE4") is string g ? Put(ident, K("ctls_ConfigurationGroup", Convert.ToInt32(g, 16)), tlv) : RETURN_CODE.RETURN_CODE_INVALID_ARG;
        public RETURN_CODE emv_setCRL(byte[] crl, string ident) => crl == null || crl.Length == 0 || crl.Length % 9 != 0 ? RETURN_CODE.RETURN_CODE_INVALID_ARG : On(ident, r => { foreach (var c in crl.Chunk(9)) r.memory[K("emv_CRL", c)] = Sim.From(c); return OK; });
        public RETURN_CODE emv_removeCRL(byte[] crl, string ident) => On(ident, r => { foreach (var c in (crl ?? new byte[0]).Chunk(9)) r.memory.Remove(K("emv_CRL", c)); return OK; });
        public RETURN_CODE emv_setException(byte[] exception, string ident) => exception == null || exception.Length == 0 || exception.Length % 12 != 0 ? RETURN_CODE.RETURN_CODE_INVALID_ARG : Put(ident, K("emv_Exception", exception), exception);
        public RETURN_CODE emv_removeAllExceptions(string ident) => Del(ident, "emv_Exception", true);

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
        public RETURN_CODE emv_retrieveAIDList(ref byte[][] aids, string ident) => List(ident, "emv_ApplicationData", ref aids);
        public RETURN_CODE device_retrieveAIDList(ref byte[][] aids, string ident) => List(ident, "emv_ApplicationData", ref aids);
        public RETURN_CODE ctls_retrieveAIDList(ref byte[][] aids, string ident) => List(ident, "ctls_ApplicationData", ref aids);
        public RETURN_CODE emv_retrieveCAPKList(ref byte[] capkIds, string ident) => Concat(ident, "emv_CAPK", ref capkIds);
        public RETURN_CODE ctls_retrieveCAPKList(ref byte[] capkIds, string ident) => Concat(ident, "ctls_CAPK", ref capkIds);
        public RETURN_CODE emv_retrieveCRLList(ref byte[] crl, string ident) => Concat(ident, "emv_CRL", ref crl);
        // CRL status from the CRLs stored: version (none kept: 0), number of records, size of a record, 4 bytes each.
        public RETURN_CODE emv_getCRLStatus(ref byte[] status, string ident) { var rc = Keys(ident, "emv_CRL", out var k); if (rc == OK) status = new byte[4].Concat(Common.getByteArray(k.Count.ToString("X8") + k[0].Length.ToString("X8"))).ToArray(); return rc; }
        public RETURN_CODE emv_retrieveExceptionList(ref byte[] exceptions, string ident) => Concat(ident, "emv_Exception", ref exceptions);
        public RETURN_CODE ctls_getAllConfigurationGroups(out byte[][] configs, string ident)
        {
            var groups = new List<byte[]>();
            var rc = On(ident, r => { groups.AddRange(r.memory.Properties().Where(p => p.Name.StartsWith("ctls_ConfigurationGroup:")).Select(p => To<byte[]>(p.Value))); return groups.Count == 0 ? RETURN_CODE.RETURN_CODE_NO_DATA : OK; });
            configs = groups.ToArray();
            return rc;
        }

        // Settings by function id.
        RETURN_CODE GetOne<T>(string ident, string key, ref T v) { var rc = Get(ident, key, 1, out var t); if (t != null) v = To<T>(t[0]); return rc; }
        public RETURN_CODE icc_setSetting(byte functionId, byte setting, string ident) => Put(ident, K("icc_Setting", functionId), setting);
        public RETURN_CODE icc_getSetting(byte functionId, ref byte setting, string ident) => GetOne(ident, K("icc_Setting", functionId), ref setting);
        public RETURN_CODE icc_setSettings(byte functionId, byte[] settings, string ident) => Put(ident, K("icc_Settings", functionId), settings);
        public RETURN_CODE icc_getSettings(byte functionId, ref byte[] settings, string ident) => GetOne(ident, K("icc_Settings", functionId), ref settings);
        public RETURN_CODE msr_setSetting(byte functionId, byte setting, string ident) => Put(ident, K("msr_Setting", functionId), setting);
        public RETURN_CODE msr_getSetting(byte functionId, ref byte setting, string ident) => GetOne(ident, K("msr_Setting", functionId), ref setting);
        public RETURN_CODE msr_setSettings(byte functionId, byte[] settings, string ident) => Put(ident, K("msr_Settings", functionId), settings);
        public RETURN_CODE msr_getSettings(byte functionId, ref byte[] settings, string ident) => GetOne(ident, K("msr_Settings", functionId), ref settings);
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
        public RETURN_CODE msr_getTerminalData(byte[] tags, ref byte[] tlv, string ident) { var rc = GetOne(ident, "msr_TerminalData", ref tlv); if (rc == OK) tlv = Only(tlv, tags); return rc; }
        public RETURN_CODE emv_trySetTerminalData(byte[] tlv, ref byte[] rejected, ref byte[] converted, bool option, string ident) { rejected = new byte[0]; converted = new byte[0]; return Put(ident, "emv_TerminalData", tlv); }
        public RETURN_CODE ctls_trySetTerminalData(byte[] tlv, ref byte[] rejected, ref byte[] updated, string ident) { rejected = new byte[0]; updated = new byte[0]; return Put(ident, "ctls_TerminalData", tlv); }

        // The last transaction's result: what is stored under "card" (buffered MSR data: "msr_MSRData", the last swipe in buffer mode, which msr_clearMSRData removes).
        public RETURN_CODE device_getTransactionResults(ref IDTTransactionData cardData, string ident) => GetOne(ident, "card", ref cardData);
        static void Buffered(SimReader r, JToken ev) { if ((bool?)r.memory["msr_FunctionStatus"]?[1] == true) r.memory["msr_MSRData"] = ev is JArray a ? a.Last : ev; }
        public RETURN_CODE msr_getMSRData(ref IDTTransactionData cardData, string ident) => GetOne(ident, "msr_MSRData", ref cardData);
        public RETURN_CODE emv_retrieveTransactionResult(byte[] tags, ref IDTTransactionData cardData, string ident) { var rc = GetOne(ident, "card", ref cardData); if (rc == OK) { cardData.emv_unencryptedTags = Only(cardData.emv_unencryptedTags, tags); cardData.emv_encryptedTags = Only(cardData.emv_encryptedTags, tags); cardData.emv_maskedTags = Only(cardData.emv_maskedTags, tags); } return rc; }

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
        public RETURN_CODE device_sendVivoCommandP2(int command, int subCommand, byte[] data, ref byte[] response, string ident) => Vivo(ident, command, subCommand, data, ref response);
        /// <summary>
        /// The timeout and noResponse arguments are ignored, and the reply comes at once from
        /// memory; the SDK sends the command to a reader and waits for its answer.
        /// </summary>
        public RETURN_CODE device_sendVivoCommandP2_ext(byte command, byte subCommand, byte[] data, ref byte[] response, int timeout, bool noResponse, string ident) => Vivo(ident, command, subCommand, data, ref response);
        public RETURN_CODE device_sendVivoCommandP3_ext(byte command, byte subCommand, byte[] data, ref byte[] response, int timeout, bool noResponse, string ident) => Vivo(ident, command, subCommand, data, ref response);
        public RETURN_CODE device_sendVivoCommandP4_ext(byte command, byte subCommand, byte[] data, ref byte[] response, int timeout, bool noResponse, string ident) => Vivo(ident, command, subCommand, data, ref response);
        public RETURN_CODE device_sendDataCommand(string command, bool option, ref byte[] response) => device_sendDataCommand_ext(command, option, ref response, 0, false, "");
        public RETURN_CODE device_sendDataCommand_ext(string command, bool option, ref byte[] response, int timeout, bool noResponse, string ident)
        {
            var rc = Cmd(ident, K("DataCommand", Common.getByteArray(command)), 1, out var v);
            response = To<byte[]>(At(v, 0));
            // a reader with nothing to say lets the caller's timeout run out (unless no response is expected)
            if (rc == OK && v == null && timeout > 0 && !noResponse) { System.Threading.Thread.Sleep(timeout); rc = RETURN_CODE.RETURN_CODE_NO_DATA; }
            return rc;
        }

        // Files: "file:<path>" holds {size, time}.
        static string FileKey(string dir, string name, bool sd) => "file:" + (sd ? "sd/" : "") + Path.Combine(dir ?? "", name ?? "").Replace('\\', '/').TrimStart('/');
        /// <summary>
        /// Only the file's size and time are kept, not its bytes, unlike the SDK, which sends the
        /// bytes to the reader.
        /// </summary>
        public RETURN_CODE device_transferFile(string fileName, byte[] data, bool sdCard, string ident) => Progress(ident, "device_transferFile", data, FIRMWARE_TYPE.FIRMWARE_UNASSIGNED, Transfer.File, r => r.memory[FileKey("", fileName, sdCard)] = new JObject { ["size"] = data.Length, ["time"] = DateTime.Now.ToString("yyyyMMddHHmmss") });
        public RETURN_CODE device_deleteFile(string fileName, bool sdCard, string ident) => On(ident, r => r.memory.Remove(FileKey("", fileName, sdCard)) ? OK : RETURN_CODE.RETURN_CODE_NO_DATA);
        public RETURN_CODE device_queryFile(string directory, string fileName, bool sdCard, ref bool exists, ref string time, ref int size, string ident)
        {
            JToken f = null;
            var rc = On(ident, r => { f = r.memory[FileKey(directory, fileName, sdCard)]?.DeepClone(); return OK; });
            exists = f != null;
            if (f != null) { time = (string)f["time"]; size = (int)f["size"]; }
            return rc;
        }
        public RETURN_CODE device_listDirectory(object directory, bool option, bool sdCard, ref string files, string ident)
        {
            string prefix = FileKey(directory as string, "", sdCard);
            string list = null;
            var rc = On(ident, r => { list = string.Join(",", r.memory.Properties().Select(p => p.Name).Where(n => n.StartsWith(prefix) && (sdCard || !n.StartsWith("file:sd/"))).Select(n => n.Substring(prefix.Length))); return OK; });
            files = list ?? files;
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
        /// <summary>
        /// fileName, value and signature are ignored here; only the firmware's length reaches the
        /// log and the progress events.
        /// </summary>
        public RETURN_CODE device_updateFirmware(byte[] firmware, string fileName, int value, object signature, string ident) => Progress(ident, "device_updateFirmware", firmware, FIRMWARE_TYPE.DEVICE_APP, Transfer.Firmware);
        public RETURN_CODE device_updateDeviceFirmware(byte[] firmware, string ident) => Progress(ident, "device_updateDeviceFirmware", firmware, FIRMWARE_TYPE.DEVICE_APP, Transfer.Firmware);
        public RETURN_CODE device_updateFirmwareType(FIRMWARE_TYPE type, byte[] firmware, string ident) => Progress(ident, "device_updateFirmwareType", firmware, type, Transfer.Firmware);
        public RETURN_CODE device_updateFirmwareFromZip(byte[] zip, string ident) => Progress(ident, "device_updateFirmwareFromZip", zip, FIRMWARE_TYPE.DEVICE_APP, Transfer.Zip);
        public RETURN_CODE device_updateDeviceFromManifest(string fileName, string ident) => Progress(ident, "device_updateDeviceFromManifest", ReadFile(fileName), FIRMWARE_TYPE.DEVICE_APP, Transfer.Zip);
        public RETURN_CODE device_updateFirmwareIP(string fileName, int value, FirmwareUpdateCallback callback, string ident) => Progress(ident, "device_updateFirmwareIP", ReadFile(fileName), FIRMWARE_TYPE.DEVICE_APP, Transfer.Callback, null, callback);
        public RETURN_CODE device_rrcDownloadApp(string appName, byte[] data, string ident) => Progress(ident, "device_rrcDownloadApp", data, FIRMWARE_TYPE.DEVICE_APP, Transfer.File, r => r.memory[K("device_rrcApp", appName)] = data.Length);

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
        public RETURN_CODE device_sendConfiguration(string fileName, VC_OPERATION_TYPE operation, bool abort, string ident, bool option) => Configure(ident, ReadFile(fileName), operation);
        public RETURN_CODE device_sendConfigurationFromZip(byte[] zip, string fileName, VC_OPERATION_TYPE operation, bool abort, string ident, bool option) => Configure(ident, zip, operation);
        public RETURN_CODE device_readConfigurationToMemory(string memo, InstallRules rules, List<DeviceCommand> commands, string ident, bool option) => On(ident, r =>
        {
            var cfg = r.memory["device_Configuration"];
            var rc = cfg == null ? RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_READ_FAILED : RETURN_CODE.RETURN_CODE_DO_CONFIGURATION_READ_SUCCESS;
            if (cfg != null) r.memory["device_ConfigurationFromMemory"] = cfg.DeepClone();
            Log(r, "device_readConfigurationToMemory", memo, rules);
            Sim.Post(r, DeviceState.DV_UPLOAD_MESSAGE, Encoding.UTF8.GetBytes(errorCode.getErrorString(rc) + "\r\n"), null, null, rc);
            return OK;
        });

        // The reader's log ("device_log"), handed to the given callback.
        public RETURN_CODE device_logRead(LogReadCallback callback, string ident) => On(ident, r => { if (r.memory["device_log"] is JToken l) { string s = (string)l, k = r.ident; Sim.Queue(() => callback?.Invoke(s, k)); return OK; } return RETURN_CODE.RETURN_CODE_NO_DATA; });
        public RETURN_CODE device_logClear(string ident) => Del(ident, "device_log", false);
    }
}
