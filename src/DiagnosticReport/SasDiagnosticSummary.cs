/*
 * Adds a date of manufacture to the base report for SAS drives. The copy constructor turns a
 * generic summary into a SAS one by copying all eleven shared fields and leaves DateOfManufacture
 * unset.
 */
using System;
using System.Linq;
using System.Text;
using ObsaTec.Helpers;

namespace ObsaTec.DiagnosticReport
{
    public class SasDiagnosticSummary : DiagnosticSummary
    {
        public string DateOfManufacture { get; set; }

        /// <summary>
        /// Hides the base property but stores into it, so the value is the same whether it is read
        /// through this type or through DiagnosticSummary.
        /// </summary>
        public new int? PowerOnHours { get { return base.PowerOnHours; } set { base.PowerOnHours = value; } }

        public SasDiagnosticSummary()
        {

        }

        public SasDiagnosticSummary(DiagnosticSummary summary)
        {
            Firmware = summary.Firmware;
            GrownDefects = summary.GrownDefects;
            Interface = summary.Interface;
            LifeUsed = summary.LifeUsed;
            ManufacturingDefects = summary.ManufacturingDefects;
            MaxTemperature = summary.MaxTemperature;
            PartNumber = summary.PartNumber;
            PowerOnHours = summary.PowerOnHours;
            SerialNumber = summary.SerialNumber;
            Temperature = summary.Temperature;
            WWN = summary.WWN;
        }

        public override string GetSummaryReport()
        {
            StringBuilder report = new StringBuilder();
            report.Append(base.GetSummaryReport());
            report.AppendLine();
            // A null, empty or whitespace date prints as _NO_INFO.
            report.AppendFormat("{0,-30} = {1}{2}", "Date of Manufacture", string.IsNullOrWhiteSpace(DateOfManufacture) ? _NO_INFO : DateOfManufacture, Environment.NewLine);

            return report.ToString();
        }
    }
}
