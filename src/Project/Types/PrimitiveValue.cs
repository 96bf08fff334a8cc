/*
 * Holds a typed list of primitive values and moves it between memory, two binary project formats
 * and XML. Entries live in two parallel lists, values and types, where types[i] says how values[i]
 * is boxed and how it is encoded. For each listed type, the readers and Create append to both
 * lists together, so index i stays matched. Write and Read share one layout: a version short, an
 * entry count, then a type byte and a payload for each entry. WriteEmbeddedFormat and
 * ReadEmbeddedFormat repeat that layout but send nested File, Array and Group entries through the
 * embedded calls. Create builds a one-entry value from loose input, and ToString, AsDouble and
 * AttrValue read the lists back.
 */
using EVRALIX.Project.Types.PrimitiveTypes;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace EVRALIX.Project.Types
{
    [Serializable]
    public class PrimitiveValue : Value, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Version short written first by Write. Read skips the matching short without checking it,
        /// so changing this value does not alter how Read parses the stream.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        /// <summary>
        /// Version short written first by WriteEmbeddedFormat. ReadEmbeddedFormat skips it
        /// unchecked, just as Read does for FILEVER.
        /// </summary>
        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

        /// <summary>
        /// Fixed tag that marks this Value subclass as the primitive kind.
        /// </summary>
        public override ValueType ValueType { get { return ValueType.Primitive; } }

		/// <summary>
		/// 	Holds the values of the Primitive Value.
		/// </summary>
        public List<object> values { get; set; }
		
		/// <summary>
		/// 	Holds the types that are associated with the values.
		/// </summary>
        public List<PrimType> types { get; set; }

        /// <summary>
        /// Starts with both lists empty, so Write emits only the header and a count of zero.
        /// </summary>
        public PrimitiveValue()
        {
            InitializeCollections();
        }

        /// <summary>
        /// Adds a type with no value, leaving types one entry ahead of values. Write, ToString and
        /// AsDouble all loop over values.Count, so this type is ignored until a matching value is
        /// added at index 0.
        /// </summary>
        public PrimitiveValue(PrimType type) : this()
        {
            this.types.Add(type);
        }

        /// <summary>
        /// Replaces both lists with new empty ones and drops any entries already held. The
        /// constructor calls it, so the lists are never null after construction.
        /// </summary>
        public void InitializeCollections()
        {
            this.values = new List<object>();
            this.types = new List<PrimType>();
        }

        /// <summary>
        /// Appends to the existing lists instead of clearing them, so reading into an instance that
        /// already holds entries adds the stream's entries after them.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // Version short from Write's header, read only to move past it.
            reader.ReadInt16();
            // Entry count written by Write from values.Count. A count of zero or less reads no
            // entries.
            Int32 length = reader.ReadInt32();
            Int32 i = 0;

            while (i < length)
            {
                // The type byte is stored before its payload is read, so types grows first on each
                // pass.
                PrimType pt = (PrimType)reader.ReadByte();
                types.Add(pt);

                switch (pt)
                {
                    case PrimType.SignedByte: values.Add(reader.ReadSByte()); break;
                    case PrimType.UnsignedByte: values.Add(reader.ReadByte()); break;
                    case PrimType.SignedShort: values.Add(reader.ReadInt16()); break;
                    case PrimType.UnsignedShort: values.Add(reader.ReadUInt16()); break;
                    case PrimType.SignedInt: values.Add(reader.ReadInt32()); break;
                    case PrimType.UnsignedInt: values.Add(reader.ReadUInt32()); break;
                    case PrimType.SignedLong: values.Add(reader.ReadInt64()); break;
                    case PrimType.UnsignedLong: values.Add(reader.ReadUInt64()); break;
                    case PrimType.Float: values.Add(reader.ReadSingle()); break;
                    case PrimType.Double: values.Add(reader.ReadDouble()); break;
                    case PrimType.String: values.Add(reader.ReadString()); break;
                    // A string that Uri.TryCreate rejects is kept as plain text, so Write can
                    // still emit it through the string branch.
                    case PrimType.URI:
                        string uriStr = reader.ReadString();
                        Uri uriResult;
                        if (Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out uriResult))
                            values.Add(uriResult); //Uri object
                        else
                            values.Add(uriStr); //string with URI content that is invalid
                        break;
                    // Base64Binary, ElaspedTime and DateTime payloads stay as the raw strings;
                    // nothing here decodes or parses them.
                    case PrimType.Base64Binary: values.Add(reader.ReadString()); break;
                    case PrimType.ElaspedTime: values.Add(reader.ReadString()); break;
                    case PrimType.DateTime: values.Add(reader.ReadString()); break;
                    // Nested values are read through the reader's object call, which pairs with
                    // writer.Write(FileValue/ArrayValue/GroupValue) in Write.
                    case PrimType.File: values.Add(reader.ReadObject<FileValue>()); break;
                    case PrimType.Array: values.Add(reader.ReadObject<ArrayValue>()); break;
                    case PrimType.Group: values.Add(reader.ReadObject<GroupValue>()); break;
                }

                i += 1;
            }
        }

        /// <summary>
        /// Writes the version short, the entry count and then each entry, and returns the number of
        /// bytes it counted. It reads types[i] for every index of values, so types needs at least
        /// values.Count entries. Each values[i] must be boxed as the exact CLR type for its tag,
        /// because unboxing to any other type, such as an Int32 read as Int16, throws
        /// InvalidCastException.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            Int32 dataSize = 0;

            // Header that Read skips with its ReadInt16.
            writer.Write(FILEVER);

            Int32 sz = this.values.Count,
                i = 0;

            // The count comes from values only, so extra trailing entries in types are never
            // written.
            writer.Write(sz);

            while (i < sz)
            {
                //write value type to stream
                PrimType pt = types[i];
                // One-byte tag per entry, which Read casts back to PrimType before choosing how to
                // read the payload.
                writer.Write((byte)pt);
                // Every fixed-width case adds that type's byte size by hand, and each
                // variable-length case adds what the writer reports.
                dataSize += 1;

                switch (pt)
                {
                    case PrimType.SignedByte:
                        writer.Write((sbyte)values[i]);
                        dataSize += 1;
                        break;
                    case PrimType.UnsignedByte:
                        writer.Write((byte)values[i]);
                        dataSize += 1;
                        break;
                    case PrimType.SignedShort:
                        writer.Write((Int16)values[i]);
                        dataSize += 2;
                        break;
                    case PrimType.UnsignedShort:
                        writer.Write((UInt16)values[i]);
                        dataSize += 2;
                        break;
                    case PrimType.SignedInt:
                        writer.Write((Int32)values[i]);
                        dataSize += 4;
                        break;
                    case PrimType.UnsignedInt:
                        writer.Write((UInt32)values[i]);
                        dataSize += 4;
                        break;
                    case PrimType.SignedLong:
                        writer.Write((Int64)values[i]);
                        dataSize += 8;
                        break;
                    case PrimType.UnsignedLong:
                        writer.Write((UInt64)values[i]);
                        dataSize += 8;
                        break;
                    case PrimType.Float:
                        writer.Write((float)values[i]);
                        dataSize += 4;
                        break;
                    case PrimType.Double:
                        writer.Write((double)values[i]);
                        dataSize += 8;
                        break;
                    case PrimType.String:
                        // Strings have variable length, so the writer's return value is added
                        // instead of a fixed size.
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.URI:
                        // A parsed Uri is written as its ToString form, and an unparsed URI string
                        // is written as stored. Either way Read gets a string back and calls
                        // TryCreate on it again.
                        if (values[i] is Uri)
                            dataSize += writer.Write(((Uri)values[i]).ToString());
                        else
                            dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.Base64Binary:
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.ElaspedTime:
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.DateTime:
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.File:
                        // Nested objects report their own byte counts through the writer, and
                        // these are added into this entry's total.
                        dataSize += writer.Write((FileValue)values[i]);
                        break;
                    case PrimType.Array:
                        dataSize += writer.Write((ArrayValue)values[i]);
                        break;
                    case PrimType.Group:
                        dataSize += writer.Write((GroupValue)values[i]);
                        break;
                }

                ++i;
            }

            // The 6 covers the 2-byte version short and the 4-byte count. For example, entries
            // SignedInt 7 and Double 1.5 give dataSize (1+4)+(1+8)=14, so the result is 20.
            return 6 + dataSize;
        }
        
        /// <summary>
        /// Same parse as Read, including the skipped version short and appending to existing lists.
        /// Only the three nested cases differ, and they must match what WriteEmbeddedFormat emits.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.ReadInt16();
            Int32 length = reader.ReadInt32();
            Int32 i = 0;

            while (i < length)
            {
                PrimType pt = (PrimType)reader.ReadByte();
                types.Add(pt);

                switch (pt)
                {
                    case PrimType.SignedByte: values.Add(reader.ReadSByte()); break;
                    case PrimType.UnsignedByte: values.Add(reader.ReadByte()); break;
                    case PrimType.SignedShort: values.Add(reader.ReadInt16()); break;
                    case PrimType.UnsignedShort: values.Add(reader.ReadUInt16()); break;
                    case PrimType.SignedInt: values.Add(reader.ReadInt32()); break;
                    case PrimType.UnsignedInt: values.Add(reader.ReadUInt32()); break;
                    case PrimType.SignedLong: values.Add(reader.ReadInt64()); break;
                    case PrimType.UnsignedLong: values.Add(reader.ReadUInt64()); break;
                    case PrimType.Float: values.Add(reader.ReadSingle()); break;
                    case PrimType.Double: values.Add(reader.ReadDouble()); break;
                    case PrimType.String: values.Add(reader.ReadString()); break;
                    case PrimType.URI:
                        string uriStr = reader.ReadString();
                        Uri uriResult;
                        if (Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out uriResult))
                            values.Add(uriResult); //Uri object
                        else
                            values.Add(uriStr); //string with URI content that is invalid
                        break;
                    case PrimType.Base64Binary: values.Add(reader.ReadString()); break;
                    case PrimType.ElaspedTime: values.Add(reader.ReadString()); break;
                    case PrimType.DateTime: values.Add(reader.ReadString()); break;
                    // Nested values use the embedded reader call, which pairs with
                    // WriteEmbeddedFormat's calls for the same types.
                    case PrimType.File: values.Add(reader.ReadEmbeddedObject<FileValue>()); break;
                    case PrimType.Array: values.Add(reader.ReadEmbeddedObject<ArrayValue>()); break;
                    case PrimType.Group: values.Add(reader.ReadEmbeddedObject<GroupValue>()); break;
                }

                i += 1;
            }
        }

        /// <summary>
        /// Same layout and byte counting as Write, with the same rule that each value's boxed type
        /// must match its tag. Only the File, Array and Group branches switch to the writer's
        /// embedded calls, so these branches and the ones in ReadEmbeddedFormat must be changed
        /// together.
        /// </summary>
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            Int32 dataSize = 0;

            // Embedded header, skipped without checking by ReadEmbeddedFormat.
            writer.Write(EmbeddedFILEVER);

            Int32 sz = this.values.Count,
                i = 0;

            writer.Write(sz);

            while (i < sz)
            {
                //write value type to stream
                PrimType pt = types[i];
                writer.Write((byte)pt);
                dataSize += 1;

                switch (pt)
                {
                    case PrimType.SignedByte:
                        writer.Write((sbyte)values[i]);
                        dataSize += 1;
                        break;
                    case PrimType.UnsignedByte:
                        writer.Write((byte)values[i]);
                        dataSize += 1;
                        break;
                    case PrimType.SignedShort:
                        writer.Write((Int16)values[i]);
                        dataSize += 2;
                        break;
                    case PrimType.UnsignedShort:
                        writer.Write((UInt16)values[i]);
                        dataSize += 2;
                        break;
                    case PrimType.SignedInt:
                        writer.Write((Int32)values[i]);
                        dataSize += 4;
                        break;
                    case PrimType.UnsignedInt:
                        writer.Write((UInt32)values[i]);
                        dataSize += 4;
                        break;
                    case PrimType.SignedLong:
                        writer.Write((Int64)values[i]);
                        dataSize += 8;
                        break;
                    case PrimType.UnsignedLong:
                        writer.Write((UInt64)values[i]);
                        dataSize += 8;
                        break;
                    case PrimType.Float:
                        writer.Write((float)values[i]);
                        dataSize += 4;
                        break;
                    case PrimType.Double:
                        writer.Write((double)values[i]);
                        dataSize += 8;
                        break;
                    case PrimType.String:
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.URI:
                        if (values[i] is Uri)
                            dataSize += writer.Write(((Uri)values[i]).ToString());
                        else
                            dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.Base64Binary:
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.ElaspedTime:
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.DateTime:
                        dataSize += writer.Write((string)values[i]);
                        break;
                    case PrimType.File:
                        // Nested objects go through the embedded writer, and the byte count it
                        // returns is added to this entry's total.
                        dataSize += writer.WriteEmbeddedFormat((FileValue)values[i]);
                        break;
                    case PrimType.Array:
                        dataSize += writer.WriteEmbeddedFormat((ArrayValue)values[i]);
                        break;
                    case PrimType.Group:
                        dataSize += writer.WriteEmbeddedFormat((GroupValue)values[i]);
                        break;
                }

                ++i;
            }

            // As in Write, 6 covers the version short and the entry count.
            return 6 + dataSize;
        }

        /// <summary>
        /// Gets the Primitive Value as a String.
        /// </summary>
        /// <returns>
        ///     A String that represents the PrimitiveValue: the values converted
        ///     into strings and separated by a space.
        /// </returns>
        public override string ToString()
        {
            // Joins the values in list order. StringBuilder.Append(object) uses each value's
            // ToString.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < values.Count; ++i)
            {
                // The separator depends on what has already been built, not on the index. If the
                // first values render as empty text, no space goes before the first non-empty one,
                // so "" followed by 5 gives "5".
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(values[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Adds every entry into one double and gives 0.0 when there are none. For example,
        /// SignedInt 2, String "3.5" and a URI give 5.5.
        /// </summary>
        public override Double AsDouble()
        {
            Double result = 0.0;

            // Walks from the last entry to the first. Each loop visits every index below
            // values.Count, so types must be at least as long as values.
            for (int i = values.Count - 1; i >= 0; --i)
            {
                switch (types[i])
                {
                    case PrimType.SignedByte: result += (SByte)values[i]; break;
                    case PrimType.UnsignedByte: result += (Byte)values[i]; break;
                    case PrimType.SignedShort: result += (Int16)values[i]; break;
                    case PrimType.UnsignedShort: result += (UInt16)values[i]; break;
                    case PrimType.SignedInt: result += (Int32)values[i]; break;
                    // Each numeric box is unboxed to its exact type and then widened to double.
                    case PrimType.UnsignedInt: result += (UInt32)values[i]; break;
                    case PrimType.SignedLong: result += (Int64)values[i]; break;
                    case PrimType.UnsignedLong: result += (UInt64)values[i]; break;
                    case PrimType.Float: result += (Single)values[i]; break;
                    case PrimType.Double: result += (Double)values[i]; break;
                    // Double.TryParse with no provider uses the current culture, and text it
                    // cannot parse adds 0.
                    case PrimType.String:
                        Double dval = 0.0;
                        Double.TryParse((string)values[i], out dval);
                        result += dval;
                        break;
                    // Arrays and groups add the totals from their own sum methods.
                    case PrimType.Array: result += ((ArrayValue)values[i]).SumElementValues(); break;
                    case PrimType.Group: result += ((GroupValue)values[i]).SumValues(); break;
                    // URI, Base64Binary, ElaspedTime, DateTime and File entries, and any unlisted
                    // tag, add nothing.
                    default: continue;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads one XML element into one new entry and always returns true. The element name picks
        /// the type, and the "Value" attribute holds the scalar text.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string name)
        {
            // Fetched before the type is known. The nested cases do not use it and read their own
            // data instead.
            object val = reader.GetAttribute("Value");
            PrimType pt = PrimTypeClass.FindByStringValue(name);

            switch (pt)
            {
                case PrimType.URI:
                    Uri uriResult = null;
                    string uriStr = (String)val;
                    // Text that Uri.TryCreate rejects is kept as a string, matching the binary
                    // readers.
                    if (Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out uriResult))
                        val = uriResult; //Uri object
                    else
                        val = uriStr; //string with URI content that is invalid
                    break;
                case PrimType.Base64Binary: val = (String)val; break;
                case PrimType.ElaspedTime: val = (String)val; break;
                case PrimType.DateTime: val = (String)val; break;
                // In every numeric case, text that is missing or cannot be parsed (for example
                // "abc", or "300" for a byte) leaves the default 0, because TryParse fails and
                // sets its out value to 0. Parsing uses the current culture.
                case PrimType.SignedByte:
                    SByte psbyte = default(SByte);
                    SByte.TryParse((String)val, out psbyte);
                    val = psbyte; break;
                case PrimType.UnsignedByte:
                    Byte pbyte = default(Byte);
                    Byte.TryParse((String)val, out pbyte);
                    val = pbyte; break;
                case PrimType.SignedShort:
                    Int16 pshort = default(Int16);
                    Int16.TryParse((String)val, out pshort);
                    val = pshort; break;
                case PrimType.UnsignedShort:
                    UInt16 pushort = default(UInt16);
                    UInt16.TryParse((String)val, out pushort);
                    val = pushort; break;
                case PrimType.SignedInt:
                    Int32 pint = default(Int32);
                    Int32.TryParse((String)val, out pint);
                    val = pint; break;
                case PrimType.UnsignedInt:
                    UInt32 puint = default(UInt32);
                    UInt32.TryParse((String)val, out puint);
                    val = puint; break;
                case PrimType.SignedLong:
                    Int64 plong = default(Int64);
                    Int64.TryParse((String)val, out plong);
                    val = plong; break;
                case PrimType.UnsignedLong:
                    UInt64 pulong = default(UInt64);
                    UInt64.TryParse((String)val, out pulong);
                    val = pulong; break;
                case PrimType.Float:
                    Single pfloat = default(Single);
                    Single.TryParse((String)val, out pfloat);
                    val = pfloat; break;
                case PrimType.Double:
                    Double pdouble = default(Double);
                    Double.TryParse((String)val, out pdouble);
                    val = pdouble; break;
                case PrimType.String: val = (String)val; break;
                // Nested types are read through ReadClassData using the element name instead of
                // the attribute.
                case PrimType.File: val = reader.ReadClassData<FileValue>(name); break;
                case PrimType.Array: val = reader.ReadClassData<ArrayValue>(name); break;
                case PrimType.Group: val = reader.ReadClassData<GroupValue>(name); break;
                // A name that matches no listed type still adds an entry, with a null value and
                // the type that was looked up.
                default: val = null; break;
            }

            // The value and type are added together, keeping index i matched in both lists.
            values.Add(val);
            types.Add(pt);

            return true;
        }

        /// <summary>
        /// Converts a value to a Primitive Value.
        /// </summary>
        public static PrimitiveValue Create(object val, PrimType primType, string formatStr)
        {
            char[] opDelimiters;
            string[] strArr;
            char[] arrDelimiters;
            string[] groupArr;

            PrimitiveValue result = new PrimitiveValue();

            object v = null;
            switch (primType)
            {
                // A Uri is kept as it is. Other input is converted to text and parsed, and text
                // Uri.TryCreate rejects is stored as a plain string.
                case PrimType.URI: if (val is Uri) v = (Uri)val; else { Uri uriResult = null; string uriStr = (val != null) ? val.ToString() : string.Empty; if (Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out uriResult)) v = uriResult; else v = uriStr; } break; //Uri object else string with URI content that is invalid
                case PrimType.Base64Binary: v = (val != null) ? val.ToString() : string.Empty; break;
                // val is read as seconds, turned into ticks at TimeSpan.TicksPerSecond
                // (10,000,000) and stored as the TimeSpan's string. For example, "90.5" gives
                // 905,000,000 ticks and "00:01:30.5000000". Unparsable text gives 0 seconds.
                case PrimType.ElaspedTime:
                    Double seconds = default(Double);
                    Double.TryParse((val != null) ? val.ToString() : string.Empty, out seconds);
                    // Rounding to the nearest tick lets fractions of a second below 100
                    // nanoseconds round instead of being cut off.
                    v = new TimeSpan((Int64)Math.Round(seconds * TimeSpan.TicksPerSecond)).ToString();
                    break;
                case PrimType.DateTime:
                    // A DateTime is used as it is. Other input must match formatStr exactly in the
                    // current culture.
                    if (val is DateTime) v = (DateTime)val;
                    else
                    {
                        // Any exception from ParseExact, whether from text that does not match or
                        // from a null format, leads to DateTime.MinValue instead of failing.
                        try { v = DateTime.ParseExact((val != null) ? val.ToString() : string.Empty, formatStr, System.Globalization.CultureInfo.CurrentCulture); }
                        catch { v = default(DateTime); }
                    }
                    // Like the binary and XML readers, DateTime entries are stored as text, here
                    // in the current culture's default format.
                    v = v.ToString();
                    break;
                case PrimType.SignedByte:
                    // The exact-type test means a boxed Int32 5 is not taken directly for
                    // SignedByte. It goes through ToString, "5" parses to 5, and out-of-range text
                    // such as "200" becomes 0.
                    if (val is SByte) v = (SByte)val;
                    else
                    {
                        sbyte psbyte = default(sbyte);
                        SByte.TryParse((val != null) ? val.ToString() : string.Empty, out psbyte);
                        v = psbyte;
                    }
                    break;
                case PrimType.UnsignedByte:
                    if (val is Byte) v = (Byte)val;
                    else
                    {
                        Byte pbyte = default(Byte);
                        Byte.TryParse((val != null) ? val.ToString() : string.Empty, out pbyte);
                        v = pbyte;
                    }
                    break;
                case PrimType.SignedShort:
                    if (val is Int16) v = (Int16)val;
                    else
                    {
                        Int16 pshort = default(Int16);
                        Int16.TryParse((val != null) ? val.ToString() : string.Empty, out pshort);
                        v = pshort;
                    }
                    break;
                case PrimType.UnsignedShort:
                    if (val is UInt16) v = (UInt16)val;
                    else
                    {
                        UInt16 pushort = default(UInt16);
                        UInt16.TryParse((val != null) ? val.ToString() : string.Empty, out pushort);
                        v = pushort;
                    }
                    break;
                case PrimType.SignedInt:
                    if (val is Int32) v = (Int32)val;
                    else
                    {
                        Int32 pint = default(Int32);
                        Int32.TryParse((val != null) ? val.ToString() : string.Empty, out pint);
                        v = pint;
                    }
                    break;
                case PrimType.UnsignedInt:
                    if (val is UInt32) v = (UInt32)val;
                    else
                    {
                        UInt32 puint = default(UInt32);
                        UInt32.TryParse((val != null) ? val.ToString() : string.Empty, out puint);
                        v = puint;
                    }
                    break;
                case PrimType.SignedLong:
                    if (val is Int64) v = (Int64)val;
                    else
                    {
                        Int64 plong = default(Int64);
                        Int64.TryParse((val != null) ? val.ToString() : string.Empty, out plong);
                        v = plong;
                    }
                    break;
                case PrimType.UnsignedLong:
                    if (val is UInt64) v = (UInt64)val;
                    else
                    {
                        UInt64 pulong = default(UInt64);
                        UInt64.TryParse((val != null) ? val.ToString() : string.Empty, out pulong);
                        v = pulong;
                    }
                    break;
                case PrimType.Float:
                    if (val is Single) v = (Single)val;
                    else
                    {
                        Single pfloat = default(Single);
                        Single.TryParse((val != null) ? val.ToString() : string.Empty, out pfloat);
                        v = pfloat;
                    }
                    break;
                case PrimType.Double:
                    if (val is Double) v = (Double)val;
                    else
                    {
                        Double pdouble = default(Double);
                        Double.TryParse((val != null) ? val.ToString() : string.Empty, out pdouble);
                        v = pdouble;
                    }
                    break;
                case PrimType.String: v = (val != null) ? val.ToString() : string.Empty; break;
                // No FileValue can be built from loose input, so the entry's value is null.
                case PrimType.File: v = null; break;
                // The text is split on CR and LF with empty pieces dropped. For example,
                // "a\r\nb\n\nc" gives the elements a, b and c and sets Dimensions to "3".
                case PrimType.Array:
                    ArrayValue arrayVal = new ArrayValue();
                    string arrStr = (val != null) ? val.ToString() : string.Empty;
                    opDelimiters = new char[] { '\n', '\r' };
                    strArr = arrStr.Split(opDelimiters, StringSplitOptions.RemoveEmptyEntries);
                    arrayVal.Elements.AddRange(strArr);
                    arrayVal.Dimensions = arrayVal.Elements.Count.ToString();
                    v = arrayVal;
                    break;
                // Split the same way as arrays, but the lines go into the group's Values and no
                // size is set.
                case PrimType.Group:
                    GroupValue groupVal = new GroupValue();
                    string groupStr = (val != null) ? val.ToString() : string.Empty;
                    arrDelimiters = new char[] { '\n', '\r' };
                    groupArr = groupStr.Split(arrDelimiters, StringSplitOptions.RemoveEmptyEntries);
                    groupVal.Values.AddRange(groupArr);
                    v = groupVal;
                    break;
                default: v = null; break;
            }

            // The value and its type are appended together, so the result holds exactly one
            // matched entry.
            result.values.Add(v);
            result.types.Add(primType);
            
            return result;
        }
        
        /// <summary>
        /// Writes under the default element name "PrimitiveValue".
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter output)
        {
            WriteXml(output, "PrimitiveValue");
        }

        /// <summary>
        /// Wraps all entries in one element named by tag. Each entry becomes a child element named
        /// by GetStringValue for its type, which is the name Import passes to FindByStringValue to
        /// find the type again.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter output, string tag)
        {
            output.WriteStartElement(tag);

            for (int i = 0; i < values.Count; ++i)
            {
                object val = values[i];
                PrimType pt = this.types[i];

                // The child element's name alone carries the type, so this string mapping must
                // stay stable for Import to work.
                output.WriteStartElement(PrimTypeExtensions.GetStringValue(pt));

                if (pt == PrimType.URI)
                {
                    // A Uri is written as OriginalString, the text it was created from, and an
                    // unparsed URI string is written as stored.
                    output.WriteAttributeString("Value", (val is Uri) ? (((Uri)val).OriginalString) : (val.ToString()));
                }
                else if (pt == PrimType.File)
                {
                    ((FileValue)val).WriteXml(output);
                }
                else if (pt == PrimType.Array)
                {
                    ((ArrayValue)val).WriteXml(output);
                }
                else if (pt == PrimType.Group)
                {
                    ((GroupValue)val).WriteXml(output);
                }
                else
                {
                    // Scalars are written with ToString, so numbers use the current culture. This
                    // matches the culture-dependent TryParse calls in Import.
                    output.WriteAttributeString("Value", val.ToString());
                }
                // FileValue and GroupValue close the entry's element themselves.
                if (pt != PrimType.File && pt != PrimType.Group)
                    output.WriteEndElement();
            }

            // Closes the element opened with tag.
            output.WriteEndElement();
        }

        /// <summary>
        /// Exposes only the first entry, as its typed value. It returns null when there are no
        /// entries.
        /// </summary>
        public override object AttrValue
        {
            get
            {
                // Empty values give null, so types[0] and values[0] are read only when an entry
                // exists.
                if (values.Count == 0)
                    return null;

                switch (types[0])
                {
                    // An unparsed URI string is returned as text, and a parsed one as the Uri.
                    case PrimType.URI: return ((values[0] is Uri) ? (Uri)values[0] : values[0].ToString());
                    case PrimType.Base64Binary: return (string)values[0];
                    case PrimType.ElaspedTime: return (string)values[0];
                    case PrimType.DateTime: return (string)values[0];
                    // Uses as, so a first value that is not a FileValue, such as the null from
                    // Create, returns null instead of throwing.
                    case PrimType.File: return (values[0] as FileValue);
                    // Numeric cases unbox to the exact type, so the boxed value must match its
                    // tag.
                    case PrimType.SignedByte: return (SByte)values[0];
                    case PrimType.UnsignedByte: return (Byte)values[0];
                    case PrimType.SignedShort: return (Int16)values[0];
                    case PrimType.UnsignedShort: return (UInt16)values[0];
                    case PrimType.SignedInt: return (Int32)values[0];
                    case PrimType.UnsignedInt: return (UInt32)values[0];
                    case PrimType.SignedLong: return (Int64)values[0];
                    case PrimType.UnsignedLong: return (UInt64)values[0];
                    case PrimType.Float: return (Single)values[0];
                    case PrimType.Double: return (Double)values[0];
                    case PrimType.String: return (String)values[0];
                    // Array, Group and any unlisted type return the whole values list, not the
                    // nested object at index 0.
                    case PrimType.Array: return values;
                    case PrimType.Group: return values;
                    default: return values;
                }
            }
        }
    }
}
