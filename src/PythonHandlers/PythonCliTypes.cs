/*
 * Names the two command-line kinds available here: HSAS and HSATA.
 */
using Microsoft.Win32;


namespace ObsaTec.PythonHandlers
{
    public enum PythonCliTypes
    {
        HSAS,
        HSATA,
    };

}
