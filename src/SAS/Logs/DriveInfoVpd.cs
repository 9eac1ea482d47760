using System;
using CustomAttributes = ObsaTec.CustomAttributes;

namespace ObsaTec.SAS.Logs
{
  /// <summary>
  /// VPD page E9h, the vendor's drive information page. Byte 4, the first byte after the header,
  /// is the drive's security mode (0 default, 1 secure).
  /// </summary>
  [CustomAttributes.PageID(0xE9, Name="Drive Information")]
  public class DriveInfoVpd : ScsiInquiryPage
  {
    private byte[] _rawData;

    public byte SecurityMode { get; private set; }

    public DriveInfoVpd(byte[] data)
    {
      _rawData = data;
      _Parse();
    }

    private void _Parse()
    {
      VpdHeader = InquiryVpdHeader.GetHeader(_rawData);
      Standard = false;
      Attribute attr = Attribute.GetCustomAttribute(GetType(), typeof(CustomAttributes.PageID));
      if (attr != null)
      {
        CustomAttributes.PageID pageid = (CustomAttributes.PageID)attr;
        Name = pageid.Name;
      }
      SecurityMode = _rawData[4];
    }
  }
}
