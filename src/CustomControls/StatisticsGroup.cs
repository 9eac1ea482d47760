/*
 * Shows a titled list of label/value rows that the user can collapse and expand. A 22-pixel header
 * holds the title and an arrow image, and clicking the arrow switches between the header's height
 * and a saved expanded height, turning the image 180 degrees each time. AddContent stacks rows
 * downward in the content panel and stripes them with EvensColor and OddsColor by insertion order.
 * It grows either the live height or the saved expanded height, depending on whether the content
 * is shown. ClearContent resets stacking, striping and heights; Initialize calls it, so rows
 * belong after Initialize, and the stripe colours must be set before the rows that use them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObsaTec.CustomControls
{
    public class StatisticsGroup : UserControl
    {
        /// <summary>
        /// Read only when a row is added, so changing it later does not restripe rows that already
        /// exist.
        /// </summary>
        [DefaultValue(typeof(Color), "LightSteelBlue")]
        [Category("Appearance"), Description("Background color shading of even-numbered content.")]
        public Color EvensColor { get; set; }

        [Description("Background color shading of odd-numbered content."), Category("Appearance"), DefaultValue(typeof(Color), "White")]
        public Color OddsColor { get; set; }

        /// <summary>
        /// Reads and writes the header label's text directly, so no separate copy of the title is
        /// kept.
        /// </summary>
        [Category("Appearance"), Description("Group description text."), DefaultValue("title")]
        public string Title
        {
            get
            {
                return labelHeader.Text;
            }
            set
            {
                labelHeader.Text = value;
            }
        }

        /// <summary>
        /// True while rows are visible; AddContent uses it to decide whether a new row grows Height
        /// now or only _expandedHeight.
        /// </summary>
        protected bool isContentShown = true;

        /// <summary>
        /// Y position, inside the content panel, where the next row's top will go.
        /// </summary>
        private int _bottomPixel;

        /// <summary>
        /// Height to restore on expand; HideContent saves the current height here, and AddContent
        /// grows it while the group is collapsed.
        /// </summary>
        private int _expandedHeight;

        /// <summary>
        /// Count of rows added since the last clear; its parity picks each row's stripe colour.
        /// </summary>
        private int _contentIndex;

        private List<StatisticsGroup> _groupList = new List<StatisticsGroup>();

        private List<Label> _contentList = new List<Label>();

        private IContainer components;

        private Panel panelHeader;

        private PictureBox pictureBoxArrow;

        private Label labelHeader;

        private Panel panelContent;


        /// <summary>
        /// Starts at header height with an empty content panel while isContentShown is already
        /// true, so each row adds 22 pixels to Height: after three rows Height is 22 + 66 = 88.
        /// </summary>
        public StatisticsGroup()
        {
            InitializeComponent();
            panelContent.Height = 0;
            Height = panelHeader.Height;
        }

        protected virtual void StatisticsGroup_Load(object sender, EventArgs e)
        {
            // The arrow image is turned here and on every toggle, so its orientation alternates
            // with the shown/hidden state.
            pictureBoxArrow.Image.RotateFlip(RotateFlipType.Rotate180FlipNone);
            isContentShown = true;
            // Rows stack downward inside the content panel from 0, below any rows added before
            // Load ran.
            _bottomPixel = panelContent.Controls.OfType<Panel>().Select(p => p.Bottom).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Chooses the branch from the current state; the rotation inside each branch keeps image
        /// and state in step.
        /// </summary>
        protected virtual void pictureBoxArrow_Click(object sender, EventArgs e)
        {
            if (isContentShown)
            {
                HideContent();
            }
            else
            {
                ShowContent();
            }
        }

        private void ShowContent()
        {
            pictureBoxArrow.Image.RotateFlip(RotateFlipType.Rotate180FlipNone);
            Height = _expandedHeight;
            isContentShown = true;
            Refresh();
        }

        private void HideContent()
        {
            pictureBoxArrow.Image.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // Saved before shrinking so ShowContent returns to exactly this height; rows added
            // while hidden are added onto this saved value.
            _expandedHeight = Height;
            Height = panelHeader.Height;
            isContentShown = false;
            Refresh();
        }

        public void ClearContent()
        {
            // The row controls are removed and the striping, stacking and height start over.
            panelContent.Controls.Clear();
            _contentIndex = 0;
            _bottomPixel = 0;
            // Whether shown or hidden, the next expand returns only to header height until new
            // rows are added.
            _expandedHeight = panelHeader.Height;
            Height = panelHeader.Height;
        }

        public void AddContent(string label, string value)
        {
            Label labelLeft = new Label();
            Label labelRight = new Label();
            Panel panelArea = new Panel();

            // All three controls carry the row index in Tag, and the parity test below reads it
            // back: index 0 is even and gets EvensColor, index 1 gets OddsColor.
            labelLeft.Tag = labelRight.Tag = panelArea.Tag = _contentIndex;
            _contentIndex++;

            panelArea.Height = 22;
            panelArea.Width = panelContent.Width;

            labelLeft.Width = (int)(panelContent.Width * 0.5);
            labelLeft.AutoEllipsis = true;
            labelLeft.Text = label;
            labelLeft.TextAlign = ContentAlignment.MiddleLeft;

            labelRight.Width = (int)(panelContent.Width * 0.5);
            labelRight.AutoEllipsis = true;
            labelRight.Text = value;
            labelRight.TextAlign = ContentAlignment.MiddleLeft;

            // Transparent labels let the row panel's stripe colour show through behind the text.
            labelLeft.BackColor = Color.FromKnownColor(KnownColor.Transparent);
            labelRight.BackColor = Color.FromKnownColor(KnownColor.Transparent);

            if ((int)labelLeft.Tag % 2 == 0)
            {
                panelArea.BackColor = EvensColor;
            }
            else
            {
                panelArea.BackColor = OddsColor;
            }

            panelArea.Controls.Add(labelLeft);
            panelArea.Controls.Add(labelRight);
            
            panelContent.SuspendLayout();
            panelContent.Controls.Add(panelArea);
            
            // Grows the visible height now, or the height ShowContent will restore if the group is
            // collapsed.
            if (isContentShown)
            {
                Height += panelArea.Height;
            }
            else
            {
                _expandedHeight += panelArea.Height;
            }
            // Each row sits directly below the previous one. With 22-pixel rows starting at 0,
            // the third row's top is 44.
            panelArea.Top = _bottomPixel;
            _bottomPixel = panelArea.Bottom;
            panelArea.Left = panelContent.Left;
            // The right label is put flush with the right edge; the Resize pass called below then
            // sets both labels to half the content width.
            labelRight.Left = panelContent.Right - labelRight.Width;
            StatisticsGroup_Resize(this, new EventArgs());

            panelContent.ResumeLayout();
            panelContent.Refresh();
        }

        /// <summary>
        /// Splits every row between its two labels; it runs when the control resizes and after each
        /// added row. The left label is recognised by sitting at panelContent.Left, which is 0 for
        /// the fill-docked panel, and any label further right is aligned to the right edge. With a
        /// width of 298, half is 149: the left label is 149 wide and the right one starts 149
        /// pixels from the right edge.
        /// </summary>
        private void StatisticsGroup_Resize(object sender, EventArgs e)
        {
            SuspendLayout();
            try
            {
                foreach (Control c1 in panelContent.Controls)
                {
                    if (c1 is Panel)
                    {
                        Panel p = (Panel)c1;
                        p.Width = panelContent.Width;
                        foreach (Label c2 in p.Controls.OfType<Label>())
                        {
                            int half = panelContent.Width / 2;
                            int remainder = panelContent.Width % 2;
                            if (c2.Left == panelContent.Left)
                            {
                                c2.Width = half;
                            }
                            else if (c2.Left > panelContent.Left)
                            {
                                c2.Left = panelContent.Right - half;
                                if (remainder > 0)
                                {
                                    c2.Width = panelContent.Right - c2.Left;
                                }
                                else
                                {
                                    c2.Width = half;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // In finally so that layout resumes even if resizing a row throws.
                ResumeLayout();
                Refresh();
            }
        }

        /// <summary>
        /// Hover highlight on the arrow; MouseLeave sets it back to transparent.
        /// </summary>
        private void pictureBoxArrow_MouseEnter(object sender, EventArgs e)
        {
            pictureBoxArrow.BackColor = Color.FromKnownColor(KnownColor.ButtonShadow);
            pictureBoxArrow.Invalidate();
            pictureBoxArrow.Refresh();
        }

        private void pictureBoxArrow_MouseLeave(object sender, EventArgs e)
        {
            pictureBoxArrow.BackColor = Color.FromKnownColor(KnownColor.Transparent);
            pictureBoxArrow.Invalidate();
            pictureBoxArrow.Refresh();
        }

        /// <summary>
        /// Prepares a group for reuse. It resets the title, Tag and rows, sets the stripe colours
        /// for rows added afterwards, and matches the width and left edge of fdi.gradientPanel1. It
        /// anchors top, left and right so the group stretches with its container.
        /// </summary>
        internal void Initialize(string groupName, int tag, Color evenColor, Color oddColor, FormDeviceInfo fdi)
        {
            Title = groupName;
            this.Tag = 0;
            ClearContent();
            EvensColor = evenColor;
            OddsColor = oddColor;

            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Width = fdi.gradientPanel1.Width;
            this.Left = fdi.gradientPanel1.Left;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks the header to the top and fills the rest with the content panel; adding the
        /// content panel before the header makes the header dock first, so the fill panel takes
        /// only the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            panelHeader = new Panel();
            labelHeader = new Label();
            pictureBoxArrow = new PictureBox();
            panelContent = new Panel();
            panelHeader.SuspendLayout();
            ((ISupportInitialize)pictureBoxArrow).BeginInit();
            SuspendLayout();
            // 
            // panelHeader
            // 
            panelHeader.BackColor = SystemColors.Control;
            panelHeader.Controls.Add(labelHeader);
            panelHeader.Controls.Add(pictureBoxArrow);
            panelHeader.Dock = DockStyle.Top;
            panelHeader.Location = new Point(0, 0);
            panelHeader.Margin = new Padding(0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new Size(298, 22);
            panelHeader.TabIndex = 0;
            // 
            // labelHeader
            // 
            labelHeader.BackColor = Color.Transparent;
            labelHeader.Dock = DockStyle.Left;
            labelHeader.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            labelHeader.Location = new Point(0, 0);
            labelHeader.Margin = new Padding(0);
            labelHeader.Name = "labelHeader";
            labelHeader.Padding = new Padding(3, 0, 0, 0);
            labelHeader.Size = new Size(170, 22);
            labelHeader.TabIndex = 0;
            labelHeader.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pictureBoxArrow
            // 
            pictureBoxArrow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pictureBoxArrow.BackColor = Color.Transparent;
            pictureBoxArrow.BackgroundImageLayout = ImageLayout.Center;
            pictureBoxArrow.Image = global::ObsaTec.Properties.Resources.Expand_large;
            pictureBoxArrow.Location = new Point(274, 4);
            pictureBoxArrow.Margin = new Padding(0);
            pictureBoxArrow.Name = "pictureBoxArrow";
            pictureBoxArrow.Size = new Size(14, 14);
            pictureBoxArrow.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBoxArrow.TabIndex = 1;
            pictureBoxArrow.TabStop = false;
            pictureBoxArrow.Click += new EventHandler(pictureBoxArrow_Click);
            pictureBoxArrow.MouseEnter += new EventHandler(pictureBoxArrow_MouseEnter);
            pictureBoxArrow.MouseLeave += new EventHandler(pictureBoxArrow_MouseLeave);
            // 
            // panelContent
            // 
            panelContent.Dock = DockStyle.Fill;
            panelContent.Location = new Point(0, 22);
            panelContent.Margin = new Padding(0);
            panelContent.Name = "panelContent";
            panelContent.Size = new Size(298, 135);
            panelContent.TabIndex = 1;
            // 
            // StatisticsGroup
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(panelContent);
            Controls.Add(panelHeader);
            DoubleBuffered = true;
            MinimumSize = new Size(200, 2);
            Name = "StatisticsGroup";
            Size = new Size(298, 157);
            Load += new EventHandler(StatisticsGroup_Load);
            Resize += new EventHandler(StatisticsGroup_Resize);
            panelHeader.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxArrow).EndInit();
            ResumeLayout(false);

        }
    }
}
