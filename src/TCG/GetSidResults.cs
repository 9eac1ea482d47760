/*
 * Pulls a PIN out of a Get reply by finding the UTF-8 bytes of "PIN" in the raw ComPacket data. It
 * then decodes the atom that directly follows, which must be a short or medium atom.
 */
using System;
using System.Linq;
using ObsaTec.Types;
using ObsaTec.Helpers;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    public sealed class GetSidResults : ComPacket
    {
        private DataSubpacket _datasubpacket = null;
        public byte[] PIN { get; private set; }

        private static readonly byte[] _PINSTRING = "PIN".ToByteArray(System.Text.Encoding.UTF8);

        private Packet _packet = new Packet();

        public GetSidResults(byte[] data) :
            base(data)
        {
            // The search covers the whole raw buffer, not the parsed subpacket, so the first
            // occurrence of those three bytes anywhere in the reply is the one used.
            int ppos = data.IndexOfSubList(_PINSTRING, 0);

            if (ppos > -1)
            {
                // ppos now points just past the name, at the value's atom header. For the bytes
                // 0xA3,'P','I','N',0xA4 it lands on 0xA4, a short atom holding a four-byte PIN.
                ppos = ppos + _PINSTRING.Length;

                // Parse the PIN out.
                if (ShortAtom.IsShortAtom(data[ppos]))
                {
                    ShortAtom atomPin;

                    // The atom is parsed from a copy of every byte from ppos to the end.
                    if (!ShortAtom.TryParse(data.Skip(ppos).Take(data.Length - ppos).ToArray(), out atomPin))
                    {
                        throw new ApplicationException("Error parsing PIN.");
                    }

                    this.PIN = atomPin.Value;
                }
                else if (MediumAtom.IsMediumAtom(data[ppos]))
                {
                    MediumAtom atomPin;

                    if (!MediumAtom.TryParse(data.Skip(ppos).Take(data.Length - ppos).ToArray(), out atomPin))
                    {
                        throw new ApplicationException("Error parsing PIN.");
                    }

                    this.PIN = atomPin.Value;
                }
                else
                {
                    throw new ApplicationException("Invalid PIN length.");
                }
            }
            else
            {
                throw new ApplicationException("Cannot find PIN in return data!");
            }
        }

    }
}
