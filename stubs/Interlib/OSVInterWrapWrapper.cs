// Stands in for: OSVInterWrapWrapper, the vendor's wrapper of the native eye-scope (eye opening
// measurement, EOM) register layout, used by src/Eyescope/EyeGenerationThroughReadWriteRegister.cs.
// Register access itself goes through the program's ReadRegister/WriteRegister.
//
// Values the program fixes: EYE_SIGNAL negative 3, positive 1 (its "(3,1)" comments);
// EOM_UA_RE_MASK = EOM_SIGN_1_0_MASK = 0x3; EOM_Sample_Count_Bits = 24 (GetBER_Q24);
// 2 x Total_Phase <= 64 grid columns; (EOM_Vol_Max - 1) / EOM_Vol_Step + EOM_Vol_Max / EOM_Vol_Step
// <= 32 grid rows. Total_Phase x EOM_PI_SET_FULL_STEP = 640 makes the program's fallback eye
// centre, 320, the middle of the phase scan.
// The other masks are a chosen register layout, consistent with how the program uses them:
//   Control0: bits 0..5 voltage (EOM_SE_MASK), bits 6..7 eye sign, bit 15 EOM_VALID.
//   Control1: bits 0..9 phase (EOM_PI_SET_MASK), bit 15 EOM_STATUS_MEAS_DONE (a register
//             simulation must read it as set, or each measurement polls 10000 times).
//   Generation 3 setting 0: bits 5..6 VMC select; DFE update control: bit 10 post override;
//   G1..G4 setting 4: bits 8..10 loop-time reset, bit 11 RXEQ state machine, bit 12 override.

namespace OSVInterWrapWrapper
{
    public enum EYE_SIGNAL
    {
        EYE_SIGNAL_POSITIVE = 1,
        EYE_SIGNAL_NEGATIVE = 3
    }

    public static class EOM
    {
        public const int Total_Phase = 32;
        public const int EOM_Vol_Max = 16;
        public const int EOM_Vol_Step = 1;
        public const int EOM_PI_SET_FULL_STEP = 20;
        public const int EOM_Sample_Count_Bits = 24;

        public const ushort EOM_VMC_SELECT_MASK = 0x0060;
        public const ushort EOM_DFE_POST_OVERRIDE = 0x0400;
        public const ushort G_LOOPTIME_RESET_MASK = 0x0700;
        public const ushort G_LOOPTIME_RESET_RXEQSM = 0x0800;
        public const ushort G_LOOPTIME_RESET_OVERRIDE = 0x1000;
        public const ushort EOM_SE_MASK = 0x003F;
        public const ushort EOM_PI_SET_MASK = 0x03FF;
        public const ushort EOM_VALID = 0x8000;
        public const ushort EOM_STATUS_MEAS_DONE = 0x8000;
        public const ushort EOM_UA_RE_MASK = 0x3;
        public const ushort EOM_SIGN_1_0_MASK = 0x3;
    }
}
