/*
 * Lets the user pick a TCG test case, enter its parameters and run it against the device given at
 * construction. Committing a case name rebuilds one row of controls per parameter inside
 * groupBox1, records each row in _ctrlPairs and resizes the form. Run walks the parameters by the
 * same index, stores each control's value or stops with a warning, and passes the case to
 * ExecuteTcgTestCase. Any exception from the run goes to ExceptionReporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObsaTec.Helpers;

namespace ObsaTec.TCG.UI
{
    public class FormTcgTestCasesUI : Form
    {
        private TestDevice _td;
        private TcgTestCase _selTestCase = null;
        /// <summary>
        /// One entry per parameter of the selected case, in parameter order. The key is the caption
        /// label, or null for a check box, which shows its own text; the value is the input control
        /// read back on Run.
        /// </summary>
        private List<KeyValuePair<Control, Control>> _ctrlPairs = new List<KeyValuePair<Control, Control>>();
        /// <summary>
        /// Every control added for parameters, kept so that the next selection can remove them from
        /// groupBox1.
        /// </summary>
        private List<Control> _addedCtrls = new List<Control>();
        /// <summary>
        /// Case names with an empty string at index 0; also used to size the drop-down on resize.
        /// </summary>
        private List<string> _tcList = new List<string>();
        private ToolTip _tt = new ToolTip();

        private System.ComponentModel.IContainer components = null;
        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private Button buttonOk;
        private Button buttonCancel;
        private GroupBox groupBox1;
        private ComboBox comboBoxTestCases;

        public FormTcgTestCasesUI(TestDevice testDevice)
        {
            InitializeComponent();
            _td = testDevice;
        }

        private void FormTcgTestCasesUI_Load(object sender, EventArgs e)
        {
            this.gradientPanel1.Dock = DockStyle.Fill;
            _LoadTestCases();
        }

        private void _LoadTestCases()
        {
            _tcList = TcgTestCase.GetTestCases().Select(tc => tc.Name).ToList();
            // With the blank entry first, no case is shown until the user commits one, and
            // choosing the blank entry later disables Run.
            _tcList.Insert(0, string.Empty);

            this.comboBoxTestCases.DataSource = new BindingSource(_tcList, null);
            this.comboBoxTestCases.SetDropDownWidthToLongestItem(_tcList.ToArray());
        }

        private void comboBoxTestCases_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string selItem = this.comboBoxTestCases.Text;
            // The tooltip repeats the full name, which may not fit in the combo's width.
            _tt.SetToolTip(this.comboBoxTestCases, selItem);

            if (string.IsNullOrWhiteSpace(selItem))
            {
                this.buttonOk.Enabled = false;
                return;
            }

            // Remove any pre-added controls
            this.SuspendLayout();
            // The previous case's controls are removed before new rows are built, so only the
            // current case's rows stay in the group box.
            _ctrlPairs.Clear();
            for (int i = 0; i < _addedCtrls.Count; i++)
            {
                this.groupBox1.Controls.Remove(_addedCtrls[i]);
            }

            // Get the test case from the list.
            _selTestCase = (TcgTestCase)(Types.EnumeratedType<string, TcgTestCaseParameter[]>)selItem;

            // A case with no parameters adds no rows, and Run passes it straight to execution.
            if (_selTestCase.Value.Length > 0)
            {
                // Add parameters that have been defined
                _AddParameters(_selTestCase.Value.ToList());
            }

            this.ResumeLayout(true);
            // The extra 55 pixels below the auto-sized group box make room for the buttons. With
            // no rows the group box is 63 high, which gives the designer's client height of 118.
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.groupBox1.Height + 55);
            this.Refresh();

            this.buttonOk.Enabled = true;
        }

        /// <summary>
        /// Method to render a list of test case parameters to the UI.
        /// </summary>
        /// <param name="parameters">A list of test case parameters.</param>
        private void _AddParameters(List<TcgTestCaseParameter> parameters)
        {
            // Rows start at the combo's bottom and left edges. y grows by each row's height plus a
            // small gap, so the rows stack in parameter order.
            int y = this.comboBoxTestCases.Bottom;
            int x = this.comboBoxTestCases.Left;

            // Widths are fractions of the combo width. At the designer's 255 pixels, a label gets
            // 137, an input 112 and a check box 252.
            int lblWidth = (int)(this.comboBoxTestCases.Width * 0.54);
            int ctrlWidth = (int)(this.comboBoxTestCases.Width * 0.44);
            int chkWidth = (int)(this.comboBoxTestCases.Width * 0.99);

            // Iterate through parameters, add label and control (based on type) and update coordinates.
            for (int i = 0; i < parameters.Count; i++)
            {
                string pName = parameters[i].ParameterName;
                Type pType = parameters[i].ParameterType;
                string[] pOptions = parameters[i].ParameterOptions;

                // Handle the string type
                if (pType == typeof(string))
                {
                    Label label = new Label();
                    label.AutoSize = false;
                    label.Width = lblWidth;
                    label.Text = pName;
                    label.Name = pName;

                    TextBox txtBox = new TextBox();
                    txtBox.Text = string.Empty;
                    txtBox.Name = pName;
                    txtBox.Width = ctrlWidth;
                    txtBox.SelectAll();

                    this.groupBox1.Controls.Add(label);
                    this.groupBox1.Controls.Add(txtBox);

                    // Each label sits 20 pixels below the running y. Its input sits 3 pixels
                    // higher and starts 3 pixels right of the label, so with x at 15 and a
                    // 137-wide label, the box starts at 156.
                    label.Top = y + 20;
                    y += label.Height + 3;
                    label.Left = x + 1;

                    txtBox.Top = label.Top - 3;
                    txtBox.Left = label.Width + label.Left + 3;

                    _addedCtrls.Add(label);
                    _addedCtrls.Add(txtBox);
                    _ctrlPairs.Add(new KeyValuePair<Control, Control>(label, txtBox));
                }
                // Handle the bool type
                else if (pType == typeof(bool))
                {
                    CheckBox cb = new CheckBox();
                    cb.AutoSize = false;
                    cb.Width = chkWidth;
                    cb.Text = pName;
                    cb.Name = pName;
                    cb.CheckAlign = System.Drawing.ContentAlignment.TopRight;

                    this.groupBox1.Controls.Add(cb);
                    cb.Top = y + 20;
                    y += cb.Height + 5;
                    cb.Left = x;

                    _addedCtrls.Add(cb);
                    // A check box has no separate label, so the key is null; buttonOk_Click reads
                    // only the value for bool parameters.
                    _ctrlPairs.Add(new KeyValuePair<Control, Control>(null, cb));
                }
                // Handle the numeric types
                else if (pType == typeof(ushort) ||
                    pType == typeof(uint) ||
                    pType == typeof(ulong) ||
                    pType == typeof(short) ||
                    pType == typeof(int) ||
                    pType == typeof(long) ||
                    pType == typeof(byte) ||
                    pType == typeof(sbyte))
                {
                    Label label = new Label();
                    label.AutoSize = false;
                    label.Width = lblWidth;
                    label.Text = pName;
                    label.Name = pName;

                    TextBox txtBox = new TextBox();
                    txtBox.Text = string.Empty;
                    txtBox.Name = pName;
                    txtBox.Width = ctrlWidth;
                    txtBox.SelectAll();

                    this.groupBox1.Controls.Add(label);
                    this.groupBox1.Controls.Add(txtBox);

                    label.Top = y + 20;
                    y += label.Height + 3;
                    label.Left = x + 1;

                    txtBox.Top = label.Top - 3;
                    txtBox.Left = label.Width + label.Left + 3;

                    _addedCtrls.Add(label);
                    _addedCtrls.Add(txtBox);
                    _ctrlPairs.Add(new KeyValuePair<Control, Control>(label, txtBox));
                }
                // Handle the multi-option type
                else if (pType == typeof(string[]))
                {
                    Label label = new Label();
                    label.AutoSize = false;
                    label.Width = lblWidth;
                    label.Text = pName;
                    label.Name = pName;

                    ComboBox comboBox = new ComboBox();
                    comboBox.Items.AddRange(pOptions);
                    // The first option is shown at start and treated as a placeholder, which Run
                    // refuses.
                    comboBox.Text = (string)comboBox.Items[0];
                    comboBox.Name = pName;
                    comboBox.Width = ctrlWidth;
                    comboBox.SetDropDownWidthToLongestItem(pOptions);

                    this.groupBox1.Controls.Add(label);
                    this.groupBox1.Controls.Add(comboBox);

                    label.Top = y + 20;
                    y += label.Height + 3;
                    label.Left = x + 1;

                    comboBox.Top = label.Top - 3;
                    comboBox.Left = label.Width + label.Left + 3;

                    _addedCtrls.Add(label);
                    _addedCtrls.Add(comboBox);
                    _ctrlPairs.Add(new KeyValuePair<Control, Control>(label, comboBox));
                }
                // Throw an exception if type is not supported.
                else
                {
                    // Any other parameter type throws, so every parameter of a listed case must be
                    // one of the types handled above.
                    throw new ApplicationException("Invalid Type: " + pType.ToString());
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Covers Run being pressed, or Enter reaching it through AcceptButton, before any case
            // was committed.
            if (_selTestCase == null)
                return;

            // pList[i] pairs with _ctrlPairs[i] because both follow the order of the same Value
            // array, and each supported type adds exactly one pair.
            List<TcgTestCaseParameter> pList = _selTestCase.Value.ToList();
            for (int i = 0; i < pList.Count; i++)
            {
                if (pList[i].ParameterType == typeof(bool))
                {
                    pList[i].SetValue(((CheckBox)_ctrlPairs[i].Value).Checked);
                    continue;
                }
                else if (pList[i].ParameterType == typeof(string[]))
                {
                    try
                    {
                        string pVal = ((ComboBox)_ctrlPairs[i].Value).Text;

                        // Check if value is blank and bail if validations fail.
                        if (string.IsNullOrWhiteSpace(pVal))
                        {
                            MessageBox.Show(_ctrlPairs[i].Key.Text + " is blank.", "TCG Test Cases", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        // Verify the placeholder option did not get selected.
                        if (pVal.Equals(pList[i].ParameterOptions[0], StringComparison.InvariantCultureIgnoreCase))
                        {
                            MessageBox.Show(_ctrlPairs[i].Key.Text + " value is not valid.", "TCG Test Cases", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        // 1st Attempt
                        if (pList[i].ParameterOptions.Any(p => p.Equals(pVal, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            pList[i].SetValue(pVal);
                            continue;
                        }
                        // 2nd Attempt
                        else if (ulong.TryParse(pVal, out ulong uVal))
                        {
                            pList[i].SetValue(uVal);
                            continue;
                        }
                        // Otherwise, the value is not valid...
                        else
                        {
                            MessageBox.Show(_ctrlPairs[i].Key.Text + " value is not valid.", "TCG Test Cases", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from reading or storing a value are rethrown with the parameter's
                        // caption and the inner exception's type name, with the original kept as
                        // InnerException.
                        var msg = string.Format("The value of {0} generated a {1}.", _ctrlPairs[i].Key.Text, ex.GetType().ToString());
                        throw new ApplicationException(msg, ex);
                    }
                }
                else
                {
                    try
                    {
                        string pVal = ((TextBox)_ctrlPairs[i].Value).Text;

                        // Check if value is blank and bail if validations fail.
                        if (string.IsNullOrWhiteSpace(pVal))
                        {
                            MessageBox.Show(_ctrlPairs[i].Key.Text + " is blank.", "TCG Test Cases", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        // String and numeric parameters both receive the raw text as a string,
                        // whatever their declared type.
                        pList[i].SetValue(pVal);
                    }
                    catch (Exception ex)
                    {
                        var msg = string.Format("The value of {0} generated a {1}.", _ctrlPairs[i].Key.Text, ex.GetType().ToString());
                        throw new ApplicationException(msg, ex);
                    }
                }
            }

            // Reached only when no check returned early, so the case runs only with every
            // parameter stored.
            var tcg = new ExecuteTcgTestCase(_td, _selTestCase);
            try
            {
                tcg.Go();
            }
            catch (Exception ex)
            {
                // A case that stops with an exception (a SATA drive, a step that failed) shows it
                // in the drive's report, as each TCG command does with its own errors.
                ObsaTec.ExceptionHandlers.ExceptionReporter.Print(ex, _td);
            }
        }

        /// <summary>
        /// The combo is anchored left and right, so resizing the form changes its width, and the
        /// drop-down width is recomputed from the full name list.
        /// </summary>
        private void FormTcgTestCasesUI_SizeChanged(object sender, EventArgs e)
        {
            this.comboBoxTestCases.SetDropDownWidthToLongestItem(_tcList.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Run is the AcceptButton and Close the CancelButton, so Enter runs the committed case and
        /// Esc closes the form. The group box auto-sizes around the rows added later, which the
        /// height update after each selection relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.groupBox1 = new GroupBox();
            this.comboBoxTestCases = new ComboBox();
            this.gradientPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new System.Drawing.Point(140, 85);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 12;
            this.buttonOk.Text = "Run";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(221, 85);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Close";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.AutoScroll = true;
            this.gradientPanel1.AutoSize = true;
            this.gradientPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Controls.Add(this.groupBox1);
            this.gradientPanel1.Dock = DockStyle.Fill;
            this.gradientPanel1.StartColor = System.Drawing.Color.LightGray;
            this.gradientPanel1.EndColor = System.Drawing.Color.Gray;
            this.gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(306, 118);
            this.gradientPanel1.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox1.Controls.Add(this.comboBoxTestCases);
            this.groupBox1.Location = new System.Drawing.Point(9, 10);
            this.groupBox1.MinimumSize = new System.Drawing.Size(285, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(285, 63);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select Test Case...";
            // 
            // comboBoxTestCases
            // 
            this.comboBoxTestCases.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxTestCases.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTestCases.FormattingEnabled = true;
            this.comboBoxTestCases.Location = new System.Drawing.Point(15, 23);
            this.comboBoxTestCases.Name = "comboBoxTestCases";
            this.comboBoxTestCases.Size = new System.Drawing.Size(255, 21);
            this.comboBoxTestCases.TabIndex = 0;
            this.comboBoxTestCases.SelectionChangeCommitted += new EventHandler(this.comboBoxTestCases_SelectionChangeCommitted);
            // 
            // FormTcgTestCasesUI
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = false;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(306, 118);
            this.Controls.Add(this.gradientPanel1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormTcgTestCasesUI";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "TCG Test Cases";
            this.Load += new EventHandler(this.FormTcgTestCasesUI_Load);
            this.SizeChanged += new EventHandler(this.FormTcgTestCasesUI_SizeChanged);
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
