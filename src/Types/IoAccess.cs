/*
 * Supplies the fixed string choices for an I/O test: the access types, and named points in a
 * drive's LBA range that Multiplier turns into a fraction of the maximum LBA.
 */
using System.Collections.Generic;

namespace ObsaTec.Types
{
    public class IoAccess
    {
        public const string DEFAULT_DATA_PATTERN = "00";
        public static class Types
        {
            public const string READ        = "Read";
            public const string WRITE       = "Write";
            public const string VERIFY      = "Verify";
            public const string WRITEVERIFY = "Write Verify";
            /// <summary>
            /// Each call returns a new list, so callers may change it without affecting these
            /// constants.
            /// </summary>
            public static List<string> GetTypes()
            {
                return new List<string>()
                {
                    READ,
                    WRITE,
                    VERIFY,
                    WRITEVERIFY
                };
            }
        }
        public static class LbaRange
        {
            public const string MAXLBA   = "MAX LBA";
            public const string MAXLBA75 = "3/4 MAX LBA";
            public const string MAXLBA50 = "1/2 MAX LBA";
            public const string MAXLBA25 = "1/4 MAX LBA";
            public const string MINLBA   = "MIN LBA";
            /// <summary>
            /// Listed from largest to smallest, matching Multiplier's results from 1.0 down to 0.0.
            /// </summary>
            public static List<string> GetLbaRanges()
            {
                return new List<string>()
                {
                    MAXLBA,
                    MAXLBA75,
                    MAXLBA50,
                    MAXLBA25,
                    MINLBA
                };
            }
            /// <summary>
            /// Matching is exact and case-sensitive: "1/2 MAX LBA" gives 0.5 and "MIN LBA" gives
            /// 0.0. Any other string, null included, falls through the switch and returns -1, so
            /// callers must treat a negative result as unknown.
            /// </summary>
            public static double Multiplier(string lbaRange)
            {
                double multiplier = -1;
                switch(lbaRange)
                {
                    case MAXLBA:
                        multiplier = 1.0;
                        break;
                    case MAXLBA75:
                        multiplier = 0.75;
                        break;
                    case MAXLBA50:
                        multiplier = 0.50;
                        break;
                    case MAXLBA25:
                        multiplier = 0.25;
                        break;
                    case MINLBA:
                        multiplier = 0.0;
                        break;
                }
                return multiplier;
            }
        }
    }
}
