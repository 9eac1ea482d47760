using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.AppLogging;
using ObsaTec.CustomClasses;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GaldaBex.Tests
{
    /// <summary>
    /// Starts the main window the way Program does, on a drive folder of the test's own.
    /// </summary>
    public static class TestApp
    {
        public static FormMain Start(string drivesFolder)
        {
            Environment.SetEnvironmentVariable("GALDABEX_DRIVES", drivesFolder);
            // The program loads the HBA library from its own folder; under the test host that is
            // the host's folder, so point it at the test's output, where the build put it.
            DllVendors.LSI_DLL2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lsidll.dll");
            DllVendors.ESS_DLL2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OSVInterLib.dll");
            if (Program._ApplicationLog == null)
            {
                Program._ApplicationLog = new LogFile(Globals._APP_NAME, true);
            }
            // The tile list is static (one per process); drop the tiles of an earlier test's window.
            if (FormMain._FormDevices != null)
            {
                FormMain._FormDevices.RollUpList.Clear();
            }
            FormMain form = new FormMain();
            form.Show();
            Pump(() => TestDevices.Devices.Count > 0 || form.StatusText.Contains("discovered"));
            return form;
        }

        /// <summary>
        /// A fresh copy of the sample drives (or of the named ones) in a folder of its own.
        /// </summary>
        public static string CopySampleDrives(params string[] names)
        {
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drives");
            string target = Path.Combine(Path.GetTempPath(), "galdabex-" + Guid.NewGuid().ToString("N"));
            foreach (string drive in Directory.GetDirectories(source).Where(d => names.Length == 0 || names.Contains(Path.GetFileName(d))))
            {
                string dir = Path.Combine(target, Path.GetFileName(drive));
                Directory.CreateDirectory(dir);
                foreach (string file in Directory.GetFiles(drive))
                {
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                }
            }
            return target;
        }

        /// <summary>
        /// Runs the message loop until done() holds (the report windows are written through it).
        /// </summary>
        public static void Pump(Func<bool> done, int timeoutMs = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.DoEvents();
        }

        public static void Wait(ManualResetEvent[] jobs)
        {
            Pump(() => jobs.All(j => j.WaitOne(0)), 60000);
            Pump(() => false, 200);
        }
    }
}
