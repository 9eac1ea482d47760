/*
 * Runs one Python script as a hidden child process and collects its standard output into a
 * PythonResults value. Callers set PyScript, Args and optionally CurrentWorkingDirectory, call
 * Run, then call GetResults, which either returns the output or reports the failure and returns an
 * empty string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ObsaTec.ExceptionHandlers;
using ObsaTec.AppLogging;


namespace ObsaTec.PythonHandlers
{
    public class PythonScript
    {
        private static readonly string _PYTHON_PREFIX = "python";
        private readonly string _pythonExe = Properties.Settings.Default.PythonPath.EndsWith("\\") ? Properties.Settings.Default.PythonPath + "python.exe" : Properties.Settings.Default.PythonPath + "\\python.exe";
        /// <summary>
        /// Shared by every instance for the log lines below.
        /// </summary>
        private static LogFile _applog = Program._ApplicationLog;

        private string _script;
        private string _args = string.Empty;
        private string _cwd = string.Empty;
        private ProcessStartInfo _psi;
        /// <summary>
        /// A struct held by value: Status stays null until Run sets it, which GetResults treats as
        /// an unknown failure.
        /// </summary>
        private PythonResults _results;

        public string PyScript { get { return _script; } set { _script = value; } }
        public string Args { get { return _args; } set { _args = value; } }
        public string CurrentWorkingDirectory { get { return _cwd; } set { _cwd = value; } }
        public PythonResults Results { get { return _results; } }


        public PythonScript()
        { }

        public PythonScript(string pyScriptName, string args)
        {
            _script = pyScriptName;
            _args = args;
        }

        public PythonScript(string pyScriptName, string args, string cwd)
        {
            _script = pyScriptName;
            _args = args;
            _cwd = cwd;
        }

        public void PrintHeaders()
        {
            _applog.Write("[Python Execute]" + Environment.NewLine);
            _applog.Write(string.Format("Running {0} {1}...", _script, _args));
        }

        public void Run()
        {
            try
            {
                _psi = new ProcessStartInfo();
                _psi.FileName = _PYTHON_PREFIX;
                // The script path is quoted so spaces in it keep it one argument; Args goes in
                // unquoted, so the tool receives it split on spaces. Script dir\hsas.py with Args
                // "select 07" gives "dir\hsas.py" select 07.
                _psi.Arguments = string.Format("\"{0}\" {1}", _script, _args);
                _psi.ErrorDialog = true;
                // Shell execution must be off for the output and error redirection below.
                _psi.UseShellExecute = false;
                _psi.RedirectStandardOutput = true;
                _psi.RedirectStandardError = true;
                _psi.WindowStyle = ProcessWindowStyle.Hidden;
                _psi.CreateNoWindow = true;
                if (!String.IsNullOrWhiteSpace(_cwd)) { _psi.WorkingDirectory = _cwd; }
                using (Process p = new Process())
                {
                    p.StartInfo = _psi;
                    p.Start();
                    // Starts reading stderr asynchronously so the child cannot stall on a full
                    // error pipe; no handler is attached here, so that text never reaches Output.
                    p.BeginErrorReadLine();
                    // Every Run waits a fixed 2000 ms before reading output.
                    Thread.Sleep(2000);
                    using (StreamReader sr = p.StandardOutput)
                    {
                        _results.Status = 0;
                        // ReadToEnd blocks until the child closes stdout. The += appends, so
                        // running the same instance twice returns both outputs joined.
                        _results.Output += sr.ReadToEnd();
                    }
                    p.WaitForExit();
                }


            }
            catch (Exception ex)
            {
                // Any exception from starting or reading becomes the Status, which GetResults
                // reports instead of returning output.
                _results.Status = ex;
                _results.Output = ex.ToString();
            }
        }

        public string GetResults()
        {
            string output = string.Empty;
            // Status is null only when Run was never called; 0 means output was read.
            if (_results.Status == null) { _applog.Write("Python script execution failed with unknown error!."); }
            else if (_results.Status is Exception) { ExceptionReporter.Print((Exception)_results.Status); }
            else { output = _results.Output; }
            return output;
        }
    }


    public struct PythonResults
    {
        public string Output { get; set; }
        public object Status { get; set; }
    }
}
