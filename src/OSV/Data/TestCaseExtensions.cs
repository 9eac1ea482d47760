/*
 * Extension methods on interlib_test_case for copying a case, describing its parameters as text,
 * writing test events into a TestReport with colours, and looking up runtime parameters.
 * DisplayEventInReport is the largest. It splits events into state changes and results, picks a
 * layout for results by result type, and uses the case's progressEventStarted flag to print an
 * event-log file header only once.
 */
using osv_interlib;
using ObsaTec.CustomClasses;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.TestExecution;
using ObsaTec.OSV.TestSequenceEditor.TestConfigurations;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System;

namespace ObsaTec.OSV.Data
{
    public static class TestCaseExtensions
    {
        /// <summary>
        /// Fields not assigned here keep a new case's defaults, progressEventStarted among them.
        /// Both parameter lists are rebuilt from param.Clone() of each entry, and a null source
        /// list becomes an empty one, so the copy never has null lists.
        /// </summary>
        public static interlib_test_case Clone(this interlib_test_case tc)
        {
            interlib_test_case clonedTestCase = new interlib_test_case();

            clonedTestCase.executeFlag = tc.executeFlag;
            clonedTestCase.libStatus = tc.libStatus;
            clonedTestCase.testCaseName = tc.testCaseName;
            clonedTestCase.resultType = tc.resultType;
            clonedTestCase.State = tc.State;
            clonedTestCase.testParameters = tc.testParameters;
            clonedTestCase.testCaseResult = tc.testCaseResult;
            clonedTestCase.TestCode = tc.TestCode;
            clonedTestCase.TestGroup = tc.TestGroup;
            clonedTestCase.testMode = tc.testMode;

            clonedTestCase.testParameters = new List<interlib_parameter>();
            clonedTestCase.runtimeParameters = new List<interlib_parameter>();

            if (tc.testParameters != null)
            {
                foreach (var param in tc.testParameters)
                {
                    clonedTestCase.testParameters.Add(param.Clone());
                }
            }

            if (tc.runtimeParameters != null)
            {
                foreach (var param in tc.runtimeParameters)
                {
                    clonedTestCase.runtimeParameters.Add(param.Clone());
                }
            }

            return clonedTestCase;
        }

        /// <summary>
        /// Prefix for report lines below; it is internal and static, so changing it alters all
        /// later output.
        /// </summary>
        internal static string IndentText = "\t\t";

        /// <summary>
        /// Builds "name[ p1 op v1 , p2 op v2]", where the first listed parameter has no comma.
        /// Parameters with a NULL condition are skipped, and a case with parameters that are all
        /// skipped gives "name[]". A case with no parameters gives just the name.
        /// </summary>
        public static string Description(this interlib_test_case test_case)
        {
            StringBuilder sb = new StringBuilder(test_case.testCaseName);
            int paramIndex = 0;

            if (test_case.testParameters != null && test_case.testParameters.Count > 0)
            {
                sb.Append("[");

                foreach (var param in test_case.testParameters)
                {
                    paramIndex++;

                    if (param.paramConditionType == Interlib_ConditionType.INTERLIB_CONDITION_NULL)
                    {
                        continue;
                    }

                    string value = string.Empty;

                    if (param.paramType == Interlib_ConditionValueType.INTERLIB_CONDITION_VALUE_INTEGER)
                    {
                        value = Convert.ToString(param.paramIntValue);
                    }
                    else if (param.paramType == Interlib_ConditionValueType.INTERLIB_CONDITION_VALUE_BOOLEAN)
                    {
                        // For booleans, 0 prints false and any other value prints true.
                        value = param.paramIntValue == 0 ? "false" : "true";
                    }
                    else if (param.paramType == Interlib_ConditionValueType.INTERLIB_CONDITION_VALUE_ENUM)
                    {
                        if (param.EnumType != null)
                        {
                            // EnumType holds an assembly-qualified type name. A value with no
                            // named member gives null and prints as empty; without EnumType the
                            // value stays empty.
                            value = System.Enum.GetName(System.Type.GetType(param.EnumType), param.paramIntValue);
                        }
                    }
                    else
                    {
                        value = param.paramStrValue;
                    }

                    sb.AppendFormat("{0} {1} {2} {3}", paramIndex == 1 ? string.Empty : ",", param.displayName, param.ConditionTypeString(), value);
                }

                sb.Append("]");
            }

            return sb.ToString();
        }

        /// <summary>
        /// State events (anything other than RESULT) print a green "Test Case [name]" line with the
        /// state and the current time, and a COMPLETE event with a nonzero status first adds a red
        /// failure line. RESULT events print details by result type, and other result types print
        /// nothing.
        /// </summary>
        public static void DisplayEventInReport(this interlib_test_case tc, TestReport tr, interlib_osv_event osv_event)
        {
            if (osv_event.state != INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_EVENT_RESULT)
            {
                var stateString = osv_event.GetStateString();

                if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_EVENT_COMPLETE && osv_event.result.status != 0)
                {
                    tr.AppendLine();
                    System.Text.StringBuilder failMsg = new System.Text.StringBuilder();

                    // A positive status is split into three bytes: 0x052400 gives Key:0x05,
                    // ASC:0x24, ASCQ:0x00. A negative status prints as a plain decimal number.
                    if (osv_event.result.status > 0)
                    {
                        failMsg.AppendFormat("Key:0x{0:X2}, ASC:0x{1:X2}, ASCQ:0x{2:X2}", (osv_event.result.status & 0xFF0000) >> 16, (osv_event.result.status & 0xFF00) >> 8, (osv_event.result.status & 0xFF));
                    }
                    else
                    {
                        failMsg.Append(osv_event.result.status);
                    }

                    tr.AppendText(string.Format("{0}{1} : {2}({3})", IndentText, "Failure Message", osv_interlib.osv_interlib_api.getErrorString(osv_event.result.status), failMsg.ToString()), FontStyle.Regular, Color.Red);
                }

                tr.AppendLine();
                tr.AppendText(string.Format("{0}Test Case [{1}]", IndentText, tc.testCaseName), FontStyle.Regular, Color.Green);
                tr.AppendText(stateString, FontStyle.Bold | FontStyle.Italic, Color.Green);
                tr.AppendText(string.Format(" at {0}", DateTime.Now), FontStyle.Regular, Color.Green);
                tr.AppendLine();
            }
            else
            {
                if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_EVENT_RESULT)
                {
                    if (osv_event.result_type == INTERLIB_OSV_TEST_RESULT_TYPES.INTERLIB_OSV_TEST_RESULT_RW_FAILURE)
                    {
                        var rw_failure = (interlib_osv_test_result_rw_failure)osv_event.result;

                        // A read failure takes precedence: when both are set, only the read side
                        // is printed.
                        if (rw_failure.read_failure != null || rw_failure.write_failure != null)
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();

                            interlib_osv_drive_rw_failure drive_rw_failure = null;

                            if (rw_failure.read_failure != null)
                            {
                                drive_rw_failure = rw_failure.read_failure;
                                sb.Append("Read Failure -");
                            }
                            else
                            {
                                drive_rw_failure = rw_failure.write_failure;
                                sb.Append("Write Failure -");
                            }

                            // Both values print as eight hex digits with an h suffix: 4096 prints
                            // as 00001000h.
                            sb.AppendFormat("Start LBA:{0:X8}h, Number of LBAs:{1:X8}h", drive_rw_failure.failing_start_lba, drive_rw_failure.num_of_lbas);

                            tr.AppendLine();
                            tr.AppendText(string.Format("{0}{1}", IndentText, sb.ToString()), FontStyle.Regular, Color.Red);

                            // SCSI sense data is preferred; the ATA data is used only when the
                            // SCSI data is absent.
                            if (rw_failure.scsi_err_data != null)
                            {
                                string senseCodes = string.Format("0x{0:X2}/0x{1:X2}/0x{2:X2}", rw_failure.scsi_err_data.senseKey, rw_failure.scsi_err_data.asc, rw_failure.scsi_err_data.ascq);
                                tr.AppendText(string.Format(", {0}KCQ Details : {1}", IndentText, senseCodes), FontStyle.Regular, Color.Red);
                            }
                            else if (rw_failure.ata_err_data != null)
                            {
                                string ataErrorCode = null;

                                // When failure_status is positive and both ATA fields are zero,
                                // the status is split into three bytes as above; otherwise the two
                                // ATA fields print in decimal.
                                if (rw_failure.failure_status > 0 && rw_failure.ata_err_data.feature_error == 0 && rw_failure.ata_err_data.device == 0)
                                {
                                    ataErrorCode = string.Format("KCQ Details : (0x{0:X2}/0x{1:X2}/0x{2:X2})", (rw_failure.failure_status & 0xFF0000) >> 16, (rw_failure.failure_status & 0xFF00) >> 8, (rw_failure.failure_status & 0xFF));
                                }
                                else
                                {
                                    ataErrorCode = string.Format("Error Details : ({0}-{1})", rw_failure.ata_err_data.feature_error, rw_failure.ata_err_data.device);
                                }

                                tr.AppendText(string.Format(", {0}{1}", IndentText, ataErrorCode), FontStyle.Regular, Color.Red);
                            }
                        }
                        else if (rw_failure.verify_failure != null)
                        {
                            string failMsg = string.Empty;

                                failMsg = string.Format("Verify Failure (Failing LBA:{0:X8}h, Byte offset:{1:X8}h)", rw_failure.verify_failure.failing_lba, rw_failure.verify_failure.failing_byte);


                            tr.AppendLine();
                            tr.AppendText(string.Format("{0}{1}", IndentText, failMsg), FontStyle.Regular, Color.Red);

                            if (rw_failure.verify_failure.actual_data != null)
                            {
                                tr.AppendLine();
                                tr.AppendText(string.Format("{0}{1}", IndentText, "Actual Data :"));

                                // Dumps at most 64 bytes of the buffer, passing failing_byte to
                                // HexBufferString along with the data.
                                int dataSize = rw_failure.verify_failure.actual_data.Length < (64) ? rw_failure.verify_failure.actual_data.Length : (64);
                                HexBufferString hbs = new HexBufferString(rw_failure.verify_failure.actual_data, dataSize, (int)rw_failure.verify_failure.failing_byte);

                                tr.AppendLine();
                                // Indents each line of the multi-line dump to match the rest of
                                // the report.
                                string msg = hbs.ToString().Replace("\r\n", string.Format("\r\n{0}", IndentText));
                                tr.AppendText(string.Format("{0}{1}", IndentText, msg));
                            }

                            if (rw_failure.verify_failure.expected_data != null)
                            {
                                tr.AppendLine();
                                tr.AppendText(string.Format("{0}{1}", IndentText, "Expected Data :"));

                                int dataSize = rw_failure.verify_failure.expected_data.Length < (64) ? rw_failure.verify_failure.expected_data.Length : (64);
                                HexBufferString hbs = new HexBufferString(rw_failure.verify_failure.expected_data, dataSize, (int)rw_failure.verify_failure.failing_byte);

                                tr.AppendLine();
                                string msg = hbs.ToString().Replace("\r\n", string.Format("\r\n{0}", IndentText));
                                tr.AppendText(string.Format("{0}{1}", IndentText, msg));
                            }
                        }
                    }
                    else if (osv_event.result_type == INTERLIB_OSV_TEST_RESULT_TYPES.INTERLIB_OSV_TEST_RESULT_PROGRESS_WRV)
                    {
                        var progress = (interlib_osv_test_progress_wrv)osv_event.result;

                        // Counts print as eight hex digits, and Total IO is reads plus writes.
                        string msg = string.Format("Reads:{0:X8}, Read Failures:{1:X8}, Writes:{2:X8},Write Failures:{3:X8},Verify Failures:{4:X8}, Total IO:{5:X8}", progress.num_reads, progress.num_read_fails, progress.num_writes, progress.num_write_fails, progress.num_comparison_fails, (progress.num_reads + progress.num_writes));

                        // Progress is shown only when a total is known. Until the first read it
                        // tracks writes, then reads, both against num_total_write: 0x200 writes
                        // out of 0x800 gives 25.00%.
                        if (progress.num_total_write > 0)
                        {
                            if (progress.num_reads == 0)
                                msg = string.Format("{0}, Write progress:{1:0.00}%", msg, ((float)(progress.num_writes) / (float)(progress.num_total_write)) * 100.0f);
                            else
                                msg = string.Format("{0}, Read Verify progress:{1:0.00}%", msg, ((float)(progress.num_reads) / (float)(progress.num_total_write)) * 100.0f);
                        }

                        tr.AppendLine();
                        tr.AppendText(string.Format("{0}{1}", IndentText, msg), FontStyle.Regular, Color.Blue);
                    }

                    // This is a separate if, but the result types are distinct values of one
                    // field, so at most one of these blocks runs.
                    if (osv_event.result_type == INTERLIB_OSV_TEST_RESULT_TYPES.INTERLIB_OSV_TEST_RESULT_PROGRESS_EVENT_LOG_SEARCH)
                    {
                        var evtProgress = (interlib_osv_test_result_event_log_search)osv_event.result;

                        // The first match for this case prints a header, the log file as a link
                        // with doubled backslashes collapsed, and the match on the same line. Each
                        // later match goes on its own line. The flag is set here and is not
                        // cleared in this method.
                        if (!tc.progressEventStarted)
                        {
                            tr.AppendLine();
                            if (osv_event.testCase.TestCode == Interlib_TestCode.INTERLIB_TEST_SCAN_EVENT_LOG_SSR_PSC)
                            {
                                tr.AppendText(string.Format("{0}{1}", IndentText, "Found Port Speed Check error in file "), FontStyle.Regular, Color.Blue);
                            }
                            else
                            {
                                tr.AppendText(string.Format("{0}{1}", IndentText, "Found matches in file "), FontStyle.Regular, Color.Blue);
                            }
                            tr.AppendHyperlink(evtProgress.event_log_path.Replace(@"\\", @"\"));
                            tc.progressEventStarted = true;


                            tr.AppendText(string.Format("{0} at [Ln {1},Col {2}] : {3}",
                                    IndentText,
                                    evtProgress.match.line_index,
                                    evtProgress.match.column_index,
                                    evtProgress.match.matching_line), FontStyle.Regular, Color.Blue);
                        }
                        else
                        {
                            tr.AppendLine();
                            tr.AppendText(string.Format("{0} at [Ln {1},Col {2}] : {3}",
                                IndentText,
                                evtProgress.match.line_index,
                                evtProgress.match.column_index,
                                evtProgress.match.matching_line), FontStyle.Regular, Color.Blue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only SET_EXTERNAL_RUNTIME_PARAM opens a modal form, centred on its parent and given
        /// tc.runtimeParameters. It returns true only when the user confirms with OK; other codes
        /// return false without showing any UI.
        /// </summary>
        public static bool GetRuntimeInputs(this interlib_test_case tc)
        {
            bool testCaseConfigured = false;

            switch (tc.TestCode)
            {
                case Interlib_TestCode.INTERLIB_TEST_COMMON_SET_EXTERNAL_RUNTIME_PARAM:
                    using (CommonTestConfigurationForm tcp = new CommonTestConfigurationForm(tc, tc.runtimeParameters))
                    {
                        tcp.StartPosition = FormStartPosition.CenterParent;
                        if (tcp.ShowDialog() == DialogResult.OK)
                        {
                            testCaseConfigured = true;
                        }
                    }
                    break;
                default:
                    break;
            }

            return testCaseConfigured;
        }

        /// <summary>
        /// Returns the first runtime parameter with that name, or null when none matches or the
        /// list is null.
        /// </summary>
        public static interlib_parameter GetRuntimeParameter(this interlib_test_case tc, Interlib_ParameterName paramName)
        {
            interlib_parameter param = null;

            if (tc.runtimeParameters != null)
            {
                foreach (interlib_parameter runtimeParam in tc.runtimeParameters)
                {
                    if (runtimeParam.paramName == paramName)
                    {
                        param = runtimeParam;
                        break;
                    }
                }
            }

            return param;
        }
    }
}
