/*
 * Keeps a persisted set of locked-out devices in the application settings, each keyed by a string
 * built from its part number and serial number. Lockout adds keys that are not yet present, saves
 * the settings, logs the change and drops the device from the main form's selected devices.
 * IsLocked checks whether a device's key is in the set, and ClearLockouts empties the set and
 * saves it. Errors are reported through ExceptionReporter and are not rethrown.
 */
namespace ObsaTec.Lockouts
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObsaTec.ExceptionHandlers;
    using ObsaTec.Properties;
    #endregion Using Directives

    public static class DeviceLockouts
    {
        #region Methods (4)

        public static void Lockout(TestDevice[] devicesToLockout)
        {
            // Each device has its own try block, so a failure for one device is reported and the
            // loop goes on to the next.
            foreach (var td in devicesToLockout)
            {
                var address = MakeLockoutAddress(td.SerialNumber, (string)td.PartNumber);

                try
                {
                    // The Contains check keeps duplicate keys out, and it means a device that is
                    // already locked is neither logged nor removed from the selection again.
                    if (!Settings.Default.Lockouts.Contains(address))
                    {
                        Settings.Default.Lockouts.Add(address);
                        // The settings are saved after each key is added, so keys added before a
                        // later failure in the loop stay persisted.
                        Settings.Default.Save();

                        Program._ApplicationLog.Write(string.Format("Locked-out device {0}.{1}", td.SerialNumber, Environment.NewLine));

                        FormMain._FormDevices.SelectedDevices.Remove(td);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionReporter.Print(ex, td, false, "Error occurred while locking out device " + td.SerialNumber);
                }
            }
        }

        public static void ClearLockouts()
        {
            try
            {
                Settings.Default.Lockouts.Clear();
                Settings.Default.Save();

                Program._ApplicationLog.Write(string.Format("Cleared all device lock-outs.{0}", Environment.NewLine));
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex);
            }
        }

        public static Boolean IsLocked(TestDevice testDevice)
        {
            // Starts false, so if building the key or the lookup throws, the device is reported as
            // not locked.
            var isLocked = false;

            try
            {
                var address = MakeLockoutAddress(testDevice.SerialNumber, (string)testDevice.PartNumber);

                if (Settings.Default.Lockouts.Contains(address))
                {
                    isLocked = true;
                }
                else
                {
                    isLocked = false;
                }
            }
            catch (Exception ex)
            {
                // this method gets called often so we can't pop up a message box every time.
                ExceptionReporter.Print(ex);
            }

            return isLocked;
        }

        private static String MakeLockoutAddress(String serialNumber, String partNumber)
        {
            // Part "AB" and serial "123" give "pABh123". NUL characters are removed from the
            // joined key, so values that differ only by embedded NULs give the same key.
            return string.Format("p{0}h{1}", partNumber, serialNumber).Replace("\0", string.Empty);
        }

        #endregion Methods
    }
}
