/*
 * Exception for a document extension that is not supported. Only the message-only constructor
 * names an event source, GlobalIndexDocumentParser, so only it writes an event log entry through
 * the base class; the other constructors just set the exception state.
 */
using System;
using System.Runtime.Serialization;
using GlobalIndex.Library.Util;

namespace GlobalIndex.Library.Exceptions
{
    public class DocumentExtensionNotSupportedException : GlobalIndexException
    {
        public DocumentExtensionNotSupportedException()
        {
        }

        public DocumentExtensionNotSupportedException(string message)
            : base(message, GlobalIndexEventSources.GlobalIndexDocumentParser)
        {
        }

        public DocumentExtensionNotSupportedException(string message, Exception inner)
            : base(message, inner)
        {
        }
		
        public DocumentExtensionNotSupportedException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
