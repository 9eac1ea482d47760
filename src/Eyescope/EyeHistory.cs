using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// The eyes of a device kept in its history folder, newest first, one HistoryItem each. A
    /// double-click draws an item in the eye diagram, or takes it off again when it is drawn.
    /// </summary>
    public class EyeHistory : UserControl
    {
        public delegate int ItemLoadEvent(string path);
        public delegate void ItemDeleteEvent();
        public delegate void ItemDrawnorDeleted(bool itemDrawn);

        public event ItemLoadEvent OnItemLoadEvent;
        public event ItemDeleteEvent OnItemDeleteEvent;
        public event ItemDrawnorDeleted OnItemDrawnDeletedEvent;
        /// <summary>
        /// Tells the eye scope window whether an eye is drawn, for its save items.
        /// </summary>
        public event ItemDrawnorDeleted OnMainFormChangesEvent;

        private GroupBox groupBox1;
        private FlowLayoutPanel flowLayoutPanel1;

        public EyeHistory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The items, newest first.
        /// </summary>
        private HistoryItem[] Items
        {
            get { return flowLayoutPanel1.Controls.OfType<HistoryItem>().ToArray(); }
        }

        /// <summary>
        /// Lists every eye data file (*.csv) of the folder, oldest at the bottom.
        /// </summary>
        public void InitHistory(string folderPath)
        {
            foreach (string path in Directory.GetFiles(folderPath, "*.csv").OrderBy(File.GetCreationTime))
            {
                _AddItem(path);
            }
        }

        /// <summary>
        /// Adds the eye just drawn in the diagram at the top; it is the only drawn item.
        /// </summary>
        public void UpdateHistory(string csvPath)
        {
            foreach (HistoryItem item in Items)
            {
                item.ItemDrawn = false;
            }
            _AddItem(csvPath).ItemDrawn = true;
        }

        private HistoryItem _AddItem(string path)
        {
            HistoryItem item = new HistoryItem();
            item.initImage(path);
            item.OnHistoryItemDoubleClicked = _ItemDoubleClicked;
            item.OnHistoryItemSingleClicked = _ItemSingleClicked;
            flowLayoutPanel1.Controls.Add(item);
            flowLayoutPanel1.Controls.SetChildIndex(item, 0);
            return item;
        }

        private void _ItemSingleClicked(HistoryItem hi)
        {
            foreach (HistoryItem item in Items)
            {
                item.SelectionChangedSingleClick(hi);
            }
        }

        private void _ItemDoubleClicked(string eyeDataFilePath, HistoryItem hi)
        {
            foreach (HistoryItem item in Items)
            {
                item.SelectionChangedDoubleClick(hi);
            }

            bool drawn = hi.ItemDrawn;
            if (drawn)
            {
                if (OnItemLoadEvent != null)
                {
                    OnItemLoadEvent(eyeDataFilePath);
                }
            }
            else if (OnItemDeleteEvent != null)
            {
                OnItemDeleteEvent();
            }
            if (OnItemDrawnDeletedEvent != null)
            {
                OnItemDrawnDeletedEvent(drawn);
            }
            if (OnMainFormChangesEvent != null)
            {
                OnMainFormChangesEvent(drawn);
            }
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.flowLayoutPanel1);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "History";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // EyeHistory
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "EyeHistory";
            this.Size = new Size(197, 560);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
