using System;
using System.Runtime.Serialization;
using GlobalIndex.Library.Util;

namespace GlobalIndex.Library.Exceptions
{
    /// <summary>
    /// Exception for a stop-word document that cannot be found. The message-only constructor passes
    /// the GlobalIndexStopWordsManager source, so the base class logs the message as an event; the
    /// other constructors do not log.
    /// </summary>
    public class StopWordDocumentNotFoundException : GlobalIndexException
    {
        public StopWordDocumentNotFoundException()
        {
        }

        public StopWordDocumentNotFoundException(string message)
            : base(message, GlobalIndexEventSources.GlobalIndexStopWordsManager)
        {
        }

        public StopWordDocumentNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public StopWordDocumentNotFoundException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
