/*
 * Builds the SATA menu and the panic log entries of the Test menu, and runs each chosen command on
 * every selected drive through RunOnSelectedDevices and _RunCommand. Items are generated from the
 * public static instances of enumerated classes, from SetFeatures.CommandCodes.Codes, from the
 * panic slot count and from the PanicDumpSeekType values. The log dialogs first read a log
 * directory from the first selected drive by calling Run directly, offer it in the dialog, and
 * then send the chosen parameters to all selected drives. Security erase runs a prepare on each
 * drive and skips that drive's erase when the prepare leaves an ATA error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObsaTec.CommandDialogs;
using ObsaTec.Controllers.LSI2500.Diagnostics;
using ObsaTec.Properties;
using ObsaTec.SATA;
using ObsaTec.SATA.Logs;
using ObsaTec.SATA.Security;
using ObsaTec.SATA.SMART;
using ObsaTec.Types;
using SataSanitizeAction = ObsaTec.SATA.Types.SanitizeAction;

namespace ObsaTec
{
    /// <summary>
    /// The SATA commands of the main window.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>
        /// IDENTIFY DEVICE on the selected SATA drives.
        /// </summary>
        public void DoIdentify()
        {
            RunOnSelectedDevices(td => _RunCommand(new Identify(td)));
        }

        /// <summary>
        /// The SATA menu, and the panic log entries of the Test menu. A command without a dialog
        /// takes its parameter from a sub-menu of the values of its table.
        /// </summary>
        partial void InitializeSataMenu()
        {
            // Items appear in the order they are added here.
            ToolStripMenuItem sata = _GetMenu("SATA");
            _AddMenuItem(sata, "Identify Device", Resources.Inquiry_20x20, (s, e) => DoIdentify());
            _AddMenuItem(sata, "Read Log Ext...", Resources.ReadLog_20x20, _ReadLogExtClick);

            ToolStripMenuItem smart = _AddMenuItem(sata, "SMART", Resources.SMARTAttributes_20x20, null);
            _AddMenuItem(smart, "Read Data", Resources.SMARTAttributes_20x20, (s, e) => DoSmartReadAttributes());
            _AddMenuItem(smart, "Return Status", null, (s, e) => RunOnSelectedDevices(td => _RunCommand(new ReturnStatus(td))));
            _AddMenuItem(smart, "Read Log...", Resources.ReadLog_20x20, _SmartReadLogClick);
            _AddMenuItem(smart, "Write Log...", Resources.WriteLog_20x20, _SmartWriteLogClick);
            ToolStripMenuItem offline = _AddMenuItem(smart, "Execute Off-line Immediate", Resources.SelfTest_20x20, null);
            // Each subcommand instance becomes an item that sends it to every selected drive.
            foreach (ExecuteOfflineImmediate.Subcommands subcommand in _Instances<ExecuteOfflineImmediate.Subcommands>())
            {
                _AddMenuItem(offline, subcommand.ToString(), null, (s, e) => RunOnSelectedDevices(td => _RunCommand(new ExecuteOfflineImmediate(td, subcommand))));
            }

            ToolStripMenuItem setFeatures = _AddMenuItem(sata, "Set Features", Resources.SetFeatures_20x20, null);
            // Each command code gets its own item; the sub-items depend on which option list the
            // code has.
            foreach (SetFeatures.CommandCodes code in SetFeatures.CommandCodes.Codes)
            {
                // The int value is taken once, outside the lambdas, and shared by all sub-items of
                // this code.
                int feature = (int)code;
                ToolStripMenuItem item = _AddMenuItem(setFeatures, code.ToString(), null, null);
                // Count options take precedence: when a code has both lists, only the count
                // options become sub-items.
                if (code.CountSubcommandOptions != null)
                {
                    foreach (SetFeatures.CountSubcommand option in code.CountSubcommandOptions)
                    {
                        // The option is sent as the count subcommand, with 0 for the LBA
                        // subcommand.
                        _AddMenuItem(item, option.ToString(), null, (s, e) => _DoSetFeatures(feature, (int)option, 0));
                    }
                }
                else if (code.LbaSubcommandOptions != null)
                {
                    foreach (SetFeatures.LbaSubcommand option in code.LbaSubcommandOptions)
                    {
                        // The option is sent as the LBA subcommand, with 0 for the count
                        // subcommand.
                        _AddMenuItem(item, option.ToString(), null, (s, e) => _DoSetFeatures(feature, 0, (int)option));
                    }
                }
                else
                {
                    // A code with no options is clicked directly and sends zeros for both
                    // subcommands. Items with sub-items get no click handler of their own.
                    item.Click += (s, e) => _DoSetFeatures(feature, 0, 0);
                }
            }

            ToolStripMenuItem sanitize = _AddMenuItem(sata, "Sanitize", Resources.Sanitize_20x20, null);
            // These are the SATA sanitize actions, a different type from the SAS ones in the SAS
            // menu.
            foreach (SataSanitizeAction action in _Instances<SataSanitizeAction>())
            {
                _AddMenuItem(sanitize, action.ToString(), null, (s, e) => _SanitizeClick(action));
            }

            ToolStripMenuItem security = _AddMenuItem(sata, "Security", Resources.Lock_20x20, null);
            ToolStripMenuItem erase = _AddMenuItem(security, "Security Erase", Resources.SecureErase_20x20, null);
            // Each security mode gets a sub-menu with a user-password and a master-password entry.
            foreach (SecurityMode mode in _Instances<SecurityMode>())
            {
                ToolStripMenuItem modeItem = _AddMenuItem(erase, mode.ToString(), null, null);
                _AddMenuItem(modeItem, "User Password", null, (s, e) => _DoSecurityErase(mode, false));
                _AddMenuItem(modeItem, "Master Password", null, (s, e) => _DoSecurityErase(mode, true));
            }
            _AddMenuItem(security, "Security Unlock...", Resources.Unlock_20x20, _SecurityUnlockClick);
            _AddMenuItem(sata, "Vendor Unique Unlock", Resources.Unlock_20x20, (s, e) => RunOnSelectedDevices(td => _RunCommand(new SATAVendorUniqueUnlock(td))));
        }

        /// <summary>
        /// The drive controller's panic log commands: GetSnapshot's own text sends the user to
        /// Test->Panic Log->Extract.
        /// </summary>
        partial void InitializePanicLogMenu()
        {
            // The panic log entries go under the Test menu, not the SATA menu.
            ToolStripMenuItem panicLog = _AddMenuItem(_GetMenu("Test"), "Panic Log", null, null);
            ToolStripMenuItem extract = _AddMenuItem(panicLog, "Extract", null, null);
            ToolStripMenuItem erasePanic = _AddMenuItem(panicLog, "Erase", null, null);
            // One Extract and one Erase item is made for each slot from 0 to MAXIMUM_PANIC_SLOTS -
            // 1.
            for (int slot = 0; slot < PanicDumpExtractUser.MAXIMUM_PANIC_SLOTS; slot++)
            {
                // A for-loop variable is shared by all iterations, so without this copy every
                // lambda would see the final value of slot. The labels use slot directly because
                // they are built right away.
                int slotNumber = slot;
                // Extract and Erase both seek by Scan, each with its own sector count.
                _AddMenuItem(extract, "Slot " + slot, null, (s, e) => _DoPanicDump(PanicDumpFunctionCode.Extract, PanicDumpSeekType.Scan, PanicDumpSectorCount.Extract, slotNumber));
                _AddMenuItem(erasePanic, "Slot " + slot, null, (s, e) => _DoPanicDump(PanicDumpFunctionCode.Erase, PanicDumpSeekType.Scan, PanicDumpSectorCount.Erase, slotNumber));
            }
            ToolStripMenuItem seek = _AddMenuItem(panicLog, "Seek", null, null);
            // Enum.GetValues yields every PanicDumpSeekType value, each becoming a Seek item that
            // always passes slot 0.
            foreach (PanicDumpSeekType seekType in Enum.GetValues(typeof(PanicDumpSeekType)))
            {
                _AddMenuItem(seek, seekType.ToString(), null, (s, e) => _DoPanicDump(PanicDumpFunctionCode.Seek, seekType, PanicDumpSectorCount.Seek, 0));
            }
            _AddMenuItem(panicLog, "Snapshot", null, (s, e) => RunOnSelectedDevices(td => _RunCommand(new GetSnapshot(td))));
        }

        /// <summary>
        /// The public static instances of an enumerated class, in declaration order.
        /// </summary>
        private static IEnumerable<T> _Instances<T>()
        {
            // Same filter as _SasEnumValues but lazy: the reflection runs each time the sequence
            // is enumerated.
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(T)).Select(f => (T)f.GetValue(null));
        }

        /// <summary>
        /// The first selected drive, whose log directory fills a log dialog; null (and a status
        /// message) when none is selected.
        /// </summary>
        private TestDevice _FirstSelected()
        {
            // FirstOrDefault gives null for an empty selection, which is reported below.
            TestDevice td = _FormDevices.SelectedDevices.FirstOrDefault();
            if (td == null)
            {
                // Callers return at once on null, so each log dialog stops here.
                SetErrStatus("No device selected");
            }
            return td;
        }

        /// <summary>
        /// READ LOG EXT: the dialog lists the logs of the general purpose log directory (log 00h),
        /// read first from the first selected drive.
        /// </summary>
        private void _ReadLogExtClick(object sender, EventArgs e)
        {
            TestDevice first = _FirstSelected();
            if (first == null)
            {
                return;
            }
            // The directory read (log 00h, one page) is made only on the first drive and called
            // through Run directly, not through _RunCommand. Its Results are read right after Run
            // returns.
            ReadLogExt directory = new ReadLogExt(first, new ReadLogExtParameters { LogAddress = 0x00, PageCount = 1 });
            directory.Run();
            using (FormAtaReadLogExt form = new FormAtaReadLogExt())
            {
                byte[] data = directory.Results.RawLogData;
                // Without raw data the dialog gets a null directory instead of a parsed one.
                form.GplDirectory = data == null ? null : new GeneralPurposeLogDirectory(data);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The directory read set only LogAddress and PageCount; this read also takes
                    // the page number and feature from the dialog.
                    ReadLogExtParameters parameters = new ReadLogExtParameters { LogAddress = form.LogAddress, PageNumber = form.PageNumber, PageCount = form.PageCount, Feature = form.Feature };
                    // The same parameters object goes to every selected drive.
                    RunOnSelectedDevices(td => _RunCommand(new ReadLogExt(td, parameters)));
                }
            }
        }

        /// <summary>
        /// The SMART log directory (SMART log 00h) of the first selected drive, or null when it
        /// can't be read.
        /// </summary>
        private SmartLogDirectory _ReadSmartLogDirectory(TestDevice td)
        {
            // Same pattern as the READ LOG EXT directory: SMART log 00h, one page, read by Run on
            // the given drive only.
            ReadLog directory = new ReadLog(td, new SmartReadLogParameters { LogAddress = 0x00, PageCount = 1 });
            directory.Run();
            // Null raw data gives a null directory, which both SMART log dialogs accept.
            return directory.Results.RawLogData == null ? null : new SmartLogDirectory(directory.Results.RawLogData);
        }

        private void _SmartReadLogClick(object sender, EventArgs e)
        {
            TestDevice first = _FirstSelected();
            if (first == null)
            {
                return;
            }
            using (FormSmartReadLog form = new FormSmartReadLog())
            {
                // The directory is read before the dialog is shown, so the dialog can offer its
                // entries.
                form.SmartLogDirectory = _ReadSmartLogDirectory(first);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    SmartReadLogParameters parameters = new SmartReadLogParameters { LogAddress = form.LogAddress, PageCount = form.PageCount };
                    RunOnSelectedDevices(td => _RunCommand(new ReadLog(td, parameters)));
                }
            }
        }

        private void _SmartWriteLogClick(object sender, EventArgs e)
        {
            TestDevice first = _FirstSelected();
            if (first == null)
            {
                return;
            }
            using (FormSmartWriteLog form = new FormSmartWriteLog())
            {
                form.SmartLogDirectory = _ReadSmartLogDirectory(first);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The data typed into the dialog is written to every selected drive, not only
                    // the one whose directory was shown.
                    SmartWriteLogParameters parameters = new SmartWriteLogParameters { LogAddress = form.LogAddress, PageCount = form.PageCount, SmartLogData = form.SmartLogData };
                    RunOnSelectedDevices(td => _RunCommand(new WriteLog(td, parameters)));
                }
            }
        }

        private void _DoSetFeatures(int feature, int countSubcommand, int lbaSubcommand)
        {
            // Carries the feature and the two subcommand values unchanged into SetFeatures.
            RunOnSelectedDevices(td => _RunCommand(new SetFeatures(td, feature, countSubcommand, lbaSubcommand)));
        }

        /// <summary>
        /// An overwrite takes its parameter list from FormSanitizeOverwrite; the other actions
        /// take none.
        /// </summary>
        private void _SanitizeClick(SataSanitizeAction action)
        {
            if (action != SataSanitizeAction.OVERWRITE)
            {
                RunOnSelectedDevices(td => _RunCommand(new Sanitize(td, action)));
                return;
            }
            using (FormSanitizeOverwrite form = new FormSanitizeOverwrite())
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The list is copied to a local so the lambdas don't reach into the form,
                    // which the using block disposes.
                    SanitizeOverwriteParameterList parameters = form.Parameters;
                    RunOnSelectedDevices(td => _RunCommand(new Sanitize(td, action, parameters)));
                }
            }
        }

        /// <summary>
        /// SECURITY ERASE PREPARE, then the erase through the drive library; a refused prepare
        /// shows its ATA error and ends there.
        /// </summary>
        private void _DoSecurityErase(SecurityMode mode, bool isMasterPassword)
        {
            // Each drive runs its own prepare and erase, so one drive's refused prepare doesn't
            // stop the others.
            RunOnSelectedDevices(td =>
            {
                new SecurityErasePrepare(td).Run();
                // The status buffer is checked right after the prepare. An error returns from this
                // drive's lambda and skips its erase.
                if (new AtaError(td.StatusBuffer).HasError)
                {
                    return;
                }
                // The erase runs through _RunCommand with only isMasterPassword set in the erase
                // parameters.
                _RunCommand(new SecurityEraseUnit(new SATASecurityArgs
                {
                    td = td,
                    securityMode = mode,
                    eraseParameters = new fenlavan_interlib.INTERLIB_FENLAVAN_ERASE_PARAMETERS { isMasterPassword = isMasterPassword }
                }));
            });
        }

        /// <summary>
        /// SECURITY UNLOCK with the password (user or master) typed in a small prompt.
        /// </summary>
        private void _SecurityUnlockClick(object sender, EventArgs e)
        {
            // The prompt's controls are made anew on each click; the password text box masks its
            // characters.
            TextBox password = new TextBox { Name = "textBoxPassword", Width = 205, UseSystemPasswordChar = true };
            CheckBox master = new CheckBox { Name = "checkBoxMaster", Text = "Master password", AutoSize = true };
            if (_ShowPrompt("Security Unlock", new Label { Text = "Password", AutoSize = true }, password, master) == DialogResult.OK)
            {
                // The text and checkbox state are copied before the commands run, so the lambdas
                // don't read the controls.
                string text = password.Text;
                bool isMaster = master.Checked;
                RunOnSelectedDevices(td => _RunCommand(new SecurityUnlock(new SecurityUnlockArgs { td = td, password = text, isMaster = isMaster })));
            }
        }

        private void _DoPanicDump(PanicDumpFunctionCode functionCode, PanicDumpSeekType seekType, PanicDumpSectorCount sectorCount, int slotNumber)
        {
            // A new parameter block is built for each drive from the same four values.
            RunOnSelectedDevices(td => _RunCommand(new PanicDumpExtractUser(td, new PanicDumpParameterBlock(functionCode, seekType, sectorCount, slotNumber))));
        }
    }
}
