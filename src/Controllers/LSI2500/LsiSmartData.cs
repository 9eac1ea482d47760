/*
 * Parses a SMART data buffer into LsiSmartAttribute entries. The first two bytes hold a version
 * number, which is copied onto every entry. After that come 12-byte records: a 1-byte attribute
 * number, a 2-byte status, a nominal value, a worst value and 7 raw bytes. Parsing stops at a zero
 * attribute number or at the end of the buffer. Names come from each attribute's _AttributeDict.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.Helpers;
using ObsaTec.SATA.SMART;

namespace ObsaTec.Controllers.LSI2500
{
    /// <summary>
    /// LSI SMART Data implementation of SmartData
    /// </summary>
    public class LsiSmartData : SmartData
    {
        private LsiSmartAttribute[] _attrs;

        public override SmartAttribute[] Attributes { get { return _attrs; } }

        /// <summary>
        /// Default constructor
        /// </summary>
        public LsiSmartData()
        {

        }
        /// <summary>
        /// Initializing constructor
        /// </summary>
        /// <param name="dataBuffer">SMART data buffer</param>
        /// <param name="prodName">Product name</param>
        public LsiSmartData(byte[] dataBuffer, string prodName)
        {
            // The cast holds because GetSmartAttributes builds its array from a
            // List<LsiSmartAttribute>, so the returned array's runtime type is
            // LsiSmartAttribute[].
            _attrs = (LsiSmartAttribute[])GetSmartAttributes(dataBuffer, prodName);
        }

        public override SmartAttribute[] GetSmartAttributes(byte[] dataBuffer, string prodName)
        {
            var results = new List<LsiSmartAttribute>();
            int version = 0;

            // i advances only inside the body, by 2 for the version and by 12 for each record.
            for (int i = 0; i < dataBuffer.Length; )
            {
                if (i == 0)
                {
                    version = (int)dataBuffer.GetIntFromByteArray(0, 2);
                    i += 2;
                }
                else
                {
                    // An attribute number of 0 marks the end of the table.
                    if (dataBuffer.GetIntFromByteArray(i, 1) == 0) break;

                    // now start parsing SMART attributes
                    var data = new LsiSmartAttribute();
                    data.SMARTStructureVersionNumber = version;
                    data.AttributeNumber = (int)dataBuffer.GetIntFromByteArray(i, 1);

                    Tuple<string, SATA.SMART.SmartRawDataUsage[]> nameValue;
                    // An attribute number missing from the table leaves AttributeName null.
                    if (data._AttributeDict.TryGetValue(data.AttributeNumber, out nameValue))
                        data.AttributeName = nameValue.Item1;
                    // else, a translation does not exist for attribute

                    i++;

                    // For the first record, which starts at i = 2, the status is bytes 3 and 4,
                    // the nominal value byte 5, the worst value byte 6 and the raw data bytes 7 to
                    // 13. The next record starts at 14.
                    data.Status = (int)dataBuffer.GetIntFromByteArray(i, 2);
                    i += 2;
                    data.NominalValue = (int)dataBuffer.GetIntFromByteArray(i, 1);
                    i++;
                    data.WorstValue = (int)dataBuffer.GetIntFromByteArray(i, 1);
                    i++;
                    // Near the end of the buffer, Skip and Take can return fewer than 7 bytes.
                    data.RawData = dataBuffer.Skip(i).Take(7).ToArray();
                    i += 7;

                    results.Add(data);
                }
            }

            return results.ToArray();
        }
    }
}
