/*
 * Drives an eye-opening measurement on one SerDes port by reading and writing hardware registers
 * through command objects, then writes the result to a CSV file. CaptureEyeData is the entry
 * point: it saves and overrides several EOM and setting registers, sweeps phase at zero voltage to
 * find the eye centre, reads the link status to pick a phase step, sets a sample population, and
 * fills a grid of bit-error ratios over voltage and phase. Every measurement goes through
 * GetBER_Q24, which steps the phase, sets the eye sign, triggers a measurement and reads the error
 * and sample counters. Shadow copies of the set-1 control registers and the circuit control
 * register live in fields and are changed in place, so each write carries the bits left by earlier
 * calls. A finally block restores the saved registers whatever the outcome, and SaveData is called
 * separately with the captured grid.
 */
using System;
using System.Text;
using sndk_interlib;
using OSVInterWrapWrapper;
using System.IO;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// One capture session for one test device. Shadow register values, saved originals, the
    /// current phase and the result grid are all instance fields, so two captures must not run on
    /// the same instance at once.
    /// </summary>
    public class EyeGenerationThroughReadWriteRegister
    {
        /// <summary>
        /// Logical register names; GetRegisterId turns each one into the numeric id or address used
        /// by the current device interface.
        /// </summary>
        private enum Registers
        {
            EOM_SerDes_Control_2,
            EOM_G1_Setting4,
            EOM_G2_Setting4,
            EOM_G3_Setting4,
            EOM_G4_Setting4,
            EOM_DFE_UPDATE_CONTROL,
            EOM_Generation_3_Setting_0,
            EOM_Circuit_Control,
            EOM_Set1_Control0,
            EOM_Set1_Control1,
            EOM_Set1_Population_Counter_Reg_0,
            EOM_Set1_Population_Counter_Reg_2,
            EOM_Set1_Population_Counter_Reg_4,
            EOM_Set1_Population_Counter_Reg_6,
            EOM_Set1_Error_Counter2,
            EOM_Set1_Error_Counter3,
            EOM_Set1_Sample_Counter2,
            EOM_Set1_Sample_Counter3
        }

        /// <summary>
        /// Status codes returned by every register helper. Only INTERLIB_SUCCESS lets a nested
        /// sequence continue; a failure code is passed up unchanged to the caller of
        /// CaptureEyeData.
        /// </summary>
        private const int INTERLIB_SUCCESS = 1;
        private const int INTERLIB_SEND_CMD_FAILURE = -2;
        private const int INTERLIB_STOP_COMMAND = -3;

        #region Variables
        //data registers
        private UInt16 EOM_SerDes_Control_2;
        private UInt16 EOM_G1_Setting4;
        private UInt16 EOM_G2_Setting4;
        private UInt16 EOM_G3_Setting4;
        private UInt16 EOM_G4_Setting4;
        private UInt16 EOM_DFE_UPDATE_CONTROL;
        private UInt16 EOM_Generation_3_Setting_0;
        private UInt16 EOM_Circuit_Control;
        private UInt16 EOM_Set1_Control0;
        private UInt16 EOM_Set1_Control1;
        private UInt16 EOM_Set1_Population_Counter_Reg;
        private UInt16 EOM_Set1_Error_Counter2;
        private UInt16 EOM_Set1_Error_Counter3;
        private UInt16 EOM_Set1_Sample_Counter2;
        private UInt16 EOM_Set1_Sample_Counter3;

        //local variables
        private UInt16 Save_SerDesControl_2;
        private UInt16 Save_Generation_3_Setting_0;
        private UInt16 Save_EOM_G1_Setting4;
        private UInt16 Save_EOM_G2_Setting4;
        private UInt16 Save_EOM_G3_Setting4;
        private UInt16 Save_EOM_G4_Setting4;
        private UInt16 Save_EOM_Circuit_Control;
        private UInt16 Save_DFE_UPDATE_CONTROL;
        private UInt16 Save_G1_Setting4;
        private UInt16 Save_G2_Setting4;
        private UInt16 Save_G3_Setting4;
        private UInt16 Save_G4_Setting4;
        /// <summary>
        /// Number of original register values saved by EnableEOMRegisterValues, from 0 to 6.
        /// DisableEOMRegisterValues restores only that many, so a partial enable is undone only as
        /// far as it got.
        /// </summary>
        private int savedRegisterCount;
        /// <summary>
        /// Shadow copies of set-1 control 0 and 1. SetVoltage, SetValid, SetEyeSign and SetPhase
        /// change single fields of these and then write the whole value, so bits set by one call
        /// survive the next.
        /// </summary>
        private UInt16 Save_EOM_Set1_Control0;
        private UInt16 Save_EOM_Set1_Control1;
        /// <summary>
        /// Bytes from the most recent read. Every read replaces it, so a caller must decode it
        /// before issuing the next read.
        /// </summary>
        private byte[] returnData;

        /// <summary>
        /// Phase last written to set-1 control 1. SetPhase walks from here to its target, and
        /// FindEyeCenter resets it to 0 before its sweep.
        /// </summary>
        private int nCurrentPhase;
        private TestDevice _td;
        private EyeParmeters _eyeparameters;
        private int port;
        private UInt16 temp_U16;
        /// <summary>
        /// Set by StopEyeGeneration and checked before each measurement in both sweeps. Nothing
        /// shown clears it, so once set, later sweeps on this instance stop at their first sample.
        /// </summary>
        private bool isStopFlagSet = false;
        /// <summary>
        /// Chosen in CaptureEyeData from the device interface: true makes GetRegisterId return
        /// 32-bit addresses, false the short ids.
        /// </summary>
        private bool accessRegisterThroughAddress;

        private double _linkRate;

        /// <summary>
        /// Grid of BER values filled by CaptureUpperLowerHalfOfEye, one row per voltage step and
        /// one column per phase step. CaptureEyeData allocates a new one at the start of each
        /// capture.
        /// </summary>
        private long[,] _capturedEyeData;
        #endregion

        #region PropertyMembers
        /// <summary>
        /// Set by CaptureEyeData from the link status byte; callers pass it on to SaveData for the
        /// CSV header.
        /// </summary>
        public double LinkRate {
            get { return _linkRate; }
            set { _linkRate = value; }
        }

        public long[,] CapturedEyeData
        {
            get { return _capturedEyeData; }
            set { _capturedEyeData = value; }
        }
        #endregion

        /// <summary>
        /// Carries the run configuration; only iterationCount is read in this class, for the report
        /// header.
        /// </summary>
        public struct EyeParmeters {
            public EyeConfiguration.config configuration;
        }
        

        /// <summary>
        /// Only stores the device and parameters; no register is touched until CaptureEyeData runs.
        /// </summary>
        public EyeGenerationThroughReadWriteRegister(TestDevice td, EyeParmeters ep) {
            _td = td;
            _eyeparameters = ep;
        }

        /// <summary>
        /// Writes the serial number and iteration count to the report, each label left-aligned in a
        /// 20-character column.
        /// </summary>
        public void PrintHeaderGenerateEye() {
            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine(string.Format("{0,-20}  = {1}", "Serial Number", _td.SerialNumber));
            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine(string.Format("{0,-20}  = {1}\n", "Iteration Count", _eyeparameters.configuration.iterationCount));
        }

        /// <summary>
        /// Runs the full capture: enable, find the centre, read the link rate, set the population
        /// count, capture both halves, and finally restore the registers. The return value is an
        /// INTERLIB status code.
        /// </summary>
        internal int CaptureEyeData(int port, int iterationNumber)
        {
            int nPhaseStart = 0;
            int nPhaseStep = 1;
            int nPhaseLeftEdge = 0;
            int nPhaseRightEdge = 0;
            int nRetVal = 1;
            // Copied to the field first because EnableEOMRegisterValues and
            // DisableEOMRegisterValues take the port from the field, not from a parameter.
            this.port = port;
            // 32 voltage rows by 64 phase columns; both sweeps index into this fixed size.
            _capturedEyeData= new long[32, 64];
            int pctCmplt = 0;
            

            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine(string.Format("{0,-20}  = {1}", "Port Number", port));
            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine(string.Format("{0,-20}  = {1}", "Iteration Number", iterationNumber));
            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine();
            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine(string.Format("{0,-20}    {1}", "Eye generation started at ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendText(string.Format("{0}...", pctCmplt));
            // Must run before the first GetRegisterId call. Any other interface leaves the field
            // as it was, which is false on a new instance.
            if (_td.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SANDDISK_DEVICE_C3_SERDES)
            { accessRegisterThroughAddress = false; }
            else if (_td.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SANDDISK_DEVICE_X2_SERDES)
            { accessRegisterThroughAddress = true; }

            sndk_interlib_api api = new sndk_interlib_api();


            // The finally block restores registers even when a step fails or throws. Its own
            // status is discarded, so the returned value reports the capture steps only.
            try
            {
                // Tracing is switched off for the many register commands of the capture and
                // switched back on in the finally block.
                api.setTraceMode(0);
                nRetVal = EnableEOMRegisterValues();
                if (nRetVal == INTERLIB_SUCCESS)
                {
                    nRetVal = FindEyeCenter(port, ref nPhaseStart);
                    if (nRetVal == INTERLIB_SUCCESS)
                    {
                        pctCmplt = 33;
                        _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendText(string.Format("{0}%...", pctCmplt));
                        // -1 is the value FindEyeCenter gives when it did not find both edges; the
                        // sweep is then centred on phase 320 instead.
                        if (nPhaseStart == -1)
                            nPhaseStart = 320;


                        byte[] dataInByteArray = new byte[] { };
                        byte[] dataOutByteArray = new byte[512];
                        // Fills a 512-byte status buffer; only the byte at port × 12 is read
                        // below, so port 2 uses byte 24.
                        api.sendDiagCommand(int.Parse(_td.PortHandle), INTERLIB_SNDK_DIAG_CTRL_CODE.INTERLIB_SNDK_DIAG_PCIE_GET_STATUS, 0, ref dataInByteArray, (uint)dataOutByteArray.Length, ref dataOutByteArray);

                        // Maps the status byte to a link rate and phase step: 10 gives 6 with step
                        // 2, 9 gives 3 with step 4, 8 gives 1.5 with step 8, and any other value
                        // gives 12 with step 1. Halving the rate doubles the step, so the sweep
                        // spans twice as many phase units with the same number of samples.
                        switch (dataOutByteArray[port * 12])
                        {
                            case 10:
                                nPhaseStep = 2;
                                _linkRate = 6;
                                break;
                            case 9:
                                nPhaseStep = 4;
                                _linkRate = 3;
                                break;
                            case 8:
                                nPhaseStep = 8;
                                _linkRate = 1.5;
                                break;
                            default:
                                nPhaseStep = 1;
                                _linkRate = 12;
                                break;
                        }
                        // Both edges lie Total_Phase steps from the centre, so each row takes 2 ×
                        // Total_Phase samples; with centre 320, step 2 and a Total_Phase of 16 the
                        // edges are 288 and 352. That sample count must fit the 64 columns of the
                        // grid.
                        nPhaseLeftEdge = (nPhaseStart - (EOM.Total_Phase * nPhaseStep));
                        nPhaseRightEdge = (nPhaseStart + (EOM.Total_Phase * nPhaseStep));
                        // Each measurement of the full sweep uses a population of 100000; the
                        // centre search used 80000.
                        if (SetPopulationCount(port, 100000) == INTERLIB_SUCCESS)
                        {
                            nRetVal = CaptureUpperLowerHalfOfEye(port, nPhaseStep, nPhaseLeftEdge, nPhaseRightEdge, pctCmplt);
                            if (nRetVal == INTERLIB_SUCCESS)
                            {
                                
                                pctCmplt = 100;
                                _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendText(string.Format("{0}%", pctCmplt));
                                _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine();
                                _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine(string.Format("{0,-20}    {1}\n\n", "Eye generation completed at ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));  
                            }
                        }
                    }
                }
            }
            finally
            {
                DisableEOMRegisterValues();
                api.setTraceMode(1);
            }
            return nRetVal;
        }

        /// <summary>
        /// Fills the grid in two passes that share the row index i, so the second pass continues
        /// below the rows of the first. The first pass steps voltage down from EOM_Vol_Max - 1
        /// while above 0 and measures with eye signs NEGATIVE and POSITIVE; the second steps up
        /// from 0 while below EOM_Vol_Max and measures with signs 2 and 0. Each row walks phase
        /// from leftEdge up to, but not including, rightEdge in steps of factor. All rows of both
        /// passes must fit the 32 rows of the grid.
        /// </summary>
        private int CaptureUpperLowerHalfOfEye(int _port,int factor, int leftEdge, int rightEdge,int pctCmplt)
        {
            int nRetVal = INTERLIB_SUCCESS;
            int voltageCount,phaseCount;
            int i = 0, j = 0;
            uint BER = 0;

            for (voltageCount = EOM.EOM_Vol_Max - 1; voltageCount > 0; voltageCount -= EOM.EOM_Vol_Step)
            {
                nRetVal = SetVoltage(_port,voltageCount);
                if (nRetVal != INTERLIB_SUCCESS) break;

                // Column j restarts at 0 for every voltage, so every row lines up on the same
                // phase positions.
                j = 0;
                for (phaseCount = leftEdge; phaseCount < rightEdge; phaseCount += factor)
                {
                    // Checked before every sample, so a stop takes effect within one measurement;
                    // INTERLIB_STOP_COMMAND then ends both loops and is returned.
                    if (isStopFlagSet) { nRetVal = INTERLIB_STOP_COMMAND; break; }
                    nRetVal = GetBER_Q24(_port,phaseCount, (int)EYE_SIGNAL.EYE_SIGNAL_NEGATIVE, (int)EYE_SIGNAL.EYE_SIGNAL_POSITIVE, ref BER); //default values where (3,1)
                    if (nRetVal != INTERLIB_SUCCESS) break;
                    _capturedEyeData[i, j] = BER;
                    j++;
                }

                i++;
                if (nRetVal != INTERLIB_SUCCESS) break;
            }

            // The second pass runs only when the first finished without error. pctCmplt is a
            // parameter copy, so setting it here only changes the logged text.
            if (nRetVal != INTERLIB_SUCCESS) return nRetVal;
            pctCmplt = 66;
            _td.MainEyeScopeControl.logOuput.rtfReportControl.AppendText(string.Format("{0}%...", pctCmplt));
            for (voltageCount = 0; voltageCount < EOM.EOM_Vol_Max; voltageCount += EOM.EOM_Vol_Step)
            {
                nRetVal = SetVoltage(_port,voltageCount);
                if (nRetVal != INTERLIB_SUCCESS) break;

                j = 0;
                for (phaseCount = leftEdge; phaseCount < rightEdge; phaseCount += factor)
                {
                    if (isStopFlagSet) { nRetVal = INTERLIB_STOP_COMMAND; break; }
                    nRetVal = GetBER_Q24(_port,phaseCount, 2, 0, ref BER);
                    if (nRetVal != INTERLIB_SUCCESS) break;
                    _capturedEyeData[i, j] = BER;
                    j++;
                }
                
                i++;
                if (nRetVal != INTERLIB_SUCCESS) break;
            }

            return nRetVal;
        }
        
        /// <summary>
        /// Puts the port into measurement mode. Each original value is saved, and
        /// savedRegisterCount raised, right after its read and before the override is written, so
        /// DisableEOMRegisterValues restores exactly the registers already read. The steps are
        /// nested so the first failed command stops the sequence and its code is returned.
        /// </summary>
        private int EnableEOMRegisterValues()
        {
            int retVal = INTERLIB_SUCCESS;
            savedRegisterCount = 0;
            retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_Generation_3_Setting_0));
            if (retVal == INTERLIB_SUCCESS)
            {
                Save_Generation_3_Setting_0 = (BitConverter.ToUInt16(returnData, 0));
                savedRegisterCount = 1;
                temp_U16 = Save_Generation_3_Setting_0;
                // Clears the EOM_VMC_SELECT_MASK field and then ORs in 32 (0x20), keeping every
                // other bit of the original value.
                temp_U16 &= unchecked((ushort)~EOM.EOM_VMC_SELECT_MASK);
                temp_U16 = (ushort)(temp_U16 | 32);
                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Generation_3_Setting_0), BitConverter.GetBytes(temp_U16));
                if (retVal == INTERLIB_SUCCESS)
                {
                    // Circuit control is cleared and all four population registers set to 0xFFFF
                    // before circuit control gets 0x8000; population registers 0 and 2 are then
                    // cleared again.
                    retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Circuit_Control), BitConverter.GetBytes(0));
                    if (retVal == INTERLIB_SUCCESS)
                    {
                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_0), BitConverter.GetBytes(0xFFFF));
                        if (retVal == INTERLIB_SUCCESS)
                        {
                            retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_2), BitConverter.GetBytes(0xFFFF));
                            if (retVal == INTERLIB_SUCCESS)
                            {
                                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_4), BitConverter.GetBytes(0xFFFF));
                                if (retVal == INTERLIB_SUCCESS)
                                {
                                    retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_6), BitConverter.GetBytes(0xFFFF));
                                    if (retVal == INTERLIB_SUCCESS)
                                    {
                                        // Also seeds the shadow copy into which SetEyeSign later
                                        // ORs its sign bits.
                                        Save_EOM_Circuit_Control = 0x8000;    
                                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Circuit_Control), BitConverter.GetBytes(Save_EOM_Circuit_Control));
                                        if (retVal == INTERLIB_SUCCESS)
                                        {
                                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_0), BitConverter.GetBytes(0));
                                            if (retVal == INTERLIB_SUCCESS)
                                            {
                                            retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_2), BitConverter.GetBytes(0));
                                                if (retVal == INTERLIB_SUCCESS)
                                                {
                                                     // Polls circuit control until bit 0x2000 reads as
                                                     // set; only a failed read leaves the loop early.
                                                     do
                                                    {
                                                        retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_Circuit_Control));
                                                        if (retVal != INTERLIB_SUCCESS)
                                                            break;
                                                        temp_U16 = BitConverter.ToUInt16(returnData,0);
                                                    }
                                                    while (!Convert.ToBoolean(temp_U16 & 0x2000));
                                                retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_DFE_UPDATE_CONTROL));
                                                    if (retVal == INTERLIB_SUCCESS)
                                                    {
                                                        Save_DFE_UPDATE_CONTROL = BitConverter.ToUInt16(returnData,0);
                                                        savedRegisterCount = 2;
                                                        temp_U16 = Save_DFE_UPDATE_CONTROL;
                                                        // Clears the EOM_DFE_POST_OVERRIDE bits of the saved
                                                        // value before writing it back.
                                                        temp_U16 &= unchecked((ushort)~EOM.EOM_DFE_POST_OVERRIDE);
                                                    retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_DFE_UPDATE_CONTROL), BitConverter.GetBytes(temp_U16));
                                                        if (retVal == INTERLIB_SUCCESS)
                                                        {
                                                        retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_G1_Setting4));
                                                            if (retVal == INTERLIB_SUCCESS)
                                                            {
                                                                Save_G1_Setting4 = BitConverter.ToUInt16(returnData,0);
                                                                savedRegisterCount = 3;
                                                                temp_U16 = Save_G1_Setting4;
                                                                // For each of G1 to G4 the three loop-time reset
                                                                // fields are cleared, then only the override bit is
                                                                // set again; all other bits stay as read.
                                                                temp_U16 &= unchecked((ushort)~(EOM.G_LOOPTIME_RESET_MASK | EOM.G_LOOPTIME_RESET_RXEQSM | EOM.G_LOOPTIME_RESET_OVERRIDE));
                                                                temp_U16 |= EOM.G_LOOPTIME_RESET_OVERRIDE;
                                                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G1_Setting4), BitConverter.GetBytes(temp_U16));
                                                                if (retVal == INTERLIB_SUCCESS)
                                                                {
                                                            retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_G2_Setting4));
                                                                    if (retVal == INTERLIB_SUCCESS)
                                                                    {
                                                                        Save_G2_Setting4 = BitConverter.ToUInt16(returnData,0);
                                                                        savedRegisterCount = 4;
                                                                        temp_U16 = Save_G2_Setting4;
                                                                        temp_U16 &= unchecked((ushort)~(EOM.G_LOOPTIME_RESET_MASK | EOM.G_LOOPTIME_RESET_RXEQSM | EOM.G_LOOPTIME_RESET_OVERRIDE));
                                                                        temp_U16 |= EOM.G_LOOPTIME_RESET_OVERRIDE;
                                                                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G2_Setting4), BitConverter.GetBytes(temp_U16));
                                                                        if (retVal == INTERLIB_SUCCESS)
                                                                        {
                                                                    retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_G3_Setting4));
                                                                            if (retVal == INTERLIB_SUCCESS)
                                                                            {
                                                                                Save_G3_Setting4 = BitConverter.ToUInt16(returnData,0);
                                                                                savedRegisterCount = 5;
                                                                                temp_U16 = Save_G3_Setting4;
                                                                                temp_U16 &= unchecked((ushort)~(EOM.G_LOOPTIME_RESET_MASK | EOM.G_LOOPTIME_RESET_RXEQSM | EOM.G_LOOPTIME_RESET_OVERRIDE));
                                                                                temp_U16 |= EOM.G_LOOPTIME_RESET_OVERRIDE;
                                                                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G3_Setting4), BitConverter.GetBytes(temp_U16));
                                                                                if (retVal == INTERLIB_SUCCESS)
                                                                                {
                                                                            retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_G4_Setting4));
                                                                                    if (retVal == INTERLIB_SUCCESS)
                                                                                    {
                                                                                        Save_G4_Setting4 = BitConverter.ToUInt16(returnData,0);
                                                                                        savedRegisterCount = 6;
                                                                                        temp_U16 = Save_G4_Setting4;
                                                                                        temp_U16 &= unchecked((ushort)~(EOM.G_LOOPTIME_RESET_MASK | EOM.G_LOOPTIME_RESET_RXEQSM | EOM.G_LOOPTIME_RESET_OVERRIDE));
                                                                                        temp_U16 |= EOM.G_LOOPTIME_RESET_OVERRIDE;
                                                                                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G4_Setting4), BitConverter.GetBytes(temp_U16));
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Undoes EnableEOMRegisterValues: clears circuit control and both set-1 controls, sets the
        /// population registers back to 0xFFFF, then writes the saved originals back in the order
        /// they were saved. Each restore needs the previous write to succeed and savedRegisterCount
        /// to exceed its position, so a count of 3 restores generation 3 setting 0, DFE update
        /// control and G1 only.
        /// </summary>
        private int DisableEOMRegisterValues()
        {
            int retVal = INTERLIB_SUCCESS;
            retVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_G3_Setting4));
            if (retVal == INTERLIB_SUCCESS)
            {
                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Circuit_Control), BitConverter.GetBytes(0));
                if (retVal == INTERLIB_SUCCESS)
                {
                    retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control0), BitConverter.GetBytes(0));
                    if (retVal == INTERLIB_SUCCESS)
                    {
                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control1), BitConverter.GetBytes(0));
                        if (retVal == INTERLIB_SUCCESS)
                        {
                            retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_0), BitConverter.GetBytes(0xFFFF));
                            if (retVal == INTERLIB_SUCCESS)
                            {
                                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_2), BitConverter.GetBytes(0xFFFF));
                                if (retVal == INTERLIB_SUCCESS)
                                {
                                    retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_4), BitConverter.GetBytes(0xFFFF));
                                    if (retVal == INTERLIB_SUCCESS)
                                    {
                                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_6), BitConverter.GetBytes(0xFFFF));
                                        if (retVal == INTERLIB_SUCCESS)
                                        {
                                            if (savedRegisterCount > 0)
                                                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Generation_3_Setting_0), BitConverter.GetBytes(Save_Generation_3_Setting_0));
                                            if (retVal == INTERLIB_SUCCESS && savedRegisterCount > 1)
                                            {
                                                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_DFE_UPDATE_CONTROL), BitConverter.GetBytes(Save_DFE_UPDATE_CONTROL));
                                                if (retVal == INTERLIB_SUCCESS && savedRegisterCount > 2)
                                                {
                                                    retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G1_Setting4), BitConverter.GetBytes(Save_G1_Setting4));
                                                    if (retVal == INTERLIB_SUCCESS && savedRegisterCount > 3)
                                                    {
                                                        retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G2_Setting4), BitConverter.GetBytes(Save_G2_Setting4));
                                                        if (retVal == INTERLIB_SUCCESS && savedRegisterCount > 4)
                                                        {
                                                            retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G3_Setting4), BitConverter.GetBytes(Save_G3_Setting4));
                                                            if (retVal == INTERLIB_SUCCESS && savedRegisterCount > 5)
                                                            {
                                                                retVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_G4_Setting4), BitConverter.GetBytes(Save_G4_Setting4));
            }
        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs a write command and retries it once on error. printErrors is called with true after
        /// the first failure and with false after the second, and only a second failure returns
        /// INTERLIB_SEND_CMD_FAILURE. The data array is passed as built, so it is 4 bytes for an
        /// int from BitConverter.GetBytes and 2 bytes for a UInt16.
        /// </summary>
        private int RunWriteRegisterCommand(int port,int registerId, byte[] data) 
        {
            int nRetVal = INTERLIB_SUCCESS;
            WriteRegister command = new WriteRegister(_td, port,registerId, data);
            command.Run();

            if (command.hasError())
            {
                command.printErrors(true);

                // When the send command fails, try again
                command.Run();
                if (command.hasError())
                {
                    command.printErrors(false);
                    nRetVal = INTERLIB_SEND_CMD_FAILURE;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Same single-retry rule as RunWriteRegisterCommand. returnData is replaced with the
        /// command's data even after a failure, so callers decode it only on success.
        /// </summary>
        private int RunReadRegisterCommand(int port,int registerId)  
        {
            int retVal = INTERLIB_SUCCESS;
            ReadRegister command = new ReadRegister(_td, port,registerId);
            command.Run();

            if (command.hasError())
            {
                command.printErrors(true);

                // When the send command fails, try again
                command.Run();
                if (command.hasError())
                {
                    command.printErrors(false);
                    retVal = INTERLIB_SEND_CMD_FAILURE;
                }
            }
            returnData = command.returnData();
            return retVal;
        }

        /// <summary>
        /// Only raises the flag; the sweeps see it before their next measurement and return
        /// INTERLIB_STOP_COMMAND, and the finally block in CaptureEyeData still restores the
        /// registers.
        /// </summary>
        internal void StopEyeGeneration()
        {
            isStopFlagSet = true;
        }

        #region Configurations
        /// <summary>
        /// Builds a 32-bit error count from two 16-bit reads: error counter 2 is the high word and
        /// counter 3 the low word, so 0x0001 and 0x0002 give 0x00010002 = 65538. If either read
        /// fails, errors keeps its previous value.
        /// </summary>
        private int GetErrorCounter(int port,ref uint errors)
        {
            int nRetVal = INTERLIB_SUCCESS;

            nRetVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Error_Counter2)); 
            if (nRetVal == INTERLIB_SUCCESS)
            {
                UInt16 val_H = BitConverter.ToUInt16(returnData, 0);

                nRetVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Error_Counter3));
                if (nRetVal == INTERLIB_SUCCESS)
                {
                    UInt16 val_L = BitConverter.ToUInt16(returnData, 0);

                    errors = ((uint)val_H << 16) | val_L;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Same assembly as GetErrorCounter, with sample counter 2 as the high word and sample
        /// counter 3 as the low word.
        /// </summary>
        private int GetSampleCount(int port,ref uint samples)
        {

            int nRetVal = INTERLIB_SUCCESS;

            nRetVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Sample_Counter2));
            if (nRetVal == INTERLIB_SUCCESS)
            {
                UInt16 val_H = BitConverter.ToUInt16(returnData, 0);
                
                nRetVal = RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Sample_Counter3));
                if (nRetVal == INTERLIB_SUCCESS)
                {
                    UInt16 val_L = BitConverter.ToUInt16(returnData,0);
                    
                    samples = ((uint)val_H << 16) | val_L;
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Clears the EOM_SE_MASK field of the set-1 control 0 shadow and ORs in the target
        /// voltage, then writes the whole value. The voltage is not masked, so it must fit inside
        /// that field or it changes neighbouring bits.
        /// </summary>
        private int SetVoltage(int port, int nTargetVoltage)
        {
            int nRetVal = INTERLIB_SUCCESS;
            Save_EOM_Set1_Control0 &= unchecked((UInt16)(~EOM.EOM_SE_MASK));
            Save_EOM_Set1_Control0 = (UInt16)(nTargetVoltage | Save_EOM_Set1_Control0);
			nRetVal = RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control0),BitConverter.GetBytes(Save_EOM_Set1_Control0));
            return nRetVal;
        }

        /// <summary>
        /// Moves the phase field of set-1 control 1 toward the target in steps of at most 4,
        /// writing the register and running SetValid after every step. From 0 to 10 it writes 4,
        /// then 8, then 10, because the last gap of 2 is under 4. A target equal to nCurrentPhase
        /// writes nothing.
        /// </summary>
        private int SetPhase(int port, int nTargetPhase)
        {
            int nRetVal = INTERLIB_SUCCESS;

            int nSign = 4;

            if (nCurrentPhase > nTargetPhase)
            {
                nSign = -4;
            }

            while (nCurrentPhase != nTargetPhase)
            {
                if (Math.Abs(nTargetPhase - nCurrentPhase) < 4)
                {
                    nCurrentPhase = nTargetPhase;
                }
                else
                {
                    nCurrentPhase = nCurrentPhase + nSign;
                }
                Save_EOM_Set1_Control1 = (ushort)(Save_EOM_Set1_Control1 & ~EOM.EOM_PI_SET_MASK);
                // A negative phase is cast to UInt16 and masked with EOM_PI_SET_MASK, so only the
                // bits inside that field reach the register.
                Save_EOM_Set1_Control1 = (ushort)(((UInt16)nCurrentPhase & EOM.EOM_PI_SET_MASK) | Save_EOM_Set1_Control1);
                nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control1),BitConverter.GetBytes(Save_EOM_Set1_Control1));
                if (nRetVal == INTERLIB_SUCCESS)
                {
                    nRetVal = SetValid(port);
                }
            }
            return nRetVal;
        }

        /// <summary>
        /// Runs one measurement: sets EOM_VALID in the set-1 control 0 shadow and writes it, polls
        /// set-1 control 1 until EOM_STATUS_MEAS_DONE is set or 10000 reads have been made, then
        /// clears EOM_VALID and writes again. Running out of reads is not reported as an error.
        /// </summary>
        private int SetValid(int port)
        {
            UInt16 rcvVal;
            uint eom_timeout;
            int nRetVal = INTERLIB_SUCCESS;
            Save_EOM_Set1_Control0 |= unchecked((UInt16)EOM.EOM_VALID);
            nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control0),BitConverter.GetBytes(Save_EOM_Set1_Control0));
            if (nRetVal == INTERLIB_SUCCESS)
            {
                eom_timeout = 10000;
                do
                {
                    nRetVal=RunReadRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control1));
                    if (nRetVal != INTERLIB_SUCCESS)break;
                    rcvVal =BitConverter.ToUInt16(returnData,0);
                    eom_timeout--;
                }
                while (Convert.ToBoolean(eom_timeout) && !Convert.ToBoolean(rcvVal & EOM.EOM_STATUS_MEAS_DONE));

                Save_EOM_Set1_Control0 = (ushort)(Save_EOM_Set1_Control0 & ~EOM.EOM_VALID);
                nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control0),BitConverter.GetBytes(Save_EOM_Set1_Control0));
            }
            return nRetVal;
        }

        /// <summary>
        /// Places the sign at bit 6 of set-1 control 0 and at bit 10 of circuit control, also
        /// setting 0x2000 in the latter; sign 3 becomes 0xC0 and 0xC00. The old sign bits are
        /// cleared through the masks first, so switching signs leaves no stale bits as long as the
        /// sign fits the mask.
        /// </summary>
        private int SetEyeSign(int port, int sign)
        {
            int nRetVal = INTERLIB_SUCCESS;

            Save_EOM_Set1_Control0 = (ushort)(Save_EOM_Set1_Control0 & ~(EOM.EOM_UA_RE_MASK << 6));
            Save_EOM_Set1_Control0 = (ushort)((sign << 6) | Save_EOM_Set1_Control0);
            nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Control0),BitConverter.GetBytes(Save_EOM_Set1_Control0));
            if (nRetVal == INTERLIB_SUCCESS)
            {
                Save_EOM_Circuit_Control = (ushort)(Save_EOM_Circuit_Control & ~(EOM.EOM_SIGN_1_0_MASK << 10));
                Save_EOM_Circuit_Control = (ushort)((sign << 10) | 0x2000 | Save_EOM_Circuit_Control);

                nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Circuit_Control),BitConverter.GetBytes(Save_EOM_Circuit_Control));
            }
            return nRetVal;
        }

        /// <summary>
        /// Measures one phase point. After SetPhase, for each of the two eye signs it sets the
        /// sign, runs a measurement and reads both counters, summing errors and samples over the
        /// two. The error sum is shifted left by EOM_Sample_Count_Bits before the integer division,
        /// giving a fixed-point ratio; with 4 bits, 50 errors over 100 samples give 800 / 100 = 8.
        /// Zero samples give 0, and a failed SetPhase leaves berr as it was.
        /// </summary>
        private int GetBER_Q24(int port, int nPhase, int eyeSign1, int eyeSign2, ref uint berr)
        {
            long numer = 0;
            long denom = 0;
            uint curr = 0;
            uint sample = 0;
            int nRetVal = INTERLIB_SUCCESS;
            int i;
            int[] eye_signs = new int[] { eyeSign1, eyeSign2 };

            nRetVal = SetPhase(port, nPhase);
            if (nRetVal == INTERLIB_SUCCESS)
            {
                for (i = 0; i < 2; i++)
                {
                    nRetVal = SetEyeSign(port, eye_signs[i]);
                    if (nRetVal != INTERLIB_SUCCESS)
                        break;
                    nRetVal = SetValid(port);
                    if (nRetVal != INTERLIB_SUCCESS)
                        break;

                    nRetVal = GetErrorCounter(port,ref curr);
                    if (nRetVal != INTERLIB_SUCCESS)
                        break;

                    nRetVal = GetSampleCount(port,ref sample);
                    if (nRetVal != INTERLIB_SUCCESS)
                        break;

                    numer += curr;
                    denom += sample;
                }
                if (denom != 0)
                {
                    // numer and denom are long, so the shift is done in 64 bits before the
                    // quotient is cast to uint.
                    berr = (uint)((numer << EOM.EOM_Sample_Count_Bits) / denom);
                }
                else
                {
                    berr = 0;
                }
            }

            return nRetVal;
        }

        /// <summary>
        /// Splits the count into two 16-bit halves: 100000 = 0x186A0 writes 0x86A0 to population
        /// register 6 and 0x0001 to register 4, then zeros registers 2 and 0. Since nPop is an int,
        /// the upper half never exceeds 0x7FFF for a positive count.
        /// </summary>
        private int SetPopulationCount(int port, int nPop)
        {
            int nRetVal = INTERLIB_SUCCESS;
            int tempVal;
            tempVal = nPop & 0xffff;
            nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_6),BitConverter.GetBytes(tempVal));
            if (nRetVal == INTERLIB_SUCCESS)
            {
                tempVal = (nPop >> 16) & 0xffff;
                nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_4),BitConverter.GetBytes(tempVal));
                if (nRetVal == INTERLIB_SUCCESS)
                {
                    nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_2),BitConverter.GetBytes(0));
                    if (nRetVal == INTERLIB_SUCCESS)
                    {
                        nRetVal=RunWriteRegisterCommand(port,GetRegisterId(Registers.EOM_Set1_Population_Counter_Reg_0),BitConverter.GetBytes(0));
                    }
                }

            }
            return nRetVal;
        }

        /// <summary>
        /// Sweeps phase upward from 0 at voltage 0. It first steps by 4 until BER drops below
        /// EOM_BER_THRESH, taking i - 1 as the low edge and switching to steps of 2, then continues
        /// until BER rises above the threshold, taking i as the high edge. Without both edges, loc
        /// is -1.
        /// </summary>
        private int FindEyeCenter(int port, ref int loc)
        {
            const uint EOM_BER_THRESH = 16777;
            const int EOM_AUTO_CENTER = -1;
            int INCR = 4;
            int FOUND = 0;
            int nLowPart = -1;
            int nHighPart = -1;
            int i;
            int nRetVal = INTERLIB_SUCCESS;
            uint BER = 0;
            // SetPhase walks from this value, so resetting it makes the first measurement at phase
            // 0 write no phase step.
            nCurrentPhase = 0;
            nRetVal = SetPopulationCount(port, 80000);
            if (nRetVal == INTERLIB_SUCCESS)
            {
                nRetVal = SetVoltage(port, 0);
                if (SetVoltage(port, 0) == INTERLIB_SUCCESS)
                {
                    for (i = 0; i < EOM.Total_Phase * EOM.EOM_PI_SET_FULL_STEP; i = i + INCR)
                    {
                        // A stop returns INTERLIB_STOP_COMMAND and leaves FOUND short of 2, so loc
                        // also becomes -1.
                        if (isStopFlagSet) { nRetVal = INTERLIB_STOP_COMMAND; break; }
                        nRetVal = GetBER_Q24(port, i, (int)EYE_SIGNAL.EYE_SIGNAL_NEGATIVE, (int)EYE_SIGNAL.EYE_SIGNAL_POSITIVE, ref BER);   // (3,1)

                        if (nRetVal != INTERLIB_SUCCESS)
                            break;

                        switch (FOUND)
                        {
                            case 0:
                                if (BER < EOM_BER_THRESH)
                                {
                                    nLowPart = i - 1;
                                    FOUND = 1;
                                    INCR = 2;
                                }
                                break;
                            case 1:
                                if (BER > EOM_BER_THRESH)
                                {
                                    nHighPart = i;
                                    FOUND = 2;
                                }
                                break;
                        }
                        if (FOUND == 2) break;
                    }
                }

                if (FOUND != 2)
                {//Not found
                    loc = EOM_AUTO_CENTER; //Pick mid-point
                }
                else
                {
                    // Integer midpoint rounded down: edges 39 and 100 give (100 - 39) / 2 + 39 =
                    // 30 + 39 = 69.
                    loc = (nHighPart - nLowPart) / 2 + nLowPart;
                }
            }

            return nRetVal;
        }
        #endregion

        #region SaveAsCSVFile
        /// <summary>
        /// Writes the grid as CSV and returns the file path. A single-iteration run goes under the
        /// history folder and any other count under the iterations folder, each in a subfolder
        /// named by the serial number. The first line is port, link rate and a trailing comma; each
        /// grid row follows as one line with a comma after every value. An existing file at that
        /// path is overwritten.
        /// </summary>
        internal string SaveData(long[,] data,double linkRate,int iterationCount,int port,int currentIteration)
        {
            string dataFileName = EyeScopeUtils._CreatePathCsv(_td.SerialNumber, port, currentIteration);
            string fileCSV;
            if (iterationCount == 1)
            {
                fileCSV = Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, _td.SerialNumber, dataFileName);
            }
            else
            {
                fileCSV = Path.Combine(EyeScopeUtils.EyeScopeIterationsFolderPath, _td.SerialNumber, dataFileName);
            }
            
            using (StreamWriter outputFile = new StreamWriter(fileCSV))
            {
                        outputFile.WriteLine(port + "," + linkRate + ",");
                        for (int i = 0; i < data.GetLength(0); i++)
                        {
                            string temp = "";
                            for(int j=0;j<data.GetLength(1);j++)
                             {
                                 temp = temp + data[i, j]+",";
                            }
                            outputFile.WriteLine(temp);
                        }
                        
            }
            return fileCSV;
        }
        #endregion

        #region Get Register details

        /// <summary>
        /// Maps a register name to a short id for the C3 interface or a 32-bit address for the X2
        /// interface, chosen by accessRegisterThroughAddress. A name without a case, such as
        /// EOM_SerDes_Control_2, gives 0.
        /// </summary>
        private int GetRegisterId(Registers registerName)
        {
            int registerId=0;
            switch (registerName)
            {
                case Registers.EOM_Generation_3_Setting_0:
                    registerId = accessRegisterThroughAddress ? 0x1A001822 : 0xCC;
                    break;
                case Registers.EOM_Circuit_Control:
                    registerId = accessRegisterThroughAddress ? 0x1A00184E : 0xCE;
                    break;
                case Registers.EOM_Set1_Population_Counter_Reg_0:
                    registerId = accessRegisterThroughAddress ? 0x1A001854 : 0xE0;
                    break;
                case Registers.EOM_Set1_Population_Counter_Reg_2:
                    registerId = accessRegisterThroughAddress ? 0x1A001856 : 0xE1;
                    break;
                case Registers.EOM_Set1_Population_Counter_Reg_4:
                    registerId = accessRegisterThroughAddress ? 0x1A001858 : 0xE2;
                    break;
                case Registers.EOM_Set1_Population_Counter_Reg_6:
                    registerId = accessRegisterThroughAddress ? 0x1A00185A : 0xE3;
                    break;
                case Registers.EOM_DFE_UPDATE_CONTROL:
                    registerId = accessRegisterThroughAddress ? 0x1A001810 : 0xCA;
                    break;
                case Registers.EOM_G1_Setting4:
                    registerId = accessRegisterThroughAddress ? 0x1A001822 : 0xC2;
                    break;

                case Registers.EOM_G2_Setting4:
                    registerId = accessRegisterThroughAddress ? 0x1A001826 : 0xC4;
                    break;
                case Registers.EOM_G3_Setting4:
                    registerId = accessRegisterThroughAddress ? 0x1A00182A : 0xC6;
                    break;
                case Registers.EOM_G4_Setting4:
                    registerId = accessRegisterThroughAddress ? 0x1A00182E : 0xC8;
                    break;
                case Registers.EOM_Set1_Control0:
                    registerId = accessRegisterThroughAddress ? 0x1A001850 : 0xD0;
                    break;
                case Registers.EOM_Set1_Control1:
                    registerId = accessRegisterThroughAddress ? 0x1A001852 : 0xD2;
                    break;
                case Registers.EOM_Set1_Error_Counter2:
                    registerId = accessRegisterThroughAddress ? 0x1A001870 : 0xD6;
                    break;
                case Registers.EOM_Set1_Error_Counter3:
                    registerId = accessRegisterThroughAddress ? 0x1A001872 : 0xD8;
                    break;
                case Registers.EOM_Set1_Sample_Counter2:
                    registerId = accessRegisterThroughAddress ? 0x1A001868 : 0xDA;
                    break;
                case Registers.EOM_Set1_Sample_Counter3:
                    registerId = accessRegisterThroughAddress ? 0x1A00186A : 0xDC;
                    break;

            }
            return registerId;
        }
        #endregion
    }
}
