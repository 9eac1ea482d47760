using ObsaTec.Types;
using ObsaTec.TCG.DataEncoding;

namespace ObsaTec.TCG
{
    /// <summary>
    /// TCG StartSession will initiate a TCG Session with a Drive's Security Provider.
    /// </summary>
    public sealed class StartSession : ComPacket
    {
        /// <summary>
        /// The packet is replaced with a packed copy in the constructor, so these initial instances
        /// only matter before construction finishes.
        /// </summary>
        private Packet _sspacket                      = new Packet();
        private DataSubpacket _ssdatasubpacket          = new DataSubpacket();
        /// <summary>
        /// Packet with a DataSubpacket and Session control data.
        /// </summary>
        public Packet Packet {
            get { return _sspacket; }
        }
        /// <summary>
        /// TCG Method data to initiate control of a Drive's Security Provider.
        /// </summary>
        public DataSubpacket DataSubpacket {
            get { return _ssdatasubpacket; }
        }
        /// <summary>
        /// Create a new TCG StartSession ComPacket.
        /// </summary>
        /// <param name="comId">ID number of the target device.</param>
        /// <param name="spUid">The SPUID of the target device Security Provider.</param>
        public StartSession(ushort comId, SecurityProviderUID spUid)
        {
            // The tokens follow the TCG method call layout: Call, the session manager UID, the
            // StartSession method UID, a parameter list holding a 3-byte atom, the SP UID as an
            // 8-byte atom and a tiny atom, then EndOfData and the method status list.
            DataBuffer sessionStart = new DataBuffer(new CallToken()) +                     /* Call (F8)                */ 
                                      new DataBuffer(new ShortAtom(true, false, 8, SpecialPurposeUID.SMUID)) +
                                      new DataBuffer(new ShortAtom(true, false, 8, SessionManagerMethodUID.START_SESSION)) +
                                      new DataBuffer(new StartListToken()) +                /* StartList (F0)           */
                                        new DataBuffer(new ShortAtom(false, false, 3, new byte[] { 0x01, 0x2E, 0x13 })) +
                                        new DataBuffer(new ShortAtom(true, false, 8, spUid)) + 
                                        new DataBuffer(new TinyAtom(false, 1)) +
                                      new DataBuffer(new EndListToken()) +                  /* EndList (F1)             */
                                      new DataBuffer(new EndOfDataToken()) +                /* EndOfData (F9)           */
                                      new DataBuffer(new MethodStatusList());               /* MethodStatus (F0 00 00)  */
            // The subpacket is built first because its packed bytes become the packet payload.
            _ssdatasubpacket = SubpacketCreator.Make<DataSubpacket>(sessionStart);
            // Session numbers stay zero because no session is open yet when this request is sent.
            _sspacket.TSN           = 0;
            _sspacket.HSN           = 0;
            _sspacket.SeqNumber     = 0;
            _sspacket.AckType       = AckType.NONE;
            _sspacket.Acknowledgement = 0;
            // These lengths are fixed numbers, not measured from the packed bytes, so changing the
            // token list means updating 56 and 80 by hand; the ComPacket length is the packet
            // length plus 24, as with 40 and 64 in TPerProperties.
            _sspacket.PayloadLength = 56;
            _sspacket.Payload       = _ssdatasubpacket.Pack();
            this.ComID              = comId;
            this.ComIDExtension     = 0;
            this.OutstandingData    = 0;
            this.MinTransfer        = 0;
            this.PayloadLength      = 80;
            // The packet is packed only after all its fields are set, because Pack reads them.
            this.Payload            = _sspacket.Pack();
        }
    }
}
