/*
 * Paints a panel with a linear gradient and a 3D border, and lets it act as a toggle tile. Two
 * colour pairs are kept. The base pair is set through StartColor, EndColor or ResetColors. The
 * shown pair is what OnPaint draws: _ShowColors sets it to the base pair darkened while selected,
 * and the hover handler lightens it. Clicks flip IsSelected, which raises SelectedChanged only on
 * a real change. AddMouseEventHandlers wires only the child controls present when it runs, so call
 * it after the children are added, and only once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObsaTec.CustomControls
{
    /// <summary>
    /// A panel painted with a linear gradient and a 3D border. A click on the panel or on a child
    /// control toggles IsSelected once AddMouseEventHandlers was called; with EnableMouseEvents
    /// the colours also follow the mouse.
    /// </summary>
    public class GradientPanel : Panel
    {
        /// <summary>
        /// The colours OnPaint draws; they differ from the base pair while the panel is selected
        /// (darkened) or hovered (lightened).
        /// </summary>
        private Color _startColor = Globals._GRAD_COLOR1;
        private Color _endColor = Globals._GRAD_COLOR2;
        /// <summary>
        /// The caller's colours, from which the selected and hover shades are derived.
        /// </summary>
        private Color _baseStartColor = Globals._GRAD_COLOR1;
        private Color _baseEndColor = Globals._GRAD_COLOR2;
        private LinearGradientMode _mode = LinearGradientMode.Vertical;
        private Border3DStyle _borderStyle = Border3DStyle.Adjust;
        private bool _isSelected;

        public event EventHandler SelectedChanged;

        public GradientPanel()
        {
            // All drawing happens in OnPaint, without a separate background erase, and is double
            // buffered. ResizeRedraw repaints the whole panel on resize, so the gradient stretches
            // to fit.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public GradientPanel(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Sets both the shown and base colour. A selected panel therefore shows the undarkened
        /// colour until the next _ShowColors call, for example from ResetColors.
        /// </summary>
        public Color StartColor { get { return _startColor; } set { _startColor = _baseStartColor = value; Invalidate(); } }

        public Color EndColor { get { return _endColor; } set { _endColor = _baseEndColor = value; Invalidate(); } }

        public LinearGradientMode Mode { get { return _mode; } set { _mode = value; Invalidate(); } }

        /// <summary>
        /// Hides Panel.BorderStyle; OnPaint draws only this 3D style. Code holding the panel as a
        /// plain Panel reaches the base property instead.
        /// </summary>
        public new Border3DStyle BorderStyle { get { return _borderStyle; } set { _borderStyle = value; Invalidate(); } }

        /// <summary>
        /// Hover recolouring on MouseEnter/MouseLeave.
        /// </summary>
        public bool EnableMouseEvents { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the current value does nothing, so SelectedChanged fires only on an
                // actual change.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    _ShowColors(value);
                    SelectedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// New base colours; the panel shows them unless it is selected or hovered.
        /// </summary>
        public void ResetColors(Color start, Color end)
        {
            _baseStartColor = start;
            _baseEndColor = end;
            _ShowColors(_isSelected);
        }

        /// <summary>
        /// Clicks on the panel and its child controls toggle IsSelected.
        /// </summary>
        public void AddMouseEventHandlers()
        {
            Click += _OnClick;
            MouseEnter += _OnMouseEnter;
            MouseLeave += _OnMouseLeave;
            foreach (Control c in Controls)
            {
                c.Click += _OnClick;
                c.MouseEnter += _OnMouseEnter;
                c.MouseLeave += _OnMouseLeave;
            }
        }

        private void _OnClick(object sender, EventArgs e)
        {
            IsSelected = !IsSelected;
        }

        private void _OnMouseEnter(object sender, EventArgs e)
        {
            // A selected panel keeps its dark shade on hover.
            if (EnableMouseEvents && !_isSelected)
            {
                _startColor = ControlPaint.Light(_baseStartColor);
                _endColor = ControlPaint.Light(_baseEndColor);
                Invalidate();
            }
        }

        private void _OnMouseLeave(object sender, EventArgs e)
        {
            if (EnableMouseEvents)
            {
                // Restores the darkened colours when selected, or the base pair otherwise.
                _ShowColors(_isSelected);
            }
        }

        private void _ShowColors(bool selected)
        {
            _startColor = selected ? ControlPaint.Dark(_baseStartColor) : _baseStartColor;
            _endColor = selected ? ControlPaint.Dark(_baseEndColor) : _baseEndColor;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            // LinearGradientBrush rejects an empty rectangle, so painting is skipped when the
            // panel is minimised or has zero size.
            if (r.Width > 0 && r.Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(r, _startColor, _endColor, _mode))
                {
                    e.Graphics.FillRectangle(brush, r);
                }
                ControlPaint.DrawBorder3D(e.Graphics, r, _borderStyle);
            }
            // Raises the Paint event so subscribers can draw on top of the gradient.
            base.OnPaint(e);
        }
    }
}
