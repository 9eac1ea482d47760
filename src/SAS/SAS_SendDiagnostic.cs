/*
 * Defines the self-test codes in two forms: a sealed class that acts as a typed enum with a lookup
 * by byte, and a plain nested enum inside SendDiagnostic. A helper maps the background and
 * extended flags to the same numeric codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.Helpers;

namespace ObsaTec.SAS {
    public sealed class SelfTestCode {
        /// <summary>
        /// Both dictionaries are declared before the static instances because static field
        /// initializers run in textual order. If they were moved below, the private constructor
        /// would find them null and type initialization would throw.
        /// </summary>
        private static readonly Dictionary<string, SelfTestCode> keyInstance = new Dictionary<string, SelfTestCode>();
        private static readonly Dictionary<byte, SelfTestCode> valInstance = new Dictionary<byte, SelfTestCode>();

        private readonly string _name;
        private readonly byte _value;

        public static readonly SelfTestCode NO_SELFTEST = new SelfTestCode(0x0, "No Self-Test Requested");
        public static readonly SelfTestCode BACKGROUND_SHORT = new SelfTestCode(0x1, "Background Short Self-Test");
        public static readonly SelfTestCode BACKGROUND_EXT = new SelfTestCode(0x2, "Background Extended Self-Test");
        public static readonly SelfTestCode ABORT_BACKGROUND = new SelfTestCode(0x4, "Abort Background Self-Test");
        public static readonly SelfTestCode FOREGROUND_SHORT = new SelfTestCode(0x5, "Foreground Short Self-Test");
        public static readonly SelfTestCode FOREGROUND_EXT = new SelfTestCode(0x6, "Foreground Extended Self-Test");

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The byte representation of the enum.</param>
        /// <param name="name">The string representation of the enum.</param>
        private SelfTestCode(byte value, string name) {
            this._name = name;
            this._value = value;
            // Uses indexer assignment, not Add, so a repeated name or value overwrites the earlier
            // entry instead of throwing.
            keyInstance[name] = this;
            valInstance[value] = this;
        }

        public override string ToString() {
            return _name;
        }

        /// <summary>
        /// Only the six registered bytes convert; any other value, such as 0x3, throws
        /// InvalidCastException.
        /// </summary>
        public static explicit operator SelfTestCode(byte value) {
            SelfTestCode code;
            if (valInstance.TryGetValue(value, out code)) {
                return code;
            }
            else {
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Lets an instance be passed wherever a byte is expected; FOREGROUND_EXT gives 0x6.
        /// </summary>
        public static implicit operator byte(SelfTestCode code) {
            return code._value;
        }

        public static implicit operator string(SelfTestCode code) {
            return code._name;
        }
    }

    public class SendDiagnostic {
        #region " Constants "
        public const int _MAX_MESSAGE_LENGTH = 16;

        private const int _PAYLOAD_LENGTH = 20;
        #endregion " Constants "

        #region " Enums "
        public enum SendDiagnosticPage : byte {
            MARK = 0xDB
        }

        /// <summary>
        /// Inside SendDiagnostic this nested enum hides the outer SelfTestCode class, so
        /// unqualified uses here mean the enum. Both carry the same six values.
        /// </summary>
        public enum SelfTestCode : byte {
            NO_SELFTEST = 0x0,
            BACKGROUND_SHORT = 0x1,
            BACKGROUND_EXT = 0x2,
            ABORT_BACKGROUND = 0x4,
            FOREGROUND_SHORT = 0x5,
            FOREGROUND_EXT = 0x6
        }
        #endregion " Enums "

        #region " Static methods "

        /// <summary>
        /// Convert to the self test flag from boolean.
        /// </summary>
        /// <param name="background">Determine if background</param>
        /// <param name="extended">Determine if extended</param>
        /// <returns>The self test code.</returns>
        public static int GetSelfTestCode(bool background, bool extended) {
            // The four branches cover every combination of the two flags, so this starting 0
            // (NO_SELFTEST) is never returned.
            int selfTestCode = 0;

            // Short, background
            if (background == true && extended == false) {
                selfTestCode = 1;
            }
            // Extended, background
            else if (background == true && extended == true) {
                selfTestCode = 2;
            }
            // Short, foreground
            else if (background == false && extended == false) {
                // Each foreground code is the matching background code plus 4: short 1 becomes 5
                // and extended 2 becomes 6. Value 4 itself is the abort code.
                selfTestCode = 5;
            }
            // Extended, foreground
            else if (background == false && extended == true) {
                selfTestCode = 6;
            }

            return selfTestCode;
        }
        #endregion " Static methods "
    }
}
