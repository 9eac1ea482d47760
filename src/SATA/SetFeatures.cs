/*
 * Builds one ATA SET FEATURES command for a test device, sends it, and reports the outcome; nested
 * classes list the feature codes and the subcommand values a caller can put in the command's
 * fields. The constructor stores the feature and count values and splits the LBA value into three
 * bytes. Run sends these through a new SataDevice and records the device, duration and status in a
 * shared results object, which PrintResults then reads to print either the error or the duration
 * and a completion line. Run should come before PrintResults, because until Run records a status
 * PrintResults reports a failure. Each nested option class registers every static instance it
 * creates in name and value dictionaries and returns them as arrays, so each CommandCodes entry
 * carries the count or LBA options that go with that feature.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.SATA
{
	public class SetFeatures
	{
		/// <summary>
		/// Device under test: it supplies the report window for the header and exception output,
		/// and each Run builds its SataDevice from it.
		/// </summary>
		private TestDevice _td;
		/// <summary>
		/// Feature code sent in the command, for example the int value of a CommandCodes entry such
		/// as 0x03 for SET_TRANSFER_MODE.
		/// </summary>
		private int _feature;
		private int _countSubcommand;
		/// <summary>
		/// The three LBA bytes stay 0 unless the constructor receives a non-zero LBA value.
		/// </summary>
		private int _lbaLow;
		private int _lbaMid;
		private int _lbaHigh;
		/// <summary>
		/// Created once per instance and overwritten by each successful Run; if a later Run throws
		/// before it records anything, the earlier results stay in place.
		/// </summary>
		private GenericCommandResults _results = new GenericCommandResults();
		/// <summary>
		/// Per-instance lock, so Run calls on the same object run one at a time while separate
		/// SetFeatures objects do not block each other.
		/// </summary>
		private readonly object _thisLock = new object();

		public SetFeatures(TestDevice testDevice, int feature, int countSubcommand, int lbaSubcommand)
		{
			_td = testDevice;
			_feature = feature;
			_countSubcommand = countSubcommand;
			// A zero LBA value would give three zero bytes anyway, so skipping the split changes
			// nothing. Only the low 24 bits are kept, and any higher bits are dropped.
			if (lbaSubcommand != 0)
			{
				// Example: 0x123456 gives low 0x56, mid 0x34 and high 0x12. SSCOptions.ENABLE cast
				// to int (0x03) gives low 0x03 with mid and high left at 0.
				_lbaLow = lbaSubcommand & 0xFF;
				_lbaMid = (lbaSubcommand & 0xFF00) >> 8;
				_lbaHigh = (lbaSubcommand & 0xFF0000) >> 16;
			}
		}

		/// <summary>
		/// Writes the stored fields to the device's report window before the command is sent. It
		/// does not send anything.
		/// </summary>
		public void PrintHeader()
		{
			_td.ReportWindow.AppendLine("[Set Features]");
			_td.ReportWindow.AppendLine(String.Format("Feature = 0x{0:X2}", _feature));
			_td.ReportWindow.AppendLine(String.Format("Subcommand = 0x{0:X2}", _countSubcommand));
			// High byte first, so the bytes from 0x123456 print back as "LBA = 0x123456".
			_td.ReportWindow.AppendLine(String.Format("LBA = 0x{0:X2}{1:X2}{2:X2}", _lbaHigh, _lbaMid, _lbaLow));
		}

		/// <summary>
		/// Sends the command once and records the outcome in _results for PrintResults to read
		/// later. It returns nothing and does not rethrow.
		/// </summary>
		public void Run()
		{
			lock (_thisLock)
			{
				try
				{
					// A new SataDevice is built on every call, and _results keeps that instance,
					// so PrintResults writes to its report window and hands it to the device list.
					var tempDevice = new SataDevice(_td);
					tempDevice.SetFeatures(_feature, _countSubcommand, _lbaLow, _lbaMid, _lbaHigh);
					// The status is decoded from the buffer left by the command just sent, so it
					// must be read after SetFeatures returns.
					var err = new AtaError(tempDevice.StatusBuffer);
					_results.Device = tempDevice;
					_results.Duration = tempDevice.CommandDuration;
					// A boxed 0 means success. It is not null and matches none of the exception or
					// error types, so PrintResults falls through to its final completion branch.
					_results.Status = err.HasError ? err : (object)0;
				}
				catch (Exception ex)
				{
					// Exceptions are printed and swallowed. _results is left as it was, so on a
					// fresh instance Status stays null and PrintResults reports a failure.
					ExceptionReporter.Print(ex, _td, false);
				}
			}
		}

		/// <summary>
		/// Picks one output path from the runtime type of _results.Status. Null is tested first,
		/// then the error types, and any other value counts as success.
		/// </summary>
		public void PrintResults()
		{
			try
			{
				// check if values are null
				if (_results.Status == null)
				{
					// Reached when Run was never called, or when it threw before it set Status.
					FormMain._MainForm.SetErrStatus("Set Features failed!");
					return;
				}

				// Order matters: every non-null status that is not one of these three types, such
				// as the boxed 0 from Run, is treated as success.
				if (_results.Status is Exception)
				{
					ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
				}
				else if (_results.Status is SAS.SenseData)
				{
					_td.ReportWindow.AppendDeviceError((SAS.SenseData)_results.Status);
				}
				else if (_results.Status is AtaError)
				{
					_td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
				}
				else
				{
					// Success output goes to the report window of the device that ran the command,
					// not to the one in _td.
					_results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
					_results.Device.ReportWindow.AppendLine("---Set Features Complete!---");
					FormMain._FormDevices.UpdateDevice(_results.Device);
				}
			}
			catch (Exception ex)
			{
				ExceptionReporter.Print(ex, _td, false);
			}

		}

		/// <summary>
		/// This is the key which holds all the feature option values and their corresponding data bytes
		/// </summary>
		public sealed class CommandCodes
		{
			// all instances for each key value below should be referecing this one dictionary for having normal (string) keys and (int) values
			private static readonly Dictionary<string, CommandCodes> _keyInstance = new Dictionary<string, CommandCodes>();
			/// <summary>
			/// Lookup table for the int cast; the string-keyed table above serves the string cast.
			/// Both are declared before the static instances below, which matters because static
			/// initializers run in textual order; moved below them, the constructor would write to
			/// a null dictionary.
			/// </summary>
			private static readonly Dictionary<int, CommandCodes> _valInstance = new Dictionary<int, CommandCodes>();

			private readonly string _name;
			private readonly int _value;
			/// <summary>
			/// Options for the count field; null when the feature takes none, as for
			/// ENABLE_VOLATILE_WRITE_CACHE.
			/// </summary>
			private readonly CountSubcommand[] _countOptions;
			/// <summary>
			/// Options for the LBA field; null when the feature takes none. Only the
			/// Write-Read-Verify and Spread Spectrum Clocking entries set this.
			/// </summary>
			private readonly LbaSubcommand[] _lbaOptions;

			/// <summary>
			/// Private, so the only instances are the static fields below. Each constructor call
			/// registers itself in both tables, and a repeated name or value would replace the
			/// earlier entry.
			/// </summary>
			private CommandCodes(int value, String name, CountSubcommand[] subcommandOptions, LbaSubcommand[] lbaSubcommandOptions)
			{
				_name = name;
				_value = value;
				_countOptions = subcommandOptions;
				_lbaOptions = lbaSubcommandOptions;
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}


			public override string ToString()
			{
				return _name;
			}

			/// <summary>
			/// The lookup uses the dictionary's default comparer, so the name must match a display
			/// name exactly, including case, such as "Set transfer mode". An unknown name throws
			/// InvalidCastException, and a null name throws from TryGetValue.
			/// </summary>
			public static explicit operator CommandCodes(string name)
			{
				CommandCodes result;
				if (_keyInstance.TryGetValue(name, out result))
					return result;
				throw new InvalidCastException();
			}

			/// <summary>
			/// Example: (CommandCodes)0x85 returns DISABLE_APM, while a code not listed below, such
			/// as 0x01, throws InvalidCastException.
			/// </summary>
			public static explicit operator CommandCodes(int value)
			{
				CommandCodes result;
				if (_valInstance.TryGetValue(value, out result))
					return result;
				throw new InvalidCastException();
			}

			/// <summary>
			/// Gives the feature code to place in the command, for example
			/// (int)ENABLE_READ_LOOKAHEAD is 0xAA.
			/// </summary>
			public static explicit operator int(CommandCodes code)
			{
				return code._value;
			}

			/// <summary>
			/// Returns the stored array itself, not a copy, and null for features without count
			/// options, so callers must check for null.
			/// </summary>
			public CountSubcommand[] CountSubcommandOptions
			{
				get
				{
					return _countOptions;
				}
			}

			public LbaSubcommand[] LbaSubcommandOptions
			{
				get
				{
					return _lbaOptions;
				}
			}

			/// <summary>
			/// Builds a new array on each call from the name table, in its enumeration order.
			/// Reading this static property first runs the type initializer, so every entry below
			/// is already registered.
			/// </summary>
			public static CommandCodes[] Codes
			{
				get
				{
					List<CommandCodes> codes = new List<CommandCodes>();
					foreach (var kvp in CommandCodes._keyInstance)
					{
						codes.Add(kvp.Value);
					}
					return codes.ToArray();
				}
			}

			/// <summary>
			/// Arguments are the feature code, display name, count options and LBA options. Each
			/// option array is the one returned when this class is initialized, which also
			/// initializes the option class it reads.
			/// </summary>
			public static readonly CommandCodes ENABLE_VOLATILE_WRITE_CACHE = new CommandCodes(0x02, "Enable volatile write cache", null, null);
			public static readonly CommandCodes SET_TRANSFER_MODE = new CommandCodes(0x03, "Set transfer mode", TransferModes.Modes, null);
			public static readonly CommandCodes ENABLE_APM = new CommandCodes(0x05, "Enable the APM feature set", ApmLevels.Levels, null);
			public static readonly CommandCodes ENABLE_PUIS = new CommandCodes(0x06, "Enable the PUIS feature set", null, null);
			public static readonly CommandCodes PUIS_SPINUP = new CommandCodes(0x07, "PUIS feature set device spin-up", null, null);
			public static readonly CommandCodes ENABLE_WRITE_READ_VERIFY = new CommandCodes(0x0B, "Enable Write-Read-Verify feature set", null, WriteReadVerifyModes.Modes);
			public static readonly CommandCodes ENABLE_SATA_FEATURE = new CommandCodes(0x10, "Enable use of SATA feature", SataFeatures.Features, null);
			public static readonly CommandCodes ENABLE_FREE_FALL_CONTROL = new CommandCodes(0x41, "Enable the Free-fall Control feature set", FreeFallSensitivityLevels.Levels, null);
			public static readonly CommandCodes DISABLE_READ_LOOKAHEAD = new CommandCodes(0x55, "Disable read look-ahead feature", null, null);
			/// <summary>
			/// Takes its options in the LBA field, so the chosen SSCOptions value reaches the
			/// device through the constructor's LBA split rather than through the count value.
			/// </summary>
			public static readonly CommandCodes SPREAD_SPECTRUM_CLOCKING = new CommandCodes(0xDE, "Spread Spectrum Clocking", null, SSCOptions.Options);
			public static readonly CommandCodes LONG_PHYS_SECTOR_ALIGN_ERROR_REPORTING = new CommandCodes(0x62, "Long Physical Sector Alignment Error Reporting Control", LongPhysicalSectorAlignmentErrorReportingControl.Settings, null);
			public static readonly CommandCodes ENABLE_DISABLE_DSN = new CommandCodes(0x63, "Enable/Disable the DSN feature set", DsnOptions.Options, null);
			public static readonly CommandCodes DISABLE_REVERT_TO_POWER_ON_DEFAULTS = new CommandCodes(0x66, "Disable reverting to power-on defaults", null, null);
			public static readonly CommandCodes DISABLE_VOLATILE_WRITE_CACHE = new CommandCodes(0x82, "Disable volatile write cache", null, null);
			public static readonly CommandCodes DISABLE_APM = new CommandCodes(0x85, "Disable the APM feature set", null, null);
			public static readonly CommandCodes DISABLE_PUIS = new CommandCodes(0x86, "Disable the PUIS feature set", null, null);
			public static readonly CommandCodes DISABLE_WRITE_READ_VERIFY = new CommandCodes(0x8B, "Disable Write-Read-Verify feature set", null, WriteReadVerifyModes.Modes);
			public static readonly CommandCodes DISABLE_SATA_FEATURE = new CommandCodes(0x90, "Disable use of SATA feature", SataFeatures.Features, null);
			public static readonly CommandCodes ENABLE_READ_LOOKAHEAD = new CommandCodes(0xAA, "Enable read look-ahead feature", null, null);
			public static readonly CommandCodes DISABLE_FREE_FALL_CONTROL = new CommandCodes(0xC1, "Disable the Free-fall Control feature set", null, null);
			public static readonly CommandCodes ENABLE_DISABLE_SENSE_DATA = new CommandCodes(0xC3, "Enable/Disable the Sense Data Reporting feature set", SenseDataReportingOptions.Options, null);
			public static readonly CommandCodes ENABLE_REVERT_TO_POWER_ON_DEFAULTS = new CommandCodes(0xCC, "Enable reverting to power-on defaults", null, null);
		}

		/// <summary>
		/// Base for values sent in the count field of the command. The constructor is protected, so
		/// values come only from the sealed option classes below, and the explicit int cast gives
		/// the byte to send.
		/// </summary>
		public abstract class CountSubcommand
		{
			protected readonly String _name;
			protected readonly int _value;

			protected CountSubcommand(int value, String name)
			{
				_name = name;
				_value = value;
			}

			public override string ToString()
			{
				return _name;
			}

			/// <summary>
			/// Example: (int)TransferModes.UDMA_6 is 0x46, which a caller passes as the
			/// constructor's count value.
			/// </summary>
			public static explicit operator int(CountSubcommand cmd)
			{
				return cmd._value;
			}
		}

		/// <summary>
		/// Same pattern as CountSubcommand, but for values sent in the LBA field, which the
		/// SetFeatures constructor splits into the low, mid and high bytes.
		/// </summary>
		public abstract class LbaSubcommand
		{
			protected readonly String _name;
			protected readonly int _value;

			protected LbaSubcommand(int value, String name)
			{
				_name = name;
				_value = value;
			}

			public override string ToString()
			{
				return _name;
			}

			public static explicit operator int(LbaSubcommand subcommand)
			{
				return subcommand._value;
			}
		}

		/// <summary>
		/// Each option class in this file follows one pattern: a private constructor, registration
		/// in two private tables, static instances, and a property that copies the table's values
		/// into a new array.
		/// </summary>
		public sealed class TransferModes : CountSubcommand
		{
			/// <summary>
			/// Declared before the instances so they already exist when the constructor runs. The
			/// same ordering rule holds in every option class below.
			/// </summary>
			private static readonly Dictionary<string, TransferModes> _keyInstance = new Dictionary<string,TransferModes>();
			private static readonly Dictionary<int, TransferModes> _valInstance = new Dictionary<int,TransferModes>();

			private TransferModes(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly TransferModes PIO_DEFAULT = new TransferModes(0x00, "PIO default mode");
			public static readonly TransferModes PIO_DEFAULT_DISABLE_IORDY = new TransferModes(0x01,  "PIO default mode, disable IORDY");
			/// <summary>
			/// Most of these display names begin with the hex code, so the value shows in a list
			/// without a separate column.
			/// </summary>
			public static readonly TransferModes PIO_MODE_3 = new TransferModes(0x0B, "0Bh:PIO flow control transfer mode 3");
			public static readonly TransferModes PIO_MODE_4 = new TransferModes(0x0C, "0Ch:PIO flow control transfer mode 4");
			public static readonly TransferModes MULTIWORD_DMA_0 = new TransferModes(0x20, "20h:Multiword DMA mode 0");
			public static readonly TransferModes MULTIWORD_DMA_1 = new TransferModes(0x21, "21h:Multiword DMA mode 1");
			public static readonly TransferModes MULTIWORD_DMA_2 = new TransferModes(0x22, "22h:Multiword DMA mode 2");
			public static readonly TransferModes UDMA_0 = new TransferModes(0x40, "40h:Ultra DMA mode 0");
			public static readonly TransferModes UDMA_1 = new TransferModes(0x41,"41h:Ultra DMA mode 1");
			public static readonly TransferModes UDMA_2 = new TransferModes(0x42, "42h:Ultra DMA mode 2");
			public static readonly TransferModes UDMA_3 = new TransferModes(0x43, "43h:Ultra DMA mode 3");
			public static readonly TransferModes UDMA_4 = new TransferModes(0x44, "44h:Ultra DMA mode 4");
			public static readonly TransferModes UDMA_5 = new TransferModes(0x45, "45h:Ultra DMA mode 5");
			public static readonly TransferModes UDMA_6 = new TransferModes(0x46, "46h:Ultra DMA mode 6");

			/// <summary>
			/// Returns a fresh array on each call, so changing it does not affect the registered
			/// instances.
			/// </summary>
			public static TransferModes[] Modes
			{
				get
				{
					var modes = new List<TransferModes>();
					foreach (var kvp in _keyInstance)
					{
						modes.Add(kvp.Value);
					}
					return modes.ToArray();
				}
			}
		}

		/// <summary>
		/// Count options for ENABLE_APM.
		/// </summary>
		public sealed class ApmLevels : CountSubcommand
		{
			private static readonly Dictionary<string, ApmLevels> _keyInstance = new Dictionary<string, ApmLevels>();
			private static readonly Dictionary<int, ApmLevels> _valInstance = new Dictionary<int, ApmLevels>();

			private ApmLevels(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly ApmLevels MIN_POWER_CONSUMPTION_WITH_STANDBY = new ApmLevels(0x01, "Minimum power consumption with Standby");
			/// <summary>
			/// The name covers the range 02h-7Fh, but the value sent is 0x02, the bottom of that
			/// range; other levels in the range have no instance here.
			/// </summary>
			public static readonly ApmLevels INTERMEDIATE_POWER_MGMT_LEVEL_WITH_STANDBY = new ApmLevels(0x02, "02h-7Fh:Intermediate power management levels with Standby");
			public static readonly ApmLevels MIN_POWER_CONSUMPTION_WITHOUT_STANDBY = new ApmLevels(0x80, "Minimum power consumption without Standby");
			/// <summary>
			/// Also names a range, 81h-FDh, while sending only its first value, 0x81.
			/// </summary>
			public static readonly ApmLevels INTERMEDIATE_POWER_MGMT_LEVEL_WITHOUT_STANDBY = new ApmLevels(0x81, "81h-FDh:Intermediate power management levels with Standby");
			public static readonly ApmLevels MAX_PERFORMANCE = new ApmLevels(0xFE, "Maximum performance");

			public static ApmLevels[] Levels
			{
				get
				{
					var levels = new List<ApmLevels>();
					foreach (var kvp in _keyInstance)
					{
						levels.Add(kvp.Value);
					}
					return levels.ToArray();
				}
			}
		}

		/// <summary>
		/// Count options for ENABLE_FREE_FALL_CONTROL, which has a single entry.
		/// </summary>
		public sealed class FreeFallSensitivityLevels : CountSubcommand
		{
			/// <summary>
			/// The tables hold the base type, so Levels casts each value back. The cast cannot fail
			/// because only this class's constructor adds entries.
			/// </summary>
			private static readonly Dictionary<string, CountSubcommand> _keyInstance = new Dictionary<string, CountSubcommand>();
			private static readonly Dictionary<int, CountSubcommand> _valInstance = new Dictionary<int, CountSubcommand>();

			private FreeFallSensitivityLevels(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly FreeFallSensitivityLevels RECOMMENDED = new FreeFallSensitivityLevels(0x00, "Vendor's recommended setting");

			/// <summary>
			/// Returns an array with the single RECOMMENDED entry.
			/// </summary>
			public static FreeFallSensitivityLevels[] Levels
			{
				get
				{
					var levels = new List<FreeFallSensitivityLevels>();
					foreach (var kvp in _keyInstance)
					{
						levels.Add((FreeFallSensitivityLevels)kvp.Value);
					}
					return levels.ToArray();
				}
			}
		}

		/// <summary>
		/// Count options shared by ENABLE_SATA_FEATURE and DISABLE_SATA_FEATURE. Both codes are
		/// initialized from this property, so each stores its own array holding the same seven
		/// instances.
		/// </summary>
		public sealed class SataFeatures : CountSubcommand
		{
			private static readonly Dictionary<string, CountSubcommand> _keyInstance = new Dictionary<string, CountSubcommand>();
			private static readonly Dictionary<int, CountSubcommand> _valInstance = new Dictionary<int, CountSubcommand>();

			private SataFeatures(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly SataFeatures NON_ZERO_BUFFER_OFFSETS = new SataFeatures(0x01, "Non-zero Buffer Offsets");
			public static readonly SataFeatures DMA_SETUP_FIS_AUTO_ACTIVATE_OPTIMIZATION = new SataFeatures(0x02, "DMA Setup FIS Auto-Activate optimization");
			public static readonly SataFeatures DEVICE_INITIATED_INTERFACE_POWER_STATE_TRANSITIONS = new SataFeatures(0x03, "Device-initiated interface power state transitions");
			public static readonly SataFeatures GUARANTEED_IN_ORDER_DATA_DELIVERY = new SataFeatures(0x04, "Guaranteed In-Order Data Delivery");
			public static readonly SataFeatures ASYNCH_NOTIFICATION = new SataFeatures(0x05, "Asynchronous Notification");
			public static readonly SataFeatures SW_SETTINGS_PRESERVATION = new SataFeatures(0x06, "Software Settings Preservation");
			public static readonly SataFeatures AUTO_PARTIAL_TO_SLUMBER_TRANSITIONS = new SataFeatures(0x07, "Device Automatic Partial to Slumber Transitions");

			/// <summary>
			/// The cast back from CountSubcommand cannot fail, for the same reason as in
			/// FreeFallSensitivityLevels.
			/// </summary>
			public static SataFeatures[] Features
			{
				get
				{
					var features = new List<SataFeatures>();
					foreach (var kvp in _keyInstance)
					{
						features.Add((SataFeatures)kvp.Value);
					}
					return features.ToArray();
				}
			}
		}

		/// <summary>
		/// Count options for ENABLE_DISABLE_SENSE_DATA, where the single feature code covers both
		/// states and the count value picks one: 0x01 to enable, 0x00 to disable.
		/// </summary>
		public sealed class SenseDataReportingOptions : CountSubcommand
		{
			private static readonly Dictionary<string, CountSubcommand> _keyInstance = new Dictionary<string, CountSubcommand>();
			private static readonly Dictionary<int, CountSubcommand> _valInstance = new Dictionary<int, CountSubcommand>();

			private SenseDataReportingOptions(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly SenseDataReportingOptions ENABLE = new SenseDataReportingOptions(0x01, "Enable Sense Data Reporting");
			public static readonly SenseDataReportingOptions DISABLE = new SenseDataReportingOptions(0x00, "Disable Sense Data Reporting");

			public static SenseDataReportingOptions[] Options
			{
				get
				{
					var options = new List<SenseDataReportingOptions>();
					foreach (var kvp in _keyInstance)
					{
						options.Add((SenseDataReportingOptions)kvp.Value);
					}
					return options.ToArray();
				}
			}
		}

		/// <summary>
		/// Count options for LONG_PHYS_SECTOR_ALIGN_ERROR_REPORTING, with values 0x00 to 0x03.
		/// </summary>
		public sealed class LongPhysicalSectorAlignmentErrorReportingControl : CountSubcommand
		{
			private static readonly Dictionary<string, CountSubcommand> _keyInstance = new Dictionary<string, CountSubcommand>();
			private static readonly Dictionary<int, CountSubcommand> _valInstance = new Dictionary<int, CountSubcommand>();

			private LongPhysicalSectorAlignmentErrorReportingControl(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly LongPhysicalSectorAlignmentErrorReportingControl DISABLE = new LongPhysicalSectorAlignmentErrorReportingControl(0x00, "Disable Alignment Error reporting");
			public static readonly LongPhysicalSectorAlignmentErrorReportingControl PROCESS_AND_REPORT = new LongPhysicalSectorAlignmentErrorReportingControl(0x01, "Process the write command and report an Alignment Error if one occurs.");
			public static readonly LongPhysicalSectorAlignmentErrorReportingControl ABORT_AND_REPORT = new LongPhysicalSectorAlignmentErrorReportingControl(0x02, "Report Command Aborted and Alignment Error if one occurs.");
			public static readonly LongPhysicalSectorAlignmentErrorReportingControl ABORT_AND_NO_REPORT = new LongPhysicalSectorAlignmentErrorReportingControl(0x03, "Report Command Aborted");

			public static LongPhysicalSectorAlignmentErrorReportingControl[] Settings
			{
				get
				{
					var settings = new List<LongPhysicalSectorAlignmentErrorReportingControl>();
					foreach (var kvp in _keyInstance)
					{
						settings.Add((LongPhysicalSectorAlignmentErrorReportingControl)kvp.Value);
					}
					return settings.ToArray();
				}
			}
		}

		/// <summary>
		/// Count values built the same way as the other option classes. No CommandCodes entry in
		/// this file refers to them, so a caller reaches them only through IDs.
		/// </summary>
		public sealed class PowerConditionIDs : CountSubcommand
		{
			private static readonly Dictionary<string, CountSubcommand> _keyInstance = new Dictionary<string, CountSubcommand>();
			private static readonly Dictionary<int, CountSubcommand> _valInstance = new Dictionary<int, CountSubcommand>();

			private PowerConditionIDs(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly PowerConditionIDs STANDBY_Z = new PowerConditionIDs(0x00, "Standby_z");
			public static readonly PowerConditionIDs STANDBY_Y = new PowerConditionIDs(0x01, "Standby_y");
			public static readonly PowerConditionIDs IDLE_A = new PowerConditionIDs(0x81, "Idle_a");
			public static readonly PowerConditionIDs IDLE_B = new PowerConditionIDs(0x82, "Idle_b");
			public static readonly PowerConditionIDs IDLE_C = new PowerConditionIDs(0x83, "Idle_c");
			public static readonly PowerConditionIDs ALL = new PowerConditionIDs(0xFF, "All supported EPC power conditions");

			/// <summary>
			/// Returns all six IDs, including ALL (0xFF).
			/// </summary>
			public static PowerConditionIDs[] IDs
			{
				get
				{
					var ids = new List<PowerConditionIDs>();
					foreach (var kvp in _keyInstance)
					{
						ids.Add((PowerConditionIDs)kvp.Value);
					}
					return ids.ToArray();
				}
			}
		}

		/// <summary>
		/// Count options for ENABLE_DISABLE_DSN. Here 0x02, not 0x00, selects disable.
		/// </summary>
		public sealed class DsnOptions : CountSubcommand
		{
			private static readonly Dictionary<string, CountSubcommand> _keyInstance = new Dictionary<string, CountSubcommand>();
			private static readonly Dictionary<int, CountSubcommand> _valInstance = new Dictionary<int, CountSubcommand>();

			private DsnOptions(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly DsnOptions ENABLE = new DsnOptions(0x01, "Enable DSN feature set");
			public static readonly DsnOptions DISABLE = new DsnOptions(0x02, "Disable DSN feature set");

			public static DsnOptions[] Options
			{
				get
				{
					var options = new List<DsnOptions>();
					foreach (var kvp in _keyInstance)
					{
						options.Add((DsnOptions)kvp.Value);
					}
					return options.ToArray();
				}
			}
		}

		/// <summary>
		/// LBA options shared by ENABLE_WRITE_READ_VERIFY and DISABLE_WRITE_READ_VERIFY.
		/// </summary>
		public sealed class WriteReadVerifyModes : LbaSubcommand
		{
			private static readonly Dictionary<string, LbaSubcommand> _keyInstance = new Dictionary<string, LbaSubcommand>();
			private static readonly Dictionary<int, LbaSubcommand> _valInstance = new Dictionary<int, LbaSubcommand>();

			private WriteReadVerifyModes(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly WriteReadVerifyModes ALWAYS_ENABLED = new WriteReadVerifyModes(0x00, "Always enabled");
			/// <summary>
			/// The display name is joined with Environment.NewLine so it shows as several lines
			/// wherever it is displayed.
			/// </summary>
			public static readonly WriteReadVerifyModes FIRST_65536 = new WriteReadVerifyModes(0x01, "Device shall perform a Write-Read-Verify" + Environment.NewLine + 
																								  "on the first 65536 logical sectors written" + Environment.NewLine + 
																								  "after a spin-up or the device completes a" + Environment.NewLine +
																								  "SET FEATURES command setting the Write-Read" + Environment.NewLine + 
																								  "-Verify mode without error");
			public static readonly WriteReadVerifyModes VENDOR_SPECIFIC = new WriteReadVerifyModes(0x02, "The number of Write-Read-Verify logical sectors is vendor specific");
			/// <summary>
			/// In this mode the count value also matters: by the text below, a count of 4 gives n =
			/// 4 x 1024 = 4096 sectors.
			/// </summary>
			public static readonly WriteReadVerifyModes Nx1024_SECTORS = new WriteReadVerifyModes(0x03, "Device shall perform a Write-Read-Verify" + Environment.NewLine +
																									   "on the first n logical sectors written after" + Environment.NewLine +
																									   "a spin-up or the device completes a SET FEATURES" + Environment.NewLine + 
																									   "command setting the Write-Read-Verify mode" + Environment.NewLine +
																									   "without error where n=X x 1024 and X = number" + Environment.NewLine +
																									   "specified in the COUNT field");

			/// <summary>
			/// Returns the four modes, with values 0x00 to 0x03.
			/// </summary>
			public static WriteReadVerifyModes[] Modes
			{
				get
				{
					var modes = new List<WriteReadVerifyModes>();
					foreach (var kvp in _keyInstance)
					{
						modes.Add((WriteReadVerifyModes)kvp.Value);
					}
					return modes.ToArray();
				}
			}
		}

		/// <summary>
		/// LBA options for SPREAD_SPECTRUM_CLOCKING. The chosen value, 0x02 or 0x03, ends up in the
		/// low LBA byte after the constructor's split.
		/// </summary>
		public sealed class SSCOptions : LbaSubcommand
		{
			private static readonly Dictionary<string, LbaSubcommand> _keyInstance = new Dictionary<string, LbaSubcommand>();
			private static readonly Dictionary<int, LbaSubcommand> _valInstance = new Dictionary<int, LbaSubcommand>();

			private SSCOptions(int value, String name)
				: base(value, name)
			{
				_keyInstance[name] = this;
				_valInstance[value] = this;
			}

			public static readonly SSCOptions DISABLE = new SSCOptions(0x02, "Disable Spread Spectrum Clocking");
			public static readonly SSCOptions ENABLE = new SSCOptions(0x03, "Enable Spread Spectrum Clocking");

			public static SSCOptions[] Options
			{
				get
				{
					var options = new List<SSCOptions>();
					foreach (var kvp in _keyInstance)
					{
						options.Add((SSCOptions)kvp.Value);
					}
					return options.ToArray();
				}
			}
		}
	}
}
