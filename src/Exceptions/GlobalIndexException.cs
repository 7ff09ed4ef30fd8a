/*
 * Base exception of the library. The constructors that take a GlobalIndexEventSources value write
 * the message to the event log through GlobalIndexEventLogManager while the exception is being
 * built, before any throw; the others only set message, inner exception or serialized state.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using GlobalIndex.Library.Util;

namespace GlobalIndex.Library.Exceptions
{
    public class GlobalIndexException : Exception
    {
        #region Constructors

        public GlobalIndexException()
		{
		}

        public GlobalIndexException(string message)
            : base(message)
		{
		}

        public GlobalIndexException(string message, GlobalIndexEventSources source)
            : base(message)
		{
            GlobalIndexEventLogManager.WriteEvent(source, message);
		}

        /// <summary>
        /// Same as the constructor above, but the caller also chooses the event log entry type.
        /// </summary>
        public GlobalIndexException(string message, GlobalIndexEventSources source, EventLogEntryType type)
            : base(message)
        {
            GlobalIndexEventLogManager.WriteEvent(source, message, type);
        }


        public GlobalIndexException(string message, Exception inner)
            : base(message, inner)
        {
        }
		
        public GlobalIndexException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

		#endregion
    }
}
