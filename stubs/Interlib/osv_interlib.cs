// Stands in for: osv_interlib, the vendor's test-sequence engine (osv_interlib_api.Execute/Abort),
// its data model (sequences, groups, cases, parameters, events, results) and the text of every
// status code (osv_interlib_api.getErrorString).
//
// The engine (Execute) runs on its own thread, the devices one after another in list order. Per
// device: a sequence started event; per group with executeFlag != 0 a group started event; per
// case with executeFlag != 0 a started event, three progress events (state IN_PROGRESS /
// EVENT_RESULT, result_type PROGRESS_WRV, percentCompleted 25, 50, 75) and a passed or failed
// event; then the group's and the sequence's outcome; after the last device onCompleted. A case
// takes about 60 ms. Abort() makes every case not yet finished end as cancelled (no started event
// for those not begun), and onCompleted is still called. A group with stopOnFail skips its cases
// after the first failure.
//
// A device is the drive folder (see SimulatedDrive.cs) whose name, or else whose drive.txt
// serial=, equals interlib_osv_device.deviceName. File of a drive folder used here:
//   osv_fail.txt  the test cases that fail, one testCaseName per line (matched ignoring case),
//                 optionally name=status with the status in decimal or 0x hex (default -7, test
//                 case failed; a positive status is SCSI sense 0xKKAAQQ). '#' lines are comments.
//   firmware.bin  written by the firmware update case (IA_INTERLIB_TEST_FIRMWARE_UPDATE): a copy
//                 of the file its runtime parameter FIRMWARE_LOCAL_PATH names; no such file fails
//                 the case with status -2 (file error).
// No matching drive folder: every case fails with status -1 (no such device).
//
// Event states. Three generations of names must coexist, and one event state serves the three
// consumers: DriveDetails (INTERLIB_EVENT_STATE_*), the report extensions (INTERLIB_OSV_*) and
// the colour table TestStateColor (only the eight OSV_EVENT_TESTCASE_STATE_* keys). So every
// name is an alias of one of those eight values:
//   started            STARTED = INTERLIB_EVENT_STATE_STARTED = INTERLIB_OSV_START
//   progress           RESTARTED = INTERLIB_EVENT_STATE_IN_PROGRESS = INTERLIB_OSV_EVENT_RESULT
//   needs input        INPUT_CONFIRMATION = INTERLIB_OSV_REQUIRES_INPUT
//   passed             COMPLETED = INTERLIB_EVENT_STATE_SUCCESS = INTERLIB_OSV_PASS
//   failed             ABORTED = INTERLIB_EVENT_STATE_FAILED = INTERLIB_OSV_FAIL
//                      = INTERLIB_OSV_EVENT_COMPLETE (the report prints the failure message
//                      for a COMPLETE event with a nonzero status)
//   cancelled          TIMEOUT = INTERLIB_EVENT_STATE_CANCELED = INTERLIB_OSV_CANCELLED
//   skipped            SKIPPED = INTERLIB_OSV_SKIP = INTERLIB_OSV_EXCLUDED
//   not started        NOT_STARTED = 0xFF
// The engine sets interlib_test_case.State to the state of each event about the case.
//
// Test codes: TestConfigurationProvider.getTestMode gives a mode only to the values 256-270,
// 513, 516, 518, 519, 1024-1027, 2048, 2050-2052, 4096-4098, 16384 and 16385, so the codes of
// the built-in templates take those values (group by group: 0x100 NTF, 0x200 diagnostics, 0x400
// clean drive, 0x800 self-test/write-read-verify/firmware, 0x1000 capacity, 0x4000 life checks).
// Names of other generations that mean the same test share its value.
//
// New objects start enabled (executeFlag 1), not started (State NOT_STARTED) and with empty
// lists: the program adds to testGroupsList, testCasesList and partNumbers without creating them.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Interlib;

namespace osv_interlib
{
    public delegate void osv_event_delegate(interlib_osv_event osv_event);

    public delegate void execution_completion_delegate();

    public enum Interlib_TestCode
    {
        IA_INTERLIB_TEST_NDT_FORMAT_CORRUPT = 256,
        IA_INTERLIB_TEST_NTF_KCQ_LIST = 257,
        IA_INTERLIB_TEST_NTF_CMD_TIMEOUT = 258,
        IA_INTERLIB_TEST_NDT_PORT_SPEED_CHECK = 259,
        IA_INTERLIB_TEST_NDT_MISSING_PORT = 260,
        IA_INTERLIB_TEST_NDT_SLOW_DRIVE = 261,
        IA_INTERLIB_TEST_NTF_WARNING = 262,
        INTERLIB_TEST_COMMON_SET_EXTERNAL_RUNTIME_PARAM = 263,
        IA_INTERLIB_TEST_NDT_SATA_XFER_ERROR = 264,
        IA_INTERLIB_TEST_NDT_SEARCH_LIST_VALIDATION = 265,
        IA_INTERLIB_TEST_FTL_RUN_LEVEL_CHECK = 266,
        IA_INTERLIB_TEST_FLASH_ID_MISMATCH = 267,
        IA_INTERLIB_TEST_NTF_CRITICAL = 268,
        IA_INTERLIB_TEST_HOLDUP_IS_GOOD = 269,
        IA_INTERLIB_TEST_NTF_DRIVE_ASSERT = 270,

        IA_INTERLIB_TEST_GENERIC_CHECK_SELFTEST_RESULTS = 513,
        IA_INTERLIB_TEST_GENERIC_CHECK_IF_DRIVE_READY = 516,
        IA_INTERLIB_TEST_NTF_SMART_TRIPS = 518,
        IA_INTERLIB_TEST_GENERIC_CHECK_LIFE_USED = 519,

        IA_INTERLIB_TEST_FORMAT_CLEAN_DRIVE = 1024,
        IA_INTERLIB_TEST_SANITIZE = 1025,
        IA_INTERLIB_TEST_MERGE_GLIST_PLIST = 1026,
        IA_INTERLIB_TEST_SMART_RESET = 1027,

        IA_INTERLIB_TEST_SELFTEST_SHORT = 2048,
        IA_INTERLIB_TEST_SELFTEST_EXTENDED = 2050,
        IA_INTERLIB_TEST_DRIVE_WRITE_READ_VERIFY = 2051,
        IA_INTERLIB_TEST_FIRMWARE_UPDATE = 2052,

        IA_INTERLIB_TEST_GENERIC_CHK_LIFE_USAGE = 4096,
        IA_INTERLIB_TEST_CAPACITY_CHECK = 4097,
        IA_INTERLIB_TEST_VERIFY_FEATURES = 4098,

        IA_INTERLIB_TEST_RELIABILITY = 16384,
        IA_INTERLIB_TEST_LIFE_CHECK_POWER_ON_HRS_OPS_READ_WRITE = 16385,

        IT_TEST_HPA_ADDRESSBOUNDARY = 32768,
        IT_TEST_DCO_ADDRESSBOUNDARY = 32769,
        IT_TEST_SMARTATTRIBUTES_SETUP_AND_CHECK = 32770,
        IT_TEST_SMARTATTRIBUTES_READ_AND_VERIFY = 32771,

        INTERLIB_TEST_SCAN_EVENT_LOG_SSR_PSC = IA_INTERLIB_TEST_NDT_PORT_SPEED_CHECK,
        INTERLIB_TEST_READ_WRITE_VERIFY = IA_INTERLIB_TEST_DRIVE_WRITE_READ_VERIFY,
        IT_TEST_UPDATE_FIRMWARE = IA_INTERLIB_TEST_FIRMWARE_UPDATE
    }

    public enum Interlib_TestGroupCode
    {
        IA_INTERLIB_TEST_GROUP_NTF,
        IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
        IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE,
        IA_INTERLIB_TEST_GROUP_SELFTEST,
        IA_INTERLIB_TEST_GROUP_CAP_CHECK,
        IA_INTERLIB_TEST_GROUP_FIRMWARE_UPDATE,
        IA_INTERLIB_TEST_GROUP_DRIVE_WRITE_READ_VERIFY,
        IA_INTERLIB_TEST_GROUP_LIFE_CHECKS
    }

    /// <summary>
    /// A bitmask: interlib_test_case.testMode says in which modes a case runs.
    /// </summary>
    [Flags]
    public enum Interlib_TestModeCode : uint
    {
        IT_MODE_TEST = 1,
        IT_MODE_REPAIR = 2,
        IT_MODE_REWORK = 4,
        IT_MODE_CUSTOM = 8,
        IT_MODE_REPAIR1 = 16,
        IT_MODE_REPAIR2 = 32,
        INTERLIB_TM_REPORT_LENGTH = 64,
        INTERLIB_TM_SPIN_TIME = 128,
        INTERLIB_TM_SPEED_FULL = 256,
        INTERLIB_TM_SPEED_GEN1 = 512,
        INTERLIB_TM_RING_LENGTH = 1024
    }

    public enum Interlib_ParameterName
    {
        INTERLIB_PARAM_NAME_WRV_TEST_MODE,
        IA_INTERLIB_PARAM_NAME_UNDEFINED,
        IA_INTERLIB_PARAM_SMAR_LIFE_USED_THRESHOLD,
        IA_INTERLIB_PARAM_BLOCK_SIZE,
        IA_INTERLIB_PARAM_DIFF_TYPE,
        IA_INTERLIB_PARAM_MAX_LBA,
        IA_INTERLIB_PARAM_NAME_EXCLUSION_LIST_FILE,
        IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
        IA_INTERLIB_PARAM_NAME_FIRMWARE_LOCAL_PATH,
        IA_INTERLIB_PARAM_WRived_XFER_LEN,
        IA_INTERLIB_PARAM_WRived_LBA_COVERAGE,
        IA_INTERLIB_PARAM_WRived_DATA_PATTERN,
        IA_INTERLIB_PARAM_WRived_TEST_MODE,
        IA_INTERLIB_PARAM_NAME_STOP_ON_FAILURE,
        // The program writes the picked firmware under this name into the update case's
        // firmware path parameter: the same parameter.
        IT_PRM_PREF_FW_VERSION = IA_INTERLIB_PARAM_NAME_FIRMWARE_LOCAL_PATH
    }

    public enum Interlib_ConditionType
    {
        INTERLIB_CONDITION_NULL,
        INTERLIB_CONDITION_EQ,
        Interlib_CT_Equal,
        Interlib_CT_NotEqual,
        Interlib_CT_MoreThan,
        Interlib_CT_LessThan,
        Interlib_CT_MoreThanOrEqual,
        Interlib_CT_LessThanorEqual,
        IA_INTERLIB_CONDITION_TYPE_NONE,
        IA_INTERLIB_CONDITION_TYPE_REGEX,
        IA_INTERLIB_CONDITION_TYPE_USER_INPUT,
        IA_INTERLIB_CONDITION_TYPE_LESS
    }

    public enum Interlib_ConditionValueType
    {
        INTERLIB_CONDITION_VALUE_INTEGER,
        INTERLIB_CONDITION_VALUE_BOOLEAN,
        INTERLIB_CONDITION_VALUE_ENUM,
        Interlib_CV_Str,
        Interlib_CV_Int,
        IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
        IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
        IA_INTERLIB_CONDITION_VALUE_TYPE_ENUM,
        IA_INTERLIB_CONDITION_VALUE_TYPE_STOP_ON_FAILURE
    }

    public enum Interlib_ValueValidationType
    {
        IA_INTERLIB_CONDITION_VALUE_VALIDATION_NONE,
        IA_INTERLIB_CONDITION_VALUE_VALIDATION_FILE_PATH,
        IA_INTERLIB_CONDITION_VALUE_VALIDATION_HEX_VALUE
    }

    /// <summary>
    /// The write-read-verify mode; the program shows the name of value 0.
    /// </summary>
    public enum Interlib_WRV_Test_Mode
    {
        INTERLIB_WRV_TEST_MODE_DEFAULT = 0
    }

    /// <summary>
    /// See the file header for how the three generations of names share the eight values.
    /// </summary>
    public enum INTERLIB_OSV_EVENTS_STATE
    {
        OSV_EVENT_TESTCASE_STATE_STARTED = 0,
        OSV_EVENT_TESTCASE_STATE_RESTARTED = 1,
        OSV_EVENT_TESTCASE_STATE_INPUT_CONFIRMATION = 2,
        OSV_EVENT_TESTCASE_STATE_COMPLETED = 3,
        OSV_EVENT_TESTCASE_STATE_ABORTED = 4,
        OSV_EVENT_TESTCASE_STATE_TIMEOUT = 5,
        OSV_EVENT_TESTCASE_STATE_SKIPPED = 6,
        OSV_EVENT_TESTCASE_STATE_NOT_STARTED = 0xFF,

        INTERLIB_EVENT_STATE_STARTED = OSV_EVENT_TESTCASE_STATE_STARTED,
        INTERLIB_EVENT_STATE_IN_PROGRESS = OSV_EVENT_TESTCASE_STATE_RESTARTED,
        INTERLIB_EVENT_STATE_SUCCESS = OSV_EVENT_TESTCASE_STATE_COMPLETED,
        INTERLIB_EVENT_STATE_FAILED = OSV_EVENT_TESTCASE_STATE_ABORTED,
        INTERLIB_EVENT_STATE_CANCELED = OSV_EVENT_TESTCASE_STATE_TIMEOUT,

        INTERLIB_OSV_START = OSV_EVENT_TESTCASE_STATE_STARTED,
        INTERLIB_OSV_EVENT_RESULT = OSV_EVENT_TESTCASE_STATE_RESTARTED,
        INTERLIB_OSV_REQUIRES_INPUT = OSV_EVENT_TESTCASE_STATE_INPUT_CONFIRMATION,
        INTERLIB_OSV_PASS = OSV_EVENT_TESTCASE_STATE_COMPLETED,
        INTERLIB_OSV_FAIL = OSV_EVENT_TESTCASE_STATE_ABORTED,
        INTERLIB_OSV_EVENT_COMPLETE = OSV_EVENT_TESTCASE_STATE_ABORTED,
        INTERLIB_OSV_CANCELLED = OSV_EVENT_TESTCASE_STATE_TIMEOUT,
        INTERLIB_OSV_SKIP = OSV_EVENT_TESTCASE_STATE_SKIPPED,
        INTERLIB_OSV_EXCLUDED = OSV_EVENT_TESTCASE_STATE_SKIPPED
    }

    public enum INTERLIB_OSV_EVENT_OBJECT_TYPES
    {
        OSV_EVENT_OBJECT_TEST_SEQUENCE,
        OSV_EVENT_OBJECT_TEST_GROUP,
        OSV_EVENT_OBJECT_TEST_CASE,
        INTERLIB_OSV_EVENT_OBJECT_TYPE_TESTSEQUENCE = OSV_EVENT_OBJECT_TEST_SEQUENCE,
        INTERLIB_OSV_EVENT_OBJECT_TYPE_TEST_SEQUENCE = OSV_EVENT_OBJECT_TEST_SEQUENCE,
        INTERLIB_OSV_EVENT_OBJECT_TYPE_TESTGROUP = OSV_EVENT_OBJECT_TEST_GROUP,
        INTERLIB_OSV_EVENT_OBJECT_TYPE_TESTCASE = OSV_EVENT_OBJECT_TEST_CASE
    }

    public enum INTERLIB_OSV_TEST_RESULT_TYPES
    {
        INTERLIB_OSV_TEST_RESULT_RW_FAILURE,
        INTERLIB_OSV_TEST_RESULT_PROGRESS_WRV,
        INTERLIB_OSV_TEST_RESULT_PROGRESS_EVENT_LOG_SEARCH
    }

    /// <summary>
    /// The common base of sequence, group and case.
    /// </summary>
    public class interlib_test_object
    {
    }

    /// <summary>
    /// A typed list that an ArrayList can be assigned to: the program does both.
    /// </summary>
    public class InterlibList<T> : List<T>
    {
        public static implicit operator InterlibList<T>(ArrayList items)
        {
            InterlibList<T> list = new InterlibList<T>();
            if (items != null)
            {
                foreach (object item in items)
                {
                    list.Add((T)item);
                }
            }
            return list;
        }
    }

    public class interlib_parameter
    {
        public string displayName;
        public Interlib_ParameterName paramName;
        public Interlib_ConditionType paramConditionType;
        public Interlib_ConditionValueType paramType;
        public ulong paramIntValue;
        public string paramStrValue;
        public bool ReadOnlyValue;
        public Interlib_ValueValidationType validationType;
        public int paramOperator;
        public List<object> allowedValues;
        public interlib_parameter osvSubParam;
        public string EnumType;
    }

    public class interlib_test_case : interlib_test_object
    {
        public string testCaseName;
        public Interlib_TestCode TestCode;
        public Interlib_TestGroupCode TestGroup;
        public uint testMode;
        public byte executeFlag = 1;
        public int libStatus;
        public int resultType;
        public INTERLIB_OSV_EVENTS_STATE State = INTERLIB_OSV_EVENTS_STATE.OSV_EVENT_TESTCASE_STATE_NOT_STARTED;
        public List<interlib_parameter> testParameters = new List<interlib_parameter>();
        public List<interlib_parameter> runtimeParameters = new List<interlib_parameter>();
        public int testCaseResult;
        public bool progressEventStarted;
    }

    public class interlib_test_group : interlib_test_object
    {
        public string Name;
        public Interlib_TestGroupCode id;
        public byte executeFlag = 1;
        public bool stopOnFail;
        public int testGroupResult;
        public InterlibList<interlib_test_case> testCasesList = new InterlibList<interlib_test_case>();
    }

    public class interlib_test_sequence : interlib_test_object
    {
        public string name;
        public string description;
        public string version;
        public uint def_version;
        public bool isDefault;
        public InterlibList<string> partNumbers = new InterlibList<string>();
        public InterlibList<interlib_test_group> testGroupsList = new InterlibList<interlib_test_group>();
    }

    /// <summary>
    /// One device of a run; deviceName names the drive and comes back on every event.
    /// </summary>
    public class interlib_osv_device
    {
        public interlib_test_sequence test_sequence;
        public string deviceName;
        public string driveDataPath;
        public string fwPackagePath;
        public string manifestFileName;
        public string eventLogDecoderPath;
    }

    public class interlib_osv_test_result
    {
        public int status;
        public uint percentCompleted;
    }

    public class interlib_osv_drive_rw_failure
    {
        public ulong failing_start_lba;
        public uint num_of_lbas;
    }

    public class interlib_osv_scsi_err_data
    {
        public byte senseKey;
        public byte asc;
        public byte ascq;
    }

    public class interlib_osv_ata_err_data
    {
        public byte feature_error;
        public byte device;
    }

    public class interlib_osv_verify_failure
    {
        public ulong failing_lba;
        public uint failing_byte;
        public byte[] actual_data;
        public byte[] expected_data;
    }

    public class interlib_osv_test_result_rw_failure : interlib_osv_test_result
    {
        public interlib_osv_drive_rw_failure read_failure;
        public interlib_osv_drive_rw_failure write_failure;
        public interlib_osv_scsi_err_data scsi_err_data;
        public interlib_osv_ata_err_data ata_err_data;
        public int failure_status;
        public interlib_osv_verify_failure verify_failure;
    }

    public class interlib_osv_test_progress_wrv : interlib_osv_test_result
    {
        public ulong num_reads;
        public ulong num_read_fails;
        public ulong num_writes;
        public ulong num_write_fails;
        public ulong num_comparison_fails;
        public ulong num_total_write;
    }

    public class interlib_osv_event_log_match
    {
        public uint line_index;
        public uint column_index;
        public string matching_line;
    }

    public class interlib_osv_test_result_event_log_search : interlib_osv_test_result
    {
        public string event_log_path;
        public interlib_osv_event_log_match match;
    }

    /// <summary>
    /// One event of a run. testCase, testGroup and testSequence are set as far as the object
    /// reaches (a case event carries all three); result is set on progress and outcome events.
    /// </summary>
    public class interlib_osv_event
    {
        public string deviceName;
        public interlib_osv_device device;
        public string eventMsg;
        public INTERLIB_OSV_EVENT_OBJECT_TYPES objType;
        public INTERLIB_OSV_EVENTS_STATE state;
        public INTERLIB_OSV_TEST_RESULT_TYPES result_type;
        public interlib_osv_test_result result;
        public interlib_test_case testCase;
        public interlib_test_group testGroup;
        public interlib_test_sequence testSequence;
    }

    public class osv_interlib_api
    {
        private readonly object _lock = new object();
        private readonly ManualResetEvent _abortSignal = new ManualResetEvent(false);
        private bool _running;

        /// <summary>
        /// The text of any status code of the drive-library stand-ins, the native HBA stand-in's
        /// included.
        /// </summary>
        public static string getErrorString(int status)
        {
            return StatusText.Describe(status);
        }

        /// <summary>
        /// Starts a run of the devices' sequences on a thread and returns at once.
        /// </summary>
        public void Execute(ArrayList devices, osv_event_delegate onEvent, execution_completion_delegate onCompleted)
        {
            lock (_lock)
            {
                if (_running)
                {
                    throw new InvalidOperationException("A test run is already in progress.");
                }

                List<interlib_osv_device> deviceList = devices.Cast<interlib_osv_device>().ToList();
                _abortSignal.Reset();
                _running = true;
                Thread thread = new Thread(() => Run(deviceList, onEvent, onCompleted));
                thread.IsBackground = true;
                thread.Name = "OSV test run";
                thread.Start();
            }
        }

        /// <summary>
        /// Ends the run: cases not yet finished end as cancelled. Returns at once; onCompleted
        /// follows from the run's thread.
        /// </summary>
        public void Abort()
        {
            _abortSignal.Set();
        }

        private void Run(List<interlib_osv_device> devices, osv_event_delegate onEvent, execution_completion_delegate onCompleted)
        {
            try
            {
                foreach (interlib_osv_device device in devices)
                {
                    new DeviceRun(device, onEvent, _abortSignal).Run();
                }
            }
            finally
            {
                // Cleared first, so the completion handler may start the next run.
                lock (_lock)
                {
                    _running = false;
                }
                if (onCompleted != null)
                {
                    onCompleted();
                }
            }
        }
    }

    /// <summary>
    /// The run of one device's sequence.
    /// </summary>
    internal sealed class DeviceRun
    {
        private const string _FAIL_FILE = "osv_fail.txt";
        private const int _STEP_MS = 15;
        private static readonly uint[] _progressSteps = { 25, 50, 75 };

        private readonly interlib_osv_device _device;
        private readonly osv_event_delegate _onEvent;
        private readonly WaitHandle _abortSignal;
        private readonly Dictionary<string, int> _failures = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private int _deviceStatus;
        private string _failureReason;

        public DeviceRun(interlib_osv_device device, osv_event_delegate onEvent, WaitHandle abortSignal)
        {
            _device = device;
            _onEvent = onEvent;
            _abortSignal = abortSignal;
            LoadFailures();
        }

        private bool IsAborted
        {
            get { return _abortSignal.WaitOne(0); }
        }

        public void Run()
        {
            interlib_test_sequence sequence = _device.test_sequence;
            if (sequence == null)
            {
                return;
            }

            Emit(INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_SEQUENCE, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_START, null, null, null, sequence, null);
            Tally tally = new Tally();
            foreach (interlib_test_group group in sequence.testGroupsList.Where(group => group.executeFlag != 0))
            {
                tally.Add(RunGroup(sequence, group));
            }
            Emit(INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_SEQUENCE, tally.Outcome, Result(tally.Status, 0), null, null, sequence, tally.Summary);
        }

        private Tally RunGroup(interlib_test_sequence sequence, interlib_test_group group)
        {
            Emit(INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_GROUP, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_START, null, null, group, sequence, null);
            Tally tally = new Tally();
            foreach (interlib_test_case testCase in group.testCasesList.Where(testCase => testCase.executeFlag != 0))
            {
                if (group.stopOnFail && tally.Failed > 0)
                {
                    Post(testCase, group, sequence, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_SKIP, InterlibStatus.Success, "Skipped after a failure in the group");
                    continue;
                }
                tally.Add(RunCase(sequence, group, testCase));
            }
            group.testGroupResult = tally.Status;
            Emit(INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_GROUP, tally.Outcome, Result(tally.Status, 0), null, group, sequence, null);
            return tally;
        }

        private Tally RunCase(interlib_test_sequence sequence, interlib_test_group group, interlib_test_case testCase)
        {
            Tally tally = new Tally();
            if (!IsAborted)
            {
                testCase.progressEventStarted = false;
                Post(testCase, group, sequence, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_START, InterlibStatus.Success, null);
                foreach (uint percent in _progressSteps)
                {
                    if (_abortSignal.WaitOne(_STEP_MS))
                    {
                        break;
                    }
                    testCase.State = INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_EVENT_RESULT;
                    Emit(INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_CASE, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_EVENT_RESULT, Progress(percent), testCase, group, sequence, null);
                }
                _abortSignal.WaitOne(_STEP_MS);
            }

            if (IsAborted)
            {
                Post(testCase, group, sequence, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_CANCELLED, InterlibStatus.Aborted, "Cancelled: the test run was aborted");
                tally.Add(INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_CANCELLED, InterlibStatus.Aborted);
                return tally;
            }

            string reason = _failureReason;
            int status = StatusOf(testCase);
            if (status == InterlibStatus.Success && testCase.TestCode == Interlib_TestCode.IA_INTERLIB_TEST_FIRMWARE_UPDATE)
            {
                status = UpdateFirmware(testCase, out reason);
            }
            if (status == InterlibStatus.Success)
            {
                Post(testCase, group, sequence, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_PASS, status, null);
                tally.Add(INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_PASS, status);
            }
            else
            {
                Post(testCase, group, sequence, INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_FAIL, status, reason);
                tally.Add(INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_FAIL, status);
            }
            return tally;
        }

        /// <summary>
        /// Copies the firmware file that the case's firmware path names to the drive's
        /// firmware.bin.
        /// </summary>
        private int UpdateFirmware(interlib_test_case testCase, out string reason)
        {
            interlib_parameter firmware = (testCase.runtimeParameters ?? new List<interlib_parameter>())
                .FirstOrDefault(p => p.paramName == Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_FIRMWARE_LOCAL_PATH);
            string path = firmware == null ? null : firmware.paramStrValue;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                reason = string.Format("No firmware file '{0}'", path);
                return InterlibStatus.FileError;
            }
            try
            {
                File.Copy(path, SimulatedDrive.FindByName(_device.deviceName).PathOf("firmware.bin"), true);
            }
            catch (Exception ex) when (SimulatedDrive.IsFileProblem(ex))
            {
                reason = string.Format("The firmware could not be written: {0}", ex.Message);
                return InterlibStatus.FileError;
            }
            reason = null;
            return InterlibStatus.Success;
        }

        /// <summary>
        /// Sets the case's state and result and sends the event about it.
        /// </summary>
        private void Post(interlib_test_case testCase, interlib_test_group group, interlib_test_sequence sequence,
            INTERLIB_OSV_EVENTS_STATE state, int status, string message)
        {
            testCase.State = state;
            testCase.libStatus = status;
            testCase.testCaseResult = status;
            uint percent = state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_PASS ? 100u : 0u;
            Emit(INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_CASE, state, Result(status, percent), testCase, group, sequence, message);
        }

        private void Emit(INTERLIB_OSV_EVENT_OBJECT_TYPES objType, INTERLIB_OSV_EVENTS_STATE state, interlib_osv_test_result result,
            interlib_test_case testCase, interlib_test_group group, interlib_test_sequence sequence, string message)
        {
            if (_onEvent == null)
            {
                return;
            }

            _onEvent(new interlib_osv_event
            {
                deviceName = _device.deviceName,
                device = _device,
                eventMsg = message,
                objType = objType,
                state = state,
                result_type = result is interlib_osv_test_progress_wrv
                    ? INTERLIB_OSV_TEST_RESULT_TYPES.INTERLIB_OSV_TEST_RESULT_PROGRESS_WRV
                    : INTERLIB_OSV_TEST_RESULT_TYPES.INTERLIB_OSV_TEST_RESULT_RW_FAILURE,
                result = result,
                testCase = testCase,
                testGroup = group,
                testSequence = sequence
            });
        }

        private static interlib_osv_test_result Result(int status, uint percent)
        {
            return new interlib_osv_test_result { status = status, percentCompleted = percent };
        }

        /// <summary>
        /// Progress as a write pass over 100 blocks, then a read-verify pass.
        /// </summary>
        private static interlib_osv_test_progress_wrv Progress(uint percent)
        {
            return new interlib_osv_test_progress_wrv
            {
                percentCompleted = percent,
                num_total_write = 100,
                num_writes = Math.Min(percent * 2, 100u),
                num_reads = Math.Max(percent * 2, 100u) - 100
            };
        }

        /// <summary>
        /// Reads which cases fail from the device's osv_fail.txt.
        /// </summary>
        private void LoadFailures()
        {
            try
            {
                SimulatedDrive drive = SimulatedDrive.FindByName(_device.deviceName);
                if (drive == null)
                {
                    _deviceStatus = InterlibStatus.NoSuchDevice;
                    _failureReason = string.Format("No drive folder or serial matches the device name '{0}'", _device.deviceName);
                    return;
                }

                _failureReason = "Listed as failing in " + drive.PathOf(_FAIL_FILE);
                if (!drive.Has(_FAIL_FILE))
                {
                    return;
                }
                foreach (string line in File.ReadAllLines(drive.PathOf(_FAIL_FILE)).Where(line => !SimulatedDrive.IsBlankOrComment(line)))
                {
                    int equals = line.IndexOf('=');
                    string name = (equals < 0 ? line : line.Substring(0, equals)).Trim();
                    _failures[name] = equals < 0 ? InterlibStatus.TestFailed : ParseStatus(line.Substring(equals + 1));
                }
            }
            catch (Exception ex) when (SimulatedDrive.IsFileProblem(ex))
            {
                _deviceStatus = InterlibStatus.FileError;
                _failureReason = string.Format("The drive's {0} could not be read: {1}", _FAIL_FILE, ex.Message);
            }
        }

        private int StatusOf(interlib_test_case testCase)
        {
            int status;
            if (_deviceStatus != InterlibStatus.Success)
            {
                return _deviceStatus;
            }
            return testCase.testCaseName != null && _failures.TryGetValue(testCase.testCaseName.Trim(), out status) ? status : InterlibStatus.Success;
        }

        private static int ParseStatus(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return checked((int)SimulatedDrive.ParseNumber(text));
            }
            return int.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The outcome of cases so far: cancelled wins over failed, failed over passed.
    /// </summary>
    internal sealed class Tally
    {
        public int Passed;
        public int Failed;
        public int Cancelled;
        public int Status;

        public INTERLIB_OSV_EVENTS_STATE Outcome
        {
            get
            {
                if (Cancelled > 0)
                {
                    return INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_CANCELLED;
                }
                return Failed > 0 ? INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_FAIL : INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_PASS;
            }
        }

        public string Summary
        {
            get { return string.Format("{0} test cases passed, {1} failed, {2} cancelled", Passed, Failed, Cancelled); }
        }

        public void Add(INTERLIB_OSV_EVENTS_STATE outcome, int status)
        {
            if (outcome == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_PASS)
            {
                Passed++;
                return;
            }
            if (outcome == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_FAIL)
            {
                Failed++;
            }
            else
            {
                Cancelled++;
            }
            if (Status == InterlibStatus.Success)
            {
                Status = status;
            }
        }

        public void Add(Tally other)
        {
            Passed += other.Passed;
            Failed += other.Failed;
            Cancelled += other.Cancelled;
            if (Status == InterlibStatus.Success)
            {
                Status = other.Status;
            }
        }
    }

    /// <summary>
    /// The text of the status codes (see Interlib.InterlibStatus) and of SCSI sense 0xKKAAQQ.
    /// </summary>
    internal static class StatusText
    {
        private static readonly string[] _senseKeys =
        {
            "NO SENSE", "RECOVERED ERROR", "NOT READY", "MEDIUM ERROR", "HARDWARE ERROR", "ILLEGAL REQUEST",
            "UNIT ATTENTION", "DATA PROTECT", "BLANK CHECK", "VENDOR SPECIFIC", "COPY ABORTED", "ABORTED COMMAND",
            "OBSOLETE", "VOLUME OVERFLOW", "MISCOMPARE", "RESERVED"
        };

        private static readonly Dictionary<int, string> _additionalSense = new Dictionary<int, string>
        {
            { 0x0400, "logical unit not ready" },
            { 0x1100, "unrecovered read error" },
            { 0x2000, "invalid command operation code" },
            { 0x2100, "logical block address out of range" },
            { 0x2400, "invalid field in CDB" },
            { 0x2600, "invalid field in parameter list" },
            { 0x2900, "power on, reset or bus device reset occurred" },
            { 0x3A00, "medium not present" },
            { 0x5D00, "failure prediction threshold exceeded" }
        };

        public static string Describe(int status)
        {
            switch (status)
            {
                case InterlibStatus.Success:
                    return "Success";
                case InterlibStatus.CheckCondition:
                    return "Check condition: the drive reported an error (SCSI CHECK CONDITION or ATA error)";
                case InterlibStatus.NoSuchDevice:
                    return "No such device";
                case InterlibStatus.FileError:
                    return "File I/O error";
                case InterlibStatus.NotSupported:
                    return "Not supported by drive";
                case InterlibStatus.InvalidParameter:
                    return "Invalid parameter";
                case InterlibStatus.PasswordMismatch:
                    return "Security: the password does not match";
                case InterlibStatus.Aborted:
                    return "Operation aborted";
                case InterlibStatus.TestFailed:
                    return "Test case failed";
                case InterlibStatus.NoDumpTrace:
                    return "Dump trace does not exist";
            }

            if (status >= 0x100 && status <= 0x0FFFFF)
            {
                int key = status >> 16;
                int ascAscq = status & 0xFFFF;
                string text;
                string meaning = _additionalSense.TryGetValue(ascAscq, out text) ? ": " + text : string.Empty;
                return string.Format("SCSI sense: {0}, ASC/ASCQ {1:X2}h/{2:X2}h{3}", _senseKeys[key], ascAscq >> 8, ascAscq & 0xFF, meaning);
            }
            return string.Format("Unknown status {0} (0x{0:X})", status);
        }
    }
}
