/*
 * Declares a public class with no fields, properties or methods.
 */
namespace ObsaTec.SATA
{
    public class IdentifyDeviceData
    {
    }
}
