/*
 * Holds application-wide values: the app name, the executable folder, the log timestamp format,
 * the session start time, the OS version and shared colors.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace ObsaTec
{
  public static class Globals
  {
    public static readonly string _APP_NAME = "GaldaBex";
    /// <summary>
    /// Folder of the running executable, taken through Windows Forms.
    /// </summary>
    public static readonly string _APP_PATH = Path.GetDirectoryName(Application.ExecutablePath);
    /// <summary>
    /// Yields sortable stamps, from year through seconds, with an underscore between date and time.
    /// </summary>
    public static readonly string _APP_LOG_TIME_STAMP_FORMAT = "yyyyMMdd_HHmmss";
    public static DateTime SessionTimeStamp { get { return _sessionTimeStamp; } }
    /// <summary>
    /// Set once when the type initializes, so every read during a run returns the same moment.
    /// </summary>
    private static DateTime _sessionTimeStamp = DateTime.Now;

    public static OperatingSystem _OS_INFO = Environment.OSVersion;
    //
    // COLOR CODES
    //
    public static Color _SELLETOR_GRAY { get { return Color.FromArgb(255, 168, 168, 255); } }
    public static Color _SELLETOR_LIGHT_GRAY { get { return Color.FromArgb(255, 145, 255, 251); } }
    public static Color _SELLETOR_WHITE { get { return Color.FromArgb(255, 255, 255, 255); } }

    public static Color _GRAD_COLOR1 { get { return Color.FromArgb(255, 172, 172, 255); } }
    public static Color _GRAD_COLOR2 { get { return Color.FromArgb(255, 203, 201, 224); } }
  }

}
