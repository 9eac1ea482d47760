namespace ObsaTec.CommandBuilder
{
    #region Using Declarations

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;

    using ObsaTec.CustomClasses;
    using ObsaTec.CustomControls;
    using ObsaTec.Helpers;
    using ObsaTec.Properties;
    using ObsaTec.SAS;
    using ObsaTec.SATA;
    using ObsaTec.Types;

    #endregion

    /// <summary>
    /// This class generates the UI to create custom SATA & SAS fields.
    /// Once a proper command has been defined, the dialog will return the necessary components of the 
    /// command pay load via public properties.
    /// </summary>
    public partial class FormCommandBuilder : Form
    {
        #region Static Fields

        /// <summary>
        /// The location of the xml defining known commands. 
        /// </summary>
        private static readonly string _cmdSetXml =
            string.Concat(Application.StartupPath, Path.DirectorySeparatorChar, Settings.Default.CommandSetsXml);

        /// <summary>
        /// This is the xml element name to search in the parse tree
        /// </summary>
        private static readonly string _commandSetElementName = "command_set";

        /// <summary>
        /// Command name.
        /// </summary>
        private static readonly string _nameAttributeName = "name";

        /// <summary>
        /// The attribute name for the size of the command.
        /// </summary>
        private static readonly string _sizeAttributeName = "size";

        /// <summary>
        /// When parsing the command schema from the xml file.  We will encounter the name ending in
        /// the word 'fields'.  Use this to find the length of each field.
        /// </summary>
        private static readonly string _fieldsAttributeName = "fields";

        /// <summary>
        /// The name of the element defining directional semantics
        /// </summary>
        private static readonly string _dataDirectionElement = "data_directions";

        /// <summary>
        /// The name of the attribute which defines the length of a certain field.
        /// </summary>
        private static readonly string _bitsAttributeName = "bits";

        #endregion

        #region Fields

        /// <summary>
        /// The parsed command set definitions.
        /// </summary>
        private XElement _cmdSets;
        
        /// <summary>
        /// This list is used to interate over the un-used TextBoxes and access the 
        /// text values for generate Identify and SCT command packets
        /// </summary>
        private List<TextBox> _tbCmdBytesList;

        /// <summary>
        /// ToolTip object used to let user know what on-screen objects should do.
        /// </summary>
        private ToolTip _toolTip;

        /// <summary>
        /// A list of valid keystokes the user can enter.  
        /// </summary>
        private List<Keys> _validKeys = new List<Keys>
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
        /// Field for the command byte representation.
        /// </summary>
        private byte[] _dataOutBuffer = new byte[0];

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormCommandBuilder" /> class.
        /// The constructor for the <see cref="FormCommandBuilder" /> class.
        /// </summary>
        public FormCommandBuilder()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the command bytes as a byte[]
        /// </summary>
        public byte[] CommandBytes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating data stage counts 
        /// and LBA to set for the drive during a SATA command.
        /// </summary>
        public CommandRegisters AtaRegisters { get; set; }

        /// <summary>
        /// Gets or sets the __payload byte[].
        /// A payload can be thought of the data portion of the 
        /// command packet.  Some commands send data to a device, 
        /// some recieve data from a device.  Each byte of the array
        /// represents a single hex byte of data like so:  0xAB = 171.
        /// </summary>
        public byte[] DataOut
        {
            get
            {
                // Returns the buffer itself, not a copy. It is an empty array until a payload is
                // attached or set.
                return this._dataOutBuffer;
            }

            set
            {
                this._dataOutBuffer = value;
            }
        }

        /// <summary>
        /// Gets the __payload length.
        /// </summary>
        public int DataInLength { get; set; }

        /// <summary>
        /// Class member which stores whether the command being defined is SAS or SATA
        /// </summary>
        public string CommandSet { get; set; }

        /// <summary>
        /// Gets or sets the command request built from the entered fields.
        /// </summary>
        public ACommand CommandRequest { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Checks the initial size of a command.  
        /// If this is the first box - we assume it is a flag for the 
        /// total command length.  When this box addes, remove the others
        /// </summary>
        private void ConfigureCommandUI()
        {   
            // DisplayMember is "Value", so this is the format's name rather than its size key. Mono's
            // GetItemText throws on no selection, so it is read only once a format is selected.
            string format = this.listBoxCommandFormat.SelectedItem == null ? string.Empty : this.listBoxCommandFormat.GetItemText(this.listBoxCommandFormat.SelectedItem);

            // Nothing is rebuilt until all three lists have a selection, and the old boxes stay in
            // place until then.
            if (this.listBoxCmdSets.SelectedItem != null
                && this.listBoxCommandFormat.SelectedItem != null
                && this.listBoxDataDirection.SelectedItem != null)
            {
                // Layout is resumed in the finally, so a failed lookup does not leave the form
                // suspended.
                this.SuspendLayout();
                this.flowLayoutPanelDetails.Controls.Clear();
                if (this._tbCmdBytesList != null && this._tbCmdBytesList.Count > 0)
                {
                    this._tbCmdBytesList.Clear();
                }

                try
                {
                    // Each tuple holds the field's name attribute, its position text, its bit
                    // width and its mask. A missing zero_bits_mask becomes uint.MaxValue, so no
                    // bits are masked off. The query is lazy, so each Count() and First() below
                    // walks the XML again. First throws InvalidOperationException when no command
                    // set or format matches.
                    IEnumerable<Tuple<string, string, int, uint>> _cmdBytes =
                       this._cmdSets.Descendants(_commandSetElementName)
                           .First(s => s.Attribute(_nameAttributeName).Value.Equals(this.CommandSet, StringComparison.InvariantCultureIgnoreCase))
                           .Elements()
                           .First(f => f.Element(_nameAttributeName).Value.Equals(format))
                           .Descendants(_fieldsAttributeName)
                           .Elements()
                           .Select(d =>
                                   new Tuple<string, string, int, uint>(d.Attribute(_nameAttributeName).Value,
                                                                        d.Value,
                                                                        int.Parse(d.Attribute(_bitsAttributeName).Value),
                                                                        d.Attributes().Any(a => a.Name.LocalName.Equals("zero_bits_mask"))
                                                                            ? uint.Parse(d.Attribute("zero_bits_mask").Value, NumberStyles.HexNumber)
                                                                            : uint.MaxValue));

                    // With no fields the panel stays empty and _tbCmdBytesList keeps its cleared
                    // contents.
                    if (_cmdBytes.Count() > 0)
                    {
                        this._tbCmdBytesList = new List<TextBox>(_cmdBytes.Count());
                        for (int x = 0; x < _cmdBytes.Count(); x++)
                        {
                            // Boxes are ordered by each field element's text, read as a position
                            // index, not by document order. Every index from 0 to Count-1 must
                            // appear, or First throws InvalidOperationException. Non-numeric text
                            // throws FormatException.
                            var cb_item = _cmdBytes.First(s => int.Parse(s.Item2).Equals(x));

                            // This is the number of hex digits, not bytes: 8 bits give 2 and 16
                            // bits give 4. It sets both MaxLength and the width at 10 pixels per
                            // digit, so a 16-bit box is 40 pixels wide.
                            int itemByteSize = cb_item.Item3 / 4;
                            string defaultValue = string.Empty;

                            // Only 16-bit fields start as four zeros, and every other width starts
                            // as two.
                            if (itemByteSize == 4)
                            {
                                defaultValue = "0000";
                            }
                            else
                            {
                                defaultValue = "00";
                            }

                            // 10 = width in pixels per 4 bits.  We'll normalize and conflate for better UI layout
                            Size boxSize = new Size(
                                Convert.ToInt32(10 * itemByteSize),
                                Convert.ToInt32(20));

                            // Widths other than 8 and 16 bits keep a limit of 0.
                            uint maxValue = uint.MinValue;
                            switch (cb_item.Item3)
                            {
                                case 8:
                                    // Casting the mask to byte keeps its low 8 bits. With no mask
                                    // the limit is 0xFF, and with mask 0x1F it is 0x1F.
                                    maxValue = (uint)(byte.MaxValue & (byte)cb_item.Item4);
                                    break;
                                case 16:
                                    // With no mask the limit is 0xFFFF.
                                    maxValue = ushort.MaxValue & cb_item.Item4;
                                    break;
                                default:
                                    break;
                            }

                            this._AddCommandBox(
                                cb_item.Item1,
                                defaultValue,
                                maxValue,
                                cb_item.Item1,
                                x,
                                boxSize,
                                itemByteSize);
                        }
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
        }

        /// <summary>
        /// Adds controls to the FlowLayoutPanelDetails instance in the Command Details groupbox.
        /// Each Add must have the same dimensions to look nice in the control.  Adjust INT on the box count
        /// in the Tag of the control name for font size.  Width based on number of bytes in the payload
        /// </summary>
        /// <param name="boxCount">Incremental count of boxes added to the flowlayoutpanel</param>
        /// <param name="maxLength">Determines the size of the byte field for layout purposes.</param>
        private void _AddCommandBox(string name, string defaultValue, uint maxValue, string toolTipText, int boxCount, Size boxSize, int maxLength)
        {
            ToolTip toolTip = new ToolTip();
            TextBox tb = new TextBox();
            Label labelCount = new Label();
            Label labelName = new Label();

            toolTip.SetToolTip(tb, name);

            // The index label shows the field's position.
            labelCount.Text = boxCount.ToString();
            labelName.Text = name;

            tb.Name = name;
            tb.Text = defaultValue;
            labelName.TextAlign = labelCount.TextAlign = ContentAlignment.MiddleLeft;
            tb.TextAlign = HorizontalAlignment.Center;

            tb.Size = boxSize;
            labelCount.Size = boxSize;

            tb.BorderStyle = BorderStyle.Fixed3D;
            // Limits typing to the field's hex digit count.
            tb.MaxLength = maxLength;
            // The Tag holds the largest value the field's width and mask allow.
            tb.Tag = maxValue;

            // Indents each name label by a seventh of the panel width.
            labelName.Margin = new Padding(this.flowLayoutPanelDetails.Width / 7, 3, 3, 3);
            labelCount.Margin = new Padding(3, 5, 3, 5);
            tb.Margin = new Padding(3, 3, 3, 3);
            
            labelCount.AutoSize = true;

            labelName.Padding = new Padding(0, 0, 0, 0);
            labelCount.Padding = new Padding(0, 0, 0, 0);
            tb.Padding = new Padding(0, 0, 0, 0);

            // The captured box is passed as sender so the handler receives the box itself.
            tb.KeyDown += (sender, e) => ltb_KeyDown(tb, e);

            this.flowLayoutPanelDetails.Controls.Add(labelName);
            this.flowLayoutPanelDetails.Controls.Add(tb);
            this.flowLayoutPanelDetails.Controls.Add(labelCount);
            // The break after the index label puts each field on its own row: name, box, index.
            this.flowLayoutPanelDetails.SetFlowBreak(labelCount, true);

            // List position matches the field index, which CommandStringToByteArray relies on when
            // it reads the boxes in order.
            this._tbCmdBytesList.Add(tb);
        }

        /// <summary>
        /// This does the work to assemble the various fields into a byte array so
        /// that it can be sent to the device using SG_IO
        /// </summary>
        private void CommandStringToByteArray()
        {
            // The command set name comes straight from the XML name attribute, and these
            // comparisons are case-sensitive while the set lookups elsewhere ignore case. Any
            // other name leaves CommandBytes and CommandRequest untouched.
            if (this.CommandSet == "SCSI")
            {
                // One byte per box, in box order. A four-digit box holding a value above FF throws
                // OverflowException from Convert.ToByte.
                byte[] command = new byte[this._tbCmdBytesList.Count];

                for (int i = 0; i < this._tbCmdBytesList.Count; i++)
                {
                    string cmdByte = this._tbCmdBytesList[i].Text;

                    // A blank box counts as 00.
                    if (string.IsNullOrWhiteSpace(cmdByte))
                    {
                        cmdByte = "00";
                    }

                    try
                    {
                        byte bytevalue = Convert.ToByte(cmdByte, 16);
                        command[i] = bytevalue;
                    }
                    catch (ArgumentException)
                    {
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

                // The selected format's key is its size element text, so only a format whose size
                // is "32" takes this variable-length path. CommandRequest is not assigned on this
                // path and keeps its earlier value.
                if (((KeyValuePair<string, string>)this.listBoxCommandFormat.SelectedItem).Key == "32")
                {
                    // For the 32-byte format the length comes from the entered data: byte 7 plus
                    // 8, wrapped to a byte. A byte 7 of 0x18 (24) keeps all 32 bytes, and
                    // 0xFA (250) wraps to 2. Take never returns more bytes than the boxes hold.
                    byte additionalCdbLength = (byte)(command[7] + 8);
                    CommandBytes = new byte[additionalCdbLength]; // cdb bytes (variable) + __outBuffer length
                    CommandBytes = command.Take(additionalCdbLength).ToArray();
                }
                else
                {
                    CommandBytes = new byte[command.Length];
                    // CommandBytes refers to the same array as command.
                    CommandBytes = command;

                    // Having switch here because the sizes are different. 
                    // This template can be used to generate any size command.
                    switch (CommandBytes.Length)
                    {
                        // Lengths without a matching case, including 11, leave CommandRequest
                        // unchanged.
                        case 11:
                            break;
                        case 6:
                            Cdb6Byte scsi6 = new Cdb6Byte(this.CommandBytes);
                            this.CommandRequest = scsi6;
                            break;
                        case 10:
                            Cdb10Byte scsi10 = new Cdb10Byte(this.CommandBytes);
                            this.CommandRequest = scsi10;
                            break;
                        case 12:
                            Cdb12Byte scsi12 = new Cdb12Byte(this.CommandBytes);
                            this.CommandRequest = scsi12;
                            break;
                        case 16:
                            Cdb16Byte scsi16 = new Cdb16Byte(this.CommandBytes);
                            this.CommandRequest = scsi16;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (this.CommandSet == "ATA")
            {
                CommandRegisters registers = new CommandRegisters();

                // The ATA format must define at least seven fields in this index order: Feature,
                // Count, LbaHigh, LbaMiddle, LbaLow, Device, Command. Unlike the SCSI path, a
                // blank box throws FormatException here, and NumberStyles.HexNumber rejects a "0x"
                // prefix.
                registers.Feature = ushort.Parse(this._tbCmdBytesList[0].Text, NumberStyles.HexNumber);
                registers.Count = ushort.Parse(this._tbCmdBytesList[1].Text, NumberStyles.HexNumber);
                registers.LbaHigh = ushort.Parse(this._tbCmdBytesList[2].Text, NumberStyles.HexNumber);
                registers.LbaMiddle = ushort.Parse(this._tbCmdBytesList[3].Text, NumberStyles.HexNumber);
                registers.LbaLow = ushort.Parse(this._tbCmdBytesList[4].Text, NumberStyles.HexNumber);
                // Device and Command are single bytes, so a value above FF throws
                // OverflowException.
                registers.Device = byte.Parse(this._tbCmdBytesList[5].Text, NumberStyles.HexNumber);
                registers.Command = byte.Parse(this._tbCmdBytesList[6].Text, NumberStyles.HexNumber);

                this.AtaRegisters = registers;
                this.CommandRequest = this.AtaRegisters;
            }
        }

        /// <summary>
        /// Restricts what data the user can enter into the TextBox
        /// </summary>
        private void ltb_KeyDown(object sender, KeyEventArgs e)
        {
            var ltbList = sender as TextBox;
            // KeyCode carries no modifier bits, so the check applies to the key alone. Any key not
            // listed is dropped before it reaches the box.
            if (!this._validKeys.Contains(e.KeyCode))
            {
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Populates the command set list with the names of the defined command sets
        /// </summary>
        private void LoadCommandSets()
        {
            try
            {
                this.SuspendLayout();
                IEnumerable<string> cmdSets = from s in this._cmdSets.Descendants(_commandSetElementName)
                                              .Attributes(_nameAttributeName) select s.Value;

                // Binding selects the first name and raises SelectedIndexChanged, which loads the
                // formats and directions for it.
                // A list, not the query itself: Mono's BindingSource resets the enumerator it is given.
                this.listBoxCmdSets.DataSource = new BindingSource(cmdSets.ToList(), null);                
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
        /// Populates the data direction list with the defined transfer directions
        /// </summary>
        private void LoadDataDirections()
        {
            try
            {
                this.SuspendLayout();
                // Directions are read from anywhere in the file, so all command sets share them.
                // The name attribute becomes the key compared with "In" and "Out", and a duplicate
                // name throws ArgumentException.
                var directions = (from d in this._cmdSets.Descendants(_dataDirectionElement).Elements()
                          select
                              new KeyValuePair<string, string>(d.Attribute(_nameAttributeName).Value, d.Value))
                          .Select(b => b).ToDictionary(b => b.Key, b => b.Value);

                this.listBoxDataDirection.DataSource = new BindingSource(directions, null);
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
        /// Populates the format list given the different formats of command sets
        /// </summary>
        /// <param name="commandSet"></param>
        private void LoadFormats(string commandSet)
        {
            try
            {
                this.SuspendLayout();
                // Unbinding first empties the list, so a set with no formats does not keep the
                // previous set's entries.
                this.listBoxCommandFormat.DataSource = null;

                // The key is the format's size element text and the display is its name element
                // text. Two formats in one set with the same size make ToDictionary throw
                // ArgumentException.
                var formats = (from f in this._cmdSets.Descendants(_commandSetElementName)
                              .First(s => s.Attribute(_nameAttributeName).Value.Equals(commandSet, StringComparison.InvariantCultureIgnoreCase))
                              .Elements()
                               select
                                   new KeyValuePair<string, string>(f.Element(_sizeAttributeName).Value, f.Element(_nameAttributeName).Value))
                              .Select(b => b)
                              .ToDictionary(b => b.Key, b => b.Value);

                // only add data source if values exist
                if (formats.Count() > 0)
                {
                    this.listBoxCommandFormat.DataSource = new BindingSource(formats, null);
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

        #region Event Handlers

        /// <summary>
        /// This event handler is wired to the listBoxCmdSets
        /// It disables or enables UI based on whether ATA or SSC protocol is chosen
        /// </summary>
        /// <param name="sender">
        /// Event handler body automatically sets the object that requested the service
        /// </param>
        /// <param name="e">
        /// Event arguments 
        /// </param>
        /// <returns>
        /// No explicit returns 
        /// </returns>
        private void listBoxCmdProtocols_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also reached when the list has no selection, such as while it is unbound.
            if (this.listBoxCmdSets.SelectedItem == null)
            {
                this.listBoxCommandFormat.Enabled = false;
                return;
            }

            try
            {
                // The list is bound to the name strings, so the selected item is the set name.
                this.CommandSet = (string)this.listBoxCmdSets.SelectedItem;

                // we call configure command user interface declaratively in the
                // SelectedIndexChanged for listBoxCommandFormat's event handler to do heavy lifting for us. 
                // However, we don't want two calls to be made.. so detach the events then just call the 
                // Configure method once
                this.listBoxCommandFormat.SelectedIndexChanged -= this.listBoxCommandFormat_SelectedIndexChanged;
                this.LoadFormats(this.CommandSet);
                // Called directly while the handler is detached, so the field boxes are built once
                // for the new set. The format handler ignores its arguments.
                this.listBoxCommandFormat_SelectedIndexChanged(sender, e);

                this.listBoxCommandFormat.SelectedIndexChanged += this.listBoxCommandFormat_SelectedIndexChanged;
                // Rebinding resets the direction selection to the first entry each time the
                // command set changes.
                this.LoadDataDirections();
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
        /// The selected index changed event handler on the listBoxCommandFormat control
        /// </summary>
        /// <remarks>
        /// Sender parameter automatically set to object that requests service
        /// Event Arguments added in case they are needed
        /// </remarks>
        private void listBoxCommandFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ConfigureCommandUI();
        }

        /// <summary>
        /// The buttonPayload_Click event handler.  Presents a File Open command dialog so 
        /// the user can attach a binary file with values to send over SCSI or ATA protocol
        /// </summary>
        /// <param name="sender">
        /// Event handler body automatically sets the object that requested the service
        /// </param>
        /// <param name="e">
        /// Event arguments 
        /// </param>
        /// <returns>
        /// No explicit returns 
        /// </returns>
        private void buttonPayload_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.DefaultExt = "bin";
                dialog.Filter = "Binary File (*.bin)|*.bin|All files (*.*)|*.*";
                dialog.FilterIndex = 0;
                dialog.Multiselect = false;
                dialog.ShowReadOnly = false;
                dialog.Title = "Select a binary file to transfer to device...";
                dialog.AddExtension = false;
                dialog.AutoUpgradeEnabled = true;
                dialog.CheckPathExists = true;
                dialog.CheckFileExists = true;

                DialogResult result = dialog.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    this.textBoxPayload.Text = dialog.FileName;
                    if (!string.IsNullOrWhiteSpace(this.textBoxPayload.Text))
                    {
                        // _toolTip is created in the Load handler, so this relies on Load having
                        // run.
                        this._toolTip.SetToolTip(this.textBoxPayload,
                                                 this.textBoxPayload.Text);
                    }

                    // The whole file is read into memory and replaces DataOut. It is kept even if
                    // the direction later changes away from Out.
                    byte[] fileData = FileUtilities.ReadFileToByteArray(new FileInfo(dialog.FileName));
                    this._dataOutBuffer = new byte[fileData.Length];
                    this._dataOutBuffer = fileData;
                }
            }
        }

        /// <summary>
        /// The listBoxDataDirection_SelectedIndexChanged event handler.  Adjusts UI state
        /// depending on the direction (In, Out or NA) the data will flow when the command is sent.
        /// </summary>
        /// <param name="sender">
        /// Event handler body automatically sets the object that requested the service
        /// </param>
        /// <param name="e">
        /// Event arguments 
        /// </param>
        /// <returns>
        /// No explicit returns 
        /// </returns>
        private void listBoxDataDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listBoxDataDirection.SelectedItem == null)
            {
                return;
            }

            #region UI Depednant GUI State Adjustment
            var selected = (KeyValuePair<string, string>)this.listBoxDataDirection.SelectedItem;

            // Keys are compared ignoring case. Any key other than Out or In disables both the
            // payload and the Data In length.
            if (selected.Key.Equals("Out", StringComparison.InvariantCultureIgnoreCase))
            {
                this.textBoxPayload.Enabled = true;
                this.buttonPayload.Enabled = true;
                this.labelledTextBoxDataInLength.Enabled = false;
            }
            else if (selected.Key.Equals("In", StringComparison.InvariantCultureIgnoreCase))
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
            #endregion
        }

        /// <summary>
        /// The labelledTextBoxDataInLength_TextChanged event handler
        /// Converts the expected return data in 4-byte numeric type
        /// to the int representation required.
        /// </summary>
        /// <param name="sender">
        /// Event handler body automatically sets the object that requested the service
        /// </param>
        /// <param name="e">
        /// Event arguments 
        /// </param>
        /// <returns>
        /// No explicit returns 
        /// </returns>
        private void labelledTextBoxDataInLength_TextChanged(object sender, EventArgs e)
        {
            string num = this.labelledTextBoxDataInLength.Text;
            int parsedNum = 0;

            // An empty box returns before the try, so the finally does not run and DataInLength
            // keeps its previous value.
            if (string.IsNullOrWhiteSpace(num))
            {
                return;
            }

            try
            {
                parsedNum = ObsaTec.Helpers.Extensions.HexStringToInt(num);

                // A result of -1 is taken as text that is not a hex number.
                if (parsedNum == -1)
                {
                    MessageBox.Show(
                        "Data In Length is not a number!\nPlease use a 4-byte numeric value.",
                        "Format Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);

                    parsedNum = 0;
                }
            }
            catch (System.OverflowException)
            {
                MessageBox.Show(
                    "Data In Length too large!\nPlease use a 4-byte numeric value.",
                    "Overflow Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                parsedNum = 0;
            }
            finally
            {
                // This runs on every path past the empty check, so a rejected entry resets
                // DataInLength to 0.
                this.DataInLength = parsedNum;
            }
        }

        /// <summary>
        /// The buttonCancel_Click event handler
        /// Basically makes sure cancel is given as a result back to the parent
        /// </summary>
        /// <param name="sender">
        /// Event handler body automatically sets the object that requested the service
        /// </param>
        /// <param name="e">
        /// Event arguments 
        /// </param>
        /// <returns>
        /// No explicit returns 
        /// </returns>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The buttonOk_Click event handler
        /// Basically makes sure OK is given as a result back to the parent
        /// </summary>
        /// <param name="sender">
        /// Event handler body automatically sets the object that requested the service
        /// </param>
        /// <param name="e">
        /// Event arguments 
        /// </param>
        /// <returns>
        /// No explicit returns 
        /// </returns>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Conversion runs before the result is set, so a parse exception leaves the dialog
            // open.
            this.CommandStringToByteArray();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The FormCommandBuilder_Load event handler.
        /// Loads various uggly UI components. 
        /// </summary>
        /// <param name="sender">
        /// Event handler body automatically sets the object that requested the service
        /// </param>
        /// <param name="e">
        /// Event arguments 
        /// </param>
        /// <returns>
        /// No explicit returns 
        /// </returns>
        private void FormCommandBuilder_Load(object sender, EventArgs e)
        {
            #region Control visuals
            this.gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            this.gradientPanel1.EndColor   = Globals._GRAD_COLOR2;

            // load the currently supported command set from SAS and SATA
            if (File.Exists(_cmdSetXml))
            {
                // A file with an empty root throws ApplicationException and a missing file throws
                // FileNotFoundException. Both escape the Load handler.
                this._cmdSets = XElement.Load(_cmdSetXml);
                if (!this._cmdSets.HasElements)
                {
                    throw new ApplicationException(string.Format("File {0} contains no data.", _cmdSetXml));
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format("Cannot find {0}.", _cmdSetXml), _cmdSetXml);
            }

            // Clear the DataSources until the data is loaded
            this.listBoxCmdSets.DataSource = null;
            this.listBoxCommandFormat.DataSource = null;
            this.listBoxDataDirection.DataSource = null;

            // Add ToolTips
            this._toolTip = new ToolTip();

            #region Form Controls ToolTip(s)
            this._toolTip.SetToolTip(this.listBoxCmdSets, "Choose a command set.");
            this._toolTip.SetToolTip(this.listBoxCommandFormat, "Choose the format of the command you would like to use.");
            this._toolTip.SetToolTip(this.listBoxDataDirection, "Choose the direction the data transfer will move.");
            this._toolTip.SetToolTip(this.buttonOk, "Run the command on the selected device(s).");
            this._toolTip.SetToolTip(this.buttonPayload, "Browse for a binary file containing data to transfer to the selected device(s).");
            this._toolTip.SetToolTip(this.textBoxPayload, "Path to a binary file containing data to transfer to the selected device(s).");
            #endregion

            // Setup the flowlayoutform to work the way i want it to
            this.flowLayoutPanelDetails.FlowDirection = FlowDirection.LeftToRight;
            this.flowLayoutPanelDetails.AutoScroll = true;
            this.flowLayoutPanelDetails.Padding = new Padding(3, 20, 3, 20);

            this.labelledTextBoxDataInLength.TextAlign = HorizontalAlignment.Right;
            #endregion

            // now load the command sets and command set configuration
            this.LoadCommandSets();
            // This runs after LoadCommandSets because boxes are only built when all three lists
            // have a selection. The command set handler loads the directions after its own
            // ConfigureCommandUI call, so that call finds no direction selected on the first pass.
            this.ConfigureCommandUI();
        }
        #endregion
        #endregion
    }
}
