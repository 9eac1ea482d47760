using System;
using System.Collections.Generic;
using System.Linq;
using Ide2;
using ObsaTec.Helpers;
using ObsaTec.SATA.SMART;
using ObsaTec.CustomClasses;

namespace ObsaTec.Controllers.Monet
{
	public sealed class MonetSmartData : SmartData
	{
		private MonetSmartAttribute[] _attrs;
		public override SmartAttribute[] Attributes { get { return _attrs; } }
		
		public MonetSmartData()
		{
		}
		
		public MonetSmartData(byte[] dataBuffer, string prodName)
		{
			// This cast holds because GetSmartAttributes builds its array from a
			// List<MonetSmartAttribute>.
			_attrs = (MonetSmartAttribute[])GetSmartAttributes(dataBuffer, prodName);
		}
		
		/// <summary>
		/// Each record takes 12 bytes after a 2-byte header: ID, 2-byte status, normalized, worst
		/// and 7 raw bytes. A zero ID or the end of the buffer stops the loop.
		/// </summary>
		public override SmartAttribute[] GetSmartAttributes(byte[] dataBuffer, string prodName)
		{
			List<MonetSmartAttribute> lstAttributes = new List<MonetSmartAttribute>();
			
			//skip the first two bytes
			int curByte = 2;
			
			while(curByte < dataBuffer.Length)
			{
				//If we are at the null terminator at the end of the list of attributes, then quit
				if (dataBuffer.GetIntFromByteArray(curByte, 1) == 0x00)
					break;
				
				//Otherwise, this is an attribute, so keep reading
				MonetSmartAttribute attributeToAdd = new MonetSmartAttribute(prodName);
				
				//Byte 0: Attribute Number
				attributeToAdd.AttributeNumber = (int)dataBuffer.GetIntFromByteArray(curByte, 1);
				
				// On a miss, TryGetValue sets this to null rather than keeping the empty tuple.
				// The usage check below relies on that null.
				Tuple<string, SmartRawDataUsage[]> tupAttributeDataUsage = new Tuple<string, SmartRawDataUsage[]>(string.Empty, null);
				
				//Determine whether we know what this attribute is. If so, assign this object the name of the attribute so that it displays correctly to the user when iterated
				if (attributeToAdd._AttributeDict.TryGetValue(attributeToAdd.AttributeNumber, out tupAttributeDataUsage))
					attributeToAdd.AttributeName = tupAttributeDataUsage.Item1;
				
				curByte++;
				//Bytes 1 and 2: Status
				attributeToAdd.Status = (int)dataBuffer.GetIntFromByteArray(curByte, 2);
				curByte += 2;
				//Byte 3: Normalized Value
				attributeToAdd.NominalValue = (int)dataBuffer.GetIntFromByteArray(curByte, 1);
				curByte++;
				//Byte 4: Worst Value
				attributeToAdd.WorstValue = (int)dataBuffer.GetIntFromByteArray(curByte, 1);
				curByte++;
				
				//Bytes 5-11: Raw Data
				attributeToAdd.RawData = dataBuffer.Skip(curByte).Take(7).ToArray();
				curByte += 7;
				
				// Last Byte: STATUS CHECK BYTE. This can be ignored
				
				if (tupAttributeDataUsage != null && tupAttributeDataUsage.Item2 != null)
				{
					attributeToAdd.RawUsage = tupAttributeDataUsage.Item2;
					//Get the list of raw data from bytes 5 through 11
					foreach (SmartRawDataUsage usage in attributeToAdd.RawUsage)
					{
						//to remain safe, the raw data from bytes 5-11 of the file get decremented by 5 when being divided into their various categories
						//this is because we are chopping off the idenifying heading bytes before the user sees anything
						int modStartByte = usage.StartByte - 5;
						// StartByte and EndByte count from the record's first byte, and raw data
						// begins at byte 5. For example, StartByte 7 and EndByte 9 take
						// RawData[2..4], three bytes, reversed before being read as one number.
						int modEndByte = usage.EndByte - 5;
						byte[] rawData = attributeToAdd.RawData.Skip(modStartByte).Take((modEndByte - modStartByte) + 1).Reverse().ToArray();
						int value = (int)rawData.GetIntFromByteArray(0, (modEndByte - modStartByte) + 1);
						attributeToAdd.AdditionalValues.Add(usage.Name, (uint)value);
						
						// save this attribute and value as a calcuated value ONLY if the Item Code is valid
						if(usage.ItemCode != CalculatedItems.None)
							attributeToAdd.AdditionalCalculatedValues[usage.ItemCode] = value;
					}
				}
				lstAttributes.Add(attributeToAdd);
			}
			
			return lstAttributes.ToArray();
		}
		
		/// <summary>
		/// Call this only after parsing, because it edits the parsed attributes. Product names
		/// match exactly and case-sensitively. Example: 30 life used shows 70 as life remaining.
		/// </summary>
		internal void ResetAttributes(string productName)
		{
			// certain products have a different value that needs to be displayed for Percent Drive Life Remaining
			if(string.Equals(productName, ProductNames.Pegasus) || string.Equals(productName, ProductNames.Orion))
			{
				SmartAttribute attrib = Attributes.FirstOrDefault(a => a.AttributeNumber == 0xF5);
				
				if(attrib != null)
				{
					attrib.AttributeName = "Percent Drive Life Remaining";
					
					// get the value of the Life Used attribute. it should have been parsed and present as a calculated value. IF IT WASN'T IT'LL CRASH
					uint lifeUsed = (uint)attrib.AdditionalCalculatedValues[CalculatedItems.LifeUsed];
					
					// This leaves a single display value for the attribute.
					attrib.AdditionalValues.Clear();
					// FORMULA FOR Percent Drive Life Remaining is (100% - % new pct life used) - it does not use the raw smart value
					attrib.AdditionalValues.Add("Percent Drive Life Remaining", (uint)(100 - (int)lifeUsed));
				}
			}
		}
	}
}
