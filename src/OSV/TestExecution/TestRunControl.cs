/*
 * Supplies a shared table mapping test-case states to display colors, used to paint result cells,
 * and a small holder for a session identifier.
 */
using System.Collections.Generic;
using System.Drawing;

using osv_interlib;

namespace ObsaTec.OSV.TestExecution
{
    public class TestStateColor
    {
        private static Dictionary<INTERLIB_OSV_EVENTS_STATE, Color> _stateColors;

        public static Dictionary<INTERLIB_OSV_EVENTS_STATE, Color> StateColors
        {
            get
            {
                // Built once on first access, and the same dictionary is returned afterwards; the
                // chained assignments give started and restarted one color, and aborted and
                // timeout another.
                if (_stateColors == null)
                {
                    _stateColors = new Dictionary<INTERLIB_OSV_EVENTS_STATE, Color>();
                    _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_NOT_STARTED] = Color.LightGray;
                    _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_INPUT_CONFIRMATION] = Color.LightYellow;
                    _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_STARTED] = _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_RESTARTED] = Color.LightSkyBlue;
                    _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_ABORTED] = _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_TIMEOUT] = Color.Red;
                    _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_COMPLETED] = Color.LightGreen;
                    _stateColors[INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_SKIPPED] = Color.Brown;
                }

                return _stateColors;
            }
        }
    }

    public class TestExecutionSession
    {
        /// <summary>
        /// Set only by the constructor; there is no setter.
        /// </summary>
        private string _sessionId;

        public TestExecutionSession(string sessionId)
        {
            _sessionId = sessionId;
        }

        public string SessionId
        {
            get
            {
                return _sessionId;
            }
        }
    }
}
