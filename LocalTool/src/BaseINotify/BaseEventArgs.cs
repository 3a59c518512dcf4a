/*
 * Event data saying which kind of notice was raised and whether its action succeeded.
 */
using System;

namespace LocalTool.BaseINotify
{
    public enum MessageType
    {
        ContentTreeModify,
        AutoBatchDown,
    }

    public class BaseEventArgs : EventArgs
    {
        public MessageType Message { get; set; }
        public bool Result { get; set; }
    }
}
