using System;
using System.Runtime.Serialization;
using GlobalIndex.Library.Util;

namespace GlobalIndex.Library.Exceptions
{
    /// <summary>
    /// Exception for an empty stop-word document. Building it with only a message logs that message
    /// under the GlobalIndexStopWordsManager event source through the base class; the
    /// inner-exception and serialization constructors do not log.
    /// </summary>
    public class StopWordEmptyDocumentException : GlobalIndexException
    {
        public StopWordEmptyDocumentException()
        {
        }

        public StopWordEmptyDocumentException(string message)
            : base(message, GlobalIndexEventSources.GlobalIndexStopWordsManager)
        {
        }

        public StopWordEmptyDocumentException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public StopWordEmptyDocumentException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
