namespace ObsaTec.TCG {
    /// <summary>
    /// Requests Acknowledgement of a valid Packet
    /// </summary>
    public enum AckType : ushort {
        ACK = 0x01,
        NAK = 0x02,
        /// <summary>
        /// NONE is 0 and therefore the default, although it is listed last.
        /// </summary>
        NONE = 0x00
    }

    public enum SubpacketKind: ushort {
        Data = 0x0000,
        CreditControl = 0x8001
    }
}
