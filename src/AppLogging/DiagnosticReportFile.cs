using System;
using System.Text;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ObsaTec.AppLogging {
    /// <summary>
    /// A specialized binary data stream that allows reading, and writing bytes.
    /// </summary>
    public class BinaryFile : System.IO.FileStream {
        private const string _EXTENSION = ".bin";
        private static readonly string _PATH = string.Empty;
        private DateTime _createDateTime;

        public string FileName {
            get{ return _fileName;}
        }

        public string FileId {
            get{ return _fileId;}
        }

        public DateTime CreateDateTime {
            get{ return _createDateTime;}
        }

        private string _fileName = string.Empty;
        private string _fileId = string.Empty;
        
        /// <summary>
        /// Initializes a new instance of the BinaryFile class for the specified path, creation mode, read/write permission and 
        /// sharing permission and the first in a series of sequential files.
        /// </summary>
        /// <param name="fileId">Identifies the file as containing an encryption string binary.</param>
        /// <param name="subFolder">This parameter identifies the folder where the file will be located.</param>
        public BinaryFile( string fileId, string subFolder ) : base( _CreatePath( fileId, subFolder ), 
                                                                      FileMode.OpenOrCreate, 
                                                                      FileAccess.ReadWrite, 
                                                                      FileShare.Read, 
                                                                      4096, 
                                                                      true ) {
                // The base stream is already open here. FileShare.Read lets other handles read the
                // file but not write to it while this stream is open.
                _fileId         = fileId;
                _createDateTime = Globals.SessionTimeStamp;
                _fileName       = Name;
        }

        public void Write( string text ) {
            //  Convert string to bytes
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes( text );
            // Unlike LogFile.Write, there is no catch here, so IO and disposal exceptions go
            // straight to the caller. Non-ASCII characters are written as '?'.
            Write( bytes, 0, bytes.Length );
            Flush();
        }

        /// <summary>
        /// Composes the full path of a binary file, creating its folder if needed.
        /// </summary>
        /// <param name="fileId">Original ID given to data instantiating the BinaryFile class.</param>
        /// <param name="subFolder">Folder where the file resides.</param>
        /// <returns>A path in the form subFolder + FILEID + "_" + dateTimeStamp ( .bin )</returns>
        private static string _CreatePath( string fileId, string subFolder ) {

            string dateTime = Globals.SessionTimeStamp.ToString( Globals._APP_LOG_TIME_STAMP_FORMAT );
            //  Create directory
            if( !Directory.Exists( subFolder ) ) {
                try {
                    Directory.CreateDirectory( subFolder );
                }
                catch( UnauthorizedAccessException ) {
                    Console.Error.WriteLine( "Cannot create diagnostic report repository.\nYou must have administrator privileges!");
                    // Application.Exit returns, so the path is still built and the base
                    // constructor still tries to open it.
                    Application.Exit();
                }
            }
            // subFolder is used as given, with no log root prefixed. For example, id "key" gives
            // "<subFolder>\KEY_<session stamp>.bin".
            string path = subFolder + Path.DirectorySeparatorChar + fileId.ToUpper() + "_" +  dateTime + _EXTENSION;
            return path;
        }
    }

    /// <summary>
    /// Each instance creates its own time-stamped folder under the shared Diagnostic_Reports root.
    /// </summary>
    public class DiagnosticReportFile
    {
        private static readonly string _PATH = string.Empty;
        private string reportPath = string.Empty;
        private string _timeStamp;

        public string ReportPath
        {
            get { return reportPath; }
        }

        public string TimeStamp
        {
            get { return _timeStamp; }
        }


        public DiagnosticReportFile(string subfolder)
        {
            reportPath = MakeFolder(subfolder);
        }

        /// <summary>
        /// Runs once, before the first report folder is made, so _PATH is set when MakeFolder reads
        /// it.
        /// </summary>
        static DiagnosticReportFile()
        {
            _PATH = string.Empty;
            //  First get the run environment OS
            if (Globals._OS_INFO.Platform == PlatformID.Unix)
            {
                //  For UNIX put files here
                _PATH = Path.DirectorySeparatorChar + "usr" +
                                Path.DirectorySeparatorChar + "local" +
                                Path.DirectorySeparatorChar + Globals._APP_NAME;
            }
            else if (Globals._OS_INFO.Platform == PlatformID.MacOSX)
            {
                //  Mac is not given a report directory
            }
            else if (Globals._OS_INFO.Platform == PlatformID.Win32NT ||
                     Globals._OS_INFO.Platform == PlatformID.Win32Windows)
            {

                //  For Windows, put directory under 
                //  [User' Papers directory]\[appname]\Diagnostic_Reports
                string pathPrefix = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
                // Adds a separator only when the folder path lacks a trailing one, giving
                // "Documents\<app name>\Diagnostic_Reports" either way.
                pathPrefix += pathPrefix.EndsWith(Path.DirectorySeparatorChar.ToString()) ?
                        Globals._APP_NAME + Path.DirectorySeparatorChar + "Diagnostic_Reports" :
                        Path.DirectorySeparatorChar + Globals._APP_NAME + Path.DirectorySeparatorChar + "Diagnostic_Reports";

                _PATH = pathPrefix;
                
            }

            if (!Directory.Exists(_PATH))
            {
                try
                {
                    Directory.CreateDirectory(_PATH);
                }
                catch (UnauthorizedAccessException)
                {
                    Console.Error.WriteLine("Cannot create diagnostic report repository.\nYou must have administrator privileges!");
                    // Application.Exit returns, so type initialization finishes and instances can
                    // still be created.
                    Application.Exit();
                }
            }
        }

        private string MakeFolder(string subfolder)
        {
            // Uses the current time rather than the session stamp, so reports made at different
            // times get separate folders. Two instances made within the same formatted stamp share
            // one folder.
            _timeStamp = DateTime.Now.ToString(Globals._APP_LOG_TIME_STAMP_FORMAT);

            // For example, subfolder "crash" gives "<_PATH>\crash_<stamp>".
            string path = _PATH + Path.DirectorySeparatorChar + subfolder + "_" + _timeStamp;


            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (UnauthorizedAccessException)
                {
                    Console.Error.WriteLine("Cannot create diagnostic report repository.\nYou must have administrator privileges!");
                    Application.Exit();
                }
            }

            return path;
        }

    }
}
