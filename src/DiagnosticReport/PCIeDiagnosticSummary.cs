/*
 * Renders the base diagnostic report unchanged for PCIe drives and follows it with one blank line.
 */
using System.Linq;
using System.Text;

namespace ObsaTec.DiagnosticReport
{
    public class PCIeDiagnosticSummary : DiagnosticSummary
    {
        public override string GetSummaryReport()
        {
            StringBuilder report = new StringBuilder();
            report.Append(base.GetSummaryReport());
            report.AppendLine();
            return report.ToString();
        }
    }
}
