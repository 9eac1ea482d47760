using ObsaTec.OSV.Custom;
using osv_interlib;

namespace ObsaTec.OSV.TestExecution
{
    /// <summary>
    /// One device of a run and the sequence built for it (OSVDevice.SelectedSequence, set when the
    /// devices are chosen).
    /// </summary>
    public class TestExecutionContext
    {
        public TestExecutionContext(OSVDevice device)
        {
            Device = device;
            TestSequence = device.SelectedSequence;
        }

        public OSVDevice Device { get; private set; }

        public interlib_test_sequence TestSequence { get; private set; }
    }
}
