/*
 * Shows a collapsible group of test tiles under a header row. LoadGroup takes the group name and
 * adds one OSVTest tile for each test case whose executeFlag converts to true. Each tile goes into
 * a new AutoSize row of tblTests, and row 0 is kept for the header. Clicking the header icon flips
 * the icon and toggles Collapsed. Collapsing sets every non-header row to zero height and shrinks
 * the control to the header's size, while expanding restores AutoSize rows. Tile selections are
 * passed upward through OnTestCtrlSelected.
 */
using osv_interlib;
using OSVInterLib;
using ObsaTec.OSV.Data;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObsaTec.OSV
{
    public partial class OSVTestGroup: UserControl
    {
        public OSVTestGroup()
        {
            InitializeComponent();
            // Flips the header icon once at construction, and each click flips it again, so the
            // icon turns with every toggle.
            this.pbExpandCollapse.Image.RotateFlip(RotateFlipType.Rotate180FlipNone);
        }


        [Category("Appearance"), DefaultValue(typeof(Color), "White")]
        [Description("Start Color")]
        public Color HeaderStartColor
        {
            get { return gradientPanel2.StartColor; }
            set { gradientPanel2.StartColor = value; }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "Blue")]
        [Description("End Color.")]
        public Color HeaderEndColor
        {
            get { return gradientPanel2.EndColor; }
            set { gradientPanel2.EndColor = value; }
        }

        [Category("Appearance"), DefaultValue(typeof(string), "Test Group Name")]
        [Description("Name of the Group")]
        public string TestDescription
        {
            get { return this.lblGroupName.Text; }
            set { lblGroupName.Text = value; }
        }

        /// <summary>
        /// Starts false, so a new group begins expanded.
        /// </summary>
        private bool _collapsed;
        [Category("Appearance"), DefaultValue(typeof(bool), "Collapsed")]
        [Description("Collapsed")]
        public bool Collapsed
        {
            get
            {
                return this._collapsed;
            }
            set
            {
                this._collapsed = value;
                // The layout is applied on every assignment, even when the value does not change.
                SetCollapsedState(value);

            }
        }

        private void pbExpandCollapse_Click(object sender, EventArgs e)
        {
            this.pbExpandCollapse.Image.RotateFlip(RotateFlipType.Rotate180FlipNone);

            this.toolTip1.SetToolTip(this.pbExpandCollapse, this._collapsed ? "Expand" : "Collapse");
            this.Collapsed = !this._collapsed;
        }

        private void SetCollapsedState(bool collapse)
        {
            // The first row style belongs to the 30-pixel header and is skipped, so the header
            // stays visible while collapsed.
            bool firstRow = true;
            foreach (RowStyle r in this.tblTests.RowStyles)
            {
                if (firstRow)
                {
                    firstRow = false;
                    continue;
                }
                if (collapse)
                {
                    r.SizeType = SizeType.Absolute;
                    // An absolute height of 0 hides a tile row without removing the tile, so
                    // expanding can bring it back.
                    r.Height = 0;
                }
                else
                {
                    r.SizeType = SizeType.AutoSize;
                }
            }
            if (collapse)
            {
                // Collapsed, the control takes the header panel's size, for example 241×24 at the
                // designer size.
                this.Size = new Size(this.gradientPanel2.Size.Width, this.gradientPanel2.Size.Height);

            }
            else
            {
                // Expanded, the control takes the table's current size, which includes the
                // AutoSize tile rows.
                this.Size = new Size(this.tblTests.Size.Width, this.tblTests.Size.Height);
            }
        }

        internal void LoadGroup(interlib_test_group tg)
        {
            this.TestDescription = tg.Name;
            foreach (var test in tg.testCasesList)
            {
                // Test cases whose flag converts to false are skipped and get no tile.
                if (Convert.ToBoolean(test.executeFlag))
                {
                    AddTest(test);
                }
            }
       }

        private void AddTest(interlib_test_case test)
        {
            OSVTest ctrl = new OSVTest();
            ctrl.LoadTest(test);
            // The tile goes into column 0 at the row index equal to the current RowCount, after
            // the existing rows, and gets its own AutoSize row style.
            this.tblTests.Controls.Add(ctrl, 0, this.tblTests.RowCount);
            this.tblTests.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            ctrl.Dock = DockStyle.Fill;
            // Tag keeps the source test case next to the tile.
            ctrl.Tag = test;
            ctrl.OnTestSelected += this.TestSelected;
        }

        private void TestSelected(OSVTest test)
        {
            if (this.OnTestCtrlSelected != null)
            {
                // Forwards the tile unchanged, so the sequence view receives the tile itself and
                // not the group.
                this.OnTestCtrlSelected(test);
            }
        }

        public delegate void TestCtrlSelected(OSVTest test);
        public TestCtrlSelected OnTestCtrlSelected { get; set; }
    }
}
