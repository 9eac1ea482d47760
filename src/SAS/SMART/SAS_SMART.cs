/*
 * Decodes SMART attribute records from log parameters and keeps XML table and struct definitions
 * used to name their fields. SmartAttributeGeneric turns one parameter's value bytes into flags,
 * percentages and counters, and GetAttributes applies that to a whole parameter array. SmartData
 * builds its two definitions once in the constructor and later answers field-name queries from the
 * struct definition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObsaTec.Helpers;
using ObsaTec.SAS;
using ObsaTec.Translation;
using System.Linq;

namespace ObsaTec.SAS.SMART {
    public class SmartData {
        private XTable _xTable = null;
        private XStruct _xStruct = null;
        protected SmartAttributeGeneric[] _attrs = null;
        private string _xmlTableDef = string.Empty;
        private string _xmlStructDef = string.Empty;

        public SmartAttributeGeneric[] Attributes {
            get {
                return this._attrs;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="xmlTableDefinition">The XML table definition.</param>
        /// <param name="xmlStructDefintion">The XML struct definition.</param>
        public SmartData(string xmlTableDefinition, string xmlStructDefintion) {
            _xmlTableDef = xmlTableDefinition;
            _xTable = new XTable(_xmlTableDef);
            _xmlStructDef = xmlStructDefintion;
            _xStruct = new XStruct(_xmlStructDef);
        }

        /// <summary>
        /// Get the fields of all the parameters.
        /// </summary>
        /// <param name="type">The XStruct type.</param>
        /// <returns>The fields.</returns>
        public string[] GetFields(string type) {
            // Returns the value of each field's name attribute, in the order the struct definition
            // yields the fields.
            IEnumerable<string> fields = _xStruct.GetFields(type)
                .Select(f => f.Attribute("name").Value);
            return fields.ToArray();
        }

        /// <summary>
        /// Returns no parameter values.
        /// </summary>
        /// <param name="data">Data to extract the attributes from</param>
        /// <returns>An empty array.</returns>
        public string[] ParseAttributes(byte[] data) {
            // Ignores data and returns a new empty array on every call.
            return new string[0];
        }

        public override string ToString() {
            // Falls back to object.ToString, so the result is the type's full name.
            return base.ToString();
        }
    }

    public class SmartAttributeGeneric {
        public SmartAttributeGeneric() {

        }

        public int Attribute {
            get;
            set;
        }

        public int IsTripped {
            get;
            set;
        }

        public int HasEverTripped {
            get;
            set;
        }

        public int PercentToFail {
            get;
            set;
        }

        public int WorstPercentToFail {
            get;
            set;
        }

        public int CurrentValue {
            get;
            set;
        }

        public int WorstValue {
            get;
            set;
        }

        public int Threshold {
            get;
            set;
        }

        /// <summary>
        /// Expects at least 16 value bytes. Bits 7 and 6 of byte 0 give IsTripped and
        /// HasEverTripped, bytes 1 and 2 the two percentages, and bytes 4–7, 8–11 and 12–15 the
        /// three counters; byte 3 is not read. With RawValue[0] = 0x40 the result has IsTripped 0
        /// and HasEverTripped 1. Attribute copies the 16-bit parameter code.
        /// </summary>
        public static SmartAttributeGeneric GetAttribute(LogParameter lpF5) {
            return new SmartAttributeGeneric() {
                Attribute = lpF5.Code,
                IsTripped = (lpF5.RawValue[0] >> 7),
                HasEverTripped = (lpF5.RawValue[0] >> 6) & 1,
                PercentToFail = lpF5.RawValue[1],
                WorstPercentToFail = lpF5.RawValue[2],
                CurrentValue = (int)lpF5.RawValue.GetIntFromByteArray(4, 4),
                WorstValue = (int)lpF5.RawValue.GetIntFromByteArray(8, 4),
                Threshold = (int)lpF5.RawValue.GetIntFromByteArray(12, 4)
            };
        }

        public static SmartAttributeGeneric[] GetAttributes(LogParameter[] parameters) {
            List<SmartAttributeGeneric> attrs = new List<SmartAttributeGeneric>(parameters.Length);
            // Starts at index 1, so the first parameter is never decoded and the result holds
            // Length - 1 attributes. An empty or one-entry array gives an empty result.
            for (int i = 1; i < parameters.Length; i++) {
                attrs.Add(GetAttribute(parameters[i]));
            }

            return attrs.ToArray();
        }
    }
}
