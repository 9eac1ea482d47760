/*
 * A text box that owns a separate Label and keeps it placed beside, above, below or over itself,
 * according to LabelPosition. The label is not a child of the text box. It is given the same
 * parent, so it can sit outside the text box's bounds. MoveLabel recomputes the label's location
 * from Left, Top, Width, Height, Right and Bottom each time the text box moves or resizes, the
 * auto-sized label resizes, or the alignment changes. The label sits 5 pixels from the text box
 * edge, except when it is centred over it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ObsaTec.CustomControls
{
    /// <summary>
    /// A text box with an associated label.
    /// </summary>
    public class LabelledTextBox : TextBox
    {
        private Label _label;
        private ContentAlignment _labelAlignment;

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public LabelledTextBox()
        {
            _label = new Label();
            _label.AutoSize = true;
            // Font and Location are copied only once here. Later moves reach the label through
            // OnLocationChanged, and font changes reach it through the Font override.
            _label.Font = Font;
            _label.Location = Location;
            // AutoSize makes the label resize whenever its text or font changes, and this handler
            // then repositions it so its new width is used.
            _label.Resize += new EventHandler(label_Resize);
            _label.Text = "description";
            _labelAlignment = ContentAlignment.MiddleLeft;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The label follows the text box into each new parent as a sibling, and it gets a null
            // parent when the text box is removed.
            _label.Parent = Parent;
        }

        #endregion

        #region Private Methods

        private void MoveLabel()
        {
            // Each of the nine ContentAlignment values has a case. A value outside them leaves the
            // label where it is.
            switch (_labelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    // Centres the label horizontally under the text box. For example, Left 100,
                    // Width 80 and a 120-wide label give x = 100 + (80 - 120) / 2 = 80, so the
                    // label overhangs by 20 pixels on each side.
                    if (_label.Width > Width)
                    {
                        _label.Location = new Point(Left +
                            (Width - _label.Width) / 2, Bottom + 5);
                    }
                    else
                    {
                        _label.Location = new Point(Left -
                            (_label.Width - Width) / 2, Bottom + 5);
                    }
                    break;
                case ContentAlignment.BottomLeft:
                    _label.Location = new Point(Left, Bottom + 5);
                    break;
                case ContentAlignment.BottomRight:
                    _label.Location = new Point(Right - _label.Width, Bottom + 5);
                    break;
                case ContentAlignment.MiddleCenter:
                    // Places the label directly over the text box, centred in both directions.
                    if (_label.Width > Width)
                    {
                        _label.Location = new Point(Left +
                            (Width - _label.Width) / 2,
                            Top + TextBoxHeightMidPoint());
                    }
                    else
                    {
                        _label.Location = new Point(Left -
                            (_label.Width - Width) / 2,
                            Top + TextBoxHeightMidPoint());
                    }
                    break;
                case ContentAlignment.MiddleLeft:
                    // Puts the label's right edge 5 pixels left of the text box. For example, Left
                    // 100 and a 60-wide label give x = 35.
                    _label.Location = new Point(Left - _label.Width - 5,
                        Top + TextBoxHeightMidPoint());
                    break;
                case ContentAlignment.MiddleRight:
                    _label.Location = new Point(Right + 5,
                        Top + TextBoxHeightMidPoint());
                    break;
                case ContentAlignment.TopCenter:
                    if (_label.Width > Width)
                    {
                        // The y value puts the label's bottom edge 5 pixels above the text box
                        // top.
                        _label.Location = new Point(Left +
                            (Width - _label.Width) / 2, Top - _label.Height - 5);
                    }
                    else
                    {
                        _label.Location = new Point(Left -
                            (_label.Width - Width) / 2, Top - _label.Height - 5);
                    }
                    break;
                case ContentAlignment.TopLeft:
                    _label.Location = new Point(Left, Top - _label.Height - 5);
                    break;
                case ContentAlignment.TopRight:
                    _label.Location = new Point(Right - _label.Width,
                        Top - _label.Height - 5);
                    break;
            }
        }

        private int TextBoxHeightMidPoint()
        {
            // For example, Height 20 and a 13-high label give (20 - 13) / 2 = 3 after integer
            // division. A label taller than the box gives a negative offset, which lifts it above
            // Top.
            int halfway = (Height - _label.Height) / 2;
            return halfway;
        }
        
        #endregion

        #region Event Handlers

        void label_Resize(object sender, EventArgs e)
        {
            MoveLabel();
        }
        
        /// <summary>
        /// Event handle for control resizing.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // The base call comes first so that Resize subscribers still run, and then the label
            // is placed using the new size.
            base.OnResize(e);
            MoveLabel();
        }

        /// <summary>
        /// Event handle for control location change.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            MoveLabel();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Public accessor for the label.
        /// </summary>
        /// <value>The text of the label.</value>
        [DefaultValue("description"),
        Description("The text to place in the label."),
        Category("Custom")]
        public string LabelText
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        /// <summary>
        /// The position of the label relative to the text box.
        /// </summary>
        [Category("Custom"),
        Description("The position of the label relative to the text box."),
        DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment LabelPosition
        {
            get { return _labelAlignment; }
            // Setting the alignment repositions the label at once instead of waiting for the next
            // move or resize.
            set { _labelAlignment = value; MoveLabel(); }
        }

        /// <summary>
        /// The font of the text box.
        /// </summary>
        /// <value>The font of the text box.</value>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // Assigns the label first and then the text box. Either assignment can change a
                // size, and the resulting resize re-runs MoveLabel.
                base.Font = _label.Font = value;
            }
        } 
        #endregion
    }
}
