/*
 * Defines named, read-only power condition constants for the SCSI START STOP UNIT command, each
 * pairing a power condition value with a modifier, so callers pick one instance rather than
 * building the two numbers themselves.
 */
namespace ObsaTec.SAS
{
    /// <summary>
    /// Power Condition enumeration for SCSI Start/Stop Unit command.
    /// </summary>
    public class PowerConditions
    {
        /// <summary>
        /// START_VALID is the only entry whose value is 0x0; its modifier is also zero.
        /// </summary>
        public static readonly PowerCondition START_VALID   = new PowerCondition() { Name = "START_VALID",     PowerConditionValue = 0x0, PowerConditionModifier = 0x0 };
        public static readonly PowerCondition ACTIVE        = new PowerCondition() { Name = "ACTIVE",           PowerConditionValue = 0x1, PowerConditionModifier = 0x0 };
        /// <summary>
        /// The three IDLE entries share value 0x2 and differ only by modifier 0, 1 or 2, so the
        /// modifier alone tells them apart.
        /// </summary>
        public static readonly PowerCondition IDLE_a        = new PowerCondition() { Name = "IDLE_a",           PowerConditionValue = 0x2, PowerConditionModifier = 0x0 };
        public static readonly PowerCondition IDLE_b        = new PowerCondition() { Name = "IDLE_b",           PowerConditionValue = 0x2, PowerConditionModifier = 0x1 };
        public static readonly PowerCondition IDLE_c        = new PowerCondition() { Name = "IDLE_c",           PowerConditionValue = 0x2, PowerConditionModifier = 0x2 };
        public static readonly PowerCondition STANDBY_z     = new PowerCondition() { Name = "STANDBY_z",        PowerConditionValue = 0x3, PowerConditionModifier = 0x0 };
        public static readonly PowerCondition STANDBY_y     = new PowerCondition() { Name = "STANDBY_y",        PowerConditionValue = 0x3, PowerConditionModifier = 0x1 };
        public static readonly PowerCondition LU_CONTROL    = new PowerCondition() { Name = "LU_CONTROL",       PowerConditionValue = 0x7, PowerConditionModifier = 0x0 };
        /// <summary>
        /// The forced variants reuse the same modifier pattern under value 0xA for idle and 0xB for
        /// standby, matching the 0x2 and 0x3 entries above.
        /// </summary>
        public static readonly PowerCondition FORCE_IDLE_a_0 = new PowerCondition() { Name = "FORCE_IDLE_a_0",   PowerConditionValue = 0xA, PowerConditionModifier = 0x0 };
        public static readonly PowerCondition FORCE_IDLE_b_0 = new PowerCondition() { Name = "FORCE_IDLE_b_0",   PowerConditionValue = 0xA, PowerConditionModifier = 0x1 };
        public static readonly PowerCondition FORCE_IDLE_c_0 = new PowerCondition() { Name = "FORCE_IDLE_c_0",   PowerConditionValue = 0xA, PowerConditionModifier = 0x2 };
        public static readonly PowerCondition FORCE_STANDBY_z_0 = new PowerCondition() { Name = "FORCE_STANDBY_z_0",   PowerConditionValue = 0xB, PowerConditionModifier = 0x0 };
        public static readonly PowerCondition FORCE_STANDBY_y_0 = new PowerCondition() { Name = "FORCE_STANDBY_y_0",   PowerConditionValue = 0xB, PowerConditionModifier = 0x1 };
    }
}
