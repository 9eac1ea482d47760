namespace ObsaTec.SAS {
	// --------------------------------------------------------------------------------------------------------------------
	//// SAS_Log.Sense.cs
	//// Defines SCSI log page, header and parameter classes.
	// --------------------------------------------------------------------------------------------------------------------
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using ObsaTec.Helpers;
	using ObsaTec.Translation;

	/// <summary>
	/// SCSI log page defined in SAS4r06 6.4.6.5.1 Figure 46 on page 124.
	/// </summary>
	public class ScsiLogPage {
        /// <summary>
        /// Page code, subpage code and length decoded from the first four bytes of the page.
        /// </summary>
        public LogPageHeader Header {
            get;
            set;
        }

        public List<LogParameter> Parameters {
            get;
            set;
        }

        public string Name {
            get;
            set;
        }

        public ScsiLogPage() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="header">The log header.</param>
        /// <param name="paramList">The list of log parameters.</param>
        public ScsiLogPage(LogPageHeader header, List<LogParameter> paramList) {
            this.Header = header;
            this.Parameters = paramList;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">The raw data representing the log page.</param>
        public ScsiLogPage(byte[] data) {
            // data must hold at least the 4-byte header. The parameter decoders see only the
            // header plus PageLength bytes, so trailing padding in the buffer is ignored. For
            // example, PageLength 0x0C passes the first 16 bytes.
            this.Header = LogPageHeader.GetHeader(data);

            // Page 0 subpage 0 lists one byte per supported page. Page 0 subpage 0xFF lists
            // page/subpage byte pairs. Every other page holds regular parameters with 4-byte
            // headers.
            if (this.Header.PageCode == 0x0 && this.Header.SubpageCode == 0x0) {
                this.Parameters = LogParameter.GetSupportedPages(data.Take(Header.PageLength + 4).ToArray());
            }
            else if (this.Header.PageCode == 0x0 && this.Header.SubpageCode == 0xFF) {
                this.Parameters = LogParameter.GetSupportedPagesAndSubpages(data.Take(Header.PageLength + 4).ToArray());
            }
            else {
                this.Parameters = LogParameter.GetParameters(data.Take(Header.PageLength + 4).ToArray());
            }
        }

        /// <summary>
        /// Convert the log page to a readable string.
        /// </summary>
        /// <returns>The log page as a table of parameters.</returns>
        public override string ToString() {
            // Four hex digits, page then subpage. Page 0x0D with subpage 0 prints as "0D00".
            string code = Header.PageCode.ToString("X2") + Header.SubpageCode.ToString("X2");
            StringBuilder builder = new StringBuilder();

            builder.AppendLine(string.Format("{0,-8} {1,-40} {2,-10} {3,-50} {4}", "PageCode", "PageName", "Parameter", "ParameterName", "Value"));

            for (int i = 0; i < Parameters.Count; i++) {
                LogParameter param = Parameters[i];
                string value = param.FormattedValue;
                // When no formatted value was set, the raw value bytes are printed as ASCII
                // instead.
                if (string.IsNullOrWhiteSpace(param.FormattedValue)) {
                    value = param.RawValue.ByteArrayToASCII(0, param.RawValue.Length);
                }

                builder.AppendLine(
                    string.Format("{0,-8} {1,-40} {2,-10} {3,-50} {4}",
                    code,
                    Name,
                    param.Code.ToString("X4"),
                    param.Name,
                    value));

                // Sub-fields are padded by 60 characters plus a space, which is the width of the
                // first three columns and their separators (8+1+40+1+10+1). This lines their names
                // up under ParameterName. A blank line goes before and after the group.
                if (param.Substruct != null && param.Substruct.Length > 0) {
                    builder.AppendLine();
                    for (int j = 0; j < param.Substruct.Length; j++) {
                        builder.AppendLine(
                        string.Format("{0,-60} {1,-50} {2}",
                        null,
                        param.Substruct[j].Name,
                        param.Substruct[j].Value));
                    }
                    builder.AppendLine();
                }
            }

            return builder.ToString();
        }
    }


    // --------------------------------------------------------------------------------------------------------------------
    //// Defines SCSI log page header information.
    // --------------------------------------------------------------------------------------------------------------------
    public class LogPageHeader {
        /// <summary>
        /// This bit is one if the device could not save the parameter data generated by the LOG SELECT command or by the LOG SENSE command with
        /// the SP bit set to one.
        /// </summary>
        public int DS {
            get;
            set;
        }

        /// <summary>
        /// Subpage format flag, bit 6 of the first byte.
        /// </summary>
        public int SPF {
            get;
            set;
        }

        /// <summary>
        /// A page code value identifies the parameters that are included in the log page.
        /// </summary>
        public int PageCode {
            get;
            set;
        }

        /// <summary>
        /// There are two different kinds of log pages: subpage 0 and subpage 255. Subpage 0 is the default supported page. A table of contents (page
        /// code = 0 and subpage code = 0) lists the log pages that a device server supports. A table of supported subpages (page code = 0 and subpage
        /// code = 255) lists the log pages and log subpages that a device server supports.
        /// </summary>
        public int SubpageCode {
            get;
            set;
        }

        /// <summary>
        /// Number of bytes of the log page that follow the header.
        /// </summary>
        public int PageLength {
            get;
            set;
        }

        public LogPageHeader() { }

        /// <summary>
        /// data must hold at least 4 bytes. Byte 0 has DS in bit 7, SPF in bit 6 and the page code
        /// in bits 0 to 5. Byte 1 is the subpage, and bytes 2 and 3 are a big-endian length. For
        /// example, 0x0D 0x00 0x00 0x0C gives page 0x0D and PageLength 12.
        /// </summary>
        public static LogPageHeader GetHeader(byte[] data) {
            return new LogPageHeader() {
                DS = data[0] >> 7,
                SPF = (data[0] >> 6) & 1,
                PageCode = (data[0]) & 0x3F,
                SubpageCode = data[1],
                PageLength = (data[2] << 8) | (data[3])
            };
        }
    }

    // --------------------------------------------------------------------------------------------------------------------
    //// Defines SCSI log page parameter information.
    // --------------------------------------------------------------------------------------------------------------------
    public class LogParameter {
        /// <summary>
        /// Parameter code. The parameter code identifies the specific data parameter in the log page. A device server shall process the parameters whose
        /// parameter code values are ordered from the lowest to the highest in the log page. A SAS device server should ignore parameters whose
        /// parameter code values are unrecognized.
        /// </summary>
        public int Code {
            get;
            set;
        }

        /// <summary>
        /// Disable update (DU) bit. This bit is used to bound counters at their maximum value when the target device updates the log. A value of zero indicates
        /// the counter shall be changed as necessary for a specific event. A value of one indicates the counter referred to is disabled and shall not be modified.
        /// The value of the DU bit only determines whether a counter shall be updated. Specific counters may be cleared or preset with a log select command.
        /// </summary>
        public int DU {
            get;
            set;
        }

        /// <summary>
        /// Target save disable (TSD) bit. This bit is set to one if the device server does not support saving this parameter to non-volatile memory within
        /// the target device.
        /// </summary>
        public int TSD {
            get;
            set;
        }

        /// <summary>
        /// Enable threshold comparison (ETC) bit. This bit is set to one for accumulated threshold activity counting.
        /// </summary>
        public int ETC {
            get;
            set;
        }

        /// <summary>
        /// Threshold met criteria (TMC) field.
        ///
        /// The definition of this field depends on the contents of the FORMAT AND LINKING field and the ETC bit.
        /// </summary>
        public int TMC {
            get;
            set;
        }

        /// <summary>
        /// Format and linking field. This field describes the format of the parameter value field. This field is described in SAS4r06 6.8.1 Table 521.
        /// </summary>
        public int FormatAndLinking {
            get;
            set;
        }

        /// <summary>
        /// Parameter length field.
        /// </summary>
        public int Length {
            get;
            set;
        }

        /// <summary>
        /// The value of the parameter.
        /// </summary>
        public byte[] RawValue {
            get;
            set;
        }

        /// <summary>
        /// If multiple fields exist in the parameter value, use this variable.
        /// </summary>
        public string FormattedValue {
            get;
            set;
        }

        /// <summary>
        /// Fields in the attribute from xml.
        /// </summary>
        public XField[] Substruct {
            get;
            set;
        }


        /// <summary>
        /// Friendly name in English of the attributes.
        /// </summary>
        public string Name {
            get;
            set;
        }

        /// <summary>
        /// Meaning in English of the attributes.
        /// </summary>
        public string Description {
            get;
            set;
        }

        /// <summary>
        /// Type of the parameter value.
        /// </summary>
        public string Type {
            get;
            set;
        }

        /// <summary>
        /// Values of the two low bits of parameter control byte 2, stored in FormatAndLinking.
        /// </summary>
        private static class FormatAndLinkingCodes {
            public const int BOUNDED_DATA_COUNTER = 0;
            public const int ASCII_FORMAT_LIST = 1;
            public const int UNBOUNDED_DATA_COUNTER = 2;
            public const int BINARY_FORMAT_LIST = 3;
        }

        public LogParameter() { }

        /// <summary>
        /// Convert a raw byte array into a LogParameter.
        /// </summary>
        /// <param name="data">The raw byte array including the whole parameter.</param>
        /// <returns>The LogParameter.</returns>
        public static LogParameter GetParameter(byte[] data) {
            // data must start at a parameter header and hold at least 4 bytes, or the reads below
            // throw IndexOutOfRangeException. The parameter code is the big-endian value of bytes
            // 0 and 1.
            LogParameter lp = new LogParameter();

            lp.Code = (data[0] << 8) | (data[1]);
            lp.DU = data[2] >> 7;
            lp.TSD = (data[2] >> 5) & 1;
            lp.ETC = (data[2] >> 4) & 1;
            // TMC is the two bits 2 to 3 of byte 2, and FormatAndLinking is bits 0 to 1.
            lp.TMC = (data[2] >> 2) & 3;
            lp.FormatAndLinking = data[2] & 3;
            lp.Length = data[3];

            // Take stops at the end of data, so a truncated parameter yields a shorter RawValue
            // without throwing.
            lp.RawValue = data.Skip(4).Take(lp.Length).ToArray();

            return lp;
        }

        /// <summary>
        /// Get the parameters from the raw data array.
        /// </summary>
        /// <param name="data">Raw data array containing an entire log page.</param>
        /// <returns>List of parameters.</returns>
        public static List<LogParameter> GetParameters(byte[] data) {
            List<LogParameter> list = new List<LogParameter>();
            // Skips the 4-byte page header. Offsets below are relative to the first parameter.
            byte[] logData = data.Skip(4).ToArray();
            int startIndex = 0;
            while (startIndex < logData.Length) {
                try {
                    LogParameter lp = GetParameter(logData.Skip(startIndex).ToArray());
                    list.Add(lp);
                    // Each parameter takes its 4 header bytes plus Length. A parameter with Length
                    // 8 moves the next start forward by 12.
                    startIndex += lp.Length + 4;
                }
                catch (IndexOutOfRangeException x) {
                    ObsaTec.ExceptionHandlers.ExceptionReporter.Print(x);
                    break;
                }
            }
            return list;
        }

        public static List<LogParameter> GetSupportedPages(byte[] data) {
            List<LogParameter> list = new List<LogParameter>();
            byte[] logData = data.Skip(4).ToArray();
            for (int i = 0; i < logData.Length; i++) {
                LogParameter lp = new LogParameter();
                // The page code goes in the high byte so Code uses the same page<<8|subpage form
                // as the subpage list. Page 0x0D becomes 0x0D00.
                lp.Code = logData[i] << 8;
                lp.RawValue = new byte[] { logData[i], 0x0 };
                list.Add(lp);
            }

            return list;
        }

        public static List<LogParameter> GetSupportedPagesAndSubpages(byte[] data) {
            List<LogParameter> list = new List<LogParameter>();
            byte[] logData = data.Skip(4).ToArray();
            // Each entry is two bytes, page then subpage. The loop expects an even number of bytes
            // after the header, because logData[i + 1] is read for every entry.
            for (int i = 0; i < logData.Length; i += 2) {
                LogParameter lp = new LogParameter();
                lp.Code = (int)logData.GetIntFromByteArray(i, 2);
                lp.RawValue = new byte[] { logData[i], logData[i + 1] };
                list.Add(lp);
            }

            return list;
        }
    }
}
