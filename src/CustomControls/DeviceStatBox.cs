/*
 * Shows a titled statistic with a progress bar and gives the title label, statistic label and
 * progress bar one shared tooltip. Setting ToolTipText or ToolTipTitle stores the value and
 * reapplies all three tooltips at once, and Load applies them again once the control is loaded.
 * updateDeviceStatBox makes the box visible and sets its texts and bar range in one call. The
 * progress bar's tooltip is built from StatisticValue and _maxVal as they are when UpdateToolTip
 * runs, so it does not follow later changes to either.
 */
using System;
using System.Windows.Forms;

namespace ObsaTec.CustomControls
{
    /// <summary>
    /// A user control that displays a titled statistic with a progress bar.
    /// </summary>
    public partial class DeviceStatBox : UserControl
    {
        /// <summary>
        /// A single ToolTip instance serves all three child controls, so its title and ShowAlways
        /// setting apply to each of them.
        /// </summary>
        private System.Windows.Forms.ToolTip _tt = new ToolTip();
        /// <summary>
        /// The threshold value.
        /// </summary>
        protected int _maxVal;
        /// <summary>
        /// The text of the tool tip.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The text to display on the tool tip.")]
        public string ToolTipText
        {
            get { return _toolTipText; }
            set 
            { 
                _toolTipText = value;
                UpdateToolTip();
            }
        }
        protected string _toolTipText;

        /// <summary>
        /// The title of the tool tip.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The text to display on the tool tip title.")]
        public string ToolTipTitle
        {
            get { return _toolTipTitle; }
            set 
            { 
                _toolTipTitle = value;
                UpdateToolTip();
            }
        }
        protected string _toolTipTitle;

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DeviceStatBox()
        {
            InitializeComponent();
        }

        #endregion

        private void DeviceStatBox_Load(object sender, EventArgs e)
        {
            UpdateToolTip();
        }

        /// <summary>
        /// Update the <see cref="DeviceStatBox"/>.
        /// </summary>
        public void updateDeviceStatBox(string statBoxTitle, string toolTipTitle, string statisticText, string toolTipText, int minValue, int maxValue)
        {
            // The tooltip properties are set before MaximumValue, so the progress bar's tooltip
            // keeps the previous threshold until UpdateToolTip runs again.
            Visible = true;
            Title = statBoxTitle;
            StatisticText = statisticText;
            ToolTipTitle = toolTipTitle;
            ToolTipText = toolTipText;
            MinimumValue = minValue;
            MaximumValue = maxValue;
        }

        private void UpdateToolTip()
        {
            _tt.ToolTipTitle = ToolTipTitle;
            _tt.SetToolTip(labelTitle, ToolTipText);
            _tt.SetToolTip(labelStat, ToolTipText);
            // For example, StatisticValue 40 and _maxVal 100 give "Value=40, Threshold=100".
            // _maxVal can be 0 even when the bar's Maximum has been raised to 65535.
            string s = "Value=" + StatisticValue + ", Threshold=" + _maxVal;
            _tt.SetToolTip(progressBarStat, s);
            _tt.ShowAlways = true;
        }
    }
}
