/*
 * Wraps list view rows, column headers and cells so that each carries its device or test case in
 * Tag, and so that each test-case cell colors itself from its execution state through the shared
 * state-color table.
 */
using System.Windows.Forms;

using osv_interlib;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;

namespace ObsaTec.OSV.TestExecution
{
    public class TestListViewItem : ListViewItem
    {
        private OSVDevice device;
        private interlib_test_case tc;

        public TestListViewItem(OSVDevice device)
        {
            Tag = device;
            this.device = device;
            this.Text = device.SerialNumber;
            // Lets each sub-item keep its own back color instead of the row's, which the state
            // coloring of cells relies on.
            UseItemStyleForSubItems = false;
        }

        public TestListViewItem(interlib_test_case t)
        {
            Tag = t;
            tc = t;
            this.Text = t.testCaseName;
            UseItemStyleForSubItems = false;
        }
    }

    public class TestListColumnHeader : ColumnHeader
    {
        private OSVDevice device;

        public TestListColumnHeader(OSVDevice device)
        {
            Tag = device;
            this.device = device;
            this.Text = device.SerialNumber;
        }
    }

    public class TestListViewSubItem : ListViewItem.ListViewSubItem
    {
        private INTERLIB_OSV_EVENTS_STATE _state = INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_NOT_STARTED;

        public TestListViewSubItem(interlib_test_case test)
        {
            Tag = test;
            TestState = test.State;
        }

        private interlib_test_case Test
        {
            get
            {
                return (interlib_test_case)Tag;
            }
        }

        public INTERLIB_OSV_EVENTS_STATE TestState
        {
            get
            {
                return this._state;
            }

            set
            {
                this._state = value;
                // The indexer throws for a state that has no entry in the color table.
                this.BackColor = TestStateColor.StateColors[this._state];
            }
        }

        public bool RequiresInput { get; set; }

        internal void GetRuntimeTestInputs()
        {
            // GetRuntimeInputs is called only while input is required; on success the flag is
            // cleared and the cell takes the test's new state and color.
            if (RequiresInput && Test.GetRuntimeInputs())
            {
                RequiresInput = false;
                TestState = Test.State;
            }
        }
    }
}
