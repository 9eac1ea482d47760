using System.Collections.Generic;

namespace ObsaTec.TCG
{
    /// <summary>
    /// Holds a drive's TCG support flags, locking state, band settings, PINs and the values needed
    /// to build packets. The four lock flags have private setters that no member of this class
    /// assigns, so they stay false.
    /// </summary>
    public class TcgState
    {
        // 1.1 Support and locking status

        /// <summary>
        /// Flag indicating if device supports TCG Opal.
        /// </summary>
        public bool IsSupported { get; set; }

        /// <summary>
        /// Flag indicating if device supports TCG Opal locking functionality.
        /// </summary>
        public bool IsLockingSupported { get; set; }

        /// <summary>
        /// Flag indicating if device has TCG Opal media encryption.
        /// </summary>
        public bool HasMediaEncryption { get; set; }

        /// <summary>
        /// Flag indicating if device is read locked.
        /// </summary>
        public bool IsReadLocked { get; private set; }

        /// <summary>
        /// Flag indicating if device is write locked.
        /// </summary>
        public bool IsWriteLocked { get; private set; }

        /// <summary>
        /// Flag indicating if device locking is enabled on read.
        /// </summary>
        public bool IsReadLockEnabled { get; private set; }

        /// <summary>
        /// Flag indicating if device locking is enabled on write.
        /// </summary>
        public bool IsWriteLockEnabled { get; private set; }

        /// <summary>
        /// Flag indicating if device has an open TCG Opal session.
        /// </summary>
        public bool HasOpenSession { get; set; }


        // 1.2 Locking settings

        /// <summary>
        /// List of TCG properties.
        /// </summary>
        public TPerProperties Properties { get; set; }

        /// <summary>
        /// List of TCG band settings.
        /// </summary>
        public List<TcgBandSettings> Bands { get; set; }


        // 1.3 Security Providers

        /// <summary>
        /// TCG Admin PIN used for altering default TCG settings.
        /// </summary>
        private byte[] _SID { get; set; }

        /// <summary>
        /// TCG Band 0 PIN.
        /// </summary>
        private byte[] _BandMaster0PIN { get; set; }

        /// <summary>
        /// TCG Band 1 PIN.
        /// </summary>
        private byte[] _BandMaster1PIN { get; set; }

        /// <summary>
        /// PINs are kept in private properties and reached only through the Get/Set methods below.
        /// Arrays are stored and returned by reference, so changing a returned array changes the
        /// stored PIN.
        /// </summary>
        private byte[] _EraseMasterPIN { get; set; }


        // 1.4 Communications properties

        public byte[] HSN { get; set; }

        /// <summary>
        /// HSN and TSN are passed to packet constructors such as GetMethod, which combines them
        /// into the packet's Session field.
        /// </summary>
        public byte[] TSN { get; set; }

        public ushort ComID { get; set; }

        public TcgState()
        {
        }


        // 1.5 Getters and Setters

        public byte[] GetSID()
        {
            return _SID;
        }

        public byte[] GetBandMaster0PIN()
        {
            return _BandMaster0PIN;
        }

        public byte[] GetBandMaster1PIN()
        {
            return _BandMaster1PIN;
        }

        public byte[] GetEraseMasterPIN()
        {
            return _EraseMasterPIN;
        }

        /// <summary>
        /// Sets the same field GetSID returns; there is no separate MSID field.
        /// </summary>
        public void SetMSID(byte[] pin)
        {
            _SID = pin;
        }

        public void SetBandMaster0PIN(byte[] pin)
        {
            _BandMaster0PIN = pin;
        }

        public void SetBandMaster1PIN(byte[] pin)
        {
            _BandMaster1PIN = pin;
        }

        public void SetEraseMasterPIN(byte[] pin)
        {
            _EraseMasterPIN = pin;
        }
    }

    public class TcgBandSettings
    {
        public int BandNumber { get; private set; }
        public bool IsReadLocked { get; private set; }
        public bool IsWriteLocked { get; private set; }
        public ulong RangeStart { get; private set; }
        public ulong RangeLength { get; private set; }

        /// <summary>
        /// Values are stored as given, with no check on band number or range.
        /// </summary>
        public TcgBandSettings(int bandId, bool readLocked, bool writeLocked, ulong rangeStart, ulong rangeLength)
        {
            BandNumber = bandId;
            IsReadLocked = readLocked;
            IsWriteLocked = writeLocked;
            RangeStart = rangeStart;
            RangeLength = rangeLength;
        }
    }
}
