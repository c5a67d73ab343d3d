// Stand-in for the ID TECH Universal SDK: the reader's displays (line LCD, graphic screens and their objects) and FeliCa card blocks,
// kept in the reader's memory so that what one call creates or writes, the next call finds.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace IDTechSDK
{
    public partial class IDT_Device
    {
        static RETURN_CODE NoData => RETURN_CODE.RETURN_CODE_NO_DATA;
        static RETURN_CODE BadArg => RETURN_CODE.RETURN_CODE_INVALID_ARG;

        // Line LCD: a line shows "lcd_Display:<line>"; saved prompts are "lcd_Prompt:<number>"; line 0 is the whole display.
        public RETURN_CODE lcd_displayMessage(int p0, string p1, string p2) => Put(p2, K("lcd_Display", p0), p1);
        public RETURN_CODE lcd_savePrompt(int p0, string p1, string p2) => Put(p2, K("lcd_Prompt", p0), p1);
        public RETURN_CODE lcd_displayPrompt(int p0, int p1, string p2) => On(p2, r => r.memory[K("lcd_Prompt", p0)] is JToken t ? Set(r, K("lcd_Display", p1), t.DeepClone()) : NoData);
        public RETURN_CODE lcd_clearDisplay(int p0, string p1) => Del(p1, p0 == 0 ? "lcd_Display" : K("lcd_Display", p0), p0 == 0);
        public RETURN_CODE lcd_clearAllLines(string p0) => Del(p0, "lcd_Display", true);
        public RETURN_CODE lcd_enableBacklight(bool p0, string p1) => Put(p1, "lcd_BacklightStatus", p0);
        static RETURN_CODE Set(SimReader r, string subject, JToken v) { r.memory[subject] = v; return OK; }

        // Graphic screens: "lcd_Screens" = { name: { id, objects: { name: { id, type, … } } } }; "lcd_ActiveScreen"; "lcd_ScreenInfo" a stored copy.
        static JObject Screens(SimReader r) => r.memory["lcd_Screens"] as JObject ?? (JObject)(r.memory["lcd_Screens"] = new JObject());
        static JObject Screen(SimReader r, string name) => name == null ? null : Screens(r)[name] as JObject;
        static ushort NextId(JObject items) => (ushort)(items.PropertyValues().Select(t => (int)t["id"]).DefaultIfEmpty(0).Max() + 1);
        static RETURN_CODE NewScreen(string ident, string member, string from, string name, out ushort id)
        {
            ushort got = 0;
            var rc = On(ident, r =>
            {
                Log(r, member, from == null ? new object[] { name } : new object[] { from, name });
                JObject all = Screens(r), copy = from == null ? new JObject() : Screen(r, from)?["objects"]?.DeepClone() as JObject;
                if (copy == null) return NoData;
                if (string.IsNullOrEmpty(name) || all[name] != null) return BadArg;
                all[name] = new JObject { ["id"] = got = NextId(all), ["objects"] = copy };
                return OK;
            });
            id = got;
            return rc;
        }
        public RETURN_CODE lcd_createScreen(string p0, out ushort p1, string p2) => NewScreen(p2, "lcd_createScreen", null, p0, out p1);
        public RETURN_CODE lcd_cloneScreen(string p0, string p1, out ushort p2, string p3) => NewScreen(p3, "lcd_cloneScreen", p0, p1, out p2);
        public RETURN_CODE lcd_destroyScreen(string p0, string p1) => On(p1, r =>
        {
            if (Screen(r, p0) == null) return NoData;
            Screens(r).Remove(p0);
            if ((string)r.memory["lcd_ActiveScreen"] == p0) r.memory.Remove("lcd_ActiveScreen");
            return OK;
        });
        public RETURN_CODE lcd_showScreen(string p0, string p1) => On(p1, r => Screen(r, p0) == null ? NoData : Set(r, "lcd_ActiveScreen", p0));
        public RETURN_CODE lcd_storeScreenInfo(string p0) => On(p0, r => Set(r, "lcd_ScreenInfo", Screens(r).DeepClone()));
        public RETURN_CODE lcd_loadScreenInfo(string p0) => On(p0, r => r.memory["lcd_ScreenInfo"] is JObject s ? Set(r, "lcd_Screens", s.DeepClone()) : NoData);
        public RETURN_CODE lcd_clearScreenInfo(string p0) => Del(p0, "lcd_ScreenInfo", false);

        /// <summary>Runs f over the reader's screens; its results are handed out only on success.</summary>
        static RETURN_CODE Query<T>(string ident, Func<SimReader, T> f, Action<T> give)
        {
            T got = default(T);
            var rc = On(ident, r => { got = f(r); return got == null ? NoData : OK; });
            if (rc == OK) give(got);
            return rc;
        }
        public RETURN_CODE lcd_getAllScreens(ref byte p0, ref Dictionary<ushort, string> p1, string p2)
        {
            byte n = 0; Dictionary<ushort, string> d = null;
            var rc = Query(p2, r => Screens(r).Properties().ToDictionary(s => (ushort)s.Value["id"], s => s.Name), x => { n = (byte)x.Count; d = x; });
            if (rc == OK) { p0 = n; p1 = d; }
            return rc;
        }
        public RETURN_CODE lcd_getAllObjects(string p0, ref byte p1, ref Dictionary<ushort, string> p2, string p3)
        {
            byte n = 0; Dictionary<ushort, string> d = null;
            var rc = Query(p3, r => (Screen(r, p0)?["objects"] as JObject)?.Properties().ToDictionary(o => (ushort)o.Value["id"], o => o.Name), x => { n = (byte)x.Count; d = x; });
            if (rc == OK) { p1 = n; p2 = d; }
            return rc;
        }
        public RETURN_CODE lcd_queryScreenbyName(string p0, ref byte p1, string p2) { byte f = 0; var rc = Query(p2, r => Screen(r, p0) != null, x => f = (byte)(x ? 1 : 0)); if (rc == OK) p1 = f; return rc; }
        public RETURN_CODE lcd_queryScreenbyID(ushort p0, ref byte p1, ref string p2, string p3)
        {
            string name = null;
            var rc = Query(p3, r => Screens(r).Properties().Where(s => (ushort)s.Value["id"] == p0).Select(s => s.Name).DefaultIfEmpty("").First(), x => name = x);
            if (rc == OK) { p1 = (byte)(name.Length > 0 ? 1 : 0); p2 = name; }
            return rc;
        }
        /// <summary>The names of the screens holding an object that matches.</summary>
        static RETURN_CODE Holding(string ident, Func<JProperty, bool> match, ref byte count, ref List<string> screens)
        {
            List<string> found = null;
            var rc = Query(ident, r => Screens(r).Properties().Where(s => ((JObject)s.Value["objects"]).Properties().Any(match)).Select(s => s.Name).ToList(), x => found = x);
            if (rc == OK) { count = (byte)found.Count; screens = found; }
            return rc;
        }
        public RETURN_CODE lcd_queryObjectbyName(string p0, ref byte p1, ref List<string> p2, string p3) => Holding(p3, o => o.Name == p0, ref p1, ref p2);
        public RETURN_CODE lcd_queryObjectbyID(ushort p0, ref byte p1, ref List<string> p2, string p3) => Holding(p3, o => (ushort)o.Value["id"] == p0, ref p1, ref p2);

        // Objects on a screen: added under their name with a new ID (the screen must exist, the name be free), updated and removed by name.
        // Without a screen, on the active screen; without a name, named by the new ID (Display Text / Display Button).
        static RETURN_CODE AddObject(string ident, string screen, string name, JObject fields, ref lcdItem item)
        {
            lcdItem got = null;
            var rc = On(ident, r =>
            {
                Log(r, "lcd_add" + fields["type"], screen, name, fields);
                screen ??= (string)r.memory["lcd_ActiveScreen"];
                var objects = Screen(r, screen)?["objects"] as JObject;
                if (objects == null) return NoData;
                name ??= NextId(objects).ToString();
                if (string.IsNullOrEmpty(name) || objects[name] != null) return BadArg;
                fields["id"] = NextId(objects);
                objects[name] = fields;
                got = new lcdItem { screenID = (int)Screen(r, screen)["id"], objectID = (int)fields["id"] };
                return OK;
            });
            if (got != null) item = got;
            return rc;
        }
        public RETURN_CODE lcd_addButton(string p0, string p1, byte p2, byte p3, ushort p4, ushort p5, string p6, ref lcdItem p7, object p8, string p9) => AddObject(p9, p0, p1, new JObject { ["type"] = "Button", ["buttonType"] = p2, ["alignment"] = p3, ["x"] = p4, ["y"] = p5, ["label"] = p6 }, ref p7);
        public RETURN_CODE lcd_addText(string p0, string p1, byte p2, ushort p3, ushort p4, ushort p5, ushort p6, byte p7, byte[] p8, string p9, ref lcdItem p10, string p11) => AddObject(p11, p0, p1, new JObject { ["type"] = "Text", ["alignment"] = p2, ["x"] = p3, ["y"] = p4, ["width"] = p5, ["height"] = p6, ["font"] = p7, ["color"] = Sim.From(p8), ["label"] = p9 }, ref p10);
        public RETURN_CODE lcd_addImage(string p0, string p1, byte p2, ushort p3, ushort p4, string p5, ref lcdItem p6, string p7) => AddObject(p7, p0, p1, new JObject { ["type"] = "Image", ["alignment"] = p2, ["x"] = p3, ["y"] = p4, ["image"] = p5 }, ref p6);
        public RETURN_CODE lcd_addLED(string p0, string p1, byte p2, ushort p3, ushort p4, out lcdItem p5, byte[] p6, string p7) { p5 = new lcdItem(); return AddObject(p7, p0, p1, new JObject { ["type"] = "LED", ["alignment"] = p2, ["x"] = p3, ["y"] = p4, ["led"] = Sim.From(p6) }, ref p5); }
        public RETURN_CODE lcd_addEthernet(string p0, string p1, byte p2, ushort p3, ushort p4, out lcdItem p5, string p6) { p5 = new lcdItem(); return AddObject(p6, p0, p1, new JObject { ["type"] = "Ethernet", ["alignment"] = p2, ["x"] = p3, ["y"] = p4 }, ref p5); }
        static RETURN_CODE Display(string ident, JObject fields, ref byte[] id) { var item = new lcdItem(); var rc = AddObject(ident, null, null, fields, ref item); if (rc == OK) id = new[] { (byte)(item.objectID >> 8), (byte)item.objectID }; return rc; }
        static RETURN_CODE Update(string ident, string screen, string name, JObject fields) => On(ident, r =>
        {
            if (!(Screen(r, screen)?["objects"]?[name] is JObject o)) return NoData;
            o.Merge(fields);
            return OK;
        });
        public RETURN_CODE lcd_updateLabel(string p0, string p1, string p2, string p3) => Update(p3, p0, p1, new JObject { ["label"] = p2 });
        public RETURN_CODE lcd_updateColor(string p0, string p1, byte[] p2, string p3) => Update(p3, p0, p1, new JObject { ["color"] = Sim.From(p2) });
        public RETURN_CODE lcd_updatePosition(string p0, string p1, byte p2, ushort p3, ushort p4, string p5) => Update(p5, p0, p1, new JObject { ["alignment"] = p2, ["x"] = p3, ["y"] = p4 });
        public RETURN_CODE lcd_removeItem(string p0, string p1, string p2) => On(p2, r => (Screen(r, p0)?["objects"] as JObject)?.Remove(p1) == true ? OK : NoData);

        // FeliCa: written blocks (16 bytes) are kept under "felica_Block:<service code>:<block>", or "felica_BlockWithMac:<block>";
        // a block list holds 2 bytes a block (the block number last), so it must be 2 x the number of blocks long.
        static List<int> Blocks(byte[] list, int n) => list != null && n > 0 && list.Length == n * 2 ? list.Chunk(2).Select(e => (int)e[1]).ToList() : null;
        static RETURN_CODE ReadBlocks(string ident, string subject, byte[] sv, int n, byte[] list, ref byte[] data)
        {
            var blocks = Blocks(list, n);
            byte[] got = null;
            var rc = blocks == null ? BadArg : On(ident, r =>
            {
                Log(r, subject, sv, n, list);
                var stored = blocks.Select(b => r.memory[K(subject, sv, b)]).ToList();
                if (stored.Contains(null)) return NoData;
                got = stored.SelectMany(x => To<byte[]>(x)).ToArray();
                return OK;
            });
            if (got != null) data = got;
            return rc;
        }
        public RETURN_CODE felica_write(byte[] p0, int p1, byte[] p2, byte[] p3, ref byte[] p4, string p5)
        {
            var blocks = Blocks(p2, p1);
            if (blocks == null || p3 == null || p3.Length != p1 * 16) return BadArg;
            return On(p5, r => { Log(r, "felica_write", p0, p1, p2, p3); for (int i = 0; i < p1; i++) r.memory[K("felica_Block", p0, blocks[i])] = Sim.From(p3.Skip(16 * i).Take(16).ToArray()); return OK; });
        }
        public RETURN_CODE felica_read(byte[] p0, int p1, byte[] p2, ref byte[] p3, string p4) => ReadBlocks(p4, "felica_Block", p0, p1, p2, ref p3);
        public RETURN_CODE felica_writeWithMac(int p0, byte[] p1, string p2) => p1 == null || p1.Length != 16 ? BadArg : Put(p2, K("felica_BlockWithMac", p0), p1);
        public RETURN_CODE felica_readWithMac(int p0, byte[] p1, ref byte[] p2, string p3) => ReadBlocks(p3, "felica_BlockWithMac", null, p0, p1, ref p2);
        public RETURN_CODE felica_authentication(byte[] p0, string p1) => Do(p1, "felica_authentication", p0);
        public RETURN_CODE felica_requestService(byte[] p0, ref byte[] p1, string p2) { var rc = Cmd(p2, K("felica_requestService", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE felica_SendCommand(byte[] p0, ref byte[] p1, string p2) { var rc = Cmd(p2, K("felica_SendCommand", p0), 1, out var v); p1 = v == null ? p1 : To<byte[]>(v[0]); return rc; }
    }
}
