namespace ObsaTec.Eyescope
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Security.Principal;

    /// <summary>
    /// Static helpers for the eye-scope folders, CSV-to-bitmap conversion, file naming and
    /// thumbnail resizing.
    /// </summary>
    public class EyeScopeUtils
    {

        private const string _EXTENSIONCSV = ".csv";
        private const string _EXTENSIONPNG = ".png";
        
        // High level dimensions for CSV file. Number of rows and columns in csv file
        private const int _numRowsCSVFile = 33;
        /// <summary>
        /// A valid capture file has exactly 33 non-empty lines (one header line plus data lines)
        /// and 65 comma-separated fields on its first data line.
        /// </summary>
        private const int _numColsCSVFile = 65;
        
        private static Color clr;

        public static string EyeScopeHistoryFolderPath
        {
            get
            {
                // DoNotVerify returns the Documents path even if that folder does not exist yet.
                // The folder is checked and created on every read. If access is denied, a message
                // is shown and the path is still returned, so callers fail later instead. Other IO
                // errors propagate.
                var  EyeScopeHistoryPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify), Globals._APP_NAME, "Eye Diagram", "History");
                
                if (!System.IO.Directory.Exists(EyeScopeHistoryPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(EyeScopeHistoryPath);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        System.Windows.Forms.MessageBox.Show("Cannot create history repository.\n", Globals._APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                return EyeScopeHistoryPath;
            }
        }

        public static string EyeScopeIterationsFolderPath
        {
            get
            {
                // Same rules as EyeScopeHistoryFolderPath, for the Iterations folder.
                var EyeScopeIterationsPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify), Globals._APP_NAME, "Eye Diagram", "Iterations");
                
                if (!System.IO.Directory.Exists(EyeScopeIterationsPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(EyeScopeIterationsPath);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        System.Windows.Forms.MessageBox.Show("Cannot create iterations repository.\n", Globals._APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                return EyeScopeIterationsPath;
            }
        }


        /// <summary>
        /// CsvToPngConvert
        /// Method to convert the csv file into a statistical image
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static object CsvToPngConvert(string path)
        {
            //loading a complete csv file in a string
            string csv = File.ReadAllText(path);

            // Mapping LF to CR makes CRLF, LF and CR files split the same way. The empty entries a
            // CRLF pair leaves behind are dropped, as are blank lines, so none of them count
            // towards the 33 lines.
            csv = csv.Replace('\n', '\r');
            string[] lines = csv.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);

            var rows = lines.Length; //no of lines

            //Handling cases where scripts provide files without exactly 33 lines
            if (rows != _numRowsCSVFile)
            {
                // Failures are returned as a boxed -2 rather than an image, so callers must check
                // the type before casting.
                return -2;
            }

            var cols = lines[1].Split(',').Length; //no of items in single line separated with ','

            //Handling cases where scripts provide files without exactly 65 columns
            if (cols != _numColsCSVFile)
            {
                return -2;
            }

            // The array is padded by two in each dimension. Row 0 is never filled and stays zero.
            var eyeData = new int[rows + 2, cols + 2];

            //parsing each string item to an int values
            for (var r = 1; r < rows; r++)
            {
                // Only the first 64 fields of each data line are parsed; the 65th is ignored.
                var row = lines[r].Split(',');
                if (row.Length < (cols - 1))
                {
                    return -2;
                }
                
                for (var c = 0; c < (cols - 1); c++)
                {
                    int res;
                    
                    if (int.TryParse(row[c], out res))
                    {
                        eyeData[r, c] = res;
                    }
                    else
                    {
                        // A single non-integer field rejects the whole file.
                        return -2;
                    }
                }
            }

            return LoadEyeData(eyeData, rows, cols);
        }

        /// <summary>
        /// Method to generate the statistical image from the integer values of the csv
        /// </summary>
        /// <param name="eyeData"></param>
        /// <param name="num_rows"></param>
        /// <param name="num_cols"></param>
        /// <returns></returns>
        public static Bitmap LoadEyeData(int[,] eyeData, int num_rows, int num_cols)
        {
            // The zero padding is included, so the maximum is never negative.
            var maxValue = (from int eye in eyeData select eye).Max();

            var p = 255;

            // For a 33 x 65 input this is 64 x 34 pixels. Only columns 0-62 and rows 0-30 are
            // written below; the rest keep the new bitmap's initial value.
            var eyePng = new Bitmap(num_cols - 1, num_rows + 1);

            var i = maxValue;
            // Bucket width that spreads the count range over about 255 shades, never below 1.
            // Example: a maximum of 1000 gives 3.92, which rounds up to j = 4.
            var j = Math.Max(1, (int)Math.Ceiling(i / 255.0));

            // Added num_rows -1 because Additional row is added in the CSV by the script
            for (var r = 1; r < num_rows - 1; r++)
            {
                for (var c = 0; c < (num_cols - 2); c++)
                {
                    // Green restarts at 255 for each cell and drops by one per bucket. Low counts
                    // come out yellow and shade towards red as the count rises.
                    p = 255;

                    // Zero counts stay white, because no bucket satisfies k < 0 and the loop below
                    // never repaints them.
                    if (eyeData[r, c] == 0)
                    {
                        eyePng.SetPixel(c, r - 1, Color.White);
                    }

                    if (eyeData[r, c] == 1)
                    {
                        eyePng.SetPixel(c, r - 1, Color.Black);
                    }

                    // The lower bound is strict and the upper bound inclusive. Example: with j = 4, a count of 10 misses k = 0 and
                    // k = 4, then matches k = 8 (8 < 10 <= 12), so green is 253.
                    for (var k = (double)0; k < i; )
                    {
                        if ((k < eyeData[r, c]) && (eyeData[r, c] <= (k + j)))
                        {
                            clr = Color.FromArgb(255, p, 0);
                            
                            // Set color according to the value of the pixel value
                            eyePng.SetPixel(c, r - 1, clr);
                            break;
                        }

                        p--;
                        k += j;
                    }
                }
            }
            
            return eyePng;
        }

        /// <summary>
        /// Method to create csv path
        /// </summary>
        /// <param name="SerialNumber"></param>
        /// <param name="port"></param>
        /// <param name="currentIteration"></param>
        /// <returns></returns>
        public static string _CreatePathCsv(string SerialNumber, int port, int currentIteration)
        {
            // Returns a bare file name, not a full path. The timestamp is local time to the
            // second, so two calls with the same serial, port and iteration within one second give
            // the same name.
            var path = SerialNumber.ToUpper() + "_port" + port + "_iter_" + currentIteration + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + _EXTENSIONCSV;
            return path;
        }

        /// <summary>
        /// Method to create PNG path
        /// </summary>
        /// <param name="SerialNumber"></param>
        /// <param name="port"></param>
        /// <param name="currentIteration"></param>
        /// <returns></returns>
        public static string _CreatePathPng(string SerialNumber, int port, int currentIteration)
        {
            // Same naming rule as _CreatePathCsv, with a .png extension.
            var path = SerialNumber.ToUpper() + "_port" + port + "_iter_" + currentIteration + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + _EXTENSIONPNG;
            return path;
        }

        /// <summary>
        /// copying csv to history control
        /// </summary>
        /// <param name="srcFileFullPath"></param>
        /// <param name="serialNumber"></param>
        public static void saveimageinhistory(string srcFileFullPath, string serialNumber, EyeConfiguration.config ec)
        {
            // The serial-number subfolder must already exist, because StreamWriter does not create
            // it. An existing file of the same name is overwritten, and the copy gains a trailing
            // line break.
            string fileName = Path.GetFileName(srcFileFullPath);
            string historyFileFullPath = Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, serialNumber, fileName);
            string stTemp = File.ReadAllText(srcFileFullPath);

            using (var sw = new StreamWriter(historyFileFullPath))
            {
                sw.WriteLine(stTemp);
            }
        }

        /// <summary>
        /// Function to resize the image to the specified size.
        /// </summary>
        /// <param name="imgToResize"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image imgToResize, Size size)
        {
            // Stretches to the exact size without keeping the aspect ratio. The caller owns the
            // returned bitmap, and the source image is not disposed.
            var bp = new Bitmap(size.Width, size.Height);
            var grp = Graphics.FromImage(bp);

            grp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            grp.DrawImage(imgToResize, 0, 0, size.Width, size.Height);
            grp.Dispose();

            return bp;
        }
    }
}
