using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObsaTec.CodeDownload;
using ObsaTec.PCIe;
using ObsaTec.Properties;
using ObsaTec.Types;
using sndk_interlib;

namespace ObsaTec
{
    /// <summary>
    /// The NVMe commands of the main window.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>
        /// The NVMe log page identifier of each page type, shown in the Get Log Page header.
        /// </summary>
        private static readonly Dictionary<INTERLIB_SNDK_NVME_LOG_PAGE_TYPE, int> _nvmeLogPageCodes = new Dictionary<INTERLIB_SNDK_NVME_LOG_PAGE_TYPE, int>
        {
            { INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.ERROR_INFORMATION, 0x01 },
            { INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.SMART, 0x02 },
            { INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.FIRMWARE_SLOT, 0x03 }
        };

        partial void InitializeNVMeMenu()
        {
            ToolStripMenuItem menu = _GetMenu("NVMe");
            _AddMenuItem(menu, "Identify Controller", Resources.Inquiry_20x20, (s, e) => NVMeIdentifyController());
            _AddMenuItem(menu, "Identify Namespace", Resources.Inquiry_20x20, (s, e) => NVMeIdentifyNamespace());

            ToolStripMenuItem getLog = _AddMenuItem(menu, "Get Log Page", Resources.ReadLog_20x20, null);
            _AddMenuItem(getLog, "Error Information...", null, (s, e) => _NVMeErrorLogPrompt());
            _AddMenuItem(getLog, "SMART / Health Information", null, (s, e) => NVMeGetLogPage(INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.SMART, 0));
            _AddMenuItem(getLog, "Firmware Slot Information", null, (s, e) => NVMeGetLogPage(INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.FIRMWARE_SLOT, 0));

            _AddMenuItem(menu, "Get Features", null, (s, e) => RunOnSelectedDevices(td => _RunCommand(new GetFeatures(new GetFeaturesArgs { td = td }))));
            ToolStripMenuItem setFeatures = _AddMenuItem(menu, "Set Features", Resources.SetFeatures_20x20, null);
            // Set Features sets the current value, or saves it too; defaults can't be set.
            foreach (INTERLIB_SNDK_PAGE_CONTROL_TYPE pageControl in new[] { INTERLIB_SNDK_PAGE_CONTROL_TYPE.CURRENT, INTERLIB_SNDK_PAGE_CONTROL_TYPE.SAVED })
            {
                _AddMenuItem(setFeatures, pageControl + "...", null, (s, e) => _NVMeSetFeaturesPrompt(pageControl));
            }

            ToolStripMenuItem sanitize = _AddMenuItem(menu, "Sanitize", Resources.Sanitize_20x20, null);
            foreach (PCIe.Types.PCIeSanitizeAction action in new[] { PCIe.Types.PCIeSanitizeAction.USER_DATA_ERASE, PCIe.Types.PCIeSanitizeAction.CRYPTO_ERASE })
            {
                _AddMenuItem(sanitize, action.name, null, (s, e) => RunOnSelectedDevices(td => _RunCommand(new PCIeSanitize(new PCIeSanitizeArgs { td = td, sanitizeAction = action }))));
            }

            menu.DropDownItems.Add(new ToolStripSeparator());
            _AddMenuItem(menu, "Event Log", Resources.EventLog_20x20, (s, e) => RunOnSelectedDevices(td => _RunCommand(new PCIeEventLog(td))));
            _AddMenuItem(menu, "Core Dump", Resources.CoreDump_20x20, (s, e) => RunOnSelectedDevices(td => _RunCommand(new PCIeCoreDump(td))));
            _AddMenuItem(menu, "Mark Event Log...", Resources.MarkEventLog_20x20, (s, e) =>
            {
                string text = _NVMePrompt("Mark Event Log", "Text to put in the event log:", string.Empty, null, PCIe.MarkEventLog._MAX_TEXT_LENGTH);
                if (text == string.Empty)
                {
                    SetErrStatus("No text to put in the event log");
                }
                else if (text != null)
                {
                    NVMeMarkEventLog(text);
                }
            });
            _AddMenuItem(menu, "Vendor Unique Unlock", Resources.Unlock_20x20, (s, e) => RunOnSelectedDevices(td => _RunCommand(new PCIeVendorUniqueUnlock(td))));
        }

        /// <summary>
        /// Identify Namespace on the selected NVMe drives.
        /// </summary>
        public void NVMeIdentifyNamespace()
        {
            RunOnSelectedDevices(td => _RunCommand(new PCIeIdentify(new PCIeIdentifyArgs { td = td, identifyType = INTERLIB_SNDK_NVME_IDENTIFY_TYPE.NAMESPACE })));
        }

        /// <summary>
        /// Identify Controller on the selected NVMe drives.
        /// </summary>
        public void NVMeIdentifyController()
        {
            RunOnSelectedDevices(td => _RunCommand(new PCIeIdentify(new PCIeIdentifyArgs { td = td, identifyType = INTERLIB_SNDK_NVME_IDENTIFY_TYPE.CONTROLLER })));
        }

        /// <summary>
        /// Get Log Page on the selected NVMe drives; noOfErrorEntries counts only for the error
        /// information page.
        /// </summary>
        public ManualResetEvent[] NVMeGetLogPage(INTERLIB_SNDK_NVME_LOG_PAGE_TYPE logPageType, int noOfErrorEntries)
        {
            return RunOnSelectedDevices(td => _RunCommand(new NVMeGetLog(new NVMeGetLogArgs
            {
                td = td,
                logPageType = logPageType,
                logPageCode = _nvmeLogPageCodes[logPageType],
                noOfErrorEntries = noOfErrorEntries
            })));
        }

        /// <summary>
        /// Set Features of one parameter on the selected NVMe drives, then its value read back.
        /// </summary>
        public ManualResetEvent[] NVMeSetFeatures(INTERLIB_SNDK_PAGE_CONTROL_TYPE pageControl, string parameterName, string parameterValue)
        {
            return RunOnSelectedDevices(td =>
            {
                INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST list = new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST();
                list.pageControl = pageControl;
                list.operationalParameters = new List<INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER>
                {
                    new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER { parameterName = parameterName, parameterValue = parameterValue }
                };
                _RunCommand(new SetFeatures(new SetFeaturesArgs { td = td, operationalParameterList = list }));
            });
        }

        /// <summary>
        /// Puts text in the event log of the selected NVMe drives.
        /// </summary>
        public ManualResetEvent[] NVMeMarkEventLog(string text)
        {
            return RunOnSelectedDevices(td => _RunCommand(new MarkEventLog(new MarkEventLogArgs { td = td, text = text })));
        }

        /// <summary>
        /// Firmware update of the selected NVMe drives (DoDownload's PCIe part); other drives of
        /// the selection are left alone. Each drive is read again afterwards and its tile
        /// refreshed.
        /// </summary>
        public ManualResetEvent[] DoNVMeDownload(string filePath, NVMeDownloadCodeMode mode, int transferLength)
        {
            return RunOnSelectedDevices(td =>
            {
                if (td.BusInterface == DeviceInterface.PCIE)
                {
                    _RunCommand(new PCIeDownloadCode(new PCIeCodeDownloadParameters { td = td, FilePath = filePath, Mode = mode, TransferLength = transferLength }));
                }
            });
        }

        private void _NVMeErrorLogPrompt()
        {
            string text = _NVMePrompt("Error Information", "Number of error entries:", "1");
            int entries;
            if (text == null)
            {
                return;
            }
            if (!int.TryParse(text, out entries))
            {
                SetErrStatus("Not a number: " + text);
                return;
            }
            NVMeGetLogPage(INTERLIB_SNDK_NVME_LOG_PAGE_TYPE.ERROR_INFORMATION, entries);
        }

        /// <summary>
        /// Asks for a parameter, offering those the first selected drive reports, and its new value.
        /// </summary>
        private void _NVMeSetFeaturesPrompt(INTERLIB_SNDK_PAGE_CONTROL_TYPE pageControl)
        {
            INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST features = null;
            TestDevice first = _FormDevices.SelectedDevices.FirstOrDefault();
            if (first != null)
            {
                new sndk_interlib_api().getOperationalInfo(int.Parse(first.PortHandle), ref features, pageControl);
            }
            List<INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER> known = features == null || features.operationalParameters == null
                ? new List<INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER>() : features.operationalParameters;

            string name = _NVMePrompt("Set Features (" + pageControl + ")", "Parameter:", string.Empty, known.Select(p => p.parameterName));
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER current = known.FirstOrDefault(p => p.parameterName == name);
            string value = _NVMePrompt("Set Features (" + pageControl + ")", "Value of " + name + ":", current == null ? string.Empty : current.parameterValue);
            if (value != null)
            {
                NVMeSetFeatures(pageControl, name, value);
            }
        }

        /// <summary>
        /// A small prompt for one value: a text box of at most maxLength characters, or an editable
        /// list when choices are given. Null when cancelled.
        /// </summary>
        private string _NVMePrompt(string title, string label, string value, IEnumerable<string> choices = null, int maxLength = 32767)
        {
            Control input = choices == null ? (Control)new TextBox { MaxLength = maxLength } : new ComboBox();
            if (choices != null)
            {
                ((ComboBox)input).Items.AddRange(choices.Cast<object>().ToArray());
            }
            input.Width = 340;
            input.Text = value;
            return _ShowPrompt(title, new Label { Text = label, AutoSize = true }, input) == DialogResult.OK ? input.Text : null;
        }
    }
}
