// Stands in for: sndk_pcie_interlib, the NVMe part of the vendor's managed drive library
// (sndk_pcie_interlib_api): Identify, Get Log Page, and the discovery of NVMe drives.
//
// It answers from the drive folders (see SimulatedDrive.cs). Files of a drive folder used here:
//   drive.txt          interface=NVMe marks the drives getDevices lists.
//   identify_ctrl.hex  identifyNVMe(CONTROLLER), 4096 bytes (cut or padded with zeros).
//                      Bytes 4..23 serial, 24..63 model, 64..71 firmware revision (ASCII).
//   identify_ns.hex    identifyNVMe(NAMESPACE), 4096 bytes likewise.
//   errorlog.txt       getLogPage(ERROR_INFORMATION): one entry per line, comma-separated
//                      key=value fields, numbers in decimal or 0x hex, missing fields 0:
//                      errorCount=5,sqid=1,cid=0x1a,status=0x4004,location=0x28,lba=0,nsid=1,vendorInfo=0
//                      At most noOfErrorEntries entries are returned (all when it is 0 or less).
//   fwslots.txt        getLogPage(FIRMWARE_SLOT): active=N and slot1=... .. slot7=... (revision
//                      text, up to 8 characters; a missing or empty slot is 0).
//   smart.txt          getLogPage(SMART): as getSMARTAttributes (see sndk_interlib.cs).
// A missing file gives status -3 (not supported by drive); see osv_interlib_api.getErrorString.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Interlib;
using sndk_interlib;

namespace sndk_pcie_interlib
{
    public class sndk_pcie_interlib_api
    {
        private const int _IDENTIFY_LENGTH = 4096;

        /// <summary>
        /// The port handles of the NVMe drives, in handle order. A drive.txt that can't be read
        /// gives no drives and status -2.
        /// </summary>
        public int getDevices(ref int[] portHandles)
        {
            try
            {
                portHandles = SimulatedDrive.All()
                    .Where(drive => string.Equals(drive.Setting("interface", string.Empty), "NVMe", StringComparison.OrdinalIgnoreCase))
                    .Select(drive => drive.PortHandle)
                    .ToArray();
                return InterlibStatus.Success;
            }
            catch (Exception ex) when (SimulatedDrive.IsFileProblem(ex))
            {
                portHandles = new int[0];
                return InterlibStatus.FileError;
            }
        }

        /// <summary>
        /// Allocates logPage when null and fills the branch of the page type.
        /// </summary>
        public int getLogPage(int portHandle, INTERLIB_SNDK_NVME_LOG_PAGE_TYPE type, ref INTERLIB_SNDK_NVME_GET_LOG_PAGE logPage, int noOfErrorEntries)
        {
            INTERLIB_SNDK_NVME_GET_LOG_PAGE page = logPage ?? new INTERLIB_SNDK_NVME_GET_LOG_PAGE();
            logPage = page;
            return SimulatedDrive.Call(portHandle, drive =>
            {
                switch (type)
                {
                    case INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.ERROR_INFORMATION:
                        page.errorLog = ReadErrorLog(drive, noOfErrorEntries);
                        return InterlibStatus.Success;
                    case INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.FIRMWARE_SLOT:
                        page.fwSlot = ReadFirmwareSlots(drive);
                        return InterlibStatus.Success;
                    case INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.SMART:
                        page.smartLog = sndk_interlib_api.ReadSmart(drive);
                        return InterlibStatus.Success;
                    default:
                        return InterlibStatus.InvalidParameter;
                }
            });
        }

        /// <summary>
        /// identifyData becomes the 4096-byte Identify data (filled in place when it is that long).
        /// </summary>
        public int identifyNVMe(int portHandle, ref byte[] identifyData, INTERLIB_SNDK_NVME_IDENTIFY_TYPE type)
        {
            string file = type == INTERLIB_SNDK_NVME_IDENTIFY_TYPE.NAMESPACE ? "identify_ns.hex" : "identify_ctrl.hex";
            byte[] data;
            int status = SimulatedDrive.ReadHex(portHandle, file, out data);
            if (status == InterlibStatus.Success)
            {
                Array.Resize(ref data, _IDENTIFY_LENGTH);
                if (identifyData != null && identifyData.Length >= _IDENTIFY_LENGTH)
                {
                    Array.Clear(identifyData, 0, identifyData.Length);
                    Array.Copy(data, identifyData, _IDENTIFY_LENGTH);
                }
                else
                {
                    identifyData = data;
                }
            }
            return status;
        }

        private static INTERLIB_SNDK_NVME_ERROR_LOG ReadErrorLog(SimulatedDrive drive, int maxEntries)
        {
            INTERLIB_SNDK_NVME_ERROR_LOG log = new INTERLIB_SNDK_NVME_ERROR_LOG();
            foreach (string line in File.ReadAllLines(drive.PathOf("errorlog.txt")))
            {
                if (SimulatedDrive.IsBlankOrComment(line) || (maxEntries > 0 && log.logBuffer.Count >= maxEntries))
                {
                    continue;
                }

                INTERLIB_SNDK_NVME_ERROR_INFORMATION_ENTRY entry = new INTERLIB_SNDK_NVME_ERROR_INFORMATION_ENTRY();
                foreach (string field in line.Split(','))
                {
                    string[] pair = field.Split('=');
                    if (pair.Length != 2)
                    {
                        throw new FormatException("errorlog.txt: expected key=value in \"" + field + "\"");
                    }
                    SetErrorField(entry, pair[0].Trim(), SimulatedDrive.ParseNumber(pair[1]));
                }
                log.logBuffer.Add(entry);
            }
            return log;
        }

        private static void SetErrorField(INTERLIB_SNDK_NVME_ERROR_INFORMATION_ENTRY entry, string key, ulong value)
        {
            switch (key.ToLowerInvariant())
            {
                case "errorcount":
                    entry.errorCount = value;
                    break;
                case "sqid":
                    entry.submissionQueueID = checked((ushort)value);
                    break;
                case "cid":
                    entry.commandId = checked((ushort)value);
                    break;
                case "status":
                    entry.statusField = checked((ushort)value);
                    break;
                case "location":
                    entry.parameterErrorLocation = checked((ushort)value);
                    break;
                case "lba":
                    entry.lba = value;
                    break;
                case "nsid":
                    entry.namespaceInfo = checked((uint)value);
                    break;
                case "vendorinfo":
                    entry.isVendorSpecificInfoAvailable = value != 0;
                    break;
                default:
                    throw new FormatException("errorlog.txt: unknown field " + key);
            }
        }

        private static INTERLIB_SNDK_NVME_FW_SLOT_LOG ReadFirmwareSlots(SimulatedDrive drive)
        {
            INTERLIB_SNDK_NVME_FW_SLOT_LOG log = new INTERLIB_SNDK_NVME_FW_SLOT_LOG();
            foreach (KeyValuePair<string, string> pair in drive.ReadValues("fwslots.txt"))
            {
                string key = pair.Key.ToLowerInvariant();
                if (key == "active")
                {
                    log.fwRevisonSlots[0] = SimulatedDrive.ParseNumber(pair.Value);
                }
                else if (key.Length == 5 && key.StartsWith("slot") && key[4] >= '1' && key[4] <= '7')
                {
                    log.fwRevisonSlots[key[4] - '0'] = PackRevision(pair.Value);
                }
                else
                {
                    throw new FormatException("fwslots.txt: unknown name " + pair.Key);
                }
            }
            return log;
        }

        /// <summary>
        /// A revision as NVMe keeps it: 8 ASCII bytes, space padded, read little endian; empty is 0.
        /// </summary>
        private static ulong PackRevision(string revision)
        {
            if (revision.Length == 0)
            {
                return 0;
            }
            byte[] bytes = Encoding.ASCII.GetBytes(revision.PadRight(8).Substring(0, 8));
            return BitConverter.ToUInt64(bytes, 0);
        }
    }
}
