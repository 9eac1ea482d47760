/*
 * Converts a list of per-device test contexts into the interop library's device records and starts
 * one library run for all of them. It then relays the library's event and completion callbacks to
 * subscribers, tagged with the device each event belongs to. Initialize must supply the contexts
 * before Execute, and the same list is later searched to map each event's device name back to its
 * context. IsRunning is raised before the run starts and cleared by the completion callback. Named
 * global mutexes let callers probe for, or hold, a machine-wide execution lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using osv_interlib;
using ObsaTec.OSV.Custom;

namespace ObsaTec.OSV.TestExecution
{
    public class TestExecutionManager
    {
        /// <summary>
        /// Set by Initialize and read both by Execute and by every event lookup; if it is still
        /// null, Execute throws when it enumerates it.
        /// </summary>
        private List<TestExecutionContext> _testSequence;
        private osv_interlib_api api = new osv_interlib_api();

        public delegate void ExecutionEvent(OSVDevice device, interlib_osv_event osv_event);
        public delegate void ExecutionCompleted();

        /// <summary>
        /// Public delegate fields rather than events; each is checked for null before being
        /// invoked, so having no subscriber is allowed.
        /// </summary>
        public ExecutionEvent OnExecutionEvent;
        public ExecutionCompleted OnExecutionCompleted;


        public TestExecutionManager()
        {
        }

        public void Initialize(List<TestExecutionContext> testSequence)
        {
            _testSequence = testSequence;
        }

        public void Execute()
        {
            ArrayList osvDeviceList = new ArrayList();

            foreach (TestExecutionContext context in _testSequence)
            {
                OSVDevice device = context.Device;
                interlib_test_sequence test_sequence = context.TestSequence;

                // One record per context, in list order; the manifest name and decoder path start
                // empty and at most one of them is filled below.
                interlib_osv_device indevice = new interlib_osv_device();
                indevice.test_sequence = test_sequence;
                indevice.deviceName = device.DeviceName;
                indevice.driveDataPath = device.DriveDataPath;
                indevice.fwPackagePath = device.FwPackagePath;
                indevice.manifestFileName = string.Empty;
                indevice.eventLogDecoderPath = string.Empty;
                if (Directory.Exists(device.FwPackagePath))
                {
                    // Only the top level of the firmware package folder is searched; with several
                    // matches the first one returned is used, and only its file name, not its full
                    // path, is passed on; with no match the manifest name stays empty.
                    FileInfo[] files = new DirectoryInfo(device.FwPackagePath).GetFiles("*manifest.json", SearchOption.TopDirectoryOnly);
                    if ((files != null) && (files.Length > 0))
                    {
                        indevice.manifestFileName = files[0].Name;
                    }
                }
                else
                {
                    // When the firmware package folder does not exist, the event log decoder path
                    // is looked up from the test device instead.
                    indevice.eventLogDecoderPath = Data.PathUtils.GetEventLogDecoderPath(device.TestDevice);
                }

                osvDeviceList.Add(indevice);
            }

            // Raised before the library call so that a completion reported during or after the
            // call leaves it false.
            IsRunning = true;
            api.Execute(osvDeviceList,
                        new osv_event_delegate(interlib_executionEvent),
                        new execution_completion_delegate(execution_completion_handler));
        }

        private void execution_completion_handler ()
        {
            IsRunning = false;
            if (OnExecutionCompleted != null)
            {
                OnExecutionCompleted();
            }
        }

        /// <summary>
        /// Events whose device name matches no context are dropped without notice.
        /// </summary>
        public void interlib_executionEvent(interlib_osv_event osv_event)
        {
            TestExecutionContext context = GetExecutionContext(osv_event);
            if ((context != null) && (OnExecutionEvent != null))
            {
                OnExecutionEvent(context.Device, osv_event);
            }
        }

        private TestExecutionContext GetExecutionContext(interlib_osv_event osv_event)
        {
            TestExecutionContext context = null;

            foreach (TestExecutionContext tec in _testSequence)
            {
                // Case-sensitive comparison; the first matching context wins, so devices with
                // duplicate names route all their events to the earlier context.
                if (string.Compare(tec.Device.DeviceName, osv_event.deviceName) == 0)
                {
                    context = tec;
                    break;
                }
            }

            return context;
        }

        internal void Stop()
        {
            // While an abort worker exists, further Stop calls do nothing; the completed handler
            // clears the field so that a later Stop can start a new worker.
            if (bgwStopWorker == null)
            {
                bgwStopWorker = new BackgroundWorker();
                bgwStopWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_StopWorkerCompleted);
                bgwStopWorker.DoWork += new DoWorkEventHandler(StopWorker);
                bgwStopWorker.RunWorkerAsync();
            }
        }

        private void bgw_StopWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bgwStopWorker = null;
        }

        private BackgroundWorker bgwStopWorker;
        private void StopWorker(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread so the caller of Stop does not wait while the library
            // aborts.
            api.Abort();
        }

        public static bool IsExecutionInProgress(TestDevice td)
        {
            bool IS_OSV_JOB_RUNNING = false;
            // The name is built per serial number in the Global namespace, so the probe sees
            // holders in any session on the machine.
            string OSV_TEST_RUNNING_MUTEX = string.Format(@"Global\{0}OSVExecution", td.SerialNumber);

            System.Threading.Mutex myMutex = new System.Threading.Mutex(false, OSV_TEST_RUNNING_MUTEX);
            try
            {
                //If i cannot grab the lock immediately,
                //then i know some other job has the lock
                if (!myMutex.WaitOne(1))
                    IS_OSV_JOB_RUNNING = true;
                else
                    myMutex.ReleaseMutex();
            }
            catch (System.Threading.AbandonedMutexException)
            {
                // The wait still acquires an abandoned mutex, so it is released here and the
                // device is reported as not running.
                myMutex.ReleaseMutex();
            }
            catch { }
            // Any other failure is swallowed and also reads as not running.
            return IS_OSV_JOB_RUNNING;
        }

        /// <summary>
        /// Tracks only this instance's run, unlike the mutex-based checks.
        /// </summary>
        public bool IsRunning { get; set; }
        public bool IsRunning_SingleTon
        { 
            get
            {
                bool IS_OSV_JOB_RUNNING = false;
                try
                {
                    // Uses the same global name as Lock_SingleTon, so this reports true while
                    // another holder keeps that lock; a failure to create the mutex or to wait on
                    // it yields false.
                    string OSV_TEST_RUNNING_MUTEX = @"Global\SingleTonOSVExecution";

                    System.Threading.Mutex myMutex = new System.Threading.Mutex(false, OSV_TEST_RUNNING_MUTEX);

                    //If i cannot grab the lock immediately,
                    //then i know some other job has the lock
                    if (!myMutex.WaitOne(1))
                        IS_OSV_JOB_RUNNING = true;
                    else
                        myMutex.ReleaseMutex();
                }
                catch { }
                return IS_OSV_JOB_RUNNING;
            }
        }

        /// <summary>
        /// Held between a successful Lock_SingleTon and Unlock_SingleTon; null means this instance
        /// holds no lock.
        /// </summary>
        private System.Threading.Mutex _validationLock;

        public bool Lock_SingleTon()
        {
            bool ret = false;
            // A second Lock_SingleTon while the lock is already held returns true without waiting
            // again.
            if ( _validationLock == null )
            {
                try
                {
                    string OSV_TEST_RUNNING_MUTEX = @"Global\SingleTonOSVExecution";
                    _validationLock = new System.Threading.Mutex(false, OSV_TEST_RUNNING_MUTEX);

                     //If i cannot grab the lock immediately,
                    //then i know some other job has the lock
                    if (_validationLock.WaitOne(1))
                    {
                        ret = true;
                    }
                    else
                    {
                        // A failed attempt drops the handle so the next call retries with a fresh
                        // one.
                        _validationLock.Close();
                        _validationLock = null;
                    }
                }
                catch (System.Threading.AbandonedMutexException)
                {
                    // The wait still grants ownership of an abandoned mutex, so the lock counts as
                    // taken and the handle is kept.
                    ret = true;
                }
                catch { }
            }
            else
            {
                    ret = true;
            }
            
            return ret;
        }


        public bool Unlock_SingleTon()
        {
            bool ret = false;
            if (_validationLock == null)
            {
                return ret;
            }
            try
            {
                // ReleaseMutex throws if the calling thread does not own the mutex; in that case
                // the exception is swallowed, the handle is kept and false is returned.
                _validationLock.ReleaseMutex();
                _validationLock = null;
                ret = true;
            }
            catch { }

            return ret;
        }
    }
}
