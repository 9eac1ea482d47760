/*
 * Works out, once in the static constructor, the folder that holds firmware files, choosing it
 * from the platform in Globals._OS_INFO, and creates the folder when it is missing. On Unix the
 * folder is /usr/local/ followed by the application name. On Windows it is a Firmware subfolder
 * under an application-named folder in the user's documents folder. If creating the folder fails
 * for lack of permission, a message goes to standard error and Application.Exit is requested.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ObsaTec.CustomClasses;
using ObsaTec.Types;

namespace ObsaTec.CustomClasses
{
    public class Firmware
    {
        public static readonly string _PATH = string.Empty;

        static Firmware()
        {
            _PATH = string.Empty;

            if (Globals._OS_INFO.Platform == PlatformID.Unix)
            {
                string path = Path.DirectorySeparatorChar.ToString() +
                              "usr" + Path.DirectorySeparatorChar + "local" + Path.DirectorySeparatorChar +
                              Globals._APP_NAME;
                _PATH = path;
            }
            else if (Globals._OS_INFO.Platform == PlatformID.MacOSX)
            {
            }
            else if (Globals._OS_INFO.Platform == PlatformID.Win32NT ||
                     Globals._OS_INFO.Platform == PlatformID.Win32Windows)
            {
                string config =
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);

                // Adds a separator only when the documents path lacks one, so "C:\Docs" and
                // "C:\Docs\" both give "C:\Docs\<app name>\Firmware".
                config += config.EndsWith(Path.DirectorySeparatorChar.ToString())
                              ? Globals._APP_NAME + Path.DirectorySeparatorChar + "Firmware"
                              : Path.DirectorySeparatorChar + Globals._APP_NAME + Path.DirectorySeparatorChar +
                                "Firmware";

                _PATH = config;
            }

            if (!Directory.Exists(_PATH))
            {
                try
                {
                    // CreateDirectory also builds any missing parent folders along the way.
                    Directory.CreateDirectory(_PATH);
                }
                catch (UnauthorizedAccessException)
                {
                    Console.Error.WriteLine(
                        "Cannot create firmware repository.\nYou must have administrator privileges!");
                    Application.Exit();
                }
            }
        }

        public static string GetFirmwareFolder(PartNumber pn, string fwName)
        {
            return string.Empty;
        }
    }
}
