/*
 * Builds a two-part drive panel. A fixed header strip shows identity text, status icons and four
 * action buttons. Below it, a details strip holds five statistic boxes; it is shown by moving it
 * under the header and growing the control, and hidden by parking it far off-screen and shrinking
 * the control to header height. Hover and selection live in two flags that together pick one of
 * four gradient pairs for the header, and each selection assignment raises SelectedChanged.
 * Callers fill the statistic boxes through one of two initializers, while the action buttons make
 * this the only selected panel and then call into the main form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

// For SMART Attributes
using ObsaTec.PCIe;

namespace ObsaTec.CustomControls {
	/// <summary>
	/// This user control shows a quick view of the basic device information
	/// that is displayed in the collapsed (hidden) state, and can display
	/// more detailed information about the drive when expanded
	/// (e.g., when the user clicks the arrow button).
	/// </summary>
	public class RollUpPanel : UserControl {
		#region constants
		/// <summary>
		/// Top offset that parks the details strip far outside the visible area while collapsed.
		/// Collapse and Resize both assign it, and Expand replaces it with a position just under
		/// the header.
		/// </summary>
		protected const int _collapsedTop = -10000;
		#endregion
		#region backers and fields
		private string _title;
		/// <summary>
		/// Protected, so derived panels can read it. Assigning it directly skips the arrow rotation
		/// and resizing that Collapse and Expand perform, which is why the CollapsedState setter
		/// goes through the click handler instead.
		/// </summary>
		protected CollapseState _collapsedState;
		/// <summary>
		/// _protInfo, _bootDevice and _tcg back the three icon flags, and each setter keeps the
		/// matching picture box's visibility equal to its flag.
		/// </summary>
		private bool _protInfo;
		private bool _bootDevice;
		private bool _tcg;
		/// <summary>
		/// One tooltip component serves every child control. It is internal, so code elsewhere in
		/// the assembly can reach it.
		/// </summary>
		internal ToolTip _tt = new ToolTip();
		/// <summary>
		/// _isMouseOver and _isSelected together choose the header gradient. SetSelectedGradient
		/// reads the hover flag, and the two Set...Gradient methods read the selection flag.
		/// </summary>
		private bool _isMouseOver;
		private bool _isSelected;

		/// <summary>
		/// Four start/end color pairs, one for each combination of hover and selection. Both hover
		/// pairs use the same color at each end, so a hovered header is a flat fill, while the two
		/// non-hover pairs blend between two colors.
		/// </summary>
		private readonly Color _mouseEnterSelectedGradientOne = Color.LightBlue;
        private readonly Color _mouseEnterSelectedGradientTwo = Color.LightBlue;
		private readonly Color _mouseEnterNonSelectedGradientOne = Globals._SELLETOR_GRAY;
		private readonly Color _mouseEnterNonSelectedGradientTwo = Globals._SELLETOR_GRAY;
        private readonly Color _mouseLeaveSelectedGradientOne = Globals._SELLETOR_GRAY;
        private readonly Color _mouseLeaveSelectedGradientTwo = Color.LightBlue;
		private readonly Color _mouseLeaveNonSelectedGradientOne = Globals._SELLETOR_LIGHT_GRAY;
		private readonly Color _mouseLeaveNonSelectedGradientTwo = Globals._SELLETOR_GRAY;
		#endregion

		#region properties
		[
			Category ("Custom"),
			Description ("The initial collapsed or expanded state of the control.")
		]
		public CollapseState CollapsedState {
			get {
				return _collapsedState;
			}
			set {
				// Runs the same toggle as an arrow click, so assigning also rotates the arrow
				// image and resizes the control. The toggle runs only when the state differs
				// from the assigned value, and it stores the new state itself.
				if (_collapsedState != value)
					pictureBoxArrow_Click (null, null);
			}
		}

		[
			Category ("Custom"),
			Description ("The image associated with the panel icon.")
		]
		public Image Image {
			get {
				return pictureBoxIcon.Image;
			}
			// Stored only on the icon picture box; no separate copy is kept here.
			set {
				pictureBoxIcon.Image = value;
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the Title label.")
		]
		public string Title {
			get {
				return _title;
			}
			set {
				// Keeps the field and the label text in step. The getter returns the field, so
				// text changed directly on the label would not show through Title.
				_title = labelTitle.Text = value;
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the Subtitle label.")
		]
		public string Subtitle {
			get {
				return labelSubtitle.Text;
			}
			set {
				labelSubtitle.Text = value;
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the ProtInfo label.")
		]
		public bool ProtInfo {
			get {
				return _protInfo;
			}
			set {
				// The flag is stored before the icon is toggled. Refresh then repaints at once
				// instead of waiting for the next paint message.
				_protInfo = value;
				if (_protInfo) {
					pbProtectionInfo.Visible = true;
				} else {
					pbProtectionInfo.Visible = false;
				}
				this.Refresh ();
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the BootDevice label.")
		]
		public bool BootDevice {
			get {
				return _bootDevice;
			}
			set {
				// Same pattern as ProtInfo: store the flag, mirror it on the boot icon, repaint.
				_bootDevice = value;
				if (_bootDevice) {
					pbBootDevice.Visible = true;
				} else {
					pbBootDevice.Visible = false;
				}
				this.Refresh ();
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the TCG label.")
		]
		public bool TCGSupported {
			get {
				return _tcg;
			}
			set {
				// Same pattern for the TCG icon, which is the only status icon the constructor
				// leaves visible.
				_tcg = value;
				if (_tcg) {
					pbTCG.Visible = true;
				} else {
					pbTCG.Visible = false;
				}
				this.Refresh ();
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the Firmware label.")
		]
		public string Firmware {
			get {
				return labelFwValue.Text;
			}
			set {
				labelFwValue.Text = value;
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the Capacity label.")
		]
		public string Capacity {
			get {
				return labelCapValue.Text;
			}
			set {
				labelCapValue.Text = value;
			}
		}

		[
			Category ("Custom"),
			Description ("The text associated with the Type label.")
		]
		public string InterfaceType {
			get {
				return labelType.Text;
			}
			set {
				labelType.Text = value;
			}
		}

		[
			Category ("Custom"),
			Description ("The Security Locked state of the device.")
		]
		public bool IsSecurityLocked {
			// No backing field: the lock icon's Visible property is the state. Control.Visible
			// reports effective visibility, so while the panel or one of its parents is hidden,
			// this getter returns false even after true was assigned.
			get {
				return pbLocked.Visible;
			}
			set {
				pbLocked.Visible = value;
				// Invalidate(true) marks the child controls as well, and Refresh then forces an
				// immediate repaint.
				this.Invalidate (true);
				this.Refresh ();
			}
		}

		public bool IsSelected {
			get {
				return _isSelected;
			}
			// The whole sequence runs even when the value is unchanged, so SelectedChanged fires
			// on every assignment. The field and the check icon are updated before the event, so
			// handlers already see the new state. The gradient is recomputed afterwards, using the
			// current hover flag.
			set {
				_isSelected = value;
				pbChecked.Visible = value;
				// The check icon's tooltip mirrors the selection state.
				_tt.SetToolTip (pbChecked, value ? "Selected" : "Not selected");
				OnSelectedChanged (this, new EventArgs ());
				SetSelectedGradient ();
				this.Invalidate (true);
				this.Refresh ();
			}
		}
		#endregion

		#region events/delegates
		public delegate void SelectedChangeHandler (object sender, EventArgs e);
		public event SelectedChangeHandler SelectedChanged;
		/// <summary>
		/// Raises SelectedChanged with this panel as the sender, whatever sender is passed in.
		/// Nothing happens when no handler is attached.
		/// </summary>
		protected void OnSelectedChanged (object sender, EventArgs e) {
			if (SelectedChanged != null) {
				SelectedChanged (this, e);
			}
		}
		#endregion

		/// <summary>
		/// Only these two states exist, and the arrow toggle flips between them.
		/// </summary>
		public enum CollapseState {
			Collapsed = 0,
			Expanded = 1,
		}

		#region methods

		/// <summary>
		/// Children must exist before the tooltips and visibility below are set, so
		/// InitializeComponent runs first.
		/// </summary>
		public RollUpPanel () {
			InitializeComponent ();
			// The arrow image turns 270 degrees here. Load's Collapse turns it another 180, and
			// each later Collapse or Expand adds 180 more.
			pictureBoxArrow.Image.RotateFlip (RotateFlipType.Rotate270FlipNone);
			// Tooltips name each button and header field. The inquiry button's tip depends on
			// InterfaceType and is set later by setInquiryToolTip.
			_tt.SetToolTip (buttonDownloadCode, "Update Firmware");
			_tt.SetToolTip (buttonReport, "Diagnostic Report");
			_tt.SetToolTip (buttonSmart, "SMART");
			_tt.SetToolTip (pbLocked, "Device is Security Locked");
			_tt.SetToolTip (pbProtectionInfo, "Device Formatted with Protection Information");
			_tt.SetToolTip (pbTCG, "Device supports TCG");
			_tt.SetToolTip (pbBootDevice, "Boot Device");
			_tt.SetToolTip (labelTitle, "Device Serial Number");
			_tt.SetToolTip (labelSubtitle, "Device Part Number");
			_tt.SetToolTip (labelType, "Device Interface");
			_tt.SetToolTip (labelCapValue, "Device Logical Capacity");
			_tt.SetToolTip (labelFwValue, "Device Firmware");
			// Three of the four status icons start hidden. pbTCG is not hidden here, so it shows
			// until TCGSupported is assigned false.
			pbLocked.Visible = false;
			pbProtectionInfo.Visible = false;
			pbBootDevice.Visible = false;

		}

		/// <summary>
		/// Runs when the control is first loaded. Collapse sets the collapsed state and the
		/// header-only height, and the resize handler then sizes and positions the details strip
		/// for the current width.
		/// </summary>
		private void RollUpPanel_Load (object sender, EventArgs e) {
			Collapse ();
			RollUpPanel_Resize (sender, e);
			// The details gradient comes from shared application colors, replacing the
			// gray-to-white values set in InitializeComponent.
			gradientPanelDetails.StartColor = Globals._GRAD_COLOR1;
			gradientPanelDetails.EndColor = Globals._GRAD_COLOR2;
			// Entering a child control raises MouseLeave on the header panel. These handlers put
			// the header back in its hover colors while the pointer is over a label or icon.
			labelTitle.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			labelTitle.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			labelSubtitle.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			labelSubtitle.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			labelType.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			labelType.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			pbProtectionInfo.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			pbProtectionInfo.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			pbBootDevice.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			pbBootDevice.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			labelFwValue.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			labelFwValue.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			labelCapValue.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			labelCapValue.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			pbLocked.MouseEnter += new EventHandler (gradientPanelDisplay_MouseEnter);
			pbLocked.MouseLeave += new EventHandler (gradientPanelDisplay_MouseLeave);
			// The inquiry tooltip is chosen from InterfaceType as it stands at load time; a later
			// change needs another call to setInquiryToolTip.
			setInquiryToolTip ();
			this.Invalidate (true);
			this.Refresh ();
		}

		// Update the StatList to correspond to a given SAS or SATA device
		public void initializeSASSATADeviceStatBoxList (TestDevice td) {
			// Calculate the lifetime used statistic
            deviceStatBox1.updateDeviceStatBox("Life Used", "S.M.A.R.T. SSD Life Used", td.LifeUsed.ToString() + "%",
                "The total estimated device life used as a percentage.", 0, 100);
            // Each box gets its labels and range first. Its bar value is set only when the field's
            // text parses as an integer, so text that does not parse leaves the previous
            // StatisticValue in place.
            int val = 0;
            if (Int32.TryParse(td.LifeUsed.ToString(), out val))
            {
                deviceStatBox1.StatisticValue = val;
            }

			// Calculate the maximum temperature statistic
			deviceStatBox2.updateDeviceStatBox ("Max Temp", "S.M.A.R.T. Maximum Temperature", td.MaxTemp.ToString() + "C",
										   "Maximum public device temperature ever recorded.", 0, td.TempThreshold);
			// Both temperature boxes use 0 to td.TempThreshold as their range, with the value
			// shown in degrees C.
			val = 0;
            if (Int32.TryParse(td.MaxTemp.ToString(), out val))
            {
                deviceStatBox2.StatisticValue = val;
            }

			// Calculate the current temperature statistic
			deviceStatBox3.updateDeviceStatBox ("Cur Temp", "S.M.A.R.T. Current Temperature", td.CurrentTemp.ToString() + "C",
										   "Current public device temperature.", 0, td.TempThreshold);
			val = 0;
            if (Int32.TryParse(td.CurrentTemp.ToString(), out val))
            {
                deviceStatBox3.StatisticValue = val;
            }

            // Calculate the retired blocks statistic
			deviceStatBox4.updateDeviceStatBox ("RBC", "S.M.A.R.T. Retired Block Count", td.RBC.ToString(),
										   "The total number of retired blocks.", 0, td.RBCThreshold);
			// The retired block count uses 0 to td.RBCThreshold as its range and shows the raw
			// count without a unit.
			val = 0;
            if (Int32.TryParse(td.RBC.ToString(), out val))
            {
                deviceStatBox4.StatisticValue = val;
            }

			// Calculate the write amplification statistic
			float writeAmp = td.WriteAmp / 100.0f;
			// WriteAmp holds the ratio times 100. For a WriteAmp of 250, the box text reads 2.5,
			// and the range runs from 0 to td.WriteAmpThreshold.
			deviceStatBox5.updateDeviceStatBox ("WA", "S.M.A.R.T. Write Amplification", writeAmp.ToString (),
										   "The flash write amplification calculation.", 0, td.WriteAmpThreshold);
			val = 0;
			// The bar keeps only the integer part through integer division, so 250 gives 2 and 199
			// gives 1. A WriteAmp whose text is not a whole number leaves the bar unchanged.
			if (Int32.TryParse(td.WriteAmp.ToString(), out val)) {
				deviceStatBox5.StatisticValue = val / 100;
			}

		}

		// Update the StatList to correspond to a given PCIe device
		public void initializePCIeDeviceStatBoxList (TestDevice td) {

      // Runs the SMART attribute read for the device and then reads its Results. Those results
      // feed the spare, power-on-hours and power-cycle boxes; life used and current temperature
      // still come from the device object.
      ReadSMARTData rdSMARTAttribs = new PCIe.ReadSMARTData(new ReadSMARTDataArgs{td = td});
      rdSMARTAttribs.Run();

      // All four values stay null unless set below. On a failed read, three of them become "NA"
      // while the spare threshold stays null.
      string pohMethodResult = null;
      string availableSpare = null;
      string availableSpareT = null;
      string pcMethodResult = null;
      // A null status, or any status not equal to 0, takes the "NA" path and skips the attribute
      // list.
      if (rdSMARTAttribs.Results.Status == null || !rdSMARTAttribs.Results.Status.Equals(0))
      {
        pohMethodResult = string.Copy("NA");
        availableSpare = string.Copy("NA");
        pcMethodResult = string.Copy("NA");
      }
      else
      {
        // Picks attributes by exact parameter name. If a name appears more than once, the last
        // match wins, and a missing name leaves its variable null. Hours and cycles take
        // smartAtrValue, while the spare pair take value.
        foreach (var nvmeSmartAttribute in rdSMARTAttribs.Results.attributeList.nvmeSmartAttributesList.nvmeSmartAttrList)
        {
          if (nvmeSmartAttribute.smartAtrParam == "PowerOnHours")
            pohMethodResult = nvmeSmartAttribute.smartAtrValue;
          if (nvmeSmartAttribute.smartAtrParam == "AvailableSpare")
            availableSpare = nvmeSmartAttribute.value;
          if (nvmeSmartAttribute.smartAtrParam == "AvailableSpareThreshold")
            availableSpareT = nvmeSmartAttribute.value;
          if (nvmeSmartAttribute.smartAtrParam == "PowerCycles")
            pcMethodResult = nvmeSmartAttribute.smartAtrValue;
        }
      }
      // Life used is filled exactly as in the SAS/SATA path, with a 0 to 100 range.
      deviceStatBox1.updateDeviceStatBox ("Life Used", "S.M.A.R.T. SSD Life Used", td.LifeUsed.ToString() + "%",
										   "The total estimated device life used as a percentage.", 0, 100);
			int val = 0;
			if (Int32.TryParse (td.LifeUsed.ToString (), out val)) {
				deviceStatBox1.StatisticValue = val;
			}

			// Calculate the current temperature statistic
			deviceStatBox2.updateDeviceStatBox ("Cur Temp", "S.M.A.R.T. Current Temperature", td.CurrentTemp.ToString () + "C",
										   "Current public device temperature.", 0, td.TempThreshold);
			// Current temperature is shown only as text here. Its bar is disabled and no
			// StatisticValue is assigned.
			deviceStatBox2.progressBarStat.Enabled = false;

			// Calculate Available Spare statistic
			deviceStatBox3.updateDeviceStatBox ("Avl Spare", "S.M.A.R.T. Available Spare", availableSpare + "%",
										   "Normalized percentage of the remaining spare capacity available", Convert.ToInt32(availableSpareT), 100);
			val = 0;
			// TryParse fails on "NA" and on null, leaving the bar value unchanged.
			if (Int32.TryParse (availableSpare, out val)) {
				deviceStatBox3.StatisticValue = val;
			}

			// Power on Hours(POH)
			deviceStatBox4.updateDeviceStatBox ("POH", "S.M.A.R.T Power On Hours", pohMethodResult,
										   "The number of Power On Hours", 0, -1);
			deviceStatBox4.progressBarStat.Enabled = false;

			// Power Cycles(PC)
			deviceStatBox5.updateDeviceStatBox ("PC", "S.M.A.R.T Power Cycles", pcMethodResult,
										   "The number of Power Cycles", 0, -1);
			deviceStatBox5.progressBarStat.Enabled = false;

		}

		/// <summary>
		/// Any interface text other than SAS or SATA, including empty text, gets the NVMe tooltip.
		/// buttonInquiry_Click, by contrast, throws for anything other than SAS, SATA or PCIe.
		/// </summary>
		public void setInquiryToolTip () {
			if (InterfaceType == "SAS") {
				_tt.SetToolTip (buttonInquiry, "SAS Inquiry");
			} else if (InterfaceType == "SATA") {
				_tt.SetToolTip (buttonInquiry, "SATA Identify");
			} else {
				_tt.SetToolTip (buttonInquiry, "NVMe Identify Namespace");
			}
		}

		// for programmatic actions such as device Add/Remove
		public void SelectIt () {
			// Goes through the IsSelected setter, so the check icon, tooltip, gradient and
			// SelectedChanged event all update.
			IsSelected = true;
		}

		public void DeselectIt () {
			// Same path as SelectIt with false; this also raises SelectedChanged for a panel that
			// was not selected.
			IsSelected = false;
		}

		/// <summary>
		/// Sets the state, parks the details strip and shrinks the height to the header. The arrow
		/// turns 180 degrees on every call, whatever the previous state.
		/// </summary>
		public void Collapse () {
			_collapsedState = CollapseState.Collapsed;
			pictureBoxArrow.Image.RotateFlip (RotateFlipType.Rotate180FlipNone);
			gradientPanelDetails.Top = _collapsedTop;
			// With the 80-pixel header from InitializeComponent, the control becomes 80 pixels
			// tall.
			this.Height = gradientPanelDisplay.Height;
			this.Invalidate (true);
			this.Refresh ();
		}

		/// <summary>
		/// Places the details strip one pixel up, so it overlaps the header's bottom edge by one
		/// row. With an 80-pixel header and a 96-pixel strip, Top becomes 79 and the height becomes
		/// 80 + 96 - 1 = 175.
		/// </summary>
		public void Expand () {
			_collapsedState = CollapseState.Expanded;
			pictureBoxArrow.Image.RotateFlip (RotateFlipType.Rotate180FlipNone);
			gradientPanelDetails.Top = gradientPanelDisplay.Height - 1;
			this.Height = gradientPanelDisplay.Height + gradientPanelDetails.Height - 1;
			this.Invalidate (true);
			this.Refresh ();
		}
		#endregion

		#region event handlers
		/// <summary>
		/// Keeps a 3-pixel margin on each side of the details strip, so at a width of 583 the strip
		/// is 577 wide. Top is reapplied from the stored state, so a resize while collapsed keeps
		/// the strip parked.
		/// </summary>
		private void RollUpPanel_Resize (object sender, EventArgs e) {
			gradientPanelDetails.Width = this.Width - 6;
			gradientPanelDetails.Left = this.Left + 3;
			if (_collapsedState == CollapseState.Expanded) {
				gradientPanelDetails.Top = gradientPanelDisplay.Height - 1;
			} else {
				gradientPanelDetails.Top = _collapsedTop;
			}
			this.Invalidate (true);
			this.Refresh ();
		}

		/// <summary>
		/// Also reached with null arguments from the CollapsedState setter. Layout is suspended
		/// around the toggle, so the strip move and height change are laid out together on
		/// ResumeLayout.
		/// </summary>
		private void pictureBoxArrow_Click (object sender, EventArgs e) {
			this.SuspendLayout ();
			if (_collapsedState == CollapseState.Collapsed) {
				Expand ();
			} else {
				Collapse ();
			}
			this.ResumeLayout ();
			this.Invalidate (true);
			this.Refresh ();
		}

		private void pictureBoxArrow_MouseEnter (object sender, EventArgs e) {
			// Highlights the arrow, then applies the panel hover, because entering the arrow
			// raises MouseLeave on the header.
			pictureBoxArrow.BackColor = Color.FromKnownColor (KnownColor.ButtonHighlight);
			gradientPanelDisplay_MouseEnter (sender, e);
		}

		private void pictureBoxArrow_MouseLeave (object sender, EventArgs e) {
			// Clears the arrow highlight, then restores the non-hover gradient for the current
			// selection.
			pictureBoxArrow.BackColor = Color.FromKnownColor (KnownColor.Transparent);
			gradientPanelDisplay_MouseLeave (sender, e);
		}

		private void gradientPanelDisplay_MouseEnter (object sender, EventArgs e) {
			// Shared hover entry for the header and its children. The flag is recorded so that a
			// later selection change picks the hover colors.
			_isMouseOver = true;
			SetMouseEnterGradient ();
			this.Invalidate (true);
			this.Refresh ();
		}

		private void gradientPanelDisplay_MouseLeave (object sender, EventArgs e) {
			// Clears the hover flag. Moving between two children runs leave then enter, so the
			// header ends in hover colors.
			_isMouseOver = false;
			SetMouseLeaveGradient ();
			this.Invalidate (true);
			this.Refresh ();
		}

		private void gradientPanelDisplay_Click (object sender, EventArgs e) {
			// Toggles selection. It is wired to the header, the device icon and the title,
			// subtitle, capacity and firmware labels; the type label and the status icons have no
			// click handler here.
			IsSelected = !IsSelected;
		}

		private void SetMouseEnterGradient () {
			// Only sets colors; callers invalidate and repaint. A selected panel gets a flat light
			// blue, an unselected one a flat gray.
			if (!_isSelected) {
				gradientPanelDisplay.StartColor = _mouseEnterNonSelectedGradientOne;
				gradientPanelDisplay.EndColor = _mouseEnterNonSelectedGradientTwo;
			} else {
				gradientPanelDisplay.StartColor = _mouseEnterSelectedGradientOne;
				gradientPanelDisplay.EndColor = _mouseEnterSelectedGradientTwo;
			}
		}

		private void SetMouseLeaveGradient () {
			// Not selected: a light gray to gray blend. Selected: a gray to light blue blend.
			if (!_isSelected) {
				gradientPanelDisplay.StartColor = _mouseLeaveNonSelectedGradientOne;
				gradientPanelDisplay.EndColor = _mouseLeaveNonSelectedGradientTwo;
			} else {
				gradientPanelDisplay.StartColor = _mouseLeaveSelectedGradientOne;
				gradientPanelDisplay.EndColor = _mouseLeaveSelectedGradientTwo;
			}
		}

		private void SetSelectedGradient () {
			// Called after a selection change, so the header matches both the new selection and
			// where the pointer is now.
			if (_isMouseOver) {
				SetMouseEnterGradient ();
			} else {
				SetMouseLeaveGradient ();
			}
		}
		#endregion

		private void buttonInquiry_Click (object sender, EventArgs e) {
			// Makes this the only selected panel. Every panel in the main form's list is
			// deselected, this one included, and each raises SelectedChanged; then this panel is
			// selected before the main form is called.
			foreach (RollUpPanel rup in FormMain._FormDevices.RollUpList)
				rup.DeselectIt ();
			SelectIt ();
			if (InterfaceType == "SAS") {
				FormMain._MainForm.DoInquiry (false);
			} else if (InterfaceType == "SATA") {
				FormMain._MainForm.DoIdentify ();
			} else if (InterfaceType == "PCIe") {
				FormMain._MainForm.NVMeIdentifyNamespace ();
			} else {
				// Any interface text other than SAS, SATA or PCIe throws, and by then the
				// selection has already changed.
				throw new NotImplementedException ("This interface is not implemented.");
			}
		}

		private void buttonDownloadCode_Click (object sender, EventArgs e) {
			// Same deselect-all-then-select sequence as the inquiry button, followed by the main
			// form's download action.
			foreach (RollUpPanel rup in FormMain._FormDevices.RollUpList)
				rup.DeselectIt ();
			SelectIt ();
			FormMain._MainForm.DoDownload ();
		}

		private void buttonReport_Click (object sender, EventArgs e) {
			// Same selection sequence, followed by the main form's diagnostic report.
			foreach (RollUpPanel rup in FormMain._FormDevices.RollUpList)
				rup.DeselectIt ();
			SelectIt ();
			FormMain._MainForm.DoDiagReport ();
		}

		private void buttonSmart_Click (object sender, EventArgs e) {
			// Same selection sequence, followed by the main form's SMART attribute read.
			foreach (RollUpPanel rup in FormMain._FormDevices.RollUpList)
				rup.DeselectIt ();
			SelectIt ();
			FormMain._MainForm.DoSmartReadAttributes ();
		}

		#region Component Designer generated code
		/// <summary>
		/// Container passed to both gradient panels when they are built; Dispose releases it.
		/// </summary>
		private IContainer components;
		private GradientPanel gradientPanelDetails;
		private GradientPanel gradientPanelDisplay;
		private Panel panelButtons;
		private Button buttonInquiry;
		private Label labelTitle;
		private PictureBox pictureBoxArrow;
		private PictureBox pictureBoxIcon;
		private Label labelSubtitle;
		private Button buttonReport;
		private Button buttonSmart;
		private Label labelType;
		private Button buttonDownloadCode;
		private Label labelCapValue;
		private Label labelFwValue;
		private PictureBox pbChecked;
		private PictureBox pbBootDevice;
		private PictureBox pbTCG;
		private PictureBox pbLocked;
		private PictureBox pbProtectionInfo;
		/// <summary>
		/// The five statistic boxes sit left to right as 1 through 5 inside the details strip, and
		/// both initializers fill them in that order.
		/// </summary>
		private DeviceStatBox deviceStatBox1;
		private DeviceStatBox deviceStatBox2;
		private DeviceStatBox deviceStatBox5;
		private DeviceStatBox deviceStatBox4;
		private DeviceStatBox deviceStatBox3;

		/// <summary>
		/// The components container is released only on explicit disposal. base.Dispose runs in
		/// both cases and disposes the child controls.
		/// </summary>
		protected override void Dispose (bool disposing) {
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Builds the whole control tree. Each container has layout suspended, and each picture box
		/// is put in initialization mode, until all of its properties are set; they are resumed at
		/// the end, so layout runs once rather than after each property.
		/// </summary>
		private void InitializeComponent () {
			this.components = new Container ();
			// Both gradient panels receive the components container in their constructor.
			this.gradientPanelDisplay = new GradientPanel (this.components);
			this.pbBootDevice = new PictureBox ();
			this.pbTCG = new PictureBox ();
			this.pbLocked = new PictureBox ();
			this.pbProtectionInfo = new PictureBox ();
			this.pbChecked = new PictureBox ();
			this.labelCapValue = new Label ();
			this.labelFwValue = new Label ();
			this.labelType = new Label ();
			this.labelSubtitle = new Label ();
			this.labelTitle = new Label ();
			this.panelButtons = new Panel ();
			this.buttonDownloadCode = new Button ();
			this.buttonSmart = new Button ();
			this.buttonReport = new Button ();
			this.buttonInquiry = new Button ();
			this.pictureBoxArrow = new PictureBox ();
			this.pictureBoxIcon = new PictureBox ();
			this.gradientPanelDetails = new GradientPanel (this.components);
			this.deviceStatBox5 = new DeviceStatBox ();
			this.deviceStatBox4 = new DeviceStatBox ();
			this.deviceStatBox3 = new DeviceStatBox ();
			this.deviceStatBox2 = new DeviceStatBox ();
			this.deviceStatBox1 = new DeviceStatBox ();
			this.gradientPanelDisplay.SuspendLayout ();
			((ISupportInitialize)(this.pbBootDevice)).BeginInit ();
			((ISupportInitialize)(this.pbTCG)).BeginInit ();
			((ISupportInitialize)(this.pbLocked)).BeginInit ();
			((ISupportInitialize)(this.pbProtectionInfo)).BeginInit ();
			((ISupportInitialize)(this.pbChecked)).BeginInit ();
			this.panelButtons.SuspendLayout ();
			((ISupportInitialize)(this.pictureBoxArrow)).BeginInit ();
			((ISupportInitialize)(this.pictureBoxIcon)).BeginInit ();
			this.gradientPanelDetails.SuspendLayout ();
			this.SuspendLayout ();
			//
			// gradientPanelDisplay
			//
			this.gradientPanelDisplay.BorderStyle = Border3DStyle.Raised;
			// The header holds the status icons, labels, button panel, arrow and device icon; the
			// details strip holds only the statistic boxes.
			this.gradientPanelDisplay.Controls.Add (this.pbBootDevice);
			this.gradientPanelDisplay.Controls.Add (this.pbTCG);
			this.gradientPanelDisplay.Controls.Add (this.pbLocked);
			this.gradientPanelDisplay.Controls.Add (this.pbProtectionInfo);
			this.gradientPanelDisplay.Controls.Add (this.pbChecked);
			this.gradientPanelDisplay.Controls.Add (this.labelCapValue);
			this.gradientPanelDisplay.Controls.Add (this.labelFwValue);
			this.gradientPanelDisplay.Controls.Add (this.labelType);
			this.gradientPanelDisplay.Controls.Add (this.labelSubtitle);
			this.gradientPanelDisplay.Controls.Add (this.labelTitle);
			this.gradientPanelDisplay.Controls.Add (this.panelButtons);
			this.gradientPanelDisplay.Controls.Add (this.pictureBoxArrow);
			this.gradientPanelDisplay.Controls.Add (this.pictureBoxIcon);
			// Docked to the top at 80 pixels high, the header's height is what Collapse and Expand
			// use to size the control.
			this.gradientPanelDisplay.Dock = DockStyle.Top;
			this.gradientPanelDisplay.EnableMouseEvents = false;
			this.gradientPanelDisplay.EndColor = Color.LightGray;
			this.gradientPanelDisplay.IsSelected = false;
			this.gradientPanelDisplay.Location = new Point (0, 0);
			// The header will not shrink below 400 pixels wide.
			this.gradientPanelDisplay.MinimumSize = new Size (400, 0);
			this.gradientPanelDisplay.Mode = LinearGradientMode.Horizontal;
			this.gradientPanelDisplay.Name = "gradientPanelDisplay";
			this.gradientPanelDisplay.Size = new Size (583, 80);
			this.gradientPanelDisplay.StartColor = Color.LightSteelBlue;
			this.gradientPanelDisplay.TabIndex = 12;
			// The header's own click and hover handlers; the children get theirs below and in
			// Load.
			this.gradientPanelDisplay.Click += new EventHandler (this.gradientPanelDisplay_Click);
			this.gradientPanelDisplay.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.gradientPanelDisplay.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// pbBootDevice
			//
			this.pbBootDevice.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
			// The status icons sit in a row at y = 28, each 24 pixels square, at x = 242, 272, 301
			// and 331 from protection info to boot device.
			this.pbBootDevice.Image = global::ObsaTec.Properties.Resources.BootDrive_24x24;
			this.pbBootDevice.Location = new Point (331, 28);
			this.pbBootDevice.Name = "pbBootDevice";
			this.pbBootDevice.Size = new Size (24, 24);
			this.pbBootDevice.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbBootDevice.TabIndex = 29;
			this.pbBootDevice.TabStop = false;
			//
			// pbTCG
			//
			this.pbTCG.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
			this.pbTCG.Image = global::ObsaTec.Properties.Resources.tcg_24x24;
			this.pbTCG.Location = new Point (301, 28);
			this.pbTCG.Name = "pbTCG";
			this.pbTCG.Size = new Size (24, 24);
			this.pbTCG.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbTCG.TabIndex = 28;
			this.pbTCG.TabStop = false;
			//
			// pbLocked
			//
			this.pbLocked.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
			this.pbLocked.Image = global::ObsaTec.Properties.Resources.lock_24x24;
			this.pbLocked.Location = new Point (272, 28);
			this.pbLocked.Name = "pbLocked";
			this.pbLocked.Size = new Size (24, 24);
			this.pbLocked.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbLocked.TabIndex = 27;
			this.pbLocked.TabStop = false;
			//
			// pbProtectionInfo
			//
			this.pbProtectionInfo.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
			this.pbProtectionInfo.Image = global::ObsaTec.Properties.Resources.protectioninfo_24x24;
			this.pbProtectionInfo.Location = new Point (242, 28);
			this.pbProtectionInfo.Name = "pbProtectionInfo";
			this.pbProtectionInfo.Size = new Size (24, 24);
			this.pbProtectionInfo.SizeMode = PictureBoxSizeMode.Zoom;
			this.pbProtectionInfo.TabIndex = 26;
			this.pbProtectionInfo.TabStop = false;
			//
			// pbChecked
			//
			this.pbChecked.BackgroundImage = global::ObsaTec.Properties.Resources.Checked;
			this.pbChecked.BackgroundImageLayout = ImageLayout.Stretch;
			this.pbChecked.Location = new Point (6, 6);
			this.pbChecked.Name = "pbChecked";
			this.pbChecked.Size = new Size (12, 12);
			this.pbChecked.TabIndex = 25;
			this.pbChecked.TabStop = false;
			//
			// labelCapValue
			//
			this.labelCapValue.AutoSize = true;
			this.labelCapValue.ForeColor = SystemColors.ControlText;
			this.labelCapValue.Location = new Point (126, 56);
			this.labelCapValue.Name = "labelCapValue";
			this.labelCapValue.Size = new Size (47, 13);
			this.labelCapValue.TabIndex = 19;
			this.labelCapValue.Text = "capacity";
			this.labelCapValue.Click += new EventHandler (this.gradientPanelDisplay_Click);
			//
			// labelFwValue
			//
			this.labelFwValue.AutoSize = true;
			this.labelFwValue.ForeColor = SystemColors.ControlText;
			this.labelFwValue.Location = new Point (189, 56);
			this.labelFwValue.Name = "labelFwValue";
			this.labelFwValue.Size = new Size (46, 13);
			this.labelFwValue.TabIndex = 18;
			this.labelFwValue.Text = "firmware";
			this.labelFwValue.Click += new EventHandler (this.gradientPanelDisplay_Click);
			//
			// labelType
			//
			this.labelType.AutoSize = true;
			this.labelType.ForeColor = SystemColors.ControlText;
			this.labelType.Location = new Point (73, 56);
			this.labelType.Name = "labelType";
			this.labelType.Size = new Size (27, 13);
			this.labelType.TabIndex = 17;
			this.labelType.Text = "type";
			//
			// labelSubtitle
			//
			this.labelSubtitle.AutoSize = true;
			this.labelSubtitle.ForeColor = SystemColors.ControlText;
			this.labelSubtitle.Location = new Point (73, 36);
			this.labelSubtitle.Name = "labelSubtitle";
			this.labelSubtitle.Size = new Size (40, 13);
			this.labelSubtitle.TabIndex = 16;
			this.labelSubtitle.Text = "subtitle";
			this.labelSubtitle.Click += new EventHandler (this.gradientPanelDisplay_Click);
			this.labelSubtitle.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.labelSubtitle.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// labelTitle
			//
			this.labelTitle.AutoSize = true;
			this.labelTitle.FlatStyle = FlatStyle.Popup;
			// The title is the only bold label, at 9.75 points; the others keep the control's
			// default font.
			this.labelTitle.Font = new Font ("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.Location = new Point (73, 12);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new Size (33, 16);
			this.labelTitle.TabIndex = 15;
			this.labelTitle.Text = "title";
			this.labelTitle.Click += new EventHandler (this.gradientPanelDisplay_Click);
			this.labelTitle.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.labelTitle.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// panelButtons
			//
			this.panelButtons.BackColor = Color.Transparent;
			this.panelButtons.Controls.Add (this.buttonDownloadCode);
			this.panelButtons.Controls.Add (this.buttonSmart);
			this.panelButtons.Controls.Add (this.buttonReport);
			this.panelButtons.Controls.Add (this.buttonInquiry);
			this.panelButtons.Dock = DockStyle.Right;
			this.panelButtons.Location = new Point (497, 0);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new Size (86, 80);
			this.panelButtons.TabIndex = 14;
			this.panelButtons.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.panelButtons.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// buttonDownloadCode
			//
			this.buttonDownloadCode.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.buttonDownloadCode.BackgroundImage = global::ObsaTec.Properties.Resources.SG_Download_32;
			this.buttonDownloadCode.BackgroundImageLayout = ImageLayout.Center;
			this.buttonDownloadCode.FlatAppearance.BorderColor = Color.White;
			this.buttonDownloadCode.FlatAppearance.MouseDownBackColor = SystemColors.ButtonShadow;
			this.buttonDownloadCode.FlatAppearance.MouseOverBackColor = SystemColors.ButtonHighlight;
			this.buttonDownloadCode.FlatStyle = FlatStyle.Flat;
			this.buttonDownloadCode.Font = new Font ("Times New Roman", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			// A transparent fore color and flat style leave only the centered background image
			// visible on each button.
			this.buttonDownloadCode.ForeColor = Color.Transparent;
			this.buttonDownloadCode.Location = new Point (44, 40);
			this.buttonDownloadCode.Margin = new Padding (1);
			this.buttonDownloadCode.Name = "buttonDownloadCode";
			this.buttonDownloadCode.Size = new Size (35, 35);
			this.buttonDownloadCode.TabIndex = 4;
			this.buttonDownloadCode.UseVisualStyleBackColor = true;
			this.buttonDownloadCode.Click += new EventHandler (this.buttonDownloadCode_Click);
			this.buttonDownloadCode.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.buttonDownloadCode.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// buttonSmart
			//
			this.buttonSmart.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.buttonSmart.BackgroundImage = global::ObsaTec.Properties.Resources.SmartAttr32x32;
			this.buttonSmart.BackgroundImageLayout = ImageLayout.Center;
			this.buttonSmart.FlatAppearance.BorderColor = Color.White;
			this.buttonSmart.FlatAppearance.MouseDownBackColor = SystemColors.ButtonShadow;
			this.buttonSmart.FlatAppearance.MouseOverBackColor = SystemColors.ButtonHighlight;
			this.buttonSmart.FlatStyle = FlatStyle.Flat;
			this.buttonSmart.Font = new Font ("Times New Roman", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.buttonSmart.ForeColor = Color.Transparent;
			this.buttonSmart.Location = new Point (44, 3);
			this.buttonSmart.Margin = new Padding (1);
			this.buttonSmart.Name = "buttonSmart";
			this.buttonSmart.Padding = new Padding (0, 0, 2, 0);
			this.buttonSmart.Size = new Size (35, 35);
			this.buttonSmart.TabIndex = 3;
			this.buttonSmart.UseVisualStyleBackColor = true;
			this.buttonSmart.Click += new EventHandler (this.buttonSmart_Click);
			this.buttonSmart.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.buttonSmart.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// buttonReport
			//
			this.buttonReport.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.buttonReport.BackgroundImage = global::ObsaTec.Properties.Resources.SG_DiagReport_32;
			this.buttonReport.BackgroundImageLayout = ImageLayout.Center;
			this.buttonReport.FlatAppearance.BorderColor = Color.White;
			this.buttonReport.FlatAppearance.MouseDownBackColor = SystemColors.ButtonShadow;
			this.buttonReport.FlatAppearance.MouseOverBackColor = SystemColors.ButtonHighlight;
			this.buttonReport.FlatStyle = FlatStyle.Flat;
			this.buttonReport.Font = new Font ("Times New Roman", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.buttonReport.ForeColor = Color.Transparent;
			this.buttonReport.Location = new Point (7, 40);
			this.buttonReport.Margin = new Padding (1);
			this.buttonReport.Name = "buttonReport";
			this.buttonReport.Size = new Size (35, 35);
			this.buttonReport.TabIndex = 2;
			this.buttonReport.UseVisualStyleBackColor = true;
			this.buttonReport.Click += new EventHandler (this.buttonReport_Click);
			this.buttonReport.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.buttonReport.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// buttonInquiry
			//
			this.buttonInquiry.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.buttonInquiry.BackgroundImage = global::ObsaTec.Properties.Resources.Inquiry32x32;
			this.buttonInquiry.BackgroundImageLayout = ImageLayout.Center;
			this.buttonInquiry.FlatAppearance.BorderColor = Color.White;
			this.buttonInquiry.FlatAppearance.MouseDownBackColor = SystemColors.ButtonShadow;
			this.buttonInquiry.FlatAppearance.MouseOverBackColor = SystemColors.ButtonHighlight;
			this.buttonInquiry.FlatStyle = FlatStyle.Flat;
			this.buttonInquiry.Font = new Font ("Times New Roman", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.buttonInquiry.ForeColor = Color.Transparent;
			this.buttonInquiry.Location = new Point (7, 3);
			this.buttonInquiry.Margin = new Padding (1);
			this.buttonInquiry.Name = "buttonInquiry";
			this.buttonInquiry.Padding = new Padding (0, 0, 2, 0);
			this.buttonInquiry.Size = new Size (35, 35);
			this.buttonInquiry.TabIndex = 0;
			this.buttonInquiry.UseVisualStyleBackColor = true;
			this.buttonInquiry.Click += new EventHandler (this.buttonInquiry_Click);
			this.buttonInquiry.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.buttonInquiry.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// pictureBoxArrow
			//
			this.pictureBoxArrow.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
			this.pictureBoxArrow.Image = global::ObsaTec.Properties.Resources.forward_icon;
			this.pictureBoxArrow.Location = new Point (464, 28);
			this.pictureBoxArrow.Name = "pictureBoxArrow";
			this.pictureBoxArrow.Size = new Size (24, 24);
			this.pictureBoxArrow.SizeMode = PictureBoxSizeMode.Zoom;
			this.pictureBoxArrow.TabIndex = 4;
			this.pictureBoxArrow.TabStop = false;
			this.pictureBoxArrow.Click += new EventHandler (this.pictureBoxArrow_Click);
			this.pictureBoxArrow.MouseEnter += new EventHandler (this.pictureBoxArrow_MouseEnter);
			this.pictureBoxArrow.MouseLeave += new EventHandler (this.pictureBoxArrow_MouseLeave);
			//
			// pictureBoxIcon
			//
			this.pictureBoxIcon.BackColor = Color.Transparent;
			// Default device icon, which the Image property replaces.
			this.pictureBoxIcon.Image = global::ObsaTec.Properties.Resources.Solid_State_Drive_icon;
			this.pictureBoxIcon.Location = new Point (13, 16);
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.Size = new Size (48, 48);
			this.pictureBoxIcon.SizeMode = PictureBoxSizeMode.Zoom;
			this.pictureBoxIcon.TabIndex = 2;
			this.pictureBoxIcon.TabStop = false;
			this.pictureBoxIcon.Click += new EventHandler (this.gradientPanelDisplay_Click);
			this.pictureBoxIcon.MouseEnter += new EventHandler (this.gradientPanelDisplay_MouseEnter);
			this.pictureBoxIcon.MouseLeave += new EventHandler (this.gradientPanelDisplay_MouseLeave);
			//
			// gradientPanelDetails
			//
			this.gradientPanelDetails.BorderStyle = Border3DStyle.Sunken;
			this.gradientPanelDetails.Controls.Add (this.deviceStatBox5);
			this.gradientPanelDetails.Controls.Add (this.deviceStatBox4);
			this.gradientPanelDetails.Controls.Add (this.deviceStatBox3);
			this.gradientPanelDetails.Controls.Add (this.deviceStatBox2);
			this.gradientPanelDetails.Controls.Add (this.deviceStatBox1);
			this.gradientPanelDetails.EnableMouseEvents = false;
			this.gradientPanelDetails.EndColor = Color.White;
			this.gradientPanelDetails.IsSelected = false;
			this.gradientPanelDetails.Location = new Point (3, 86);
			this.gradientPanelDetails.Mode = LinearGradientMode.Vertical;
			this.gradientPanelDetails.Name = "gradientPanelDetails";
			this.gradientPanelDetails.Size = new Size (573, 96);
			this.gradientPanelDetails.StartColor = Color.LightGray;
			this.gradientPanelDetails.TabIndex = 3;
			//
			// deviceStatBox5
			//
			this.deviceStatBox5.BackColor = Color.Transparent;
			this.deviceStatBox5.BarColorGradient1 = Color.LimeGreen;
			this.deviceStatBox5.BarColorGradient2 = Color.DimGray;
			this.deviceStatBox5.BorderStyle = BorderStyle.Fixed3D;
			// The boxes are spaced 82 to 83 pixels apart, at x = 56, 138, 220, 303 and 386.
			this.deviceStatBox5.Location = new Point (386, 12);
			this.deviceStatBox5.MaximumValue = 100;
			this.deviceStatBox5.MinimumValue = 0;
			this.deviceStatBox5.Name = "deviceStatBox5";
			this.deviceStatBox5.Size = new Size (63, 75);
			this.deviceStatBox5.StatisticText = "";
			this.deviceStatBox5.StatisticValue = 0;
			this.deviceStatBox5.TabIndex = 6;
			this.deviceStatBox5.Title = "Title";
			this.deviceStatBox5.ToolTipText = null;
			this.deviceStatBox5.ToolTipTitle = null;
			this.deviceStatBox5.Visible = false;
			//
			// deviceStatBox4
			//
			this.deviceStatBox4.BackColor = Color.Transparent;
			this.deviceStatBox4.BarColorGradient1 = Color.LimeGreen;
			this.deviceStatBox4.BarColorGradient2 = Color.DimGray;
			this.deviceStatBox4.BorderStyle = BorderStyle.Fixed3D;
			this.deviceStatBox4.Location = new Point (303, 12);
			this.deviceStatBox4.MaximumValue = 100;
			this.deviceStatBox4.MinimumValue = 0;
			this.deviceStatBox4.Name = "deviceStatBox4";
			this.deviceStatBox4.Size = new Size (63, 75);
			this.deviceStatBox4.StatisticText = "";
			this.deviceStatBox4.StatisticValue = 0;
			this.deviceStatBox4.TabIndex = 4;
			this.deviceStatBox4.Title = "Title";
			this.deviceStatBox4.ToolTipText = null;
			this.deviceStatBox4.ToolTipTitle = null;
			this.deviceStatBox4.Visible = false;
			//
			// deviceStatBox3
			//
			this.deviceStatBox3.BackColor = Color.Transparent;
			this.deviceStatBox3.BarColorGradient1 = Color.LimeGreen;
			this.deviceStatBox3.BarColorGradient2 = Color.DimGray;
			this.deviceStatBox3.BorderStyle = BorderStyle.Fixed3D;
			this.deviceStatBox3.Location = new Point (220, 12);
			this.deviceStatBox3.MaximumValue = 100;
			this.deviceStatBox3.MinimumValue = 0;
			this.deviceStatBox3.Name = "deviceStatBox3";
			this.deviceStatBox3.Size = new Size (63, 75);
			this.deviceStatBox3.StatisticText = "";
			this.deviceStatBox3.StatisticValue = 0;
			this.deviceStatBox3.TabIndex = 3;
			this.deviceStatBox3.Title = "Title";
			this.deviceStatBox3.ToolTipText = null;
			this.deviceStatBox3.ToolTipTitle = null;
			this.deviceStatBox3.Visible = false;
			//
			// deviceStatBox2
			//
			this.deviceStatBox2.BackColor = Color.Transparent;
			this.deviceStatBox2.BarColorGradient1 = Color.LimeGreen;
			this.deviceStatBox2.BarColorGradient2 = Color.DimGray;
			this.deviceStatBox2.BorderStyle = BorderStyle.Fixed3D;
			this.deviceStatBox2.Location = new Point (138, 12);
			// Box 2 starts with a maximum of 0 instead of 100. Both initializers reset its range
			// to 0 to td.TempThreshold through updateDeviceStatBox.
			this.deviceStatBox2.MaximumValue = 0;
			this.deviceStatBox2.MinimumValue = 0;
			this.deviceStatBox2.Name = "deviceStatBox2";
			this.deviceStatBox2.Size = new Size (63, 75);
			this.deviceStatBox2.StatisticText = "";
			this.deviceStatBox2.StatisticValue = 0;
			this.deviceStatBox2.TabIndex = 2;
			this.deviceStatBox2.Title = "Title";
			this.deviceStatBox2.ToolTipText = null;
			this.deviceStatBox2.ToolTipTitle = null;
			this.deviceStatBox2.Visible = false;
			//
			// deviceStatBox1
			//
			this.deviceStatBox1.BackColor = Color.Transparent;
			this.deviceStatBox1.BarColorGradient1 = Color.LimeGreen;
			this.deviceStatBox1.BarColorGradient2 = Color.DimGray;
			this.deviceStatBox1.BorderStyle = BorderStyle.Fixed3D;
			this.deviceStatBox1.Location = new Point (56, 12);
			this.deviceStatBox1.MaximumValue = 100;
			this.deviceStatBox1.MinimumValue = 0;
			this.deviceStatBox1.Name = "deviceStatBox1";
			this.deviceStatBox1.Size = new Size (63, 75);
			this.deviceStatBox1.StatisticText = "";
			this.deviceStatBox1.StatisticValue = 0;
			this.deviceStatBox1.TabIndex = 5;
			this.deviceStatBox1.Title = "Title";
			this.deviceStatBox1.ToolTipText = null;
			this.deviceStatBox1.ToolTipTitle = null;
			this.deviceStatBox1.Visible = false;
			//
			// RollUpPanel
			//
			this.AutoScaleDimensions = new SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.AppWorkspace;
			// The header is added before the details strip.
			this.Controls.Add (this.gradientPanelDisplay);
			this.Controls.Add (this.gradientPanelDetails);
			// Double buffering reduces flicker from the many Invalidate and Refresh calls.
			this.DoubleBuffered = true;
			this.Name = "RollUpPanel";
			// Starts at 583 by 190; Load then shrinks the height to that of the header.
			this.Size = new Size (583, 190);
			// Load collapses the panel and finishes the handler wiring, and Resize keeps the
			// details strip sized to the width.
			this.Load += new EventHandler (this.RollUpPanel_Load);
			this.Resize += new EventHandler (this.RollUpPanel_Resize);
			// Layout is resumed on the inner containers first, then on the control itself last, so
			// the final pass sees every child with its settings in place.
			this.gradientPanelDisplay.ResumeLayout (false);
			this.gradientPanelDisplay.PerformLayout ();
			((ISupportInitialize)(this.pbBootDevice)).EndInit ();
			((ISupportInitialize)(this.pbTCG)).EndInit ();
			((ISupportInitialize)(this.pbLocked)).EndInit ();
			((ISupportInitialize)(this.pbProtectionInfo)).EndInit ();
			((ISupportInitialize)(this.pbChecked)).EndInit ();
			this.panelButtons.ResumeLayout (false);
			((ISupportInitialize)(this.pictureBoxArrow)).EndInit ();
			((ISupportInitialize)(this.pictureBoxIcon)).EndInit ();
			this.gradientPanelDetails.ResumeLayout (false);
			this.ResumeLayout (false);
		}
		#endregion
	}
}
