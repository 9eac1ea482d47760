namespace ObsaTec.Controllers.LSI2500 {
    public static class LSI2500 {
        /// <summary>
        /// The codes are ushort values in the 0xC0xx, 0xC1xx and 0xC6xx groups. Several 0xC6xx
        /// codes are NoUnlock counterparts of 0xC0xx codes: LogEvent 0xC02E/0xC602, ReadDefectList
        /// 0xC023/0xC603 and ChangeEnhancedSecEraseBehavior 0xC038/0xC605. Numbers missing from the
        /// list, such as 0xC004-0xC007, are not assigned here.
        /// </summary>
        public enum DiagnosticActionCode : ushort {
            GetDiagInfo = 0xC000,
            DiagUnlock = 0xC001,
            DiagnosticsIdentify = 0xC002,
            Format = 0xC003,
            ConfigDriveUnique = 0xC008,
            WriteMfgRecord = 0xC009,
            ReadMfgRecord = 0xC00A,
            ConvertPhysicalAddress = 0xC00B,
            ReadRaw = 0xC00C,
            WriteRaw = 0xC00D,
            ReadPhysical = 0xC00F,
            ErasePhysical = 0xC010,
            WritePhysical = 0xC011,
            StartSelfTest = 0xC020,
            StopSelfTest = 0xC021,
            GetSelfTestStatus = 0xC022,
            ReadDefectList = 0xC023,
            ReadWearDistribution = 0xC026,
            LBASetError = 0xC027,
            ReadI2CRegister = 0xC028,
            WriteI2CRegister = 0xC029,
            ReadFlashUniqueID = 0xC02C,
            FlashTest = 0xC02D,
            LogEvent = 0xC02E,
            StartScapTest = 0xC030,
            GetScapTestHistory = 0xC031,
            SmartDiagnostics = 0xC033,
            ReadFlashID = 0xC034,
            StartMfgSelfTest = 0xC035,
            AbortMfgSelfTest = 0xC036,
            CompleteMfgSelfTest = 0xC037,
            ChangeEnhancedSecEraseBehavior = 0xC038,
            GetSnapshot = 0xC039,
            SetThermalThrottlingBehavior = 0xC03A,
            ClearSmart = 0xC100,
            DriveIOControlUser = 0xC600,
            PanicDumpExtractUser = 0xC601,
            LogEventNoUnlock = 0xC602,
            ReadDefectListNoUnlock = 0xC603,
            ChangeEnhancedSecEraseBehaviorNoUnlock = 0xC605,
            ChangeSectorSize = 0xC60B,
            ChangeSectorSizeInfo = 0xC60C
        }
    }
}
