/*
 * Returns where a length-prefixed block ends: the length field's value plus that field's offset
 * and size.
 */
using ObsaTec.Helpers;

namespace ObsaTec.CustomClasses
{
  public static class DeviceBuffer
  {
    public static int GetDataLength(this byte[] buffer, int startByte, int length)
    {
      return (int)(Extensions.GetIntFromByteArray(buffer, startByte, length) + startByte + length);
    }
  }
}
