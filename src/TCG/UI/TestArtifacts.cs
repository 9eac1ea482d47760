/*
 * Defines a fixed catalogue of device test cases as static instances, each pairing a display
 * string with an array of parameter descriptors for the inputs that case needs. Each descriptor
 * records a name, an expected input type (string, bool, or string[] for a choice list), optional
 * choices, and a value that is supplied later through SetValue. GetTestCases gathers the instances
 * registered in the base class's keyInstance collection and returns them typed as TcgTestCase. The
 * constructor is private, so the set of cases is exactly the static fields declared here.
 */
using System;
using System.Collections.Generic;
using ObsaTec.Types;

namespace ObsaTec.TCG.UI
{
    /// <summary>
    /// The test cases which can be executed on the device
    /// </summary>
    public class TcgTestCase : EnumeratedType<string, TcgTestCaseParameter[]>
    {
        /// <summary>
        /// The first entry is a prompt rather than a real choice, and the rest name fractions of
        /// the maximum LBA. One array instance is shared by both Band1 LBA parameters.
        /// </summary>
        public static readonly string[] RANGE_OPTIONS = { "Select option or enter number...", "MAX LBA", "3/4 MAX LBA", "1/2 MAX LBA", "1/4 MAX LBA", "MIN LBA" };

        /// <summary>
        /// An empty parameter array means the case asks for no input before running.
        /// </summary>
        public static readonly TcgTestCase ENTERPRISE_SSC_DISCOVERY = new("Discover if Device supports Enterprise SSC", []);
        public static readonly TcgTestCase TEST_OWNERSHIP_WITH_MSID = new("Use MSID to Test Ownership", []);
        public static readonly TcgTestCase TAKE_OWNERSHIP = new("Take Ownership of the Device",
            [
                new("Set Owner PIN", typeof(string))
            ]);
        public static readonly TcgTestCase TEST_OWNERSHIP = new("Test Ownership of the Device",
            [
                new("Verify Owner PIN", typeof(string))
            ]);
        public static readonly TcgTestCase ACTIVATE_AND_ENROLL = new("Set BandMaster and EraseMaster PINs",
            new TcgTestCaseParameter[]{
                new("Set BandMaster0 PIN", typeof(string)),
                new("Set BandMaster1 PIN", typeof(string)),
                new("Set EraseMaster PIN", typeof(string))
            });
        public static readonly TcgTestCase ACTIVATE_AND_ENROLL_BAND1 = new("Set BandMaster1 PIN",
            new TcgTestCaseParameter[]{
                new("Set BandMaster1 PIN", typeof(string))
            });
        /// <summary>
        /// The parameters form two ordered groups: a BandMaster0 PIN with four Global Range flags,
        /// then a BandMaster1 PIN with Band1 start and end choices and two flags. Each PIN comes
        /// before the settings it accompanies.
        /// </summary>
        public static readonly TcgTestCase CONFIGURE_LOCKING_RANGES = new("Configure the Locking Ranges",
            new TcgTestCaseParameter[]{
                new("Verify BandMaster0 PIN", typeof(string)), // Set Global Range
                new("Set Global Range ReadLockEnabled", typeof(bool)),
                new("Set Global Range WriteLockEnabled", typeof(bool)),
                new("Set Global Range ReadLocked", typeof(bool)),
                new("Set Global Range WriteLocked", typeof(bool)),
                new("Verify BandMaster1 PIN", typeof(string)), // Set Band1 Range
                new("Set Band1 Start LBA", typeof(string[]), RANGE_OPTIONS),
                new("Set Band1 End LBA", typeof(string[]), RANGE_OPTIONS),
                new("Set Band1 ReadLockEnabled", typeof(bool)),
                new("Set Band1 WriteLockEnabled", typeof(bool))
            });
        /// <summary>
        /// Both BandMaster PINs are requested so the settings of the global range and Band1 can
        /// each be read.
        /// </summary>
        public static readonly TcgTestCase GET_LOCKING_RANGES_SETTINGS = new("Get Settings of All Locking Ranges",
            new TcgTestCaseParameter[]{
                new("Verify BandMaster0 PIN", typeof(string)),
                new("Verify BandMaster1 PIN", typeof(string))
            });
        public static readonly TcgTestCase LOCK_UNLOCK = new("Lock and Unlock the Device", 
            [ 
                new("Verify BandMaster1 PIN", typeof(string))
            ]);
        public static readonly TcgTestCase REPURPOSE_AND_EOL = new("Erase Bands to Repurpose or End of Life", 
            [
                new("Verify EraseMaster PIN", typeof(string))
            ]);
        /// <summary>
        /// Asks for the Owner and EraseMaster PINs but not the BandMaster PINs, even though the
        /// description also resets the bands.
        /// </summary>
        public static readonly TcgTestCase RESTORE_TO_MSID = new("Reset owner, Bands, and EraseMaster to MSID",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string)),
                new("Verify EraseMaster PIN", typeof(string))
            });
        /// <summary>
        /// Each Get case takes only authentication inputs, and its Set counterpart adds a single
        /// Enable/Disable bool.
        /// </summary>
        public static readonly TcgTestCase GET_IBM_DIAGNOSTICS_PORT = new("Get Diagnostics Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string)),
                new("Verify Makers Authority", typeof(string))
            });
        public static readonly TcgTestCase SET_IBM_DIAGNOSTICS_PORT = new("Set Diagnostics Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string)),
                new("Verify Makers Authority", typeof(string)),
                new("Enable/Disable", typeof(bool))
            });
        public static readonly TcgTestCase GET_IBM_FW_DOWNLOAD_PORT = new("Get Firmware Download Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string))
            });
        public static readonly TcgTestCase SET_IBM_FW_DOWNLOAD_PORT = new("Set Firmware Download Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string)),
                new("Enable/Disable", typeof(bool))
            });
        public static readonly TcgTestCase GET_IBM_STATE_DUMP_PORT = new("Get State Dump Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string))
            });
        public static readonly TcgTestCase SET_IBM_STATE_DUMP_PORT = new("Set State Dump Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string)),
                new("Enable/Disable", typeof(bool))
            });
        public static readonly TcgTestCase GET_IBM_CHANGE_DEFN_PORT = new("Get Chagne Defn Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string))
            });
        public static readonly TcgTestCase SET_IBM_CHANGE_DEFN_PORT = new("Set Chagne Defn Port",
            new TcgTestCaseParameter[]{
                new("Verify Owner PIN", typeof(string)),
                new("Enable/Disable", typeof(bool))
            });

        /// <summary>
        /// Forwards the display string and parameter array to the base constructor. Because the
        /// constructor is private, no other code can add cases.
        /// </summary>
        private TcgTestCase(string testCase, TcgTestCaseParameter[] parameters) : base(testCase, parameters) { }

        /// <summary>
        /// Return a list of the TCG test cases
        /// </summary>
        public static List<TcgTestCase> GetTestCases() {
            // A new list is built on every call, so changing the list leaves the catalogue
            // untouched. Its elements are still the shared static instances.
            List<TcgTestCase> returnList = [];
            foreach (var originalValue in keyInstance.Values) {
                // The cast assumes every value stored in keyInstance is a TcgTestCase.
                returnList.Add((TcgTestCase)originalValue);
            }
            return returnList;
        }
    }

    /// <summary>
    /// A test case parameter for the TCG device
    /// </summary>
    public class TcgTestCaseParameter
    {
        public string ParameterName { get; private set; }
        public Type ParameterType { get; private set; }
        /// <summary>
        /// Null until SetValue is called, because neither constructor assigns it.
        /// </summary>
        public Object? ParameterValue { get; private set; }
        /// <summary>
        /// Null for plain string and bool inputs. It is set only through the three-argument
        /// constructor, which is used for choice lists.
        /// </summary>
        public string[]? ParameterOptions { get; private set; }

        public TcgTestCaseParameter(string parameterName, Type parameterType)
        {
            ParameterName = parameterName;
            ParameterType = parameterType;
            ParameterOptions = null;
        }

        /// <summary>
        /// Keeps the caller's array reference rather than copying it, so parameters built with
        /// RANGE_OPTIONS point at that same static array.
        /// </summary>
        public TcgTestCaseParameter(string parameterName, Type parameterType, string[] parameterOptions)
        {
            ParameterName = parameterName;
            ParameterType = parameterType;
            ParameterOptions = parameterOptions;
        }

        /// <summary>
        /// Accepts any object without checking it against ParameterType. Since the parameters
        /// belong to shared static test cases, a stored value stays on that instance for every
        /// later user.
        /// </summary>
        public void SetValue(object value)
        {
            ParameterValue = value;
        }
    }
}
