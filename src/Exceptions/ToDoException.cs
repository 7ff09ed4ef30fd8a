/*
 * General library exception used to rewrap other failures under a prefixed message. None of its
 * constructors pass an event source to the base, so creating one writes no event log entry.
 */
using System;
using System.Runtime.Serialization;

namespace GlobalIndex.Library.Exceptions
{
    public class ToDoException : GlobalIndexException
    {
        #region Constructors

        public ToDoException()
            : base()
        {
        }

        public ToDoException(string message)
            : base(message)
        {
        }

        public ToDoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ToDoException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
		#endregion
    }
}
