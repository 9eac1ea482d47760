/*
 * Message text with two display flags, passed to progress callbacks.
 */
using System;

namespace ObsaTec.OSV.Custom
{
    public class LongRunningOperationMessage
    {
        public String Message;
        public Boolean AddAsLink;
        public Boolean PrintProgress;
    }
}
