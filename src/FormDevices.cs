/*
 * Shows each discovered device as a RollUpPanel docked in this dockable window and tracks which
 * devices the user has selected. AddDevice fills a panel from a TestDevice, stores that device in
 * the panel's Tag and subscribes to its selection event. UpdateDevice and RemoveDevice later find
 * the panel again by matching the Tag's serial number, and part number when the serial alone is
 * ambiguous. Panels are kept both in Controls and in a static list, and the selection handler
 * keeps SelectedDevices in step with the panels' selected state.
 */
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObsaTec.CustomClasses;
using ObsaTec.CustomControls;
using sndk_interlib;
using WeifenLuo.WinFormsUI.Docking;
using ObsaTec.Properties;

namespace ObsaTec
{
    public partial class FormDevices : DockContent
    {
        /// <summary>
        /// Static, so one list is shared by every FormDevices instance; AddDevice and RemoveDevice
        /// change it together with this form's Controls.
        /// </summary>
        private static List<RollUpPanel> _rollUpList = new List<RollUpPanel>();

        /// <summary>
        /// Holds root devices rather than the panel's own device, as filled by
        /// ruPanel_SelectedChanged.
        /// </summary>
        public List<TestDevice> SelectedDevices { get; set; }

        public List<RollUpPanel> RollUpList
        {
            get
            {
                return _rollUpList;
            }
        }

        public FormDevices()
        {
            InitializeComponent();
            // A new instance has no list yet, so this always starts SelectedDevices as an empty
            // list.
            if (SelectedDevices == null)
            {
                SelectedDevices = new List<TestDevice>();
            }
        }

        public void AddDevice(TestDevice td, ref RollUpPanel ruPanel)
        {
            if (td.DevInterface == (INTERLIB_SNDK_DEVICE_INTERFACE)4 || td.DevInterface == (INTERLIB_SNDK_DEVICE_INTERFACE)3) // Is this a SATA/SAS
            {
                ruPanel.SafeInvoke(d => d.initializeSASSATADeviceStatBoxList(td));
            }
            else if (td.DevInterface == (INTERLIB_SNDK_DEVICE_INTERFACE)1) // OR if this is a PCIe
            {
                ruPanel.SafeInvoke(d => d.initializePCIeDeviceStatBoxList(td));
            }

            // The Tag is what UpdateDevice, RemoveDevice and the selection handler cast back to
            // TestDevice, so every RollUpPanel in Controls is expected to carry one.
            ruPanel.SafeInvoke(d => d.Tag = td);

            ruPanel.SafeInvoke(d => d.Title = td.SerialNumber);
            // Subtitle and the image below are left unset when there is no part number.
            if (td.PartNumber != null)
                ruPanel.SafeInvoke(d => d.Subtitle = td.PartNumber.ActualPartNumber);
            ruPanel.SafeInvoke(d => d.InterfaceType = (string)td.BusInterface);
            ruPanel.SafeInvoke(d => d.Firmware = td.FirmwareVersion);
            ruPanel.SafeInvoke(d => d.ProtInfo = td.ProtectionInformationEnabled);
            ruPanel.SafeInvoke(d => d.TCGSupported = td.TCGState.IsSupported);
            ruPanel.SafeInvoke(d => d.BootDevice = td.BootDevice);
            ruPanel.SafeInvoke(d => d.IsSecurityLocked = td.IsSecurityLocked);
            ruPanel.SafeInvoke(d => d.Capacity = (string)td.LogicalCapacity); 

            var pn = td.PartNumber;

            if (pn != null)
                ruPanel.SafeInvoke(d => d.Image = getDriveImage(pn));

            // The handler is attached before the panel is shown, so the first selection by the
            // user is already tracked.
            ruPanel.SelectedChanged += ruPanel_SelectedChanged;

            Controls.Add(ruPanel);
            RollUpList.Add(ruPanel);

            ruPanel.Dock = DockStyle.Top;
        }

        /// <summary>
        /// Picks the first matching branch in order, so a name containing both "Opti" and
        /// "XceedSTOR" gets an Optimus image; an "Opti" or "ECO" name with Capacity "1600G" gets
        /// the 16TB picture. Null, blank or unmatched names fall back to blankSSD.
        /// </summary>
        private Image getDriveImage(PartNumber pn)
        {
            Image devImage = Resources.blankSSD;

            if (pn != null)
            {
                if (!String.IsNullOrWhiteSpace(pn.Product_Name))
                {
                    if (pn.Product_Name.Contains("Opti") || pn.Product_Name.Contains("ECO"))
                    {
                        if (pn.Capacity.Equals("1600G"))
                        {
                            devImage = Resources.Optimus_16TB;
                        }
                        else
                        {
                            devImage = Resources.Optimus;
                        }
                    }
                    else if (pn.Product_Name.StartsWith("odyssey"))
                    {
                        devImage = Resources.Odyssey;
                    }
                    else if (pn.Product_Name.Contains("XceedSTOR"))
                    {
                        devImage = Resources._25_SATA_XceedStorS_SSD_300dpi;
                    }
                    else if (pn.IsCS1KVarient())
                    {
                        if (pn.Product_Name == ProductNames.Pegasus)
                        {
                            devImage = Resources.CloudSpeed__Gen_II;
                        }
                        else if (pn.Product_Name == ProductNames.Orion)
                        {
                            devImage = Resources.Orion;
                        }
                        else {
                            devImage = Resources.CloudSpeed_1000E_300dpi;
                        }
                    }
                    else if (pn.Product_Name.Contains("Voyager"))
                    {
                        devImage = Resources.Voyager;
                    }
                    else if (pn.Product_Name.Contains("ice_chip"))
                    {
                        devImage = Resources.IceChip;
                    }
                    else
                    {
                        devImage = Resources.blankSSD;
                    }
                }
                else
                {
                    devImage = Resources.blankSSD;
                }
            }

            return devImage;
        }

        public void UpdateDevice(TestDevice td)
        {
            RollUpPanel roll = null;

            // The query is deferred, so each Count call below scans Controls again.
            var rpList = (from r in this.Controls.OfType<RollUpPanel>() where ((TestDevice)r.Tag).SerialNumber == td.SerialNumber select r);

            // One match is used directly; several matches are narrowed by comparing part numbers
            // with ==, and FirstOrDefault gives null when none of them agrees.
            if (rpList.Count() == 1)
            {
                roll = rpList.ElementAt<RollUpPanel>(0);
            }
            else if (rpList.Count() > 0)
            {
                roll = (from r in this.Controls.OfType<RollUpPanel>() where ((TestDevice)r.Tag).SerialNumber == td.SerialNumber && ((TestDevice)r.Tag).PartNumber == td.PartNumber select r).FirstOrDefault();
            }

            if (roll != null)
            {
                // Layout is suspended for the batch of property changes, and the finally block
                // resumes and repaints even when one of them throws.
                try
                {
                    this.SuspendLayout();

                    roll.SafeInvoke(d => d.Tag = td);
                    roll.SafeInvoke(d => d.Title = td.SerialNumber);
                    if (td.PartNumber != null)
                        roll.SafeInvoke(d => d.Subtitle = td.PartNumber.ActualPartNumber);
                    roll.SafeInvoke(d => d.InterfaceType = (string)td.BusInterface);
                    roll.SafeInvoke(d => d.Firmware = td.FirmwareVersion);
                    roll.SafeInvoke(d => d.ProtInfo = td.ProtectionInformationEnabled);
                    roll.SafeInvoke(d => d.BootDevice = td.BootDevice);
                    roll.SafeInvoke(d => d.TCGSupported = td.TCGState.IsSupported);

                    if (td.DevInterface == (INTERLIB_SNDK_DEVICE_INTERFACE)4 || td.DevInterface == (INTERLIB_SNDK_DEVICE_INTERFACE)3) // Is this a SATA/SAS
                    {
                        roll.initializeSASSATADeviceStatBoxList(td);
                    }
                    else if (td.DevInterface == (INTERLIB_SNDK_DEVICE_INTERFACE)1) // OR if this is a PCIe
                    {
                        roll.initializePCIeDeviceStatBoxList(td);
                    }

                    roll.SafeInvoke(d => d.IsSecurityLocked = td.IsSecurityLocked);
                    roll.SafeInvoke(d => d.Capacity = (string)td.LogicalCapacity);

                    var pn = td.PartNumber;
                    if (pn != null)
                        roll.SafeInvoke(d => d.Image = getDriveImage(pn));
                }
                catch (Exception ex)
                {
                    // The error is reported and not rethrown, so a failed refresh leaves the panel
                    // partly updated while the caller carries on.
                    ExceptionReporter.Print(ex);
                }
                finally
                {
                    this.ResumeLayout();

                    this.Invalidate();
                }
            }
            else if (td.DeviceLog != null)
            {
                td.DeviceLog.Write("Unable to find Rollup Panel");
            }
        }

        public void RemoveDevice(TestDevice td)
        {
            // Uses the same serial-then-part-number lookup as UpdateDevice; when nothing matches,
            // nothing is removed and the form is only repainted.
            this.SuspendLayout();

            RollUpPanel roll = null;
            var rpList = (from r in this.Controls.OfType<RollUpPanel>() where ((TestDevice)r.Tag).SerialNumber == td.SerialNumber select r);
            if (rpList.Count() == 1)
            {
                roll = rpList.ElementAt<RollUpPanel>(0);
            }
            else if (rpList.Count() > 0)
            {
                roll = (from r in this.Controls.OfType<RollUpPanel>() where ((TestDevice)r.Tag).SerialNumber == td.SerialNumber && ((TestDevice)r.Tag).PartNumber == td.PartNumber select r).FirstOrDefault();
            }

            if (roll != null)
            {
                // Removing from both the shared list and Controls keeps the two in step after
                // AddDevice put the panel into each.
                RollUpList.Remove(roll);
                Controls.Remove(roll);
            }

            this.ResumeLayout();

            this.Invalidate();
        }

        private void ruPanel_SelectedChanged(object sender, EventArgs e)
        {
            RollUpPanel panel = (RollUpPanel)sender;
            // Selection is tracked by the device's Root, so several panels whose devices share a
            // root map to one entry.
            TestDevice td = ((TestDevice)panel.Tag).Root;
            // The Contains check keeps the root from being added twice when a second panel with
            // the same root is selected.
            if (panel.IsSelected && !SelectedDevices.Contains(td))
            {
                SelectedDevices.Add(td);
            }
            else if (!panel.IsSelected)
            {
                // Deselecting any panel removes its root, even if another panel with that same
                // root is still selected.
                SelectedDevices.Remove(td);
            }
        }
    }
}
