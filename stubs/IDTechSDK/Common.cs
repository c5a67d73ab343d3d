// Stand-in for the ID TECH Universal SDK: pure computation (hex, TLV) and the code-to-text tables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IDTechSDK
{
    public static class Common
    {
        /// <summary>Hex text to bytes; spaces and separators are skipped, an odd digit count gets a leading zero.</summary>
        public static byte[] getByteArray(string hex)
        {
            if (hex == null) return new byte[0];
            string h = new string(hex.Where(Uri.IsHexDigit).ToArray());
            if (h.Length % 2 == 1) h = "0" + h;
            var b = new byte[h.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(h.Substring(i * 2, 2), 16);
            return b;
        }

        public static string getHexStringFromBytes(byte[] data) => data == null ? "" : Convert.ToHexString(data);

        /// <summary>Bytes as text: printable ASCII kept, other bytes shown as '.'.</summary>
        public static string EncodeBytesToString(byte[] data) => data == null ? "" : new string(data.Select(b => b >= 0x20 && b < 0x7F ? (char)b : '.').ToArray());

        public static string FirmwareType(FIRMWARE_TYPE t) => errorCode.Words(t.ToString(), "");

        /// <summary>Product type bytes as text when printable, else as hex.</summary>
        public static string getProductName(byte[] data) => data == null ? "" : data.All(b => b >= 0x20 && b < 0x7F || b == 0) ? Encoding.ASCII.GetString(data.Where(b => b != 0).ToArray()).Trim() : getHexStringFromBytes(data);

        /// <summary>MSR data as the keyboard would type it: the printable characters.</summary>
        public static string msrToKB(byte[] data) => data == null ? "" : new string(data.Where(b => b >= 0x20 && b < 0x7F || b == 0x0D).Select(b => (char)b).ToArray());

        public static void pause(int ms) => System.Threading.Thread.Sleep(ms);

        /// <summary>BER-TLV to tag (hex) -> value (hex); the walk stops at the first malformed element.</summary>
        public static Dictionary<string, string> processTLVUnencrypted(byte[] tlv, bool b)
        {
            var d = new Dictionary<string, string>();
            foreach (var (tag, val) in Tlv(tlv)) d[getHexStringFromBytes(tag)] = getHexStringFromBytes(val);
            return d;
        }

        internal static IEnumerable<(byte[] tag, byte[] value)> Tlv(byte[] tlv)
        {
            int i = 0, n = tlv?.Length ?? 0;
            while (i < n)
            {
                int t0 = i;
                i = TagEnd(tlv, i);
                if (i >= n) yield break;
                byte[] tag = tlv[t0..i];
                int len = tlv[i++];
                if (len == 0x81) { if (i >= n) yield break; len = tlv[i++]; }
                else if (len == 0x82) { if (i + 1 >= n) yield break; len = tlv[i] << 8 | tlv[i + 1]; i += 2; }
                else if (len > 0x82) yield break;
                if (i + len > n) yield break;
                yield return (tag, tlv[i..(i + len)]);
                i += len;
            }
        }

        static int TagEnd(byte[] b, int i)
        {
            if (b[i] == 0xFF && i + 1 < b.Length && b[i + 1] >= 0xE0) return i + 2; // ID TECH's own FFE0-FFFF tags have two bytes
            if ((b[i++] & 0x1F) == 0x1F) while (i < b.Length && (b[i++] & 0x80) != 0) { }
            return i;
        }

        /// <summary>A tag list (tags without lengths or values) as its tags in hex.</summary>
        internal static List<string> Tags(byte[] list) { var l = new List<string>(); for (int i = 0, t0; i < (list?.Length ?? 0); l.Add(getHexStringFromBytes(list[t0..i]))) i = TagEnd(list, t0 = i); return l; }

        /// <summary>Tags and values as TLV with minimal lengths.</summary>
        internal static byte[] Encode(IEnumerable<(byte[] tag, byte[] value)> tlv) => tlv.SelectMany(e => e.tag.Concat(e.value.Length < 0x80 ? new[] { (byte)e.value.Length } : e.value.Length < 0x100 ? new byte[] { 0x81, (byte)e.value.Length } : new byte[] { 0x82, (byte)(e.value.Length >> 8), (byte)e.value.Length }).Concat(e.value)).ToArray();

        /// <summary>Re-encodes the TLV with minimal lengths (no tag renaming table is known to the stand-in).</summary>
        public static byte[] updateTags_Old_To_New(byte[] tlv) => Encode(Tlv(tlv));
    }

    public static class errorCode
    {
        static readonly Dictionary<RETURN_CODE, string> texts = new Dictionary<RETURN_CODE, string>
        {
            [RETURN_CODE.RETURN_CODE_DO_SUCCESS] = "Success",
            [RETURN_CODE.RETURN_CODE_NO_DEVICE] = "No device: no attached reader has this ident",
            [RETURN_CODE.RETURN_CODE_NO_DATA] = "No data: the reader holds nothing for this request",
            [RETURN_CODE.RETURN_CODE_INVALID_ARG] = "Invalid parameter",
            [RETURN_CODE.RETURN_CODE_ERR_OTHER] = "Other error",
            [RETURN_CODE.COMMAND_STATUS_TRANSACTION_PENDING] = "Transaction pending",
            [RETURN_CODE.RETURN_CODE_RESEND_BLOCK] = "Block sent",
        };

        /// <summary>Text for a return code: the table above, else the code's name in words.</summary>
        public static string getErrorString(RETURN_CODE rc) => texts.TryGetValue(rc, out string t) ? t : Words(rc.ToString(), "RETURN_CODE_");
        public static string getErrorString(EMV_RESULT_CODE rc) => Words(rc.ToString(), "EMV_RESULT_CODE_");
        public static string getExtendedStatusCode(EXTENDED_STATUS_CODES c) => "Extended status 0x" + ((int)c).ToString("X4");
        public static string getRFState(int v) => "RF state 0x" + v.ToString("X2");
        public static string getTransError(int v) => "Transaction error 0x" + v.ToString("X2");
        public static string getEMVAppErrorFn(int v) => "Application error function 0x" + v.ToString("X2");
        public static string getEMVAppErrorState(int v) => "Application error state 0x" + v.ToString("X2");

        internal static string Words(string name, string prefix)
        {
            if (name.StartsWith(prefix)) name = name.Substring(prefix.Length);
            string w = name.Replace('_', ' ').ToLowerInvariant().Trim();
            return w.Length == 0 ? name : char.ToUpperInvariant(w[0]) + w.Substring(1);
        }
    }

    public static class DisplayMessages
    {
        public enum DISPLAY_MESSAGE_LANGUAGE { DISPLAY_MESSAGE_ENGLISH, DISPLAY_MESSAGE_EF, DISPLAY_MESSAGE_ES, DISPLAY_MESSAGE_FRENCH, DISPLAY_MESSAGE_JA, DISPLAY_MESSAGE_PT, DISPLAY_MESSAGE_ZH,
            ENGLISH = DISPLAY_MESSAGE_ENGLISH, ENGLISH_FRANCAIS = DISPLAY_MESSAGE_EF, ESPANOL = DISPLAY_MESSAGE_ES, FRANCAIS = DISPLAY_MESSAGE_FRENCH, NIHONGO = DISPLAY_MESSAGE_JA, PORTUGUESA = DISPLAY_MESSAGE_PT, ZHONGWEN = DISPLAY_MESSAGE_ZH, LANGUAGE_ENGLISH = DISPLAY_MESSAGE_ENGLISH }
        public enum DISPLAY_MESSAGE_IDENTIFIER { }

        // The EMV standard terminal messages (01-13), and 0x23, which the callers show when the reader returns to idle.
        static readonly Dictionary<int, string[]> english = new Dictionary<int, string[]>
        {
            [0x01] = new[] { "AMOUNT" }, [0x02] = new[] { "AMOUNT OK?" }, [0x03] = new[] { "APPROVED" }, [0x04] = new[] { "CALL YOUR BANK" },
            [0x05] = new[] { "CANCEL OR ENTER" }, [0x06] = new[] { "CARD ERROR" }, [0x07] = new[] { "DECLINED" }, [0x08] = new[] { "ENTER AMOUNT" },
            [0x09] = new[] { "ENTER PIN" }, [0x0A] = new[] { "INCORRECT PIN" }, [0x0B] = new[] { "INSERT CARD" }, [0x0C] = new[] { "NOT ACCEPTED" },
            [0x0D] = new[] { "PIN OK" }, [0x0E] = new[] { "PLEASE WAIT" }, [0x0F] = new[] { "PROCESSING ERROR" }, [0x10] = new[] { "REMOVE CARD" },
            [0x11] = new[] { "USE CHIP READER" }, [0x12] = new[] { "USE MAG STRIPE" }, [0x13] = new[] { "TRY AGAIN" }, [0x23] = new[] { "WELCOME" },
        };

        /// <summary>The two display lines of a message; every language shows the English table.</summary>
        public static void retrieveMessage(DISPLAY_MESSAGE_LANGUAGE lang, DISPLAY_MESSAGE_IDENTIFIER id, ref string line1, ref string line2)
        {
            string[] m = english.TryGetValue((int)id, out var t) ? t : new[] { "MESSAGE 0x" + ((int)id).ToString("X2") };
            line1 = m[0];
            line2 = m.Length > 1 ? m[1] : "";
        }

        public static void retrieveCTLSMessage(byte id, DISPLAY_MESSAGE_LANGUAGE lang, byte b, ref string line1, ref string line2) => retrieveMessage(lang, (DISPLAY_MESSAGE_IDENTIFIER)b, ref line1, ref line2);
    }
}
