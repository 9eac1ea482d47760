/*
 * Defines a fixed set of named SCSI commands as typed values, each pairing an operation code byte
 * with an optional service action and a display name. The constructor is private, and the only
 * instances are the static fields below; each constructor call also registers its instance in a
 * dictionary keyed by name. Implicit conversions let an instance stand where an int, byte or
 * string is expected, giving the opcode byte or the name. Many commands share an opcode byte and
 * differ only by service action, so two instances can convert to the same number while staying
 * distinct as objects and by name.
 */
#region

using System.Collections.Generic;

#endregion

namespace ObsaTec.SAS
{
    public sealed class OpCodes
    {
        /// <summary>
        /// Declared before the instance fields on purpose: static initializers run in textual
        /// order, so moving this below them would leave it null when the constructor writes to it.
        /// Keys are the name strings exactly as written, spaces, parentheses and underscores
        /// included, and a repeated name replaces the earlier entry rather than throwing.
        /// </summary>
        private static readonly Dictionary<string, OpCodes> keyInstance = new Dictionary<string, OpCodes>();
        /// <summary>
        /// A null service action marks a command identified by its opcode byte alone.
        /// </summary>
        public static readonly OpCodes ACCESS_CONTROL_IN = new OpCodes(0x86, null, "ACCESS CONTROL IN");
        public static readonly OpCodes ACCESS_CONTROL_OUT = new OpCodes(0x87, null, "ACCESS CONTROL OUT");
        /// <summary>
        /// 0xA4 is shared by CHANGE ALIASES, MANAGEMENT PROTOCOL OUT, REMOVE I_T NEXUS, SET
        /// IDENTIFYING INFORMATION, SET PRIORITY, SET TARGET PORT GROUPS and SET TIMESTAMP; only
        /// the service action tells them apart.
        /// </summary>
        public static readonly OpCodes CHANGE_ALIASES = new OpCodes(0xA4, 0x000B, "CHANGE ALIASES");
        /// <summary>
        /// 0x83 is shared by this entry, both EXTENDED COPY variants, POPULATE TOKEN and WRITE
        /// USING TOKEN.
        /// </summary>
        public static readonly OpCodes COPY_OPERATION_ABORT = new OpCodes(0x83, 0x001C, "COPY OPERATION ABORT");

        public static readonly OpCodes EXTENDED_COPY_LID4 = new OpCodes(0x83, 0x0001, "EXTENDED COPY (LID4)");
        /// <summary>
        /// Service action 0x0000 is a real value, kept distinct from null by the nullable field, so
        /// this entry differs from one that has no service action.
        /// </summary>
        public static readonly OpCodes EXTENDED_COPY_LID1 = new OpCodes(0x83, 0x0000, "EXTENDED COPY (LID1)");
        public static readonly OpCodes INQUIRY = new OpCodes(0x12, null, "INQUIRY");
        public static readonly OpCodes LOG_SELECT = new OpCodes(0x4C, null, "LOG SELECT");

        public static readonly OpCodes LOG_SENSE = new OpCodes(0x4D, null, "LOG SENSE");
        /// <summary>
        /// 0xA3 is shared by MANAGEMENT PROTOCOL IN and the REPORT commands that carry a service
        /// action, from 0x0005 to 0x0010.
        /// </summary>
        public static readonly OpCodes MANAGEMENT_PROTOCOL_IN = new OpCodes(0xA3, 0x0010, "MANAGEMENT PROTOCOL IN");
        public static readonly OpCodes MANAGEMENT_PROTOCOL_OUT = new OpCodes(0xA4, 0x0010, "MANAGEMENT PROTOCOL OUT");
        /// <summary>
        /// The 6- and 10-byte forms of MODE SELECT and MODE SENSE are separate instances with their
        /// own opcode bytes.
        /// </summary>
        public static readonly OpCodes MODE_SELECT_6 = new OpCodes(0x15, null, "MODE SELECT(6)");
        public static readonly OpCodes MODE_SELECT_10 = new OpCodes(0x55, null, "MODE SELECT(10)");

        public static readonly OpCodes MODE_SENSE_6 = new OpCodes(0x1A, null, "MODE SENSE(6)");
        public static readonly OpCodes MODE_SENSE_10 = new OpCodes(0x5A, null, "MODE SENSE(10)");
        public static readonly OpCodes PERSISTENT_RESERVE_IN = new OpCodes(0x5E, null, "PERSISTENT RESERVE IN");
        public static readonly OpCodes PERSISTENT_RESERVE_OUT = new OpCodes(0x5F, null, "PERSISTENT RESERVE OUT");

        public static readonly OpCodes READ_ATTRIBUTE = new OpCodes(0x8C, null, "READ ATTRIBUTE");
        public static readonly OpCodes READ_BUFFER = new OpCodes(0x3C, null, "READ BUFFER");
        public static readonly OpCodes READ_MEDIA_SERIAL_NUMBER = new OpCodes(0xAB, 0x0001, "READ MEDIA SERIAL NUMBER");

        /// <summary>
        /// 0x84 carries service actions 0x0000 to 0x0008 across the RECEIVE COPY and ROD token
        /// entries, and also appears without one as RECEIVE COPY RESULTS, so an int of 0x84 alone
        /// maps to many entries.
        /// </summary>
        public static readonly OpCodes RECEIVE_COPY_DATA_LID4 = new OpCodes(0x84, 0x0006, "RECEIVE COPY DATA (LID4)");
        public static readonly OpCodes RECEIVE_COPY_DATA_LID1 = new OpCodes(0x84, 0x0001, "RECEIVE COPY DATA (LID1)");

        public static readonly OpCodes RECEIVE_COPY_OPERATING_PARAMS = new OpCodes(0x84, 0x0003,
            "RECEIVE COPY OPERATING PARAMETERS");

        public static readonly OpCodes RECEIVE_COPY_FAILURE_DETAILS_LID1 = new OpCodes(0x84, 0x0004,
            "RECEIVE COPY FAILURE DETAILS (LID1)");

        public static readonly OpCodes RECEIVE_COPY_STATUS_LID4 = new OpCodes(0x84, 0x0005, "RECEIVE COPY STATUS (LID4)");
        public static readonly OpCodes RECEIVE_COPY_STATUS_LID1 = new OpCodes(0x84, 0x0000, "RECEIVE COPY STATUS (LID1)");

        public static readonly OpCodes RECEIVE_ROD_TOKEN_INFO = new OpCodes(0x84, 0x0007,
            "RECEIVE ROD TOKEN INFORMATION");

        /// <summary>
        /// 0x7F is shared by this entry and every 32-byte command below, each with its own service
        /// action, for example READ(32) 0x0009 and WRITE(32) 0x000B.
        /// </summary>
        public static readonly OpCodes RECEIVE_CREDENTIAL = new OpCodes(0x7F, 0x1800, "RECEIVE CREDENTIAL");

        public static readonly OpCodes RECEIVE_DIAGNOSTIC_RESULTS = new OpCodes(0x1C, null, "RECEIVE DIAGNOSTIC RESULTS");

        public static readonly OpCodes REMOVE_I_T_NEXUS = new OpCodes(0xA4, 0x000C, "REMOVE I_T NEXUS");
        public static readonly OpCodes REPORT_ALIASES = new OpCodes(0xA3, 0x000B, "REPORT ALIASES");
        public static readonly OpCodes REPORT_ALL_ROD_TOKENS = new OpCodes(0x84, 0x0008, "REPORT ALL ROD TOKENS");

        public static readonly OpCodes REPORT_IDENTIFYING_INFO = new OpCodes(0xA3, 0x0005,
            "REPORT IDENTIFYING INFORMATION");

        public static readonly OpCodes REPORT_LUNS = new OpCodes(0xA0, null, "REPORT LUNS");
        public static readonly OpCodes REPORT_PRIORITY = new OpCodes(0xA3, 0x000E, "REPORT PRIORITY");

        public static readonly OpCodes REPORT_SUPPORTED_OPCODES = new OpCodes(0xA3, 0x000C,
            "REPORT SUPPORTED OPERATION CODES");

        public static readonly OpCodes REPORT_SUPPORTED_TASK_MANGMNT = new OpCodes(0xA3, 0x000D,
            "REPORT SUPPORTED TASK MANAGEMENT FUNCTIONS");

        public static readonly OpCodes REPORT_TARGET_PORT_GROUPS = new OpCodes(0xA3, 0x000A,
            "REPORT TARGET PORT GROUPS");

        public static readonly OpCodes REPORT_TIMESTAMP = new OpCodes(0xA3, 0x000F, "REPORT TIMESTAMP");

        public static readonly OpCodes REQUEST_SENSE = new OpCodes(0x03, null, "REQUEST SENSE");
        public static readonly OpCodes SECURITY_PROTOCOL_IN = new OpCodes(0xA2, null, "SECURITY PROTOCOL IN");
        public static readonly OpCodes SECURITY_PROTOCOL_OUT = new OpCodes(0xB5, null, "SECURITY PROTOCOL OUT");
        /// <summary>
        /// The name string is the ToString result and dictionary key, so lookups must use this
        /// exact spelling.
        /// </summary>
        public static readonly OpCodes SEND_DIAGNOSTIC = new OpCodes(0x1D, null, "SEND_DIAGNOSTIC");

        public static readonly OpCodes SET_IDENTIFYING_INFORMATION = new OpCodes(0xA4, 0x0006,
            "SET IDENTIFYING INFORMATION");

        public static readonly OpCodes SET_PRIORITY = new OpCodes(0xA4, 0x000E, "SET PRIORITY");
        public static readonly OpCodes SET_TARGET_PORT_GROUPS = new OpCodes(0xA4, 0x000A, "SET_TARGET_PORT_GROUPS");
        public static readonly OpCodes SET_TIMESTAMP = new OpCodes(0xA4, 0x000F, "SET TIMESTAMP");
        /// <summary>
        /// Opcode 0x00 converts to the int 0, the same value as an unset int.
        /// </summary>
        public static readonly OpCodes TEST_UNIT_READY = new OpCodes(0x00, null, "TEST UNIT READY");
        public static readonly OpCodes WRITE_ATTRIBUTE = new OpCodes(0x8D, null, "WRITE ATTRIBUTE");
        public static readonly OpCodes WRITE_BUFFER = new OpCodes(0x3B, null, "WRITE BUFFER");


        /// <summary>
        /// The 12- and 16-byte pass-through forms use different opcode bytes and no service action.
        /// </summary>
        public static readonly OpCodes ATA_PASSTHRU_12 = new OpCodes(0xA1, null, "ATA PASS-THROUGH(12)");
        public static readonly OpCodes ATA_PASSTHRU_16 = new OpCodes(0x85, null, "ATA PASS-THROUGH(16)");
        public static readonly OpCodes COMPARE_AND_WRITE = new OpCodes(0x89, null, "COMPARE AND WRITE");
        public static readonly OpCodes FORMAT_UNIT = new OpCodes(0x04, null, "FORMAT UNIT");
        /// <summary>
        /// 0x9E is shared by GET LBA STATUS, READ CAPACITY(16), READ LONG(16) and REPORT REFERRALS,
        /// with service actions 0x0012, 0x0010, 0x0011 and 0x0013.
        /// </summary>
        public static readonly OpCodes GET_LBA_STATUS = new OpCodes(0x9E, 0x0012, "GET LBA STATUS");

        public static readonly OpCodes ORWRITE_16 = new OpCodes(0x8B, null, "ORWRITE(16)");
        public static readonly OpCodes ORWRITE_32 = new OpCodes(0x7F, 0x000E, "ORWRITE(32)");
        public static readonly OpCodes POPULATE_TOKEN = new OpCodes(0x83, 0x0010, "POPULATE TOKEN");

        public static readonly OpCodes PREFETCH_10 = new OpCodes(0x34, null, "PRE-FETCH(10)");
        public static readonly OpCodes PREFETCH_16 = new OpCodes(0x90, null, "PRE-FETCH(16)");
        public static readonly OpCodes PREVENT_ALLOW_MEDIUM_REMOVAL = new OpCodes(0x1E, null,
            "PREVENT ALLOW MEDIUM REMOVAL");

        public static readonly OpCodes READ_10 = new OpCodes(0x28, null, "READ(10)");
        public static readonly OpCodes READ_12 = new OpCodes(0xA8, null, "READ(12)");
        public static readonly OpCodes READ_16 = new OpCodes(0x88, null, "READ(16)");
        public static readonly OpCodes READ_32 = new OpCodes(0x7F, 0x0009, "READ(32)");

        public static readonly OpCodes READ_CAPACITY_10 = new OpCodes(0x25, null, "READ CAPACITY(10)");
        public static readonly OpCodes READ_CAPACITY_16 = new OpCodes(0x9E, 0x0010, "READ CAPACITY(16)");
        public static readonly OpCodes READ_DEFECT_DATA_10 = new OpCodes(0x37, null, "READ DEFECT DATA(10)");
        public static readonly OpCodes READ_DEFECT_DATA_12 = new OpCodes(0xB7, null, "READ DEFECT DATA(12)");
        public static readonly OpCodes READ_LONG_10 = new OpCodes(0x3E, null, "READ LONG(10)");
        public static readonly OpCodes READ_LONG_16 = new OpCodes(0x9E, 0x0011, "READ LONG(16)");
        public static readonly OpCodes REASSIGN_BLOCKS = new OpCodes(0x07, null, "REASSIGN BLOCKS");
        /// <summary>
        /// Same opcode byte as the RECEIVE COPY entries above but with no service action, so it
        /// stands for the opcode as a whole.
        /// </summary>
        public static readonly OpCodes RECEIVE_COPY_RESULTS = new OpCodes(0x84, null, "RECEIVE COPY RESULTS");
        public static readonly OpCodes REDUNDANCY_GROUP_IN = new OpCodes(0xBA, null, "REDUNDANCY GROUP IN");
        public static readonly OpCodes REDUNDANCY_GROUP_OUT = new OpCodes(0xBB, null, "REDUNDANCY GROUP OUT");
        public static readonly OpCodes REPORT_REFERRALS = new OpCodes(0x9E, 0x0013, "REPORT REFERRALS");

        public static readonly OpCodes SANITIZE = new OpCodes(0x48, null, "SANITIZE");
        public static readonly OpCodes SPARE_IN = new OpCodes(0xBC, null, "SPARE IN");
        public static readonly OpCodes SPARE_OUT = new OpCodes(0xBD, null, "SPARE OUT");

        public static readonly OpCodes START_STOP_UNIT = new OpCodes(0x1B, null, "START STOP UNIT");
        public static readonly OpCodes SYNC_CACHE_10 = new OpCodes(0x35, null, "SYNCHRONIZE CACHE(10)");
        public static readonly OpCodes SYNC_CACHE_16 = new OpCodes(0x91, null, "SYNCHRONIZE CACHE(16)");
        public static readonly OpCodes UNMAP = new OpCodes(0x42, null, "UNMAP");

        public static readonly OpCodes VERIFY_10 = new OpCodes(0x2F, null, "VERIFY(10)");
        public static readonly OpCodes VERIFY_12 = new OpCodes(0xAF, null, "VERIFY(12)");
        public static readonly OpCodes VERIFY_16 = new OpCodes(0x8F, null, "VERIFY(16)");
        public static readonly OpCodes VERIFY_32 = new OpCodes(0x7F, 0x000A, "VERIFY(32)");

        public static readonly OpCodes VOLUME_SET_IN = new OpCodes(0xBE, null, "VOLUME SET IN");
        public static readonly OpCodes VOLUME_SET_OUT = new OpCodes(0xBF, null, "VOLUME SET OUT");

        public static readonly OpCodes WRITE_10 = new OpCodes(0x2A, null, "WRITE(10)");
        public static readonly OpCodes WRITE_12 = new OpCodes(0xAA, null, "WRITE(12)");
        public static readonly OpCodes WRITE_16 = new OpCodes(0x8A, null, "WRITE(16)");
        public static readonly OpCodes WRITE_32 = new OpCodes(0x7F, 0x000B, "WRITE(32)");
        public static readonly OpCodes WRITE_AND_VERIFY_10 = new OpCodes(0x2E, null, "WRITE AND VERIFY(10)");
        public static readonly OpCodes WRITE_AND_VERIFY_12 = new OpCodes(0xAE, null, "WRITE AND VERIFY(12)");
        public static readonly OpCodes WRITE_AND_VERIFY_16 = new OpCodes(0x8E, null, "WRITE AND VERIFY(16)");
        public static readonly OpCodes WRITE_AND_VERIFY_32 = new OpCodes(0x7F, 0x000C, "WRITE AND VERIFY(32)");
        public static readonly OpCodes WRITE_LONG_10 = new OpCodes(0x3F, null, "WRITE LONG(10)");
        /// <summary>
        /// The same service action as READ LONG(16), 0x0011, under a different opcode byte, so the
        /// pair is identified by opcode and service action together.
        /// </summary>
        public static readonly OpCodes WRITE_LONG_16 = new OpCodes(0x9F, 0x0011, "WRITE LONG(16)");
        public static readonly OpCodes WRITE_SAME_10 = new OpCodes(0x41, null, "WRITE SAME(10)");
        public static readonly OpCodes WRITE_SAME_16 = new OpCodes(0x93, null, "WRITE SAME(16)");
        public static readonly OpCodes WRITE_SAME_32 = new OpCodes(0x7F, 0x000D, "WRITE SAME(32)");
        public static readonly OpCodes WRITE_USING_TOKEN = new OpCodes(0x83, 0x0011, "WRITE USING TOKEN");
        public static readonly OpCodes XDWRITEREAD_10 = new OpCodes(0x53, null, "XDWRITEREAD(10)");
        public static readonly OpCodes XDWRITEREAD_32 = new OpCodes(0x7F, 0x0007, "XDWRITEREAD(32)");

        /// <summary>
        /// XPWRITE(10) holds 51h and XDWRITEREAD(10) holds 53h, both with no service action. Their int
        /// and byte values therefore differ.
        /// </summary>
        public static readonly OpCodes XPWRITE_10 = new OpCodes(0x51, null, "XPWRITE(10)");
        public static readonly OpCodes XPWRITE_32 = new OpCodes(0x7F, 0x0006, "XPWRITE(32)");
        /// <summary>
        /// Display name, returned by ToString and the string conversion and used as the dictionary
        /// key.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// The byte that both numeric conversions return.
        /// </summary>
        private readonly byte _opCode;

        //readonly values are only set once either in the static declaration or in the constructor!
        private readonly ushort? _sa;

        //Service Action... some opcodes don't have subcodes and need a null... nullable types allow you to set value to either a ushort or null;

        private OpCodes(byte opCode, ushort? serviceAction, string name)
        {
            // All three fields are assigned before the instance is registered, so the dictionary
            // never holds a half-set instance.
            _name = name;
            _opCode = opCode;
            _sa = serviceAction;

            //When you call the private constructor from the static part of the class, the OBJECT instance takes the values here too
            //Add the class instance variable to the dictionary via the reference keyInstance
            keyInstance[name] = this;
        }

        //this is overridden only because it's easy to debug/watch an object and you can immediately see the name of the opcode
        public override string ToString()
        {
            // Gives the display name, for example READ(16) for READ_16.
            return _name;
        }

        //overrides so when you assign the class instance (OpCodes.INQUIRY) to an int or byte, it will automatically convert
        public static implicit operator int(OpCodes code)
        {
            // Widens the byte, so READ_16 gives 136 (0x88); the service action is dropped, and a
            // null instance throws NullReferenceException.
            return code._opCode;
        }

        public static implicit operator byte(OpCodes code)
        {
            // Same byte as the int conversion; READ_32 and VERIFY_32 both give 0x7F.
            return code._opCode;
        }

        //assigning the class instance to a string gives the opcode name
        public static implicit operator string(OpCodes code)
        {
            // A null instance throws NullReferenceException here because _name is read from it.
            return code._name;
        }
    }
}
