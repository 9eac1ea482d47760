/*
 * Loads test sequences into three lookup maps and answers queries against them: by part number, by
 * name, and from a sequence to the XML file it came from. The first query through GetTestSequences
 * or AllTestSequences calls InitializeSequenceList. That method rebuilds the maps, registers four
 * built-in templates from TestSequenceSerializer, then reads each *.xml under
 * TestConfigurationsPath, upgrading it with MigrateTestSequence before AddConfiguration files it.
 * Files are added after the templates, so a file with exactly a template's name replaces it under
 * that name key and under any part number both list. Load progress goes out through the
 * OnLoadTestSequenceStateChange delegate, and the shared instance comes from the lazily created
 * Instance property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using osv_interlib;
using ObsaTec.OSV.Data;

namespace ObsaTec.OSV.Custom
{
    public class TestConfigurationProvider
    {
        /// <summary>
        /// Created on the first read of Instance; the private constructor keeps other code from
        /// creating more providers.
        /// </summary>
        private static TestConfigurationProvider _instance = null;
        public delegate void LoadTestSequenceStateChange(LoadStates state, string path);
        /// <summary>
        /// Receives each load stage together with a path; FireStateChange skips the call when no
        /// handler is set.
        /// </summary>
        public LoadTestSequenceStateChange OnLoadTestSequenceStateChange;

        /// <summary>
        /// Maps a part number to the sequences that list it; within one list, names are unique
        /// ignoring case (see AddConfiguration). It stays null until InitializeSequenceList runs,
        /// and the lazy checks test for that.
        /// </summary>
        private IDictionary<string, List<interlib_test_sequence>> _partNumber2testSequences = null;
        /// <summary>
        /// Keyed by exact name with the default comparer, so names that differ only in case are
        /// separate entries; adding a sequence with the same exact name overwrites the earlier one.
        /// </summary>
        private IDictionary<string, interlib_test_sequence> _name2testSequence = null;
        /// <summary>
        /// Only sequences read from files get an entry here; templates have none, so
        /// RemoveConfiguration returns false for them.
        /// </summary>
        private IDictionary<interlib_test_sequence, string> _testSequence2FilePath = null;

        private TestConfigurationProvider()
        {

        }

        /// <summary>
        /// Lazily creates the single provider on first use.
        /// </summary>
        public static TestConfigurationProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TestConfigurationProvider();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Merges the sequences for the given part numbers in input order, skipping unknown part
        /// numbers and any sequence already taken (List.Contains, so Equals decides). Example: P1
        /// maps to [A,B] and P2 to [B,C], so [P1,P2] gives [A,B,C].
        /// </summary>
        public List<interlib_test_sequence> GetTestSequences(string[] partNumbers)
        {
            // The first call loads everything; later calls reuse the maps until
            // InitializeSequenceList is called again.
            if (_partNumber2testSequences == null)
            {
                InitializeSequenceList();
            }

            List<interlib_test_sequence> ts = new List<interlib_test_sequence>();

            foreach (string partNumber in partNumbers)
            {
                List<interlib_test_sequence> seqs = null;
                if (_partNumber2testSequences.TryGetValue(partNumber, out seqs) && seqs != null)
                {
                    foreach (interlib_test_sequence seq in seqs)
                    {
                        if (!ts.Contains(seq))
                        {
                            ts.Add(seq);
                        }
                    }
                }
            }

            return ts;
        }

        /// <summary>
        /// Can be called again to reload. New maps replace the old ones before anything is added,
        /// so everything added earlier is dropped.
        /// </summary>
        public void InitializeSequenceList()
        {
            try
            {
                _partNumber2testSequences = new Dictionary<string, List<interlib_test_sequence>>();
                _name2testSequence = new Dictionary<string, interlib_test_sequence>();
                _testSequence2FilePath = new Dictionary<interlib_test_sequence, string>();

                FireStateChange(LoadStates.LoadingAllConfigs, TestConfigurationsPath);

                interlib_test_sequence optimus_template_testsequence = TestSequenceSerializer.GetOptimusTemplateTestSequence();
                AddConfiguration(optimus_template_testsequence);

                interlib_test_sequence odyssey_template_testsequence = TestSequenceSerializer.GetOdysseyTemplateTestSequence();
                AddConfiguration(odyssey_template_testsequence);

                interlib_test_sequence cloudSpeed_template_testsequence = TestSequenceSerializer.GetCloudSpeedTemplateTestSequence();
                AddConfiguration(cloudSpeed_template_testsequence);

                interlib_test_sequence voyager_template_testsequence = TestSequenceSerializer.GetVoyagerTemplateTestSequence();
                AddConfiguration(voyager_template_testsequence);

                // Creates the folder so the enumeration below doesn't fail on a first run.
                if (!Directory.Exists(TestConfigurationsPath))
                {
                    Directory.CreateDirectory(TestConfigurationsPath);
                }

                foreach (var file in Directory.EnumerateFiles(TestConfigurationsPath, "*.xml"))
                {
                    // A file that fails to parse, migrate or add is reported as LoadFileFailed and
                    // skipped, and the loop goes on with the next file. Each event carries the
                    // folder path, not the file path.
                    try
                    {
                        FireStateChange(LoadStates.LoadingFile, TestConfigurationsPath);

                        interlib_test_sequence ts = TestSequenceSerializer.FileToObject(file);
                        MigrateTestSequence(ts);
                        AddConfiguration(ts);
                        // Recorded after AddConfiguration so that RemoveConfiguration can later
                        // find the file to delete.
                        _testSequence2FilePath[ts] = file;


                        FireStateChange(LoadStates.LoadedFile, TestConfigurationsPath);
                    }
                    catch
                    {
                        FireStateChange(LoadStates.LoadFileFailed, TestConfigurationsPath);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any other failure, such as an unreadable folder, shows a message box; the maps
                // keep whatever was added up to that point.
                MessageBox.Show(exp.Message, "Unable to initialize test sequences", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Upgrades in place. Each step is a separate if, so a sequence raised by an earlier step
        /// goes through every later step in the same call.
        /// </summary>
        private void MigrateTestSequence(interlib_test_sequence ts)
        {
            // A sequence saved before version 1 gets a Test Mode enum parameter on its
            // read-write-verify case, set to enum value 0. A sequence without that case only has
            // its version raised.
            if (ts.def_version < 1)
            {
                var tc = ts.GetTestCase(Interlib_TestCode.INTERLIB_TEST_READ_WRITE_VERIFY);
                if (null != tc)
                {
                    tc.testParameters.Add(new interlib_parameter()
                    {
                        displayName = "Test Mode",
                        paramName = Interlib_ParameterName.INTERLIB_PARAM_NAME_WRV_TEST_MODE,
                        paramConditionType = Interlib_ConditionType.INTERLIB_CONDITION_EQ,
                        paramType = Interlib_ConditionValueType.INTERLIB_CONDITION_VALUE_ENUM,
                        paramIntValue = 0,
                        EnumType = typeof(Interlib_WRV_Test_Mode).AssemblyQualifiedName
                    });
                }
                //Update def_version with new value
                ts.def_version = TestSequenceSerializer.TestSequenceDefinitionVersion;
            }
            // Sets each test case's testMode from its test code via getTestMode, replacing
            // whatever value the file held.
            if (ts.def_version == 1)
            {
                foreach (var tg in ts.testGroupsList)
                {
                    foreach (var tc in tg.testCasesList)
                    {
                        tc.testMode = getTestMode(tc.TestCode);
                    }
                }
                //Update def_version with new value
                ts.def_version = TestSequenceSerializer.TestSequenceDefinitionVersion2;
            }

            // Repeats the same recomputation as the version 1 step, so the modes match the current
            // getTestMode table.
            if (ts.def_version == 2)
            {
                foreach (var tg in ts.testGroupsList)
                {
                    foreach (var tc in tg.testCasesList)
                    {
                        tc.testMode = getTestMode(tc.TestCode);
                    }
                }
                //Update def_version with new value
                ts.def_version = TestSequenceSerializer.TestSequenceDefinitionVersion3;
            }
        }


        /// <summary>
        /// Builds a new five-entry list on each call, so a caller can change it without affecting
        /// others.
        /// </summary>
        public static List<Interlib_TestModeCode> getUserConfigurableTestMode()
        {
            return new List<Interlib_TestModeCode>()
            {
                Interlib_TestModeCode.INTERLIB_TM_REPORT_LENGTH,
                Interlib_TestModeCode.INTERLIB_TM_SPIN_TIME,
                Interlib_TestModeCode.INTERLIB_TM_SPEED_FULL,
                Interlib_TestModeCode.INTERLIB_TM_SPEED_GEN1,
                Interlib_TestModeCode.INTERLIB_TM_RING_LENGTH 
            };
        }
        /// <summary>
        /// Maps a test code, taken as its integer value, to a mode number; codes not listed give 0.
        /// Example: code 259 falls in the second group and returns 3, and 1025 returns 18.
        /// </summary>
        public static uint getTestMode(Interlib_TestCode testcode)
        {
            uint testmode = 0;

            switch ((int)testcode)
            {
                case 256:
                case 257:
                case 258:
                case 260:
                case 261:
                case 262:
                case 264:
                case 265:
                case 266:
                case 267:
                case 268:
                case 269:
                case 270:
                case 513:
                case 516:
                case 519:
                case 2048:
                case 4097:
                    testmode = 19;
                    break;
                case 259:
                case 2052:
                case 4098:
                    testmode = 3;
                    break;
                case 518:
                    testmode = 16;
                    break;
                case 1024:
                case 1027:
                case 2051:
                    testmode = 28;
                    break;
                case 1025:
                    testmode = 18;
                    break;
                case 1026:
                case 4096:
                    testmode = 2;
                    break;
                case 2050:
                case 16384:
                case 16385:
                    testmode = 17;
                    break;
                default:
                    break;
            }

            return testmode;

        }

        /// <summary>
        /// Needs the maps created by InitializeSequenceList; before that they are null and the
        /// first line throws. Under each part number the list keeps one sequence per name, ignoring
        /// case: adding "seq a" under P removes an existing "Seq A" there and appends the new one
        /// at the end. A part number listed twice in ts ends up with one entry, because the second
        /// pass removes the first.
        /// </summary>
        public void AddConfiguration(interlib_test_sequence ts)
        {
            _name2testSequence[ts.name] = ts;

            foreach (string partNumber in ts.partNumbers)
            {
                List<interlib_test_sequence> seqs = null;
                if (!_partNumber2testSequences.TryGetValue(partNumber, out seqs))
                {
                    _partNumber2testSequences[partNumber] = seqs = new List<interlib_test_sequence>();
                }

                // Iterates over a copy because entries are removed from seqs inside the loop.
                foreach (var e in seqs.ToArray())
                {
                    if (string.Equals(e.name, ts.name, StringComparison.OrdinalIgnoreCase))
                    {
                        seqs.Remove(e);
                    }
                }

                seqs.Add(ts);
            }
        }

        /// <summary>
        /// Deletes the file the sequence was loaded from and reports DeleteSucceeded. The in-memory
        /// maps are left as they are, and a File.Delete exception propagates to the caller.
        /// </summary>
        public bool RemoveConfiguration(interlib_test_sequence selectedTestSequences)
        {
            string path = null;
            if (_testSequence2FilePath.TryGetValue(selectedTestSequences, out path))
            {
                File.Delete(path);
                FireStateChange(LoadStates.DeleteSucceeded, path);
                return true;
            }

            return false;
        }

        public string TestConfigurationsPath
        {
            get
            {
                // Computed on each read from the executable's folder: C:\Tools\app.exe gives
                // C:\Tools\OSV\TestConfigs.
                return Path.Combine(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "OSV"), "TestConfigs");
            }
        }

        private void FireStateChange(LoadStates state, string path)
        {
            if (OnLoadTestSequenceStateChange != null)
            {
                OnLoadTestSequenceStateChange(state, path);
            }
        }

        /// <summary>
        /// Returns the live name map itself, so changes made through it affect later lookups.
        /// </summary>
        public IDictionary<string, interlib_test_sequence> AllTestSequences
        {
            get
            {
                if (_name2testSequence == null)
                {
                    InitializeSequenceList();
                }


                return _name2testSequence;
            }
        }
    }
}
