namespace ObsaTec.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObsaTec.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap _25_SATA_XceedStorS_SSD_300dpi {
            get {
                object obj = ResourceManager.GetObject("_25_SATA_XceedStorS_SSD_300dpi", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap add {
            get {
                object obj = ResourceManager.GetObject("add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AssignFW_20x20 {
            get {
                object obj = ResourceManager.GetObject("AssignFW_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ataerrorcodes {
            get {
                return ResourceManager.GetString("ataerrorcodes", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap blankSSD {
            get {
                object obj = ResourceManager.GetObject("blankSSD", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BootDrive_24x24 {
            get {
                object obj = ResourceManager.GetObject("BootDrive_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Checked {
            get {
                object obj = ResourceManager.GetObject("Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CheckMark {
            get {
                object obj = ResourceManager.GetObject("CheckMark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CheckPowerMode_20x20 {
            get {
                object obj = ResourceManager.GetObject("CheckPowerMode_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CloudSpeed__Gen_II {
            get {
                object obj = ResourceManager.GetObject("CloudSpeed__Gen_II", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CloudSpeed_1000E_300dpi {
            get {
                object obj = ResourceManager.GetObject("CloudSpeed_1000E_300dpi", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CloudSpeed_1500 {
            get {
                object obj = ResourceManager.GetObject("CloudSpeed_1500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CloudSpeed_500 {
            get {
                object obj = ResourceManager.GetObject("CloudSpeed_500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CommandBuilder_20x20 {
            get {
                object obj = ResourceManager.GetObject("CommandBuilder_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Completed {
            get {
                object obj = ResourceManager.GetObject("Completed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CoreDump_20x20 {
            get {
                object obj = ResourceManager.GetObject("CoreDump_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DecodeBinary_20x20 {
            get {
                object obj = ResourceManager.GetObject("DecodeBinary_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap device_locked_24x24 {
            get {
                object obj = ResourceManager.GetObject("device_locked_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DeviceInfoIcon {
            get {
                object obj = ResourceManager.GetObject("DeviceInfoIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DiagnosticsReport_20x20 {
            get {
                object obj = ResourceManager.GetObject("DiagnosticsReport_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap drive_clean_icon_16pixel {
            get {
                object obj = ResourceManager.GetObject("drive_clean_icon_16pixel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap drive_slim_raid_4disks_icon_16pixel {
            get {
                object obj = ResourceManager.GetObject("drive_slim_raid_4disks_icon_16pixel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap empty {
            get {
                object obj = ResourceManager.GetObject("empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EventLog_20x20 {
            get {
                object obj = ResourceManager.GetObject("EventLog_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Expand_large {
            get {
                object obj = ResourceManager.GetObject("Expand_large", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Failed {
            get {
                object obj = ResourceManager.GetObject("Failed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap folder_report_64 {
            get {
                object obj = ResourceManager.GetObject("folder_report_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap format {
            get {
                object obj = ResourceManager.GetObject("format", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Format_20x20 {
            get {
                object obj = ResourceManager.GetObject("Format_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap forward_icon {
            get {
                object obj = ResourceManager.GetObject("forward_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GenerateEye {
            get {
                object obj = ResourceManager.GetObject("GenerateEye", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap generating {
            get {
                object obj = ResourceManager.GetObject("generating", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Help_20x20 {
            get {
                object obj = ResourceManager.GetObject("Help_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap IceChip {
            get {
                object obj = ResourceManager.GetObject("IceChip", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Idle_20x20 {
            get {
                object obj = ResourceManager.GetObject("Idle_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InformationIcon {
            get {
                object obj = ResourceManager.GetObject("InformationIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Inquiry_20x20 {
            get {
                object obj = ResourceManager.GetObject("Inquiry_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Inquiry24x24 {
            get {
                object obj = ResourceManager.GetObject("Inquiry24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Inquiry32x32 {
            get {
                object obj = ResourceManager.GetObject("Inquiry32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap load {
            get {
                object obj = ResourceManager.GetObject("load", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Lock_20x20 {
            get {
                object obj = ResourceManager.GetObject("Lock_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lock_24x24 {
            get {
                object obj = ResourceManager.GetObject("lock_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LsiDiags {
            get {
                return ResourceManager.GetString("LsiDiags", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap MarkEventLog_20x20 {
            get {
                object obj = ResourceManager.GetObject("MarkEventLog_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ModeSelect_20x20 {
            get {
                object obj = ResourceManager.GetObject("ModeSelect_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ModeSense_20x20 {
            get {
                object obj = ResourceManager.GetObject("ModeSense_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string nvmeStructDefs {
            get {
                return ResourceManager.GetString("nvmeStructDefs", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Odyssey {
            get {
                object obj = ResourceManager.GetObject("Odyssey", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Optimus {
            get {
                object obj = ResourceManager.GetObject("Optimus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Optimus_16TB {
            get {
                object obj = ResourceManager.GetObject("Optimus_16TB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Orion {
            get {
                object obj = ResourceManager.GetObject("Orion", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OSV {
            get {
                object obj = ResourceManager.GetObject("OSV", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string part_numbers {
            get {
                return ResourceManager.GetString("part_numbers", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PowerMgmt_20x20 {
            get {
                object obj = ResourceManager.GetObject("PowerMgmt_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap protectioninfo_24x24 {
            get {
                object obj = ResourceManager.GetObject("protectioninfo_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReadCapacity_20x20 {
            get {
                object obj = ResourceManager.GetObject("ReadCapacity_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReadDefect_20x20 {
            get {
                object obj = ResourceManager.GetObject("ReadDefect_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReadLog_20x20 {
            get {
                object obj = ResourceManager.GetObject("ReadLog_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReadWrite_20x20 {
            get {
                object obj = ResourceManager.GetObject("ReadWrite_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Refresh_20x20 {
            get {
                object obj = ResourceManager.GetObject("Refresh_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Remove_15x15 {
            get {
                object obj = ResourceManager.GetObject("Remove_15x15", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap S_storage_logo_final {
            get {
                object obj = ResourceManager.GetObject("S_storage_logo_final", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap S_storage_logo_final_small {
            get {
                object obj = ResourceManager.GetObject("S_storage_logo_final_small", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelleTor_logo {
            get {
                object obj = ResourceManager.GetObject("SelleTor_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelleTor_logo_transparent_background {
            get {
                object obj = ResourceManager.GetObject("SelleTor_logo_transparent_background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string GaldaBex_License_Attributions {
            get {
                return ResourceManager.GetString("GaldaBex_License_Attributions", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Sanitize_20x20 {
            get {
                object obj = ResourceManager.GetObject("Sanitize_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string satastructdefs {
            get {
                return ResourceManager.GetString("satastructdefs", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Save_6530 {
            get {
                object obj = ResourceManager.GetObject("Save_6530", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string scsisensecodes {
            get {
                return ResourceManager.GetString("scsisensecodes", resourceCulture);
            }
        }
        
        internal static string scsistructdefs {
            get {
                return ResourceManager.GetString("scsistructdefs", resourceCulture);
            }
        }
        
        internal static string scsitabledefs {
            get {
                return ResourceManager.GetString("scsitabledefs", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap SecureErase_20x20 {
            get {
                object obj = ResourceManager.GetObject("SecureErase_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap security_lock_32x32 {
            get {
                object obj = ResourceManager.GetObject("security_lock_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SelfTest_20x20 {
            get {
                object obj = ResourceManager.GetObject("SelfTest_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SetFeatures_20x20 {
            get {
                object obj = ResourceManager.GetObject("SetFeatures_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SG_DiagReport_32 {
            get {
                object obj = ResourceManager.GetObject("SG_DiagReport_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SG_DiagReport_48 {
            get {
                object obj = ResourceManager.GetObject("SG_DiagReport_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SG_DiagReport_64 {
            get {
                object obj = ResourceManager.GetObject("SG_DiagReport_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SG_Download_32 {
            get {
                object obj = ResourceManager.GetObject("SG_Download_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SG_Refresh_32 {
            get {
                object obj = ResourceManager.GetObject("SG_Refresh_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon sgicon {
            get {
                object obj = ResourceManager.GetObject("sgicon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap sgicon_64x64 {
            get {
                object obj = ResourceManager.GetObject("sgicon_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap shield_green_64x64 {
            get {
                object obj = ResourceManager.GetObject("shield_green_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sleep_20x20 {
            get {
                object obj = ResourceManager.GetObject("Sleep_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SmartAttr24x24 {
            get {
                object obj = ResourceManager.GetObject("SmartAttr24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SmartAttr32x32 {
            get {
                object obj = ResourceManager.GetObject("SmartAttr32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SMARTAttributes_20x20 {
            get {
                object obj = ResourceManager.GetObject("SMARTAttributes_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ObsaTec_Logo_112x32 {
            get {
                object obj = ResourceManager.GetObject("ObsaTec_Logo_112x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ObsaTec_Logo_224x64 {
            get {
                object obj = ResourceManager.GetObject("ObsaTec_Logo_224x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Solid_State_Drive_icon {
            get {
                object obj = ResourceManager.GetObject("Solid_State_Drive_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Solid_State_Drive_icon_512pixel {
            get {
                object obj = ResourceManager.GetObject("Solid_State_Drive_icon_512pixel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SSS_Logo_RGB {
            get {
                object obj = ResourceManager.GetObject("SSS_Logo_RGB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Standby_20x20 {
            get {
                object obj = ResourceManager.GetObject("Standby_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StartStopUnit_20x20 {
            get {
                object obj = ResourceManager.GetObject("StartStopUnit_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap stop {
            get {
                object obj = ResourceManager.GetObject("stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap stop_icon {
            get {
                object obj = ResourceManager.GetObject("stop_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap tcg_24x24 {
            get {
                object obj = ResourceManager.GetObject("tcg_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Test {
            get {
                object obj = ResourceManager.GetObject("Test", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TestConditionalParam {
            get {
                object obj = ResourceManager.GetObject("TestConditionalParam", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TestGroup {
            get {
                object obj = ResourceManager.GetObject("TestGroup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TestOperator {
            get {
                object obj = ResourceManager.GetObject("TestOperator", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TestSequence {
            get {
                object obj = ResourceManager.GetObject("TestSequence", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TUR_20x20 {
            get {
                object obj = ResourceManager.GetObject("TUR_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Unlock_20x20 {
            get {
                object obj = ResourceManager.GetObject("Unlock_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap UpdateFW_20x20 {
            get {
                object obj = ResourceManager.GetObject("UpdateFW_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap UserGuide_20x20 {
            get {
                object obj = ResourceManager.GetObject("UserGuide_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Voyager {
            get {
                object obj = ResourceManager.GetObject("Voyager", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap WriteLog_20x20 {
            get {
                object obj = ResourceManager.GetObject("WriteLog_20x20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XceedStor_SATA_120dpi {
            get {
                object obj = ResourceManager.GetObject("XceedStor_SATA_120dpi", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
