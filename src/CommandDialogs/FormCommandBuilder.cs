/*
 * Lets the user build a SCSI or ATA command from definitions in an XML file and returns the result
 * through public properties. Load parses the file into _cmdSets and binds the command-set list.
 * Choosing a set rebinds the format and direction lists, and choosing a format rebuilds a row of
 * hex-entry boxes from that format's field definitions, kept in position order in
 * _ltbCmdBytesList. On Run the box texts become CommandBytes plus CommandRequest, or AtaRegisters,
 * depending on CommandSet. Every list handler reads _cmdSets, so each depends on Load having
 * filled it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;
using System.Drawing;
using System.Globalization;

using ObsaTec.CustomControls;
using ObsaTec.CustomClasses;
using ObsaTec.Types;
using ObsaTec.Helpers;
using ObsaTec.SAS;
using ObsaTec.SATA;

namespace ObsaTec.CommandDialogs
{
    public partial class FormCommandBuilder : Form
    {
        /// <summary>
        /// Resolved once, when the type is first used: the application's startup folder joined with
        /// the file name from settings. Load throws FileNotFoundException when nothing exists at
        /// this path.
        /// </summary>
        private static readonly string _cmdSetXml = Application.StartupPath + Path.DirectorySeparatorChar + Properties.Settings.Default.CommandSetsXml;
        /// <summary>
        /// Names looked up in the XML. The size and fields values are used as element names. The
        /// name value is an attribute on command_set and field elements but a child element inside
        /// each format.
        /// </summary>
        private static readonly string _commandSetElementName = "command_set";
        private static readonly string _nameAttributeName = "name";
        private static readonly string _sizeAttributeName = "size";
        private static readonly string _fieldsAttributeName = "fields";
        private static readonly string _dataDirectionElement = "data_directions";
        private static readonly string _bitsAttributeName = "bits";

        /// <summary>
        /// Set only on the SCSI path of CommandStringToByteArray; for any other set it keeps its
        /// previous value.
        /// </summary>
        public byte[] CommandBytes { get; set; }
        /// <summary>
        /// Set only on the ATA path, where the same object is also assigned to CommandRequest.
        /// </summary>
        public CommandRegisters AtaRegisters { get; set; }
        /// <summary>
        /// Backed by _dataOutBuffer, so it holds an empty array until a file is attached. It keeps
        /// the last attached file's bytes even if the direction is changed later.
        /// </summary>
        public byte[] DataOut { get { return _dataOutBuffer; } set { _dataOutBuffer = value; } }
        /// <summary>
        /// Written by the length box's TextChanged handler: 0 after an invalid or overflowing
        /// entry, and unchanged when the box is blanked.
        /// </summary>
        public int DataInLength { get; set; }
        /// <summary>
        /// Holds the selected set name. The XML lookups match it ignoring case, but
        /// CommandStringToByteArray compares it exactly with "SCSI" and "ATA", so any other
        /// spelling builds nothing.
        /// </summary>
        public string CommandSet { get; set; }
        /// <summary>
        /// Assigned for 6, 10, 12 and 16 byte SCSI commands and for ATA. Other lengths and the
        /// 32-byte format leave it as it was, which is null if it was never set.
        /// </summary>
        public ACommand CommandRequest { get; set; }
        
        /// <summary>
        /// Root element of the command-set file, filled in Load and read by every list and field
        /// lookup.
        /// </summary>
        private XElement _cmdSets;
        /// <summary>
        /// Holds one box per field, and the index equals the field's position number. It is null
        /// until a format with fields is first shown, and CommandStringToByteArray reads the boxes
        /// by this index.
        /// </summary>
        private List<LabelledTextBox> _ltbCmdBytesList;
        /// <summary>
        /// Keys accepted by ltb_KeyDown; any other key is suppressed. The check uses KeyCode, which
        /// carries no modifier or case, so A through F pass whether or not Shift is held.
        /// </summary>
        private List<Keys> _validKeys = new List<Keys>()
                                        {
                                            Keys.D0,
                                            Keys.D1,
                                            Keys.D2,
                                            Keys.D3,
                                            Keys.D4,
                                            Keys.D5,
                                            Keys.D6,
                                            Keys.D7,
                                            Keys.D8,
                                            Keys.D9,
                                            Keys.A,
                                            Keys.B,
                                            Keys.C,
                                            Keys.D,
                                            Keys.E,
                                            Keys.F,
                                            Keys.Shift,
                                            Keys.Left,
                                            Keys.Right,
                                            Keys.Delete,
                                            Keys.Back,
                                            Keys.NumLock,
                                            Keys.NumPad0,
                                            Keys.NumPad1,
                                            Keys.NumPad2,
                                            Keys.NumPad3,
                                            Keys.NumPad4,
                                            Keys.NumPad5,
                                            Keys.NumPad6,
                                            Keys.NumPad7,
                                            Keys.NumPad8,
                                            Keys.NumPad9
                                        };

        /// <summary>
        /// Starting with an empty array keeps DataOut non-null before any file is chosen.
        /// </summary>
        private byte[] _dataOutBuffer = new byte[0];

        /// <summary>
        /// Created in Load and reused by buttonPayload_Click to show the chosen path, so that
        /// handler relies on Load having run.
        /// </summary>
        private ToolTip _toolTip;

        /// <summary>
        /// The designer setup runs first, so gradientPanel1 exists before its colours are taken
        /// from Globals.
        /// </summary>
        public FormCommandBuilder()
        {
            InitializeComponent();
            this.gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            this.gradientPanel1.EndColor = Globals._GRAD_COLOR2;
        }

        /// <summary>
        /// Loads and validates the XML, clears the list bindings, adds tooltips, then binds the
        /// command sets and builds the field boxes. Either check throws out of the Load handler
        /// before any list is bound.
        /// </summary>
        private void FormCommandBuilder_Load(object sender, EventArgs e)
        {
            // Load the xml file
            if (File.Exists(_cmdSetXml))
            {
                // A malformed file makes XElement.Load throw before the emptiness check is
                // reached.
                this._cmdSets = XElement.Load(_cmdSetXml);

                // Ensure there is actual data in the xml file
                if (!_cmdSets.HasElements)
                {
                    // HasElements is false when the root has no child elements, e.g. an empty root
                    // element, so such a file counts as having no data.
                    throw new ApplicationException(string.Format("File {0} contains no data.", _cmdSetXml));
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format("Cannot find {0}.", _cmdSetXml), _cmdSetXml);
            }

            // Clearing all three data sources means the lists have no selection until
            // LoadCommandSets binds new data.
            this.listBoxCmdSets.DataSource = null;
            this.listBoxCommandFormat.DataSource = null;
            this.listBoxDataDirection.DataSource = null;

            this._toolTip = new ToolTip();

            this._toolTip.SetToolTip(this.listBoxCmdSets, "Choose a command set.");
            this._toolTip.SetToolTip(this.listBoxCommandFormat, "Choose the format of the command you would like to use.");
            this._toolTip.SetToolTip(this.listBoxDataDirection, "Choose the direction the data transfer will move.");
            this._toolTip.SetToolTip(this.buttonOk, "Run the command on the selected device(s).");
            this._toolTip.SetToolTip(this.buttonPayload, "Select a binary file containing data to transfer to the selected device(s).");

            // Binding the sets list can raise its SelectedIndexChanged, which loads formats and
            // directions. ConfigureCommandUI then returns early unless all three lists hold a
            // selection by this point.
            LoadCommandSets();
            ConfigureCommandUI();
        }

        /// <summary>
        /// Rebuilds the row of hex boxes for the selected set and format. It looks up the format's
        /// field elements, then for each position from 0 to n−1 adds a box sized and limited by
        /// that field's bit width. It returns without changes when any of the three lists has no
        /// selection.
        /// </summary>
        private void ConfigureCommandUI()
        {
            // if there are no cmd sets selected, bail out
            if (this.listBoxCmdSets.SelectedItem == null ||
                this.listBoxCommandFormat.SelectedItem == null ||
                this.listBoxDataDirection.SelectedItem == null)
            {
                return;
            }

            this.SuspendLayout();
            // Clearing the panel also removes the designer's flowLayoutPanelDetails, so the boxes
            // added afterwards are placed by absolute Location.
            this.panelDetails.Controls.Clear();

            // If the new format has no fields, the list stays empty (or null if it was never
            // created), and a later Run converts no boxes.
            if (this._ltbCmdBytesList != null &&
                this._ltbCmdBytesList.Count > 0)
            {
                this._ltbCmdBytesList.Clear();
            }

            // The format items are size/name pairs displayed by Value, so this yields the format
            // name. It is matched below against each format's name element.
            var format = this.listBoxCommandFormat.GetItemText(this.listBoxCommandFormat.SelectedItem);

            try
            {
                // Picks the command_set whose name attribute matches CommandSet ignoring case,
                // then its first child whose name element equals format exactly, then the children
                // of its fields elements. Each field supplies its name attribute, its text (the
                // position number), its bits attribute, and a zero_bits_mask hex attribute that
                // defaults to 0xFFFFFFFF. A missing set or format makes First throw
                // InvalidOperationException. The query is deferred, so every Count() and First()
                // below re-runs it, and a parse error can surface at any of them.
                var fields = from s in _cmdSets.Descendants(_commandSetElementName)
                                                .First(s => s.Attribute(_nameAttributeName).Value.Equals(CommandSet, StringComparison.InvariantCultureIgnoreCase))
                                                .Elements()
                                                .First(f => f.Element(_nameAttributeName).Value.Equals(format))
                                                .Descendants(_fieldsAttributeName)
                                                .Elements()
                             select new Quadruple<string, string, int, uint>(s.Attribute(_nameAttributeName).Value, 
                                                                   s.Value,
                                                                   int.Parse(s.Attribute(_bitsAttributeName).Value),
                                                                   (uint)(s.Attributes().Any(a => a.Name.LocalName.Equals("zero_bits_mask"))
                                                                          ? uint.Parse(s.Attribute("zero_bits_mask").Value, NumberStyles.HexNumber)
                                                                          : (uint)0xFFFFFFFF));

                if (fields.Count() > 0)
                {
                    // Sets capacity only; _AddCommandBox appends the boxes in position order.
                    this._ltbCmdBytesList = new List<LabelledTextBox>(fields.Count());
                
                    // Every position from 0 to Count−1 must appear. Any gap or duplicate leaves
                    // some x unmatched, and First then throws InvalidOperationException.
                    for (int x = 0; x < fields.Count(); x++)
                    {
                        // Size the ltb (labelled text box) based on the number of bytes in the command
                        var numChars = fields.First(s => int.Parse(s.Value).Equals(x)).Bits / 4;
                        var defaultValueStr = string.Empty;

                        // numChars is bits/4: 2 for 8 bits, 4 for 16, 8 for 32. Only the 4-digit
                        // case gets "0000"; every other width, 32-bit included, starts at "00".
                        if (4 == numChars)
                        {
                            defaultValueStr = "0000";
                        }
                        else
                        {
                            defaultValueStr = "00";
                        }

                        // Ten pixels per hex digit, so an 8-bit box is 20 wide and a 16-bit box is
                        // 40 wide.
                        var boxSize = new Size(10 * numChars, 20);

                        // Need this to be a UInt32 to account for 4 byte hex values (ie FFFFFFFF)
                        var maxFieldValue = (uint)0;

                        // The mask is cut to the field width. With no mask, 0xFFFFFFFF gives 0xFF
                        // for 8 bits and 0xFFFF for 16 bits; a mask of 7F gives 0x7F. Other widths
                        // keep 0. HexNumber parsing takes bare digits, so a mask written with a 0x
                        // prefix throws FormatException.
                        switch (fields.First(s => int.Parse(s.Value).Equals(x)).Bits)
                        {
                            case 8:
                                maxFieldValue = (uint)(((uint)(byte)fields.First(s => int.Parse(s.Value).Equals(x)).ZeroBits) & 0xFF);
                                break;
                            case 16:
                                maxFieldValue = (uint)(((uint)fields.First(s => int.Parse(s.Value).Equals(x)).ZeroBits) & 0xFFFF);
                                break;
                            default:
                                break;
                        }
                        
                        // The field name serves as the control name and the tooltip text. x
                        // becomes the visible label, and the digit count becomes MaxLength.
                        _AddCommandBox(fields.First(s => int.Parse(s.Value).Equals(x)).Key,
                                       defaultValueStr,
                                       maxFieldValue,
                                       fields.First(s => int.Parse(s.Value).Equals(x)).Key,
                                       x,
                                       boxSize,
                                       numChars);
                    }
                }
            }
            catch (ArgumentException)
            {
                // Rethrown unchanged; the finally block still resumes layout after a failed
                // lookup.
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Creates one entry box, appends it to both the panel and _ltbCmdBytesList, and places it
        /// after the boxes already listed. The list must exist before this call, which
        /// ConfigureCommandUI ensures.
        /// </summary>
        private void _AddCommandBox(string name, string defaultValue, uint maxValue, string toolTipText, int boxCount, Size boxSize, int maxLength)
        {
            // Create the new control
            var ltb = new LabelledTextBox();
            
            // Set up the tooltip
            ToolTip tt = new ToolTip();
            // Hovering over the box shows the field name.
            tt.SetToolTip(ltb, name);

            // Set up the default properties for the new box container
            ltb.LabelPosition = ContentAlignment.BottomCenter;
            // The label under the box shows the position number, which is parsed back below to
            // offset the box.
            ltb.LabelText = boxCount.ToString();
            ltb.Name = name;
            ltb.Text = defaultValue;
            ltb.TextAlign = HorizontalAlignment.Center;

            // Set the size of the control
            ltb.Size = boxSize;

            // Set up the rest of the known properties
            ltb.BorderStyle = BorderStyle.Fixed3D;
            // Limits typing to the field's hex digit count, e.g. 2 for an 8-bit field.
            ltb.MaxLength = maxLength;
            // The masked maximum from ConfigureCommandUI travels with the box as a uint in Tag.
            ltb.Tag = maxValue;

            // Hook the event for keypresses - this is to ensure only 0-9 and A-F can be entered in the boxes
            ltb.KeyDown += new KeyEventHandler(ltb_KeyDown);

            // Add the new box to the details panel
            this.panelDetails.Controls.Add(ltb);

            // Assign a location to the contol
            //  Get the width of all current boxes in the list
            var posX = this._ltbCmdBytesList.Sum(w => w.Width) + 8 + int.Parse(ltb.LabelText);
            // X is the sum of the earlier widths, plus an 8-pixel margin, plus one pixel per
            // index. Example: the third box (index 2) after two 20-pixel boxes lands at 20+20+8+2
            // = 50. Height/6 is 8 on the designer's 53-pixel panel.
            ltb.Location = new Point(posX, this.panelDetails.Height / 6);

            // Add the new control to our list of controls
            this._ltbCmdBytesList.Add(ltb);
        }

        /// <summary>
        /// Turns the box texts into the command returned to the caller, using CommandSet to choose
        /// between a SCSI byte array and ATA registers. Parse errors are rethrown to
        /// buttonOk_Click.
        /// </summary>
        private void CommandStringToByteArray()
        {
            if (CommandSet == "SCSI")
            {
                // One byte per box in position order, so every SCSI field value must fit in a
                // byte.
                var cmdByteArray = new byte[this._ltbCmdBytesList.Count];

                for (int x = 0; x < this._ltbCmdBytesList.Count; x++)
                {
                    var temp = this._ltbCmdBytesList[x].Text;

                    // A blank box counts as 00, so clearing a box sends zero.
                    if (String.IsNullOrWhiteSpace(temp))
                    {
                        temp = "00";
                    }

                    try
                    {
                        // Parses in base 16: "1a" gives 26. A value above FF, such as a four-digit
                        // "0100", throws OverflowException, and non-hex text throws
                        // FormatException.
                        var val = Convert.ToByte(temp, 16);
                        cmdByteArray[x] = val;
                    }
                    catch (ArgumentException)
                    {
                        // These rethrows pass the error out unchanged, so Run does not close the
                        // dialog.
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }
                }

                // Special case for SCSI 32 byte commands.  The length of this command 
                // is defined by a combination of the 7th byte (additional length)
                // plus 8 bytes (position 0 - 7 of CDB).  Additional length is everything after.
                if (((KeyValuePair<string, string>)this.listBoxCommandFormat.SelectedItem).Key == "32")
                {
                    // The 32-byte format takes its real length from byte 7 plus 8, e.g. 0x18 (24)
                    // in byte 7 keeps 32 bytes. The sum is cast to byte, so it wraps above 255,
                    // and Take stops at the array end if len exceeds the box count.
                    byte len = (byte)(cmdByteArray[7] + 8);

                    // On the 32-byte path only CommandBytes is set, and CommandRequest keeps any
                    // earlier value. Example: byte 7 set to 0x08 gives len 16, so only the first
                    // 16 bytes are kept.
                    this.CommandBytes = new byte[len];
                    this.CommandBytes = cmdByteArray.Take(len).ToArray();
                }
                else
                {
                    this.CommandBytes = new byte[cmdByteArray.Length];
                    // CommandBytes now refers to the same array filled above, and its length is
                    // the box count.
                    this.CommandBytes = cmdByteArray;

                    // The length picks the CDB wrapper for 6, 10, 12 or 16 bytes; any other count
                    // leaves CommandRequest unchanged.
                    switch (CommandBytes.Length)
                    {
                        case 6:
                            var cdb6 = new Cdb6Byte(CommandBytes);
                            CommandRequest = cdb6;
                            break;
                        case 10:
                            var cdb10 = new Cdb10Byte(CommandBytes);
                            CommandRequest = cdb10;
                            break;
                        case 12:
                            var cdb12 = new Cdb12Byte(CommandBytes);
                            CommandRequest = cdb12;
                            break;
                        case 16:
                            var bdb16 = new Cdb16Byte(CommandBytes);
                            CommandRequest = bdb16;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (CommandSet == "ATA")
            {
                // ATA fields are read by fixed index, so boxes 0 to 6 must hold Feature, Count,
                // LBA high, middle, low, Device and Command, in that order. Unlike the SCSI path,
                // a blank box here throws FormatException, and fewer than seven boxes throws
                // ArgumentOutOfRangeException.
                var cmdRegisters = new CommandRegisters();
                // Feature, Count and the LBA parts are parsed as 16-bit values, so four-digit text
                // such as "FFFF" is accepted; Device and Command must fit in a byte.
                cmdRegisters.Feature = UInt16.Parse(this._ltbCmdBytesList[0].Text, NumberStyles.HexNumber);
                cmdRegisters.Count = UInt16.Parse(this._ltbCmdBytesList[1].Text, NumberStyles.HexNumber);
                cmdRegisters.LbaHigh = UInt16.Parse(this._ltbCmdBytesList[2].Text, NumberStyles.HexNumber);
                cmdRegisters.LbaMiddle = UInt16.Parse(this._ltbCmdBytesList[3].Text, NumberStyles.HexNumber);
                cmdRegisters.LbaLow = UInt16.Parse(this._ltbCmdBytesList[4].Text, NumberStyles.HexNumber);
                cmdRegisters.Device = Byte.Parse(this._ltbCmdBytesList[5].Text, NumberStyles.HexNumber);
                cmdRegisters.Command = Byte.Parse(this._ltbCmdBytesList[6].Text, NumberStyles.HexNumber);

                AtaRegisters = cmdRegisters;
                CommandRequest = AtaRegisters;
            }
        }

        /// <summary>
        /// Runs for every key pressed in a field box. Suppressing the key stops its character from
        /// reaching the box.
        /// </summary>
        private void ltb_KeyDown(object sender, KeyEventArgs e)
        {
            var ltb = (LabelledTextBox)sender;

            if (!_validKeys.Contains(e.KeyCode))
            {
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Binds each command_set's name attribute, in document order, to the sets list. A
        /// command_set without that attribute is skipped, because Attributes yields nothing for it.
        /// </summary>
        private void LoadCommandSets()
        {
            try
            {
                this.SuspendLayout();

                var sets = from s in _cmdSets.Descendants(_commandSetElementName).Attributes(_nameAttributeName)
                           select s.Value;

                // The items are plain strings, which listBoxCmdProtocols_SelectedIndexChanged
                // casts SelectedItem back to.
                this.listBoxCmdSets.DataSource = new BindingSource(sets, null);                
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                this.ResumeLayout();
            }        
        }

        /// <summary>
        /// Reads each child of every data_directions element as a pair of name attribute and
        /// display text. Duplicate names make ToDictionary throw ArgumentException, and a child
        /// without a name attribute throws NullReferenceException.
        /// </summary>
        private void LoadDataDirections()
        {
            try
            {
                this.SuspendLayout();

                var directions = from d in _cmdSets.Descendants(_dataDirectionElement).Elements()
                                 select new Pair<string, string>(d.Attribute(_nameAttributeName).Value,
                                                                 d.Value);

                var directionsDict = directions.ToDictionary(b => b.Key, b=> b.Value);

                // The items are KeyValuePair<string, string>, which
                // listBoxDataDirection_SelectedIndexChanged casts back to read the key.
                this.listBoxDataDirection.DataSource = new BindingSource(directionsDict, null);
                this.listBoxDataDirection.DisplayMember = "Value";
                this.listBoxDataDirection.ValueMember = "Key";      
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                this.ResumeLayout();
            }      
        }

        /// <summary>
        /// Rebinds the formats list to size → name pairs from the first command_set matching
        /// commandSet ignoring case. Each format child needs size and name elements. Duplicate
        /// sizes make ToDictionary throw ArgumentException, and a missing set makes First throw.
        /// </summary>
        private void LoadFormats(string commandSet)
        {
            try
            {
                this.SuspendLayout();
            
                // Unbinding first means that a set with no formats leaves the list empty rather
                // than showing the previous set's formats.
                this.listBoxCommandFormat.DataSource = null;

                var formats = _cmdSets.Descendants(_commandSetElementName).First(s => s.Attribute(_nameAttributeName).Value.Equals(commandSet, StringComparison.InvariantCultureIgnoreCase)).Elements();

                var formatsDict = from f in formats
                                  select new Pair<string, string>(f.Element(_sizeAttributeName).Value,
                                                                  f.Element(_nameAttributeName).Value);

                var sortedFormats = formatsDict.ToDictionary(x => x.Key, x => x.Value);

                // With no formats the list stays unbound, and its Enabled state is left unchanged.
                if (sortedFormats.Count() > 0)
                {
                    this.listBoxCommandFormat.DataSource = new BindingSource(sortedFormats, null);
                    this.listBoxCommandFormat.DisplayMember = "Value";
                    this.listBoxCommandFormat.ValueMember = "Key";
                    this.listBoxCommandFormat.Enabled = true;
                }            
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Runs when the command set changes. It stores the set name, reloads the formats while
        /// their handler is detached, builds the boxes once, then reloads the directions. With no
        /// selection it only disables the formats list.
        /// </summary>
        private void listBoxCmdProtocols_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxCmdSets.SelectedItem == null)
            {
                this.listBoxCommandFormat.Enabled = false;
                return;
            }

            try
            {
                CommandSet = (string)this.listBoxCmdSets.SelectedItem;
                
                // Detaching keeps the rebinding in LoadFormats from running ConfigureCommandUI on
                // its own. The explicit call below runs it once, and reattaching afterwards
                // restores normal handling.
                this.listBoxCommandFormat.SelectedIndexChanged -= listBoxCommandFormat_SelectedIndexChanged;                
                LoadFormats(CommandSet);
                listBoxCommandFormat_SelectedIndexChanged(sender, e);
                this.listBoxCommandFormat.SelectedIndexChanged += listBoxCommandFormat_SelectedIndexChanged;

                // Directions load after the boxes are built, so on the first pass the direction
                // list has no selection and the call above returns early; Load's own
                // ConfigureCommandUI call covers that case.
                LoadDataDirections();
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void FormCommandBuilder_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// A format change rebuilds every box from its defaults, discarding any values already
        /// typed.
        /// </summary>
        private void listBoxCommandFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            ConfigureCommandUI();
        }

        /// <summary>
        /// Lets the user pick a file, shows its path with a tooltip, and replaces _dataOutBuffer
        /// with the result of FileUtilities.ReadFileToByteArray. Cancelling the dialog keeps the
        /// previously attached data.
        /// </summary>
        private void buttonPayload_Click(object sender, EventArgs e)
        {
            using (var openDialog = new OpenFileDialog())
            {
                openDialog.DefaultExt = "bin";
                openDialog.Filter = "Binary File (*.bin)|*.bin|All files (*.*)|*.*";
                openDialog.FilterIndex = 0;
                openDialog.Multiselect = false;
                openDialog.ShowReadOnly = false;
                openDialog.Title = "Select a binary file to transfer to device...";
                openDialog.AddExtension = false;
                openDialog.AutoUpgradeEnabled = true;
                openDialog.CheckPathExists = true;
                openDialog.CheckFileExists = true;

                if (DialogResult.OK == openDialog.ShowDialog(this))
                {
                    this.textBoxPayload.Text = openDialog.FileName;
             
                    if (!string.IsNullOrWhiteSpace(this.textBoxPayload.Text))
                    {
                        this._toolTip.SetToolTip(this.textBoxPayload, this.textBoxPayload.Text);
                    }

                    this._dataOutBuffer = FileUtilities.ReadFileToByteArray(new FileInfo(openDialog.FileName));
                }
            }
        }

        /// <summary>
        /// Enables input according to the selected direction key, compared ignoring case. "Out"
        /// enables the payload controls, "In" enables the length box, and any other key disables
        /// all three. Disabling clears neither DataOut nor DataInLength.
        /// </summary>
        private void listBoxDataDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listBoxDataDirection.SelectedItem == null)
            {
                return;
            }

            var direction = ((KeyValuePair<string, string>)this.listBoxDataDirection.SelectedItem).Key;

            if (direction.Equals("Out", StringComparison.InvariantCultureIgnoreCase))
            {
                this.textBoxPayload.Enabled = true;
                this.buttonPayload.Enabled = true;

                this.labelledTextBoxDataInLength.Enabled = false;
            }
            else if (direction.Equals("In", StringComparison.InvariantCultureIgnoreCase))
            {
                this.textBoxPayload.Enabled = false;
                this.buttonPayload.Enabled = false;

                this.labelledTextBoxDataInLength.Enabled = true;
            }
            else
            {
                this.textBoxPayload.Enabled = false;
                this.buttonPayload.Enabled = false;

                this.labelledTextBoxDataInLength.Enabled = false;
            }
        }

        /// <summary>
        /// Converts the length text on each change and stores it in DataInLength. Blank text
        /// returns early and keeps the previous value. A -1 result or an OverflowException shows a
        /// message and stores 0, and the finally block stores 0 too if another exception escapes.
        /// </summary>
        private void labelledTextBoxDataInLength_TextChanged(object sender, EventArgs e)
        {
            var lenStr = this.labelledTextBoxDataInLength.Text;
            var lenInt = 0;

            if (String.IsNullOrWhiteSpace(lenStr))
            {
                return;
            }

            try
            {
                // get the value in decimal from the string
                lenInt = Extensions.HexStringToInt(lenStr);

                // This handler treats -1 as the result for unparseable text.
                if (lenInt == -1)
                {
                    MessageBox.Show("Data In Length is not a number!\nPlease use a 4-byte numeric value.", "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    lenInt = 0;
                }
            }
            catch (OverflowException)
            {
                MessageBox.Show("Data In Length too large!\nPlease use a 4-byte numeric value.", "Overflow Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                lenInt = 0;
            }
            finally
            {
                this.DataInLength = lenInt;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The designer also makes this button the form's CancelButton, so pressing Esc reaches
            // this handler too.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Pressing Enter reaches this handler too, since the button is the form's AcceptButton.
        /// The dialog closes with OK only after CommandStringToByteArray returns; a parse error
        /// escapes before DialogResult is set.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            CommandStringToByteArray();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
