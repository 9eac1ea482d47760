using System;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.Types;
using ObsaTec.Helpers;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    /// <summary>
    /// Abstract TCG Subpacket Base Class.
    /// </summary>
    public abstract class Subpacket
    {
        /// <summary>
        /// Six reserved bytes come first, so the kind sits at offset 6, the length at 8, and the
        /// payload or credit at 12, which are the offsets ParseSubpacket reads.
        /// </summary>
        protected const int RESERVED_LENGTH = 6;
        /// <summary>
        /// A byte array on K = 6 zeroed bytes
        /// </summary>
        public abstract byte[] Reserved { get;}
        /// <summary>
        /// The SubpacketKind for this instance.
        /// Only Data and CreditControl SubpacketKinds are supported.
        /// </summary>
        public SubpacketKind Kind { get; set; }
        /// <summary>
        /// Gets/Sets the Lengths of this subpackets data payload in bytes (4 bytes; big endian).
        /// </summary>
        public uint PayloadLength { get; set; }
        /// <summary>
        /// Gets/Sets the MethodStatusList for this subpacket, if it is a Data Subpacket.
        /// </summary>
        public MethodStatusList MethodStatusList { get; set; }
    }
    /// <summary>
    /// TCG Subpacket Factory - Makes new instances of TCG Subpackets from parameterized
    /// data or directly from a byte buffer.
    /// </summary>
    public static class SubpacketCreator
    {
        /// <summary>
        /// TCG Subpacket Factory - Makes new instances of TCG Subpackets from parameterized
        /// data or directly from a byte buffer.
        /// </summary>
        /// <param name="payload">Subpacket data payload.</param>
        /// <param name="kind">Subpacket kind [DataSubpacket|CreditControlSubpacket]</param>
        private static Subpacket _make(byte[] payload, SubpacketKind kind)
        {
            // Any kind other than Data produces a CreditControl subpacket.
            if (kind == SubpacketKind.Data)
            {
                DataSubpacket ss = new DataSubpacket();
                ss.Kind = SubpacketKind.Data;
                // The length is the whole payload, so the Take below keeps every byte.
                ss.PayloadLength = (uint)payload.Length;
                ss.Payload = payload.Take((int)ss.PayloadLength).ToArray();
                // The MethodStatusList is built from the finished subpacket, so Payload must be
                // set before this line.
                ss.MethodStatusList = new MethodStatusList(ss);
                return ss;
            }
            // Here the payload is read as a raw credit control subpacket, with the length at
            // offset 8 and the credit at 12, so it must hold at least 16 bytes.
            return new CreditControlSubpacket
            {
                Kind            = SubpacketKind.CreditControl,
                PayloadLength   = Unpack.ToUInt32(payload, 8),
                Credit          = Unpack.ToUInt32(payload, 12)
            };
        }
        /// <summary>
        /// TCG Subpacket Factory makes a new instance of the specified subpacket type, parameterized with the
        /// specified data payload.
        /// </summary>
        /// <typeparam name="T">Subpacket Type.</typeparam>
        /// <param name="payload">Subpacket Data Payload.</param>
        /// <returns></returns>
        public static T Make<T>(byte[] payload) where T : Subpacket
        {
            // Only DataSubpacket is singled out. Any other T gets a CreditControlSubpacket, and
            // the cast throws InvalidCastException if T is neither type.
            if (typeof(T) == typeof(DataSubpacket))
                return (T)_make(payload, SubpacketKind.Data);
            return (T)_make(payload, SubpacketKind.CreditControl);
        }
        /// <summary>
        /// TCG Subpacket Factory: Parses a byte buffer to return a new instance of a subpacket and the respective
        /// data payload.
        /// </summary>
        /// <param name="data">Subpacket data payload from a comPacket</param>
        /// <returns></returns>
        public static Subpacket ParseSubpacket(byte[] data)
        {
            DataSubpacket dSubpacket;
            CreditControlSubpacket ccSubpacket;

            // The kind is read at offset 6. A buffer whose kind is neither Data nor CreditControl
            // reaches the second branch and throws ApplicationException there.
            if (Unpack.ToUInt16(data, 6) == (ushort)SubpacketKind.Data)
            {
                dSubpacket = new DataSubpacket();
                if (Unpack.ToUInt16(data, 6) == (ushort)SubpacketKind.Data)
                    dSubpacket.Kind = SubpacketKind.Data;
                else
                    throw new ApplicationException("Not a Data Subpacket!");
                dSubpacket.PayloadLength    = Unpack.ToUInt32(data, 8);
                // The payload starts at offset 12. If the buffer holds fewer than PayloadLength
                // bytes, Take returns a shorter array instead of failing.
                dSubpacket.Payload          = data.Skip(12).Take((int)dSubpacket.PayloadLength).ToArray();
                dSubpacket.MethodStatusList = new MethodStatusList(dSubpacket);
                return dSubpacket;
            }
            ccSubpacket = new CreditControlSubpacket();
            if (Unpack.ToUInt16(data, 6) == (ushort)SubpacketKind.CreditControl)
                ccSubpacket.Kind = SubpacketKind.CreditControl;
            else
                throw new ApplicationException("Not a Credit Control Subpacket!");
            ccSubpacket.PayloadLength = Unpack.ToUInt32(data, 8);
            ccSubpacket.Credit = Unpack.ToUInt32(data, 12);
            return ccSubpacket;
        }
    }
    /// <summary>
    /// TCG DataSubpacket is used to transport data from the host to the TPer.
    /// </summary>
    public class DataSubpacket : Subpacket
    {
        /// <summary>
        /// Reserved returns this same array on every call, so the bytes stay zero only while no
        /// caller writes into it.
        /// </summary>
        private byte[] _reserved  = new byte[RESERVED_LENGTH];
        /// <summary>
        /// Gets/Sets the data payload of the DataSubpacket.
        /// </summary>
        public byte[] Payload { get;  set; }
        /// <summary>
        /// Gets a byte array of K=6 zeroed bytes
        /// </summary>
        public override byte[] Reserved {
            get { return _reserved; }
        }
        /// <summary>
        /// Pack() - Forms a comPacket from the DataObject
        /// </summary>
        /// <returns>Byte array of Packed Data</returns>
        public byte[] Pack()
        {
            // The output is the 6 reserved bytes, the 2-byte kind, the 4-byte length, the payload,
            // and then zero padding.
            List<byte> packBuff             = new List<byte>();
            packBuff.AddRange(this.Reserved);
            packBuff.AddRange(((ushort)Kind).ToByteArray());
            packBuff.AddRange(this.PayloadLength.ToByteArray());
            packBuff.AddRange(this.Payload);
            // Multiplying by uint.MaxValue is the same as negating modulo 2^32, so the result mod
            // 4 is the count needed to reach a multiple of 4. A length of 13 gives 3, making 16,
            // and a length of 16 gives 0. This relies on unchecked arithmetic.
            int pad                 = (int)((PayloadLength * uint.MaxValue) % 4);
            if (pad > 0)
                for(int count=0; count < pad; count++)
                    packBuff.Add(0x00);
            return packBuff.ToArray();
        }
    }
    /// <summary>
    /// TCG CreditControlSubpacket is the response to a system manager request to control
    /// the amount of data that can be sent at one time.
    /// </summary>
    public class CreditControlSubpacket : Subpacket
    {
        private byte[] _reserved = new byte[RESERVED_LENGTH];
        /// <summary>
        /// Gets/Sets the credit value of this instance of a CreditControlSubpacket
        /// </summary>
        public uint Credit { get; set; }
        /// <summary>
        /// Gets the byte array of K=6 zeroed bytes
        /// </summary>
        public override byte[] Reserved {
            get { return _reserved; }
        }
        /// <summary>
        /// Pack() - Forms a comPacket from the DataObject
        /// </summary>
        /// <returns>Byte array of Packed Data</returns>
        public byte[] Pack()
        {
            // A credit control subpacket is always 16 bytes with no padding: reserved bytes, kind,
            // length and credit.
            List<byte> packBuff = new List<byte>();
            packBuff.AddRange(this.Reserved);
            packBuff.AddRange(((ushort)Kind).ToByteArray());
            packBuff.AddRange(this.PayloadLength.ToByteArray());
            packBuff.AddRange(this.Credit.ToByteArray());
            return packBuff.ToArray();
        }
    }
}
