/*
 * Runs one selected TCG Enterprise test case against a storage device and writes each step to the
 * device's report window. Go picks a private routine from the test case value. Each routine
 * rejects SATA devices, casts to SasDevice, and opens a session on the Admin or Locking security
 * provider. It then authenticates one or more authorities, issues Get, Set, PIN or erase methods,
 * and ends the session. Inputs are read by position from the test case's Value list, and string
 * PINs are turned into bytes with UTF-8. Method objects take ComID, HSN and TSN from td.TCGState,
 * so they are built between a session start and its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObsaTec.MediaIO;
using ObsaTec.SAS;
using ObsaTec.SAS.TCG;
using ObsaTec.TCG.DataEncoding;
using ObsaTec.TCG.UI;
using System.Drawing;
using ObsaTec.Helpers;

namespace ObsaTec.TCG.UI
{
    /// <summary>
    /// Binds one device to one test case. Go is the only public entry point, and each call runs the
    /// whole routine again with fresh sessions. Apart from the two fields and whatever the device's
    /// TCGState holds, nothing is kept between calls.
    /// </summary>
    public class ExecuteTcgTestCase
    {
        /// <summary>
        /// Device every routine acts on. Routines cast it to SasDevice after the SATA check, while
        /// the sequential I/O in _DoLockUnlock is given this field uncast.
        /// </summary>
        private TestDevice _td;
        /// <summary>
        /// Picks the routine in Go and supplies its inputs through Value by index. The meaning of
        /// each index differs per case: for CONFIGURE_LOCKING_RANGES index 0 is the BandMaster 0
        /// PIN and index 5 the BandMaster 1 PIN, while for LOCK_UNLOCK index 0 is the BandMaster 1
        /// PIN.
        /// </summary>
        private TcgTestCase _tc;

        /// <summary>
        /// Stores both arguments without checking them, so a bad device or test case only shows up
        /// when Go runs.
        /// </summary>
        public ExecuteTcgTestCase(TestDevice testDevice, TcgTestCase testCase)
        {
            _td = testDevice;
            _tc = testCase;
        }

        /// <summary>
        /// Compares _tc against each known case in turn and runs the first match. A value that
        /// matches none of the branches does nothing and returns without any message. The port
        /// cases build their authority and PIN lists inline instead of calling a dedicated routine.
        /// </summary>
        public void Go()
        {
            if (_tc == TcgTestCase.ENTERPRISE_SSC_DISCOVERY)
            {
                _DoLevel0Discovery();
            }
            else if (_tc == TcgTestCase.TEST_OWNERSHIP_WITH_MSID)
            {
                _DoTestOwnershipWithMSID();
            }
            else if (_tc == TcgTestCase.TAKE_OWNERSHIP)
            {
                _DoTakeOwnership();
            }
            else if (_tc == TcgTestCase.TEST_OWNERSHIP)
            {
                _DoTestOwnership();
            }
            else if (_tc == TcgTestCase.ACTIVATE_AND_ENROLL)
            {
                _DoActivateEnroll();
            }
            else if (_tc == TcgTestCase.ACTIVATE_AND_ENROLL_BAND1)
            {
                _DoActivateEnrollBand1();
            }
            else if (_tc == TcgTestCase.CONFIGURE_LOCKING_RANGES)
            {
                _DoSetLockingRanges();
            }
            else if (_tc == TcgTestCase.GET_LOCKING_RANGES_SETTINGS)
            {
                _DoGetLockingRanges();
            }
            else if (_tc == TcgTestCase.LOCK_UNLOCK)
            {
                _DoLockUnlock();
            }
            else if (_tc == TcgTestCase.REPURPOSE_AND_EOL)
            {
                _DoRepurpose();
            }
            else if (_tc == TcgTestCase.RESTORE_TO_MSID)
            {
                _DoRestoreMSid();
            }
            else if (_tc == TcgTestCase.GET_IBM_DIAGNOSTICS_PORT || _tc == TcgTestCase.GET_IBM_FW_DOWNLOAD_PORT || _tc == TcgTestCase.GET_IBM_STATE_DUMP_PORT || _tc == TcgTestCase.GET_IBM_CHANGE_DEFN_PORT)
            {
                // Maps the four GET port cases to their port rows. Any case that reaches this
                // branch and is not one of the first three falls through to CHANGE_DEFN_PORT,
                // which here can only be GET_IBM_CHANGE_DEFN_PORT.
                TableDefaultRowUID portRowUid = _tc == TcgTestCase.GET_IBM_DIAGNOSTICS_PORT ? IBM.PortLocking.DIAGNOSTIC_PORT : _tc == TcgTestCase.GET_IBM_FW_DOWNLOAD_PORT ? IBM.PortLocking.FW_DOWNLOAD_PORT : _tc == TcgTestCase.GET_IBM_STATE_DUMP_PORT ? IBM.PortLocking.STATE_DUMP_PORT : IBM.PortLocking.CHANGE_DEFN_PORT;
                // Index 0 holds the SID PIN. Unlike the other routines, there is no ParameterType
                // check here, so a value that is not a string fails at the cast with
                // InvalidCastException.
                TcgTestCaseParameter sidTestCaseParam = _tc.Value[0];
                List<AuthorityUID> authorityList = new List<AuthorityUID>();
                List<string> pins = new List<string>();
                // Authorities and PINs are built as parallel lists. _GetColumnValue authenticates
                // them pairwise in list order and throws ArgumentException if the two counts
                // differ.
                authorityList.Add(AuthorityUID.SID);
                pins.Add((string)sidTestCaseParam.ParameterValue);
                // Only the diagnostics port adds MAKER_FENLAVAN as a second authority. Its PIN
                // comes from index 1, in the same order as the authority list.
                if (_tc == TcgTestCase.GET_IBM_DIAGNOSTICS_PORT)
                {
                    TcgTestCaseParameter makerTestCaseParam = _tc.Value[1];
                    authorityList.Add(AuthorityUID.MAKER_FENLAVAN);
                    pins.Add((string)makerTestCaseParam.ParameterValue);
                }
                // Reads the PortLocked column of the chosen port row. The result is decoded as a
                // bool and only printed.
                _GetColumnValue(portRowUid, "PortLocked", authorityList, pins);
            }
            else if (_tc == TcgTestCase.SET_IBM_DIAGNOSTICS_PORT || _tc == TcgTestCase.SET_IBM_FW_DOWNLOAD_PORT || _tc == TcgTestCase.SET_IBM_STATE_DUMP_PORT || _tc == TcgTestCase.SET_IBM_CHANGE_DEFN_PORT)
            {
                // Same mapping as the GET branch, applied to the four SET cases.
                TableDefaultRowUID portRowUid = _tc == TcgTestCase.SET_IBM_DIAGNOSTICS_PORT ? IBM.PortLocking.DIAGNOSTIC_PORT : _tc == TcgTestCase.SET_IBM_FW_DOWNLOAD_PORT ? IBM.PortLocking.FW_DOWNLOAD_PORT : _tc == TcgTestCase.SET_IBM_STATE_DUMP_PORT ? IBM.PortLocking.STATE_DUMP_PORT : IBM.PortLocking.CHANGE_DEFN_PORT;
                TcgTestCaseParameter sidTestCaseParam = _tc.Value[0];
                // Starts as false and is always overwritten by one of the two branches below.
                bool portLocked = false;
                List<AuthorityUID> authorityList = new List<AuthorityUID>();
                List<string> pins = new List<string>();
                authorityList.Add(AuthorityUID.SID);
                pins.Add((string)sidTestCaseParam.ParameterValue);

                if (_tc == TcgTestCase.GET_IBM_DIAGNOSTICS_PORT || _tc == TcgTestCase.SET_IBM_DIAGNOSTICS_PORT)
                {
                    // for Diagnostics port we need 3 params
                    TcgTestCaseParameter makerTestCaseParam = _tc.Value[1];
                    TcgTestCaseParameter portLockedTestCaseParam = _tc.Value[2];
                    authorityList.Add(AuthorityUID.MAKER_FENLAVAN);
                    pins.Add((string)makerTestCaseParam.ParameterValue);
                    // Unboxing cast: the stored value must be a boxed bool, or
                    // InvalidCastException is thrown.
                    portLocked = (bool)portLockedTestCaseParam.ParameterValue;
                }
                else
                {
                    // for other ports there are only 2 params.
                    TcgTestCaseParameter portLockedTestCaseParam = _tc.Value[1];
                    // For the non-diagnostics ports the locked flag sits at index 1, right after
                    // the SID PIN. For example, SET_IBM_FW_DOWNLOAD_PORT uses Value[0] for the SID
                    // PIN and Value[1] for the flag.
                    portLocked = (bool)portLockedTestCaseParam.ParameterValue;
                }

                // The flag is passed as object, so SetMethod receives a boxed bool for the
                // PortLocked column.
                _SetColumnValue(portRowUid, "PortLocked", authorityList, pins, portLocked);
            }
        }

        /// <summary>
        /// Needs no session or PIN. It runs Level 0 discovery and then the TPer properties query,
        /// and each step prints its header, runs, and prints its results in that order.
        /// </summary>
        private void _DoLevel0Discovery()
        {
            // Every routine opens with this check. Only non-SATA devices go on, and the cast below
            // relies on it.
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                // Throws InvalidCastException if a non-SATA device is not a SasDevice.
                SasDevice td = (SasDevice)_td;

                Level0Discovery l0d = new Level0Discovery(td);
                l0d.PrintHeader();
                l0d.Run();
                l0d.PrintResults();

                GetTPerProperties gtp = new GetTPerProperties(td);
                gtp.PrintHeader();
                gtp.Run();
                gtp.PrintResults();
            }
        }

        /// <summary>
        /// Reads the SID authority's PIN on the Admin SP, then tries to authenticate as SID with
        /// td.TCGState.GetSID(). Success prints the green banner and failure prints the red one.
        /// The session is ended on every path that does not throw.
        /// </summary>
        private void _DoTestOwnershipWithMSID()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);

                // When no PIN comes back, the session is closed and neither banner is printed.
                if (!_DoGetPin(td, AuthorityUID.SID))
                {
                    _DoEndSession(td);
                    return;
                }

                td.ReportWindow.AppendLine(Environment.NewLine + Environment.NewLine);

                // Uses the value GetSID returns after the PIN read above as the SID credential.
                if (!_DoAuthenticate(td, AuthorityUID.SID, td.TCGState.GetSID()))
                {
                    td.ReportWindow.AppendText("********************************" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    td.ReportWindow.AppendText("*  SID Authority is not MSID!  *" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    td.ReportWindow.AppendText("*  A host has taken ownership  *" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    td.ReportWindow.AppendText("*  of the storage device.      *" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    td.ReportWindow.AppendText("********************************" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    td.ReportWindow.AppendLine();
                    _DoEndSession(td);
                    return;
                }

                td.ReportWindow.AppendText("****************************" + Environment.NewLine, FontStyle.Bold, Color.Green);
                td.ReportWindow.AppendText("*  SID Authority is MSID.  *" + Environment.NewLine, FontStyle.Bold, Color.Green);
                td.ReportWindow.AppendText("*  No host has ownership   *" + Environment.NewLine, FontStyle.Bold, Color.Green);
                td.ReportWindow.AppendText("*  of the storage device.  *" + Environment.NewLine, FontStyle.Bold, Color.Green);
                td.ReportWindow.AppendText("****************************" + Environment.NewLine, FontStyle.Bold, Color.Green);
                td.ReportWindow.AppendLine();

                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Authenticates as SID using the value from GetSID after the PIN read, then sets the SID
        /// PIN to the string at index 0. Either failure ends the session before any PIN changes.
        /// </summary>
        private void _DoTakeOwnership()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);
                if (!_DoGetPin(td, AuthorityUID.SID))
                {
                    _DoEndSession(td);
                    return;
                }

                if (!_DoAuthenticate(td, AuthorityUID.SID, td.TCGState.GetSID()))
                {
                    _DoEndSession(td);
                    return;
                }

                TcgTestCaseParameter newPinParam = _tc.Value[0];

                // The type is checked before the cast, so a wrong type gives an
                // ApplicationException with this message instead of InvalidCastException. A type
                // mismatch throws while the session is still open.
                if (newPinParam.ParameterType != typeof(string))
                    throw new ApplicationException("New PIN must be of type System.String!");

                byte[] newPin = ((string)newPinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                // The bool returned by _DoSetPin is not used; the outcome appears only in the
                // printed results.
                _DoSetPin(td, AuthorityUID.SID, newPin);
                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Authenticates as SID with the PIN given at index 0. The pass or fail result is only
        /// printed, and the session is ended either way.
        /// </summary>
        private void _DoTestOwnership()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);

                TcgTestCaseParameter pinParam = _tc.Value[0];

                if (pinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] pin = ((string)pinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                _DoAuthenticate(td, AuthorityUID.SID, pin);
                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Reads the SID PIN on the Admin SP, then switches to the Locking SP. There it
        /// authenticates BandMaster 0, BandMaster 1 and EraseMaster in turn, each with the GetSID
        /// value, and gives each a new PIN from indexes 0, 1 and 2. A failed authentication ends
        /// the session and stops, so PINs set earlier in the run stay changed.
        /// </summary>
        private void _DoActivateEnroll()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);

                if (!_DoGetPin(td, AuthorityUID.SID))
                {
                    _DoEndSession(td);
                    return;
                }

                // A session is opened against one security provider, so reaching the Locking SP
                // needs a new session. The GetSID value read here is carried across.
                _DoEndSession(td);
                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                // BandMaster 0 must still accept the GetSID value; otherwise nothing is changed.
                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_0, td.TCGState.GetSID()))
                {
                    _DoEndSession(td);
                    return;
                }

                TcgTestCaseParameter newBm0PinParam = _tc.Value[0];

                if (newBm0PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("New PIN must be of type System.String!");

                byte[] newBm0Pin = ((string)newBm0PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                _DoSetPin(td, AuthorityUID.BANDMASTER_0, newBm0Pin);

                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_1, td.TCGState.GetSID()))
                {
                    _DoEndSession(td);
                    return;
                }

                // This variable is reused and now holds the BandMaster 1 PIN from index 1.
                newBm0PinParam = _tc.Value[1];

                if (newBm0PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("New PIN must be of type System.String!");

                byte[] newBm1Pin = ((string)newBm0PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                _DoSetPin(td, AuthorityUID.BANDMASTER_1, newBm1Pin);

                if (!_DoAuthenticate(td, AuthorityUID.ERASEMASTER, td.TCGState.GetSID()))
                {
                    _DoEndSession(td);
                    return;
                }

                // Index 2 supplies the EraseMaster PIN, the last of the three set by this routine.
                TcgTestCaseParameter newEmPinParam = _tc.Value[2];

                if (newEmPinParam.ParameterType != typeof(string))
                    throw new ApplicationException("New PIN must be of type System.String!");

                byte[] newEmPin = ((string)newEmPinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                _DoSetPin(td, AuthorityUID.ERASEMASTER, newEmPin);
                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Narrower form of _DoActivateEnroll that only sets BandMaster 1. Its new PIN comes from
        /// index 0 instead of index 1.
        /// </summary>
        private void _DoActivateEnrollBand1()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);

                if (!_DoGetPin(td, AuthorityUID.SID))
                {
                    _DoEndSession(td);
                    return;
                }

                _DoEndSession(td);
                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_1, td.TCGState.GetSID()))
                {
                    _DoEndSession(td);
                    return;
                }

                TcgTestCaseParameter newBm0PinParam = _tc.Value[0];

                if (newBm0PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("New PIN must be of type System.String!");

                byte[] newBm1Pin = ((string)newBm0PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                _DoSetPin(td, AuthorityUID.BANDMASTER_1, newBm1Pin);
                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Inputs by index: 0 is the BandMaster 0 PIN, 1 to 4 are the global range ReadLocked,
        /// WriteLocked, ReadLockEnabled and WriteLockEnabled flags, 5 is the BandMaster 1 PIN, 6
        /// and 7 are the band 1 start and end, and 8 and 9 are the band 1 lock enables. Everything
        /// runs in one Locking SP session, with BandMaster 0 handling the global range and
        /// BandMaster 1 handling band 1.
        /// </summary>
        private void _DoSetLockingRanges()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                TcgTestCaseParameter Bm0PinParam = _tc.Value[0];

                if (Bm0PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] Bm0Pin = ((string)Bm0PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_0, Bm0Pin))
                {
                    _DoEndSession(td);
                    return;
                }

                // Reads the global range before any change so the report shows the starting state.
                GetLockingSettings gls_Bm0Pre_Global = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_GLOBAL_RANGE);
                DoGetMethod<GetLockingSettings, GetLockingSettingsResults> dgms_Bm0Pre_Global = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm0Pre_Global);
                dgms_Bm0Pre_Global.PrintHeader();
                dgms_Bm0Pre_Global.Run();
                dgms_Bm0Pre_Global.PrintResults();

                TcgTestCaseParameter rdlockedParam = _tc.Value[1];

                if (rdlockedParam.ParameterType != typeof(bool))
                    throw new ApplicationException("Must be of type System.Boolean!");

                // Unboxing cast; the ParameterType check above guarantees it is a bool.
                bool rdlocked = (bool)rdlockedParam.ParameterValue;

                TcgTestCaseParameter wrlockedParam = _tc.Value[2];

                if (wrlockedParam.ParameterType != typeof(bool))
                    throw new ApplicationException("Must be of type System.Boolean!");

                bool wrlocked = (bool)wrlockedParam.ParameterValue;

                TcgTestCaseParameter rdlockEnabledParam = _tc.Value[3];

                if (rdlockEnabledParam.ParameterType != typeof(bool))
                    throw new ApplicationException("Must be of type System.Boolean!");

                bool rdlockEnabled = (bool)rdlockEnabledParam.ParameterValue;

                TcgTestCaseParameter wrlockEnabledParam = _tc.Value[4];

                if (wrlockEnabledParam.ParameterType != typeof(bool))
                    throw new ApplicationException("Must be of type System.Boolean!");

                bool wrlockEnabled = (bool)wrlockEnabledParam.ParameterValue;

                // The four flags go to the global range in the order read locked, write locked,
                // read lock enabled, write lock enabled.
                SetGlobalRangeLocks sgrl_Bm0Pre_Global = new SetGlobalRangeLocks(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN,
                    rdlocked, wrlocked, rdlockEnabled, wrlockEnabled);
                DoSetMethod<SetGlobalRangeLocks, SetMethodResults> dsm_Bm0Pre_Global = new DoSetMethod<SetGlobalRangeLocks, SetMethodResults>(td, sgrl_Bm0Pre_Global);
                dsm_Bm0Pre_Global.PrintHeader();
                dsm_Bm0Pre_Global.Run();
                dsm_Bm0Pre_Global.PrintResults();

                // Fresh objects read the global range again to show the effect of the Set.
                gls_Bm0Pre_Global = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_GLOBAL_RANGE);
                dgms_Bm0Pre_Global = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm0Pre_Global);
                dgms_Bm0Pre_Global.PrintHeader();
                dgms_Bm0Pre_Global.Run();
                dgms_Bm0Pre_Global.PrintResults();

                TcgTestCaseParameter Bm1PinParam = _tc.Value[5];

                if (Bm1PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] Bm1Pin = ((string)Bm1PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                // BandMaster 1 is authenticated in the same session, with no end and restart in
                // between.
                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_1, Bm1Pin))
                {
                    _DoEndSession(td);
                    return;
                }

                // Compute start, length, enableRead, enableWrite
                ulong rangeStart, rangeLength, rangeEnd;

                // The start can be one of the parameter's named options or a decimal LBA string.
                // If it is neither, the code below throws.
                TcgTestCaseParameter startLbaParam = _tc.Value[6];
                rangeStart = 0;

                // The membership test ignores case, but the branches below compare exactly. An
                // option that matches none of indexes 1 to 5 exactly, including option 0, leaves
                // the factor at 0.0 and the start at LBA 0.
                if (startLbaParam.ParameterOptions.Any(a => a.Equals((string)startLbaParam.ParameterValue, StringComparison.InvariantCultureIgnoreCase)))
                {
                    double scaleFactor = 0.0;

                    if (((string)startLbaParam.ParameterValue).Equals(startLbaParam.ParameterOptions[1]))
                        scaleFactor = 1.0;
                    else if (((string)startLbaParam.ParameterValue).Equals(startLbaParam.ParameterOptions[2]))
                        scaleFactor = 0.75;
                    else if (((string)startLbaParam.ParameterValue).Equals(startLbaParam.ParameterOptions[3]))
                        scaleFactor = 0.5;
                    else if (((string)startLbaParam.ParameterValue).Equals(startLbaParam.ParameterOptions[4]))
                        scaleFactor = 0.25;
                    else if (((string)startLbaParam.ParameterValue).Equals(startLbaParam.ParameterOptions[5]))
                        scaleFactor = 0.0;

                    // The cast truncates the fraction. For example, MaxLBA 999 with option 2 gives
                    // 999 × 0.75 = 749.25, so the start is 749.
                    rangeStart = (ulong)(_td.LogicalCapacity.MaxLBA * scaleFactor);
                }
                else
                    if (!ulong.TryParse((string)startLbaParam.ParameterValue, out rangeStart))
                    {
                        // Reached only when the text is not an option and ulong.TryParse rejects
                        // it, for example "12.5" or "-3".
                        string msg = string.Format("{0} must be a number.  The value was {1}.", startLbaParam.ParameterName, ((string)startLbaParam.ParameterValue));
                        throw new ApplicationException(msg);
                    }

                // End LBA, parsed with the same option scale and number rules as the start.
                TcgTestCaseParameter endLbaParam = _tc.Value[7];
                rangeEnd = 0;

                if (endLbaParam.ParameterOptions.Any(a => a.Equals((string)endLbaParam.ParameterValue, StringComparison.InvariantCultureIgnoreCase)))
                {
                    double scaleFactor = 0.0;

                    if (((string)endLbaParam.ParameterValue).Equals(endLbaParam.ParameterOptions[1]))
                        scaleFactor = 1.0;
                    else if (((string)endLbaParam.ParameterValue).Equals(endLbaParam.ParameterOptions[2]))
                        scaleFactor = 0.75;
                    else if (((string)endLbaParam.ParameterValue).Equals(endLbaParam.ParameterOptions[3]))
                        scaleFactor = 0.5;
                    else if (((string)endLbaParam.ParameterValue).Equals(endLbaParam.ParameterOptions[4]))
                        scaleFactor = 0.25;
                    else if (((string)endLbaParam.ParameterValue).Equals(endLbaParam.ParameterOptions[5]))
                        scaleFactor = 0.0;

                    // Same truncation as the start. For example, MaxLBA 999 with option 3 gives
                    // 499.5, so the end is 499.
                    rangeEnd = (ulong)(_td.LogicalCapacity.MaxLBA * scaleFactor);
                }
                else
                    if (!ulong.TryParse((string)endLbaParam.ParameterValue, out rangeEnd))
                    {
                        string msg = string.Format("{0} must be a number.  The value was {1}.", endLbaParam.ParameterName, ((string)endLbaParam.ParameterValue));
                        throw new ApplicationException(msg);
                    }
                
                // Only the end is checked against the device's MaxLBA here.
                if(rangeEnd > _td.LogicalCapacity.MaxLBA)
                {
                    string msg = string.Format("{0} must be less than or equal to the max LBA {1}.", endLbaParam.ParameterName, _td.LogicalCapacity.MaxLBA);
                    throw new ApplicationException(msg);
                }

                rangeLength = 0;

                // The end is inclusive: start 100 and end 199 give length 100. When the end is
                // below the start, for example start 100 and end 40, the length is 100 − 40 + 1 =
                // 61 while rangeStart is still sent unchanged.
                if (rangeEnd >= rangeStart)
                    rangeLength = rangeEnd - rangeStart + 1;
                else
                    rangeLength = rangeStart - rangeEnd + 1;

                TcgTestCaseParameter readLockEnabledParam = _tc.Value[8];

                if (readLockEnabledParam.ParameterType != typeof(bool))
                    throw new ApplicationException("Must be of type System.Boolean!");

                // This overwrites the variables used for the global range. Those values were
                // already sent, so reusing them only affects band 1.
                rdlockEnabled = (bool)readLockEnabledParam.ParameterValue;

                TcgTestCaseParameter writeLockEnabledParam = _tc.Value[9];

                if (writeLockEnabledParam.ParameterType != typeof(bool))
                    throw new ApplicationException("Must be of type System.Boolean!");

                wrlockEnabled = (bool)writeLockEnabledParam.ParameterValue;

                // Writes the band 1 start, length and lock enables in the session already
                // authenticated as BandMaster 1.
                SetBand1 sb1 = new SetBand1(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, rangeStart, rangeLength, rdlockEnabled, wrlockEnabled);
                DoSetMethod<SetBand1, SetMethodResults> dsm_Bm1Pre_Global = new DoSetMethod<SetBand1, SetMethodResults>(td, sb1);
                dsm_Bm1Pre_Global.PrintHeader();
                dsm_Bm1Pre_Global.Run();
                dsm_Bm1Pre_Global.PrintResults();

                // Reads band 1 back so its new settings appear in the report.
                gls_Bm0Pre_Global = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                dgms_Bm0Pre_Global = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm0Pre_Global);
                dgms_Bm0Pre_Global.PrintHeader();
                dgms_Bm0Pre_Global.Run();
                dgms_Bm0Pre_Global.PrintResults();

                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Read-only report: BandMaster 0 (index 0) reads the global range, then BandMaster 1
        /// (index 1) reads band 1, both in one Locking SP session.
        /// </summary>
        private void _DoGetLockingRanges()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                TcgTestCaseParameter Bm0PinParam = _tc.Value[0];

                if (Bm0PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] Bm0Pin = ((string)Bm0PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_0, Bm0Pin))
                {
                    _DoEndSession(td);
                    return;
                }

                GetLockingSettings gls_Bm0 = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_GLOBAL_RANGE);
                DoGetMethod<GetLockingSettings, GetLockingSettingsResults> dgms_Bm0 = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm0);
                dgms_Bm0.PrintHeader();
                dgms_Bm0.Run();
                dgms_Bm0.PrintResults();

                TcgTestCaseParameter Bm1PinParam = _tc.Value[1];

                if (Bm1PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] Bm1Pin = ((string)Bm1PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_1, Bm1Pin))
                {
                    _DoEndSession(td);
                    return;
                }

                gls_Bm0 = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                dgms_Bm0 = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm0);
                dgms_Bm0.PrintHeader();
                dgms_Bm0.Run();
                dgms_Bm0.PrintResults();

                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Locks band 1 for read and write, ends the session, and writes and reads every LBA of the
        /// band. It then reopens a session, unlocks the band, and repeats the same write and read
        /// pass so both outcomes appear in the report. Index 0 holds the BandMaster 1 PIN, which is
        /// used for both sessions.
        /// </summary>
        private void _DoLockUnlock()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                TcgTestCaseParameter Bm1PinParam = _tc.Value[0];

                if (Bm1PinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] Bm1Pin = ((string)Bm1PinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_1, Bm1Pin))
                {
                    _DoEndSession(td);
                    return;
                }

                GetLockingSettings gls_Bm1Pre = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                DoGetMethod<GetLockingSettings, GetLockingSettingsResults> dgms_Bm1Pre = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm1Pre);
                dgms_Bm1Pre.PrintHeader();
                dgms_Bm1Pre.Run();
                dgms_Bm1Pre.PrintResults();

                // First throws InvalidOperationException if no RangeLength entry exists. A zero
                // length ends the session before throwing, so no I/O range is ever built from it.
                if (Convert.ToUInt64(dgms_Bm1Pre.Results.ReturnData.Parameters.First(r => r.Name.Equals("RangeLength", StringComparison.InvariantCultureIgnoreCase)).Value) == 0)
                {
                    _DoEndSession(td);
                    throw new ApplicationException("Band 1 RangeLength is zero, so there is no range to access.");
                }

                // Passes true for both lock flags of band 1. The band 1 read right after shows the
                // result.
                SetBand1Locks b1l = new SetBand1Locks(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, true, true);
                DoSetMethod<SetBand1Locks, SetMethodResults> dsm_Bm1 = new DoSetMethod<SetBand1Locks, SetMethodResults>(td, b1l);
                dsm_Bm1.PrintHeader();
                dsm_Bm1.Run();
                dsm_Bm1.PrintResults();

                gls_Bm1Pre = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                dgms_Bm1Pre = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm1Pre);
                dgms_Bm1Pre.PrintHeader();
                dgms_Bm1Pre.Run();
                dgms_Bm1Pre.PrintResults();

                // The session is closed before media I/O. The band 1 settings just read stay in
                // dgms_Bm1Pre for use below.
                _DoEndSession(td);

                GetLockingSettingsResults rangeSettings = dgms_Bm1Pre.Results.ReturnData;

                TcgNameValuePair rangeStartPair = rangeSettings.Parameters.First(r => r.Name.Equals("RangeStart", StringComparison.InvariantCultureIgnoreCase));
                TcgNameValuePair rangeLengthPair = rangeSettings.Parameters.First(r => r.Name.Equals("RangeLength", StringComparison.InvariantCultureIgnoreCase));

                // The value taken from the pair replaces the created instance. Casting through
                // dynamic converts according to the value's actual runtime type.
                dynamic valueObj = Activator.CreateInstance(rangeStartPair.ValueType);
                valueObj = rangeStartPair.Value;
                ulong rangeStart = (ulong)valueObj;

                valueObj = Activator.CreateInstance(rangeLengthPair.ValueType);
                valueObj = rangeLengthPair.Value;
                // RangeLength counts LBAs from RangeStart inclusive, so start 1000 with length 500
                // gives end 1499. A length of 0 is rejected before the lock, since the end would wrap.
                ulong rangeEnd = ((ulong)valueObj) + rangeStart - 1; // Needs decrement, because the start lba is included.

                // Both transfer bounds are 1, so every command moves the same fixed size across
                // the whole range.
                int minXfer = 1;
                int maxXfer = 1;
                // A single zero byte is the pattern and data comparison is off, so this pass
                // checks whether the commands are accepted, not the data.
                SequentialAccessParameters writeParam = new SequentialAccessParameters()
                {
                    MinLBA = rangeStart.ToString(),
                    MaxLBA = rangeEnd.ToString(),
                    MinXfer = minXfer.ToString(),
                    MaxXfer = maxXfer.ToString(),
                    AccessType = "Write",
                    Reverse = false,
                    SkipCount = "0",
                    DataPattern = new byte[1] { 0},
                    EnableDataCompare = false
                };
                // Gets the field _td, not the cast local; both refer to the same device.
                SequentialAccessIO writesIO = new SequentialAccessIO(_td, writeParam);
                writesIO.PrintHeader();
                writesIO.Run();
                writesIO.PrintResults();

                SequentialAccessParameters readParam = new SequentialAccessParameters()
                {
                    MinLBA = rangeStart.ToString(),
                    MaxLBA = rangeEnd.ToString(),
                    MinXfer = minXfer.ToString(),
                    MaxXfer = maxXfer.ToString(),
                    AccessType = "Read",
                    Reverse = false,
                    SkipCount = "0",
                    DataPattern = new byte[1] { 0 },
                    EnableDataCompare = false
                };
                SequentialAccessIO readsIO = new SequentialAccessIO(_td, readParam);
                readsIO.PrintHeader();
                readsIO.Run();
                readsIO.PrintResults();
                
                // A new Locking SP session is needed because the previous one ended before the
                // I/O.
                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                if (!_DoAuthenticate(td, AuthorityUID.BANDMASTER_1, Bm1Pin))
                {
                    _DoEndSession(td);
                    // On failure it returns before the unlock, so band 1 keeps the locks set
                    // earlier in this run.
                    return;
                }

                // Passes false for both flags to clear the locks set earlier in this routine.
                b1l = new SetBand1Locks(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, false, false);
                dsm_Bm1 = new DoSetMethod<SetBand1Locks, SetMethodResults>(td, b1l);
                dsm_Bm1.PrintHeader();
                dsm_Bm1.Run();
                dsm_Bm1.PrintResults();

                gls_Bm1Pre = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                dgms_Bm1Pre = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls_Bm1Pre);
                dgms_Bm1Pre.PrintHeader();
                dgms_Bm1Pre.Run();
                dgms_Bm1Pre.PrintResults();

                _DoEndSession(td);

                // Repeats the same write and read over the same range, now after the unlock, for
                // comparison with the locked pass.
                writeParam = new SequentialAccessParameters()
                {
                    MinLBA = rangeStart.ToString(),
                    MaxLBA = rangeEnd.ToString(),
                    MinXfer = minXfer.ToString(),
                    MaxXfer = maxXfer.ToString(),
                    AccessType = "Write",
                    Reverse = false,
                    SkipCount = "0",
                    DataPattern = new byte[1] {0},
                    EnableDataCompare = false
                };
                writesIO = new SequentialAccessIO(_td, writeParam);
                writesIO.PrintHeader();
                writesIO.Run();
                writesIO.PrintResults();

                readParam = new SequentialAccessParameters()
                {
                    MinLBA = rangeStart.ToString(),
                    MaxLBA = rangeEnd.ToString(),
                    MinXfer = minXfer.ToString(),
                    MaxXfer = maxXfer.ToString(),
                    AccessType = "Read",
                    Reverse = false,
                    SkipCount = "0",
                    DataPattern = new byte[1] { 0 },
                    EnableDataCompare = false
                };
                readsIO = new SequentialAccessIO(_td, readParam);
                readsIO.PrintHeader();
                readsIO.Run();
                readsIO.PrintResults();
            }
        }

        /// <summary>
        /// Authenticates EraseMaster with the PIN at index 0 on the Locking SP. It reads band 1,
        /// erases it, and reads it again so the report shows the settings before and after.
        /// </summary>
        private void _DoRepurpose()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                TcgTestCaseParameter emPinParam = _tc.Value[0];

                if (emPinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] emPin = ((string)emPinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                if (!_DoAuthenticate(td, AuthorityUID.ERASEMASTER, emPin))
                {
                    _DoEndSession(td);
                    return;
                }

                GetLockingSettings gls = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                DoGetMethod<GetLockingSettings, GetLockingSettingsResults> dgms = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls);
                dgms.PrintHeader();
                dgms.Run();
                dgms.PrintResults();

                // The erase goes through DoSetMethod but is decoded as EraseBandResults instead of
                // SetMethodResults.
                EraseBand eb = new EraseBand(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                DoSetMethod<EraseBand, EraseBandResults> dsms = new DoSetMethod<EraseBand, EraseBandResults>(td, eb);
                dsms.PrintHeader();
                dsms.Run();
                dsms.PrintResults();

                gls = new GetLockingSettings(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_BAND_1);
                dgms = new DoGetMethod<GetLockingSettings, GetLockingSettingsResults>(td, gls);
                dgms.PrintHeader();
                dgms.Run();
                dgms.PrintResults();

                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Reads SID's PIN on the Admin SP and authenticates as SID with the current owner PIN at
        /// index 0. It sets SID's PIN back to the GetSID value, then in a Locking SP session
        /// authenticates EraseMaster with index 1. Finally it erases the global range and sets
        /// EraseMaster's PIN to that same GetSID value.
        /// </summary>
        private void _DoRestoreMSid()
        {
            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);
                byte[] msid = td.TCGState.GetSID();
                if (!_DoGetPin(td, AuthorityUID.SID))
                {
                    _DoEndSession(td);
                    return;
                }

                TcgTestCaseParameter sidPinParam = _tc.Value[0];

                if (sidPinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] newSidPin = ((string)sidPinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                if (!_DoAuthenticate(td, AuthorityUID.SID, newSidPin))
                {
                    _DoEndSession(td);
                    return;
                }

                // GetSID is read again here, after _DoGetPin has run, and becomes SID's new PIN.
                _DoSetPin(td, AuthorityUID.SID, td.TCGState.GetSID());
                _DoEndSession(td);

                _DoStartSession(td, SecurityProviderUID.LOCKING_SPUID);

                TcgTestCaseParameter emPinParam = _tc.Value[1];

                if (emPinParam.ParameterType != typeof(string))
                    throw new ApplicationException("PIN must be of type System.String!");

                byte[] emPin = ((string)emPinParam.ParameterValue).ToByteArray(Encoding.UTF8);

                if (!_DoAuthenticate(td, AuthorityUID.ERASEMASTER, emPin))
                {
                    _DoEndSession(td);
                    return;
                }

                // The global range is erased before EraseMaster's PIN is reset, while the session
                // is still authenticated with the PIN from index 1.
                EraseBand eb_Pre = new EraseBand(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, TableDefaultRowUID.LOCKING_GLOBAL_RANGE);
                DoSetMethod<EraseBand, EraseBandResults> dsms_Pre = new DoSetMethod<EraseBand, EraseBandResults>(td, eb_Pre);
                dsms_Pre.PrintHeader();
                dsms_Pre.Run();
                dsms_Pre.PrintResults();

                // Same value as the SID reset above, so both authorities end up with one PIN.
                _DoSetPin(td, AuthorityUID.ERASEMASTER, td.TCGState.GetSID());
                _DoEndSession(td);
            }
        }

        #region Ports Locked/Unlocked
        /// <summary>
        /// Checks that the two list counts match before the SATA test. It then authenticates every
        /// authority in list order within one Admin SP session and reads a single column of the
        /// given row. The first failed authentication ends the session and returns without reading.
        /// </summary>
        private void _GetColumnValue(TableDefaultRowUID rowId, string columnName, List<AuthorityUID> authorizationIDs, List<string> pins)
        {
            if (authorizationIDs.Count != pins.Count)
                throw new ArgumentException("Auth Ids count is not matching with pins count");

            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;

                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);

                for (int i = 0; i < authorizationIDs.Count; i++)
                {
                    // The PIN at the same index as the authority is used, encoded with UTF-8.
                    byte[] Pin = pins[i].ToByteArray(Encoding.UTF8);
                    if (!_DoAuthenticate(td, authorizationIDs[i], Pin))
                    {
                        _DoEndSession(td);
                        return;
                    }
                }

                GetMethod gm = new GetMethod(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, rowId, columnName);
                // The result type fixes the column value as bool, which matches the PortLocked
                // callers in Go.
                DoGetMethod<GetMethod, GetMethodResults<bool>> dgm = new DoGetMethod<GetMethod, GetMethodResults<bool>>(td, gm, columnName);
                dgm.PrintHeader();
                dgm.Run();
                dgm.PrintResults();

                _DoEndSession(td);
            }
        }

        /// <summary>
        /// Same authentication order and checks as _GetColumnValue, but it writes value into the
        /// column. The finally block runs _DoEndSession on every exit from the try, including an
        /// exception thrown by the Set.
        /// </summary>
        private void _SetColumnValue(TableDefaultRowUID rowId, string columnName, List<AuthorityUID> authorizationIDs, List<string> pins, object value)
        {
            if (authorizationIDs.Count != pins.Count)
                throw new ArgumentException("Auth Ids count is not matching with pins count");

            if (_td.isSata())
                throw new NotSupportedException("SATA devices are not supported.");
            else
            {
                SasDevice td = (SasDevice)_td;
                _DoStartSession(td, SecurityProviderUID.ADMIN_SPUID);

                try
                {
                    for (int i = 0; i < authorizationIDs.Count; i++)
                    {
                        byte[] Pin = pins[i].ToByteArray(Encoding.UTF8);
                        if (!_DoAuthenticate(td, authorizationIDs[i], Pin))
                        {
                            _DoEndSession(td);
                            return;
                        }
                    }

                    // The object value is handed to SetMethod as is; Go passes a boxed bool.
                    SetMethod sm = new SetMethod(td.TCGState.ComID, td.TCGState.HSN, td.TCGState.TSN, rowId, columnName, value);
                    DoSetMethod<SetMethod, SetMethodResults> dsm = new DoSetMethod<SetMethod, SetMethodResults>(td, sm);
                    dsm.PrintHeader();
                    dsm.Run();
                    dsm.PrintResults();
                }
                finally
                {
                    _DoEndSession(td);
                }
            }
        }
        #endregion // Ports Locked

        #region Common Functions
        /// <summary>
        /// Runs one authentication, prints it, and returns IsAuthenticated. The cast throws for any
        /// non-SAS device, so callers pass only devices that cleared the SATA check.
        /// </summary>
        private bool _DoAuthenticate(TestDevice td, AuthorityUID authority, byte[] pin)
        {
            DoAuthenticate da_Authority = new DoAuthenticate((SasDevice)td, authority, pin);
            da_Authority.PrintHeader();
            da_Authority.Run();
            da_Authority.PrintResults();
            return da_Authority.Results.IsAuthenticated;
        }

        /// <summary>
        /// Reads an authority's PIN and returns false only when the result's PIN is null. Any
        /// non-null PIN counts as success. The callers then use td.TCGState.GetSID() instead of the
        /// returned PIN.
        /// </summary>
        private bool _DoGetPin(TestDevice td, AuthorityUID authority)
        {
            GetPIN gp_Authority = new GetPIN((SasDevice)td, authority);
            gp_Authority.PrintHeader();
            gp_Authority.Run();
            gp_Authority.PrintResults();

            if (gp_Authority.Results.GetSidResults.PIN == null)
                return false;
            return true;
        }

        /// <summary>
        /// Sets an authority's PIN and returns the Set response status. Every caller in this class
        /// ignores that return value.
        /// </summary>
        private bool _DoSetPin(TestDevice td, AuthorityUID authority, byte[] pin)
        {
            SetPIN sp = new SetPIN((SasDevice)td, authority, pin);
            sp.PrintHeader();
            sp.Run();
            sp.PrintResults();
            return sp.Results.SetResponse.Status;
        }

        /// <summary>
        /// Starts a session on the given security provider and reports nothing back to the caller.
        /// Method objects built afterwards read ComID, HSN and TSN from td.TCGState, so they are
        /// created after this call.
        /// </summary>
        private void _DoStartSession(TestDevice td, SecurityProviderUID spUid)
        {
            DoStartSession ds = new DoStartSession((SasDevice)td, spUid);
            ds.PrintHeader();
            ds.Run();
            ds.PrintResults();
        }

        /// <summary>
        /// Ends the current session. Routines call it before switching security providers, before
        /// media I/O, and on each early return.
        /// </summary>
        private void _DoEndSession(TestDevice td)
        {
            DoEndSession de = new DoEndSession((SasDevice)td);
            de.PrintHeader();
            de.Run();
            de.PrintResults();
        }
        #endregion
    }
}
