/*
 * Supplies the LSI 2500 attribute-name table for the shared SMART attribute model. The class
 * inherits everything else from SmartAttribute and adds only a structure-version number. The table
 * maps each one-byte attribute id to a display name and a raw-data layout, and it is rebuilt on
 * every read.
 */
using System;
using System.Collections.Generic;
using Ide2;
using ObsaTec.SATA;
using ObsaTec.SATA.SMART;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;

namespace ObsaTec.Controllers.LSI2500
{
	/// <summary>
	/// A SMART attribute that looks up names in the LSI table below. The version number it carries
	/// is only stored and returned, never used inside this class.
	/// </summary>
	public class LsiSmartAttribute : SmartAttribute
	{
		/// <summary>
		/// Backing store for SMARTStructureVersionNumber. It stays 0 until a caller sets it,
		/// because the constructor leaves it alone.
		/// </summary>
		private int _structureVersion;
		
		public int SMARTStructureVersionNumber { get { return _structureVersion; } set { _structureVersion = value; } }
		
		public LsiSmartAttribute() : base()
		{		
		}		
		
		/// <summary>
		/// Attribute ids are the keys, so names need not be unique. For example, 0x11 and 0xAA both
		/// map to Reserve_Block_Count, and 0xCA and 0xE7 both map to SSD_Life_Left, so a name alone
		/// cannot tell which id it came from.
		/// </summary>
		public override Dictionary<int, Tuple<string, SmartRawDataUsage[]>> _AttributeDict
		{
			// Each get builds a fresh dictionary of all forty entries. Changes a caller makes to
			// the returned dictionary therefore never carry over to the next read.
			get
			{
				// The collection initializer calls Add, so a repeated id would throw
				// ArgumentException on every read. Every Item2 is null, so no id here carries a
				// layout for splitting its raw bytes into named parts.
				return new Dictionary<int, Tuple<string, SmartRawDataUsage[]>>() {
					{ 0x01, new Tuple<string, SmartRawDataUsage[]>("Raw_Read_Error_Rate", null) },
					{ 0x05, new Tuple<string, SmartRawDataUsage[]>("Retired_Block_Count", null) },
					{ 0x09, new Tuple<string, SmartRawDataUsage[]>("Power_On_Hours", null) },
					{ 0x0B, new Tuple<string, SmartRawDataUsage[]>("HP_Meta_Rebuild_Cnt", null) },
					{ 0x0C, new Tuple<string, SmartRawDataUsage[]>("Power_Cycle_Count", null) },
					{ 0x0D, new Tuple<string, SmartRawDataUsage[]>("Soft_Read_Error_Rate", null) },
					{ 0x11, new Tuple<string, SmartRawDataUsage[]>("Reserve_Block_Count", null) },
					{ 0x64, new Tuple<string, SmartRawDataUsage[]>("Gigabytes_Erased", null) },
					{ 0xAA, new Tuple<string, SmartRawDataUsage[]>("Reserve_Block_Count", null) },
					{ 0xAB, new Tuple<string, SmartRawDataUsage[]>("Program_Fail_Count", null) },
					{ 0xAC, new Tuple<string, SmartRawDataUsage[]>("Erase_Fail_Count", null) },
					{ 0xAD, new Tuple<string, SmartRawDataUsage[]>("HP_Program_Erase_Cnt", null) },
					{ 0xAE, new Tuple<string, SmartRawDataUsage[]>("Power_Loss_Count", null) },
					{ 0xAF, new Tuple<string, SmartRawDataUsage[]>("HP_PWR_Loss_Protect", null) },
					{ 0xB1, new Tuple<string, SmartRawDataUsage[]>("Wear_Range_Delta", null) },
					{ 0xB4, new Tuple<string, SmartRawDataUsage[]>("HP_Life_CRC_Err_Rate", null) },
					{ 0xB5, new Tuple<string, SmartRawDataUsage[]>("Program_Fail_Count", null) },
					{ 0xB6, new Tuple<string, SmartRawDataUsage[]>("Erase_Fail_Count", null) },
					{ 0xB8, new Tuple<string, SmartRawDataUsage[]>("Reported_IO_Errors", null) },
					{ 0xBB, new Tuple<string, SmartRawDataUsage[]>("Reported_UnCorr_Errs", null) },
					{ 0xBC, new Tuple<string, SmartRawDataUsage[]>("HP_Life_CMD_TO_Count", null) },
					{ 0xBE, new Tuple<string, SmartRawDataUsage[]>("HP_First_Temperature", null) },
					{ 0xC2, new Tuple<string, SmartRawDataUsage[]>("Temperature", null) },
					{ 0xC3, new Tuple<string, SmartRawDataUsage[]>("OTF_ECC_UnCorr_Errs", null) },
					{ 0xC4, new Tuple<string, SmartRawDataUsage[]>("Reallocate_Event_Cnt", null) },
					{ 0xC5, new Tuple<string, SmartRawDataUsage[]>("HP_Pending_SectorCnt", null) },
					{ 0xC6, new Tuple<string, SmartRawDataUsage[]>("UnCorr_Sector_Count", null) },
					{ 0xC7, new Tuple<string, SmartRawDataUsage[]>("SATA_CRC_Error_Count", null) },
					{ 0xC9, new Tuple<string, SmartRawDataUsage[]>("UnCorr_Soft_Read_BER", null) },
					{ 0xCA, new Tuple<string, SmartRawDataUsage[]>("SSD_Life_Left", null) },
					{ 0xCC, new Tuple<string, SmartRawDataUsage[]>("Soft_ECC_Corr_Rate", null) },
					{ 0xE6, new Tuple<string, SmartRawDataUsage[]>("Life_Curve_Status", null) },
					{ 0xE7, new Tuple<string, SmartRawDataUsage[]>("SSD_Life_Left", null) },
					{ 0xE8, new Tuple<string, SmartRawDataUsage[]>("Available_Resv_Space", null)},
					{ 0xE9, new Tuple<string, SmartRawDataUsage[]>("Bytes_WRT_to_Flash", null)},
					{ 0xEA, new Tuple<string, SmartRawDataUsage[]>("Bytes_WRT_From_Host", null) },
					{ 0xEB, new Tuple<string, SmartRawDataUsage[]>("SuperCAP_Health", null) },
					{ 0xEC, new Tuple<string, SmartRawDataUsage[]>("TemperatureThresh2", null) },
					{ 0xF1, new Tuple<string, SmartRawDataUsage[]>("Life_WRTs_From_Host", null) },
					{ 0xF2, new Tuple<string, SmartRawDataUsage[]>("Life_Reads_From_Host", null) }
				};
			}
		}
	}
}
