/*
 * Holds three independent flags for an eye generation: running, finished, and drawn in the eye
 * controls. Nothing links them, so callers must keep them consistent.
 */
namespace ObsaTec.EyeScope
{
    public class EyeGenerationProgressDetails
    {
        private bool _inProgress;
        private bool _progressCompleted;
        private bool _isItemDrawnInEyeControls;

        public bool InProgress
        {
            get { return _inProgress; }
            set { _inProgress = value; }
        }

        public bool ProgressCompleted
        {
            get { return _progressCompleted; }
            set { _progressCompleted = value; }
        }

        public bool IsItemDrawnInEyeControls
        {
            get { return _isItemDrawnInEyeControls; }
            set { _isItemDrawnInEyeControls = value; }
        }
    }
}
