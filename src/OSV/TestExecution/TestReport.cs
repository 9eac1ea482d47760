/*
 * A rich-text report window bound to one device. It receives execution events for all devices,
 * ignores those of other devices, and writes each remaining event in a color and font chosen from
 * its result. Each line is indented by the level of the object the event concerns. A map from test
 * objects to report lines lets a selection elsewhere jump to that object's line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObsaTec.OSV.Data;
using ObsaTec.OSV.Custom;
using osv_interlib;

namespace ObsaTec.OSV.TestExecution
{
  public class TestReport : FormRtfReport
    {
        /// <summary>
        /// Keyed by test object, holding the report line that OnTestObjectSelection selects.
        /// </summary>
        internal IDictionary<interlib_test_object, int> _testObject2Line = new Dictionary<interlib_test_object, int>();
        private OSVDevice _osvDevice = null;

        public TestReport()
        {
        }

        public OSVDevice OSVDevice
        {
            get
            {
                return _osvDevice;
            }
            set
            {
                _osvDevice = value;
                // Setting a null device throws here, since its test device is read.
                OwnedDevice = value.TestDevice;
            }
        }

        protected override void FormRtfReport_FormClosing(object sender, FormClosingEventArgs e)
        {
            base.FormRtfReport_FormClosing(sender, e);
            // Overrides whatever the base handler decided, so the window always closes.
            e.Cancel = false;
        }

        public void ExecutionEventHandler(OSVDevice device, interlib_osv_event osv_event)
        {
            // If event from a different device, just return
            if (device != OSVDevice)
            {
                return;
            }

            // Determine color & font based on event result
            Color display_color = Color.Blue;
            FontStyle display_font = FontStyle.Regular;
            // A missing result or a zero status keeps blue regular text; any nonzero status gives
            // bold red.
            if ((null != osv_event.result) && (0 != osv_event.result.status))
            {
                display_color = Color.Red;
                display_font = FontStyle.Bold;
            }

            // The event line is written first with the level's indent, then the object adds its
            // own details; events of any other object type write nothing.
            if (INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_SEQUENCE == osv_event.objType)
            {
                osv_event.DisplayEventInReport(this, OSV.Data.TestSequenceExtensions.IndentText,
                                            display_font, display_color);

                osv_event.testSequence.DisplayEventInReport(this, osv_event, device);
            }
            else if (INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_GROUP == osv_event.objType)
            {
                osv_event.DisplayEventInReport(this, OSV.Data.TestGroupExtensions.IndentText,
                                            display_font, display_color);

                osv_event.testGroup.DisplayEventInReport(this, osv_event);
            }
            else if (INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_CASE == osv_event.objType)
            {
                if (false == string.IsNullOrEmpty(osv_event.eventMsg))
                {
                    // Indents continuation lines to match: "a\nb" becomes "a", a newline, the
                    // test-case indent, then "b". The event object itself is changed, so later
                    // readers of eventMsg see the indented text.
                    osv_event.eventMsg = osv_event.eventMsg.Replace("\n", string.Format("\n{0}", OSV.Data.TestCaseExtensions.IndentText));
                }

                osv_event.DisplayEventInReport(this, OSV.Data.TestCaseExtensions.IndentText,
                                            display_font, display_color);

                osv_event.testCase.DisplayEventInReport(this, osv_event);
            }
        }
      public FormMain.DriveSelectionChanged OnDriveSelectionChanged
      {
         get;
         set;
      }

      internal void OnTestObjectSelection(interlib_test_object test_object)
      {
         int line;
         // Objects with no recorded line leave the selection unchanged.
         if ( _testObject2Line.TryGetValue(test_object,out line) )
         {
            SelectText(line,1);
         }
      }

    }

}
