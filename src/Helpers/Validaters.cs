/*
 * Checks whether a character sequence is made only of hexadecimal digits, accepting either case.
 */
namespace ObsaTec.Helpers
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    #endregion Using Directives

    public static class Validaters
    {
        #region Validator Methods

        public static Boolean IsHex(IEnumerable<Char> chars)
        {
            // Null input, or the string.Empty instance itself, is rejected before any character is
            // examined.
            if ((chars == null) || (Object)chars == (Object)string.Empty)
            {
                return false;
            }

            foreach (char c in chars)
            {
                if (!( (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F') ))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Validator Methods
    }
}
