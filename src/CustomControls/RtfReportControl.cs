/*
 * Extends RichTextBox into a report pane that appends plain, styled, RTF and hyperlink text at the
 * end of its content, and copies each appended piece into a device log. Each text insertion goes
 * through SafeInvoke, while the log write runs afterwards on the calling thread. For a styled
 * append, the code sets color and font on an empty selection at the end, inserts the text, then
 * resets the selection to the stored _foreColor and _font. FontColor and ReportFont also push
 * those stored values to the whole control through _UpdateFont. The error helpers format sense
 * data, ATA errors and exceptions in red italics, and AppendException also writes to the
 * application log.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace ObsaTec.CustomControls
{
    using ExceptionHandlers = global::ObsaTec.ExceptionHandlers;
    using SATA = global::ObsaTec.SATA;
    using SAS = global::ObsaTec.SAS;
    using AppLogging = global::ObsaTec.AppLogging;
    using Helpers = global::ObsaTec.Helpers;
    using CustomClasses = global::ObsaTec.CustomClasses;
    using global::ObsaTec.Helpers;
    public class RtfReportControl : RichTextBox
    {
        private Color _foreColor = Color.FromKnownColor(KnownColor.WindowText);
        /// <summary>
        /// Base font for every append. Styled appends build variants from it with new Font(_font,
        /// style) and restore it afterwards.
        /// </summary>
        private Font _font = new Font("Courier New", 10, FontStyle.Regular);
        private TestDevice _td;
        private AppLogging.LogFile _logFile;
        private double _percentage;
        internal delegate void OwnedDeviceChanged();
        /// <summary>
        /// Invoked by the OwnedDevice setter after every assignment, even when the same device is
        /// assigned again. A null value means nobody is subscribed.
        /// </summary>
        internal OwnedDeviceChanged OnOwnedDeviceChanged;
        public Color FontColor
        {
            get
            {
                return _foreColor;
            }

            set
            {
                _foreColor = value;
                _UpdateFont();
            }
        }

        public Font ReportFont
        {
            get
            {
                return _font;
            }

            set
            {
                _font = value;
                _UpdateFont();
            }
        }

        public TestDevice OwnedDevice
        {
            get
            {
                return _td;
            }
            set
            {
                this._td = value;
                if (OnOwnedDeviceChanged != null)
                    OnOwnedDeviceChanged();
            }
        }

        public AppLogging.LogFile DeviceLog
        {
            get
            {
                // A log set explicitly wins; otherwise the owned device's log is used. With
                // neither set this returns null, so the Append methods, which call DeviceLog.Write
                // directly, need one of the two set first.
                if (_logFile == null && OwnedDevice != null) return OwnedDevice.DeviceLog;
                return _logFile;
            }
            set
            {
                _logFile = value;
            }
        }

        public RtfReportControl()
            : base()
        {
            // Link clicks open the link text, and every text change pulls keyboard focus to this
            // control.
            this.LinkClicked += new LinkClickedEventHandler(rtfReport_LinkClicked);
            this.TextChanged += new EventHandler(rtfReport_TextChanged);
        }

        private void rtfReport_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            string linkString = e.LinkText;
            try
            {
                // Process.Start hands the link text to the operating system; any exception only
                // produces an error box naming the link.
                Process.Start(linkString);
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format("Unable to open link '{0}'", linkString), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void rtfReport_TextChanged(object sender, EventArgs e)
        {
            this.Focus();
        }

        public void SelectText(int charPosition, int length)
        {
            // Selects the range, puts the caret at its start, and scrolls so the caret is visible.
            Helpers.Extensions.SafeInvoke(this, d =>
            {
                d.Select(charPosition, length);
                d.SelectionStart = charPosition;
                d.ScrollToCaret();
            });
        }

        public void AppendText(string text)
        {
            try
            {
                this.SafeInvoke(d =>
                    {
                        // Places an empty selection at the end of the content, so the assignment
                        // below inserts there instead of replacing whatever the user has selected.
                        d.Select(d.Rtf.Length, 0);
                        d.SelectedText = text;
                    });
                // The log gets the same text after the control does. An ObjectDisposedException
                // from either step is caught here and passed to ExceptionReporter.Print with the
                // application and device logs.
                DeviceLog.Write(text);
            }
            catch (ObjectDisposedException odException)
            {
                ExceptionHandlers.ExceptionReporter.Print(odException, new AppLogging.LogFile[] { Program._ApplicationLog, DeviceLog }, false);
            }
        }

        public void AppendText(string text, FontStyle fontStyle, Color textColor)
        {
            try
            {
                // Order matters. Color and font are set on the empty end selection so the inserted
                // text takes them, and only afterwards are they reset to _foreColor and _font, so
                // later appends and typing fall back to the default look.
                this.SafeInvoke(d =>
                {
                    d.Select(d.Rtf.Length, 0);
                    d.SelectionColor = textColor;
                });
                // new Font(_font, fontStyle) keeps the family and size of the base font and
                // changes only the style.
                this.SafeInvoke(d => { return d.SelectionFont = new Font(_font, fontStyle); });
                this.SafeInvoke(d => { return d.SelectedText = text; });
                this.SafeInvoke(d => { return d.SelectionColor = _foreColor; });
                this.SafeInvoke(d => { return d.SelectionFont = _font; });

                DeviceLog.Write(text);
            }
            catch (ObjectDisposedException odException)
            {
                ExceptionHandlers.ExceptionReporter.Print(odException, new AppLogging.LogFile[] { Program._ApplicationLog, DeviceLog }, false);
            }
        }

        public void AppendRtf(string text)
        {
            try
            {
                this.SafeInvoke(d =>
                {
                    d.Select(d.Rtf.Length, 0);
                    // SelectedRtf inserts the string as RTF markup rather than literal text, while
                    // the device log below still receives the raw markup.
                    d.SelectedRtf = text;
                });
                
                DeviceLog.Write(text);
            }
            catch (ObjectDisposedException odException)
            {
                ExceptionHandlers.ExceptionReporter.Print(odException, new AppLogging.LogFile[] { Program._ApplicationLog, DeviceLog }, false);
            }
        }

        public void AppendLine()
        {
            try
            {
                this.SafeInvoke(d =>
                    {
                        d.Select(d.Rtf.Length, 0);
                        d.SelectedText = Environment.NewLine;
                    });
                DeviceLog.Write(Environment.NewLine);
            }
            catch (ObjectDisposedException odException)
            {
                ExceptionHandlers.ExceptionReporter.Print(odException, new AppLogging.LogFile[] { Program._ApplicationLog, DeviceLog }, false);
            }
        }

        public void AppendLine(string text)
        {
            try
            {
                // Example: null writes two line breaks, one from each AppendLine call; "abc"
                // writes "abc" followed by one break.
                if (text == null)
                    this.AppendLine();
                else
                    this.AppendText(text);

                this.AppendLine();
            }
            catch (ObjectDisposedException odException)
            {
                ExceptionHandlers.ExceptionReporter.Print(odException, new AppLogging.LogFile[] { Program._ApplicationLog, DeviceLog }, false);
            }
        }

        public void AppendHyperlink(string address)
        {
            try
            {
                // A null or empty address yields two line breaks in the control (this one and the
                // one after the branch) plus an empty log write.
                if (string.IsNullOrEmpty(address))
                {
                    this.AppendLine();
                    DeviceLog.Write(string.Empty);
                }
                else
                {
                    // Builds a standalone RTF document holding a HYPERLINK field. The field
                    // instruction carries the target, and the field result shows underlined text
                    // in color 1 of the color table, which is pure blue. The font is Calibri at
                    // fs22, which is 11 point because fs counts half-points.
                    StringBuilder htmlLink = new StringBuilder();

                    htmlLink.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Calibri;}}{\colortbl ;\red0\green0\blue255;}" +
                        @"{\*\generator Msftedit 5.41.21.2510;}\viewkind4\uc1\pard\sa200\sl276\slmult1\lang9\f0\fs22" +
                        @"{\field{\*\fldinst{HYPERLINK """);
                    if (!address.Contains("http") && !address.Contains("www") && !address.Contains("ftp"))
                    {
                        htmlLink.Append("file:///" + address.Replace("\\", "\\\\\\\\"));
                        htmlLink.Append(@"""}}{\fldrslt{\ul\cf1 ");
                        htmlLink.Append("file:///" + address.Replace("\\", "\\\\"));
                    }
                    else
                    {
                        htmlLink.Append(address.Replace("\\", "\\\\\\\\"));
                        htmlLink.Append(@"""}}{\fldrslt{\ul\cf1 ");
                        htmlLink.Append(address.Replace("\\", "\\\\"));
                    }
                    htmlLink.Append(@"}}}\f0\fs22\par}");

                    // Goes through AppendRtf, so the whole markup is also written to the device
                    // log. The \par inside the markup and the AppendLine below both end the link's
                    // line.
                    this.AppendRtf(htmlLink.ToString());
                }
                this.AppendLine();
            }
            catch (ObjectDisposedException odException)
            {
                ExceptionHandlers.ExceptionReporter.Print(odException, new AppLogging.LogFile[] { Program._ApplicationLog, DeviceLog }, false);
            }
        }

        public void Undo()
        {
            try
            {
                // The cast calls TextBoxBase.Undo, which this class's own Undo hides; without the
                // cast the call could resolve back to this method. Any exception is reported
                // rather than thrown.
                this.SafeInvoke(d =>
                {
                    ((TextBoxBase)d).Undo();
                });
            }
            catch (Exception e)
            {
                ExceptionHandlers.ExceptionReporter.Print(e);
            }
        }

        public string[] GetLines()
        {
            // Starts as an empty array, so a failure returns zero lines instead of null.
            string[] lines = new string[0];
            try
            {
                lines = this.SafeInvoke(d => { return d.Lines; });
            }
            catch (Exception e)
            {
                ExceptionHandlers.ExceptionReporter.Print(e);
            }
            return lines;
        }

        public void SetLine(int index, string text)
        {
            try
            {
                // Replaces line index by selecting from its first character for the length of
                // Lines[index]. A bad index throws before Select runs, so the exception is
                // reported and the text stays unchanged.
                this.SafeInvoke(d => { d.Select(d.GetFirstCharIndexFromLine(index), d.Lines[index].Length); d.SelectedText = text; });
            }
            catch (Exception e)
            {
                ExceptionHandlers.ExceptionReporter.Print(e);
            }
        }

        /// <summary>
        /// Writes three red italic blocks: an [Error] header, the sense data's own text, then a hex
        /// dump built from RawData and SenseDataLength. Each goes through the styled AppendText, so
        /// each also reaches the device log.
        /// </summary>
        public void AppendDeviceError(SAS.SenseData data)
        {
            string err = @"[Error]" + Environment.NewLine;

            AppendText(err, FontStyle.Italic, Color.Red);

            err = data.ToString() + Environment.NewLine;
            AppendText(err, FontStyle.Italic, Color.Red);

            CustomClasses.HexBufferString hexBuffer = new CustomClasses.HexBufferString(data.RawData, data.SenseDataLength);
            AppendText(Environment.NewLine + hexBuffer.ToString() + Environment.NewLine, FontStyle.Italic, Color.Red);
        }

        /// <summary>
        /// Append an exception
        /// </summary>
        public void AppendException(Exception ex)
        {
            string header = @"[Error]" + Environment.NewLine;

            try
            {
                // Red and italic are set once on the empty end selection, so the single insertion
                // chosen below takes both.
                this.SafeInvoke(d =>
                {
                    d.Select(d.Rtf.Length, 0);
                    d.SelectionColor = System.Drawing.Color.Red;
                });

                this.SafeInvoke(d => { return d.SelectionFont = new Font(_font, FontStyle.Italic); });

                // The first matching type wins. For the three device exception kinds, the text
                // shows the IOC status string, and the status buffer dump is added only when
                // IocStatus cast to int is zero or more. Any other exception shows just its
                // message.
                if (ex is ExceptionHandlers.ScsiException)
                {
                    ExceptionHandlers.ScsiException scsiException = (ExceptionHandlers.ScsiException)ex;
                    CustomClasses.HexBufferString hexBuffer = new CustomClasses.HexBufferString(scsiException.StatusBuffer, scsiException.StatusBuffer.Length);
                    string err = string.Format("{0}IO Control Status = {1}{2}{3}", header, scsiException.GetIocStatusString(), Environment.NewLine, (int)scsiException.IocStatus >= 0 ? hexBuffer.ToString() : string.Empty);

                    this.SafeInvoke(d => { return d.SelectedText = err + Environment.NewLine; });
                }
                else if (ex is ExceptionHandlers.AtaException)
                {
                    ExceptionHandlers.AtaException ataException = (ExceptionHandlers.AtaException)ex;
                    CustomClasses.HexBufferString hexBuffer = new CustomClasses.HexBufferString(ataException.StatusBuffer, ataException.StatusBuffer.Length);
                    string err = string.Format("{0}IO Control Status = {1}{2}{3}", header, ataException.GetIocStatusString(), Environment.NewLine, (int)ataException.IocStatus >= 0 ? hexBuffer.ToString() : string.Empty);

                    this.SafeInvoke(d => { return d.SelectedText = err + Environment.NewLine; });
                }
                else if (ex is ExceptionHandlers.DeviceException)
                {
                    ExceptionHandlers.DeviceException deviceException = (ExceptionHandlers.DeviceException)ex;
                    CustomClasses.HexBufferString hexBuffer = new CustomClasses.HexBufferString(deviceException.StatusBuffer, deviceException.StatusBuffer.Length);
                    string err = string.Format("{0}IO Control Status = {1}{2}{3}", header, deviceException.GetIocStatusString(), Environment.NewLine, (int)deviceException.IocStatus >= 0 ? hexBuffer.ToString() : string.Empty);

                    this.SafeInvoke(d => { return d.SelectedText = err + Environment.NewLine; });
                }
                else
                {
                    this.SafeInvoke(d => { return d.SelectedText = header + ex.Message + Environment.NewLine; });
                }

                // Resets the selection format so later appends use the defaults again.
                this.SafeInvoke(d => { return d.SelectionColor = _foreColor; });
                this.SafeInvoke(d => { return d.SelectionFont = _font; });
            
                // The device log gets ex.ToString(), which includes type and stack trace, while
                // the control shows only the shorter text above.
                DeviceLog.Write(header + ex.ToString() + Environment.NewLine);
            }
            catch (ObjectDisposedException odException)
            {
                ExceptionHandlers.ExceptionReporter.Print(odException, new AppLogging.LogFile[] { Program._ApplicationLog, DeviceLog }, false);
            }

            // These application-log writes sit outside the try, so they still run after an
            // ObjectDisposedException was caught. The device line joins port, port handle, phy and
            // serial number with colons, then appends the header.
            if (OwnedDevice != null)
            {
                string str = string.Format(@"{0}:{1}:{2}:{3} {4}{5}", OwnedDevice.Port, OwnedDevice.PortHandle, OwnedDevice.Phy, OwnedDevice.SerialNumber, header, Environment.NewLine);
                Program._ApplicationLog.Write(str);
            }
            
            Program._ApplicationLog.Write(ex.ToString() + Environment.NewLine);
        }

        /// <summary>
        /// Same three red italic blocks as the sense-data overload, but the dump uses
        /// StatusDataLength.
        /// </summary>
        public void AppendDeviceError(SATA.AtaError data)
        {
            string err = @"[Error]" + Environment.NewLine;

            AppendText(err, FontStyle.Italic, Color.Red);

            err = data.ToString() + Environment.NewLine;
            AppendText(err, FontStyle.Italic, Color.Red);

            CustomClasses.HexBufferString hexBuffer = new CustomClasses.HexBufferString(data.RawData, data.StatusDataLength);
            AppendText(Environment.NewLine + hexBuffer.ToString() + Environment.NewLine, FontStyle.Italic, Color.Red);
        }

        /// <summary>
        /// Called by the FontColor and ReportFont setters. ForeColor and Font are set between
        /// SuspendLayout and ResumeLayout, with a Refresh before and after.
        /// </summary>
        public void _UpdateFont()
        {
            this.Refresh();
            this.SuspendLayout();

            this.SafeInvoke(d => { return d.ForeColor = _foreColor; });
            this.SafeInvoke(d => { return d.Font = _font; });
            
            this.ResumeLayout();
            this.Refresh();
        }

        /// <summary>
        /// Writes to the device log only; nothing appears in the control.
        /// </summary>
        public void AppendDeviceLog(string text)
        {
            DeviceLog.Write(text);
        }
    }
}
