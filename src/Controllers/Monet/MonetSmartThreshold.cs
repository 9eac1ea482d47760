using System.Collections.Generic;
using System.Linq;
using ObsaTec.Helpers;

namespace ObsaTec.Controllers.Monet
{
    /// <summary>
    /// Contains the threshold values for the smart attributes for a Monet drive. The threshold values indicate
    /// whether a specific smart attribute has met acceptable levels, and value below the threshold indicates a failed
    /// threshold.
    /// </summary>
    public class MonetSmartThreshold
    {
        protected int _structureVersion;
        protected int _attrNum;
        protected int _thresholdValue;

        /// <summary>
        /// Gets or sets the vendor-specific version number the drive is reporting.
        /// </summary>
        public int SMARTStructureVersionNumber
        {
            get { return _structureVersion; }
            set { _structureVersion=value; }
        }

        /// <summary>
        /// Gets or sets the attribute number.
        /// </summary>
        public int AttributeNumber
        {
            get { return _attrNum;
            }
            set { _attrNum=value; }
        }

        /// <summary>
        /// Gets or sets the threshold value for the selected attribute number.
        /// </summary>
        public int Threshold
        {
            get { return _thresholdValue; }
            set { _thresholdValue=value; }
        }

        public MonetSmartThreshold()
        {
        }

        /// <summary>
        /// Parses a threshold table: a 2-byte version header followed by 12-byte entries, each
        /// holding the attribute number and then its threshold. Parsing stops at the end of the
        /// array or at the first attribute number of 0. An empty array gives an empty result.
        /// </summary>
        public static MonetSmartThreshold[] GetSmartThresholds(byte[] attributes)
        {
            List<MonetSmartThreshold> thresholds = new List<MonetSmartThreshold>();

            int structureVersion = 0;
            int i = 0;
            while (i < attributes.Length)
            {
                if (i == 0)
                {
                    // 2-byte vendor structure version number. This value is controlled by the vendor.
                    structureVersion = (int)attributes.GetIntFromByteArray(0, 2);
                    i += 2;
                    continue;
                }
                int attrNum = (int)attributes.GetIntFromByteArray( i, 1);

                // If this attribute is 0, then this indicates the table has been cleared of attributes.
                
                if (attrNum==0)
                    break;
                MonetSmartThreshold thresh=new MonetSmartThreshold();
                // Every entry carries the single version read from the header.
                thresh._structureVersion = structureVersion;
                thresh._attrNum = attrNum;

                i++;
                thresh._thresholdValue = (int)attributes.GetIntFromByteArray( i, 1);
                // With the i++ above, each entry advances 12 bytes, so entries start at offsets 2,
                // 14, 26 and so on. Only the first two bytes of each entry are read.
                i += 11;

                thresholds.Add(thresh);
            }

            return thresholds.ToArray();
        }
    }
}
