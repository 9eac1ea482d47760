/*
 * Dialog that gathers the options for a mode sense request: a page control value, two flag check
 * boxes, and a page/subpage pair picked from a list or typed in. On load it fills the page list
 * from the ModePageHandlers entries of an XML table. OK runs StoreParameters, which copies the
 * flags, parses the page and subpage and sets DialogResult. Callers read the results through the
 * read-only properties after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using ObsaTec.Translation;
using System.Globalization;

namespace ObsaTec.CommandDialogs
{
	public partial class FormModeSense : Form
	{
		/// <summary>
		/// Backing state for the read-only properties. It stays at 0/false until StoreParameters or
		/// the page-control handler fills it.
		/// </summary>
		private int _pageCtrlValue;
		private bool _llbaa, _dbd;
		private int _pageCode, _subpageCode;

		/// <summary>
		/// Page control choices bound to comboBoxValueType; the key is the number stored in
		/// _pageCtrlValue.
		/// </summary>
		public static readonly Dictionary<Int32, String> _pageControls = new Dictionary<Int32, String>(4)
		{
			{0, "Current values"},
			{1, "Changeable values"},
			{2, "Default values"},
			{3, "Saved values"}
                             };

		public Int32 PageCtrl
		{
			get { return _pageCtrlValue; }
		}

		public Boolean LongLbaAccepted
		{
			get { return _llbaa; }
		}

		public Boolean DisableBlockDescriptor
		{
			get { return _dbd; }
		}

		public Int32 PageCode
		{
			get
			{
				return _pageCode;
			}

		}

		public Int32 SubpageCode
		{
			get
			{
				return _subpageCode;
			}

		}

		public String XmlStruct
		{
			get;
			set;
		}

		/// <summary>
		/// XML source for the page list; if it is still empty when the form loads, LoadPages
		/// substitutes the built-in resource table.
		/// </summary>
		public String XmlTable
		{
			get;
			set;
		}

		private ToolTip _tt = new ToolTip();


		public FormModeSense()
		{
			InitializeComponent();
		}

		private void FormModeSense_Load(Object sender, EventArgs e)
		{
			this.gradientPanel1.StartColor = Globals._GRAD_COLOR1;
			this.gradientPanel1.EndColor = Globals._GRAD_COLOR2;

			textBoxCustPage.Visible = false;
			textBoxCustPage.Enabled = false;

			comboBoxValueType.DataSource = new BindingSource(_pageControls, null);
			comboBoxValueType.DisplayMember = "Value";
			comboBoxValueType.ValueMember = "Key";

			LoadPages();

		}

		/// <summary>
		/// Key and value are the same display string, so duplicate entries collapse. An empty entry
		/// and the custom sentinel come first. Each handler entry then becomes
		/// "{page_sub}h-{handler}": for example, page_sub "1C01" gives "1C01h-…", whose first four
		/// characters StoreParameters reads as page 0x1C and subpage 0x01.
		/// </summary>
		private void LoadPages()
		{
			if(String.IsNullOrWhiteSpace(XmlTable))
			{
				XmlTable = Properties.Resources.scsitabledefs;
			}

			XTable xt = new XTable(XmlTable);

			XElement[] xe = xt.GetEntries("ModePageHandlers");

			Dictionary<String, String> d = new Dictionary<String, String>();

			d.Add(String.Empty, String.Empty);
			d.Add("Enter custom page...", "Enter custom page...");

			for(Int32 i = 0; i < xe.Length; i++)
			{
				String subpage = xe[i].Attribute("page_sub").Value;
				String pagename = String.Format ("{0}h-{1}", subpage, xe[i].Attribute("handler").Value);

				if (!d.ContainsKey(pagename))
				{
					d.Add(pagename, pagename);	
				}
				
			}

			comboBoxPages.DataSource = new BindingSource(d, null);
			comboBoxPages.ValueMember = "Value";
			comboBoxPages.DisplayMember = "Key";
			
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			StoreParameters();
			Close();
		}

		private void StoreParameters()
		{
			_llbaa = checkBoxLlbaa.Checked;
			_dbd = checkBoxDbd.Checked;

			String pg, pg2;

			// The custom text is padded to four hex digits before it is split into page and
			// subpage. "1A" becomes "1A00" (page 0x1A, subpage 0), "8" becomes "0800", and "1A5"
			// becomes "1A05" (subpage 5).
			if ((String) comboBoxPages.SelectedValue == "Enter custom page...")
			{
				pg = textBoxCustPage.Text.Trim();

				if (pg.Length > 0)
				{
					if (pg.Length == 2)
					{
						pg = String.Format("{0}00", pg);
					}
					else if (pg.Length == 1)
					{
						pg = String.Format("0{0}00", pg); ;
					}
					else if (pg.Length == 3)
					{
						pg = String.Format("{0}0{1}", pg.Substring(0, 2), pg.Substring(2));
					}

					pg2 = new String(pg.ToCharArray(), 0, 2);


					_pageCode = FormatPageCode(String.Format("0x{0}", pg2));

					pg2 = new String(pg.ToCharArray(), 2, 2);

					_subpageCode = FormatPageCode(String.Format("0x{0}", pg2));


					DialogResult = DialogResult.OK;
				}
				else
				{
					// Blank custom text cancels instead of producing page 0.
					DialogResult = DialogResult.Cancel;
				}
			}
			else if ((String) comboBoxPages.SelectedValue == String.Empty)
			{
				DialogResult = DialogResult.Cancel;
			}
			else
			{
				// A listed entry begins with the four page_sub digits, which are read as two hex
				// bytes.
				String subpagepair = (String)comboBoxPages.SelectedValue;

				pg2 = new String(subpagepair.ToCharArray(), 0, 2);


				_pageCode = FormatPageCode(String.Format("0x{0}", pg2));

				pg2 = new String(subpagepair.ToCharArray(), 2, 2);

				_subpageCode = FormatPageCode(String.Format("0x{0}", pg2));

				DialogResult = DialogResult.OK;

			}
		}

		/// <summary>
		/// A "0x" prefix is parsed as hex and plain digits as decimal. Null or blank input gives 0,
		/// and a FormatException is written to stderr and also yields 0.
		/// </summary>
		private Int32 FormatPageCode(String pc)
		{
			Int32 p=0;

			if (String.IsNullOrWhiteSpace(pc))
			{
				p = 0;
			}
			else
			{
				try
				{
					if (pc.StartsWith("0x"))
					{
						p = Int32.Parse(pc.Substring(2), NumberStyles.AllowHexSpecifier);
					}
					else if (pc.EndsWith("h"))
					{
						p = Int32.Parse(pc.Substring(1), NumberStyles.AllowHexSpecifier);
					}
					else
					{
						p = Int32.Parse(pc);
					}
				}
				catch (FormatException fex)
				{
					Console.Error.WriteLine(fex.ToString());
				}
			}
			
			return p;

		}



		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void comboBoxValueType_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// With ValueMember set to Key, SelectedValue is normally the Int32 key; the
			// KeyValuePair branch handles a whole bound item.
			Object selectedItem = comboBoxValueType.SelectedValue;
			if (selectedItem != null)
			{
				Byte v = 0;
				if (selectedItem is KeyValuePair<Int32, string>)
				{
					v = Convert.ToByte(((KeyValuePair<Int32, string>)selectedItem).Key);

				}
				else if (selectedItem is Int32)
				{
					v = Convert.ToByte(selectedItem);
				}

				_pageCtrlValue = v;
			}
		}

		private void comboBoxPages_SelectionChangeCommitted(object sender, EventArgs e)
		{

			// Prompt text is preselected so that typing replaces it.
			if ((String) comboBoxPages.SelectedValue == "Enter custom page...")
			{
				textBoxCustPage.Visible = true;
				textBoxCustPage.Enabled = true;
				textBoxCustPage.Text = "Enter mode page number...";
				textBoxCustPage.Focus();
				textBoxCustPage.SelectAll();

				_tt.SetToolTip(this.textBoxCustPage, "Custom Log Page");
			}
			else
			{
				textBoxCustPage.Visible = false;
				textBoxCustPage.Enabled = false;
			}
		}
	}
}
