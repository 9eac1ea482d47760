/*
 * Converts sector counts into a decimal-gigabyte capacity and a binary-megabyte-per-second
 * transfer rate.
 */
using System;

namespace ObsaTec.CustomClasses
{
  public static class DeviceMath
  {
    public static int CapacityGB(long maxLba, long sectorSize)
    {
      // maxLba is the last sector, so +1 gives the count; 1953525167 with 512 gives 1000.2, which
      // becomes 1000.
      return Convert.ToInt32(((maxLba + 1) * sectorSize) / 1E+9);
    }

    public static double GetXferRate(ulong numOfTransferredSectors, int sectorSize, double duration)
    {
      try
      {
        // Bytes go to MiB via 1024², are divided by seconds, and are rounded to two decimals.
        return Math.Round(
          (((ulong)((long)numOfTransferredSectors * sectorSize) / Math.Pow(1024, 2)) / duration),
          2,
          MidpointRounding.AwayFromZero
          );
      }
      catch (Exception)
      {
        throw;
      }
    }
  }
}
