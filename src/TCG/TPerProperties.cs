/*
 * Builds the session-manager Properties request and decodes its reply. TPerProperties encodes a
 * call to the PROPERTIES method with an empty parameter list. It wraps that call in a
 * DataSubpacket, then in a Packet whose session numbers are all zero, and finally in this
 * ComPacket addressed to the given ComID. TPerPropertiesResponse takes the device's ComPacket
 * bytes and unpacks the Packet and then its subpacket. It then walks the payload's Name/value
 * pairs into a string dictionary, which ToString prints one pair per line.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using ObsaTec.Helpers;
using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;
using System.Text;

namespace ObsaTec.TCG
{
    public sealed class TPerProperties : ComPacket
    {
        private Packet                  _packet         = new Packet();
        private DataSubpacket           _datasubpacket;
        /// <summary>
        /// TCG ComPacket
        /// </summary>
        public Packet Packet {
            get { return _packet; }
        }
        /// <summary>
        /// TCG DataSubpacket.
        /// </summary>
        public DataSubpacket DataSubpacket {
            get { return _datasubpacket; }
        }
        /// <summary>
        /// Create a new TCG Protocol1 GetTPerProperties ComPacket Object
        /// </summary>
        public TPerProperties(ushort comId)
        {
            // Tokens are appended in stream order: Call, the invoking UID, then the method UID, an
            // empty list meaning no parameters, EndOfData, and last the method status list.
            DataBuffer sendProperties       = new DataBuffer(new CallToken());
            sendProperties                 += new DataBuffer(new ShortAtom(true, false, 8, SpecialPurposeUID.SMUID));
            sendProperties                 += new DataBuffer(new ShortAtom(true, false, 8, SessionManagerMethodUID.PROPERTIES));
            sendProperties                 += new DataBuffer(new StartListToken());
            sendProperties                 += new DataBuffer(new EndListToken());
            sendProperties                 += new DataBuffer(new EndOfDataToken());
            sendProperties                 += new DataBuffer(new MethodStatusList());
            // The DataBuffer converts to its concatenated bytes here; Make stores them as the
            // payload and sets the subpacket's PayloadLength to their count.
            _datasubpacket          = SubpacketCreator.Make<DataSubpacket>(sendProperties);
            _packet.TSN             = 0;
            _packet.HSN             = 0;
            _packet.SeqNumber       = 0;
            _packet.AckType         = AckType.NONE;
            _packet.Acknowledgement = 0;
            // This length and the ComPacket length below are fixed constants, not measured from
            // the packed bytes, so they have to change together with the token list above.
            _packet.PayloadLength   = 40;
            // Pack writes the reserved bytes, kind, length and payload, then zero-pads. The
            // wrapping uint product PayloadLength × uint.MaxValue, taken mod 4, equals (4 −
            // PayloadLength mod 4) mod 4; for example, 13 bytes get 3 pad bytes.
            _packet.Payload         = _datasubpacket.Pack();
            this.ComID              = comId;
            this.ComIDExtension     = 0;
            this.OutstandingData    = 0;
            this.MinTransfer        = 0;
            this.PayloadLength      = 64;
            this.Payload            = _packet.Pack();
        }
    }
    public sealed class TPerPropertiesResponse : ComPacket
    {
        private Packet _packet = new Packet();
        private DataSubpacket _datasubpacket;
        /// <summary>
        /// Gets a Dictionary of TPer properties
        /// </summary>
        public Dictionary<string, string> Properties { get; private set; }
        /// <summary>
        /// Compose a new instance of a TCG TPerProperties object from data (ComPacket) provided
        /// by the TPer (Device)
        /// </summary>
        /// <param name="data"></param>
        public TPerPropertiesResponse(byte[] data) : base(data)
        {
            // this.Payload, set by the base constructor from data, is parsed as a Packet, whose
            // own Payload holds the subpacket bytes.
            _packet             = new Packet(this.Payload);
            // ParseSubpacket picks the kind from the bytes; a credit-control reply makes this cast
            // throw InvalidCastException.
            _datasubpacket      = (DataSubpacket)SubpacketCreator.ParseSubpacket(_packet.Payload);
            _GetProperties(_datasubpacket.Payload);
        }

        private void _GetProperties(byte[] data)
        {
            Dictionary<string, string> TPerProperties = new Dictionary<string, string>();
            // The Call and EndOfData tokens convert implicitly to their bytes, 0xF8 and 0xF9.
            int startList   = data.ToList().IndexOf(new CallToken());               // call
            int endList     = data.ToList().LastIndexOf(new EndOfDataToken());      // endOfData

            // propIdx is where the next StartName search begins. The loop runs while it is before
            // the last EndOfData and also stops as soon as no further StartName is found.
            int propIdx     = startList;

            while (propIdx < endList)
            {
                string propName  = string.Empty;
                string propValue = string.Empty;
                int startName    = GetLockingSettingsResults._IndexOfToken(data, new StartNameToken(), propIdx);        // startName
                if (startName == -1)
                    break;
                // endName limits every atom parse below, so both the name and the value must sit
                // between StartName and EndName.
                int endName      = GetLockingSettingsResults._IndexOfToken(data, new EndNameToken(), startName);        // endName
                int idx          = startName + 1;
                // A tiny-atom name marks a named list, whose pairs are read on the next passes.
                if (TinyAtom.IsTinyAtom(data[idx]))
                {
                    // propIdx moves only one byte past this StartName, so the next search finds
                    // the StartName of the list's first pair.
                    propIdx = idx;
                    continue;
                }
                // A property name may be a short, medium or long atom.
                if (ShortAtom.IsShortAtom(data[idx]))
                {
                    // Property Name
                    ShortAtom sa;
                    if (ShortAtom.TryParse(data.Skip(idx).Take(endName - idx).ToArray(), out sa))
                    {
                        propName = sa.FormattedValue;
                        idx += sa.Bytes.Length;
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
                    }
                }
                else if (MediumAtom.IsMediumAtom(data[idx]))
                {
                    MediumAtom ma;
                    if (MediumAtom.TryParse(data.Skip(idx).Take(endName - idx).ToArray(), out ma))
                    {
                        propName = ma.FormattedValue;
                        idx += ma.Bytes.Length;
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Error parsing token: {0:X2}{1:X2}", data[idx], data[idx+1]));
                    }
                }
                else if (LongAtom.IsLongAtom(data[idx]))
                {
                    LongAtom la;
                    if (LongAtom.TryParse(data.Skip(idx).Take(endName - idx).ToArray(), out la))
                    {
                        propName = la.FormattedValue;
                        idx += la.Bytes.Length;
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
                    }
                }
                else
                {
                    throw new ApplicationException(string.Format("Invalid TCG Atom Token: {0:X2}", data[startName + 1]));
                }
                // idx now sits on the value token. Example: StartName at 10 and a 17-byte name
                // atom put the value at 28; a tiny value is parsed from that one byte.
                if (TinyAtom.IsTinyAtom(data[idx]))
                {
                    TinyAtom ta;
                    if (TinyAtom.TryParse(data[idx], out ta))
                    {
                        propValue = ta.FormattedValue;
                        idx += ta.Bytes.Length;
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
                    }
                }
                else if (ShortAtom.IsShortAtom(data[idx]))
                {
                    ShortAtom sa;
                    if (ShortAtom.TryParse(data.Skip(idx).Take(endName - idx).ToArray(), out sa))
                    {
                        propValue = sa.FormattedValue;
                        idx += sa.Bytes.Length;
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
                    }
                }
                else if (MediumAtom.IsMediumAtom(data[idx]))
                {
                    MediumAtom ma;
                    if (MediumAtom.TryParse(data.Skip(idx).Take(endName - idx).ToArray(), out ma))
                    {
                        propValue = ma.FormattedValue;
                        idx += ma.Bytes.Length;
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Error parsing token: {0:X2}{1:X2}", data[idx], data[idx+1]));
                    }
                }
                else if (LongAtom.IsLongAtom(data[idx]))
                {
                    LongAtom la;
                    if (LongAtom.TryParse(data.Skip(idx).Take(endName - idx).ToArray(), out la))
                    {
                        propValue = la.FormattedValue;
                        idx += la.Bytes.Length;
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
                    }
                }
                else
                {
                    throw new ApplicationException(string.Format("Invalid TCG Atom Token: {0:X2}", data[startName + 1]));
                }
                // The next search resumes at EndName, so any bytes between the value and EndName
                // are skipped.
                propIdx = endName;
                // The first value found for a name is kept, so the device list takes precedence
                // over the echoed host list.
                if (!TPerProperties.ContainsKey(propName))
                    TPerProperties.Add(propName, propValue);
            }
            // The dictionary is replaced as a whole; an empty payload, or one with no Name pairs,
            // gives an empty Properties rather than null.
            this.Properties = TPerProperties;
        }
        /// <summary>
        /// Gets a string of TPer Managment service and Personal and SED protocol features
        /// and finally TPer Variables.
        /// </summary>
        /// <returns>string (Formated)</returns>
        public override string ToString()
        {
            StringBuilder sb    = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in this.Properties)
            {
                // {0,-30} left-aligns each name in a 30-character column; longer names push the
                // value along rather than being cut.
                sb.AppendFormat("{0,-30} = {1}", kvp.Key, kvp.Value);
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
