/*
 * Launches programs for a path: Notepad, Explorer, the file's associated application, or the
 * Windows "Open With" dialog. StartExternalProcess runs a named executable directly and passes the
 * path as argument text. StartShellProcess goes through the shell, so the file association chooses
 * the program. StartShellProcess rethrows Win32Exception so OpenInDefaultApp can fall back to
 * OpenAs. The public wrappers print other exceptions through ExceptionReporter instead of passing
 * them on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.CustomClasses
{
    public static class ExternalProcesses
    {
        public static void OpenInNotepad(string path)
        {
            try
            {
                StartExternalProcess("notepad", path, ProcessWindowStyle.Normal);
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex);
            }
        }

        public static void OpenExplorer(string path)
        {
            try
            {
                StartExternalProcess("explorer", path, ProcessWindowStyle.Normal);
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex);
            }
        }

        public static void OpenInDefaultApp(string path)
        {
            try
            {
                // Splitting the path makes the file's own folder the working directory and passes
                // only the file name as the target, e.g. "C:\data\log.bin" becomes "log.bin"
                // started in "C:\data".
                StartShellProcess(Path.GetFileName(path), Path.GetDirectoryName(path), ProcessWindowStyle.Normal);
            }
            catch (Win32Exception) // thrown when file extension does not map to a known application to use to open file.
            {
                try
                {
                    OpenAs(path);
                }
                catch (Exception ex)
                {
                    ExceptionReporter.Print(ex);
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex);
            }
        }

        private static void StartExternalProcess(string appName, string arguments, ProcessWindowStyle windowStyle)
        {
            // Disposing the Process only releases this object's handle; the launched program keeps
            // running.
            using (Process process = new Process())
            {
                ProcessStartInfo procStart = new ProcessStartInfo();
                procStart.FileName = appName;
                procStart.Arguments = arguments;
                // Without the shell, FileName must name an executable the system can locate, and
                // the path reaches that program only as command-line text.
                procStart.UseShellExecute = false;
                procStart.WindowStyle = windowStyle;
                process.StartInfo = procStart;
                
                try
                {
                    process.Start();
                }
                catch (Exception ex)
                {
                    ExceptionReporter.Print(ex);
                }
            }
        }

        private static void StartShellProcess(string fileToOpen, string pathToFile, ProcessWindowStyle windowStyle)
        {
            using (Process process = new Process())
            {
                ProcessStartInfo procStart = new ProcessStartInfo();
                procStart.WorkingDirectory = pathToFile;
                procStart.FileName = fileToOpen;
                procStart.UseShellExecute = true;
                procStart.WindowStyle = windowStyle;
                process.StartInfo = procStart;
                
                try
                {
                    process.Start();
                }
                catch (Win32Exception)
                {
                    // Rethrown rather than reported, so the caller's Win32Exception handler can
                    // switch to the Open With dialog.
                    throw;
                }
                catch (Exception ex)
                {
                    ExceptionReporter.Print(ex);
                }
            }
        }

        public static void OpenAs(string path)
        {
            using (Process p = new Process())
            {
                ProcessStartInfo Info = new ProcessStartInfo("rundll32.exe");
                Info.UseShellExecute = false;
                Info.RedirectStandardOutput = true;
                // Runs the OpenAs_RunDLL entry of shell32.dll through rundll32, which shows the
                // Open With chooser for the path. Unlike the other public methods, failures here
                // reach the caller.
                Info.Arguments = "shell32.dll,OpenAs_RunDLL " + path;
                p.StartInfo = Info;
                p.Start();
            }
        }
    }
}
