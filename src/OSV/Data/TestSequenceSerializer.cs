/*
 * Converts test sequences between interlib_test_sequence objects and XML text, and builds preset
 * sequences for several drive families. FileToObject reads a file and hands its text to FromXML.
 * ToXML and FromXML both pass the cached KnownTypes array to SerializationUtils, so the nested
 * group, case and parameter types go along with the sequence. Each family preset starts from
 * GetTemplateTestSequence, which builds six groups from scratch, then walks those groups and adds
 * or inserts cases by matching group ids. The Odyssey preset goes one step further: it starts from
 * the Optimus result and rewrites its warning case. Every call builds new objects, so callers
 * never share template state.
 */
using System.IO;
using System.Runtime.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ObsaTec.OSV.Data
{
    /// <summary>
    /// Static-only helper that keeps no instance state. The only static state it changes is the
    /// _knownTypes cache, which the KnownTypes getter fills on first read. The string constants
    /// give XML element and attribute names to code that reads or writes sequence files itself.
    /// </summary>
    public class TestSequenceSerializer
    {
        // Element names
        public const string Element_TestSequence    = "TestSequence";
        /// <summary>
        /// Holds the same text as Element_ParamList below. Whichever of the two names a caller
        /// uses, the element name written or looked up is ParamList.
        /// </summary>
        public const string Element_ParameterList  = "ParamList";
        public const string Element_TestGroup       = "TestGroup";
        public const string Element_TestCase        = "TestCase";
        public const string Element_ParamList       = "ParamList";
        public const string Element_Parameter       = "Parameter";
        public const string Element_PartNumbers     = "PartNumbers";
        public const string Element_PartNumber      = "PartNumber";

        // Attribute names
        public const string Attribute_NAME          = "NAME";
        public const string Attribute_DESCRIPTION   = "DESCRIPTION";
        public const string Attribute_VERSION       = "VERSION";
        public const string Attribute_ID            = "ID";
        public const string Attribute_STOPONFAIL    = "STOPONFAIL";
        public const string Attribute_ENABLED       = "ENABLED";
        /// <summary>
        /// The attribute text has an underscore (PARAM_NAME) that the constant's identifier lacks,
        /// and so do the two constants after it. When matching file content, go by the string
        /// value, not the identifier.
        /// </summary>
        public const string Attribute_PARAMNAME     = "PARAM_NAME";
        public const string Attribute_CONDITIONTYPE = "CONDITION_TYPE";
        public const string Attribute_VALUE_TYPE    = "VALUE_TYPE";
        public const string Attribute_VALUE         = "VALUE";
        public const string Attribute_TESTCODE      = "TESTCODE";
        public const string Attribute_TESTGROUP     = "TESTGROUP";
        public const string Attribute_TESTMODE      = "TESTMODE";
        public const string Attribute_READONLY      = "READONLY";

        /// <summary>
        /// GetTemplateTestSequence stamps this value into def_version, so every preset built here
        /// reports version 1. These are static fields, not constants. They can be reassigned at run
        /// time, and a reassignment changes the version that later templates carry.
        /// </summary>
        public static uint TestSequenceDefinitionVersion = 1;
        public static uint TestSequenceDefinitionVersion2 = 2;
        public static uint TestSequenceDefinitionVersion3 = 3;

        /// <summary>
        /// Reads the whole file as text in one call and parses it with FromXML. The method is
        /// internal, so only code in the same assembly loads sequences by path. Errors from
        /// File.ReadAllText, such as a missing file or denied access, reach the caller unchanged
        /// because nothing here catches them.
        /// </summary>
        internal static osv_interlib.interlib_test_sequence FileToObject(string filePath)
        {
            return FromXML(File.ReadAllText(filePath));
        }

        /// <summary>
        /// Produces XML text for a sequence by handing it, together with KnownTypes, to
        /// SerializationUtils.Serialize. ToXML and FromXML read the same KnownTypes property, so
        /// both directions always receive an identical list of nested types.
        /// </summary>
        public static string ToXML(osv_interlib.interlib_test_sequence ts)
        {
            return SerializationUtils.Serialize(ts, KnownTypes);
        }

        /// <summary>
        /// Rebuilds a sequence from XML text through SerializationUtils.Deserialize, typed to
        /// interlib_test_sequence and given the same KnownTypes as ToXML. FileToObject is a thin
        /// wrapper over this method, so any change to parsing here reaches both entry points.
        /// </summary>
        public static osv_interlib.interlib_test_sequence FromXML(string xml)
        {
            return SerializationUtils.Deserialize<osv_interlib.interlib_test_sequence>(xml, KnownTypes);
        }

        #region TestSequence templates
        /// <summary>
        /// Builds the Optimus preset: a fresh generic template, renamed, with extra cases placed
        /// into groups chosen by group id. Cases added with Add land after the generic ones. Each
        /// Insert(0, ...) puts its case at the head of that group's list instead.
        /// GetOdysseyTemplateTestSequence calls this method and edits the result, so any change
        /// here also reaches the Odyssey preset.
        /// </summary>
        public static osv_interlib.interlib_test_sequence GetOptimusTemplateTestSequence()
        {
            // Starts from a newly built generic template, so the cases added below never change a
            // sequence another caller already holds.
            osv_interlib.interlib_test_sequence ts = GetTemplateTestSequence();
            ts.name = "Optimus Template";

            // The loop compares group ids in an if/else chain. A group whose id matches no branch,
            // such as Firmware, Drive Write Read Verify and Life Checks, keeps only its generic
            // cases. The loop adds only to each group's testCasesList, never to testGroupsList, so
            // the collection being enumerated stays unchanged while the loop runs.
            foreach (osv_interlib.interlib_test_group group in ts.testGroupsList)
            {
                if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF)
                {
                    // Inserted at index 0, so Format corrupt comes ahead of the five generic NTF
                    // cases. The Optimus NTF group ends up as Format corrupt, then the generic
                    // cases from Frame recovery failures to Holdup is good, then Drive Assert, KCQ
                    // List, Command Timeout, Port Speed Check, Missing Port Check, Slow Drive and
                    // the warning case: thirteen cases in all.
                    group.testCasesList.Insert(0, new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Format corrupt",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_FORMAT_CORRUPT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_FORMAT_CORRUPT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                // This parameter has an UNDEFINED paramName, a REGEX condition and
                                // a STRING value type, and its search text is in paramStrValue.
                                // ReadOnlyValue is true here, unlike the KCQ List parameter
                                // further down, where it is false.
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                displayName = "Search K/C/Q",
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "03/31/00",
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // Appended after the generic NTF cases. Its search text is the same as the
                    // Drive Assert cases in the CloudSpeed and Voyager presets, so changing it
                    // here leaves those two unchanged.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Drive Assert",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_DRIVE_ASSERT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_DRIVE_ASSERT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search String",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "Assert Failed:",
                                paramIntValue = 0,
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // KCQ List packs three comma-separated entries into one paramStrValue. Nothing
                    // in this class splits the string. Unlike the other inline parameters in this
                    // branch, its ReadOnlyValue is false.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "KCQ List",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_KCQ_LIST,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_KCQ_LIST),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search List K/C/Q",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "03/31/00,03/31/01,03/31/03",
                                paramIntValue = 0,
                                ReadOnlyValue = false
                            }
                        }
                    });

                    // Same shape as the Drive Assert parameter except that paramIntValue is not
                    // set, so that field keeps whatever default interlib_parameter gives it.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Command Timeout",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_CMD_TIMEOUT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_CMD_TIMEOUT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search String",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "CmdTO",
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // Port Speed Check, Missing Port Check and Slow Drive set no testParameters,
                    // so that field keeps whatever interlib_test_case's constructor leaves in it.
                    // AddStopOnFail covers the case where that is null by creating a list before
                    // inserting.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Port Speed Check",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_PORT_SPEED_CHECK,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_PORT_SPEED_CHECK),
                    });

                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Missing Port Check",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_MISSING_PORT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_MISSING_PORT),
                    });

                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Slow Drive",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_SLOW_DRIVE,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_SLOW_DRIVE),
                    });

                    // The warning case is built in a local variable so
                    // AddWarningExclusionListForOptimus can fill its parameter list before the
                    // case joins the group. testParameters must already be a list here, because
                    // the helper calls Add on it directly.
                    osv_interlib.interlib_test_case warnTest = new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Warning messages (Exclusion List)",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_WARNING,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_WARNING),
                        testParameters = new List<osv_interlib.interlib_parameter>()
                    };

                    // Adds nine exclusion patterns in fixed order. Two of them carry a count
                    // threshold in a sub-parameter.
                    AddWarningExclusionListForOptimus(warnTest);

                    // Appended last, so the warning case is the final Optimus NTF case. It is the
                    // case whose TestCode GetOdysseyTemplateTestSequence later looks up and
                    // rewrites.
                    group.testCasesList.Add(warnTest);
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS)
                {
                    // Drive Diagnostics gains three cases after the generic SMART Trips. The
                    // resulting order is SMART Trips, Check SelfTest Result, Check If Drive Ready,
                    // Check Life Used.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Check SelfTest Result",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_SELFTEST_RESULTS,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_SELFTEST_RESULTS),
                    });

                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Check If Drive Ready",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_IF_DRIVE_READY,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_IF_DRIVE_READY),
                    });

                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Check Life Used",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_LIFE_USED,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_LIFE_USED),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                // The threshold parameter has NONE for both condition type and
                                // value type. The threshold itself is in paramIntValue, 1 here,
                                // and paramStrValue is set explicitly to an empty string rather
                                // than left at its default.
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_SMAR_LIFE_USED_THRESHOLD,
                                displayName = "Threshold Life Used",
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                                paramStrValue = "",
                                paramIntValue = 1
                            }
                        }
                    });
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE)
                {
                    // Format Device goes after the two generic clean-drive cases, Merge GLIST &
                    // PLIST and Reset SMART Attributes.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Format Device",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FORMAT_CLEAN_DRIVE,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FORMAT_CLEAN_DRIVE)
                    });
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_SELFTEST)
                {
                    // Runs only for a group whose id is SELFTEST. The short self test is added
                    // before the extended one, and later code keeps that list order.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Self Test(Short)",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_SHORT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_SELFTEST,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_SHORT)
                    });

                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Self Test(Extended)",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_EXTENDED,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_SELFTEST,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_EXTENDED)
                    });
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CAP_CHECK) // Capability Check
                {
                    // Verify Capacity carries three parameters. Block Size defaults to 512, the
                    // first entry of its allowedValues list. Diff Type defaults to 0, chosen from
                    // 0, 1 and 2. Max LBA defaults to 0 and has no allowedValues. The lists hold
                    // boxed ints typed as object, and object.Equals between a boxed int and a
                    // boxed long returns false, so comparisons need matching numeric types.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Verfiy Capacity",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_CAPACITY_CHECK,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CAP_CHECK,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_CAPACITY_CHECK),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Block Size",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_BLOCK_SIZE,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                                paramStrValue = "",
                                paramIntValue = 512,
                                allowedValues = new List<object> { 512, 520, 1024, 2048, 4096, 8192, 16384, 32768, 65536 }
                            },

                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Diff Type",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_DIFF_TYPE,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                                paramStrValue = "",
                                paramIntValue = 0,
                                allowedValues = new List<object> { 0, 1, 2 }
                            },

                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Max LBA",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_MAX_LBA,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                                paramStrValue = "",
                                paramIntValue = 0
                            }
                        }
                    });

                    // Inserted at index 0 after Verify Capacity was appended. Verify mode pages
                    // therefore comes before Verify Capacity, with any earlier cases of the group
                    // between them.
                    group.testCasesList.Insert(0, new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Verify mode pages",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHK_LIFE_USAGE,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CAP_CHECK,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHK_LIFE_USAGE)
                    });
                }
            }

            return ts;
        }

        /// <summary>
        /// Builds the Odyssey preset: the full Optimus preset, renamed, with the warning case's
        /// parameters replaced. It relies on the Optimus method producing a case with TestCode
        /// NTF_WARNING. If GetTestCase returns null, the sequence comes back with only its name
        /// changed.
        /// </summary>
        public static osv_interlib.interlib_test_sequence GetOdysseyTemplateTestSequence()
        {
            // Because this builds through the Optimus method, every Optimus case also appears
            // here, including the inserted Format corrupt and Verify mode pages cases.
            osv_interlib.interlib_test_sequence ts = GetOptimusTemplateTestSequence();
            ts.name = "Odyssey Template";
            osv_interlib.interlib_test_case warnTest = ts.GetTestCase(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_WARNING);
            if(warnTest != null)
            {
                // Clear first removes the nine Optimus exclusion patterns, so after the Add the
                // case holds exactly one parameter. Without the Clear, the file-name parameter
                // would sit after those nine patterns.
                warnTest.testParameters.Clear();
                // Uses the EXCLUSION_LIST_FILE paramName with a REGEX condition and STRING type.
                // paramStrValue starts as the same text as displayName, and ReadOnlyValue is
                // false, matching the Optimus patterns it replaces.
                warnTest.testParameters.Add(new osv_interlib.interlib_parameter
                {
                    displayName = "Exclusion File Name",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_EXCLUSION_LIST_FILE,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                    paramStrValue = "Exclusion File Name",
                    paramIntValue = 0,
                    ReadOnlyValue = false
                });
            }
            return ts;
        }

        /// <summary>
        /// Builds the CloudSpeed preset from a fresh generic template. Unlike Optimus, every case
        /// here is appended, so the generic cases keep the first positions in each group. The
        /// CLEAN_DRIVE branch adds Sanitize where Optimus and Voyager add Format Device, and the
        /// warning patterns come from AddWarningExclusionListForCS1K.
        /// </summary>
        public static osv_interlib.interlib_test_sequence GetCloudSpeedTemplateTestSequence()
        {
            osv_interlib.interlib_test_sequence ts = GetTemplateTestSequence();
            ts.name = "CloudSpeed Template";

            foreach (osv_interlib.interlib_test_group group in ts.testGroupsList)
            {
                // The resulting NTF order is the five generic cases, then Format corrupt, SATA
                // transfer errors, KCQ List, Drive Assert, Command Timeout and the warning case:
                // eleven cases in all.
                if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF)
                {
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Format corrupt",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_FORMAT_CORRUPT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_FORMAT_CORRUPT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                // This Format corrupt variant uses condition type NONE with a
                                // STRING value, where Optimus uses REGEX. Its display name repeats
                                // the case name, and its text is the same one Voyager uses.
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                displayName = "Format corrupt",
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "FTL not started in run level 5",
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // The SATA transfer errors parameter does not set ReadOnlyValue in its
                    // initializer, so that flag keeps the default interlib_parameter gives it,
                    // unlike the Drive Assert and Command Timeout entries, which set it true.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "SATA transfer errors",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_SATA_XFER_ERROR,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_SATA_XFER_ERROR),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                displayName = "Search String",
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "SATA transfer error",
                                paramIntValue = 0,
                            }
                        }
                    });

                    // Matches the Optimus KCQ List entry field for field, including the three
                    // comma-separated entries and ReadOnlyValue false.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "KCQ List",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_KCQ_LIST,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_KCQ_LIST),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search List K/C/Q",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "03/31/00,03/31/01,03/31/03",
                                paramIntValue = 0,
                                ReadOnlyValue = false
                            }
                        }
                    });

                    // This search looks for drive assert text, the same text the Optimus and Voyager
                    // templates use, and is separate from the Command Timeout search below.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Drive Assert",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_DRIVE_ASSERT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_DRIVE_ASSERT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search String",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "Assert Failed:",
                                paramIntValue = 0,
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // Command Timeout has the same search text as in Optimus and leaves
                    // paramIntValue unset, just as that entry does.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Command Timeout",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_CMD_TIMEOUT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_CMD_TIMEOUT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search String",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "CmdTO",
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // Built in a local variable so AddWarningExclusionListForCS1K can fill the
                    // empty list before the case is appended as the last NTF case.
                    osv_interlib.interlib_test_case warnTest = new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Warning messages (Exclusion List)",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_WARNING,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testParameters = new List<osv_interlib.interlib_parameter>()
                    };

                    // Adds nine CloudSpeed patterns, five of which carry a secondary condition in
                    // osvSubParam.
                    AddWarningExclusionListForCS1K(warnTest);

                    group.testCasesList.Add(warnTest);
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS)
                {
                    // Only Check SelfTest Result is added, so the CloudSpeed diagnostics group
                    // holds SMART Trips followed by this one case.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Check SelfTest Result",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_SELFTEST_RESULTS,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_GENERIC_CHECK_SELFTEST_RESULTS),
                    });
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE)
                {
                    // Sanitize is appended after Merge GLIST & PLIST and Reset SMART Attributes.
                    // It takes the place that Format Device has in the other presets.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Sanitize",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SANITIZE,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SANITIZE)
                    });
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_SELFTEST)
                {
                    // Runs only for a group with the SELFTEST id, adding the short test before the
                    // extended one, the same as the Optimus branch.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Self Test(Short)",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_SHORT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_SELFTEST,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_SHORT)
                    });

                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Self Test(Extended)",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_EXTENDED,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_SELFTEST,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SELFTEST_EXTENDED)
                    });
                }
            }

            return ts;
        }

        /// <summary>
        /// Builds the Voyager preset from a fresh generic template. Four cases are appended to NTF,
        /// including a Port Speed Check that carries a search string, while the Optimus Port Speed
        /// Check has none. The warning case is added with an empty parameter list, because this
        /// method calls no exclusion helper. The diagnostics group gets no additions.
        /// </summary>
        public static osv_interlib.interlib_test_sequence GetVoyagerTemplateTestSequence()
        {
            osv_interlib.interlib_test_sequence ts = GetTemplateTestSequence();
            ts.name = "Voyager Template";

            foreach (osv_interlib.interlib_test_group group in ts.testGroupsList)
            {
                if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF)
                {
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Format corrupt",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_FORMAT_CORRUPT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_FORMAT_CORRUPT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                // Same Format corrupt settings as CloudSpeed: a NONE condition, a
                                // STRING value and the same fixed text.
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                displayName = "Format corrupt",
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "FTL not started in run level 5",
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // Port Speed Check here has a read-only REGEX search parameter. The Optimus
                    // entry with the same TestCode has no parameters at all.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Port Speed Check",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_PORT_SPEED_CHECK,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_PORT_SPEED_CHECK),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search String",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "Reduced PCIe Link Configuration",
                                paramIntValue = 0,
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // Drive Assert uses the same search text and flags as the Optimus and
                    // CloudSpeed entries.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Drive Assert",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_DRIVE_ASSERT,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_DRIVE_ASSERT),
                        testParameters = new List<osv_interlib.interlib_parameter>
                        {
                            new osv_interlib.interlib_parameter
                            {
                                displayName = "Search String",
                                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                                paramStrValue = "Assert Failed:",
                                paramIntValue = 0,
                                ReadOnlyValue = true
                            }
                        }
                    });

                    // The warning case joins the group with only the empty list from its
                    // initializer. Nothing in this method adds patterns to it.
                    osv_interlib.interlib_test_case warnTest = new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Warning messages (Exclusion List)",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_WARNING,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                        testParameters = new List<osv_interlib.interlib_parameter>()
                    };

                    group.testCasesList.Add(warnTest);
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CAP_CHECK) // Capability Check
                {
                    // Verify Features goes to the head of the list and Verify Capacity to the
                    // tail, with any cases the group already held between them.
                    group.testCasesList.Insert(0, new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Verify Features",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_VERIFY_FEATURES,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CAP_CHECK,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_VERIFY_FEATURES)
                    });

                    // Voyager's Verify Capacity has no testParameters, unlike the Optimus entry
                    // with Block Size, Diff Type and Max LBA.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Verfiy Capacity",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_CAPACITY_CHECK,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CAP_CHECK,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_CAPACITY_CHECK)
                    });
                }
                else if (group.id == osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE)
                {
                    // Format Device is appended after the two generic clean-drive cases, as in the
                    // Optimus preset.
                    group.testCasesList.Add(new osv_interlib.interlib_test_case
                    {
                        testCaseName = "Format Device",
                        TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FORMAT_CLEAN_DRIVE,
                        TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE,
                        testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FORMAT_CLEAN_DRIVE)
                    });
                }
            }
            return ts;
        }

        /// <summary>
        /// Builds the generic preset that every family template starts from. It creates six groups
        /// in order (NTF, Drive Diagnostics, Drive Clean, Firmware, Drive Write Read Verify and
        /// Life Checks), fills each with its cases, and stamps def_version with
        /// TestSequenceDefinitionVersion. Everything is constructed anew on each call, so a change
        /// to any case here reaches every preset built on it.
        /// </summary>
        public static osv_interlib.interlib_test_sequence GetTemplateTestSequence()
        {
            osv_interlib.interlib_test_sequence ts = new osv_interlib.interlib_test_sequence
            {
                name = "Generic Template",
                def_version = TestSequenceDefinitionVersion
            };

            // partNumbers is replaced with a new ArrayList holding the single entry Template.
            // ArrayList is untyped, so readers get each entry back as object and must cast it.
            ts.partNumbers = new ArrayList();
            ts.partNumbers.Add("Template");

            #region NTF
            // The order of the testGroupsList.Add calls in this method sets the group order: NTF
            // first, Life Checks last.
            osv_interlib.interlib_test_group NtfGroup = new osv_interlib.interlib_test_group
            {
                Name = "NTF",
                id = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF
            };

            ts.testGroupsList.Add(NtfGroup);

            // Five NTF search cases follow, each with one read-only REGEX string parameter. The
            // Optimus preset inserts one case ahead of them; CloudSpeed and Voyager append theirs
            // after them.
            NtfGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "Frame recovery failures",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_SEARCH_LIST_VALIDATION,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NDT_SEARCH_LIST_VALIDATION),
                testParameters = new List<osv_interlib.interlib_parameter>
                {
                    new osv_interlib.interlib_parameter
                    {
                        displayName = "Search String",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                        paramStrValue = "FRAME recovery",
                        paramIntValue = 0,
                        ReadOnlyValue = true
                    }
                }
            });

            // FTL Run Level Check pairs its primary search text with an osvSubParam holding a
            // second REGEX value, OPERATIONAL. The primary has ReadOnlyValue true and the
            // sub-parameter false.
            NtfGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "FTL Run Level Check",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FTL_RUN_LEVEL_CHECK,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FTL_RUN_LEVEL_CHECK),
                testParameters = new List<osv_interlib.interlib_parameter>
                {
                    new osv_interlib.interlib_parameter
                    {
                        displayName = "Search String",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                        paramStrValue = "FTL started in run level",
                        paramIntValue = 0,
                        ReadOnlyValue = true,
                        osvSubParam = new osv_interlib.interlib_parameter()
                        {
                            displayName = "OPERATIONAL",
                            paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                            paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                            paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                            paramStrValue = "OPERATIONAL",
                            paramIntValue = 0,
                            ReadOnlyValue = false

                        }
                    }
                }
            });

            NtfGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "Flash ID Mismatch",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FLASH_ID_MISMATCH,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FLASH_ID_MISMATCH),
                testParameters = new List<osv_interlib.interlib_parameter>
                {
                    new osv_interlib.interlib_parameter
                    {
                        displayName = "Search String",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                        paramStrValue = "Flash ID Mismatch",
                        paramIntValue = 0,
                        ReadOnlyValue = true
                    }
                }
            });

            NtfGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "Critical messages",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_CRITICAL,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_CRITICAL),
                testParameters = new List<osv_interlib.interlib_parameter>
                {
                    new osv_interlib.interlib_parameter
                    {
                        displayName = "Search String",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                        paramStrValue = "CRIT",
                        paramIntValue = 0,
                        ReadOnlyValue = true
                    }
                }
            });

            NtfGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "Holdup is good",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_HOLDUP_IS_GOOD,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_HOLDUP_IS_GOOD),
                testParameters = new List<osv_interlib.interlib_parameter>
                {
                    new osv_interlib.interlib_parameter
                    {
                        displayName = "Search String",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_UNDEFINED,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                        paramStrValue = "Holdup good timeout",
                        paramIntValue = 0,
                        ReadOnlyValue = true
                    }
                }
            });
            #endregion

            #region Drive Diagnostics
            // Drive Diagnostics starts with SMART Trips alone, with no parameters. Optimus and
            // CloudSpeed append to it, and Voyager leaves it as built here.
            osv_interlib.interlib_test_group DiagGroup = new osv_interlib.interlib_test_group
            {
                Name = "Drive Diagnostics",
                id = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS
            };

            ts.testGroupsList.Add(DiagGroup);

            DiagGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "SMART Trips",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_SMART_TRIPS,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_NTF_DIAGNOSTICS,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_NTF_SMART_TRIPS)
            });
            #endregion

            #region Clean Drive
            // Drive Clean holds Merge GLIST & PLIST, then Reset SMART Attributes. Each family
            // preset appends its Format Device or Sanitize case after these two.
            osv_interlib.interlib_test_group CleanDrivGroup = new osv_interlib.interlib_test_group
            {
                Name = "Drive Clean",
                id = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE
            };

            ts.testGroupsList.Add(CleanDrivGroup);

            CleanDrivGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = @"Merge GLIST & PLIST",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_MERGE_GLIST_PLIST,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_MERGE_GLIST_PLIST)
            });

            CleanDrivGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = @"Reset SMART Attributes",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SMART_RESET,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_CLEAN_DRIVE,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_SMART_RESET)
            });
            #endregion

            #region Firmware
            // The Firmware group has one case. None of the family presets has a branch for its id,
            // so it is the same in every preset.
            osv_interlib.interlib_test_group FirmwareGroup = new osv_interlib.interlib_test_group
            {
                Name = "Firmware",
                id = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_FIRMWARE_UPDATE
            };

            ts.testGroupsList.Add(FirmwareGroup);

            // Its parameter goes into runtimeParameters, not testParameters, with a USER_INPUT
            // condition and FILE_PATH validation, and it starts as an empty string. AddStopOnFail
            // looks only at testParameters, creating that list if it is null, so the firmware path
            // parameter is left untouched.
            FirmwareGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = @"Update firmware",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FIRMWARE_UPDATE,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_FIRMWARE_UPDATE,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_FIRMWARE_UPDATE),
                runtimeParameters = new List<osv_interlib.interlib_parameter>
                {
                    new osv_interlib.interlib_parameter
                    {
                        displayName = "FirmwarePath",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_FIRMWARE_LOCAL_PATH,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_USER_INPUT,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                        paramStrValue = "",
                        validationType = osv_interlib.Interlib_ValueValidationType.IA_INTERLIB_CONDITION_VALUE_VALIDATION_FILE_PATH
                    }
                }
            });
            #endregion

            #region Drive Write Read Verify
            // The Drive Write Read Verify group has one case with four parameters. No family
            // preset changes it.
            osv_interlib.interlib_test_group drvWRVGroup = new osv_interlib.interlib_test_group
            {
                Name = "Drive Write Read Verify",
                id = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_DRIVE_WRITE_READ_VERIFY
            };

            ts.testGroupsList.Add(drvWRVGroup);

            // The Data Pattern literal is larger than long.MaxValue, so C# types it as ulong.
            // paramIntValue must therefore accept an implicit conversion from ulong; changing that
            // property to a signed integer type would stop this initializer from compiling. The
            // Test Mode parameter stores the enum's assembly-qualified type name as a string in
            // EnumType, a form that Type.GetType can resolve and that stays plain text in XML.
            drvWRVGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "Full Drive Write Read Verify",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_DRIVE_WRITE_READ_VERIFY,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_DRIVE_WRITE_READ_VERIFY,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_DRIVE_WRITE_READ_VERIFY),
                testParameters = new List<osv_interlib.interlib_parameter>
                {
                    new osv_interlib.interlib_parameter
                    {
                        // Transfer Len defaults to 512 and LBA Coverage% to 100. Both pair a REGEX
                        // condition type with a NONE value type and keep their numbers in
                        // paramIntValue.
                        displayName = "Transfer Len",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_WRived_XFER_LEN,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                        paramStrValue = "",
                        paramIntValue = 512
                    },

                    new osv_interlib.interlib_parameter
                    {
                        displayName = "LBA Coverage%",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_WRived_LBA_COVERAGE,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                        paramStrValue = "",
                        paramIntValue = 100
                    },

                    new osv_interlib.interlib_parameter
                    {
                        displayName = "Data Pattern",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_WRived_DATA_PATTERN,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                        paramIntValue = 12297829382473034410,
                        validationType = osv_interlib.Interlib_ValueValidationType.IA_INTERLIB_CONDITION_VALUE_VALIDATION_HEX_VALUE
                    },

                    new osv_interlib.interlib_parameter
                    {
                        displayName="Test Mode",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_WRived_TEST_MODE,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_ENUM,
                        paramIntValue = 0,
                        EnumType = typeof(osv_interlib.Interlib_WRV_Test_Mode).AssemblyQualifiedName
                    }
                }
            });
            #endregion

            #region Life Checks
            // The Life Checks group has two parameterless cases, Reliability then Life Check. No
            // family preset adds to it.
            osv_interlib.interlib_test_group lifeChkGroup = new osv_interlib.interlib_test_group
            {
                Name = "Life Checks",
                id = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_LIFE_CHECKS
            };

            ts.testGroupsList.Add(lifeChkGroup);

            lifeChkGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "Reliability",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_RELIABILITY,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_LIFE_CHECKS,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_RELIABILITY)
            });

            lifeChkGroup.testCasesList.Add(new osv_interlib.interlib_test_case
            {
                testCaseName = "Life Check",
                TestCode = osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_LIFE_CHECK_POWER_ON_HRS_OPS_READ_WRITE,
                TestGroup = osv_interlib.Interlib_TestGroupCode.IA_INTERLIB_TEST_GROUP_LIFE_CHECKS,
                testMode = Custom.TestConfigurationProvider.getTestMode(osv_interlib.Interlib_TestCode.IA_INTERLIB_TEST_LIFE_CHECK_POWER_ON_HRS_OPS_READ_WRITE)
            });
            #endregion

            // At this point the sequence has def_version 1, one part number and six groups holding
            // twelve cases in all.
            return ts;
        }

        /// <summary>
        /// Appends nine patterns to warnTest.testParameters in order. The list must already exist,
        /// because Add is called on it directly. Each pattern uses the OSV_4_1_API paramName and a
        /// REGEX condition, with paramStrValue equal to displayName. Five carry an osvSubParam:
        /// four add a second text, and the one under the SATA transfer error pattern is a LESS
        /// condition with paramIntValue 4.
        /// </summary>
        private static void AddWarningExclusionListForCS1K(osv_interlib.interlib_test_case warnTest)
        {
            // None of the pattern texts in either helper contains regular-expression
            // metacharacters such as '.', '(' or '[', so if they are read as regex they match
            // literally. A new pattern containing such characters would need escaping.
            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Track Timeout",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Track Timeout",
                paramIntValue = 0,
                ReadOnlyValue = false,
                osvSubParam = new osv_interlib.interlib_parameter
                {
                    displayName = "parity 1",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                    paramStrValue = "parity 1",
                    paramIntValue = 0,
                    ReadOnlyValue = false
                }
            });

            // The sub-parameter's displayName reads count < 4, while the actual condition is LESS
            // with paramIntValue 4. Nothing here ties the two together, so changing the threshold
            // means editing both fields.
            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "SATA transfer error: nonQ/tag/opc/err",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "SATA transfer error: nonQ/tag/opc/err",
                paramIntValue = 0,
                ReadOnlyValue = false,
                osvSubParam = new osv_interlib.interlib_parameter
                {
                    displayName = "count < 4",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_LESS,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                    paramStrValue = "",
                    paramIntValue = 4,
                    ReadOnlyValue = false
                }
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Drive now has",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Drive now has",
                paramIntValue = 0,
                ReadOnlyValue = false,
                osvSubParam = new osv_interlib.interlib_parameter
                {
                    displayName = "expired time pools",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                    paramStrValue = "expired time pools",
                    paramIntValue = 0,
                    ReadOnlyValue = false
                }
            });

            // This entry and the next one have no osvSubParam; each relies on its primary text
            // alone.
            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Track Dispatcher State - pending dogs:",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Track Dispatcher State - pending dogs:",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Track Dispatcher State - outstanding tracks swapping in",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Track Dispatcher State - outstanding tracks swapping in",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "SDF read failed: file ID",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "SDF read failed: file ID",
                paramIntValue = 0,
                ReadOnlyValue = false,
                osvSubParam = new osv_interlib.interlib_parameter
                {
                    displayName = "error code",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                    paramStrValue = "error code",
                    paramIntValue = 0,
                    ReadOnlyValue = false

                }
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Started Critical Log Recycling",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Started Critical Log Recycling",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "File ID 30",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "File ID 30",
                paramIntValue = 0,
                ReadOnlyValue = false,
                osvSubParam = new osv_interlib.interlib_parameter
                {
                    displayName = "restoring to good state",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                    paramStrValue = "restoring to good state",
                    paramIntValue = 0,
                    ReadOnlyValue = false
                }
            });

            // Scram data timestamp bad is also in the Optimus list. It is the only text the two
            // exclusion helpers share.
            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Scram data timestamp bad",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Scram data timestamp bad",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });
        }

        /*
         * Format request defeated
         * Scram data timestamp bad
         * logical capacity is being reduced
         * Scram failure flags were all 0
         * HMMI Stalled: 
         * IT Nexus Loss timeout:
         * Firmware counter size mismatched
         * Scram margining bitmap index out of range
         * Events discarded due to quota exceeded
         */
        private static void AddWarningExclusionListForOptimus(osv_interlib.interlib_test_case warnTest)
        {
            // Appends the nine texts named in the block comment above, in the same order. Each
            // uses the OSV_4_1_API paramName, a REGEX condition and ReadOnlyValue false, and
            // warnTest.testParameters must already be a list. Two of them, HMMI Stalled and IT
            // Nexus Loss timeout, carry a LESS sub-condition with paramIntValue 11.
            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Format request defeated",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Format request defeated",
                paramIntValue = 0,
                ReadOnlyValue = false
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Scram data timestamp bad",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Scram data timestamp bad",
                paramIntValue = 0,
                ReadOnlyValue = false
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "logical capacity is being reduced",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "logical capacity is being reduced",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Scram failure flags were all 0",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Scram failure flags were all 0",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });

            // The count < 11 sub-parameter is a separate object from the matching one under IT
            // Nexus Loss timeout, so editing one threshold leaves the other at 11.
            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "HMMI Stalled",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "HMMI Stalled",
                paramIntValue = 0,
                ReadOnlyValue = false,
                osvSubParam = new osv_interlib.interlib_parameter
                {
                    displayName = "count < 11",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_LESS,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                    paramStrValue = "",
                    paramIntValue = 11,
                    ReadOnlyValue = false
                }
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "IT Nexus Loss timeout",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "IT Nexus Loss timeout",
                paramIntValue = 0,
                ReadOnlyValue = false,
                osvSubParam = new osv_interlib.interlib_parameter
                {
                    displayName = "count < 11",
                    paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                    paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_LESS,
                    paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_NONE,
                    paramStrValue = "",
                    paramIntValue = 11,
                    ReadOnlyValue = false
                }
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Firmware counter size mismatched",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Firmware counter size mismatched",
                paramIntValue = 0,
                ReadOnlyValue = false
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Scram margining bitmap index out of range",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Scram margining bitmap index out of range",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });

            warnTest.testParameters.Add(new osv_interlib.interlib_parameter
            {
                displayName = "Events discarded due to quota exceeded",
                paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_OSV_4_1_API,
                paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_REGEX,
                paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STRING,
                paramStrValue = "Events discarded due to quota exceeded",
                paramIntValue = 0,
                ReadOnlyValue = false,
            });
        }

        /// <summary>
        /// Puts a Stop on fail parameter at index 0 of every case's testParameters in every group.
        /// It does not check for an existing one, so a second call gives each case two of them, and
        /// runtimeParameters are left alone. Applied to the generic template, it adds twelve
        /// parameters, one for each of the twelve cases across the six groups.
        /// </summary>
        private static void AddStopOnFail(osv_interlib.interlib_test_sequence ts)
        {
            foreach (osv_interlib.interlib_test_group group in ts.testGroupsList)
            {
                foreach (osv_interlib.interlib_test_case test in group.testCasesList)
                {
                    // Cases built without testParameters, such as SMART Trips, may hold a null
                    // list. Creating one here keeps the Insert below from failing.
                    if (test.testParameters == null)
                    {
                        test.testParameters = new List<osv_interlib.interlib_parameter>();
                    }

                    // Inserting at index 0 places this parameter before every existing parameter
                    // of the case. Only the display name, paramName, condition type and value type
                    // are set; paramStrValue and paramIntValue keep their defaults.
                    test.testParameters.Insert(0, new osv_interlib.interlib_parameter
                    {
                        displayName = "Stop on fail",
                        paramName = osv_interlib.Interlib_ParameterName.IA_INTERLIB_PARAM_NAME_STOP_ON_FAILURE,
                        paramConditionType = osv_interlib.Interlib_ConditionType.IA_INTERLIB_CONDITION_TYPE_NONE,
                        paramType = osv_interlib.Interlib_ConditionValueType.IA_INTERLIB_CONDITION_VALUE_TYPE_STOP_ON_FAILURE
                    });
                }
            }
        }
        #endregion TestSequence templates

        #region ISerializable supporting type
        /// <summary>
        /// Array of the three nested model types that ToXML and FromXML pass to SerializationUtils.
        /// It is built on first read, and the same array is returned on every later read. Arrays
        /// are mutable, so a caller that writes into it changes what every later serialization and
        /// deserialization receives.
        /// </summary>
        public static Type[] KnownTypes
        {
            get {
                // The null check fills the cache once. After that, the getter returns the stored
                // array without rebuilding it.
                if (_knownTypes == null)
                {
                    _knownTypes = new Type[] {
                        typeof(osv_interlib.interlib_test_group),
                        typeof(osv_interlib.interlib_test_case),
                        typeof(osv_interlib.interlib_parameter)
                    };
                }
                return _knownTypes;
            }
        }
        
        /// <summary>
        /// Backing cache for KnownTypes. It stays null until the first read of that property.
        /// </summary>
        static Type[] _knownTypes = null;
        #endregion ISerializable supporting type
    }
}
