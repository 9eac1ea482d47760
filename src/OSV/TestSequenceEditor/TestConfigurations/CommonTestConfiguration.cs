/*
 * Builds an editor grid for a list of parameters and writes the edits back to those parameters.
 * Initialize must run before Save: it fills _parameters and _editors in step, so the editor at
 * index i belongs to parameter i, and Save relies on that pairing. Store recognises a check box by
 * its type and reads every other editor as text, then converts it by the same enum and integer
 * tests that CreateEditor used to pick the editor. CommonTestConfigurationForm wraps the control
 * in a dialog that stays open while Save reports an error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using osv_interlib;

namespace ObsaTec.OSV.TestSequenceEditor.TestConfigurations
{
    /// <summary>
    /// The parameters of one test case, one editor per parameter by its value type: a number, a
    /// check box, a list of the enum's names or of the allowed values, or text. Read-only
    /// parameters are shown but not editable. Save writes the values back into the parameters.
    /// </summary>
    public class CommonTestConfiguration : UserControl
    {
        /// <summary>
        /// Row height in pixels, used both for the grid rows and for ControlHeight, so the computed
        /// height fits the rows.
        /// </summary>
        private const int _ROW_HEIGHT = 27;
        private TableLayoutPanel tlpParameters;
        private ErrorProvider errorProvider1;
        /// <summary>
        /// Index-aligned with _editors; replaced on each Initialize.
        /// </summary>
        private List<interlib_parameter> _parameters = new List<interlib_parameter>();
        private List<Control> _editors = new List<Control>();

        public CommonTestConfiguration()
        {
            tlpParameters = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoScroll = true };
            tlpParameters.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            tlpParameters.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
            errorProvider1 = new ErrorProvider();
            Controls.Add(tlpParameters);
        }

        public interlib_test_case Test { get; private set; }

        /// <summary>
        /// The height that shows every parameter.
        /// </summary>
        public int ControlHeight
        {
            // Counts one spare row: 4 parameters give (4 + 1) * 27 = 135 pixels, and an empty list
            // gives 27.
            get { return (_parameters.Count + 1) * _ROW_HEIGHT; }
        }

        /// <summary>
        /// True when a parameter can be edited.
        /// </summary>
        public bool RequiresInput
        {
            // False when the list is empty or every parameter is read-only.
            get { return _parameters.Any(p => !p.ReadOnlyValue); }
        }

        public void Initialize(interlib_test_case tc, List<interlib_parameter> ps)
        {
            Test = tc;
            // A null list is treated as empty, which leaves an empty grid.
            _parameters = ps ?? new List<interlib_parameter>();
            // Earlier editors and rows are cleared so a second Initialize shows only the new test
            // case's parameters.
            _editors.Clear();
            tlpParameters.Controls.Clear();
            tlpParameters.RowStyles.Clear();
            tlpParameters.RowCount = _parameters.Count;
            for (int i = 0; i < _parameters.Count; i++)
            {
                interlib_parameter p = _parameters[i];
                Control editor = CreateEditor(p);
                // Read-only parameters still get an editor, disabled, so the value is visible and
                // the index pairing with _parameters holds.
                editor.Enabled = !p.ReadOnlyValue;
                editor.Dock = DockStyle.Fill;
                tlpParameters.RowStyles.Add(new RowStyle(SizeType.Absolute, _ROW_HEIGHT));
                tlpParameters.Controls.Add(new Label { Text = p.displayName ?? p.paramName.ToString(), AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                tlpParameters.Controls.Add(editor, 1, i);
                _editors.Add(editor);
            }
        }

        private static Control CreateEditor(interlib_parameter p)
        {
            // Type.GetType returns null for a name it can't resolve, and such a parameter falls
            // through to the allowed-values list or the text box.
            Type enumType = p.EnumType == null ? null : Type.GetType(p.EnumType);
            // The boolean check comes first, so a boolean parameter gets a check box even when it
            // names an enum; any non-zero value shows checked.
            if (p.paramType == Interlib_ConditionValueType.INTERLIB_CONDITION_VALUE_BOOLEAN)
            {
                return new CheckBox { Checked = p.paramIntValue != 0 };
            }
            if (enumType != null && enumType.IsEnum)
            {
                ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                cb.Items.AddRange(Enum.GetNames(enumType));
                // Enum.GetName gives null for a value with no named member, and then no item is
                // selected.
                cb.SelectedItem = Enum.GetName(enumType, p.paramIntValue);
                return cb;
            }
            if (p.allowedValues != null && p.allowedValues.Count > 0)
            {
                ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                cb.Items.AddRange(p.allowedValues.ToArray());
                // Matches by text: ValueText of the current value against each allowed value's
                // string form; with no match nothing is selected.
                cb.SelectedItem = p.allowedValues.FirstOrDefault(v => Convert.ToString(v) == ValueText(p));
                return cb;
            }
            return new TextBox { Text = ValueText(p) };
        }

        private static bool IsInteger(interlib_parameter p)
        {
            // Both type codes count as integer, so both are shown from and stored to
            // paramIntValue.
            return p.paramType == Interlib_ConditionValueType.INTERLIB_CONDITION_VALUE_INTEGER || p.paramType == Interlib_ConditionValueType.Interlib_CV_Int;
        }

        private static string ValueText(interlib_parameter p)
        {
            // Invariant culture keeps the number text in the same form that Store parses back.
            return IsInteger(p) ? p.paramIntValue.ToString(CultureInfo.InvariantCulture) : p.paramStrValue;
        }

        /// <summary>
        /// Writes the edited values back. Returns None, with the reason beside the editor, when a
        /// value is not a number, hex value or existing file as its parameter asks.
        /// </summary>
        public DialogResult Save()
        {
            DialogResult result = DialogResult.OK;
            for (int i = 0; i < _parameters.Count; i++)
            {
                interlib_parameter p = _parameters[i];
                Control editor = _editors[i];
                // The earlier error of each editor is cleared first, so only the errors of this
                // pass stay shown.
                errorProvider1.SetError(editor, string.Empty);
                // Read-only values are never written back.
                if (p.ReadOnlyValue)
                {
                    continue;
                }

                string error = Store(p, editor);
                if (error != null)
                {
                    errorProvider1.SetError(editor, error);
                    // The loop goes on after an error, so every invalid editor is marked in one
                    // pass; values that passed their checks are already stored even though the
                    // result is None.
                    result = DialogResult.None;
                }
            }
            return result;
        }

        private static string Store(interlib_parameter p, Control editor)
        {
            CheckBox check = editor as CheckBox;
            if (check != null)
            {
                // Checked stores 1 and unchecked stores 0.
                p.paramIntValue = check.Checked ? 1UL : 0UL;
                return null;
            }

            Type enumType = p.EnumType == null ? null : Type.GetType(p.EnumType);
            // Convert.ToString gives an empty string for a combo with nothing selected.
            string text = editor is ComboBox ? Convert.ToString(((ComboBox)editor).SelectedItem) : editor.Text;
            if (enumType != null && enumType.IsEnum)
            {
                // Name back to number: a name whose enum value is 3 stores 3.
                p.paramIntValue = Convert.ToUInt64(Enum.Parse(enumType, text));
                return null;
            }
            if (IsInteger(p))
            {
                ulong value;
                // Decimal digits with optional surrounding spaces pass; a value below zero or
                // above ulong.MaxValue fails and returns the error text.
                if (!ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    return "A number is required";
                }
                p.paramIntValue = value;
                return null;
            }
            // The file must exist at the moment of saving; this check applies only to file-path
            // parameters.
            if (p.validationType == Interlib_ValueValidationType.IA_INTERLIB_CONDITION_VALUE_VALIDATION_FILE_PATH && !File.Exists(text))
            {
                return "The file does not exist";
            }
            ulong hex;
            // HexNumber accepts no 0x prefix, so "1F" passes but "0x1F" fails; the parsed number
            // is discarded and the text is stored as typed.
            if (p.validationType == Interlib_ValueValidationType.IA_INTERLIB_CONDITION_VALUE_VALIDATION_HEX_VALUE
                && !ulong.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex))
            {
                return "A hex value is required";
            }
            // Reached for text that passed its check or had none, and the string is stored
            // unchanged.
            p.paramStrValue = text;
            return null;
        }
    }

    /// <summary>
    /// Asks for the runtime parameters of a test case; OK only when they were saved.
    /// </summary>
    public class CommonTestConfigurationForm : Form
    {
        private CommonTestConfiguration testConfiguration;
        private Button btnOK;
        private Button btnCancel;

        public CommonTestConfigurationForm(interlib_test_case tc, List<interlib_parameter> runtimeParameters)
        {
            testConfiguration = new CommonTestConfiguration { Dock = DockStyle.Fill };
            btnOK = new Button { Text = "OK" };
            btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // Save's result becomes the dialog result: OK closes the dialog, and None keeps it
            // open with the errors shown.
            btnOK.Click += (sender, e) => DialogResult = testConfiguration.Save();
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            // The right-to-left flow puts Cancel at the right edge with OK to its left.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            Controls.Add(testConfiguration);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Text = tc.testCaseName;

            // Initialize must run before the size is set because ControlHeight counts the
            // parameters: 3 parameters give 108 + 32 = 140 pixels of client height.
            testConfiguration.Initialize(tc, runtimeParameters);
            ClientSize = new Size(420, testConfiguration.ControlHeight + buttons.Height);
        }
    }
}
