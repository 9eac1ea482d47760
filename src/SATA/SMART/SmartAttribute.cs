/*
 * Base for a single SMART attribute. It holds the number, status, nominal value, worst value, raw
 * bytes, and two dictionaries of extra values. Each subclass supplies _AttributeDict, which maps
 * an attribute number to a name and an array of SmartRawDataUsage entries.
 */
using System;
using System.Collections.Generic;

namespace ObsaTec.SATA.SMART
{
    /// <summary>
    /// Base attribute for SMART Data structures
    /// </summary>
    public abstract class SmartAttribute
    {
        protected int _attrNum;
        protected int _status;
        protected int _nomValue;
        protected int _worstValue;
        protected byte[] _rawData;
        /// <summary>
        /// This starts out empty, so entries can be added without a null check. The setter can
        /// replace the whole dictionary.
        /// </summary>
        protected Dictionary<string, uint> _addtlValues = new Dictionary<string, uint>();

        /// <summary>
        /// LsiSmartData looks up AttributeNumber here and uses Item1 as AttributeName.
        /// </summary>
        public abstract Dictionary<int, Tuple<string, SmartRawDataUsage[]>> _AttributeDict { get; }
        
        public int AttributeNumber { get { return _attrNum; } set { _attrNum = value; } }
        public int Status { get { return _status; } set { _status = value; } }
        public int NominalValue { get { return _nomValue; } set { _nomValue = value; } }
        public int WorstValue { get { return _worstValue; } set { _worstValue = value; } }
        public byte[] RawData { get { return _rawData; } set { _rawData = value; } }
        public Dictionary<string, uint> AdditionalValues { get { return _addtlValues; } set { _addtlValues = value; } }

        /// <summary>
        /// This stays null unless a parser finds the attribute number in _AttributeDict.
        /// </summary>
        public string AttributeName { get; set; }

        // For those processing done in testing that we can supply BEFORE printing prevents modification afterward
        public Dictionary<CalculatedItems, int> AdditionalCalculatedValues = new Dictionary<CalculatedItems, int>();

        protected SmartAttribute()
        {
        }
    }
}
