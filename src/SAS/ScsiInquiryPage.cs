/*
 * Holds a decoded INQUIRY response: either standard data or one VPD page. The constructor builds a
 * lookup key from the page kind and code, finds the page name in the XML struct definitions, and
 * passes the bytes and that name to InquiryParameter.GetParameters. ToString renders the
 * parameters as a fixed-width table with their byte:bit ranges, including up to two levels of
 * nested substructures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Translation = ObsaTec.Translation;

using System.Xml.Linq;

namespace ObsaTec.SAS
{
  public class ScsiInquiryPage
  {
    private const string _STANDARD = "StandardInquiryData";

    public InquiryVpdHeader VpdHeader { get; set; }
    public bool Standard { get; set; }
    public string Name { get; set; }
    public List<InquiryParameter> Parameters { get; set; }

    public Translation.XTable TableXml { get; set; }
    public Translation.XStruct StructXml { get; set; }

    /// <summary>
    /// Used by subclasses such as SupportedVpdPages, which fill in the header, name and other
    /// properties themselves.
    /// </summary>
    public ScsiInquiryPage() { }

    public ScsiInquiryPage(byte[] data, bool standard, Translation.XTable xTable, Translation.XStruct xStruct)
    {
      TableXml = xTable;
      StructXml = xStruct;
      Standard = standard;

      if (!Standard)
      {
        VpdHeader = InquiryVpdHeader.GetHeader(data);
        Name = GetPageName(VpdHeader.PageCode, Standard, StructXml);
        // Only the header plus PageLength bytes are parsed, e.g. a PageLength of 60 passes the
        // first 64 bytes; any bytes after that are ignored.
        Parameters = InquiryParameter.GetParameters(data.Take(VpdHeader.PageLength + 4).ToArray(), Name, StructXml);
      }
      else
      {
        // Standard data is looked up as page 0 (key "0000"), and the whole buffer is passed
        // without truncation.
        int inqPageCode = 0;
        Name = GetPageName(inqPageCode, Standard, StructXml);
        Parameters = InquiryParameter.GetParameters(data, Name, xStruct);
      }
    }

    public static string GetPageName(int pageCode, bool standard, Translation.XStruct xStruct)
    {
      try
      {
        string inqPage = string.Empty;
        if (!standard)
        {
          // The key is "01" plus the hex page code for VPD pages and "00" plus it for standard
          // data, e.g. VPD page 0x80 gives "0180". It is matched against the inq_page attribute.
          inqPage = string.Format("01{0}", pageCode.ToString("X2"));
        }
        else
        {
          inqPage = string.Format("00{0}", pageCode.ToString("X2"));
        }

        XElement page = xStruct.GetStructs().FirstOrDefault(a => (string)a.Attribute("inq_page") == inqPage);

        if (page == null) return string.Empty;

        // If the matched element has no name attribute, reading Value throws, and the catch below
        // returns an empty name.
        string name = string.IsNullOrWhiteSpace(page.Attribute("name").Value)
          ? string.Empty
          : page.Attribute("name").Value;

        return name;
      }
      catch (Exception ex)
      {
        // The error is reported and an empty name returned, so building the page continues without
        // a name.
        ExceptionHandlers.ExceptionReporter.Print(ex);
        return string.Empty;
      }
    }

    public override string ToString()
    {
      StringBuilder b = new StringBuilder();
      if(!Standard)
      {
        // The columns are left-aligned at widths 8, 25, 14 and 35, followed by the value.
        b.AppendLine(string.Format("{0,-8} {1,-25} {2,-14} {3,-35} {4}", "PageCode", "PageName", "Byte:Bit", "Parameter", "Value"));
        for (int i = 0; i < Parameters.Count; i++)
        {
          int minByte = Parameters[i].Range.MinByte;
          int minBit = Parameters[i].Range.MinBit;
          int maxByte = Parameters[i].Range.MaxByte;
          int maxBit = Parameters[i].Range.MaxBit;
          // For example, a range of byte 4 bit 7 to byte 5 bit 0 prints as "4:7 - 5:0".
          string byteRange = string.Format("{0}:{1} - {2}:{3}", minByte, minBit, maxByte, maxBit);
          b.AppendLine(string.Format("{0,-8} {1,-25} {2,-14} {3,-35} {4}", VpdHeader.PageCode.ToString("X2"), Name, byteRange, Parameters[i].Name, Parameters[i].FormattedValue));
          if (Parameters[i].Substruct != null && Parameters[i].Substruct.Length > 0)
          {
            b.AppendLine();
            for(int j = 0; j < Parameters[i].Substruct.Length; j++)
            {
              minByte = Parameters[i].Substruct[j].Range.MinByte;
              minBit = Parameters[i].Substruct[j].Range.MinBit;
              maxByte = Parameters[i].Substruct[j].Range.MaxByte;
              maxBit = Parameters[i].Substruct[j].Range.MaxBit;
              byteRange = string.Format("{0}:{1} - {2}:{3}", minByte, minBit, maxByte, maxBit);
              // The blank 34-character column equals 8 + 1 + 25, so nested rows start under the
              // Byte:Bit column.
              b.AppendLine(string.Format("{0,-34} {1,-14} {2,-35} {3}", "", byteRange, Parameters[i].Substruct[j].Name, Parameters[i].Substruct[j].FormattedValue));
              if (Parameters[i].Substruct[j].Substruct != null && Parameters[i].Substruct[j].Substruct.Length > 0)
              {
                b.AppendLine();
                // This is the third level of nesting; substructures below it are not printed.
                for (int k = 0; k < Parameters[i].Substruct[j].Substruct.Length; k++)
                {
                  minByte = Parameters[i].Substruct[j].Substruct[k].Range.MinByte;
                  minBit = Parameters[i].Substruct[j].Substruct[k].Range.MinBit;
                  maxByte = Parameters[i].Substruct[j].Substruct[k].Range.MaxByte;
                  maxBit = Parameters[i].Substruct[j].Substruct[k].Range.MaxBit;
                  byteRange = string.Format("{0}:{1} - {2}:{3}", minByte, minBit, maxByte, maxBit);
                  b.AppendLine(string.Format("{0,-34} {1,-14} {2,-35} {3}", "", byteRange, Parameters[i].Substruct[j].Substruct[k].Name, Parameters[i].Substruct[j].Substruct[k].FormattedValue));
                }
                b.AppendLine();
              }
            }
            b.AppendLine();
          }
        }
      }
      else
      {
        b.AppendLine(string.Format("{0,-8} {1,-25} {2,-14} {3,-35} {4}", "PageCode", "PageName", "Byte:Bit", "Parameter", "Value"));
        for (int i = 0; i < Parameters.Count; i++)
        {
          int minByte = Parameters[i].Range.MinByte;
          int minBit = Parameters[i].Range.MinBit;
          int maxByte = Parameters[i].Range.MaxByte;
          int maxBit = Parameters[i].Range.MaxBit;
          string byteRange = string.Format("{0}:{1} - {2}:{3}", minByte, minBit, maxByte, maxBit);
          // Standard data rows always show "0" in the page code column.
          b.AppendLine(string.Format("{0,-8} {1,-25} {2,-14} {3,-35} {4}", "0", Name, byteRange, Parameters[i].Name, Parameters[i].FormattedValue));
        }
      }

      return b.ToString();
    }

  }
}
