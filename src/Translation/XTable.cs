using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObsaTec.Helpers;
using ObsaTec.SAS;

namespace ObsaTec.Translation
{
    /// <summary>
    /// Lookup over "table"/"entry" XML holding log and mode page handlers and per-page parameter
    /// definitions.
    /// </summary>
    public class XTable
    {
        private string _sourceXml;
        private XElement _parsedXml;

        public string XmlSource
        {
            get { return _sourceXml; }
            set
            {
                _sourceXml = value;
                _parsedXml = XElement.Parse(_sourceXml);
            }
        }
        
        public XTable() { }

        public XTable(string xmlTableData)
        {
            if (!string.IsNullOrWhiteSpace(xmlTableData))
            {
                _sourceXml = xmlTableData;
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
        public XElement[] GetEntries(string tableName)
        {
            // Single throws InvalidOperationException for a missing or duplicate table.
            // TranslateLogPage relies on that for pages without a parameter table.
            var entries = (from t in _parsedXml.Elements("table")
                           where t.Attribute("name").Value.Equals(tableName, StringComparison.InvariantCultureIgnoreCase)
                           select t).Single().Elements("entry").ToArray();
            return entries;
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
            var entries = GetEntries(tableName);
            var attribs = (from a in entries
                           where a.Attribute(entryIdAttr).Value.Equals(entry, StringComparison.InvariantCultureIgnoreCase)
                           select a).Single().Attributes().ToArray();
            return attribs;
        }

        /// <summary>
        /// pageId is a four-digit hex page string. A non-blank pageHandler picks among several
        /// handlers for one page, and a blank one takes the first listed. substructDef is the
        /// struct XML for struct-typed parameters and for whole-page decoding.
        /// </summary>
        public ScsiLogPage TranslateLogPage(string pageId, byte[] inBuffer, string pageHandler, string substructDef)
        {
            ScsiLogPage frmatLogPage = new ScsiLogPage(inBuffer);

            //get handler to translate request page in
            XElement elem;
            if (!string.IsNullOrWhiteSpace(pageHandler))
            {
                elem = GetEntries("LogPageHandlers").FirstOrDefault(p => p.Attribute("page").Value.Equals(pageId, StringComparison.InvariantCultureIgnoreCase)
                                                            && p.Attribute("handler").Value.Equals(pageHandler, StringComparison.InvariantCultureIgnoreCase));
            }
            else
            {
                elem = GetEntries("LogPageHandlers").FirstOrDefault(p => p.Attribute("page").Value.Equals(pageId, StringComparison.InvariantCultureIgnoreCase));
            }
            // A page without a handler entry comes back with untranslated parameters and no Name.
            if (elem != null)
            {
                string mydevice = elem.Attribute("handler").Value;
                frmatLogPage.Name = mydevice;
                //if page is 0000 or 00FF, the page is a SupportedLogsPage or Supported Subpage(s) which contains one long parameter, simply set formatted value
                if (pageId == "0000" || pageId == "00FF")
                {
                    for (int i = 0; i < frmatLogPage.Parameters.Count; i++)
                    {
                        frmatLogPage.Parameters[i].Name = "SupportedPageAndSubpage";
                        frmatLogPage.Parameters[i].FormattedValue = BitConverter.ToString(frmatLogPage.Parameters[i].RawValue).Replace("-", string.Empty);
                    }
                }
                else
                {
                    //means we use the XPath of the to-translate page to get all acceptable translations in one reply
                    XElement[] pageStruct = null;
                    try
                    {
                        //try to retrieve page in XML file to look for parameters (if there is none, it is a vendor-specific page)
                        pageStruct = GetEntries(mydevice);

                        //loop through all parameters
                        for (int x = 0; x < frmatLogPage.Parameters.Count; x++)
                        {
                            //first we want to see if someone was nice to us and assumes that noone plays with the parameter
                            //ordering and everything is nice and beautiful just like in all the oldschool summer movies: YES!!!

                            //init variable capture is impossible in a foreach loop
                            XElement elemT = null;
                            try
                            {
                                //make sure the count above is within bounds
                                if (pageStruct.Length > x)
                                {
                                    //check the element count before and see if this definition suits us
                                    if (pageStruct[x].Attribute("pcode").Value.Equals(frmatLogPage.Parameters[x].Code.ToString("X4"), StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        elemT = pageStruct[x];
                                    }
                                    //if nice guy is wrong we look for the right parameter in all the page
                                    else
                                    {
                                        // A range pcode such as "0010-001F" never matches here, so
                                        // exact definitions win over ranges.
                                        elemT = pageStruct.FirstOrDefault(m => m.Attribute("pcode").Value.Equals(frmatLogPage.Parameters[x].Code.ToString("X4"), StringComparison.InvariantCultureIgnoreCase));
                                    }
                                }
                            }
                            catch (IndexOutOfRangeException)
                            {
                                //otherwise look a definition that works
                                elemT = null;
                            }

                            // Also reached when there are fewer definitions than parameters.
                            if (elemT == null)
                            {
                                //check for parameters that define a hexadecimal range (eg xPath="10-1F")
                                List<XElement> lstElements =
                                    pageStruct.Where(m => m.Attribute("pcode").Value.Contains("-")).ToList();
                                foreach (XElement elmnt in lstElements)
                                {
                                    string[] hexRange = elmnt.Attribute("pcode").Value.Split(new[] { "-" }, StringSplitOptions.None);
                                    // Range bounds are hex and inclusive: code 15h matches
                                    // "10-1F".
                                    int start = Convert.ToInt32(hexRange[0], 16);
                                    int end = Convert.ToInt32(hexRange[1], 16);
                                    if (frmatLogPage.Parameters[x].Code >= start && frmatLogPage.Parameters[x].Code <= end)
                                    {
                                        elemT = elmnt;
                                        break;
                                    }
                                }
                            }

                            //if a parameter was found...
                            if (elemT != null)
                            {
                                //...we add the definition to the formatted parameter class
                                frmatLogPage.Parameters[x].Description = elemT.Attribute("desc").Value;
                                // Every matched definition needs "desc", "name" and "type"
                                // attributes.
                                frmatLogPage.Parameters[x].Name = elemT.Attribute("name").Value;
                                frmatLogPage.Parameters[x].Type = elemT.Attribute("type").Value;

                                //then come translation/formatting according to type
                                string translated = string.Empty;
                                switch (frmatLogPage.Parameters[x].Type)
                                {
                                    case "hex":
                                        translated =
                                            BitConverter.ToString(frmatLogPage.Parameters[x].RawValue)
                                            .Replace("-", string.Empty);
                                        break;

                                    case "int":
                                        // The byte count is the parameter's Length, not
                                        // RawValue.Length.
                                        translated =
                                            frmatLogPage.Parameters[x].RawValue.GetIntFromByteArray(0,
                                                                                                    frmatLogPage.
                                                                                                        Parameters[x].
                                                                                                        Length).
                                                ToString();
                                        break;

                                    case "str":
                                        translated =
                                            frmatLogPage.Parameters[x].RawValue.ByteArrayToASCII(0, frmatLogPage.Parameters[x].Length);
                                        break;

                                    default:
                                        //maybe we are dealing with a struct
                                        //first dump the bytes in hex representation
                                        translated = BitConverter.ToString(frmatLogPage.Parameters[x].RawValue).Replace("-", string.Empty);
                                        //now we need to find out if the type is a non-standard (so struct) type
                                        XStruct subStruct = new XStruct(substructDef);
                                        // If the type names no struct, TranslateStruct throws
                                        // InvalidOperationException. The outer catch then discards
                                        // all parameter results and re-decodes the page as a whole
                                        // struct.
                                        List<XField> lstSubStruct = subStruct.TranslateStruct(frmatLogPage.Parameters[x].Type, frmatLogPage.Parameters[x].RawValue, false);
                                        frmatLogPage.Parameters[x].Substruct = lstSubStruct.ToArray();
                                        break;
                                }

                                frmatLogPage.Parameters[x].FormattedValue = translated;
                            }
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        //Complete of Log Pages as defined by T10 are exclusively defined in the Struct definitions
                        //XPath definitions are only needed/used for vendor specific pages or vendor specific parameters inside a page
                        //A complete page can be exclusively be defined in a XML struct definition

                        frmatLogPage.Parameters.Clear();
                        // Parameters parsed earlier are cleared first. The whole buffer, header
                        // included, is decoded from byte 0 against the struct named after the
                        // handler.
                        XStruct scsiStruct = new XStruct(substructDef);
                        List<XField> translatedStruct = scsiStruct.TranslateStruct(mydevice, inBuffer, false);
                        for (int i = 0; i < translatedStruct.Count; i++)
                        {
                            LogParameter param = new LogParameter();
                            param.Name = translatedStruct[i].Name;
                            param.Description = translatedStruct[i].Description;
                            param.Type = translatedStruct[i].Type;
                            param.FormattedValue = translatedStruct[i].Value;
                            // Length is whole bytes rounded down: a 4-bit field gets 0, range
                            // "2-3" gets 2.
                            param.Length = translatedStruct[i].Range.GetBitSize() / 8;
                            param.RawValue = translatedStruct[i].RawValue;
                            param.Substruct = translatedStruct[i].Substruct;
                            frmatLogPage.Parameters.Add(param);
                        }
                    }
                    catch (Exception exc)
                    {
                        //No, we couldn't reply with a page definition, so let's pass on the error back and let them deal with it in the GUI
                        throw exc;
                    }
                }
            }

            return frmatLogPage;
        }

        /// <summary>
        /// pageId is a hex page/subpage string such as "1A00". A null scsiStruct loads the built-in
        /// struct definitions, parsed anew on each such call.
        /// </summary>
        public ScsiModePage TranslateModePage(string pageId, byte[] inBuffer, XStruct scsiStruct)
        {
            //MODE PAGE AND SUBPAGE IDs NEED TO BE SWAPPED in ORDER TO CORRECTLY REFER TO XML VALUES!!!

            int devhPageId = int.Parse(pageId, System.Globalization.NumberStyles.HexNumber);

            //open scsi structures
            if (scsiStruct == null)
                scsiStruct = new XStruct(ObsaTec.Properties.Resources.scsistructdefs);

            //change page/subpage representation to fit XML
            devhPageId = (devhPageId & 0xFF) == 0 ? (devhPageId >> 8) : devhPageId;

            // A zero low byte is dropped: "1A00" becomes 1Ah, while "1A01" stays 1A01h. Only
            // ScsiModePage gets this value; the handler lookup below uses pageId as given.
            ScsiModePage frmatModePage = new ScsiModePage(inBuffer, devhPageId);

            //get page from xml
            XElement elem = GetEntries("ModePageHandlers").SingleOrDefault(p => p.Attribute("page_sub").Value.Equals(pageId, StringComparison.InvariantCultureIgnoreCase));
            // SingleOrDefault throws InvalidOperationException when two handlers share a page_sub.
            // No match returns the page untranslated with no Name.
            if (elem != null)
            {
                string handler = elem.Attribute("handler").Value;
                frmatModePage.Name = handler;
                //cut the page excluding the header
                byte[] inStructBuf = inBuffer.Skip(frmatModePage.PageHeader.PageIndex).Take(frmatModePage.PageHeader.PageLength).ToArray();
                // A handler naming no struct throws InvalidOperationException to the caller, since
                // nothing catches it here.
                List<XField> lstParameters = scsiStruct.TranslateStruct(handler, inStructBuf, false);
                // Only these properties are copied; RawValue, Description and Substruct do not
                // reach ModeParameter.
                for (int i = 0; i < lstParameters.Count; i++)
                {
                    ModeParameter mParam = new ModeParameter();
                    mParam.Changeable = lstParameters[i].Changeable;
                    mParam.DefaultValue = lstParameters[i].DefaultValue;
                    mParam.Name = lstParameters[i].Name;
                    mParam.Range = lstParameters[i].Range;
                    mParam.Type = lstParameters[i].Type;
                    mParam.Value = lstParameters[i].Value;
                    frmatModePage.Parameters.Add(mParam);
                }
            }
            return frmatModePage;
        }
    }
}
