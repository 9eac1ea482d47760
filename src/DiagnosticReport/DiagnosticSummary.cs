/*
 * Base for the per-interface drive summaries: it holds identity fields and nullable health
 * counters and renders them as a fixed-width text report. GetSummaryReport writes a banner, the
 * UTC time and the application title and version, then the identity and health sections.
 * Subclasses call it first and append their own lines. Each value line left-aligns its label in 30
 * characters before " = ", so all values line up in one column.
 */
using System;
using System.Text;
using ObsaTec.Helpers;

namespace ObsaTec.DiagnosticReport
{
    public abstract class DiagnosticSummary
    {
        public string SerialNumber { get; set; }

        public string PartNumber { get; set; }

        public string Firmware { get; set; }

        public string Interface { get; set; }

        public string WWN { get; set; }

        /// <summary>
        /// Nullable so a counter the drive did not report prints as _NO_INFO instead of 0.
        /// </summary>
        public int? ManufacturingDefects { get; set; }

        public int? GrownDefects { get; set; }

        public int? PowerOnHours { get; set; }

        public int? Temperature { get; set; }

        public int? MaxTemperature { get; set; }

        public int? LifeUsed { get; set; }

        /// <summary>
        /// Captured from FormMain._About when the summary is constructed, not when the report is
        /// built.
        /// </summary>
        private string _appTitle = FormMain._About.AssemblyTitle;

        private string _appVersion = FormMain._About.AssemblyVersion;

        protected readonly string _NO_INFO = "No Data";

        public DiagnosticSummary()
        {

        }

        public virtual string GetSummaryReport()
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine(string.Empty.PadCenter(60, '='));
            report.AppendLine("Diagnostic Summary".PadCenter(60));
            report.AppendLine(string.Empty.PadCenter(60, '='));
            // Example: the label "WWN" is padded to 30 characters, so the line is "WWN", 27
            // spaces, " = ", the value and a newline.
            report.AppendFormat("{0,-30} = {1}{2}", "Date (UTC)", DateTime.UtcNow.ToString(), Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Application Title", _appTitle, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Application Version", _appVersion, Environment.NewLine);
            report.AppendLine();
            // A null string formats as empty text here, unlike the nullable counters below, which
            // print _NO_INFO.
            report.AppendFormat("{0,-30} = {1}{2}", "Serial Number", SerialNumber, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Part Number", PartNumber, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Firmware", Firmware, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Interface", Interface, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "WWN", WWN, Environment.NewLine);
            report.AppendLine();
            report.AppendFormat("{0,-30} = {1}{2}", "Manufacturing Defects", ManufacturingDefects != null ? ManufacturingDefects.Value.ToString() : _NO_INFO, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Grown Defects", GrownDefects != null ? GrownDefects.Value.ToString() : _NO_INFO, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Power On Hours", PowerOnHours != null ? PowerOnHours.Value.ToString() : _NO_INFO, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Temperature (C)", Temperature != null ? Temperature.Value.ToString() : _NO_INFO, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "Max Temperature (C)", MaxTemperature != null ? MaxTemperature.Value.ToString() : _NO_INFO, Environment.NewLine);
            report.AppendFormat("{0,-30} = {1}{2}", "% Life Used", LifeUsed != null ? LifeUsed.Value.ToString() : _NO_INFO, Environment.NewLine);

            return report.ToString();
        }
    }
}
