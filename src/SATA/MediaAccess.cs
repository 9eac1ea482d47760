/*
 * Groups the ATA opcodes used for media tests, split into PIO and DMA read, write and verify
 * commands, together with one process-wide set of I/O mode choices. SataIOSettings is static, so
 * whatever sets DataMode, QueueMode or MultipleMode changes them for every reader; until set they
 * hold each enum's first member, PIO and NONE.
 */
using ObsaTec.Helpers;
using sndk_interlib;

namespace ObsaTec.SATA
{
    /// <summary>
    /// Class for accessing the media with drive tests
    /// </summary>
    public class MediaAccess
    {
        /// <summary>
        /// Each value is the opcode byte for the named command; the _EXT forms are the 48-bit LBA
        /// variants.
        /// </summary>
        public enum PioCommands : byte
        {
            WRITE_SECTOR = 0x30,
            WRITE_SECTOR_EXT = 0x34,
            READ_SECTORS = 0x20,
            READ_SECTORS_EXT = 0x24,
            READ_VERIFY_SECTOR = 0x40,
            READ_VERIFY_SECTOR_EXT = 0x42
        }

        public enum DmaCommands : byte
        {
            WRITE_DMA = 0xCA,
            WRITE_DMA_EXT = 0x35,
            WRITE_DMA_FUA_EXT = 0x3D,
            WRITE_DMA_QUEUED = 0xCC,
            WRITE_DMA_QUEUED_EXT = 0x36,
            WRITE_DMA_QUEUED_FUA_EXT = 0x3E,
            WRITE_FPDMA_QUEUED = 0x61,
            READ_DMA = 0xC8,
            READ_DMA_EXT = 0x25,
            READ_DMA_QUEUED = 0xC7,
            READ_DMA_QUEUED_EXT = 0x26,
            READ_FPDMA_QUEUED = 0x60
        }

        public static class SataIOSettings
        {
            public static IoDataMode DataMode { get; set; }

            public static IoQueueMode QueueMode { get; set; }

            public static IoMultipleMode MultipleMode { get; set; }
        }

        public enum IoDataMode
        {
            PIO,
            DMA
        }

        public enum IoQueueMode
        {
            NONE, //Normal mode
            TCQ, //Generic command queuing
            NCQ  //Native command queueing
        }

        public enum IoMultipleMode
        {
            NONE,     //Normal mode
            MULTIPLE, //IO read/write multiple
            STREAM    //IO stream read/write
        }
    }
}
