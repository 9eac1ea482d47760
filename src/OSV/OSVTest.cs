/*
 * Shows one test case as a clickable tile with a description, a result line and an icon. LoadTest
 * stores the test case and copies its description into the tile. When the tile's gradient panel
 * changes selection, the tile passes itself to the OnTestSelected callback, so the owner learns
 * which tile was picked.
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
    public partial class OSVTest : UserControl
    {
        public OSVTest()
        {
            InitializeComponent();
            // Mouse events have to be enabled and hooked on the gradient panel before its
            // SelectedChanged event can fire for clicks.
            gradientPanel1.EnableMouseEvents = true;
            gradientPanel1.AddMouseEventHandlers();
            gradientPanel1.SelectedChanged += gradientPanel1_SelectedChanged;
        }

        [Category("Appearance"), DefaultValue(typeof(string), "Test Description")]
        [Description("Description of the test")]
        public string TestDescription
        {
            get { return lblTestDescription.Text; }
            set { lblTestDescription.Text = value; }
        }

        [Category("Appearance"), DefaultValue(typeof(string), "Test Result")]
        [Description("Test result")]
        public string TestResult
        {
            get { return lblTestResult.Text; }
            set { lblTestResult.Text = value; }
        }

        [Category("Appearance"), DefaultValue(typeof(Image), "")]
        [Description("TestIcon")]
        public Image TestIcon
        {
            get { return pbTextIcon.Image; }
            set { pbTextIcon.Image = value; }
        }
        internal void LoadTest(interlib_test_case test)
        {
            this.Test = test;
            // The description is read once here, so it does not follow later changes to the test
            // case.
            this.TestDescription = test.Description();
        }

        public interlib_test_case Test {get; set;}

        private void gradientPanel1_SelectedChanged(object sender, EventArgs e)
        {
            // No callback may be attached, so the null check keeps selection from throwing.
            if (this.OnTestSelected != null)
            {
                this.OnTestSelected(this);
            }
        }

        public delegate void TestSelected(OSVTest test);
        /// <summary>
        /// Owners attach with +=, which reads this property, combines the handlers and writes the
        /// result back, so several listeners can share it.
        /// </summary>
        public TestSelected OnTestSelected { get; set; }
    }
}
