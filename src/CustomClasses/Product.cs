/*
 * Holds the decoded fields of one model number, each a lookup record from the tables except the
 * raw capacity string, and checks the shape of a capacity text.
 */
using System;

namespace ObsaTec.CustomClasses
{
    public class Product
    {
        public InterfaceAndFormFactor InterfaceAndFormFactor;
        public NANDTechnology NANDTech;
        public ASIC ASIC;
        public UseCase UseCase;
        public string Capacity;
        public InterfaceAndLinkRate InterfaceAndLinkRate;
        public Protocol Protocol;
        public CustomerCode CustomerCode;

        /// <summary>
        /// Accepts exactly four characters: three that Convert.ToInt32 parses, then an upper-case
        /// 'G' or 'T'. For example, "480G" passes, while "1T" and "480g" fail. The number is
        /// discarded, Capacity is left unset, and a null argument throws.
        /// </summary>
        public bool TryParseCapacity(string capacityString)
        {
            bool retval = true;            

            if (capacityString.Length == 4)
            {
                try
                {
                    Convert.ToInt32(capacityString.Substring(0, 3));
                }
                catch
                {
                    retval = false;
                }

                if (capacityString[3] != 'G' && capacityString[3] != 'T')
                {
                    retval = false;
                }
            }
            else
            {
                retval = false;
            }

            return retval;
        }
    }
}
