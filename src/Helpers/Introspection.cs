/*
 * Returns the calling method's name by reading the current stack trace.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ObsaTec.Helpers {
    public static class Introspection {
        /// <summary>
        /// Keeps this method as its own stack frame, so index 1 below is the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethod() {
            StackTrace trace = new StackTrace();
            StackFrame frame = trace.GetFrame(1);
            return frame.GetMethod().Name;
        }
    }
}
