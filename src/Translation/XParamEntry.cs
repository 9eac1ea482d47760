using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObsaTec.Translation {
    /// <summary>
    /// One parameter definition, built from the attributes of a single XML element by Decode.
    /// </summary>
    public class XParamEntry {
        /// <summary>
        /// Hexadecimal code for the selected paramater.
        /// This is used as the key to find the correct parameter from the binary source definition file
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Text description of the parameter code used in showing a description of the
        /// selected value.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Used when programatically determining how to display the data.  
        /// Currently understood types: int, string, bool, hex, ratio, IP, 
        /// timestamp, list, range
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Size (in bits) of the field in the binary definition source file.
        /// </summary>
        public int Size { get; set; }
        /// <summary>
        /// Semi-colon separated list of values seen for a given paramater code.  Multiple
        /// code bytes could be tagged with the same parameter code.
        /// </summary>
        public XRange Range { get; set; }
        /// <summary>
        /// Long form description of the paramater 
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Tells how to interpret the endian-ness of the data.
        /// 02: Big endian + Right Aligned
        /// 03: Little endian + Right Aligned
        /// 06: Big endian + Left Aligned
        /// 07: Little endian + Left Aligned
        /// </summary>
        public int Relationship { get; set; }
        /// <summary>
        /// Indicates whether the parameter is changeable or not.  
        /// A "1" indicates it's changeable, a "0" indicates both not changeable and 
        /// does not apply
        /// </summary>
        public int Changeable { get; set; }
        /// <summary>
        /// Holds any unindentified attributes for a paramater.
        /// </summary>
        public Dictionary<string, string> OtherAttributes { get; set; }
        public XParamEntry() {
        }
        /// <summary>
        /// Only attributes are read; child elements are ignored. An attribute that is absent leaves
        /// its member at its default (null, 0, or a null Range). size, relationship and changeable
        /// must be decimal, because int.Parse throws FormatException on a value such as "0x02".
        /// "02" parses to 2.
        /// </summary>
        public static XParamEntry Decode(XElement elem) {
            XParamEntry xpe = new XParamEntry();
            foreach (XAttribute att in elem.Attributes()) {
                switch (att.Name.LocalName) {
                    // Both spellings set Code. If an element carries both, the one later in
                    // document order wins.
                    case "code":
                    case "pcode":
                        xpe.Code = att.Value;
                        break;
                    case "name":
                        xpe.Name = att.Value;
                        break;
                    case "type":
                        xpe.Type = att.Value;
                        break;
                    case "size":
                        xpe.Size = int.Parse(att.Value);
                        break;
                    case "range":
                        xpe.Range = new XRange(att.Value);
                        break;
                    case "desc":
                        xpe.Description = att.Value;
                        break;
                    case "relationship":
                        xpe.Relationship = int.Parse(att.Value);
                        break;
                    case "changeable":
                        xpe.Changeable = int.Parse(att.Value);
                        break;
                    // OtherAttributes is created on first use, so it stays null when every
                    // attribute is recognised. It is keyed by local name, so two attributes in
                    // different namespaces with the same local name make Add throw
                    // ArgumentException.
                    default:
                        if (xpe.OtherAttributes == null) {
                            xpe.OtherAttributes = new Dictionary<string, string>();
                        }
                        xpe.OtherAttributes.Add(att.Name.LocalName, att.Value);
                        break;
                }
            }
            return xpe;
        }
    }
}
