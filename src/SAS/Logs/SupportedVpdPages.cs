/*
 * Parses the VPD page listing supported page codes (PageID 0) into a list of integers. The
 * constructor stores the buffer, reads the VPD header, takes the page name from this class's
 * PageID attribute, and then copies one code per byte after the 4-byte header.
 */
using System;
using System.Collections.Generic;
using CustomAttributes = ObsaTec.CustomAttributes;

namespace ObsaTec.SAS.Logs
{
  [CustomAttributes.PageID(0, Name="Supported VPD Pages")]
  public class SupportedVpdPages : ScsiInquiryPage
  {
    private byte[] _rawData;
    private List<int> _directory;

    public List<int> Directory { get { return _directory; } }

    public SupportedVpdPages(byte[] data)
    {
      _rawData = data;
      _Parse();
    }

    private void _Parse()
    {
      VpdHeader = InquiryVpdHeader.GetHeader(_rawData);
      Standard = false;
      // GetType() returns the runtime type, so the attribute is read from whatever class the
      // object actually is.
      Attribute attr = Attribute.GetCustomAttribute(GetType(), typeof(CustomAttributes.PageID));
      if (attr != null) 
      {
        CustomAttributes.PageID pageid = (CustomAttributes.PageID)attr;
        Name = pageid.Name;
      }
      _GetPages();
    }

    private void _GetPages()
    {
      _directory = new List<int>();
      // Reads PageLength bytes starting at offset 4; e.g. a PageLength of 3 gives the codes at
      // bytes 4, 5 and 6.
      for (int i = 4; i < VpdHeader.PageLength + 4; i++)
      {
        _directory.Add(_rawData[i]);
      }
    }
  }
}
