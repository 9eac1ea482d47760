/*
 * Builds drive folders by hand and checks what discovery makes of them: device classes, identity
 * fields, capacity, tiles, report tabs, selection, SMART readings and the device log across a
 * refresh. The folders hold a SAS INQUIRY answer and serial page, an ATA IDENTIFY block, or NVMe
 * controller and namespace identify data, each saved as spaced hex. MakeDrives writes one drive
 * per interface under a fresh folder through Drive. Put places ASCII fields at the offsets those
 * standards define, with ATA text swapped within each 16-bit word. _Tile and _Report reach a
 * drive's tile and report text, and skip tiles left over from earlier windows.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.CustomControls;
using ObsaTec.SAS;
using ObsaTec.SATA;
using Xunit;

namespace GaldaBex.Tests
{
    /// <summary>
    /// Discovery, tiles, report tabs and selection, on drive folders made here.
    /// </summary>
    public class DriveTests
    {
        private static string Hex(byte[] data)
        {
            // Writes lower-case two-digit hex separated by single spaces, e.g. {0x0A, 0xFF}
            // becomes "0a ff".
            return string.Join(" ", data.Select(b => b.ToString("x2")));
        }

        private static void Put(byte[] data, int offset, string text, bool ataSwap = false)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            for (int i = 0; i < bytes.Length; i++)
            {
                // With ataSwap, i ^ 1 swaps the bytes of each pair as ATA strings are stored, so
                // "B200" at 46 lands as '2','B','0','0'; an odd-length text puts its last byte one
                // place further on.
                data[offset + (ataSwap ? i ^ 1 : i)] = bytes[i];
            }
        }

        private static string Drive(string root, string name, string iface, params (string file, byte[] data)[] files)
        {
            string dir = Path.Combine(root, name);
            Directory.CreateDirectory(dir);
            // 4194304 blocks of 512 bytes is 2 GiB, the capacity the discovery test expects on
            // every drive.
            File.WriteAllText(Path.Combine(dir, "drive.txt"), "interface=" + iface + "\nblocks=4194304\nblocksize=512\n");
            foreach (var f in files)
            {
                File.WriteAllText(Path.Combine(dir, f.file), Hex(f.data));
            }
            return dir;
        }

        /// <summary>
        /// One drive of each interface, with its identity in the files the program reads.
        /// </summary>
        public static string MakeDrives(string sasSerial, string sataSerial, string nvmeSerial)
        {
            string root = TestApp.CopySampleDrives("none");
            byte[] inquiry = new byte[96];
            // The additional length counts the bytes after byte 4, so 91 makes a 96-byte INQUIRY
            // answer.
            inquiry[4] = 91;
            // Vendor, product and revision sit at offsets 8, 16 and 32 with widths 8, 16 and 4,
            // and the product is padded with spaces to fill its field.
            Put(inquiry, 8, "TESTVEND");
            Put(inquiry, 16, "TESTSASMODEL    ");
            Put(inquiry, 32, "A100");
            byte[] serial = new byte[4 + sasSerial.Length];
            // Byte 1 gives the page code 80h and byte 3 the serial's length, with the serial
            // itself from byte 4.
            serial[1] = 0x80;
            serial[3] = (byte)sasSerial.Length;
            Put(serial, 4, sasSerial);
            Drive(root, "a", "SAS", ("12.hex", inquiry), ("120180.hex", serial));

            byte[] identify = new byte[512];
            // Serial, firmware revision and model take the IDENTIFY words starting at 10, 23 and
            // 27, which are bytes 20, 46 and 54, and are space-padded to 20, 8 and 40 characters.
            Put(identify, 20, sataSerial.PadRight(20), true);
            Put(identify, 46, "B200    ", true);
            Put(identify, 54, "TESTSATAMODEL".PadRight(40), true);
            // Byte 202 holds bits 16 to 23 of the little-endian count at byte 200, so 0x40 × 65536
            // = 4194304.
            identify[202] = 0x40;                       // 48-bit sector count 4194304
            Drive(root, "b", "SATA", ("ec.hex", identify));

            byte[] controller = new byte[4096];
            // Serial, model and firmware revision go at bytes 4, 24 and 64 of the identify
            // controller data, without the ATA byte swap.
            Put(controller, 4, nvmeSerial.PadRight(20));
            Put(controller, 24, "TESTNVMEMODEL".PadRight(40));
            Put(controller, 64, "C300    ");
            byte[] ns = new byte[4096];
            // The namespace size is little-endian at byte 0, so 0x40 in byte 2 is 0x40 × 65536 =
            // 4194304 blocks.
            ns[2] = 0x40;                               // NSZE 4194304
            // 9 is the power of two for the block size: 2^9 = 512 bytes.
            ns[128 + 2] = 9;                            // LBA format 0: 512-byte blocks
            Drive(root, "c", "NVMe", ("identify_ctrl.hex", controller), ("identify_ns.hex", ns));
            return root;
        }

        [Fact]
        public void DiscoveryShowsEachDriveAsItsClassWithTileAndReportTab()
        {
            FormMain form = TestApp.Start(MakeDrives("SASSERIAL01", "SATASERIAL02", "NVMESERIAL03"));
            try
            {
                Assert.Equal(3, TestDevices.Devices.Count);
                // The assertions take the devices in folder order a, b and c, one per interface.
                TestDevice sas = TestDevices.Devices[0], sata = TestDevices.Devices[1], nvme = TestDevices.Devices[2];
                Assert.IsType<SasDevice>(sas);
                Assert.Equal(("SASSERIAL01", "A100", "TESTSASMODEL"), (sas.SerialNumber, sas.FirmwareVersion, sas.PartNumber.ActualPartNumber));
                Assert.IsType<SataDevice>(sata);
                Assert.Equal(("SATASERIAL02", "B200", "TESTSATAMODEL"), (sata.SerialNumber, sata.FirmwareVersion, sata.PartNumber.ActualPartNumber));
                // NVMe is matched on the exact type, so a drive of that interface is neither of
                // the two subclasses above.
                Assert.Equal(typeof(TestDevice), nvme.GetType());
                Assert.Equal(("NVMESERIAL03", "C300", "TESTNVMEMODEL"), (nvme.SerialNumber, nvme.FirmwareVersion, nvme.PartNumber.ActualPartNumber));
                Assert.All(TestDevices.Devices, td => Assert.Equal("2 GB", (string)td.LogicalCapacity));

                // The titles are sorted before the comparison, so only the set of tiles is checked
                // and not their order on screen.
                Assert.Equal(new[] { "NVMESERIAL03", "SASSERIAL01", "SATASERIAL02" }, FormMain._FormDevices.RollUpList.Select(p => p.Title).OrderBy(t => t));
                Assert.Equal("SASSERIAL01", sas.ReportWindow.TabText);
                Assert.Same(form.DockPanel, sas.ReportWindow.DockPanel);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ADriveThatAnswersNoIdentityIsLeftOutAndTheErrorShown()
        {
            string root = MakeDrives("S1", "S2", "S3");
            // Without the INQUIRY answer, the SAS drive has no identity to read.
            File.Delete(Path.Combine(root, "a", "12.hex"));
            FormMain form = TestApp.Start(root);
            try
            {
                // Only the other two drives are listed, so the failed drive leaves no device
                // behind.
                Assert.Equal(new[] { "S2", "S3" }, TestDevices.Devices.Select(d => d.SerialNumber));
                Assert.Contains("Inquiry failed", form.StatusText);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void PartNumberDecodesEachNandTypeOfThe1YnmLetters()
        {
            // The fifth letter of the part number selects the NAND type, and U, V, W and X map in
            // order to the four types.
            Assert.Equal(new[] { "SLC (_1Ynm)", "MLC_x2 (_1Ynm)", "eMLC (_1Ynm)", "TLC_x3 (_1Ynm)" },
                "UVWX".Select(nand => new ObsaTec.CustomClasses.PartNumber("SDLF" + nand + "DAM-400G-1H01").NAND_Type));
        }

        [Fact]
        public void TilesAndNvmeSummaryShowLifeUsedAndTemperaturesFromSmart()
        {
            string root = TestApp.CopySampleDrives("2-nvme");
            string smartTxt = Path.Combine(root, "2-nvme", "smart.txt");
            // The composite temperature is in kelvin, so 320 gives 320 - 273 = 47 C on the NVMe
            // tile and report.
            File.WriteAllText(smartTxt, File.ReadAllText(smartTxt).Replace("CompositeTemperature=311", "CompositeTemperature=320").Replace("PercentageUsed=3", "PercentageUsed=17"));
            byte[] identify = new byte[512];
            Put(identify, 20, "SATASMART".PadRight(20), true);
            Put(identify, 54, "SDLFXXXX-400G-1001".PadRight(40), true);
            byte[] smart = new byte[512];
            // SMART entries are 12 bytes each from byte 2, so attribute 194 starts at byte 14; in
            // each entry the raw value begins at the entry's sixth byte.
            new byte[] { 0xAD, 0x32, 0x00, 0x64, 0x64, 23, 0, 0, 0 }.CopyTo(smart, 2);      // 173: 23 % life used
            new byte[] { 0xC2, 0x22, 0x00, 0x41, 0x34, 41, 0, 15, 58 }.CopyTo(smart, 14);  // 194: 41 C now, 58 C highest
            Drive(root, "1-sata", "SATA", ("ec.hex", identify), ("b0d0.hex", smart));
            FormMain form = TestApp.Start(root);
            try
            {
                // Each tile is expanded before its three statistic boxes are read, and the tiles
                // are sorted by title so the NVMe tile comes before "SATASMART".
                string[] stats = FormMain._FormDevices.RollUpList.OrderBy(p => p.Title).Select(p =>
                {
                    p.Expand();
                    return string.Join(" ", Enumerable.Range(1, 3).Select(i => (DeviceStatBox)p.Controls.Find("deviceStatBox" + i, true)[0]).Select(b => b.Title + "=" + b.StatisticText));
                }).ToArray();
                Assert.Equal(new[] { "Life Used=17% Cur Temp=47C Avl Spare=98%", "Life Used=23% Max Temp=58C Cur Temp=41C" }, stats);

                FormMain._FormDevices.RollUpList.Single(p => p.Title == "OBN2041C0003").SelectIt();
                TestDevice nvme = TestDevices.Devices.Single(d => d.SerialNumber == "OBN2041C0003");
                // The NVMe tile is the only one selected when the report starts, and the wait
                // below allows up to 60 s for it to finish.
                form.DoDiagReport();
                TestApp.Pump(() => nvme.ReportWindow.Controls.OfType<RtfReportControl>().Single().Text.Contains("---Diagnostic Report Completed!---"), 60000);
                string report = nvme.ReportWindow.Controls.OfType<RtfReportControl>().Single().Text;
                Assert.Matches(@"Temperature \(C\)\s+= 47\s", report);
                Assert.Matches(@"% Life Used\s+= 17\s", report);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ClickingTilesSelectsAndDeselectsTheirDrives()
        {
            FormMain form = TestApp.Start(MakeDrives("S1", "S2", "S3"));
            try
            {
                RollUpPanel first = FormMain._FormDevices.RollUpList.Single(p => p.Title == "S1");
                RollUpPanel second = FormMain._FormDevices.RollUpList.Single(p => p.Title == "S3");
                first.SelectIt();
                second.SelectIt();
                Assert.Equal(new[] { "S1", "S3" }, FormMain._FormDevices.SelectedDevices.Select(d => d.SerialNumber));
                first.DeselectIt();
                Assert.Equal(new[] { "S3" }, FormMain._FormDevices.SelectedDevices.Select(d => d.SerialNumber));
            }
            finally
            {
                form.Close();
            }
        }

        private static string _Report(TestDevice td)
        {
            // Reads the report box through a private field of the report window by reflection.
            return ((RichTextBox)typeof(FormRtfReport).GetField("rtfReportControl1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(td.ReportWindow)).Text;
        }

        private static RollUpPanel _Tile(string serial)
        {
            // Matches on serial, but only among tiles still on the devices form, so tiles left
            // from earlier windows are skipped.
            return FormMain._FormDevices.RollUpList.Single(p => p.Title == serial && FormMain._FormDevices.Controls.Contains(p));
        }

        [Fact]
        public void ADeselectedTileWhoseCommandRefreshedItGetsNoMoreCommands()
        {
            FormMain form = TestApp.Start(MakeDrives("S1", "S2", "S3"));
            try
            {
                TestDevice sas = TestDevices.Devices[0], sata = TestDevices.Devices[1];
                _Tile("S1").SelectIt();
                form.DoInquiry(false);
                TestApp.Pump(() => _Report(sas).Contains("Inquiry Complete"));
                // Once Inquiry completes, the S1 tile's Tag no longer holds the device object
                // captured at start, which shows the command refreshed the tile.
                Assert.NotSame(sas, _Tile("S1").Tag);
                _Tile("S2").SelectIt();
                _Tile("S1").DeselectIt();
                form.DoIdentify();
                TestApp.Pump(() => _Report(sata).Contains("Identify Complete"));
                // Gives any command that wrongly went to the deselected drive half a second to
                // show up in a report.
                TestApp.Pump(() => false, 500);
                Assert.Equal(new[] { sata }, FormMain._FormDevices.SelectedDevices);
                Assert.DoesNotContain("Identify", _Report(sas));
                // Splitting on the text and skipping the first piece leaves one piece per
                // occurrence, so Single means Identify ran on the SATA drive exactly once.
                Assert.Single(_Report(sata).Split(new[] { "Identify Complete" }, StringSplitOptions.None).Skip(1));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void RefreshKeepsTheRunsBeforeItInTheDeviceLog()
        {
            // An eight-character suffix from a new GUID gives the drive a serial that no earlier
            // run used.
            string serial = "LOG" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            FormMain form = TestApp.Start(MakeDrives(serial, "S2", "S3"));
            try
            {
                _Tile(serial).SelectIt();
                form.DoInquiry(false);
                TestApp.Pump(() => _Report(TestDevices.Devices[0]).Contains("Inquiry Complete"));
                // Refreshing builds new tiles, so the tile has to be selected again before the
                // second Inquiry.
                form.RefreshDevices();
                _Tile(serial).SelectIt();
                form.DoInquiry(false);
                // The report box shows a line before the command's thread writes it to the log.
                Func<int> runsInLog = () =>
                {
                    // Shared read and write access lets the log be opened while another handle may
                    // still be writing to it.
                    using (StreamReader log = new StreamReader(new FileStream(TestDevices.Devices[0].DeviceLog.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        // N occurrences split the text into N + 1 pieces, so two completed runs
                        // count as 2.
                        return log.ReadToEnd().Split(new[] { "Inquiry Complete" }, StringSplitOptions.None).Length - 1;
                    }
                };
                // The log is polled for up to 5 s because the command thread writes it after the
                // report box is updated; exactly 2 means the refresh kept the first run's lines.
                TestApp.Pump(() => runsInLog() >= 2, 5000);
                Assert.Equal(2, runsInLog());
            }
            finally
            {
                form.Close();
            }
        }
    }
}
