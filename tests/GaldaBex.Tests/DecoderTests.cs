/*
 * Drives the Binary Decoder window end to end, starting from the main window's Tools menu, and
 * checks what it writes. A zipped SCSI capture must come back as a _Decoded.zip with one text file
 * per item. A SATA item must gain a text file beside it. An external event-log decoder that floods
 * its error stream must still yield its output. Decode relies on the menu click not returning
 * until the decoder has closed: a WinForms timer fills the form once, clicks Decode and takes the
 * message box text while that click is still running. A last test checks which tools each product
 * enables and how SATA_CSA_Item_Decoder turns item names into page codes per tool.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ionic.Zip;
using ObsaTec;
using ObsaTec.BinaryDecode.Decoders;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.CustomClasses;
using Xunit;

namespace GaldaBex.Tests
{
    public class DecoderTests
    {
        [Fact]
        public void DecodingScsiArchiveWritesDecodedZip()
        {
            // A new temporary folder per test, so capture.zip and capture_Decoded.zip from one
            // test never meet another's.
            string folder = NewFolder();
            string capture = Path.Combine(folder, "capture");
            Directory.CreateDirectory(capture);
            // Each decoded text is named after its item, so INQ_00.bin is checked below as
            // INQ_00.txt. The bytes are the 0-sas sample drive's answer files.
            File.WriteAllBytes(Path.Combine(capture, "INQ_00.bin"), SampleBytes("0-sas", "12.hex"));
            File.WriteAllBytes(Path.Combine(capture, "LogPage_2F_00.bin"), SampleBytes("0-sas", "4d006f.hex"));
            File.WriteAllBytes(Path.Combine(capture, "ModePage_08_00.bin"), SampleBytes("0-sas", "5a0008.hex"));
            // Five raw bytes that come back below as the hex dump line "Entry 0000: 31 02 00 00
            // 10".
            File.WriteAllBytes(Path.Combine(capture, "EVENTLOG.bin"), new byte[] { 0x31, 0x02, 0, 0, 0x10 });
            using (ZipFile zip = new ZipFile())
            {
                zip.AddDirectory(capture);
                zip.Save(Path.Combine(folder, "capture.zip"));
            }
            // The event log is decoded by a dump_event_log.exe found in the package folder, so the
            // one built beside the tests is copied into the folder that Decode is given as its
            // package.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dump_event_log.exe"), Path.Combine(folder, "dump_event_log.exe"));

            // The same folder holds the archive and serves as the package, so both the definition
            // files and dump_event_log.exe are looked up there.
            string message = Decode(ProductNames.Optimus, "SCLI", Path.Combine(folder, "capture.zip"), folder);

            Assert.Contains("Successfully decoded", message);
            // The output zip sits beside the input and takes its name plus "_Decoded".
            using (ZipFile zip = ZipFile.Read(Path.Combine(folder, "capture_Decoded.zip")))
            {
                Assert.Contains("OBLBA1X1128M2X01", Entry(zip, "INQ_00.txt"));
                // Contains compares exact text, so the padding between the field name and its
                // value is part of what is checked.
                Assert.Contains("MostRecentTemperature                              35", Entry(zip, "LogPage_2F_00.txt"));
                Assert.Contains("WCE                                                1", Entry(zip, "ModePage_08_00.txt"));
                Assert.Contains("Entry 0000: 31 02 00 00 10", Entry(zip, "EVENTLOG.txt"));
            }
        }

        [Fact]
        public void EventLogDecoderThatWritesMuchToItsErrorOutputStillGivesItsEntries()
        {
            string folder = NewFolder();
            string capture = Path.Combine(folder, "capture");
            Directory.CreateDirectory(capture);
            File.WriteAllBytes(Path.Combine(capture, "EVENTLOG.bin"), new byte[] { 0x31, 0x02, 0, 0, 0x10 });
            using (ZipFile zip = new ZipFile())
            {
                zip.AddDirectory(capture);
                zip.Save(Path.Combine(folder, "capture.zip"));
            }
            // A package decoder that warns at length before printing; it gives up after 15 s if
            // nobody reads its warnings.
            string decoder = Path.Combine(folder, "dump_event_log.exe");
            // 20000 lines of about 24 bytes is far more than a pipe buffer holds. The script
            // therefore stalls on stderr unless the decoder drains that stream while it waits, and
            // "1 entries" reaches EVENTLOG.txt only if it does.
            File.WriteAllText(decoder, "#!/usr/bin/env python3\nimport signal, sys\nsignal.alarm(15)\nsys.stderr.write('warning: reserved field\\n' * 20000)\nsys.stderr.flush()\nprint('1 entries')\n");
            // The shebang line only runs once the file is executable, so this test needs a
            // Unix-like host with python3.
            System.Diagnostics.Process.Start("chmod", "+x \"" + decoder + "\"").WaitForExit();

            string message = Decode(ProductNames.Optimus, "SCLI", Path.Combine(folder, "capture.zip"), folder);

            Assert.Contains("Successfully decoded", message);
            using (ZipFile zip = ZipFile.Read(Path.Combine(folder, "capture_Decoded.zip")))
            {
                Assert.Contains("1 entries", Entry(zip, "EVENTLOG.txt"));
            }
        }

        [Fact]
        public void DecodingSataItemWritesTextFileBesideIt()
        {
            string folder = NewFolder();
            // The item file is named with a serial prefix and _IDENTIFY, and the decoded text
            // checked at the end carries that serial.
            string item = Path.Combine(folder, "OBT2041B0002_IDENTIFY.bin");
            File.WriteAllBytes(item, SampleBytes("1-sata", "ec.hex"));

            // The item's own folder is passed as the package, and no archive is involved, so the
            // output is a lone .txt beside the item.
            string message = Decode(ProductNames.Pegasus, "GaldaBex", item, folder);

            // The success message names the output path, which is the item's path with its
            // extension changed to .txt.
            Assert.Contains("Output: " + Path.ChangeExtension(item, "txt"), message);
            string text = File.ReadAllText(Path.ChangeExtension(item, "txt"));
            Assert.Contains("SerialNumber                                       OBT2041B0002", text);
            Assert.Contains("FirmwareRevision                                   T1B2C3D4", text);
        }

        [Fact]
        public void ProductEnablesItsToolsAndToolNamesThePageCode()
        {
            using (FormBinaryDecoder decoder = new FormBinaryDecoder())
            {
                Pick(decoder, ProductNames.Optimus);
                // hsas is checked before switching product, so the switch to Pegasus has to clear
                // it and fall back to SCLI.
                Field<RadioButton>(decoder, "hsasRadioButton").Checked = true;
                Assert.True(Field<RadioButton>(decoder, "hsasRadioButton").Enabled);
                Assert.False(Field<RadioButton>(decoder, "hsataRadioButton").Enabled);

                // A SATA product turns hsas off and falls back to SCLI.
                Pick(decoder, ProductNames.Pegasus);
                Assert.False(Field<RadioButton>(decoder, "hsasRadioButton").Enabled);
                Assert.True(Field<RadioButton>(decoder, "hsataRadioButton").Enabled);
                Assert.True(Field<RadioButton>(decoder, "SCLIRadioButton").Checked);

                Pick(decoder, ProductNames.Voyager);
                // Voyager leaves neither hsas nor hsata enabled, while GaldaBex and SCLI stay
                // enabled.
                Assert.False(Field<RadioButton>(decoder, "hsasRadioButton").Enabled || Field<RadioButton>(decoder, "hsataRadioButton").Enabled);
                Assert.True(Field<RadioButton>(decoder, "GaldaBexRadioButton").Enabled && Field<RadioButton>(decoder, "SCLIRadioButton").Enabled);
            }

            int page;
            SATA_CSA_Item_Decoder sata = new SATA_CSA_Item_Decoder();
            // The page code depends on the tool. The SCLI-style "ATALOG_3E" gives 0x3E, the
            // GaldaBex-style "SN_ATALOG_03H" gives 0x03, and hsata refuses the SCLI-style name.
            Assert.True(sata.getPageCode("ATALOG_3E", FormBinaryDecoder.Tools.SCLI, out page) && page == 0x3E);
            Assert.True(sata.getPageCode("SN_ATALOG_03H", FormBinaryDecoder.Tools.GaldaBex, out page) && page == 0x03);
            Assert.False(sata.getPageCode("ATALOG_3E", FormBinaryDecoder.Tools.hsata, out page));
        }

        /// <summary>
        /// Opens the decoder from the Tools menu and fills it as a user would (the package as its
        /// Browse button reads it), clicks Decode and returns the message it shows (closing the
        /// decoder if that is a failure).
        /// </summary>
        private static string Decode(string product, string tool, string file, string package)
        {
            // The main window always starts on the 0-sas sample drives, whatever product is
            // decoded.
            FormMain main = TestApp.Start(TestApp.CopySampleDrives("0-sas"));
            string message = null;
            // A System.Windows.Forms.Timer ticks through the UI message loop, so it keeps firing
            // while a modal dialog's own loop is running.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // A snapshot with ToList, because closing a form while enumerating
                // Application.OpenForms would change the collection under the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    FormBinaryDecoder decoder = form as FormBinaryDecoder;
                    if (decoder != null && decoder.Visible && decoder.Tag == null)
                    {
                        // Tag marks the decoder as already filled, so later ticks don't pick the
                        // product again or click a second time.
                        decoder.Tag = decoder;
                        Pick(decoder, product);
                        Field<RadioButton>(decoder, tool + "RadioButton").Checked = true;
                        Field<TextBox>(decoder, "textBoxSelectBinZipFiles").Text = file;
                        // DefinitionFiles is filled the same way the Browse button would fill it,
                        // from the package folder's firmware package files.
                        decoder.DefinitionFiles = decoder.GetFirmwarePackageFiles(package);
                        // PerformClick does nothing on a disabled button, and setting fields by
                        // reflection never runs the handlers that would enable it.
                        Field<Button>(decoder, "buttonOk").Enabled = true;
                        // BeginInvoke queues the click, so this tick returns before the decode
                        // starts on a later message.
                        decoder.BeginInvoke(new Action(() => Field<Button>(decoder, "buttonOk").PerformClick()));
                    }
                    else if (form.GetType().Name == "MessageBoxForm")
                    {
                        // The message box is a form of its own with a private msgbox_text field.
                        // Closing it lets the decoder, and then the menu click, carry on.
                        message = Field<string>(form, "msgbox_text");
                        form.Close();
                    }
                    else if (decoder != null && decoder.Visible && message != null && !message.StartsWith("Successfully"))
                    {
                        // A decode that fails leaves the decoder open.
                        decoder.Close();
                    }
                }
            };
            try
            {
                timer.Start();
                ToolStripMenuItem tools = main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(m => m.Text == "Tools");
                tools.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "Binary Decoder...").PerformClick();
                // message is read only after the menu click returns, so a decoder that never
                // showed a message box gives null here.
                return message;
            }
            finally
            {
                // Stopping the timer and closing the main window in finally keeps a failed test
                // from leaving either running into the next one.
                timer.Stop();
                main.Close();
            }
        }

        /// <summary>
        /// The product as the user commits it in the list.
        /// </summary>
        private static void Pick(FormBinaryDecoder decoder, string product)
        {
            // Setting SelectedItem from code does not raise SelectionChangeCommitted, so the
            // private handler is invoked by hand with the box as sender.
            ComboBox box = Field<ComboBox>(decoder, "comboBoxProductName");
            box.SelectedItem = product;
            typeof(FormBinaryDecoder).GetMethod("comboBoxProductName_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(decoder, new object[] { box, EventArgs.Empty });
        }

        internal static T Field<T>(object owner, string name)
        {
            // GetField gives null for an unknown name, so a renamed control shows up here as a
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static string Entry(ZipFile zip, string name)
        {
            // The first entry whose name ends with the item's name, so it matches whether or not
            // the zip keeps the file inside a folder.
            using (StreamReader reader = new StreamReader(zip.Entries.First(e => e.FileName.EndsWith(name)).OpenReader()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The bytes of a sample drive's answer file.
        /// </summary>
        private static byte[] SampleBytes(string drive, string file)
        {
            // Text after '#' on each line is dropped, and the rest is split on whitespace because
            // a null separator means whitespace. Each token is then read as a hex byte, so "b0 90
            // # note" gives 0xB0, 0x90.
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drives", drive, file))
                .SelectMany(line => line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Select(token => Convert.ToByte(token, 16))
                .ToArray();
        }

        private static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens. The folder is left in place
            // after the test.
            string folder = Path.Combine(Path.GetTempPath(), "galdabex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
