using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ObsaTec.Translation
{
    /// <summary>
    /// Lookup over XML holding "table" elements with "entry" children; table names match
    /// case-insensitively.
    /// </summary>
    public class XSense
    {
        private string _sourceXml;
        private XElement _parsedXml;

        public string XmlSource
        {
            get { return _sourceXml; }
            set
            {
                _sourceXml = value;
                // Parsing happens on every set, so malformed XML throws here rather than at the
                // first lookup.
                _parsedXml = XElement.Parse(_sourceXml);
            }
        }

        public XSense() { }

        public XSense(string xmlSenseData)
        {
            if (!string.IsNullOrWhiteSpace(xmlSenseData))
            {
                _sourceXml = xmlSenseData;
            }
            _parsedXml = XElement.Parse(_sourceXml);
        }

        /// <summary>
        /// Gets list of tables
        /// </summary>
        /// <returns></returns>
        public string[] GetTables()
        {
            var names = (from t in _parsedXml.Elements("table")
                        select t.Attribute("name").Value).ToArray();
            return names;
        }

        /// <summary>
        /// Get entries in specified table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public XElement[] GetElements(string tableName)
        {
            // A missing table gives null here, where XTable.GetEntries throws instead.
            var table = (from t in _parsedXml.Elements("table")
                           where t.Attribute("name").Value.Equals(tableName, StringComparison.InvariantCultureIgnoreCase)
                           select t).FirstOrDefault();
            if (table != null)
            {
                var entries = table.Elements("entry").ToArray();
                return entries;
            }
            return null;
        }

        /// <summary>
        /// Get attributes of specified Entry
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="entryIdAttr"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        public XAttribute[] GetAttributes(string tableName, string entryIdAttr, string entry)
        {
            var entries = GetElements(tableName);
            // Single throws InvalidOperationException when no entry or more than one entry
            // matches. A missing table makes entries null, which LINQ rejects with
            // ArgumentNullException.
            var attribs = (from a in entries
                           where a.Attribute(entryIdAttr).Value.Equals(entry, StringComparison.InvariantCultureIgnoreCase)
                           select a).Single().Attributes().ToArray();
            return attribs;
        }

        /// <summary>
        /// Translates a Sense Data string to its textual equivalent (i.e. Sense byte 020401 -> Logical Unit Not Ready)
        /// </summary>
        /// <param name="senseDataString"></param>
        /// <returns></returns>
        public string GetDescriptiveName(string senseDataString)
        {
            //find out which kind of Sense Data we have
            string deviceDescriptionName = String.Empty;
            XElement senseDataElement;
            // The pattern is unanchored and uppercase-only, so with the length test only exactly
            // four uppercase hex digits, e.g. "04AB", take the ATA path. Lowercase or longer
            // strings such as "020401" go to the SCSI table.
            if (Regex.IsMatch(senseDataString, "[0-9A-F][0-9A-F][0-9A-F][0-9A-F]") && (senseDataString.Length == 4)) //a SoftError ABRT === ATA Status Register
            {
                //get element for given sense code from XML file
                var senseDataSet = GetElements("AtaErrorCodes");
                // Code matching is exact and case-sensitive. An unmatched code yields an empty
                // string, not null.
                senseDataElement = senseDataSet.FirstOrDefault(s => s.Attribute("code").Value.Equals(senseDataString));
                if (senseDataElement != null && senseDataElement.HasAttributes)
                {
                    deviceDescriptionName = senseDataElement.Attribute("name").Value;
                }
                else
                {
                    deviceDescriptionName = string.Empty;
                }
            }
            else //we are looking at a Sense Buffer
            {
                //get element for given sense code from XML file
                var senseDataSet = GetElements("ScsiSenseCodes");
                senseDataElement = senseDataSet.FirstOrDefault(s => s.Attribute("code").Value.Equals(senseDataString));
                if (senseDataElement != null && senseDataElement.HasAttributes)
                {
                    deviceDescriptionName = senseDataElement.Attribute("name").Value;
                }
                else
                {
                    deviceDescriptionName = string.Empty;
                }
            }
            return deviceDescriptionName;
        }
    }
}
