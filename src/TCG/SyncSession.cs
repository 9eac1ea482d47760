/*
 * Parses a device's reply to a session start and extracts two IDs from it. The base constructor
 * unpacks the ComPacket first. This constructor then searches the data subpacket's token stream
 * for the method call, the first StartList after it and the next EndList. The first atom inside
 * that list becomes HostSessionID, and the atom straight after it becomes SPSessionID; each is
 * kept as the atom's Value bytes. Each ID must parse as a short, medium or long atom, or
 * construction stops with an ApplicationException.
 */
using System;
using System.Linq;
using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    /// <summary>
    /// TCG SyncSession object is used by the TPer
    /// to respond to a StartSession from the host whether the session can be opened or if 
    /// the session request has failed and provides the host session id and session provider id.
    /// </summary>
    public sealed class SyncSession : ComPacket
    {
        /// <summary>
        /// The host session id (HSN) provided by a SyncSession response.
        /// </summary>
        public byte[] HostSessionID { get; private set; }
        /// <summary>
        /// The Security provider session id provided by a SyncSession response.
        /// </summary>
        public byte[] SPSessionID { get; private set; }
        public SyncSession(byte[] comPacketData) : base(comPacketData)
        {
            // The cast assumes the reply carries a data subpacket; a subpacket of any other type
            // makes it throw InvalidCastException before parsing starts.
            DataSubpacket ss         = (DataSubpacket)this.Packet.Subpacket;
            byte[] data              = ss.Payload;
            // Each token object converts implicitly to a byte, which List<byte>.IndexOf compares
            // against; every search copies the payload into a new list.
            int callIdx              = data.ToList().IndexOf(new CallToken());
            int dataTerminatorIdx    = data.ToList().LastIndexOf(new EndOfDataToken());
            int idx = callIdx;

            // Searching from the Call position skips any list-start byte that comes before the
            // call; -1 means no parameter list was found and construction fails.
            int startListIdx         = data.ToList().IndexOf(new StartListToken(), idx);
            if (startListIdx == -1)
            {
                throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
            }
            // EndList bounds every atom parse below: each TryParse sees only the bytes from idx up
            // to EndList, so an atom cannot extend past the list.
            int endListIdx           = data.ToList().IndexOf(new EndListToken(), startListIdx);

            // Host Session ID
            idx = startListIdx + 1;

            // The host session ID must be the first item in the list. Example: with StartList at
            // 20, the atom starts at 21; if its encoding takes 5 bytes, idx moves to 26, where the
            // SP session ID atom must begin.
            if (ShortAtom.IsShortAtom(data[idx]))
            {
                ShortAtom sa;
                if (ShortAtom.TryParse(data.Skip(idx).Take(endListIdx - idx).ToArray(), out sa))
                {
                    this.HostSessionID = sa.Value;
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
                if (MediumAtom.TryParse(data.Skip(idx).Take(endListIdx - idx).ToArray(), out ma))
                {
                    this.HostSessionID = ma.Value;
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
                if (LongAtom.TryParse(data.Skip(idx).Take(endListIdx - idx).ToArray(), out la))
                {
                    this.HostSessionID = la.Value;
                    idx += la.Bytes.Length;
                }
                else
                {
                    throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
                }
            }
            else
            {
                // Any byte that is not recognised as a short, medium or long atom ends
                // construction here; no other encoding is accepted for a session ID.
                throw new ApplicationException(string.Format("Invalid TCG Atom Token: {0:X2}", data[startListIdx + 1]));
            }

            #region SP Session ID
            // SP Session ID
            if (ShortAtom.IsShortAtom(data[idx]))
            {
                ShortAtom sa;
                if (ShortAtom.TryParse(data.Skip(idx).Take(endListIdx - idx).ToArray(), out sa))
                {
                    this.SPSessionID = sa.Value;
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
                if (MediumAtom.TryParse(data.Skip(idx).Take(endListIdx - idx).ToArray(), out ma))
                {
                    this.SPSessionID = ma.Value;
                    idx += ma.Bytes.Length;
                }
                else
                {
                    throw new ApplicationException(string.Format("Error parsing token: {0:X2}{1:X2}", data[idx], data[idx + 1]));
                }
            }
            else if (LongAtom.IsLongAtom(data[idx]))
            {
                LongAtom la;
                if (LongAtom.TryParse(data.Skip(idx).Take(endListIdx - idx).ToArray(), out la))
                {
                    this.SPSessionID = la.Value;
                    idx += la.Bytes.Length;
                }
                else
                {
                    throw new ApplicationException(string.Format("Error parsing token: {0:X2}", data[idx]));
                }
            }
            else
            {
                throw new ApplicationException(string.Format("Invalid TCG Atom Token: {0:X2}", data[startListIdx + 1]));
            }
            #endregion
            // Nothing after the SP session ID is parsed, so any further items in the list are
            // ignored.
            idx = endListIdx;
        }
    }
}
