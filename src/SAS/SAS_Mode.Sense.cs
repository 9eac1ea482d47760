namespace ObsaTec.SAS {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using ObsaTec.Helpers;
	using ObsaTec.Translation;

    /// <summary>
    /// Complete ModePage that includes header information and parameters.
    /// Please see SAS4r06.pdf Section 6.5.2, page 538.
    /// </summary>
    public class ScsiModePage {
        /// <summary>
        /// Built from a MODE SENSE(10) response: an 8-byte parameter header, an optional block
        /// descriptor, then the mode pages.
        /// </summary>
        public ModeSense10ParameterHeader ParameterHeader {
            get;
            set;
        }

        public ModeBlockDescriptor BlockDescriptor {
            get;
            set;
        }

        public ModePageHeader PageHeader {
            get;
            set;
        }

        public List<ModeParameter> Parameters {
            get;
            set;
        }

        public string Name {
            get;
            set;
        }

        public bool BlockDescriptorIncluded {
            get;
            set;
        }

        public byte[] RawData {
            get;
            set;
        }

        public ScsiModePage() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">The data the includes the mode page.</param>
        /// <param name="page">The mode page to get.</param>
        public ScsiModePage(byte[] data, int page) {
            // Keeps the caller's array rather than a copy. UpdateParameter writes into it, so the
            // caller's buffer changes too.
            this.RawData = data;
            ParameterHeader = ModeSense10ParameterHeader.GetHeader(data);

            // A block descriptor is decoded only when the header reports a nonzero descriptor
            // length.
            if (ParameterHeader.BlockDescriptorLength != 0) {
                BlockDescriptorIncluded = true;
                BlockDescriptor = ModeBlockDescriptor.GetBlockDescriptor(data);
            }

            // Parameters starts empty. ToString and UpdateParameter find nothing until a caller
            // fills it.
            PageHeader = ModePageHeader.GetHeader(data, page, ParameterHeader.BlockDescriptorLength);
            Parameters = new List<ModeParameter>();
        }

        private static ulong ParseValue(ModeParameter param, string value) {
            bool isHex = (param.Type == "hex");
            string tempValue = value;
            if (tempValue.Contains("h", StringComparison.InvariantCultureIgnoreCase)) {
                isHex = true;
                tempValue = tempValue.Replace("h", string.Empty).Replace("H", string.Empty).Trim();
            }

            if (tempValue.Contains("0x", StringComparison.InvariantCultureIgnoreCase)) {
                isHex = true;
                tempValue = tempValue.Replace("0x", string.Empty).Replace("0X", string.Empty).Trim();
            }

            if (isHex) {
                return ulong.Parse(tempValue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            }

            return ulong.Parse(tempValue);
        }

        public override string ToString() {
            string code = this.PageHeader.PageCode.ToString("X2") + this.PageHeader.SubpageCode.ToString("X2");
            StringBuilder builder = new StringBuilder();

            builder.AppendLine(string.Format("{0,-8} {1,-40} {2,-50} {3}", "PageCode", "PageName", "ParameterName", "Value"));

            for (int i = 0; i < Parameters.Count; i++) {
                ModeParameter param = Parameters[i];
                string value = param.Value;

                if (string.IsNullOrWhiteSpace(param.Value)) {
                    value = string.Empty;
                }

                // "0x" plus six padded characters keeps this column 8 wide, matching the PageCode
                // heading.
                builder.AppendLine(
                    string.Format("0x{0,-6} {1,-40} {2,-50} {3}",
                    code,
                    Name,
                    param.Name,
                    value));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Update a parameter in the raw data array.
        /// </summary>
        /// <param name="name">The parameter name to update.</param>
        /// <param name="value">The value to update to.</param>
        public void UpdateParameter(string name, string value) {
            // Matches the first parameter with exactly this name, case-sensitive. An unknown name
            // changes nothing.
            ModeParameter param = Parameters.FirstOrDefault(p => p.Name.Equals(name));
            if (param != null) {
                // Set for the structure.
                param.Value = value;

                // Set for the raw byte array.
                int startIndex = 8; // Mode Param Header
                // Range offsets are counted from this index, not from PageHeader.PageIndex.
                if (this.BlockDescriptorIncluded) {
                    startIndex = 16; // Fixed Block Size. Mode Param Header and Block Descriptor.
                }

                // Copies bytes MinByte to MaxByte inclusive. MinByte 2 and MaxByte 3 give a 2-byte
                // slice.
                byte[] paramData = RawData.Skip(startIndex + param.Range.MinByte).Take(param.Range.MaxByte - param.Range.MinByte + 1).ToArray();
                if (param.Range.GetBitSize() < 8) { // Less than a byte, need bit operations but not byte operations.
                    // BitArray numbers bits LSB first within each byte, so bit i of the value
                    // lands at MinBit + i. For example, MinBit 2, size 3 and value 5 (101b) set
                    // bits 2 to 4 to 1, 0, 1, which ORs 0x14 into the byte.
                    BitArray bits = new BitArray(paramData);
                    BitArray valueBits = new BitArray(new byte[] { (byte)ParseValue(param, value) });
                    for (int i = 0; i < param.Range.GetBitSize(); i++) {
                        bits[param.Range.MinBit + i] = valueBits[i];
                    }

                    bits.CopyTo(paramData, 0);
                }
                else { // Full bytes.
                    // The last input byte goes to the last field byte, and so on backwards.
                    // Missing leading bytes become zero, and extra leading input bytes are
                    // dropped. For example, input {0x01, 0x2C} in a 4-byte field gives 00 00 01
                    // 2C.
                    byte[] inputBytes = ParseValue(param, value).ToByteArray();
                    int expectedByteSize = param.Range.GetBitSize() / 8;
                    int inputPtr = inputBytes.Length - 1;
                    for (int i = expectedByteSize - 1; i >= 0; i--) {
                        if (inputPtr >= 0) {
                            paramData[i] = inputBytes[inputPtr];
                        }
                        else {
                            paramData[i] = 0x0;
                        }
                        inputPtr--;
                    }
                }

                // Writes the edited slice back over the same MaxByte - MinByte + 1 bytes of
                // RawData.
                int paramPtr = 0;
                for (int i = startIndex + param.Range.MinByte; i < startIndex + param.Range.MaxByte + 1; i++) {
                    this.RawData[i] = paramData[paramPtr];
                    paramPtr++;
                }
            }
        }

        /// <summary>
        /// Get the complete directory list of pages supported in the mode parameter list data.
        /// </summary>
        /// <param name="data">Full mode data list.</param>
        /// <returns>The list of PageLength field starting at index 0 to the end of the data. This includes both the page header and the parameters.</returns>
        public static List<ModePageHeader> GetDirectory(byte[] data) {
            // Walks the pages that follow the header and block descriptor. ModeDataLength excludes
            // its own two bytes, so the data ends at ModeDataLength + 2. For example, 0x1E ends at
            // index 32.
            List<ModePageHeader> dir = new List<ModePageHeader>();
            ModeSense10ParameterHeader modeParamHeader = ModeSense10ParameterHeader.GetHeader(data);

            ModeBlockDescriptor blockDesc = new ModeBlockDescriptor();
            if (modeParamHeader.BlockDescriptorLength != 0) {
                blockDesc = ModeBlockDescriptor.GetBlockDescriptor(data);
            }

            // The header size comes from the StructLength attribute on ModeSense10ParameterHeader,
            // which is 8.
            int index = ((CustomAttributes.StructLength)Attribute.GetCustomAttribute(modeParamHeader.GetType(), typeof(CustomAttributes.StructLength))).GetLength();
            int nextPageIndex = index + modeParamHeader.BlockDescriptorLength;
            while (nextPageIndex < modeParamHeader.ModeDataLength + 2) {
                ModePageHeader modePage = ModePageHeader.GetHeader(data, nextPageIndex);
                dir.Add(modePage);
                // PageLength includes the page header and is at least 2, so every pass moves
                // forward.
                nextPageIndex = modePage.PageIndex + modePage.PageLength;
            }

            return dir;
        }
    }


    // --------------------------------------------------------------------------------------------------------------------
    //// Defines the SCSI mode sense page header.
    // --------------------------------------------------------------------------------------------------------------------
    public class ModePageHeader {
        /// <summary>
        /// Parameters saveable (PS) bit, bit 7 of the first byte.
        /// </summary>
        public int PS {
            get;
            set;
        }

        /// <summary>
        /// Subpage Flag, bit 6 of the first byte.
        /// </summary>
        public int SPF {
            get;
            set;
        }

        /// <summary>
        /// Page code, the remaining bits of the first byte after ignoring PS and SPF.
        /// </summary>
        public int PageCode {
            get;
            set;
        }

        /// <summary>
        /// The subpage code, read only if the SPF flag is set.
        /// </summary>
        public int SubpageCode {
            get;
            set;
        }

        /// <summary>
        /// <para>Length, in bytes, of the whole page including its header.</para>
        /// <para>If SPF flag is set, then the header is four bytes long, otherwise two.</para>
        /// </summary>
        public int PageLength {
            get;
            set;
        }

        /// <summary>
        /// Number of bytes after the header.
        /// </summary>
        public int DataLength {
            get;
            set;
        }

        /// <summary>
        /// Index in the entire data array of the beginning of the mode page.
        /// </summary>
        public int PageIndex {
            get;
            set;
        }

        public ModePageHeader() { }

        /// <summary>
        /// index must point at a page's first byte. Subtracting 0x80 and 0x40 when those bits are
        /// set leaves the same value as masking with 0x3F.
        /// </summary>
        public static ModePageHeader GetHeader(byte[] data, int index) {
            ModePageHeader modeHeader = new ModePageHeader();

            // Byte 0
            modeHeader.PageCode = data[index];

            // Bit 7
            modeHeader.PS = modeHeader.PageCode >> 7;
            if (modeHeader.PS == 1) { // Remove PS if set.
                modeHeader.PageCode -= 0x80; // 0x80 == 128 == 10000000b
            }

            // Bit 6
            modeHeader.SPF = (modeHeader.PageCode >> 6) & 1;
            if (modeHeader.SPF == 1) { // Remove the SPF if set.
                // The next byte shows the sub-page code.
                modeHeader.SubpageCode = data[index + 1]; // Second byte in the subpage extended structure.
                modeHeader.PageCode -= 0x40; // 0x40 == 64 == 01000000b
            }

            modeHeader.PageIndex = index;

            if (modeHeader.SPF == 1) { // Regular page header does not get a subpage field, so the Data/Page length field is only 1 byte.
                // For example, length bytes 0x00 0x1C give DataLength 28 and PageLength 32.
                modeHeader.DataLength = (data[modeHeader.PageIndex + 2] << 8) + data[modeHeader.PageIndex + 3];
                modeHeader.PageLength = modeHeader.DataLength + 4;
            }
            else {
                modeHeader.DataLength = data[modeHeader.PageIndex + 1];
                modeHeader.PageLength = modeHeader.DataLength + 2;
            }

            return modeHeader;
        }

        /// <summary>
        /// The search starts right after the 8-byte parameter header and the block descriptor.
        /// </summary>
        public static ModePageHeader GetHeader(byte[] data, int page, int blockDesciptorLength) {
            ModePageHeader modeHeader = new ModePageHeader();
            const int MODE_SENSE_PARAMETER_HEADER_SIZE = 8;
            int pageIndex = MODE_SENSE_PARAMETER_HEADER_SIZE + blockDesciptorLength;

            pageIndex = GetPageIndex(data, page, pageIndex);

            // Byte 0
            modeHeader.PS = data[pageIndex] >> 7;
            modeHeader.SPF = (data[pageIndex] >> 6) & 1;
            // The 0x3F mask drops the PS and SPF bits from the page code.
            modeHeader.PageCode = data[pageIndex] & 0x3F;

            if (modeHeader.SPF == 1) {
                modeHeader.SubpageCode = data[pageIndex + 1];
                modeHeader.PageLength = (int)data.GetIntFromByteArray(pageIndex + 2, 2) + 4;
                modeHeader.PageIndex = pageIndex;
            }
            else {
                modeHeader.SubpageCode = 0;
                modeHeader.PageLength = data[pageIndex + 1] + 2;
                modeHeader.PageIndex = pageIndex;
            }

            return modeHeader;
        }

        /// <summary>
        /// Get the index of the page in the data.
        /// </summary>
        /// <param name="data">The mode data.</param>
        /// <param name="page">The page to look for.</param>
        /// <param name="startIndex">The index to start searching at.</param>
        /// <returns>The index of the page.</returns>
        private static int GetPageIndex(byte[] data, int page, int startIndex) {
            // page above 0xFF means page<<8|subpage. It is compared against the page's first two
            // bytes with PS and SPF cleared, so 0xC105 matches page 0x0105. Each non-matching page
            // costs one recursive call.
            int ptrIndex = startIndex;
            int pageCode = 0x0;
            if (page > 0xFF) {
                pageCode = (int)data.GetIntFromByteArray(ptrIndex, 2);
                if (((pageCode >> 14) & 1) == 1) {
                    pageCode -= 0x4000; // 0x4000 == 16384 == 0100000000000000b
                }

                if ((pageCode >> 15) == 1) {
                    pageCode -= 0x8000; // 0x8000 == 32768 == 1000000000000000b
                }

                if (page != pageCode) {
                    // A page is skipped by its own header: 4 bytes and a 2-byte length when SPF is
                    // set, else 2 bytes and a 1-byte length.
                    ptrIndex = NextPageIndex(data, ptrIndex); // move to the next index possible.

                    ptrIndex = GetPageIndex(data, page, ptrIndex);
                }
            }
            else {
                pageCode = (int)data.GetIntFromByteArray(ptrIndex, 1);
                // Only PS is cleared here. Bit 6 stays set, so a subpage-format page never equals
                // a page value below 0x40.
                if ((pageCode >> 7) == 1) {
                    pageCode -= 0x80; // 0x80 == 128 == 10000000b;
                }

                if (page != pageCode) {
                    ptrIndex = NextPageIndex(data, ptrIndex); // move to the next index possible.

                    ptrIndex = GetPageIndex(data, page, ptrIndex);
                }
            }

            return ptrIndex;
        }

        private static int NextPageIndex(byte[] data, int index) {
            if (((data[index] >> 6) & 1) == 1) {
                return index + 4 + (int)data.GetIntFromByteArray(index + 2, 2);
            }

            return index + 2 + data[index + 1];
        }
    }

    // --------------------------------------------------------------------------------------------------------------------
    //// Defines SCSI mode page block descriptor.
    // --------------------------------------------------------------------------------------------------------------------
    public class ModeBlockDescriptor {
        public long Blocks {
            get;
            set;
        }

        public int BlockSize {
            get;
            set;
        }

        public ModeBlockDescriptor() { }

        public static ModeBlockDescriptor GetBlockDescriptor(byte[] buffer) {
            // Reads only the 8-byte short descriptor form, whatever LongLBA says. The block count
            // is bytes 8 to 11, byte 12 is skipped, and the block size is the 24-bit value in
            // bytes 13 to 15.
            const int BLOCK_DESCRIPTOR_INDEX = 8;

            return new ModeBlockDescriptor() {
                Blocks = buffer.GetIntFromByteArray(BLOCK_DESCRIPTOR_INDEX, 4),
                BlockSize = (int)buffer.GetIntFromByteArray(BLOCK_DESCRIPTOR_INDEX + 5, 3)
            };
        }
    }

    // --------------------------------------------------------------------------------------------------------------------
    //// Defines the SCSI MODE SENSE(10) parameter header.
    // --------------------------------------------------------------------------------------------------------------------
    [CustomAttributes.StructLength(8)]
    public class ModeSense10ParameterHeader {
        public int ModeDataLength {
            get;
            set;
        }

        public int MediumType {
            get;
            set;
        }

        public int DeviceSpecific {
            get;
            set;
        }

        public int LongLBA {
            get;
            set;
        }

        public int BlockDescriptorLength {
            get;
            set;
        }

        public ModeSense10ParameterHeader() { }

        /// <summary>
        /// buffer must hold the 8 header bytes. Bytes 0 and 1 are the data length, byte 2 the
        /// medium type and byte 3 device-specific. Bit 0 of byte 4 is LongLBA, byte 5 is not read,
        /// and bytes 6 and 7 are the block descriptor length.
        /// </summary>
        public static ModeSense10ParameterHeader GetHeader(byte[] buffer) {
            return new ModeSense10ParameterHeader() {
                ModeDataLength = (int)buffer.GetIntFromByteArray(0, 2),
                MediumType = (int)buffer.GetIntFromByteArray(2, 1),
                DeviceSpecific = (int)buffer.GetIntFromByteArray(3, 1),
                LongLBA = ((int)buffer.GetIntFromByteArray(4, 1)) & 1,
                BlockDescriptorLength = (int)buffer.GetIntFromByteArray(6, 2),
            };
        }
    }

    // --------------------------------------------------------------------------------------------------------------------
    //// Defines SCSI mode page parameter information.
    ////
    //// See SAS4r06.pdf table 555 on page 540 for a list of Page and Subpage codes.
    // --------------------------------------------------------------------------------------------------------------------
    public class ModeParameter {

        private string _curValue;

        public string Changeable {
            get;
            set;
        }

        public string DefaultValue {
            get;
            set;
        }

        public string Name {
            get;
            set;
        }

        public string Type {
            get;
            set;
        }

        public XRange Range {
            get;
            set;
        }

        public string Value {
            get {
                return _curValue;
            }

            set {
                // Without a Range, any string is stored unchecked.
                if (Range == null) {
                    this._curValue = value;
                    return;
                }

                bool isHex = (Type == "hex");
                // For example, a 4-bit range allows at most 15.
                ulong maxRange = (ulong)Math.Pow(2, Range.GetBitSize()) - 1;

                // If we're a string, determine what type of format it's in.
                string tempValue = value;
                // A value is treated as hex when Type is "hex" or the text carries an h suffix or
                // a 0x prefix. Every h or H is removed, wherever it appears.
                if (tempValue.Contains("h", StringComparison.InvariantCultureIgnoreCase)) {
                    isHex = true;
                    tempValue = tempValue.Replace("h", string.Empty).Replace("H", string.Empty).Trim();
                }

                if (tempValue.Contains("0x", StringComparison.InvariantCultureIgnoreCase)) {
                    isHex = true;
                    tempValue = tempValue.Replace("0x", string.Empty).Replace("0X", string.Empty).Trim();
                }

                ulong result;
                if (isHex) {
                    if (!ulong.TryParse(tempValue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result)) {
                        throw new FormatException("Must be a number!");
                    }
                }
                else {
                    // Decimal parsing uses the current culture. Negative numbers fail because the
                    // target is ulong.
                    if (!ulong.TryParse(tempValue, out result)) {
                        throw new FormatException("Must be a number!");
                    }
                }

                // For example, "10h" parses as 16, which a 4-bit range rejects.
                if (result > maxRange) {
                    throw new FormatException(string.Format("Value must be less than or equal to {0}", maxRange));
                }

                // The text is stored as entered, not the parsed number.
                this._curValue = value;
            }
        }

        public ModeParameter() { }
    }
}
