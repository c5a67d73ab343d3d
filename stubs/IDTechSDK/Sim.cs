// Stand-in for the ID TECH Universal SDK: the simulated readers (readers.json), their memory and the callback thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IDTechSDK
{
    public delegate void SDKMessageCallback(IDT_DEVICE_Types type, DeviceState state, byte[] data, IDTTransactionData cardData, EMV_Callback emvCallback, RETURN_CODE transactionResultCode, string ident);
    public delegate void LogReadCallback(string log, string ip);
    public delegate void FirmwareUpdateCallback(byte[] data, RETURN_CODE transactionResultCode, string ident);

    /// <summary>One simulated reader: its ident, type, connection facts and memory (subject -> value).</summary>
    public class SimReader
    {
        public string ident;
        public IDT_DEVICE_Types type;
        public IDT_Device.connectionInfo info;
        public JObject memory = new JObject();
        internal JObject start = new JObject();   // the memory the readers file gave
        internal CancellationTokenSource pending;
    }

    /// <summary>The simulated readers. Tests may read or seed a reader's memory through Find(ident).memory.</summary>
    public static class Sim
    {
        static List<SimReader> readers;
        static readonly BlockingCollection<Action> events = new BlockingCollection<Action>();
        static Thread worker;
        internal static SDKMessageCallback callback;

        /// <summary>The attached readers, read once from the file IDTECH_READERS names, else readers.json beside the program.</summary>
        public static List<SimReader> Readers
        {
            get
            {
                if (readers != null) return readers;
                var list = new List<SimReader>();
                string path = Environment.GetEnvironmentVariable("IDTECH_READERS");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "readers.json");
                if (File.Exists(path))
                {
                    JToken root = JToken.Parse(File.ReadAllText(path));
                    foreach (JObject o in root is JArray a ? a : (JArray)root["readers"])
                    {
                        var r = new SimReader { ident = (string)o["ident"] ?? "" };
                        Enum.TryParse((string)o["type"], out r.type);
                        r.info = (IDT_Device.connectionInfo)Conv(o["connectionInfo"] ?? new JObject(), typeof(IDT_Device.connectionInfo));
                        r.info.type = r.type;
                        if (o["memory"] is JObject m) r.memory = (JObject)(r.start = m).DeepClone();
                        list.Add(r);
                    }
                }
                return readers = list;
            }
        }

        /// <summary>The reader an ident names: "" (or null) is the first attached reader.</summary>
        public static SimReader Find(string ident) => string.IsNullOrEmpty(ident) ? Readers.FirstOrDefault() : Readers.FirstOrDefault(r => r.ident == ident);

        /// <summary>Runs a report on the stand-in's own thread, in order.</summary>
        internal static void Queue(Action a)
        {
            lock (events)
            {
                if (worker == null)
                {
                    worker = new Thread(() => { foreach (var e in events.GetConsumingEnumerable()) { try { e(); } catch (Exception) { } } }) { IsBackground = true, Name = "IDTechSDK stand-in" };
                    worker.Start();
                }
            }
            events.Add(a);
        }

        /// <summary>Reports to the callback kept by setCallbackIP.</summary>
        public static void Post(SimReader r, DeviceState state, byte[] data = null, IDTTransactionData card = null, EMV_Callback emv = null, RETURN_CODE rc = RETURN_CODE.RETURN_CODE_DO_SUCCESS)
        {
            var cb = callback;
            if (cb != null && r != null) Queue(() => cb(r.type, state, data, card, emv, rc, r.ident));
        }

        /// <summary>Posts stored event(s): an object (or array of objects) with "state", "returnCode", "data" and IDTTransactionData / EMV_Callback fields.</summary>
        internal static void PostEvents(SimReader r, JToken ev)
        {
            foreach (JObject o in ev is JArray a ? a.OfType<JObject>() : new[] { (JObject)ev })
            {
                var state = Conv(o["state"] ?? "TRANSACTION_DATA", typeof(DeviceState));
                var rc = o["returnCode"] == null ? RETURN_CODE.RETURN_CODE_DO_SUCCESS : (RETURN_CODE)Conv(o["returnCode"], typeof(RETURN_CODE));
                var card = o.Properties().Any(p => typeof(IDTTransactionData).GetField(p.Name) != null) ? (IDTTransactionData)Conv(o, typeof(IDTTransactionData)) : null;
                var emv = o["emvCallback"] == null ? null : (EMV_Callback)Conv(o["emvCallback"], typeof(EMV_Callback));
                Post(r, (DeviceState)state, o["data"] == null ? null : (byte[])Conv(o["data"], typeof(byte[])), card, emv, rc);
            }
        }

        public static JToken From(object o)
        {
            switch (o)
            {
                case null: return JValue.CreateNull();
                case JToken t: return t;
                case byte[] b: return Common.getHexStringFromBytes(b);
                case byte[][] bb: return new JArray(bb.Select(x => Common.getHexStringFromBytes(x)));
                case Enum e: return e.ToString();
                default: return JToken.FromObject(o);
            }
        }

        /// <summary>Memory value to a member's type: bytes are hex text, enums their names or numbers, classes objects of their fields.</summary>
        public static object Conv(JToken t, Type ty)
        {
            if (t == null || t.Type == JTokenType.Null)
            {
                if (ty == typeof(string)) return "";
                if (ty.IsArray) return Array.CreateInstance(ty.GetElementType(), 0);
                if (ty.IsValueType) return Activator.CreateInstance(ty);
                return ty.GetConstructor(Type.EmptyTypes)?.Invoke(null);
            }
            if (ty == typeof(byte[])) return t is JArray ba ? ba.SelectMany(x => x.Type == JTokenType.String ? Common.getByteArray((string)x) : new[] { (byte)x }).ToArray() : Common.getByteArray(t.ToString());
            if (ty.IsArray) return ToArray(t, ty.GetElementType());
            if (ty.IsGenericType && ty.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(ty);
                foreach (var x in ToArray(t, ty.GetGenericArguments()[0])) l.Add(x);
                return l;
            }
            if (ty == typeof(string)) return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            if (ty.IsEnum) return t.Type == JTokenType.String && !char.IsDigit(((string)t)[0]) ? Enum.Parse(ty, (string)t) : Enum.ToObject(ty, Convert.ToInt64(Number(t)));
            if (ty.IsPrimitive && ty != typeof(bool) && t.Type == JTokenType.String) return Convert.ChangeType(Number(t), ty);
            if (ty == typeof(DateTime)) return t.ToObject<DateTime>();
            if (t is JObject o && !ty.IsPrimitive && !ty.IsGenericType)
            {
                var x = Activator.CreateInstance(ty);
                foreach (var p in o.Properties())
                {
                    var f = ty.GetField(p.Name);
                    if (f != null) f.SetValue(x, Conv(p.Value, f.FieldType));
                }
                return x;
            }
            return t.ToObject(ty);
        }

        static Array ToArray(JToken t, Type el)
        {
            var items = t is JArray a ? a.ToList() : new List<JToken> { t };
            var arr = Array.CreateInstance(el, items.Count);
            for (int i = 0; i < items.Count; i++) arr.SetValue(Conv(items[i], el), i);
            return arr;
        }

        static long Number(JToken t)
        {
            if (t.Type != JTokenType.String) return (long)t;
            string s = (string)t;
            return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt64(s.Substring(2), 16) : long.Parse(s);
        }
    }

    public partial class IDT_Device
    {
        static RETURN_CODE OK => RETURN_CODE.RETURN_CODE_DO_SUCCESS;

        /// <summary>Memory key: the subject, then each key part (bytes as hex), joined by ':'.</summary>
        internal static string K(string subject, params object[] parts) => string.Join(":", new[] { subject }.Concat(parts.Where(p => p != null).Select(p => p is byte[] b ? Common.getHexStringFromBytes(b) : Convert.ToString(p, System.Globalization.CultureInfo.InvariantCulture))));
        /// <summary>A stored value as T; a value that does not fit gives T's empty value rather than an exception in the caller.</summary>
        internal static T To<T>(JToken t) { try { return (T)Sim.Conv(t, typeof(T)); } catch (Exception) { return (T)Sim.Conv(null, typeof(T)); } }
        internal static JToken At(JToken[] v, int i) => v == null || i >= v.Length ? null : v[i];
        static JToken[] Split(JToken t, int n) => n == 1 ? new[] { t } : Enumerable.Range(0, n).Select(i => t is JArray a && i < a.Count ? a[i] : null).ToArray();

        /// <summary>Runs f on the reader the ident names (under its lock), or answers "no device".</summary>
        internal static RETURN_CODE On(string ident, Func<SimReader, RETURN_CODE> f)
        {
            var r = Sim.Find(ident);
            if (r == null) return RETURN_CODE.RETURN_CODE_NO_DEVICE;
            lock (r) return f(r);
        }

        /// <summary>Getter: what is stored under the subject, or RETURN_CODE_NO_DATA when nothing is.</summary>
        internal RETURN_CODE Get(string ident, string subject, int n, out JToken[] v)
        {
            JToken[] got = null;
            var rc = On(ident, r => { if (!r.memory.TryGetValue(subject, out JToken t)) return RETURN_CODE.RETURN_CODE_NO_DATA; got = Split(t.DeepClone(), n); return OK; });
            v = got;
            return rc;
        }

        /// <summary>Raw command: the reply stored under the key (member name and inputs), else under the member name, else success with an empty reply.</summary>
        internal RETURN_CODE Cmd(string ident, string key, int n, out JToken[] v)
        {
            JToken[] got = null;
            var rc = On(ident, r =>
            {
                Log(r, key);
                if (r.memory.TryGetValue(key, out JToken t) || r.memory.TryGetValue(key.Split(':')[0], out t)) got = Split(t.DeepClone(), n);
                return OK;
            });
            v = got;
            return rc;
        }

        /// <summary>Setter/save/add: stores the value(s) under the subject.</summary>
        internal RETURN_CODE Put(string ident, string subject, params object[] vals) => On(ident, r => { r.memory[subject] = vals.Length == 1 ? Sim.From(vals[0]) : new JArray(vals.Select(Sim.From)); return OK; });

        /// <summary>Remove/clear: deletes the subject, or every subject under a prefix.</summary>
        internal RETURN_CODE Del(string ident, string subject, bool prefix) => On(ident, r =>
        {
            foreach (var p in r.memory.Properties().Where(p => p.Name == subject || prefix && p.Name.StartsWith(subject + ":")).ToList()) p.Remove();
            return OK;
        });

        /// <summary>Action: records itself in the reader's "log" and succeeds; a reply stored under its name is posted as event(s).</summary>
        internal RETURN_CODE Do(string ident, string action, params object[] args) => On(ident, r =>
        {
            Log(r, action, args);
            if (r.memory[action] is JToken ev && (ev is JObject || ev is JArray a && a.First is JObject)) Sim.PostEvents(r, ev);
            return OK;
        });

        static void Log(SimReader r, string action, params object[] args)
        {
            var log = r.memory["log"] as JArray;
            if (log == null) r.memory["log"] = log = new JArray();
            log.Add(new JArray(new[] { (JToken)action }.Concat(args.Select(Sim.From))));
            while (log.Count > 200) log.RemoveAt(0);
        }

        /// <summary>Transaction, swipe, PIN or key entry: once started, reports the event stored under the member's name
        /// (else under the fallback subject, "card" for transactions) through the callback; waits for one until cancelled.</summary>
        internal RETURN_CODE Start(string ident, string member, string fallback, params object[] args) => Start(ident, member, fallback, null, args);

        /// <summary>Start, with shape given the reader and a copy of the event before it is reported.</summary>
        internal RETURN_CODE Start(string ident, string member, string fallback, Action<SimReader, JToken> shape, object[] args) => On(ident, r =>
        {
            Log(r, member, args);
            r.pending?.Cancel();
            var cts = r.pending = new CancellationTokenSource();
            Task.Run(async () =>
            {
                for (int i = 0; i < 6000 && !cts.IsCancellationRequested; i++)
                {
                    await Task.Delay(i == 0 ? (int?)r.memory["delayMs"] ?? 100 : 100);
                    lock (r)
                    {
                        if (cts.IsCancellationRequested) return;
                        JToken ev = r.memory[member] ?? (fallback == null ? null : r.memory[fallback]);
                        if (ev == null) continue;
                        if (r.pending == cts) r.pending = null;
                        if (shape != null) shape(r, ev = ev.DeepClone());
                        Sim.PostEvents(r, ev);
                        return;
                    }
                }
            });
            return OK;
        });

        /// <summary>Cancel: stops the pending transaction or entry, records itself and succeeds.</summary>
        internal RETURN_CODE Cancel(string ident, string member) => On(ident, r => { r.pending?.Cancel(); r.pending = null; Log(r, member); return OK; });
    }
}
