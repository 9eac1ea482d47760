/*
 * SATA summaries print the base report unchanged, and LsiDiagnosticSummary extends them with a
 * panic line. Both copy constructors copy the eleven shared fields from an existing summary, so a
 * summary can be turned into the more specific type once the drive type is known. Type-specific
 * values such as HasPanic keep their defaults and must be set afterwards.
 */
using System;
using System.Linq;
using System.Text;
using ObsaTec.Helpers;

namespace ObsaTec.DiagnosticReport
{
    public class SataDiagnosticSummary : DiagnosticSummary
    {
        public SataDiagnosticSummary()
        {

        }

        public SataDiagnosticSummary(DiagnosticSummary summary)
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

            return report.ToString();
        }
    }

    public class LsiDiagnosticSummary: SataDiagnosticSummary
    {
        /// <summary>
        /// Printed as True or False; it is false unless set, including after the copy constructor.
        /// </summary>
        public bool HasPanic { get; set; }

        public LsiDiagnosticSummary()
        {

        }

        public LsiDiagnosticSummary(SataDiagnosticSummary summary)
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
            // Chains through SataDiagnosticSummary to the base report, so the panic line comes
            // last, after a blank line.
            report.Append(base.GetSummaryReport());
            report.AppendLine();
            report.AppendFormat("{0,-30} = {1}{2}", "Panics Found", HasPanic, Environment.NewLine);

            return report.ToString();
        }
    }
}
