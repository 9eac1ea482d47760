/*
 * Base for diagnostic results. Parse keeps the array as RawData, and subclasses extend it to
 * decode fields. ToString uses reflection to list the public properties declared on the runtime
 * type, one "name = value" line each with the name padded to 40 characters, and shows byte arrays
 * as a hex dump on the following line. Because it hides Object.ToString with new, it runs only
 * when called through a reference typed as this class or a subclass.
 */
using System;
using System.Reflection;
using System.Text;
using ObsaTec.CustomClasses;

namespace ObsaTec.Controllers.LSI2500
{
    /// <summary>
    /// LsiDiagnostic return data base class
    /// </summary>
    public abstract class LsiDiagnosticReturnData : GenericCommandResults
    {
        protected byte[] _rawData;
        public byte[] RawData   // returns raw byte stream, unparsed.   
        {
            get { return _rawData; }
            set { _rawData = value; }
        }

        public LsiDiagnosticReturnData()
        {

        }
        public virtual void Parse(byte[] data)
        {
            _rawData = data;
        }

        public new virtual string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // DeclaredOnly leaves out inherited properties such as RawData, so a PanicDumpHeader
            // lists only its own nine fields.
            PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            for (int i = 0; i < properties.Length; i++)
            {
                string value = string.Empty;
                if (properties[i].PropertyType == typeof(byte[]))
                {
                    byte[] buffer = (byte[])properties[i].GetValue(this, null);
                    var hex = new HexBufferString(buffer, buffer.Length);
                    value = string.Format("{0,-40} ={2}{1}", 
                        properties[i].Name, hex.ToString(), Environment.NewLine);
                }
                else
                {
                    value = string.Format("{0,-40} = {1}", properties[i].Name, properties[i].GetValue(this, null));  
                }

                sb.AppendLine(value);
            }

            // The trailing blank line separates consecutive blocks, such as the four slots in the
            // Seek report.
            sb.AppendLine();

            return sb.ToString();
        }
    }
}
