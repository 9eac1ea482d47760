/*
 * Runs TCG test cases on simulated drives the way a user would: select the drive's tile, open the
 * TCG window from the Test menu, pick a case, fill its boxes and press Run, then read the drive's
 * report. Tests that open a session queue the drive's answers as numbered hex files built by
 * Answer, so each request the program sends meets the next prepared ComPacket. Each test starts
 * its own program on copied sample drives and closes it in finally. The last test packs and parses
 * a packet without any window.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.TCG;
using ObsaTec.TCG.DataEncoding;
using ObsaTec.TCG.UI;
using Xunit;

namespace GaldaBex.Tests
{
    /// <summary>
    /// TCG test cases run from the main window's Test menu on simulated drives.
    /// </summary>
    public class TcgTests
    {
        /// <summary>
        /// Host session number as three bytes; Answer uses the same value as 012E13h, and the
        /// sync-session replies return it in a 3-byte atom.
        /// </summary>
        private static readonly byte[] _HSN = { 0x01, 0x2E, 0x13 };
        /// <summary>
        /// TPer session number as four bytes, 1001h, the SP Session ID the report must show.
        /// </summary>
        private static readonly byte[] _TSN = { 0x00, 0x00, 0x10, 0x01 };

        /// <summary>
        /// Selects the drive's tile, opens the TCG window from the Test menu, types texts into the
        /// case's boxes in order, runs the case there and returns the drive's report.
        /// </summary>
        private static string RunCase(FormMain form, TestDevice td, TcgTestCase testCase, params string[] texts)
        {
            // Finds the tile by serial number, not by position; Last takes the latest tile if
            // several share that title.
            FormMain._FormDevices.RollUpList.Last(p => p.Title == td.SerialNumber).SelectIt();
            ToolStripMenuItem test = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "Test");
            test.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "TCG Test Cases...").PerformClick();
            // Single fails if the window did not open or an earlier one is still open; the finally
            // below closes it so the next call finds only its own.
            Form tcg = Application.OpenForms.OfType<FormTcgTestCasesUI>().Single();
            try
            {
                ComboBox cases = Controls(tcg).OfType<ComboBox>().Single();
                cases.SelectedItem = testCase.Name;
                // Selecting in code does not raise SelectionChangeCommitted, so the protected
                // raiser is called; the text boxes collected next are the ones for this case.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cases, new object[] { System.EventArgs.Empty });
                // Boxes come in the depth-first order of Controls, which decides which text goes
                // into which box; more texts than boxes would throw IndexOutOfRangeException.
                TextBox[] boxes = Controls(tcg).OfType<TextBox>().ToArray();
                for (int i = 0; i < texts.Length; i++)
                {
                    boxes[i].Text = texts[i];
                }
                Controls(tcg).OfType<Button>().Single(b => b.Text == "Run").PerformClick();
                // The condition never holds, so this pumps for the full 300 ms and lets the case's
                // output reach the report.
                TestApp.Pump(() => false, 300);
            }
            finally
            {
                // Closing and deselecting even on failure leaves no TCG window open and no tile
                // selected for the next call in the same test.
                tcg.Close();
                FormMain._FormDevices.RollUpList.Last(p => p.Title == td.SerialNumber).DeselectIt();
            }
            return string.Join("\n", td.ReportWindow.GetLines());
        }

        private static Control[] Controls(Control parent)
        {
            // Pre-order: each control is followed by all of its descendants, at any depth.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c))).ToArray();
        }

        /// <summary>
        /// A ComPacket on ComID 07FEh in the session, holding one data subpacket with the tokens.
        /// </summary>
        private static string Answer(params byte[][] tokens)
        {
            // The tokens' bytes are joined into one data subpacket payload.
            DataSubpacket subpacket = SubpacketCreator.Make<DataSubpacket>(tokens.SelectMany(t => t).ToArray());
            // 1001h and 012E13h are _TSN and _HSN as numbers, so the answer belongs to the session
            // these tests open.
            Packet packet = new Packet(0x1001, 0x012E13, 0, AckType.NONE, 0, subpacket.Pack());
            ComPacket comPacket = new ComPacket { ComID = 0x07FE, Payload = packet.Pack() };
            // The initializer sets only ComID and Payload, so the length is filled in from the
            // payload afterwards.
            comPacket.PayloadLength = (uint)comPacket.Payload.Length;
            // Packed to 512 bytes and written as space-separated lowercase hex, the form the .hex
            // answer files take.
            return string.Join(" ", comPacket.Pack(512).Select(b => b.ToString("x2")));
        }

        [Fact]
        public void Level0DiscoveryShowsTheFeaturesTheDriveReports()
        {
            FormMain form = TestApp.Start(TestApp.CopySampleDrives("0-sas"));
            try
            {
                TestDevice td = TestDevices.Devices.Single();
                string report = RunCase(form, td, TcgTestCase.ENTERPRISE_SSC_DISCOVERY);

                Assert.Contains("=TPer Feature=", report);
                Assert.Contains("Synchronous Protocol           = True", report);
                Assert.Contains("Media Encryption               = True", report);
                Assert.Contains("Base ComID                     = 07FE", report);
                Assert.Contains("---Level 0 Discovery Complete!---", report);
                Assert.Contains("MaxComPacketSize               = 2048", report);
                // Discovery stores the base ComID in the device's TCG state.
                Assert.Equal(0x07FE, td.TCGState.ComID);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void TestOwnershipWithMsidRunsASessionOnTheDrivesAnswers()
        {
            string root = TestApp.CopySampleDrives("0-sas");
            string drive = Path.Combine(root, "0-sas");
            // The credential the drive returns under the name PIN; the report must show it.
            byte[] msid = Encoding.UTF8.GetBytes("MSID0123456789");
            // Discovery reads the TPer properties first; then the session's answers, in order.
            File.Move(Path.Combine(drive, "a20107fe.hex"), Path.Combine(drive, "a20107fe.1.hex"));
            // Answers in request order: the sync-session reply with both session numbers, a
            // name-value list with PIN set to the MSID, a one-element list holding 1, and an
            // end-of-session token.
            string[] answers =
            {
                Answer(new CallToken(), new ShortAtom(true, false, 8, SpecialPurposeUID.SMUID), new ShortAtom(true, false, 8, SessionManagerMethodUID.SYNC_SESSION),
                    new StartListToken(), new ShortAtom(false, false, 3, _HSN), new ShortAtom(false, false, 4, _TSN), new EndListToken(), new EndOfDataToken(), new MethodStatusList()),
                Answer(new StartListToken(), new StartListToken(), new StartNameToken(), new ShortAtom(true, false, 3, Encoding.UTF8.GetBytes("PIN")),
                    new ShortAtom(true, false, (byte)msid.Length, msid), new EndNameToken(), new EndListToken(), new EndListToken(), new EndOfDataToken(), new MethodStatusList()),
                Answer(new StartListToken(), new TinyAtom(false, 1), new EndListToken(), new EndOfDataToken(), new MethodStatusList()),
                Answer(new EndOfSessionToken()),
            };
            for (int i = 0; i < answers.Length; i++)
            {
                // Numbered from 2 because file 1 holds the moved answer.
                File.WriteAllText(Path.Combine(drive, "a20107fe." + (i + 2) + ".hex"), answers[i]);
            }
            FormMain form = TestApp.Start(root);
            try
            {
                TestDevice td = TestDevices.Devices.Single();
                // Both cases run in one program, so the second sees the state the first left in
                // TCGState.
                RunCase(form, td, TcgTestCase.ENTERPRISE_SSC_DISCOVERY);
                string report = RunCase(form, td, TcgTestCase.TEST_OWNERSHIP_WITH_MSID);

                Assert.Contains("SP Session ID                  = 00001001h", report);
                Assert.Contains("PIN                            = MSID0123456789", report);
                Assert.Contains("*  SID Authority is MSID.  *", report);
                Assert.Contains("---End Session Complete!---", report);
                Assert.False(td.TCGState.HasOpenSession);
                // The last thing sent is the end of the session.
                Assert.Equal(new EndSession(0x07FE, _HSN, _TSN).Pack(512), File.ReadAllBytes(Path.Combine(drive, "b50107fe.out")));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void Level0DiscoverySkipsAFeatureItDoesNotKnow()
        {
            string root = TestApp.CopySampleDrives("0-sas");
            // The Level 0 Discovery answer of the copied drive.
            string discovery = Path.Combine(root, "0-sas", "a2010001.hex");
            // Grows the header's length field from 60h to 70h, the 16 bytes of the descriptor
            // inserted before the Locking feature's line. The inserted feature is one the decoder
            // has no entry for.
            File.WriteAllText(discovery, File.ReadAllText(discovery)
                .Replace("00 00 00 60 00 00 00 01", "00 00 00 70 00 00 00 01")
                .Replace("# Locking feature", "00 03 10 0c 00 00 00 00 00 00 00 00 00 00 00 00\n# Locking feature"));
            FormMain form = TestApp.Start(root);
            try
            {
                TestDevice td = TestDevices.Devices.Single();
                string report = RunCase(form, td, TcgTestCase.ENTERPRISE_SSC_DISCOVERY);

                // This line comes from a descriptor after the inserted one, so decoding went on
                // past the unknown feature.
                Assert.Contains("Media Encryption               = True", report);
                Assert.Contains("---Level 0 Discovery Complete!---", report);
                Assert.Equal(0x07FE, td.TCGState.ComID);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void LockUnlockOnBand1OfZeroLengthWritesNoMedia()
        {
            string root = TestApp.CopySampleDrives("0-sas");
            string drive = Path.Combine(root, "0-sas");
            File.Move(Path.Combine(drive, "a20107fe.hex"), Path.Combine(drive, "a20107fe.1.hex"));
            // Band 1's reply, with RangeStart and RangeLength both 0; it takes two places in the
            // answer order.
            string band1 = Answer(new StartListToken(), new StartListToken(),
                new StartNameToken(), new ShortAtom(true, false, 10, Encoding.UTF8.GetBytes("RangeStart")), new TinyAtom(false, 0), new EndNameToken(),
                new StartNameToken(), new ShortAtom(true, false, 11, Encoding.UTF8.GetBytes("RangeLength")), new TinyAtom(false, 0), new EndNameToken(),
                new EndListToken(), new EndListToken(), new EndOfDataToken(), new MethodStatusList());
            // Answers in order: sync session, a one-element list holding 1, band 1, an empty list,
            // band 1 again, then end of session.
            string[] answers =
            {
                Answer(new CallToken(), new ShortAtom(true, false, 8, SpecialPurposeUID.SMUID), new ShortAtom(true, false, 8, SessionManagerMethodUID.SYNC_SESSION),
                    new StartListToken(), new ShortAtom(false, false, 3, _HSN), new ShortAtom(false, false, 4, _TSN), new EndListToken(), new EndOfDataToken(), new MethodStatusList()),
                Answer(new StartListToken(), new TinyAtom(false, 1), new EndListToken(), new EndOfDataToken(), new MethodStatusList()),
                band1,
                Answer(new StartListToken(), new EndListToken(), new EndOfDataToken(), new MethodStatusList()),
                band1,
                Answer(new EndOfSessionToken()),
            };
            for (int i = 0; i < answers.Length; i++)
            {
                File.WriteAllText(Path.Combine(drive, "a20107fe." + (i + 2) + ".hex"), answers[i]);
            }
            FormMain form = TestApp.Start(root);
            try
            {
                TestDevice td = TestDevices.Devices.Single();
                RunCase(form, td, TcgTestCase.ENTERPRISE_SSC_DISCOVERY);
                // BandMaster1Pin goes into the case's first text box.
                string report = RunCase(form, td, TcgTestCase.LOCK_UNLOCK, "BandMaster1Pin");

                Assert.Contains("Band 1 RangeLength is zero", report);
                // With a band of length zero, no write is made.
                Assert.DoesNotContain("[Sequential Write]", report);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void Level0DiscoveryOnADriveWithoutTcgShowsItsError()
        {
            string root = TestApp.CopySampleDrives("0-sas");
            // With no stored discovery answer, the drive refuses the request with the
            // illegal-request sense the asserts expect.
            File.Delete(Path.Combine(root, "0-sas", "a2010001.hex"));
            FormMain form = TestApp.Start(root);
            try
            {
                TestDevice td = TestDevices.Devices.Single();
                string report = RunCase(form, td, TcgTestCase.ENTERPRISE_SSC_DISCOVERY);

                Assert.Contains("Sense Key=05h ASC=20h ASCQ=00h FRU=00h (Illegal request: invalid command operation code)", report);
                Assert.DoesNotContain("Level 0 Discovery Complete", report);
                Assert.False(td.TCGState.IsSupported);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ASataDriveIsNotSupported()
        {
            FormMain form = TestApp.Start(TestApp.CopySampleDrives("1-sata"));
            try
            {
                string report = RunCase(form, TestDevices.Devices.Single(), TcgTestCase.ENTERPRISE_SSC_DISCOVERY);

                Assert.Contains("SATA devices are not supported.", report);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void AComPacketAndItsTokensSurviveAPackAndParse()
        {
            byte[] pin = Encoding.UTF8.GetBytes("secret");
            // Packs an Authenticate call for the SID authority with the PIN into 512 bytes.
            byte[] sent = new AuthenticateAs(0x07FE, pin, AuthorityUID.SID, _HSN, _TSN).Pack(512);

            ComPacket parsed = new ComPacket(sent);
            Assert.Equal(512, sent.Length);
            // The tuple checks ComID, TSN and HSN at once; the two session numbers are _TSN and
            // _HSN as integers.
            Assert.Equal((0x07FE, 0x1001u, 0x012E13u), (parsed.ComID, parsed.Packet.TSN, parsed.Packet.HSN));
            // Same requires the identical instance, not just an equal value.
            Assert.Same(MethodStatusCode.SUCCESS, parsed.Packet.Subpacket.MethodStatusList.StatusCode);
            byte[] tokens = ((DataSubpacket)parsed.Packet.Subpacket).Payload;
            // F8h is the Call token that opens the method call.
            Assert.Equal(new byte[] { 0xF8 }, tokens.Take(1));
            // The call byte and two 9-byte UID atoms end at 19, and a start-list byte puts the
            // 9-byte authority atom at 20. A start-name byte at 29 and the name atom's header at
            // 30 place Challenge at 31 to 39, and the medium atom with the PIN starts at 40.
            Assert.True(ShortAtom.TryParse(tokens.Skip(20).ToArray(), out ShortAtom authority));
            Assert.Same(AuthorityUID.SID, (AuthorityUID)authority.Value);
            Assert.True(MediumAtom.TryParse(tokens.Skip(40).ToArray(), out MediumAtom challenge));
            Assert.Equal("Challenge", Encoding.UTF8.GetString(tokens, 31, 9));
            Assert.Equal(pin, challenge.Value);
        }
    }
}
