/*
 * Declares the parameter and result structs that SCSI commands exchange: format, inquiry, log
 * sense, mode select and sense, read defect data, and start/stop. Parameter structs hold the
 * command fields to send. Result structs return the device, elapsed duration and an untyped
 * Status. Where data comes back, they also hold the raw bytes and, for inquiry, log and mode
 * pages, a parsed page object. Parameter locates one named field by byte and bit span.
 * PowerCondition pairs a name with a condition value and modifier.
 */
using ObsaTec.CustomClasses;
using ObsaTec.HBAs.LSI;

namespace ObsaTec.SAS {
    public struct FormatResults {
        public double Duration;
        public object Status;
    }

    public struct InquiryResults {
        public ScsiInquiryPage InquiryPage;
        public byte[] RawData;
        public TestDevice Device;
        public double Duration;
        public object Status;
    }

    public struct LogSenseParameters {
        public bool SavePages;
        /// <summary>
        /// Page, subpage and parameter codes are plain ints; nothing in the struct limits their
        /// range.
        /// </summary>
        public int PageCode, SubpageCode, ParameterCode;
        public string PageHandler;
    }

    public struct LogSenseResults {
        public TestDevice Device;
        public double Duration;
        public object Status;
        public byte[] RawLogPageData;
        public ScsiLogPage LogPage;
    }

    public struct ModeSelectParameters {
        public bool PageFormat;
        public bool SavePages;
        public int PageCode;
        public int SubpageCode;
        public byte[] ParameterMask;
    }

    public struct ModeSelectResults {
        public TestDevice Device;
        public double Duration;
        public object Status;
    }

    public struct ModeSenseParameters {
        public bool LongLbaAccepted;
        public bool DisableBlockDescriptor;
        public int PageControl;
        public int PageCode;
        public int SubpageCode;
    }

    public struct ModeSenseResults {
        public TestDevice Device;
        public double Duration;
        public object Status;
        public byte[] RawModePageData;
        public ScsiModePage ModePage;
    }

    /// <summary>
    /// StartByte to EndByte and StartBit to EndBit give the field's position inside a page; Value
    /// holds its bytes.
    /// </summary>
    public struct Parameter {
        public string Name;
        public string Description;
        public byte[] Value;
        public int StartByte;
        public int EndByte;
        public int StartBit;
        public int EndBit;
    }

    public struct PowerCondition {
        public string Name;
        public int PowerConditionValue;
        public int PowerConditionModifier;
    }

    public struct ReadDefectData12Results {
        public ReadDefectData12ReturnData DefectData;
        public TestDevice Device;
        public double Duration;
        public object Status;
    }

    public struct ScsiStartStopParameters {
        public bool Start;
        public bool Immediate;
        /// <summary>
        /// Despite its name, this holds a whole PowerCondition struct, with name, value and
        /// modifier, not just a number.
        /// </summary>
        public PowerCondition PowerConditionValue;
    }
}
