/*
 * Gives test groups a cloning helper that copies their settings and test cases. It also writes a
 * group heading line to a TestReport when a group event arrives.
 */
using System;
using System.Collections;
using osv_interlib;
using ObsaTec.OSV.TestExecution;

namespace ObsaTec.OSV.Data
{
    public static class TestGroupExtensions
    {
        /// <summary>
        /// Prefixes every group heading. Because it is public and static, a change affects all
        /// later reports.
        /// </summary>
        public static String IndentText = "\t";

        public static interlib_test_group Clone(this interlib_test_group tg)
        {
            interlib_test_group cloneTG = new interlib_test_group();

            cloneTG.executeFlag = tg.executeFlag;
            cloneTG.id = tg.id;
            cloneTG.Name = tg.Name;
            cloneTG.stopOnFail = tg.stopOnFail;
            cloneTG.testGroupResult = tg.testGroupResult;

            // A new list is filled with each case's Clone result, so the copy does not hold the
            // source's case references.
            cloneTG.testCasesList = new ArrayList();
            foreach (interlib_test_case tc in tg.testCasesList)
            {
                cloneTG.testCasesList.Add(tc.Clone());
            }

            return cloneTG;
        }

        public static void DisplayEventInReport(this interlib_test_group tg, TestReport tr,
            interlib_osv_event osv_event)
        {
            // Skip events print nothing. Otherwise the state word follows the closing bracket with
            // no space, e.g. "\tTest Group [Boot]Passed at " followed by the current local time.
            if (osv_event.state != INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_SKIP)
            {
                string str = osv_event.GetStateString();

                tr.AppendLine();
                // display test group name
                tr.AppendText(
                    string.Format("{0}Test Group [{1}]", IndentText, tg.Name),
                    System.Drawing.FontStyle.Regular, System.Drawing.Color.Green);
                tr.AppendText(str, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold, System.Drawing.Color.Green);
                tr.AppendText(string.Format(" at {0}", DateTime.Now), System.Drawing.FontStyle.Regular, System.Drawing.Color.Green);
                tr.AppendLine();
            }
        }
    }
}
