/*
 * Queues one work item on the thread pool for each selected device. Each item gets its own copy of
 * DoArguments holding that device and a fresh ManualResetEvent. The events are returned in
 * selection order so the caller can wait on them, and an empty selection returns an empty array.
 */
using System;
using System.Threading;

namespace ObsaTec.TaskManagement
{

    public struct DoArguments
    {
        public TestDevice CurrentDevice;
        public Object Parameters;
        public ManualResetEvent DoneEvent;
        public DoArguments(TestDevice testDevice, Object parameters)
        {
            CurrentDevice = testDevice;
            Parameters = parameters;
            DoneEvent = new ManualResetEvent(false);
        }
    }

    public sealed class ThreadPoolExtensions
    {
        public static ManualResetEvent[] DoForAllDevices(WaitCallback callBack, DoArguments args)
        {
            ManualResetEvent[] tasksResetEvents = new ManualResetEvent[FormMain._FormDevices.SelectedDevices.Count];
            for (int i = 0; i < FormMain._FormDevices.SelectedDevices.Count; i++)
            {
                var device = FormMain._FormDevices.SelectedDevices[i];
                try
                {                                  
                    // args is a struct, so boxing it in QueueUserWorkItem copies it. Later loop
                    // iterations that change args do not affect items already queued.
                    args.CurrentDevice = device;
                    tasksResetEvents[i] = new ManualResetEvent(false);
                    args.DoneEvent = tasksResetEvents[i];
                    ThreadPool.QueueUserWorkItem(callBack, args);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return tasksResetEvents;
        }
    }


}
