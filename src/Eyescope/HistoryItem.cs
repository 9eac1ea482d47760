/*
 * Shows one saved eye-data CSV as a history thumbnail with port, link-rate and creation-time
 * labels, and tracks two states: selected, shown by a check mark, and drawn, shown by a darker
 * background. Clicks are not handled here; they are passed through delegate fields to whatever
 * owner assigned them. The owner then calls SelectionChangedSingleClick or
 * SelectionChangedDoubleClick on items to update their state. initImage must run before hover or
 * double-click, because both read the file path it stores in the picture box Tag.
 */
using System.Windows.Forms;
using System.IO;
using System.Drawing;


namespace ObsaTec.Eyescope
{
    public partial class HistoryItem : UserControl
    {
        internal bool _selected = false;
        internal bool _itemDrawn = false;


        /// <summary>
        /// These are plain delegate fields, not events, so an owner assigns one handler each; every
        /// raise below checks for null first.
        /// </summary>
        internal delegate void HistoryItemDoubleClicked(string eyeDataFilePath, HistoryItem hi);
        internal HistoryItemDoubleClicked OnHistoryItemDoubleClicked = null;

        internal delegate void HistoryItemSelectionChanged(string eyeDataFilePath);
        internal HistoryItemSelectionChanged OnHistoryItemSelectionChanged = null;

        internal delegate void HistoryItemSingleClicked(HistoryItem hi);
        internal HistoryItemSingleClicked OnHistoryItemSingleClicked = null;


        public HistoryItem()
        {
            InitializeComponent();
        }

        public void initImage(string eyeDataFilePath)
        {
            // The file must pass CsvToPngConvert's checks (33 lines, 65 columns, integer cells);
            // otherwise that method returns an int and this cast to Image fails.
            System.Drawing.Image eyeImage = (System.Drawing.Image)EyeScopeUtils.CsvToPngConvert(eyeDataFilePath);

            pbEyeDiagram.Image = EyeScopeUtils.ResizeImage(eyeImage, new Size(154, 81));
            pbEyeDiagram.Tag = eyeDataFilePath;

            string firstLine;

            using (var sr = new StreamReader(eyeDataFilePath))
            {
                // This is the header of the CSV
                firstLine = sr.ReadLine();
            }
            // The header's first field is shown as the port and the second as the link rate, so a
            // header with fewer than two fields throws here.
            var propertiesList = firstLine.Split(',');
            portLabel.Text = propertiesList[0];
            linkRateLabel.Text = propertiesList[1] + "Gb/s";

            // The time shown is the file's creation time from the file system, not a value read
            // from the CSV.
            generationTimeLabel.Text = File.GetCreationTime(eyeDataFilePath).ToString();
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                UpdateBorder();
            }
        }

        public bool ItemDrawn
        {
            get
            {
                return _itemDrawn;
            }
            set
            {
                _itemDrawn = value;
                // Drawing an item also selects it, but clearing ItemDrawn leaves _selected as it
                // was.
                if (_itemDrawn)
                {
                    _selected = true;
                }
                UpdateBorder();
            }
        }

        private void UpdateBorder()
        {
            pbChecked.Visible = _selected;

            if (_itemDrawn)
            {
                this.BackColor = SystemColors.ControlDark;
            }
            else
            {
                this.BackColor = SystemColors.ControlLightLight;
            }
        }

        private void pbEyeDiagram_MouseEnter(object sender, System.EventArgs e)
        {

            // Enter and Leave set opposite borders, so an unselected item shows a 3D border only
            // while the mouse is over it.
            pbEyeDiagram.BorderStyle = Selected ? BorderStyle.None : BorderStyle.Fixed3D;

        }

        private void pbEyeDiagram_MouseHover(object sender, System.EventArgs e)
        {

            var eyeDataFilePath = (string)pbEyeDiagram.Tag;
            string firstLine;

            using (var sr = new StreamReader(eyeDataFilePath))
            {
                // This is the header of the CSV
                firstLine = sr.ReadLine();
            }
            var propertiesList = firstLine.Split(',');

            System.Windows.Forms.ToolTip ttControlEvent = new System.Windows.Forms.ToolTip();
            ttControlEvent.SetToolTip(pbEyeDiagram, "Channel:" + propertiesList[0] + "\nGeneration Time: " + File.GetCreationTime(eyeDataFilePath));

        }

        private void pbEyeDiagram_MouseLeave(object sender, System.EventArgs e)
        {

            pbEyeDiagram.BorderStyle = Selected ? BorderStyle.Fixed3D : BorderStyle.None;

        }

        private void pbEyeDiagram_Click(object sender, System.EventArgs e)
        {
            if (OnHistoryItemSingleClicked != null)
            {
                OnHistoryItemSingleClicked(this);
            }
        }

        private void pbEyeDiagram_DoubleClick(object sender, System.EventArgs e)
        {
            if(OnHistoryItemDoubleClicked != null)
            {
                OnHistoryItemDoubleClicked(pbEyeDiagram.Tag.ToString(), this);
            }
        }


        internal void SelectionChangedSingleClick(HistoryItem hi)
        {
            // Every item may receive the call, but only the clicked one toggles its selection.
            if(this == hi)
            {
                Selected = !_selected;
            }
        }

        internal void SelectionChangedDoubleClick(HistoryItem hi)
        {
            // Example: if A is drawn and B is double-clicked, A is cleared because it was drawn,
            // and B becomes drawn. Double-clicking A while it is drawn just clears it.
            if ((this == hi && ItemDrawn == false) || _itemDrawn)
            {
                ItemDrawn = !_itemDrawn;
            }
        }
    }
}
