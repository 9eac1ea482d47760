namespace ObsaTec.Types
{
    /// <summary>
    /// Common state shared by the sanitize command implementations.
    /// </summary>
    internal abstract class ASanitize
    {
        protected TestDevice _td;
        protected ISanitizeAction _action;
        /// <summary>
        /// Each derived command locks on this around Run, so one instance runs one command at a
        /// time.
        /// </summary>
        protected readonly object _thisLock = new object();

        internal ASanitize(TestDevice testDevice, ISanitizeAction action)
        {
            _td = testDevice;
            _action = action;
        }
    }
}
