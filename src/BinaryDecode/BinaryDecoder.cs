/*
 * Turns raw byte arrays into text through a caller-supplied decoding function and can write that
 * text to a file. Decode just forwards to that function. DecodeToFile converts the result to ASCII
 * bytes, starts an asynchronous write, and blocks until EndWriteCallback signals the event carried
 * in AsyncState or a timeout expires. Errors from decoding, opening or writing are printed through
 * ExceptionReporter rather than thrown.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;

namespace ObsaTec.BinaryDecode
{
    public class BinaryDecoder
    {
        private readonly object _state = new object();
        /// <summary>
        /// Set once in the constructor; all decoding in both Decode and DecodeToFile goes through
        /// it.
        /// </summary>
        private Func<byte[], string> _decoderMethod;

        public BinaryDecoder(Func<byte[], string> decoderMethod)
        {
            _decoderMethod = decoderMethod;
        }

        public string Decode(byte[] data)
        {
            return _decoderMethod(data);
        }

        public void DecodeToFile(byte[] data, string filePath, ManualResetEvent mrEvent)
        {
            try
            {
                byte[] dec = _decoderMethod(data).ToByteArray(Encoding.ASCII);
                // Create truncates any existing content before the bytes are written from offset 0.
                using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    mrEvent = new ManualResetEvent(false);
                    fs.BeginWrite(dec, 0, dec.Length, EndWriteCallback, new AsyncState(fs, mrEvent));
                    // Waits at most 15 seconds; the using block closes the stream after the wait
                    // returns, whether or not the write finished.
                    mrEvent.WaitOne(15000, false);
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex);
            }
        }

        private static void EndWriteCallback(IAsyncResult asyncResult)
        {
            var s = (AsyncState) asyncResult.AsyncState;
            FileStream fs = s.FStream;
            try
            {
                fs.EndWrite(asyncResult);
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex);
            }
            finally
            {
                // Signals in finally so the waiting caller is released even when EndWrite throws.
                s.ManualEvent.Set();
            }
        }

        private class AsyncState
        {
            private FileStream _fs;
            private ManualResetEvent _manEvt;

            public AsyncState(FileStream fs, ManualResetEvent mre)
            {
                _fs = fs;
                _manEvt = mre;
            }

            public FileStream FStream
            {
                get { return _fs; }
            }

            public ManualResetEvent ManualEvent
            {
                get { return _manEvt; }
            }
        }

    }
}
