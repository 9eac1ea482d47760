/*
 * Reads an XML set of struct definitions and decodes byte buffers field by field according to
 * them. XStruct keeps the XML text and its parsed root, so the string constructor or the XmlSource
 * setter must run before any query. TranslateStruct looks up a struct's field elements and builds
 * an XRange from each field's range attribute. It slices those bytes from the input and formats
 * them by the field's type. It recurses into struct-typed fields and array_of fields. Fields named
 * Obsolete, Retired or Reserved are left out of the result. XRange normalizes a
 * "byte:bit-byte:bit" string into ordered bounds, and XField carries each decoded field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;
using ObsaTec.SAS;

namespace ObsaTec.Translation
{
    public class XStruct
    {
        private string _sourceXml;
        private XElement _parsedXml;

        //data structure fields
        public string XmlSource
        {
            get
            {
                return _sourceXml;
            }
            set
            {
                _sourceXml = value;
                // The text is stored before parsing, so malformed XML throws here after _sourceXml
                // has already changed, while _parsedXml keeps its previous value.
                _parsedXml = XElement.Parse(_sourceXml);
            }
        }

        public XElement ParsedXml
        {
            get
            {
                return _parsedXml;
            }
        }

        public string Name { get; set; }
        public int Size { get; set; }
        public string Type { get; set; }
        public string DataDirection { get; set; }
        public List<XField> Fields { get; set; }

        /// <summary>
        /// Leaves the parsed root null, so XmlSource must be assigned before calling any of the
        /// query methods.
        /// </summary>
        public XStruct() { }

        public XStruct(string xmlStructData)
        {
            // For null or whitespace input _sourceXml stays null, and XElement.Parse then throws
            // instead of producing an empty document.
            if (!string.IsNullOrWhiteSpace(xmlStructData))
            {
                _sourceXml = xmlStructData;
            }
            _parsedXml = XElement.Parse(_sourceXml);
        }

        /// <summary>
        /// Gets a list of all structures defined in XML
        /// </summary>
        /// <returns></returns>
        public XElement[] GetStructs()
        {
            // Only direct children of the root named "struct" are returned; nested elements are
            // not searched.
            var structs = _parsedXml.Elements("struct").ToArray();
            return structs;
        }

        /// <summary>
        /// Gets a list of all structures of given type defined in XML
        /// </summary>
        /// <param name="type">data_in or data_out</param>
        /// <returns></returns>
        public XElement[] GetStructs(string type)
        {
            // Matching ignores case; a struct element without a type attribute makes this throw a
            // NullReferenceException.
            var structs = (from t in _parsedXml.Elements("struct")
                           where t.Attribute("type").Value.Equals(type, StringComparison.InvariantCultureIgnoreCase)
                           select t).ToArray();
            return structs;
        }

        /// <summary>
        /// Gets a list of fields contained in the select structure
        /// </summary>
        /// <param name="structName">The name of the desired struct</param>
        /// <returns></returns>
        public XElement[] GetFields(string structName)
        {
            // Single throws InvalidOperationException when no struct, or more than one struct, has
            // this name. TranslateStruct's default branch relies on that exception to tell plain
            // types from struct types.
            var fields = (from t in _parsedXml.Elements("struct")
                          where t.Attribute("name").Value.Equals(structName, StringComparison.InvariantCultureIgnoreCase)
                          select t).Single().Elements("field").ToArray();
            return fields;
        }

        /// <summary>
        /// get attributes of specified Entry
        /// </summary>
        /// <param name="structName"></param>
        /// <param name="fieldIdAttr"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public XAttribute[] GetAttributes(string structName, string fieldIdAttr, string field)
        {
            var entries = GetFields(structName);
            // The chosen field must be unique, and every field in the struct must carry
            // fieldIdAttr.
            var attribs = (from a in entries
                           where a.Attribute(fieldIdAttr).Value.Equals(field, StringComparison.InvariantCultureIgnoreCase)
                           select a).Single().Attributes().ToArray();
            return attribs;
        }

        /// <summary>
        /// Translates given inBuffer according to struct data in XML file
        /// </summary>
        /// <param name="structName">the struct to translate</param>
        /// <param name="bufIn">the buffer bytes</param>
        /// <param name="byteSwap">whether we need to have byte swapping</param>
        /// <returns>A list of ObsaTec.Translation.XField objects</returns>
        public List<XField> TranslateStruct(string structName, byte[] bufIn, bool byteSwap = false)
        {
            // An unknown structName throws InvalidOperationException from GetFields, which is
            // passed on to the caller.
            XElement[] structElems = GetFields(structName);
            List<XField> lstStructFields = new List<XField>();

            foreach (XElement field in structElems)
            {
                XField xfield = new XField();
                // The element's text content becomes the description.
                xfield.Description = field.Value;
                xfield.Name = field.Attribute("name").Value;
                xfield.Type = field.Attribute("type").Value;
                // Optional attributes; when absent these properties stay null.
                if (field.Attributes().Any(a => a.Name == "default"))
                {
                    xfield.DefaultValue = field.Attribute("default").Value;
                }
                if (field.Attributes().Any(a => a.Name == "changeable"))
                {
                    xfield.Changeable = field.Attribute("changeable").Value;
                }
                //get byte range arrays
                xfield.Range = new XRange(field.Attribute("range").Value);
                int bitsize = xfield.Range.GetBitSize();
                // Bounds come from XRange already normalized, so MinByte <= MaxByte, and within a
                // single byte MinBit <= MaxBit.
                int startByte = xfield.Range.MinByte;
                int endByte = xfield.Range.MaxByte;
                int startBit = xfield.Range.MinBit;
                int endBit = xfield.Range.MaxBit;

                // Range "2:7-3:0" takes bytes 2 and 3; a buffer that is too short yields fewer
                // bytes rather than an exception.
                byte[] valBytes = bufIn.Skip(startByte).Take(endByte - startByte + 1).ToArray();
                // RawValue keeps the unswapped slice, and it is also what the struct recursion
                // below decodes.
                xfield.RawValue = valBytes;

                if (byteSwap)
                {
                    // The swapped copy is used only for the formatted Value.
                    valBytes = AtaData.ByteSwap(valBytes);
                }

                string val = null;
                switch (xfield.Type)
                {
                    case "hex":
                        // Multi-byte hex prints every byte as two hex digits and ignores the bit
                        // bounds.
                        if (valBytes.Length > 1)
                        {
                            for (int i = 0; i < valBytes.Length; i++)
                            {
                                val += String.Format("{0:X2}", valBytes[i]);
                            }
                        }
                        else
                        {
                            if (valBytes.Length == 1 && startBit == 7 && endBit == 0)
                            {
                                val += String.Format("{0:X2}", valBytes[0]);
                            }
                            else
                            {
                                // BitArray numbers bits from the least significant bit of the
                                // first byte. For range "0:5-0:3" on 0x38, bits 3..5 are all set
                                // and get packed into the low bits, giving "07h". A single-byte
                                // range normalized to bits 0..7 also yields the whole byte.
                                BitArray bArr = new BitArray(new BitArray(valBytes).OfType<bool>().Skip(startBit).Take((endBit - startBit) + 1).ToArray());
                                byte[] myByte = new byte[1];
                                bArr.CopyTo(myByte, 0);
                                val += String.Format("{0:X2}", myByte[0]);
                            }
                        }
                        val += "h";
                        break;
                    case "binary":
                        val = String.Empty;
                        // Bits are listed from MinBit upward, so "0:5-0:3" on 0x18 gives "110b",
                        // with bit 3 printed first.
                        BitArray bArrBinary = new BitArray(new BitArray(valBytes).OfType<bool>().Skip(startBit).Take((endBit - startBit) + 1).ToArray());
                        for (int i = 0; i < bArrBinary.Length; i++)
                        {
                            val += Convert.ToInt32(bArrBinary[i]).ToString();
                        }
                        val += "b";
                        break;
                    case "int":
                        val = String.Empty;
                        if (valBytes.Length > 1)
                        {
                            // Multi-byte integers come from the GetIntFromByteArray helper over
                            // the whole, possibly swapped, slice.
                            long intVal = valBytes.GetIntFromByteArray(0, valBytes.Length);
                            val += intVal.ToString();
                        }
                        else
                        {
                            if (valBytes.Length == 1 && startBit == 7 && endBit == 0)
                            {
                                // The same single-byte bit extraction as the hex case, printed in
                                // decimal instead.
                                val += Convert.ToInt32(valBytes[0]).ToString();
                            }
                            else
                            {
                                BitArray bArr = new BitArray(new BitArray(valBytes).OfType<bool>().Skip(startBit).Take((endBit - startBit) + 1).ToArray());
                                byte[] myByte = new byte[1];
                                bArr.CopyTo(myByte, 0);
                                val += Convert.ToInt32(myByte[0]).ToString();
                            }
                        }
                        break;
                    case "str":
                    case "NVMeStr":
                        val = String.Empty;
                        for (int i = 0; i < valBytes.Length; i++)
                        {
                            // Control bytes below 32 show as '.'; each other byte is decoded alone
                            // with ASCII, so bytes of 128 and above become '?'.
                            if (valBytes[i] < 32)
                            {
                                val += '.';
                            }
                            else
                            {
                                val += Encoding.ASCII.GetString(new byte[] { Convert.ToByte(valBytes[i]) });
                            }
                        }
                        break;
                    case "char":
                        // Not caught here, so a "char" field aborts the whole translation.
                        throw new NotImplementedException("char type parsing not implemented yet");
                    default:
                        //stays in bits and bytes
                        val = BitConverter.ToString(valBytes).Replace("-", string.Empty);
                        //check if the value is a struct (else an InvalidOperationException is thrown)
                        try
                        {
                            // Any unknown type name is tried as a struct name on the unswapped
                            // bytes. If no struct matches, the InvalidOperationException is
                            // swallowed, Substruct stays null and Value stays as plain hex.
                            List<XField> lstSubStruct = TranslateStruct(xfield.Type, xfield.RawValue, false);
                            if (lstSubStruct != null)
                            {
                                xfield.Substruct = lstSubStruct.ToArray();
                            }
                        }
                        catch (InvalidOperationException) { }
                        break;
                }

                xfield.Value = val;
                // The element count is this field's own Value, read by int.Parse. An "int" field
                // works, while a "hex" value with its "h" suffix throws FormatException.
                if (field.Attributes().Any(a => a.Name == "array_of"))
                {
                    string arrayStruct = field.Attribute("array_of").Value;
                    // Unlike GetFields, this name lookup is case-sensitive, and the struct size is
                    // read as a decimal number.
                    int structSize = int.Parse(GetStructs().Single(a => a.Attribute("name").Value.Equals(arrayStruct)).Attribute("size").Value);
                    string startByteString = field.Parent.Attribute("size").Value;
                    // The array starts right after the parent struct's declared size;
                    // Int32Converter accepts both decimal and "0x"-prefixed hex.
                    int startByteArrStruct = (int)new System.ComponentModel.Int32Converter().ConvertFromString(startByteString);
                    int numStructs = int.Parse(xfield.Value);
                    List<XField> lstStructArr = new List<XField>();
                    //loop through bytes of element and translate each to according to struct size
                    for (int i = 0; i < numStructs; i++)
                    {
                        // With parent size "0x08", element size 4 and a count of 3, bytes 8-11,
                        // 12-15 and 16-19 are decoded. All elements' fields are appended into one
                        // flat list that replaces any Substruct set above.
                        byte[] arrStructBytes = bufIn.Skip(startByteArrStruct + (i * structSize)).Take(structSize).ToArray();
                        lstStructArr.AddRange(TranslateStruct(arrayStruct, arrStructBytes, false));
                    }
                    xfield.Substruct = lstStructArr.ToArray();
                }

                // The name check is case-insensitive and runs last, so filtered fields are still
                // decoded and can still throw.
                if (!xfield.Name.Equals("Obsolete", StringComparison.InvariantCultureIgnoreCase)
                    && !xfield.Name.Equals("Retired", StringComparison.InvariantCultureIgnoreCase)
                    && !xfield.Name.Equals("Reserved", StringComparison.InvariantCultureIgnoreCase))
                    lstStructFields.Add(xfield);
            }

            return lstStructFields;
        }
    }

    /// <summary>
    /// Holds one decoded field. Value has an "h" or "b" suffix for hex or binary types, RawValue is
    /// the unswapped slice, and Substruct holds a nested struct's fields or the flattened array
    /// elements.
    /// </summary>
    public class XField
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public XRange Range { get; set; }
        public string Changeable { get; set; }
        public string DefaultValue { get; set; }
        public string Value { get; set; }
        public byte[] RawValue { get; set; }
        public string Description { get; set; }
        public XField[] Substruct { get; set; }
    }

    public class XRange
    {
        public int MinByte { get; set; }
        public int MaxByte { get; set; }
        public int MinBit { get; set; }
        public int MaxBit { get; set; }

        public XRange(string range)
        {
            // The keys must match those written in GetByteAndBit, and the boxed values unbox as
            // int.
            Hashtable hashRange = GetByteAndBit(range);
            MinByte = (int)hashRange["sByte"];
            MinBit = (int)hashRange["sBit"];
            MaxByte = (int)hashRange["eByte"];
            MaxBit = (int)hashRange["eBit"];
        }

        /// <summary>
        /// Gets the size in bits for linear range eg 0:0-1:7 = 16
        /// </summary>
        /// <returns></returns>
        public int GetBitSize()
        {
            // Within one byte the count is bits, so "2:5-2:3" gives 3. Across bytes only whole
            // bytes count, so "0:3-1:4" gives 16.
            if (MaxByte == MinByte)
            {
                return (MaxBit - MinBit) + 1;
            }
            return ((MaxByte - MinByte) + 1) * 8;
        }

        /// <summary>
        /// Converts a range value into specific byte and bit index values
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        private static Hashtable GetByteAndBit(string range)
        {
            //split start and end of range
            String[] sRange = range.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

            //define start and end byte and start and end bit
            string[] sByte = { "0", "0" };
            string[] sBit = { "0", "0" };

            //split start byte and start bit
            sByte = sRange[0].Split(new char[] { ':' });

            //split end byte and end bit
            if (sRange.Length == 2)
                sBit = sRange[1].Split(new char[] { ':' });
            else
                sBit = sByte;

            //fill start byte in array
            if (sByte[0].Contains("0x"))
                sByte[0] = Convert.ToInt32(sByte[0].Remove(0, 2), 16).ToString();

            // A byte number may carry a "0x" prefix for hex; any other text must be decimal or
            // Convert throws FormatException.
            int startByte = System.Convert.ToInt32(sByte[0]);

            //fill start bit in array
            int startBit;
            // An omitted start bit defaults to 7, the top bit of the byte.
            if (sByte.Length == 2)
                startBit = System.Convert.ToInt32(sByte[1]);
            else
                startBit = 7;

            //fill end byte in array
            if (sBit[0].Contains("0x"))
                sBit[0] = Convert.ToInt32(sBit[0].Remove(0, 2), 16).ToString();

            // Without a '-', sBit is the same array as sByte, so the end byte equals the start
            // byte.
            int endByte = System.Convert.ToInt32(sBit[0]);

            //fill end bit in array
            int endBit;
            // An omitted end bit defaults to 0. So "4" becomes 4:7-4:0, which the swap below turns
            // into bits 0..7.
            if (sBit.Length == 2)
                endBit = System.Convert.ToInt32(sBit[1]);
            else
                endBit = 0;

            //reverse start and end byte values if they are given the wrong way round
            if (startByte > endByte)
            {
                // Bits swap together with bytes so that each bit stays with its byte; "3:0-2:7"
                // becomes "2:7-3:0".
                int temp = endByte;
                endByte = startByte;
                startByte = temp;

                temp = endBit;
                endBit = startBit;
                startBit = temp;
            }

            //reverse start and end bit values if they are given the wrong way round
            if ((startByte == endByte) && (startBit > endBit))
            {
                // Only single-byte ranges get their bits ordered low to high; multi-byte ranges
                // keep the start bit as written.
                int temp = endBit;
                endBit = startBit;
                startBit = temp;
            }

            //return bytes and bits as hashtable
            Hashtable hashByteBit = new Hashtable(4);
            hashByteBit.Add("sByte", startByte);
            hashByteBit.Add("sBit", startBit);
            hashByteBit.Add("eByte", endByte);
            hashByteBit.Add("eBit", endBit);

            return hashByteBit;
        }
    }
}
