/*
 * Contract for SMART data: a subclass parses a buffer into attributes and exposes them through
 * Attributes.
 */
namespace ObsaTec.SATA.SMART
{
    public abstract class SmartData
    {
        public abstract SmartAttribute[] Attributes { get; }

        public abstract SmartAttribute[] GetSmartAttributes(byte[] dataBuffer, string prodName);
    }
}
