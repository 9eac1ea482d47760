/*
 * Windows Forms control that shows an eye plot made from a CSV file, or a message label in its
 * place. DrawImage has EyeScopeUtils convert the file. On the -2 result it shows the invalid-file
 * text in the label and hides the picture. Otherwise it shows the resized image and hides the
 * label. DeleteImage clears and hides the picture but leaves the label hidden.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObsaTec.CustomControls;

namespace ObsaTec.Eyescope
{
    public class EyeDiagram : UserControl
    {
        private const string _invalidCSVFile = "Invalid CSV file is selected";

        private IContainer components;
        private GradientPanel gradientPanel1;
        public GroupBox groupBox1;
        public Label labeldatanotavailable;
        public PictureBox pictureBoxplottingeye;

        public EyeDiagram()
        {
            InitializeComponent();

            // Runs after InitializeComponent so these values replace the designer's label size,
            // position and text, while the label stays hidden.
            this.labeldatanotavailable.MaximumSize = new Size(350, 80);
            this.labeldatanotavailable.Location = new Point(155, 176);
            this.labeldatanotavailable.Text = "Eye data history is not available,    'Generate Eye' to plot the data";
        }
        
        internal int DrawImage(string path)
        {
            object eyePlotObject = EyeScopeUtils.CsvToPngConvert(path);

            // The converter returns an object, and the int -2 marks a CSV it could not plot.
            if ((eyePlotObject is int) && ((int)eyePlotObject == -2))
            {
                this.labeldatanotavailable.Text = _invalidCSVFile;
                labeldatanotavailable.Visible = true;
                pictureBoxplottingeye.Visible = false;
                return -2;
            }

            // Scaled to a fixed 570x400 whatever the control's current size.
            this.pictureBoxplottingeye.Image = EyeScopeUtils.ResizeImage(((Image)eyePlotObject), new Size(570, 400));

            // Keeps the source path of the displayed plot with the picture box.
            this.pictureBoxplottingeye.Tag = path;

            labeldatanotavailable.Visible = false;
            pictureBoxplottingeye.Visible = true;

            return 1;
        }

        internal void DeleteImage()
        {
            this.pictureBoxplottingeye.Image = null;
            this.pictureBoxplottingeye.Visible = false;
            this.pictureBoxplottingeye.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.gradientPanel1 = new GradientPanel(this.components);
            this.groupBox1 = new GroupBox();
            this.labeldatanotavailable = new Label();
            this.pictureBoxplottingeye = new PictureBox();
            this.gradientPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxplottingeye)).BeginInit();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.AutoSize = true;
            this.gradientPanel1.BorderStyle = Border3DStyle.Adjust;
            this.gradientPanel1.Controls.Add(this.groupBox1);
            this.gradientPanel1.Dock = DockStyle.Fill;
            this.gradientPanel1.EnableMouseEvents = false;
            this.gradientPanel1.EndColor = Color.LightGray;
            this.gradientPanel1.IsSelected = false;
            this.gradientPanel1.Location = new Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new Size(480, 361);
            this.gradientPanel1.StartColor = Color.LightSteelBlue;
            this.gradientPanel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.labeldatanotavailable);
            this.groupBox1.Controls.Add(this.pictureBoxplottingeye);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(480, 361);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Plotting Eye";
            // 
            // labeldatanotavailable
            // 
            this.labeldatanotavailable.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labeldatanotavailable.AutoSize = true;
            this.labeldatanotavailable.Font = new Font("Calibri", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labeldatanotavailable.Location = new Point(176, 175);
            this.labeldatanotavailable.Name = "labeldatanotavailable";
            this.labeldatanotavailable.Size = new Size(174, 23);
            this.labeldatanotavailable.TabIndex = 2;
            this.labeldatanotavailable.Text = "Eye Data Not Loaded";
            this.labeldatanotavailable.Visible = false;
            // 
            // pictureBoxplottingeye
            // 
            this.pictureBoxplottingeye.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBoxplottingeye.Location = new Point(12, 15);
            this.pictureBoxplottingeye.Name = "pictureBoxplottingeye";
            this.pictureBoxplottingeye.Size = new Size(457, 339);
            this.pictureBoxplottingeye.TabIndex = 0;
            this.pictureBoxplottingeye.TabStop = false;
            // 
            // EyeDiagram
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.gradientPanel1);
            this.Name = "EyeDiagram";
            this.Size = new Size(480, 361);
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.pictureBoxplottingeye)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
