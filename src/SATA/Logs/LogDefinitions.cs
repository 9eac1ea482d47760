/*
 * Resolves an ATA log address to a display name using a fixed list of log classes, each tagged
 * with a PageID attribute. GetLogName walks Definitions in list order, reads each type's PageID,
 * compares its page number with the requested address and returns that attribute's Name on the
 * first match. When nothing matches it returns a fixed placeholder string, never null or empty. An
 * exception while reading one type is reported and the walk goes on to the next type.
 */
using ObsaTec.ExceptionHandlers;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObsaTec.SATA.Logs
{
	public static class LogDefinitions
    {
        // List ALL definitions here.
        public static readonly Type GENERAL_PURPOSE_LOG_DIRECTORY = typeof(GeneralPurposeLogDirectory);
        public static readonly Type SUMMARY_SMART_ERROR_LOG = typeof(SummarySmartErrorLog);
        public static readonly Type COMPREHENSIVE_SMART_ERRROR_LOG = typeof(ComprehensiveSmartErrorLog);
        public static readonly Type EXT_COMPREHENSIVE_SMART_ERROR_LOG = typeof(ExtComprehensiveSmartErrorLog);
        public static readonly Type DEVICE_STATISTICS_LOG = typeof(DeviceStatisticsLog);
        public static readonly Type SMART_SELF_TEST_LOG = typeof(SmartSelfTestLog);
        public static readonly Type EXT_SMART_SELF_TEST_LOG = typeof(ExtSmartSelfTestLog);
        public static readonly Type POWER_CONDITIONS_LOG = typeof(PowerConditionsLog);
        public static readonly Type SELECTIVE_SELF_TEST_LOG = typeof(SelectiveSelfTestLog);
        public static readonly Type DEVICE_STATISTICS_NOTIFICATIONS_LOG = typeof(DeviceStatisticsNotificationsLog);
        public static readonly Type LPS_MISALIGNMENT_LOG = typeof(LpsMisalignmentLog);
        public static readonly Type NCQ_COMMAND_ERROR_LOG = typeof(NcqCommandErrorLog);
        public static readonly Type SATA_PHY_EVENT_COUNTERS_LOG = typeof(SataPhyEventCountersLog);
        public static readonly Type SATA_NCQ_QUEUE_MGMNT_LOG = typeof(SataNcqQueueMgmntLog);
        public static readonly Type SATA_NCQ_SEND_AND_RECEIVE_LOG = typeof(SataNcqSendAndReceiveLog);
        public static readonly Type LBA_STATUS_LOG = typeof(LbaStatusLog);
        public static readonly Type WRITE_STREAM_ERROR_LOG = typeof(WriteStreamErrorLog);
        public static readonly Type READ_STREAM_ERROR_LOG = typeof(ReadStreamErrorLog);
        public static readonly Type CURRENT_DEVICE_INTERNAL_STATUS_DATA_LOG = typeof(CurrentDeviceInternalStatusDataLog);
        public static readonly Type SAVED_DEVICE_INTERNAL_STATUS_DATA_LOG = typeof(SavedDeviceInternalStatusDataLog);
        public static readonly Type IDENTIFY_DEVICE_DATA_LOG = typeof(IdentifyDeviceDataLog);
        public static readonly Type SCT_COMMAND_AND_STATUS_LOG = typeof(SctCommandAndStatusLog);
        public static readonly Type SCT_DATA_TRANSFER_LOG = typeof(SctDataTransferLog);

        /// <summary>
        /// Lookup order for GetLogName: the first type whose page number matches wins, so if two
        /// classes carried the same page number the one listed earlier would be returned. A class
        /// declared above but left out of this list is never found by the lookup.
        /// </summary>
        public static readonly List<Type> Definitions = new List<Type>
        {
            // NOTE: These must be in EXACTLY THE SAME ORDER that
            //       NAME declarations appear above.
            GENERAL_PURPOSE_LOG_DIRECTORY,
            SUMMARY_SMART_ERROR_LOG,
            COMPREHENSIVE_SMART_ERRROR_LOG,
            EXT_COMPREHENSIVE_SMART_ERROR_LOG,
            DEVICE_STATISTICS_LOG,
            SMART_SELF_TEST_LOG,
            EXT_SMART_SELF_TEST_LOG,
            POWER_CONDITIONS_LOG,
            SELECTIVE_SELF_TEST_LOG,
            DEVICE_STATISTICS_NOTIFICATIONS_LOG,
            LPS_MISALIGNMENT_LOG,
            NCQ_COMMAND_ERROR_LOG,
            SATA_PHY_EVENT_COUNTERS_LOG,
            SATA_NCQ_QUEUE_MGMNT_LOG,
            SATA_NCQ_SEND_AND_RECEIVE_LOG,
            LBA_STATUS_LOG,
            WRITE_STREAM_ERROR_LOG,
            READ_STREAM_ERROR_LOG,
            CURRENT_DEVICE_INTERNAL_STATUS_DATA_LOG,
            SAVED_DEVICE_INTERNAL_STATUS_DATA_LOG,
            IDENTIFY_DEVICE_DATA_LOG,
            SCT_COMMAND_AND_STATUS_LOG,
            SCT_DATA_TRANSFER_LOG
        };

        /// <summary>
        /// Linear search over all 23 types, repeated on every call since nothing is cached; the
        /// reflection lookup runs once per type until a match breaks the loop.
        /// </summary>
        public static string GetLogName( int logAddress )
        {
            string retval = "Unknown Page Name";     // default value

            foreach ( Type t in Definitions )
            {
                try
                {
                    // Attribute.GetCustomAttribute returns null for a type without PageID; the
                    // call on the next line then throws, lands in the catch below and that type is
                    // skipped.
                    var attr = (CustomAttributes.PageID)Attribute.GetCustomAttribute( t, typeof( CustomAttributes.PageID ) );
                    if ( attr.GetPageNumber() == logAddress )
                    {
                        retval = attr.Name;
                        break;          // found it!
                    }
                }
                catch( Exception ex )
                {
                    // Reporting rather than rethrowing keeps one bad type from stopping the
                    // search; the placeholder name stays in place unless a later type matches.
                    ExceptionReporter.Print( ex );
                }
            }

            return retval;
        }
    }
}
