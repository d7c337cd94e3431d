using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EdbConverter.Tests
{
    /// <summary>
    /// Writes an Exchange (ESE) database the way the store lays it out: database header and its shadow copy,
    /// page n at (n+1) * page size, the MSysObjects catalog rooted at page 4, one B+ tree per table (a root page,
    /// or a root branch page over linked leaves whose keys share a common prefix in tag 0) and a long-value tree
    /// per table for tagged values larger than 1 KiB. Records: key, fixed columns, null bitmap, variable offsets
    /// and data, tagged area. 4 KiB pages are written as Exchange 2003, 8 KiB as 2007, 32 KiB (80-byte page
    /// header, tag flags in the record) as 2010.
    /// </summary>
    sealed class EdbWriter
    {
        /// <summary>
        /// Id decides a column's role in AddRow: 1-127 fixed, 128-255 variable, 256 and up tagged.
        /// </summary>
        sealed class Column { internal string Name; internal int Id, Type, Size; }

        sealed class Table
        {
            internal string Name;
            internal int ObjId;
            internal List<Column> Columns = new List<Column>();
            /// <summary>
            /// Keys are upper-case hex. Ordinal order of such strings equals unsigned byte-wise key
            /// order, with a shorter key before its extensions, so the trees are written in key
            /// order.
            /// </summary>
            internal SortedDictionary<string, byte[]> Rows = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
            internal SortedDictionary<string, byte[]> LongValues = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
        }

        /// <summary>
        /// P page size, H page header bytes, B usable body. 8192 gives H 40 and B 8152; 32768 gives
        /// H 80 and B 32688.
        /// </summary>
        readonly int P, H, B;
        readonly bool large;
        readonly List<Table> tables = new List<Table>();
        readonly Dictionary<int, byte[]> pages = new Dictionary<int, byte[]>();
        /// <summary>
        /// Page numbers start after 4, where the catalog root is fixed. Object ids start at 10; the
        /// catalog uses 2.
        /// </summary>
        int nextPage = 5, nextObjId = 10, nextLid = 1;

        internal EdbWriter(int pageSize)
        {
            P = pageSize;
            large = pageSize == 32768;
            H = large ? 80 : 40;
            B = P - H;
        }

        /// <summary>Adds a table unless it exists. Spec: fixed columns | variable columns | tagged columns, names like "Q6748"
        /// (type letter + property id: S string, Q 8-byte id, N binary, L long, T filetime, B bool, D double).</summary>
        internal void AddTable(string name, string spec)
        {
            // A repeated name is ignored with its spec, so the first column layout stands.
            if (tables.Any(x => x.Name == name)) return;
            Table t = new Table { Name = name, ObjId = nextObjId++ };
            // The spec needs two '|' separators, else parts[part] throws IndexOutOfRangeException.
            // An empty section adds no columns.
            string[] parts = spec.Split('|');
            int[] firstId = { 1, 128, 256 };
            for (int part = 0; part < 3; part++)
            {
                int id = firstId[part];
                foreach (string col in parts[part].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    char c = col[0];
                    // S gives 10 outside the tagged section and 12 inside it. N gives 11 only when
                    // tagged; N elsewhere and Q give 9.
                    int type = c == 'S' ? (part == 2 ? 12 : 10) : c == 'L' ? 4 : c == 'T' ? 5 : c == 'D' ? 7 : c == 'B' ? 1 : c == 'N' && part == 2 ? 11 : 9;
                    // && binds before ||, so a type 9 column is 8 bytes only in the fixed section.
                    // Other variable and tagged columns get 255.
                    int size = type == 4 ? 4 : type == 5 || type == 7 || type == 9 && part == 0 ? 8 : type == 1 ? 1 : 255;
                    t.Columns.Add(new Column { Name = col, Id = id++, Type = type, Size = size });
                }
            }
            tables.Add(t);
        }

        /// <summary>Adds a row; values: string (Unicode text, or hex for Q/N columns), byte[], int, long, double, bool.</summary>
        internal void AddRow(string table, byte[] key, IDictionary<string, object> values)
        {
            // An unknown table name throws InvalidOperationException.
            Table t = tables.First(x => x.Name == table);
            MemoryStream fixedPart = new MemoryStream(), varPart = new MemoryStream(), tagged = new MemoryStream();
            BinaryWriter w = new BinaryWriter(new MemoryStream());
            List<Column> fixedCols = t.Columns.Where(c => c.Id < 128).ToList(), varCols = t.Columns.Where(c => c.Id >= 128 && c.Id < 256).ToList();
            byte[] bitmap = new byte[(fixedCols.Count + 7) / 8];
            foreach (Column c in fixedCols)
            {
                byte[] v = Value(c, values);
                // Bit (Id - 1) marks an absent column; Id 10 sets bit 1 of byte 1.
                if (v == null) bitmap[(c.Id - 1) / 8] |= (byte)(1 << ((c.Id - 1) % 8));
                // The cell is zero-filled and longer values are cut to Size, so every fixed column
                // takes exactly Size bytes.
                byte[] cell = new byte[c.Size];
                if (v != null) Array.Copy(v, cell, Math.Min(v.Length, c.Size));
                fixedPart.Write(cell, 0, cell.Length);
            }
            // Last fixed id (equal to the count, as ids run from 1), last variable id, then the
            // offset of the variable offsets. Fixed Q and L columns give 4 + 12 + 1 = 17.
            w.Write((byte)fixedCols.Count);
            w.Write((byte)(127 + varCols.Count));
            w.Write((ushort)(4 + fixedPart.Length + bitmap.Length));
            w.Write(fixedPart.ToArray());
            w.Write(bitmap);
            foreach (Column c in varCols)
            {
                byte[] v = Value(c, values);
                if (v != null) varPart.Write(v, 0, v.Length);
                // Each entry is the running end offset within varPart, so an absent column repeats
                // the previous end with 0x8000 set.
                w.Write((ushort)(varPart.Length | (v == null ? 0x8000 : 0)));
            }
            w.Write(varPart.ToArray());
            // Tagged area: (column id, offset) pairs, then the values. A value may start with a flag byte (1 long type,
            // 2 compressed, 4 separated: a LID in the long-value tree): on 4/8 KiB pages the offset bit 0x4000 says so,
            // on 32 KiB pages every value has one.
            List<Column> taggedCols = t.Columns.Where(c => c.Id >= 256 && Value(c, values) != null).ToList();
            foreach (Column c in taggedCols)
            {
                // Compression is tried only for tagged text on 32 KiB pages and kept only when
                // shorter.
                byte[] v = Value(c, values), packed = large && c.Type == 12 ? Compress(v) : null;
                bool compressed = packed != null && packed.Length < v.Length;
                if (compressed) v = packed;
                // The 1024-byte limit is checked after compression. A separated value is replaced
                // by its 4-byte little-endian LID; its tree key is the LID as 8 hex digits, i.e.
                // big-endian bytes.
                bool isLong = c.Type == 11 || c.Type == 12, separated = v.Length > 1024;
                if (separated)
                {
                    int lid = nextLid++;
                    t.LongValues.Add(lid.ToString("X8"), v);
                    v = BitConverter.GetBytes(lid);
                }
                bool header = large || isLong;
                w.Write((ushort)c.Id);
                // Offsets count from the start of the tagged area, pairs included: with 2 columns
                // the first value is at 8. + binds before |.
                w.Write((ushort)(4 * taggedCols.Count + tagged.Length | (header && !large ? 0x4000 : 0)));
                if (header) tagged.WriteByte((byte)((isLong ? 1 : 0) | (compressed ? 2 : 0) | (separated ? 4 : 0)));
                tagged.Write(v, 0, v.Length);
            }
            w.Write(tagged.ToArray());
            // A repeated key throws ArgumentException from SortedDictionary.Add.
            t.Rows.Add(Hex(key), ((MemoryStream)w.BaseStream).ToArray());
        }

        static byte[] Value(Column c, IDictionary<string, object> values)
        {
            object v;
            // Absent and null are treated alike.
            if (!values.TryGetValue(c.Name, out v) || v == null) return null;
            if (v is byte[]) return (byte[])v;
            if (v is int) return BitConverter.GetBytes((int)v);
            if (v is long) return BitConverter.GetBytes((long)v);
            if (v is double) return BitConverter.GetBytes((double)v);
            if (v is bool) return new[] { (byte)((bool)v ? 1 : 0) };
            // Any other value must be a string, or the cast throws. It is hex for types 9 and 11,
            // UTF-16LE otherwise.
            return c.Type == 9 || c.Type == 11 ? FromHex((string)v) : Encoding.Unicode.GetBytes((string)v);
        }

        /// <summary>ESE compression of a Unicode text value (Exchange 2010): 7-bit for short ASCII text, Xpress from 256 bytes.</summary>
        static byte[] Compress(byte[] v)
        {
            string text = Encoding.Unicode.GetString(v);
            // The 256 is in bytes, i.e. 128 characters. Shorter text with any non-ASCII character
            // is left uncompressed.
            return v.Length >= 256 ? Xpress(v) : text.Any(ch => ch > 0x7F) ? null : SevenBit(text);
        }

        /// <summary>Scheme 2 (7-bit Unicode): leading byte 0x10 | (bits used in the last byte - 1), then 7 bits per character.</summary>
        static byte[] SevenBit(string text)
        {
            // Byte 0 is reserved and filled once the bit count of the last byte is known.
            List<byte> o = new List<byte> { 0 };
            int bits = 0, count = 0;
            foreach (char ch in text)
                for (bits |= ch << count, count += 7; count >= 8; bits >>= 8, count -= 8) o.Add((byte)bits);
            if (count > 0) o.Add((byte)bits);
            // "Hi": 14 bits, one full byte plus 6 bits, so the lead byte is 0x15 and 3 bytes in
            // all.
            o[0] = (byte)(0x10 | (count == 0 ? 7 : count - 1));
            return o.ToArray();
        }

        /// <summary>Scheme 3 (Xpress): 0x18, u16 size, then [MS-XCA] plain LZ77: 32-bit flag words (bit set = match),
        /// matches as u16 (offset - 1) &lt;&lt; 3 | length - 3, longer lengths in a shared nibble and a byte.</summary>
        static byte[] Xpress(byte[] v)
        {
            // The size is a little-endian u16, so inputs of 64 KiB or more lose their high bits.
            List<byte> o = new List<byte> { 0x18, (byte)v.Length, (byte)(v.Length >> 8) };
            // items starts at 32 so the first pass opens a flag word. nibbleAt -1 means no
            // half-used nibble byte.
            int flagAt = 0, items = 32, nibbleAt = -1;
            uint flags = 0;
            for (int i = 0; i < v.Length; items++)
            {
                if (items == 32)
                {
                    // On the first call flagAt is 0, the 0x18 byte, and Flags writes nothing.
                    Flags(o, flagAt, flags);
                    flagAt = o.Count;
                    o.AddRange(new byte[4]);
                    flags = 0;
                    items = 0;
                }
                int best = 0, distance = 0;
                // An 8192-byte window keeps distance - 1 at most 8191, which fits the 13 bits left
                // after << 3.
                for (int j = Math.Max(0, i - 8192); j < i; j++)
                {
                    int l = 0;
                    while (i + l < v.Length && l < 279 && v[j + l] == v[i + l]) l++;
                    if (l > best) { best = l; distance = i - j; }
                }
                if (best < 3)
                {
                    o.Add(v[i++]);
                    continue;
                }
                // Flags fill from the top: item 0 is bit 31.
                flags |= 1u << (31 - items);
                int length = best - 3;
                o.AddRange(BitConverter.GetBytes((ushort)((distance - 1) << 3 | Math.Min(length, 7))));
                if (length >= 7)
                {
                    // length 7-21 fits the nibble; 15 means a byte follows. best 30 gives length
                    // 27, nibble 15, byte 5.
                    int nibble = Math.Min(length - 7, 15);
                    // Two long matches share one byte: the first writes its low nibble, the next
                    // fills the high nibble.
                    if (nibbleAt < 0) { nibbleAt = o.Count; o.Add((byte)nibble); }
                    else { o[nibbleAt] |= (byte)(nibble << 4); nibbleAt = -1; }
                    if (nibble == 15) o.Add((byte)(length - 22));
                }
                i += best;
            }
            // Unused low flag bits stay 0.
            Flags(o, flagAt, flags);
            return o.ToArray();
        }

        static void Flags(List<byte> o, int at, uint flags)
        {
            // The flag word is stored little-endian.
            for (int b = 0; b < 4 && at > 0; b++) o[at + b] = (byte)(flags >> 8 * b);
        }

        internal static byte[] FromHex(string hex)
        {
            // An odd final character is ignored; non-hex text throws FormatException.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        static string Hex(byte[] b)
        {
            return BitConverter.ToString(b).Replace("-", "");
        }

        internal void Save(string path, int formatRevision)
        {
            SortedDictionary<string, byte[]> catalog = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
            foreach (Table t in tables)
            {
                // Table trees come first because their catalog rows carry the root page.
                int root = WriteTree(t.ObjId, t.Rows, 0, -1);
                Catalog(catalog, t.ObjId, 1, t.ObjId, root, 0, 0, t.Name);
                foreach (Column c in t.Columns)
                    Catalog(catalog, t.ObjId, 2, c.Id, c.Type, c.Size, 0, c.Name, c.Type == 10 || c.Type == 12 ? 1200 : 0);
                if (t.LongValues.Count == 0) continue;
                SortedDictionary<string, byte[]> lv = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
                foreach (KeyValuePair<string, byte[]> v in t.LongValues)
                {
                    // The LID's own record: low u32 1, high u32 the total length. Its key prefixes
                    // its chunk keys, so it sorts first.
                    lv.Add(v.Key, BitConverter.GetBytes(1 | (long)v.Value.Length << 32));
                    // Chunks are keyed LID + offset in 8 hex digits. On 8 KiB pages a chunk is
                    // 8152 / 2 - 32 = 4044 bytes.
                    for (int off = 0, chunk = B / 2 - 32; off < v.Value.Length; off += chunk)
                        lv.Add(v.Key + off.ToString("X8"), v.Value.Skip(off).Take(chunk).ToArray());
                }
                int lvObjId = nextObjId++;
                // The long-value tree gets an object id after the tables and 0x80 in its page
                // flags.
                Catalog(catalog, t.ObjId, 4, lvObjId, WriteTree(lvObjId, lv, 0x80, -1), 0, 0, "LV");
            }
            // The catalog is written last, since it lists every tree above. Its root is page 4 and
            // its object id is 2.
            WriteTree(2, catalog, 0, 4);

            using (BinaryWriter f = new BinaryWriter(File.Create(path)))
            {
                byte[] head = new byte[P];
                Put(head, 4, 0x89ABCDEF);
                Put(head, 8, 0x620);
                Put(head, 0x10, 1);
                Put(head, 0xE8, formatRevision);
                Put(head, 0xEC, P == 4096 ? 0 : P);
                uint sum = 0x89ABCDEF;
                // XOR of the seed and every u32 after the first. All fields must be set first,
                // since any later change breaks the sum.
                for (int i = 4; i < P; i += 4) sum ^= BitConverter.ToUInt32(head, i);
                Put(head, 0, sum);
                f.Write(head);
                // Header and shadow are identical, so page n starts at (n + 1) * P.
                f.Write(head);
                for (int n = 1; n < nextPage; n++)
                    f.Write(pages.ContainsKey(n) ? pages[n] : Page(n, 0, 0, 0, 0, new List<byte[]>(), new List<int>()));
            }
        }

        /// <summary>MSysObjects row (type 1 table, 2 column, 4 long-value tree) keyed by object id, type, id: fixed columns
        /// ObjidTable, Type, Id, ColtypOrPgnoFDP, SpaceUsage, Flags, PagesOrLocale, RootFlag, RecordOffset, LCMapFlags; Name.</summary>
        void Catalog(SortedDictionary<string, byte[]> cat, int objId, short type, int id, int coltypOrPgno, int cbMax, int flags, string name, int codePage = 0)
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            // 10 fixed columns and one variable (Name, 128). 39 = 4 + the 35 fixed bytes written
            // below; Name's end offset follows directly.
            w.Write((byte)10); w.Write((byte)128); w.Write((ushort)(4 + 33 + 2));
            w.Write(objId); w.Write(type); w.Write(id); w.Write(coltypOrPgno); w.Write(cbMax); w.Write(flags);
            w.Write(codePage); w.Write((byte)0); w.Write((short)0); w.Write(0); w.Write((short)0);
            // ASCII, so the length in characters equals the byte count.
            w.Write((ushort)name.Length); w.Write(Encoding.ASCII.GetBytes(name));
            // Keys sort by object, then type, then id, so a table's row precedes its columns and
            // long-value tree. A duplicate throws.
            cat.Add(objId.ToString("X8") + type.ToString("X4") + id.ToString("X8"), m.ToArray());
        }

        static void Put(byte[] b, int at, long v)
        {
            // Writes the low 32 bits little-endian; the long parameter lets uint values such as
            // 0x89ABCDEF pass.
            Array.Copy(BitConverter.GetBytes((uint)v), 0, b, at, 4);
        }

        /// <summary>Writes the B+ tree of the given records (hex key => data); returns its root page. Root pages hold a
        /// 16-byte external header in tag 0, leaves under a branch page their keys' common prefix; a record whose key
        /// uses the prefix has tag flag 4 (on 32 KiB pages in the top bits of its first u16) and the prefix length first.
        /// Branch entries: key of the next leaf's first record, child page; the last one has no key.</summary>
        int WriteTree(int objId, SortedDictionary<string, byte[]> recs, int extraFlags, int root)
        {
            // A negative root allocates a page; the catalog passes 4.
            if (root < 0) root = nextPage++;
            List<KeyValuePair<byte[], byte[]>> all = recs.Select(r => new KeyValuePair<byte[], byte[]>(FromHex(r.Key), r.Value)).ToList();
            List<List<KeyValuePair<byte[], byte[]>>> leaves = new List<List<KeyValuePair<byte[], byte[]>>> { new List<KeyValuePair<byte[], byte[]>>() };
            // 4 tag bytes plus the 16-byte header in tag 0.
            int used = 4 + 16;
            foreach (KeyValuePair<byte[], byte[]> r in all)
            {
                // Tag, up to 4 key-length bytes, key and data, counted before any prefix saving.
                // Leaves fill greedily until the next record would pass B.
                int size = 4 + 4 + r.Key.Length + r.Value.Length;
                if (used + size > B)
                {
                    leaves.Add(new List<KeyValuePair<byte[], byte[]>>());
                    used = 4 + 16;
                }
                leaves[leaves.Count - 1].Add(r);
                used += size;
            }
            byte[] rootHeader = new byte[16];
            if (leaves.Count == 1)
            {
                // A single leaf is the root; flag bit 1 makes LeafPage treat tag 0 as header, not
                // prefix.
                LeafPage(root, objId, 0x2003 | extraFlags, 0, 0, rootHeader, leaves[0]);
                return root;
            }
            // Leaf pages are numbered consecutively after the root.
            int[] numbers = leaves.Select(l => nextPage++).ToArray();
            List<byte[]> entries = new List<byte[]> { rootHeader };
            for (int i = 0; i < leaves.Count; i++)
            {
                List<KeyValuePair<byte[], byte[]>> leaf = leaves[i];
                // The prefix shrinks until every key of the leaf shares it. 0 means no prefix and
                // no flag 4.
                int common = leaf[0].Key.Length;
                foreach (KeyValuePair<byte[], byte[]> r in leaf)
                    while (common > 0 && !r.Key.Take(common).SequenceEqual(leaf[0].Key.Take(common))) common--;
                LeafPage(numbers[i], objId, 0x2002 | extraFlags, i > 0 ? numbers[i - 1] : 0, i + 1 < leaves.Count ? numbers[i + 1] : 0,
                    leaf[0].Key.Take(common).ToArray(), leaf);
                byte[] sep = i + 1 < leaves.Count ? leaves[i + 1][0].Key : new byte[0];
                entries.Add(BitConverter.GetBytes((ushort)sep.Length).Concat(sep).Concat(BitConverter.GetBytes(numbers[i])).ToArray());
            }
            pages[root] = Page(root, objId, 0x2005 | extraFlags, 0, 0, entries, entries.Select(e => 0).ToList());
            return root;
        }

        void LeafPage(int pgno, int objId, int flags, int prev, int next, byte[] tag0, List<KeyValuePair<byte[], byte[]>> recs)
        {
            List<byte[]> data = new List<byte[]> { tag0 };
            List<int> tagFlags = new List<int> { 0 };
            // Root pages (bit 1 set) keep tag 0 as a header, so their records have no prefix.
            int prefix = (flags & 1) == 0 ? tag0.Length : 0;
            foreach (KeyValuePair<byte[], byte[]> r in recs)
            {
                int flag = prefix > 0 ? 4 : 0;
                byte[] head = prefix > 0
                    ? BitConverter.GetBytes((ushort)prefix).Concat(BitConverter.GetBytes((ushort)(r.Key.Length - prefix))).ToArray()
                    : BitConverter.GetBytes((ushort)r.Key.Length);
                // flag << 5 sets bit 15 of the first u16. On 32 KiB pages tag offsets need bit 14
                // (20000 is 0x4E20), so flags cannot share the tag.
                if (large) head[1] |= (byte)(flag << 5);
                data.Add(head.Concat(r.Key.Skip(prefix)).Concat(r.Value).ToArray());
                tagFlags.Add(large ? 0 : flag);
            }
            pages[pgno] = Page(pgno, objId, flags, prev, next, data, tagFlags);
        }

        byte[] Page(int pgno, int objId, int flags, int prev, int next, List<byte[]> data, List<int> tagFlags)
        {
            byte[] pg = new byte[P];
            int off = 0;
            for (int i = 0; i < data.Count; i++)
            {
                Array.Copy(data[i], 0, pg, H + off, data[i].Length);
                // Tags run backwards from the page end: tag 0 is at P - 4.
                int tag = H + B - 4 * (i + 1);
                Array.Copy(BitConverter.GetBytes((ushort)data[i].Length), 0, pg, tag, 2);
                // Offsets are relative to H. Flags use the top three bits, leaving 13 bits for the
                // offset (at most 8191).
                Array.Copy(BitConverter.GetBytes((ushort)(off | tagFlags[i] << 13)), 0, pg, tag + 2, 2);
                off += data[i].Length;
            }
            Put(pg, 4, pgno);
            Put(pg, 8, 1);
            Put(pg, 16, prev);
            Put(pg, 20, next);
            Put(pg, 24, objId);
            // Free bytes are the body less data and tags; an empty 8 KiB page shows 8152.
            Array.Copy(BitConverter.GetBytes((ushort)(B - off - 4 * data.Count)), 0, pg, 28, 2);
            Array.Copy(BitConverter.GetBytes((ushort)off), 0, pg, 32, 2);
            Array.Copy(BitConverter.GetBytes((ushort)data.Count), 0, pg, 34, 2);
            Put(pg, 36, flags);
            return pg;
        }
    }
}
