/*
 * Turns test execution events into report output. An event is resolved to the test case, group or
 * sequence it concerns, and its state is rendered as a word. Its message is then written to a
 * TestReport. On a start event, the report's current text length is recorded against the test
 * object, so the report keeps a position where that object's output begins.
 */
using System;
using osv_interlib;
using ObsaTec.OSV.TestExecution;

namespace ObsaTec.OSV.Data
{
    public static class TestEventExtensions
    {
        public static void DisplayEventInReport(this interlib_osv_event osv_event, TestReport tr, string indent,
            System.Drawing.FontStyle style, System.Drawing.Color fontColor)
        {
            // Only start events register a position. A second start for the same object overwrites
            // the earlier entry.
            if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_START)
            {
                interlib_test_object test_object = osv_event.GetTestObject();

                if (test_object != null)
                {
                    tr._testObject2Line[test_object] = tr.TextLength;
                }
            }

            // An event with a null or empty message adds nothing to the report, not even a blank
            // line.
            if (!String.IsNullOrEmpty(osv_event.eventMsg))
            {
                tr.AppendLine();
                tr.AppendText(String.Format("{0}{1}", indent, osv_event.eventMsg), style, fontColor);
            }
        }

        /// <summary>
        /// Returns the payload field that matches objType. Any other object type yields null, which
        /// DisplayEventInReport treats as nothing to register.
        /// </summary>
        public static interlib_test_object GetTestObject(this interlib_osv_event osv_event)
        {
            if (osv_event.objType == INTERLIB_OSV_EVENT_OBJECT_TYPES.INTERLIB_OSV_EVENT_OBJECT_TYPE_TESTCASE)
            {
                return osv_event.testCase;
            }
            else if (osv_event.objType == INTERLIB_OSV_EVENT_OBJECT_TYPES.INTERLIB_OSV_EVENT_OBJECT_TYPE_TESTGROUP)
            {
                return osv_event.testGroup;
            }
            else if (osv_event.objType == INTERLIB_OSV_EVENT_OBJECT_TYPES.INTERLIB_OSV_EVENT_OBJECT_TYPE_TESTSEQUENCE)
            {
                return osv_event.testSequence;
            }

            return null;
        }

        public static string GetStateString(this interlib_osv_event osv_event)
        {
            string str = string.Empty;

            if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_START)
            {
                str = "Started";
            }
            else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_PASS)
            {
                str = "Passed";
            }
            else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_FAIL)
            {
                str = "Failed";
            }
            else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_CANCELLED)
            {
                str = "Cancelled";
            }
            else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_EXCLUDED)
            {
                str = "Excluded";
            }
            else if ((int)osv_event.state == 255)
            {
                str = "Not Started";
            }
            else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_REQUIRES_INPUT)
            {
                str = "Requires Input";
            }
            else
            {
                str = "Unknown";
            }
            return str;
        }
    }
}
