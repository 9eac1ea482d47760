/*
 * Renders a byte buffer as a hex dump. The output has a header line, then rows of 16 bytes, each
 * with an eight-digit hex offset, the hex values and a text column from ByteToASCII. ToString
 * rebuilds the whole string on each call. It flushes a row when the next 16-byte boundary starts,
 * and it finishes the last row by hand. A length of zero yields an empty string with no header.
 */
using System;
using System.Text;
using ObsaTec.Helpers;

namespace ObsaTec.CustomClasses
{
  public class HexBufferString
  {
    private static readonly string NEWLINE = Environment.NewLine;
    private byte[] _dataBuf;
    private int _length;
    private int _startOffset;
    private string _bufferString;
    
    public int Length { get { return _length; } }
    //
    // CONSTRUCTORS
    //
    public HexBufferString(byte[] buffer, int length, int startOffset)
    {
      // Only the array reference is stored, so later changes to the caller's array show up in the
      // dump.
      this._dataBuf = buffer;
      this._length = length;
      // This value only shifts the printed offsets; bytes are always read from index 0.
      this._startOffset = startOffset;
    }

    public HexBufferString(byte[] buffer, int length)
        : this(buffer, length, 0)
    { }

    //
    // TO-STRING
    //
    public string ToString()
    {
      string hexBuf = string.Empty;
      string strBuf = string.Empty;

      StringBuilder buffString = new StringBuilder();
      
      // Add a header line
      if (_length > 0)
      {
        buffString.AppendLine("Offset(h) 00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F");
        buffString.AppendLine("---------------------------------------------------------");
      }

      // Loop through the buffer and generate a Hex table and a String table
      for (int i = 0; i <= _length - 1; i++)
      {
        // At each boundary the previous row is written before the new offset; the first row has
        // nothing to flush and gets no leading newline.
        if (i % 16 == 0)
        {
          buffString.Append(hexBuf);
          if (hexBuf != string.Empty)
          { buffString.Append(" "); }
          buffString.Append(strBuf);
          if (i != 0)
          {
            buffString.AppendLine();
          }
          // With a start offset of 0x100, the row at i = 16 prints 00000110.
          buffString.Append(string.Format("{0:X8}", _startOffset + i));
          buffString.Append("  ");
          hexBuf = string.Empty;
          strBuf = string.Empty;
        }

        // Each byte takes three characters, so a full row of hex is 48 characters wide.
        hexBuf += string.Format("{0:X2}", Convert.ToInt32(_dataBuf[i])) + " ";
        strBuf += _dataBuf[i].ByteToASCII();

        // No later boundary exists to flush the final row, so it is written here.
        if (i == _length - 1)
        {
          buffString.Append(hexBuf);
          if (hexBuf != string.Empty)
          {
            // Pad to align with columns of incomplete hex rows
            if (hexBuf.Length < 48)
            {
              int padd = 48 - hexBuf.Length;
              // The loop appends padd+1 spaces, so the text column starts at 49 as on full rows;
              // five bytes leave 15 characters, then 34 spaces follow.
              for (int j = 0; j <= padd; j++)
              {
                buffString.Append(" ");
              }
            }
            else
            { buffString.Append(" "); }

                    
          }
          buffString.Append(strBuf);
          buffString.Append(NEWLINE);
          break;
        }
      }

      //
      // CLean up
      //
      _bufferString = buffString.ToString();
      return _bufferString;
    }
  }
}
