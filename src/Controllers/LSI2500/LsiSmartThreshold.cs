/*
 * Parses a SMART threshold buffer into one LsiSmartThreshold per entry. The buffer holds a
 * two-byte structure version, then 12-byte entries of id, threshold and ten reserved bytes, ending
 * at a zero id or at the buffer's end.
 */
using System.Collections.Generic;
using ObsaTec.Helpers;

namespace ObsaTec.Controllers.LSI2500
{
	public class LsiSmartThreshold
	{
		protected int _structureVersion;
		protected int _attrNum;
		protected int _thresholdValue;
		
		public int SMARTStructureVersionNumber { get { return _structureVersion; } set { _structureVersion = value; } }
		public int AttributeNumber { get { return _attrNum; } set { _attrNum = value; } }
		public int Threshold { get { return _thresholdValue; } set { _thresholdValue = value; } }
		
		public LsiSmartThreshold()
		{
		}
		
		public static LsiSmartThreshold[] GetSmartThresholds(byte[] attributes)
		{
			List<LsiSmartThreshold> lstThresholds = new List<LsiSmartThreshold>();
			int version = 0;
			for (int x = 0; x < attributes.Length;)
			{
				// Offset 0 holds the version, which is copied into every entry; x then jumps to 2.
				if (x == 0)
				{
					version = (int)(attributes.GetIntFromByteArray(0, 2));
					x+=2;
					continue;
				}
				
				// A zero id ends the list, so any padding after it is not parsed.
				long attrId = attributes.GetIntFromByteArray(x, 1);
				if (attrId == 0x00)
					break;
				
				LsiSmartThreshold thresh = new LsiSmartThreshold();
				thresh._structureVersion = version;
				thresh._attrNum = (int)(attributes.GetIntFromByteArray(x, 1));
				
				x++;
				
				// The threshold sits right after the id, and with the 11-byte skip below each
				// entry spans 12 bytes. For example, an entry at 14 reads its id at 14 and its
				// threshold at 15, and the next entry starts at 26.
				thresh._thresholdValue = (int)(attributes.GetIntFromByteArray(x, 1));
				
				//10 reserved bytes here too...
				x += 11;
				lstThresholds.Add(thresh);
			}
			
			return lstThresholds.ToArray();
		}
	}
}
