/*
 * Derives a device's size from its highest LBA and its sector size (512 unless given), in bytes
 * and in decimal gigabytes and terabytes, and formats it for display.
 */
namespace ObsaTec.Types
{
    public sealed class DeviceCapacity
    {
        private ulong _maxLba;
        private ushort _sectorSize                          = 512;
        /// <summary>
        /// Max Lba - Not Max User Addressable LBA.
        /// </summary>
        public ulong MaxLBA {
            get { return _maxLba; }
            set { _maxLba = value; }
        }
        /// <summary>
        /// Sector Size in Bytes: 512 (Default), 524, 4096
        /// </summary>
        public ushort SectorSize {
            get { return _sectorSize; }
            set { _sectorSize = value; }
        }
        /// <summary>
        /// Reports the total storage space based on LBA and Sector Size
        /// </summary>
        public ulong CapacityBytes {
            // Adds one because LBAs count from zero: MaxLBA 1,953,525,167 with 512-byte sectors
            // gives 1,000,204,886,016 bytes.
            get { return (_maxLba + 1) * (ulong)_sectorSize; }
        }
        public double CapacityGB {
            get { return CapacityBytes / 1000000000.0; }
        }
        public double CapacityTB {
            get { return (CapacityGB / 1000.0); }
        }
        public DeviceCapacity(ulong maxLBA)
        {
            _maxLba = maxLBA;
        }
        public DeviceCapacity(ulong maxLBA, ushort sectorSize)
        {
            _maxLba = maxLBA;
            _sectorSize = sectorSize;
        }
        /// <summary>
        /// Truncates toward zero, so 1000.2 GB becomes 1000; a null capacity throws.
        /// </summary>
        public static implicit operator int(DeviceCapacity capacity)
        {
            return (int)capacity.CapacityGB;
        }
        public static implicit operator string(DeviceCapacity capacity)
        {
            if (capacity != null)
            {
                // Above 1 TB, the value is shown with at most one decimal, so the example above
                // reads "1 TB"; otherwise it is shown in whole gigabytes.
                if (capacity.CapacityTB > 1.0)
                    return string.Format("{0:0.#} TB", capacity.CapacityTB);
                return string.Format("{0:0} GB", capacity.CapacityGB);
            }
            return string.Empty;
        }
    }
}
