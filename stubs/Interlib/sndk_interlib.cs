// Stands in for: sndk_interlib, the vendor's managed drive library (sndk_interlib_api and its
// types): event log, core dump, SMART attributes, operational parameters, diagnostic commands,
// firmware update, sanitize, security unlock and the diagnostic report.
//
// It answers from the drive folders (see SimulatedDrive.cs for where they are, the port handle
// numbering and the .hex/.txt formats). Files of a drive folder used here:
//   eventlog.hex       getEventLog returns its bytes.
//   eventlog_tags.txt  sendDiagCommand(SNDK_DIAG_TAG_EVENT_LOG) appends the tag text as a line.
//   coredump.hex       getCoreDump returns its bytes.
//   dumptrace.hex      getDumpTraceStatus gives 0 when it exists, else -222 (no dump trace).
//   smart.txt          getSMARTAttributes: one attribute per name=value line, in file order; the
//                      value goes to both smartAtrValue and value. Names the program looks for:
//                      PowerOnHours, PowerCycles (whole numbers), AvailableSpare,
//                      AvailableSpareThreshold, PercentageUsed, CompositeTemperature (kelvin).
//   features.txt       getOperationalInfo / setOperationalInfo: one parameter per line,
//                      name=current,saved,default[,FEATURE|TUNABLE[,alias]] (type FEATURE when
//                      left out, alias = name when left out). setOperationalInfo rewrites the
//                      line in full form (comment lines stay): CURRENT sets the current value,
//                      SAVED sets saved and current, DEFAULT can't be set.
//   pcie_status.hex    sendDiagCommand(INTERLIB_SNDK_DIAG_PCIE_GET_STATUS) copies it into the
//                      out buffer (zero padded); byte port*12 is the link-rate code of HBA port
//                      `port` (10 = 6G, 9 = 3G, 8 = 1.5G, else 12G).
//   unlocked           written by sendDiagCommand(VENDOR_UNIQUE_UNLOCK).
//   eye_port<N>.csv    the eye that port N measures, answered through the eye-measurement
//                      registers (sendDiagCommand READ_REGISTER / WRITE_REGISTER, see below).
//   password.txt       securityUnlock: lines user=... and master=...; a wrong password gives
//                      status -5.
//   sanitize.out       written by sanitize: the erase mode (and for the SATA security erase,
//                      which password kind). media.bin, if present, is zeroed (size kept).
//   drive.txt          erase_seconds=N: getEstimatedCompletionTime (default 60).
//   firmware.bin       written by updateFirmware: the image, sent in chunks of transferLength.
//   new_firmware.txt   updateFirmware: when present, its first line (up to 8 characters)
//                      becomes the firmware revision in identify_ctrl.hex bytes 64..71 after the
//                      transfer; without it the revision stays.
// diagnosticReport copies identify_ctrl.hex, identify_ns.hex, smart.txt, features.txt,
// errorlog.txt, fwslots.txt, eventlog.hex and coredump.hex into the report folder, one message
// per file (FAILED, "not supported", for a file the drive lacks).
//
// Eye-measurement registers (what the program's ReadRegister / WriteRegister reach)
//   sendDiagCommand(INTERLIB_SNDK_DIAG_READ_REGISTER / _WRITE_REGISTER): data in = port (4 bytes)
//   and register ID (4 bytes), little endian, then for a write the value (its low 16 bits); a
//   read's data out is the 16-bit value. The registers are volatile drive state: kept in memory
//   per drive folder and port, 0 at first; a write stores the value, a read returns it, except:
//     0xCE circuit control  reads with bit 13 (ready) set.
//     0xD2 control 1        reads with EOM_STATUS_MEAS_DONE set. Bits 0..9: the phase.
//     0xD0 control 0        bits 0..5 the voltage, bits 6..7 the eye sign. Writing it with
//                           EOM_VALID set takes a measurement at that phase, voltage and sign.
//     0xD6/0xD8, 0xDA/0xDC  error and sample counters (high / low 16 bits) of the last
//                           measurement: 2^24 samples and the errors the eye file gives.
//   eye_port<N>.csv is in the eye scope's own CSV format (the files it saves can be used as is):
//   a header line (skipped), then one line per grid row of comma-separated error counts per 2^24
//   samples (the BER in Q24 that the eye scope shows); blank lines are skipped. Row r is the
//   voltage the program captures in row r: rows 0..14 voltages 15..1 with the eye signs 3 and 1,
//   rows 15..30 voltages 0..15 with the signs 2 and 0 (voltage 0 is always row 15). Column c is
//   phase 288 + c (c = 0..63): 320, the middle of the program's phase scan, is column 32. At
//   lower link rates (pcie_status.hex) the program steps 2, 4 or 8 phases per column. A cell
//   outside the file is a closed eye: every sample an error. The program centres its capture
//   where the eye in row 15 opens and closes, so a file whose row 15 is open (below 16777) for
//   columns 8..56 only comes back unshifted. No eye file for the port: the measurement gives -3.
//
// Statuses: 0 success; -1 no drive has the port handle; -2 file error; -3 the drive folder has no
// file for the request, or the call is for drives of another interface ("not supported by
// drive"); -4 invalid parameter; -5 wrong password.
// osv_interlib_api.getErrorString turns them into text.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Interlib;
using OSVInterWrapWrapper;

namespace sndk_interlib
{
    public delegate void sndkjobinterlib_event_delegate(JobInterLib job);

    public delegate void sndkjobmessageinterlib_event_delegate(INTERLIB_UTILS_JOB_MESSAGE jobMessage);

    /// <summary>
    /// Progress of a long operation, 0..100.
    /// </summary>
    public class JobInterLib
    {
        public uint percentCompleted;
    }

    /// <summary>
    /// One step of a diagnostic report; msgStatus 0 means the step succeeded.
    /// </summary>
    public class INTERLIB_UTILS_JOB_MESSAGE
    {
        public string msg;
        public int msgStatus;
    }

    /// <summary>
    /// The program reads 1 as PCIe and 3 and 4 as SATA/SAS; the two SAS spellings are one value.
    /// </summary>
    public enum INTERLIB_SNDK_DEVICE_INTERFACE
    {
        INTERLIB_SNDK_PCIE_INTERFACE = 1,
        INTERLIB_SNDK_AHCI_INTERFACE = 2,
        INTERLIB_SNDK_INTERFACE_SATA = 3,
        INTERLIB_SNDK_INTERFACE_SAS = 4,
        INTERLIB_SNDK_DEVICE_INTERFACE_SAS = INTERLIB_SNDK_INTERFACE_SAS,
        INTERLIB_SANDDISK_DEVICE_C3_SERDES = 5,
        INTERLIB_SANDDISK_DEVICE_X2_SERDES = 6
    }

    public enum INTERLIB_SNDK_DIAG_CTRL_CODE
    {
        INTERLIB_SNDK_DIAG_PCIE_GET_STATUS,
        SNDK_DIAG_TAG_EVENT_LOG,
        VENDOR_UNIQUE_UNLOCK,
        INTERLIB_SNDK_DIAG_READ_REGISTER,
        INTERLIB_SNDK_DIAG_WRITE_REGISTER
    }

    /// <summary>
    /// Values fixed by the program: 7 and 1 for the SATA security erase, 6 and 3 for NVMe sanitize.
    /// </summary>
    public enum INTERLIB_SNDK_ERASE_MODE
    {
        ENHANCED_SECURITY_ERASE = 1,
        CRYPTO_ERASE = 3,
        USER_DATA_ERASE = 6,
        NORMAL_SECURITY_ERASE = 7
    }

    public enum INTERLIB_SNDK_NVME_IDENTIFY_TYPE
    {
        CONTROLLER,
        NAMESPACE
    }

    public enum INTERLIB_SNDK_NVME_LOG_PAGE_TYPE
    {
        ERROR_INFORMATION,
        SMART,
        FIRMWARE_SLOT
    }

    public enum INTERLIB_SNDK_PAGE_CONTROL_TYPE
    {
        CURRENT,
        DEFAULT,
        SAVED
    }

    /// <summary>
    /// Values fixed by the program's download modes (1, 2, 4, 8, 16).
    /// </summary>
    public enum INTERLIB_SNDK_UPDATE_FW_MODE_TYPE
    {
        ACTIVATE_IMMEDIATELY = 1,
        REPLACE_AND_ACTIVATE = 2,
        OFFSETS_REPLACE_AND_ACTIVATE = 4,
        OFFSETS_AND_REPLACE = 8,
        DEFAULT = 16
    }

    public enum INTERLIB_SNDK_DEVICE_PROTECTION_TYPE
    {
    }

    public enum INTERLIB_OPERATIONAL_PARAM_TYPE
    {
        FEATURE,
        TUNABLE
    }

    public class INTERLIB_SNDK_ERASE_PARAMETERS
    {
    }

    public class INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER
    {
        public string parameterName;
        public string parameterNameAlias;
        public string parameterValue;
        public INTERLIB_OPERATIONAL_PARAM_TYPE paramType;
        public int operationStatus;
    }

    public class INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST
    {
        public List<INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER> operationalParameters = new List<INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER>();
        public INTERLIB_SNDK_PAGE_CONTROL_TYPE pageControl;
    }

    public class INTERLIB_SNDK_SMART_ATTRIBUTE_INFO
    {
        public string smartAtrParam;
        public string smartAtrValue;
        public string value;
    }

    public class INTERLIB_SNDK_NVME_SMART_ATTRIBUTES
    {
        public List<INTERLIB_SNDK_SMART_ATTRIBUTE_INFO> nvmeSmartAttrList = new List<INTERLIB_SNDK_SMART_ATTRIBUTE_INFO>();
    }

    public class INTERLIB_SNDK_SMART_ATTRIBUTE_LIST
    {
        public INTERLIB_SNDK_NVME_SMART_ATTRIBUTES nvmeSmartAttributesList = new INTERLIB_SNDK_NVME_SMART_ATTRIBUTES();
    }

    public class INTERLIB_SNDK_NVME_ERROR_INFORMATION_ENTRY
    {
        public ulong errorCount;
        public ushort submissionQueueID;
        public ushort commandId;
        public ushort statusField;
        public ushort parameterErrorLocation;
        public ulong lba;
        public uint namespaceInfo;
        public bool isVendorSpecificInfoAvailable;
    }

    public class INTERLIB_SNDK_NVME_ERROR_LOG
    {
        public List<INTERLIB_SNDK_NVME_ERROR_INFORMATION_ENTRY> logBuffer = new List<INTERLIB_SNDK_NVME_ERROR_INFORMATION_ENTRY>();
    }

    /// <summary>
    /// Index 0: the active slot; 1..7: the revision in each slot, 8 ASCII bytes packed little
    /// endian, 0 for an empty slot.
    /// </summary>
    public class INTERLIB_SNDK_NVME_FW_SLOT_LOG
    {
        public ulong[] fwRevisonSlots = new ulong[8];
    }

    /// <summary>
    /// getLogPage fills the branch of the requested page type.
    /// </summary>
    public class INTERLIB_SNDK_NVME_GET_LOG_PAGE
    {
        public INTERLIB_SNDK_NVME_ERROR_LOG errorLog;
        public INTERLIB_SNDK_NVME_FW_SLOT_LOG fwSlot;
        public INTERLIB_SNDK_SMART_ATTRIBUTE_LIST smartLog;
    }

    public class sndk_interlib_api
    {
        private const int _PROGRESS_STEP_MS = 20;

        private static readonly string[] _reportFiles =
        {
            "identify_ctrl.hex", "identify_ns.hex", "smart.txt", "features.txt",
            "errorlog.txt", "fwslots.txt", "eventlog.hex", "coredump.hex"
        };

        /// <summary>
        /// Copies the drive's report files into reportPath, one message per file.
        /// </summary>
        public int diagnosticReport(int portHandle, sndkjobmessageinterlib_event_delegate onMessage, string reportPath)
        {
            return SimulatedDrive.Call(portHandle, drive =>
            {
                Directory.CreateDirectory(reportPath);
                foreach (string file in _reportFiles)
                {
                    int status = InterlibStatus.NotSupported;
                    if (drive.Has(file))
                    {
                        File.Copy(drive.PathOf(file), Path.Combine(reportPath, file), true);
                        status = InterlibStatus.Success;
                    }
                    if (onMessage != null)
                    {
                        onMessage(new INTERLIB_UTILS_JOB_MESSAGE { msg = "Collecting " + file, msgStatus = status });
                    }
                }
                return InterlibStatus.Success;
            });
        }

        /// <summary>
        /// buffer is the core dump; empty on failure.
        /// </summary>
        public int getCoreDump(int portHandle, out byte[] buffer)
        {
            int status = SimulatedDrive.ReadHex(portHandle, "coredump.hex", out buffer);
            buffer = buffer ?? new byte[0];
            return status;
        }

        /// <summary>
        /// 0 when the drive has a dump trace, -222 when it has none.
        /// </summary>
        public int getDumpTraceStatus(int portHandle)
        {
            return SimulatedDrive.Call(portHandle, drive =>
                drive.Has("dumptrace.hex") ? InterlibStatus.Success : InterlibStatus.NoDumpTrace);
        }

        /// <summary>
        /// data becomes 8 bytes: the seconds as UInt64 (drive.txt erase_seconds, default 60).
        /// </summary>
        public int getEstimatedCompletionTime(int portHandle, ref byte[] data, INTERLIB_SNDK_ERASE_MODE mode)
        {
            byte[] seconds = null;
            int status = SimulatedDrive.Call(portHandle, drive =>
            {
                seconds = BitConverter.GetBytes(SimulatedDrive.ParseNumber(drive.Setting("erase_seconds", "60")));
                return InterlibStatus.Success;
            });
            if (status == InterlibStatus.Success)
            {
                data = seconds;
            }
            return status;
        }

        /// <summary>
        /// buffer is replaced by the event log; on failure it is left as it was.
        /// </summary>
        public int getEventLog(int portHandle, ref byte[] buffer)
        {
            byte[] data;
            int status = SimulatedDrive.ReadHex(portHandle, "eventlog.hex", out data);
            if (status == InterlibStatus.Success)
            {
                buffer = data;
            }
            return status;
        }

        /// <summary>
        /// A null or empty list is filled with every parameter of the drive. A list that names
        /// parameters gets their values, in its own order; an unknown name gets a nonzero
        /// operationStatus and no value.
        /// </summary>
        public int getOperationalInfo(int portHandle, ref INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST list, INTERLIB_SNDK_PAGE_CONTROL_TYPE pageControl)
        {
            INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST result = list ?? new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST();
            if (result.operationalParameters == null)
            {
                result.operationalParameters = new List<INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER>();
            }
            result.pageControl = pageControl;
            list = result;

            return SimulatedDrive.Call(portHandle, drive =>
            {
                List<Feature> features = Feature.ReadAll(drive);
                if (result.operationalParameters.Count == 0)
                {
                    foreach (Feature feature in features)
                    {
                        result.operationalParameters.Add(new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER { parameterName = feature.Name });
                    }
                }

                foreach (INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER parameter in result.operationalParameters)
                {
                    Feature feature = Feature.Find(features, parameter);
                    if (feature == null)
                    {
                        parameter.parameterValue = null;
                        parameter.operationStatus = InterlibStatus.InvalidParameter;
                        continue;
                    }
                    parameter.parameterName = feature.Name;
                    parameter.parameterNameAlias = feature.Alias;
                    parameter.paramType = feature.Type;
                    parameter.parameterValue = feature.Values[(int)Feature.Column(pageControl)];
                    parameter.operationStatus = InterlibStatus.Success;
                }
                return InterlibStatus.Success;
            });
        }

        public int getSMARTAttributes(int portHandle, ref INTERLIB_SNDK_SMART_ATTRIBUTE_LIST list)
        {
            INTERLIB_SNDK_SMART_ATTRIBUTE_LIST attributes = null;
            int status = SimulatedDrive.Call(portHandle, drive =>
            {
                attributes = ReadSmart(drive);
                return InterlibStatus.Success;
            });
            list = attributes ?? new INTERLIB_SNDK_SMART_ATTRIBUTE_LIST();
            return status;
        }

        /// <summary>
        /// Reports progress 0..100 (when a callback is given), writes sanitize.out and zeroes
        /// media.bin. With the SATA erase parameters it is the SATA security erase.
        /// </summary>
        public int sanitize(int portHandle, sndkjobinterlib_event_delegate onProgress, INTERLIB_SNDK_ERASE_MODE mode, INTERLIB_SNDK_ERASE_PARAMETERS parameters)
        {
            return SimulatedDrive.Call(portHandle, drive =>
            {
                for (uint percent = 0; percent <= 100; percent += 10)
                {
                    ReportProgress(onProgress, percent);
                    Thread.Sleep(_PROGRESS_STEP_MS);
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("mode={0} ({1})", mode, (int)mode));
                fenlavan_interlib.INTERLIB_FENLAVAN_ERASE_PARAMETERS sataParameters = parameters as fenlavan_interlib.INTERLIB_FENLAVAN_ERASE_PARAMETERS;
                if (sataParameters != null)
                {
                    sb.AppendLine(string.Format("password={0}", sataParameters.isMasterPassword ? "master" : "user"));
                }
                File.WriteAllText(drive.PathOf("sanitize.out"), sb.ToString());

                if (drive.Has("media.bin"))
                {
                    using (FileStream media = new FileStream(drive.PathOf("media.bin"), FileMode.Open))
                    {
                        long length = media.Length;
                        media.SetLength(0);
                        media.SetLength(length);
                    }
                }
                return InterlibStatus.Success;
            }, parameters is fenlavan_interlib.INTERLIB_FENLAVAN_ERASE_PARAMETERS ? "securityErase" : nameof(sanitize));
        }

        /// <summary>
        /// Compares with the user= or master= line of password.txt.
        /// </summary>
        public int securityUnlock(int portHandle, bool isMaster, string password)
        {
            return SimulatedDrive.Call(portHandle, drive =>
            {
                string kind = isMaster ? "master" : "user";
                bool matches = drive.ReadValues("password.txt").Any(pair => string.Equals(pair.Key, kind, StringComparison.OrdinalIgnoreCase) && pair.Value == password);
                return matches ? InterlibStatus.Success : InterlibStatus.PasswordMismatch;
            });
        }

        public int sendDiagCommand(int portHandle, INTERLIB_SNDK_DIAG_CTRL_CODE code, uint inLength, ref byte[] dataIn, uint outLength, ref byte[] dataOut)
        {
            byte[] input = dataIn ?? new byte[0];
            byte[] output = (dataOut == null || dataOut.Length < outLength) ? new byte[outLength] : dataOut;
            int status = SimulatedDrive.Call(portHandle, drive =>
            {
                switch (code)
                {
                    case INTERLIB_SNDK_DIAG_CTRL_CODE.INTERLIB_SNDK_DIAG_PCIE_GET_STATUS:
                        byte[] pcieStatus = drive.ReadHex("pcie_status.hex", (int)outLength);
                        Array.Copy(pcieStatus, output, pcieStatus.Length);
                        return InterlibStatus.Success;
                    case INTERLIB_SNDK_DIAG_CTRL_CODE.SNDK_DIAG_TAG_EVENT_LOG:
                        string tag = Encoding.UTF8.GetString(input, 0, (int)Math.Min(inLength, (uint)input.Length));
                        int end = tag.IndexOf('\0');
                        tag = end < 0 ? tag : tag.Substring(0, end);
                        File.AppendAllText(drive.PathOf("eventlog_tags.txt"), tag + Environment.NewLine);
                        return InterlibStatus.Success;
                    case INTERLIB_SNDK_DIAG_CTRL_CODE.VENDOR_UNIQUE_UNLOCK:
                        File.WriteAllText(drive.PathOf("unlocked"), DateTime.Now.ToString("s") + Environment.NewLine);
                        return InterlibStatus.Success;
                    case INTERLIB_SNDK_DIAG_CTRL_CODE.INTERLIB_SNDK_DIAG_READ_REGISTER:
                        BitConverter.GetBytes(EyeRegisters.Of(drive, BitConverter.ToInt32(input, 0)).Read(BitConverter.ToInt32(input, 4))).CopyTo(output, 0);
                        return InterlibStatus.Success;
                    case INTERLIB_SNDK_DIAG_CTRL_CODE.INTERLIB_SNDK_DIAG_WRITE_REGISTER:
                        EyeRegisters.Of(drive, BitConverter.ToInt32(input, 0)).Write(BitConverter.ToInt32(input, 4), BitConverter.ToUInt16(input, 8));
                        return InterlibStatus.Success;
                    default:
                        return InterlibStatus.InvalidParameter;
                }
            });
            if (status == InterlibStatus.Success)
            {
                dataOut = output;
            }
            return status;
        }

        /// <summary>
        /// Writes each named parameter back into features.txt (see the file header) and sets its
        /// operationStatus; the call itself fails only when the drive or its file does.
        /// </summary>
        public int setOperationalInfo(int portHandle, ref INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST list)
        {
            if (list == null || list.operationalParameters == null)
            {
                return InterlibStatus.InvalidParameter;
            }

            INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST request = list;
            return SimulatedDrive.Call(portHandle, drive =>
            {
                List<Feature> features = Feature.ReadAll(drive);
                foreach (INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER parameter in request.operationalParameters)
                {
                    Feature feature = Feature.Find(features, parameter);
                    string value = parameter.parameterValue;
                    if (feature == null || request.pageControl == INTERLIB_SNDK_PAGE_CONTROL_TYPE.DEFAULT || !Feature.IsValidValue(value))
                    {
                        parameter.operationStatus = InterlibStatus.InvalidParameter;
                        continue;
                    }
                    feature.Values[(int)FeatureColumn.Current] = value.Trim();
                    if (request.pageControl == INTERLIB_SNDK_PAGE_CONTROL_TYPE.SAVED)
                    {
                        feature.Values[(int)FeatureColumn.Saved] = value.Trim();
                    }
                    parameter.operationStatus = InterlibStatus.Success;
                }
                Feature.WriteAll(drive, features);
                return InterlibStatus.Success;
            });
        }

        /// <summary>
        /// No trace is kept; always 0.
        /// </summary>
        public int setTraceMode(int mode)
        {
            return InterlibStatus.Success;
        }

        /// <summary>
        /// Copies the image to firmware.bin in chunks of transferLength, reporting progress after
        /// each, then takes the revision from new_firmware.txt when the drive has one.
        /// </summary>
        public int updateFirmware(int portHandle, sndkjobinterlib_event_delegate onProgress, string filePath, INTERLIB_SNDK_UPDATE_FW_MODE_TYPE mode, int transferLength, bool useOffsets)
        {
            if (transferLength <= 0)
            {
                return InterlibStatus.InvalidParameter;
            }

            return SimulatedDrive.Call(portHandle, drive =>
            {
                if (!File.Exists(filePath))
                {
                    return InterlibStatus.FileError;
                }
                byte[] image = File.ReadAllBytes(filePath);
                if (image.Length == 0)
                {
                    return InterlibStatus.InvalidParameter;
                }

                using (FileStream firmware = new FileStream(drive.PathOf("firmware.bin"), FileMode.Create))
                {
                    for (int offset = 0; offset < image.Length; offset += transferLength)
                    {
                        int count = Math.Min(transferLength, image.Length - offset);
                        firmware.Write(image, offset, count);
                        ReportProgress(onProgress, (uint)((long)(offset + count) * 100 / image.Length));
                    }
                }

                if (drive.Has("new_firmware.txt") && drive.Has("identify_ctrl.hex"))
                {
                    string revision = File.ReadAllLines(drive.PathOf("new_firmware.txt")).FirstOrDefault() ?? string.Empty;
                    byte[] identify = drive.ReadHex("identify_ctrl.hex", 4096);
                    byte[] text = Encoding.ASCII.GetBytes(revision.Trim().PadRight(8).Substring(0, 8));
                    Array.Copy(text, 0, identify, 64, 8);
                    drive.WriteHex("identify_ctrl.hex", identify);
                }
                return InterlibStatus.Success;
            });
        }

        /// <summary>
        /// smart.txt as an attribute list. Also used for the NVMe SMART log page.
        /// </summary>
        internal static INTERLIB_SNDK_SMART_ATTRIBUTE_LIST ReadSmart(SimulatedDrive drive)
        {
            INTERLIB_SNDK_SMART_ATTRIBUTE_LIST list = new INTERLIB_SNDK_SMART_ATTRIBUTE_LIST();
            foreach (KeyValuePair<string, string> pair in drive.ReadValues("smart.txt"))
            {
                list.nvmeSmartAttributesList.nvmeSmartAttrList.Add(new INTERLIB_SNDK_SMART_ATTRIBUTE_INFO
                {
                    smartAtrParam = pair.Key,
                    smartAtrValue = pair.Value,
                    value = pair.Value
                });
            }
            return list;
        }

        private static void ReportProgress(sndkjobinterlib_event_delegate onProgress, uint percent)
        {
            if (onProgress != null)
            {
                onProgress(new JobInterLib { percentCompleted = percent });
            }
        }
    }

    internal enum FeatureColumn
    {
        Current,
        Saved,
        Default
    }

    /// <summary>
    /// One line of features.txt: name=current,saved,default[,FEATURE|TUNABLE[,alias]].
    /// </summary>
    internal sealed class Feature
    {
        private const string _FILE = "features.txt";

        public string Name;
        public string Alias;
        public INTERLIB_OPERATIONAL_PARAM_TYPE Type;
        public string[] Values;

        public static FeatureColumn Column(INTERLIB_SNDK_PAGE_CONTROL_TYPE pageControl)
        {
            switch (pageControl)
            {
                case INTERLIB_SNDK_PAGE_CONTROL_TYPE.SAVED:
                    return FeatureColumn.Saved;
                case INTERLIB_SNDK_PAGE_CONTROL_TYPE.DEFAULT:
                    return FeatureColumn.Default;
                default:
                    return FeatureColumn.Current;
            }
        }

        public static List<Feature> ReadAll(SimulatedDrive drive)
        {
            return drive.ReadValues(_FILE).Select(pair => Parse(pair.Key, pair.Value)).ToList();
        }

        /// <summary>
        /// Rewrites features.txt with the values of the features, keeping comment lines.
        /// </summary>
        public static void WriteAll(SimulatedDrive drive, List<Feature> features)
        {
            string path = drive.PathOf(_FILE);
            List<string> lines = new List<string>();
            int index = 0;
            foreach (string line in File.ReadAllLines(path))
            {
                lines.Add(SimulatedDrive.IsBlankOrComment(line) ? line : features[index++].ToString());
            }
            File.WriteAllLines(path, lines);
        }

        public static Feature Find(List<Feature> features, INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER parameter)
        {
            return features.FirstOrDefault(feature => feature.Name == parameter.parameterName)
                ?? features.FirstOrDefault(feature => parameter.parameterNameAlias != null && feature.Alias == parameter.parameterNameAlias);
        }

        /// <summary>
        /// A value must fit in one field of the line.
        /// </summary>
        public static bool IsValidValue(string value)
        {
            return value != null && value.IndexOfAny(new[] { ',', '\r', '\n' }) < 0;
        }

        public override string ToString()
        {
            return string.Format("{0}={1},{2},{3},{4},{5}", Name, Values[0], Values[1], Values[2], Type, Alias);
        }

        private static Feature Parse(string name, string text)
        {
            string[] fields = text.Split(',').Select(field => field.Trim()).ToArray();
            if (fields.Length < 3 || fields.Length > 5)
            {
                throw new FormatException(string.Format("{0}: {1} needs current,saved,default[,type[,alias]]", _FILE, name));
            }

            Feature feature = new Feature { Name = name, Alias = name, Type = INTERLIB_OPERATIONAL_PARAM_TYPE.FEATURE };
            feature.Values = fields.Take(3).ToArray();
            if (fields.Length > 3 && !Enum.TryParse(fields[3], true, out feature.Type))
            {
                throw new FormatException(string.Format("{0}: {1} has an unknown type {2}", _FILE, name, fields[3]));
            }
            if (fields.Length > 4 && fields[4].Length > 0)
            {
                feature.Alias = fields[4];
            }
            return feature;
        }
    }

    /// <summary>
    /// The eye-measurement registers of one port of a drive (see the file header).
    /// </summary>
    internal sealed class EyeRegisters
    {
        private const int _CIRCUIT_CONTROL = 0xCE;
        private const int _CONTROL0 = 0xD0;
        private const int _CONTROL1 = 0xD2;
        private const ushort _CIRCUIT_READY = 0x2000;
        private const uint _SAMPLES = 1u << EOM.EOM_Sample_Count_Bits;
        /// <summary>
        /// The phase of column 0 of the eye file.
        /// </summary>
        private const int _FIRST_PHASE = EOM.Total_Phase * EOM.EOM_PI_SET_FULL_STEP / 2 - EOM.Total_Phase;

        private static readonly Dictionary<string, EyeRegisters> _ports = new Dictionary<string, EyeRegisters>();

        private readonly Dictionary<int, ushort> _values = new Dictionary<int, ushort>();
        private readonly SimulatedDrive _drive;
        private readonly string _eyeFile;
        private uint _errors;
        private uint _samples;

        private EyeRegisters(SimulatedDrive drive, int port)
        {
            _drive = drive;
            _eyeFile = "eye_port" + port + ".csv";
        }

        public static EyeRegisters Of(SimulatedDrive drive, int port)
        {
            string key = drive.Folder + "|" + port;
            lock (_ports)
            {
                EyeRegisters registers;
                if (!_ports.TryGetValue(key, out registers))
                {
                    registers = new EyeRegisters(drive, port);
                    _ports[key] = registers;
                }
                return registers;
            }
        }

        public ushort Read(int register)
        {
            switch (register)
            {
                case _CIRCUIT_CONTROL:
                    return (ushort)(_Value(register) | _CIRCUIT_READY);
                case _CONTROL1:
                    return (ushort)(_Value(register) | EOM.EOM_STATUS_MEAS_DONE);
                case 0xD6:
                    return (ushort)(_errors >> 16);
                case 0xD8:
                    return (ushort)_errors;
                case 0xDA:
                    return (ushort)(_samples >> 16);
                case 0xDC:
                    return (ushort)_samples;
                default:
                    return _Value(register);
            }
        }

        public void Write(int register, ushort value)
        {
            _values[register] = value;
            if (register == _CONTROL0 && (value & EOM.EOM_VALID) != 0)
            {
                _Measure(value & EOM.EOM_SE_MASK, (value >> 6) & EOM.EOM_UA_RE_MASK, _Value(_CONTROL1) & EOM.EOM_PI_SET_MASK);
            }
        }

        private ushort _Value(int register)
        {
            ushort value;
            _values.TryGetValue(register, out value);
            return value;
        }

        /// <summary>
        /// The counters for a phase, voltage and eye sign, from the eye file's cell.
        /// </summary>
        private void _Measure(int voltage, int sign, int phase)
        {
            int upperRows = (EOM.EOM_Vol_Max - 1) / EOM.EOM_Vol_Step;
            int row = ((sign & 1) != 0 && voltage > 0) ? (EOM.EOM_Vol_Max - 1 - voltage) / EOM.EOM_Vol_Step : upperRows + voltage / EOM.EOM_Vol_Step;
            int column = phase - _FIRST_PHASE;
            string[] lines = File.ReadAllLines(_drive.PathOf(_eyeFile)).Where(line => line.Trim().Length > 0).ToArray();

            _samples = _SAMPLES;
            _errors = _SAMPLES;
            if (row + 1 < lines.Length && column >= 0 && column < 2 * EOM.Total_Phase)
            {
                string[] cells = lines[row + 1].Split(',');
                if (column < cells.Length && cells[column].Trim().Length > 0)
                {
                    _errors = uint.Parse(cells[column].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
