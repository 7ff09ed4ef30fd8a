using System;
using System.Runtime.Serialization;
using GlobalIndex.Library.Util;

namespace GlobalIndex.Library.Exceptions
{
    /// <summary>
    /// Constructing it with a message logs the event under the stop-words manager source.
    /// </summary>
    public class StopWordLanguageNotAvailableException : GlobalIndexException
    {
        public StopWordLanguageNotAvailableException()
        {
        }

        public StopWordLanguageNotAvailableException(string message)
            : base(message, GlobalIndexEventSources.GlobalIndexStopWordsManager)
        {
        }

        public StopWordLanguageNotAvailableException(string message, Exception inner)
            : base(message, inner)
        {
        }
		
        public StopWordLanguageNotAvailableException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
