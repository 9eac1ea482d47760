using System;
using System.Text;
using ObsaTec.Helpers;

namespace ObsaTec.SAS.TCG
{

    /// <summary>
    /// Decodes the TPer feature flags, which all sit in the first byte of the feature-dependent
    /// data.
    /// </summary>
    public class TPerFeature : FeatureDescriptor
    {
        /// <summary>
        /// Gets or sets a value indicating whether comID enables comID management
        /// Indicates whether the TPeris capable of comID management. 
        /// When the value is 1, StartComID() can be used to obtain a ComID 
        /// from the TPer and a comID can be relinquished by using the EndDataStruct() method. 
        /// EndDataStruct() allows the ComID to be returned to the TPer.
        /// </summary>
        public bool ComIDManagementSupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether streaming is supported
        /// </summary>
        public bool StreamingSupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether buffer management is supported
        /// Indicates whether the TPer is buffer-management capable.
        /// BufferMgmt allows the Host to read partial buffers and to read the same buffer multiple times.
        /// </summary>
        public bool BufferManagementSupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ACK/NAK flow control is supported
        /// Indicates whether the TPer supports acknowledge/ negative acknowledge.
        /// </summary>
        public bool AckNakSupported { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether asynchronous protocol is supported
        /// Indicates whether the TPer supports the asynchronous protocol.
        /// </summary>
        public bool AsyncSupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Synchronous Protocol is supported
        /// Indicates whether the TPer supports the synchronous protocol.
        /// </summary>
        public bool SyncSupported { get; set; }


        /// <summary>
        /// Parse the data and build an instance of this class object.
        /// </summary>
        /// <param name="data">Protocol 1 response from TPer</param>
        public TPerFeature(byte[] data)
            : base(data)
        {
            // Parse protocol header
            _Parse();
        }

        /// <summary>
        /// Map an instance of feature to this class objet.
        /// </summary>
        /// <param name="feature"></param>
        public TPerFeature(FeatureDescriptor feature)
        {
            // Copies the header and shares the same FeatureDependentData array reference, so later
            // changes to its bytes show in both objects. _Parse needs at least one byte there.
            this.FeatureCode = feature.FeatureCode;
            this.Version = feature.Version;
            this.Length = feature.Length;
            this.FeatureDependentData = feature.FeatureDependentData;
            _Parse();
        }

        private void _Parse()
        {
            // Bit map of byte 0: bit 6 ComID management, bit 4 streaming, bit 3 buffer management,
            // bit 2 ACK/NAK, bit 1 async, bit 0 sync. Bits 7 and 5 are ignored. Byte 0x11 sets
            // Streaming and Sync, leaving the rest false.
            this.ComIDManagementSupported = Convert.ToBoolean((FeatureDependentData[0] & 0x40) >> 6);
            this.StreamingSupported = Convert.ToBoolean((FeatureDependentData[0] & 0x10) >> 4);
            this.BufferManagementSupported = Convert.ToBoolean((FeatureDependentData[0] & 0x08) >> 3);
            this.AckNakSupported = Convert.ToBoolean((FeatureDependentData[0] & 0x04) >> 2);
            this.AsyncSupported = Convert.ToBoolean((FeatureDependentData[0] & 0x02) >> 1);
            this.SyncSupported = Convert.ToBoolean(FeatureDependentData[0] & 0x01);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            string label = "TPer Feature";

            label = label.PadCenter(40, '=');
            sb.AppendLine(label);
            // The base header lines (code, version, length) come first, then the flags, each label
            // padded to 30 characters.
            sb.Append(base.ToString());
            sb.AppendFormat("{0,-30} = {1}", "ComID Management", ComIDManagementSupported);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Streaming", StreamingSupported);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Buffer Management", BufferManagementSupported);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "ACK/NAK Flow Control", AckNakSupported);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Asynchronous Protocol", AsyncSupported);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Synchronous Protocol", SyncSupported);
            sb.AppendLine();

            return sb.ToString();
        }
    }

    /// <summary>
    /// Decodes the Locking feature flags from the first byte of the feature-dependent data.
    /// </summary>
    public class LockingFeature : FeatureDescriptor
    {
        /// <summary>
        /// Gets or sets a value indicating whether MBR shadowing is done.
        /// Indicates whether the shadow MBR has been written successfully.
        /// </summary>
        public bool MBRDone { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether MBR shadowing is enabled
        /// </summary>
        public bool MBREnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the drive is using Media Encryption
        /// Indicates whether encryption of the Media layer is performed. If FALSE,
        /// Media is not being encrypted, the drive is already unlocked and
        /// the LockOnReset behavior is ignored.
        /// </summary>
        public bool MediaEncryption { get; set; }

        /// <summary>
        /// Gets or sets a value indicating wheterh the data store is locked
        /// If FALSE, the data store is unlocked which means that a user
        /// is able to access stored data. Note that when Media Behavior is FALSE,
        /// this bit also remains false and no data is accessible.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the LockOnReset behavior is enabled
        /// If TRUE, the media are locked at every time power-on-reset
        /// occurs or the TPerReset() method is issued on a ComID 
        /// that leaves or adds channels with a channel type of Control. 
        /// If FALSE, the media is not locked at power-on or reset.
        /// </summary>
        public bool LockingEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Locking is supported.
        /// Indicates whether the TPer’s Control Channel is supported and allows ReadLockEn and Lock stored values to be accessible.
        /// </summary>
        public bool LockingSupported { get; set; }


        /// <summary>
        /// Parse the data and build an instance of this class object.
        /// </summary>
        /// <param name="data">Protocol 1 response from TPer</param>
        public LockingFeature(byte[] data)
            : base(data)
        {
            _Parse();
        }


        /// <summary>
        /// Map an instance of feature to this class objet.
        /// </summary>
        /// <param name="feature"></param>
        public LockingFeature(FeatureDescriptor feature)
        {
            // As in TPerFeature, the data array is referenced, not copied, and must hold at least
            // one byte.
            this.FeatureCode = feature.FeatureCode;
            this.Version = feature.Version;
            this.Length = feature.Length;
            this.FeatureDependentData = feature.FeatureDependentData;
            _Parse();
        }

        /// <summary>
        /// Parse from payload to propertites
        /// </summary>
        private void _Parse()
        {
            // Bit 5 MBR done, bit 4 MBR enabled, bit 3 media encryption, bit 2 locked, bit 1
            // locking enabled, bit 0 locking supported. Bits 7 and 6 are ignored. Byte 0x07 sets
            // Locked, LockingEnabled and LockingSupported.
            this.MBRDone = Convert.ToBoolean((FeatureDependentData[0] & 0x20) >> 5);
            this.MBREnabled = Convert.ToBoolean((FeatureDependentData[0] & 0x10) >> 4);
            this.MediaEncryption = Convert.ToBoolean((FeatureDependentData[0] & 0x08) >> 3);
            this.Locked = Convert.ToBoolean((FeatureDependentData[0] & 0x04) >> 2);
            this.LockingEnabled = Convert.ToBoolean((FeatureDependentData[0] & 0x02) >> 1);
            this.LockingSupported = Convert.ToBoolean(FeatureDependentData[0] & 0x01);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            string label = "Locking Feature";

            label = label.PadCenter(40, '=');
            sb.AppendLine(label);
            sb.Append(base.ToString());
            sb.AppendFormat("{0,-30} = {1}", "MBR Done", MBRDone);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "MBR Enabled", MBREnabled);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Media Encryption", MediaEncryption);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Locked", Locked);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Locking Enabled", LockingEnabled);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Locking Supported", LockingSupported);
            sb.AppendLine();

            return sb.ToString();
        }
    }


    /// <summary>
    /// Decodes the Enterprise SSC feature data: the ComID range and the range-crossing flag.
    /// </summary>
    public class EnterpriseFeature : FeatureDescriptor
    {

        /// <summary>
        /// Gets or sets the base ComID to be used for this SP
        /// ComID will be the BaseComID through ComID +  NumComIDs - 1.
        /// </summary>
        public ushort BaseComID { get; set; }

        /// <summary>
        /// Gets or sets the minimum number of ComIDs to be used concurrently for this SP
        /// When the value is 0, or blank, the ComID management is not supported
        /// </summary>
        public ushort NumberOfComIDs { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether communication can span the boundary.
        /// 1 = This ComID will communicate with Reserved ComIDs
        /// </summary>
        public bool RangeCrossing { get; set; }


        /// <summary>
        /// Parse the data and build an instance of this class object.
        /// </summary>
        /// <param name="data">Protocol 1 response from TPer</param>
        public EnterpriseFeature(byte[] data)
            : base(data)
        {
            _Parse();
        }


        /// <summary>
        /// Map an instance of feature to this class objet.
        /// </summary>
        /// <param name="feature"></param>
        public EnterpriseFeature(FeatureDescriptor feature)
        {
            // The data array is shared with the source feature and must hold at least 5 bytes, or
            // _Parse throws.
            this.FeatureCode = feature.FeatureCode;
            this.Version = feature.Version;
            this.Length = feature.Length;
            this.FeatureDependentData = feature.FeatureDependentData;
            _Parse();
        }


        

        private void _Parse()
        {
            // Optional features: BaseComID 2 bytes, NumberOfComIDs 2 bytes, RangeCrossing 1 byte
            BaseComID = Unpack.ToUInt16(FeatureDependentData,0);
            // Bytes 2-3. With the range rule on BaseComID, base 0x1000 and 4 ComIDs cover 0x1000
            // to 0x1003.
            NumberOfComIDs = Unpack.ToUInt16(FeatureDependentData,2);
            // Only bit 0 of byte 4 is read; the other seven bits are ignored.
            RangeCrossing = Convert.ToBoolean(FeatureDependentData[4] & 0x1);
       
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            string label = "Enterprise SSC Feature";

            label = label.PadCenter(40, '=');
            sb.AppendLine(label);
            sb.Append(base.ToString());
            // Base ComID prints as four hex digits without the "h" suffix used for the feature
            // code. The ComID count prints in decimal.
            sb.AppendFormat("{0,-30} = {1}", "Base ComID", BaseComID.ToString("X4"));
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Number of ComIDs", NumberOfComIDs);
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Range Crossing", RangeCrossing);
            sb.AppendLine();

            return sb.ToString();
        }
    }
}
