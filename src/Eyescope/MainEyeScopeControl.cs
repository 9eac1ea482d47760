using System;
using System.Windows.Forms;
using ObsaTec.EyeScope;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// Class to show the Eye control
    /// </summary>
    public partial class MainEyeScopeControl : UserControl
    {
        protected EyeGenerationProgressDetails _eyeGenerationProgressDetails;

        public EyeGenerationProgressDetails EyeGenerationProgressDetail
        {
            set
            {
                _eyeGenerationProgressDetails = value;
            }
            get
            {
                return _eyeGenerationProgressDetails;
            }
        }

        /// <summary>
        /// MainEyeScopeControl constructor
        /// </summary>
        public MainEyeScopeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// History events are wired on Load, so anything the history raises before the control
        /// first loads reaches no handler.
        /// </summary>
        private void Maineyecontrol_Load(object sender, EventArgs e)
        {
            // Loading a history item draws it in the diagram, and deleting one removes it there.
            // The drawn state is passed on to the progress details.
            plottingHistory1.OnItemLoadEvent += new EyeHistory.ItemLoadEvent(interactive_Plotting1.DrawImage);
            plottingHistory1.OnItemDeleteEvent += new EyeHistory.ItemDeleteEvent(interactive_Plotting1.DeleteImage);
            plottingHistory1.OnItemDrawnDeletedEvent += new EyeHistory.ItemDrawnorDeleted(ItemDeletedFromEyeControls);
        }

        /// <summary>
        /// Method to reactivate the gen eye button in eye configuration, once the corresponding image has been deletd
        /// </summary>
        /// <param name="itemDrawn"></param>
        private void ItemDeletedFromEyeControls(bool itemDrawn)
        {
            // EyeGenerationProgressDetail must be set before any history draw or delete event
            // fires, otherwise this throws NullReferenceException.
            this.EyeGenerationProgressDetail.IsItemDrawnInEyeControls = itemDrawn;

        }

        /// <summary>
        /// Eye generator class
        /// </summary>
        public EyeGenerationThroughReadWriteRegister EyeGenerator { set; get; }
    }
}
