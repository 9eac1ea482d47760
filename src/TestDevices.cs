/*
 * Builds the list of drives under test in two passes. The first pass collects bare device objects
 * that hold only a port handle: HBA discovery gives SAS and SATA drives, and the PCIe library
 * gives NVMe drives. The second pass runs the identify step for each drive's type, which fills the
 * shared state through a SasDevice or SataDevice wrapper. Every step catches its exceptions into
 * the returned list, so one failing library or drive does not stop the rest. Only drives that got
 * a serial number are kept, indexed, and given a log and a report window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObsaTec.AppLogging;
using ObsaTec.CustomClasses;
using ObsaTec.Properties;
using ObsaTec.SAS;
using ObsaTec.SATA;
using ObsaTec.Types;
using sndk_interlib;
using sndk_pcie_interlib;
using SSTesterInterface;

namespace ObsaTec
{
    /// <summary>
    /// The discovered drives. SAS and SATA drives are found through the HBA library
    /// (IHostDevice, IGenericBlockDevice), NVMe drives through the PCIe drive library; each is
    /// then identified to fill its serial number, model, firmware and capacity.
    /// </summary>
    public static class TestDevices
    {
        /// <summary>
        /// Passed to the HBA library's discovery call as its timeout.
        /// </summary>
        private const int _DISCOVER_TIMEOUT = 1000;
        /// <summary>
        /// SATA capacity is computed with this fixed 512-byte logical sector; the logical sector
        /// size words of IDENTIFY are not read.
        /// </summary>
        private const int _BLOCK_SIZE = 512;

        /// <summary>
        /// Discover assigns a new list here, so a caller that kept a reference to the old list
        /// still sees the old devices.
        /// </summary>
        public static List<TestDevice> Devices = new List<TestDevice>();

        /// <summary>
        /// Replaces Devices by the drives found now, and returns what went wrong on the way.
        /// </summary>
        public static List<Exception> Discover()
        {
            List<Exception> errors = new List<Exception>();
            List<TestDevice> devices = new List<TestDevice>();

            try
            {
                IHostDevice host = DeviceDllTypes.GetHostDevice();
                string[] hbas = new string[1];
                byte[] status = new byte[64];
                host.Init(ref hbas, ref status);

                IGenericBlockDevice block = DeviceDllTypes.GetBlockDevice();
                // Layout: byte 0 is the drive count, followed by 4 bytes per drive, so 512 bytes
                // has room for 127 entries.
                byte[] discovered = new byte[512];
                block.Discover("0", _DISCOVER_TIMEOUT, ref discovered, ref status);
                // Count, then port and device handle (16 bits each) per drive.
                for (int i = 0; i < discovered[0]; i++)
                {
                    // Entry i starts at byte 1 + 4*i, read in the machine's byte order. For
                    // example, entry 1 takes its port from bytes 5-6 and its handle from bytes
                    // 7-8.
                    int port = BitConverter.ToUInt16(discovered, 1 + 4 * i);
                    int handle = BitConverter.ToUInt16(discovered, 3 + 4 * i);
                    // The concrete type chosen here decides which initializer runs in the second
                    // pass. Any value other than 1 is treated as SAS.
                    TestDevice td = block.isSata(port, handle) == 1 ? (TestDevice)new SataDevice() : new SasDevice();
                    td.Port = port;
                    td.PortHandle = handle.ToString();
                    devices.Add(td);
                }
            }
            catch (Exception ex)
            {
                // Drives added before the failure stay in the list, and the NVMe pass still runs.
                errors.Add(ex);
            }

            try
            {
                int[] handles = new int[0];
                new sndk_pcie_interlib_api().getDevices(ref handles);
                foreach (int handle in handles)
                {
                    // NVMe drives stay plain TestDevice objects and their Port stays 0; only the
                    // handle identifies them.
                    devices.Add(new TestDevice { PortHandle = handle.ToString() });
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }

            Devices = new List<TestDevice>();
            // Drives from both buses are sorted together by numeric handle, so SAS, SATA and NVMe
            // drives interleave by handle.
            foreach (TestDevice device in devices.OrderBy(d => int.Parse(d.PortHandle)))
            {
                // The initializers take the device by ref, and a foreach variable cannot be passed
                // that way.
                TestDevice td = device;
                if (td is SasDevice)
                {
                    InitializeSasTestDevice(errors, ref td);
                }
                else if (td is SataDevice)
                {
                    InitializeSataTestDevice(errors, ref td);
                }
                else
                {
                    InitializePCIeTestDevice(errors, ref td);
                }
                // A null serial means identification failed before the serial was read, and the
                // error is already in the list. A drive whose serial was read but whose later step
                // failed is still kept, with the later fields unset.
                if (td.SerialNumber != null)
                {
                    // The index is the position in Devices, so indices run 0..n-1 with no gaps,
                    // even when some drives are dropped.
                    td.Index = Devices.Count;
                    _CreateLogAndReport(td);
                    Devices.Add(td);
                }
            }
            return errors;
        }

        /// <summary>
        /// Reads a SAS drive's identity: standard Inquiry (model, firmware), the unit serial
        /// number and device identification pages, and Read Capacity (16).
        /// </summary>
        public static void InitializeSasTestDevice(List<Exception> errors, ref TestDevice td)
        {
            try
            {
                // The wrapper shares td's state, so sas.InBuffer and sas.StatusBuffer are td's
                // buffers and each field set on td is seen through it.
                SasDevice sas = new SasDevice(td);
                td.DevInterface = INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_INTERFACE_SAS;
                td.BusInterface = DeviceInterface.SAS;
                td.XmlStructDefinition = Resources.scsistructdefs;
                td.XmlTableDefinition = Resources.scsitabledefs;

                sas.Inquiry(false);
                _ThrowOnSense(sas, "Inquiry");
                // Bytes 16-31 of standard Inquiry data are the product identification field, space
                // padded.
                _SetPartNumber(td, Encoding.ASCII.GetString(sas.InBuffer, 16, 16).Trim());

                sas.Inquiry(true, 0x80);
                _ThrowOnSense(sas, "Inquiry VPD 80h");
                // On the unit serial number page, byte 3 is the page length and the serial starts
                // at byte 4. For example, a length of 0x14 gives 20 characters.
                td.SerialNumber = Encoding.ASCII.GetString(sas.InBuffer, 4, sas.InBuffer[3]).Trim();

                sas.Inquiry(true, 0x83);
                // The device identification page is optional. An error here leaves WWN unset
                // instead of aborting identification.
                if (!new SenseData(sas.StatusBuffer).HasError)
                {
                    td.WWN = _FindNaa(sas.InBuffer);
                }

                sas.ReadCapacity16();
                _ThrowOnSense(sas, "Read Capacity (16)");
                byte[] data = sas.InBuffer;
                // Read Capacity (16) data is big-endian: bytes 0-7 hold the last LBA, not a block
                // count, and bytes 8-11 hold the block length. For example, bytes 8-11 of 00 00 02
                // 00 give 512.
                ulong maxLba = 0;
                for (int i = 0; i < 8; i++)
                {
                    maxLba = (maxLba << 8) | data[i];
                }
                uint blockLength = (uint)((data[8] << 24) | (data[9] << 16) | (data[10] << 8) | data[11]);
                td.LogicalCapacity = new DeviceCapacity(maxLba, (ushort)blockLength);
                td.SectorSize = blockLength.ToString();
                // Byte 12 bit 0 is the protection enable bit and bits 1-3 are the protection type
                // field. The type stored is that field plus 1. For example, 0x03 gives enabled
                // with field 1, so type 2.
                td.ProtectionInformationEnabled = (data[12] & 0x01) != 0;
                td.ProtectionInformationType = td.ProtectionInformationEnabled ? ((data[12] >> 1) & 0x07) + 1 : 0;
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }
        }

        /// <summary>
        /// Reads a SATA drive's identity from IDENTIFY DEVICE: serial number (words 10-19),
        /// firmware (23-26), model (27-46) and the 48-bit sector count (100-103), then its SMART data.
        /// </summary>
        public static void InitializeSataTestDevice(List<Exception> errors, ref TestDevice td)
        {
            try
            {
                SataDevice sata = new SataDevice(td);
                td.DevInterface = INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_INTERFACE_SATA;
                td.BusInterface = DeviceInterface.SATA;
                td.XmlStructDefinition = Resources.satastructdefs;
                td.XmlTableDefinition = Resources.scsitabledefs;

                sata.Identify();
                // A failed IDENTIFY throws before the serial is set, so Discover drops the drive.
                if (new AtaError(sata.StatusBuffer).HasError)
                {
                    throw new InvalidOperationException("Identify Device failed: " + new AtaError(sata.StatusBuffer));
                }
                byte[] data = sata.InBuffer;
                // Byte offsets are word numbers times 2, so words 10-19 are bytes 20-39. ATA
                // strings store two characters per word in swapped order, and _AtaString swaps
                // them back.
                td.SerialNumber = _AtaString(data, 20, 20);
                _SetPartNumber(td, _AtaString(data, 54, 40));
                // Bytes 200-207 are words 100-103. The value is a sector count, so the last LBA is
                // count - 1, and a count of 0 stays 0 instead of wrapping.
                ulong sectors = BitConverter.ToUInt64(data, 200);
                td.LogicalCapacity = new DeviceCapacity(sectors == 0 ? 0 : sectors - 1, _BLOCK_SIZE);
                td.SectorSize = _BLOCK_SIZE.ToString();
                // Word 128 bit 2: security locked.
                td.IsSecurityLocked = (BitConverter.ToUInt16(data, 256) & 0x0004) != 0;
                // SMART Read Data gives the tile its life used and temperatures.
                new SATA.SMART.ReadData(td).Run();
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }
        }

        /// <summary>
        /// Reads an NVMe drive's identity from Identify Controller (serial, model, firmware) and
        /// Identify Namespace (size and LBA format). Also used again after a firmware update.
        /// </summary>
        public static void InitializePCIeTestDevice(List<Exception> errors, ref TestDevice td)
        {
            try
            {
                sndk_pcie_interlib_api api = new sndk_pcie_interlib_api();
                int handle = int.Parse(td.PortHandle);
                td.DevInterface = INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_PCIE_INTERFACE;
                td.BusInterface = DeviceInterface.PCIE;
                td.XmlStructDefinition = Resources.nvmeStructDefs;

                // Both Identify structures are 4096 bytes.
                byte[] controller = new byte[4096];
                int status = api.identifyNVMe(handle, ref controller, INTERLIB_SNDK_NVME_IDENTIFY_TYPE.CONTROLLER);
                if (status != 0)
                {
                    throw new InvalidOperationException("Identify Controller failed: " + osv_interlib.osv_interlib_api.getErrorString(status));
                }
                // Identify Controller places the serial at bytes 4-23, the model at 24-63 and the
                // firmware revision at 64-71. All are ASCII, space padded.
                td.SerialNumber = Encoding.ASCII.GetString(controller, 4, 20).Trim();
                td.FirmwareVersion = Encoding.ASCII.GetString(controller, 64, 8).Trim();
                _SetPartNumber(td, Encoding.ASCII.GetString(controller, 24, 40).Trim());

                byte[] ns = new byte[4096];
                status = api.identifyNVMe(handle, ref ns, INTERLIB_SNDK_NVME_IDENTIFY_TYPE.NAMESPACE);
                if (status != 0)
                {
                    throw new InvalidOperationException("Identify Namespace failed: " + osv_interlib.osv_interlib_api.getErrorString(status));
                }
                // Bytes 0-7 hold the namespace size in logical blocks. As with SATA, it is turned
                // into a last LBA.
                ulong size = BitConverter.ToUInt64(ns, 0);
                // FLBAS (byte 26) picks the LBA format; its LBADS (byte 2 of the format) is log2 of the block size.
                int format = ns[26] & 0x0F;
                // LBA format descriptors start at byte 128 and are 4 bytes each. For example,
                // format 0 with byte 130 equal to 9 gives 512, and 12 gives 4096.
                int blockSize = 1 << ns[128 + 4 * format + 2];
                td.LogicalCapacity = new DeviceCapacity(size == 0 ? 0 : size - 1, (ushort)blockSize);
                td.SectorSize = blockSize.ToString();
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }
        }

        private static void _ThrowOnSense(SasDevice sas, string command)
        {
            // SenseData decodes the fixed-format sense at offset 0 of the status buffer. Any error
            // aborts the drive's identification at that command.
            SenseData sense = new SenseData(sas.StatusBuffer);
            if (sense.HasError)
            {
                throw new InvalidOperationException(command + " failed: " + sense);
            }
        }

        private static void _SetPartNumber(TestDevice td, string model)
        {
            td.PartNumber = new PartNumber(model);
            // ProductName falls back to "Unknown" when the part number yields no product name.
            // CustomerName is copied as it is, even when null.
            td.ProductName = string.IsNullOrEmpty(td.PartNumber.Product_Name) ? "Unknown" : td.PartNumber.Product_Name;
            td.CustomerName = td.PartNumber.Customer;
        }

        private static string _AtaString(byte[] data, int offset, int length)
        {
            // The field is copied so the byte swap touches only these bytes.
            byte[] text = new byte[length];
            Array.Copy(data, offset, text, 0, length);
            return Encoding.ASCII.GetString(AtaData.ByteSwap(text)).Trim();
        }

        /// <summary>
        /// The first NAA designator of a device identification page, as hex.
        /// </summary>
        private static string _FindNaa(byte[] page)
        {
            // The page length is big-endian in bytes 2-3, and designators begin at byte 4. Each
            // designator has a 4-byte header with its length in byte 3, and the loop stops at the
            // declared length or at the end of the buffer, whichever comes first.
            int length = (page[2] << 8) | page[3];
            for (int i = 4; i + 4 <= Math.Min(4 + length, page.Length);)
            {
                int designatorLength = page[i + 3];
                // The low nibble of header byte 1 is the designator type, and 3 is NAA. For
                // example, an 8-byte NAA designator returns 16 hex digits. Without one, the result
                // is empty.
                if ((page[i + 1] & 0x0F) == 3 && i + 4 + designatorLength <= page.Length)
                {
                    return BitConverter.ToString(page, i + 4, designatorLength).Replace("-", string.Empty);
                }
                i += 4 + designatorLength;
            }
            return string.Empty;
        }

        private static void _CreateLogAndReport(TestDevice td)
        {
            // After a refresh the drive goes on writing to the end of its log of this session.
            td.DeviceLog = LogFile.LogFiles.LastOrDefault(f => !f.IsApplicationLog && f.FileId == td.SerialNumber) ?? new LogFile(td.SerialNumber, false);
            // Each Discover gives every kept drive a new report window, bound to its log and to
            // the device.
            td.ReportWindow = new FormRtfReport();
            td.ReportWindow.DeviceLog = td.DeviceLog;
            td.ReportWindow.OwnedDevice = td;
        }
    }
}
