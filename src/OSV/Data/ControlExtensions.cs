using System;
using System.Windows.Forms;
using ObsaTec.OSV.Custom;
using osv_interlib;

namespace ObsaTec.OSV.Data
{
    /// <summary>
    /// Runs an event handler of a view on the thread that owns the view.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// The engine reports from its own thread; the call is queued to the control's thread and
        /// the engine goes on, so events keep their order. A control without a handle, closed
        /// before the event came, is skipped.
        /// </summary>
        public static void ExecuteEventSafeInvoke(this Control control, OSVDevice device, interlib_osv_event osv_event,
            Func<OSVDevice, interlib_osv_event, object> call)
        {
            if (control.InvokeRequired)
            {
                if (control.IsHandleCreated && !control.IsDisposed)
                {
                    control.BeginInvoke(call, device, osv_event);
                }
            }
            else
            {
                call(device, osv_event);
            }
        }
    }
}
