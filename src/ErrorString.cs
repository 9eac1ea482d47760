using System;
using ObsaTec.HBAs.LSI;
using ObsaTec.HBAs.LSI.MPI2;

namespace ObsaTec
{
    /// <summary>
    /// Encapsulates all the work and translation involved in producing a human-readable error report in case our service fails somehow.
    /// </summary>
    public static class ErrorString
    {
        /// <summary>Builds the error report for the specified severity, command, status and device.</summary>
        /// <param name="severity">The severity.</param>
        /// <param name="command">The command.</param>
        /// <param name="result">The result.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>System.String.</returns>
        public static string Set(string severity, string command, int result, string serialNumber)
        {

            // An undefined code makes Enum.GetName return null, which string.Format prints as
            // empty, leaving only " (0x0022)" for 34. X4 pads to at least four hex digits.
            string str = string.Format("{0} (0x{1})", Enum.GetName(typeof(IocStatus), result), result.ToString("X4"));

            // Every field, the last included, ends with Environment.NewLine, so the report always
            // closes with a line break.
            return string.Format("{0}: {1}{4}Status={2}{4}Device SN={3}{4}", severity, command, str, serialNumber,Environment.NewLine);
        }

    }
}
