/*
 * Swaps each adjacent pair of bytes into a new array, and an odd trailing byte keeps its place.
 */
namespace ObsaTec.CustomClasses
{
  public static class AtaData
  {

    public static byte[] ByteSwap(byte[] data)
    {
      byte[] temp = new byte[data.Length];

      if (data.Length > 1)
      {
        for (int i = 0; i < data.Length - 1; i += 2)
        {
          temp[i] = data[i + 1];
          temp[i + 1] = data[i];
        }
        if (data.Length % 2 != 0)
          temp[data.Length - 1] = data[data.Length - 1];
      }
      else
      {
        // Arrays of length 0 or 1 are returned as the same instance, not a copy.
        temp = data;
      }

      return temp;
    }
  }
}
