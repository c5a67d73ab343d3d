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
        /// <summary>
        /// Keeps each display and FeliCa entry as a JSON value under a subject string in the
        /// reader's memory, and later calls read those entries back. A new screen or object gets an
        /// ID one above the highest ID among its siblings, starting at 1, so screens with IDs 1 and
        /// 4 give the next one 5. Reading a missing entry returns NO_DATA, and a malformed argument
        /// or a name already taken returns INVALID_ARG. The queries, object additions and FeliCa
        /// reads fill their ref or out results only when they return OK.
        /// </summary>
        static RETURN_CODE NoData => RETURN_CODE.RETURN_CODE_NO_DATA;
        static RETURN_CODE BadArg => RETURN_CODE.RETURN_CODE_INVALID_ARG;

        // Line LCD: a line shows "lcd_Display:<line>"; saved prompts are "lcd_Prompt:<number>"; line 0 is the whole display.
        public RETURN_CODE lcd_displayMessage(int line, string message, string ident) => Put(ident, K("lcd_Display", line), message);
        public RETURN_CODE lcd_savePrompt(int promptNumber, string message, string ident) => Put(ident, K("lcd_Prompt", promptNumber), message);
        public RETURN_CODE lcd_displayPrompt(int promptNumber, int line, string ident) => On(ident, r => r.memory[K("lcd_Prompt", promptNumber)] is JToken t ? Set(r, K("lcd_Display", line), t.DeepClone()) : NoData);
        public RETURN_CODE lcd_clearDisplay(int line, string ident) => Del(ident, line == 0 ? "lcd_Display" : K("lcd_Display", line), line == 0);
        public RETURN_CODE lcd_clearAllLines(string ident) => Del(ident, "lcd_Display", true);
        public RETURN_CODE lcd_enableBacklight(bool enable, string ident) => Put(ident, "lcd_BacklightStatus", enable);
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
        public RETURN_CODE lcd_createScreen(string screenName, out ushort screenId, string ident) => NewScreen(ident, "lcd_createScreen", null, screenName, out screenId);
        public RETURN_CODE lcd_cloneScreen(string screenName, string cloneName, out ushort cloneId, string ident) => NewScreen(ident, "lcd_cloneScreen", screenName, cloneName, out cloneId);
        public RETURN_CODE lcd_destroyScreen(string screenName, string ident) => On(ident, r =>
        {
            if (Screen(r, screenName) == null) return NoData;
            Screens(r).Remove(screenName);
            if ((string)r.memory["lcd_ActiveScreen"] == screenName) r.memory.Remove("lcd_ActiveScreen");
            return OK;
        });
        public RETURN_CODE lcd_showScreen(string screenName, string ident) => On(ident, r => Screen(r, screenName) == null ? NoData : Set(r, "lcd_ActiveScreen", screenName));
        public RETURN_CODE lcd_storeScreenInfo(string ident) => On(ident, r => Set(r, "lcd_ScreenInfo", Screens(r).DeepClone()));
        public RETURN_CODE lcd_loadScreenInfo(string ident) => On(ident, r => r.memory["lcd_ScreenInfo"] is JObject s ? Set(r, "lcd_Screens", s.DeepClone()) : NoData);
        public RETURN_CODE lcd_clearScreenInfo(string ident) => Del(ident, "lcd_ScreenInfo", false);

        /// <summary>Runs f over the reader's screens; its results are handed out only on success.</summary>
        static RETURN_CODE Query<T>(string ident, Func<SimReader, T> f, Action<T> give)
        {
            T got = default(T);
            var rc = On(ident, r => { got = f(r); return got == null ? NoData : OK; });
            if (rc == OK) give(got);
            return rc;
        }
        public RETURN_CODE lcd_getAllScreens(ref byte screenCount, ref Dictionary<ushort, string> screens, string ident)
        {
            byte n = 0; Dictionary<ushort, string> d = null;
            var rc = Query(ident, r => Screens(r).Properties().ToDictionary(s => (ushort)s.Value["id"], s => s.Name), x => { n = (byte)x.Count; d = x; });
            if (rc == OK) { screenCount = n; screens = d; }
            return rc;
        }
        public RETURN_CODE lcd_getAllObjects(string screenName, ref byte objectCount, ref Dictionary<ushort, string> objects, string ident)
        {
            byte n = 0; Dictionary<ushort, string> d = null;
            var rc = Query(ident, r => (Screen(r, screenName)?["objects"] as JObject)?.Properties().ToDictionary(o => (ushort)o.Value["id"], o => o.Name), x => { n = (byte)x.Count; d = x; });
            if (rc == OK) { objectCount = n; objects = d; }
            return rc;
        }
        public RETURN_CODE lcd_queryScreenbyName(string screenName, ref byte found, string ident) { byte f = 0; var rc = Query(ident, r => Screen(r, screenName) != null, x => f = (byte)(x ? 1 : 0)); if (rc == OK) found = f; return rc; }
        public RETURN_CODE lcd_queryScreenbyID(ushort screenId, ref byte found, ref string screenName, string ident)
        {
            string name = null;
            var rc = Query(ident, r => Screens(r).Properties().Where(s => (ushort)s.Value["id"] == screenId).Select(s => s.Name).DefaultIfEmpty("").First(), x => name = x);
            if (rc == OK) { found = (byte)(name.Length > 0 ? 1 : 0); screenName = name; }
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
        public RETURN_CODE lcd_queryObjectbyName(string objectName, ref byte screenCount, ref List<string> screens, string ident) => Holding(ident, o => o.Name == objectName, ref screenCount, ref screens);
        public RETURN_CODE lcd_queryObjectbyID(ushort objectId, ref byte screenCount, ref List<string> screens, string ident) => Holding(ident, o => (ushort)o.Value["id"] == objectId, ref screenCount, ref screens);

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
        public RETURN_CODE lcd_addButton(string screenName, string objectName, byte buttonType, byte alignment, ushort x, ushort y, string label, ref lcdItem item, object value, string ident) => AddObject(ident, screenName, objectName, new JObject { ["type"] = "Button", ["buttonType"] = buttonType, ["alignment"] = alignment, ["x"] = x, ["y"] = y, ["label"] = label }, ref item);
        public RETURN_CODE lcd_addText(string screenName, string objectName, byte alignment, ushort x, ushort y, ushort width, ushort height, byte font, byte[] color, string label, ref lcdItem item, string ident) => AddObject(ident, screenName, objectName, new JObject { ["type"] = "Text", ["alignment"] = alignment, ["x"] = x, ["y"] = y, ["width"] = width, ["height"] = height, ["font"] = font, ["color"] = Sim.From(color), ["label"] = label }, ref item);
        public RETURN_CODE lcd_addImage(string screenName, string objectName, byte alignment, ushort x, ushort y, string imageName, ref lcdItem item, string ident) => AddObject(ident, screenName, objectName, new JObject { ["type"] = "Image", ["alignment"] = alignment, ["x"] = x, ["y"] = y, ["image"] = imageName }, ref item);
        public RETURN_CODE lcd_addLED(string screenName, string objectName, byte alignment, ushort x, ushort y, out lcdItem item, byte[] led, string ident) { item = new lcdItem(); return AddObject(ident, screenName, objectName, new JObject { ["type"] = "LED", ["alignment"] = alignment, ["x"] = x, ["y"] = y, ["led"] = Sim.From(led) }, ref item); }
        public RETURN_CODE lcd_addEthernet(string screenName, string objectName, byte alignment, ushort x, ushort y, out lcdItem item, string ident) { item = new lcdItem(); return AddObject(ident, screenName, objectName, new JObject { ["type"] = "Ethernet", ["alignment"] = alignment, ["x"] = x, ["y"] = y }, ref item); }
        static RETURN_CODE Display(string ident, JObject fields, ref byte[] id) { var item = new lcdItem(); var rc = AddObject(ident, null, null, fields, ref item); if (rc == OK) id = new[] { (byte)(item.objectID >> 8), (byte)item.objectID }; return rc; }
        static RETURN_CODE Update(string ident, string screen, string name, JObject fields) => On(ident, r =>
        {
            if (!(Screen(r, screen)?["objects"]?[name] is JObject o)) return NoData;
            o.Merge(fields);
            return OK;
        });
        public RETURN_CODE lcd_updateLabel(string screenName, string objectName, string label, string ident) => Update(ident, screenName, objectName, new JObject { ["label"] = label });
        public RETURN_CODE lcd_updateColor(string screenName, string objectName, byte[] color, string ident) => Update(ident, screenName, objectName, new JObject { ["color"] = Sim.From(color) });
        public RETURN_CODE lcd_updatePosition(string screenName, string objectName, byte alignment, ushort x, ushort y, string ident) => Update(ident, screenName, objectName, new JObject { ["alignment"] = alignment, ["x"] = x, ["y"] = y });
        public RETURN_CODE lcd_removeItem(string screenName, string objectName, string ident) => On(ident, r => (Screen(r, screenName)?["objects"] as JObject)?.Remove(objectName) == true ? OK : NoData);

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
        public RETURN_CODE felica_write(byte[] serviceCode, int blockCount, byte[] blockList, byte[] blockData, ref byte[] response, string ident)
        {
            var blocks = Blocks(blockList, blockCount);
            if (blocks == null || blockData == null || blockData.Length != blockCount * 16) return BadArg;
            return On(ident, r => { Log(r, "felica_write", serviceCode, blockCount, blockList, blockData); for (int i = 0; i < blockCount; i++) r.memory[K("felica_Block", serviceCode, blocks[i])] = Sim.From(blockData.Skip(16 * i).Take(16).ToArray()); return OK; });
        }
        public RETURN_CODE felica_read(byte[] serviceCode, int blockCount, byte[] blockList, ref byte[] data, string ident) => ReadBlocks(ident, "felica_Block", serviceCode, blockCount, blockList, ref data);
        public RETURN_CODE felica_writeWithMac(int blockNumber, byte[] block, string ident) => block == null || block.Length != 16 ? BadArg : Put(ident, K("felica_BlockWithMac", blockNumber), block);
        public RETURN_CODE felica_readWithMac(int blockCount, byte[] blockList, ref byte[] data, string ident) => ReadBlocks(ident, "felica_BlockWithMac", null, blockCount, blockList, ref data);
        public RETURN_CODE felica_authentication(byte[] key, string ident) => Do(ident, "felica_authentication", key);
        public RETURN_CODE felica_requestService(byte[] nodeCode, ref byte[] versions, string ident) { var rc = Cmd(ident, K("felica_requestService", nodeCode), 1, out var v); versions = v == null ? versions : To<byte[]>(v[0]); return rc; }
        public RETURN_CODE felica_SendCommand(byte[] command, ref byte[] response, string ident) { var rc = Cmd(ident, K("felica_SendCommand", command), 1, out var v); response = v == null ? response : To<byte[]>(v[0]); return rc; }
    }
}
