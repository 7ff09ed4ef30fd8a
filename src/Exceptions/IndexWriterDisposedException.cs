using System;
using System.Runtime.Serialization;

namespace GlobalIndex.Library.Exceptions
{
    /// <summary>
    /// Thrown when during a commit operation the <see cref="Lucene.Net.Index.IndexWriter"/> is disposed.
    /// </summary>
    [Serializable]
    public class IndexWriterDisposedException : Exception
    {
        public IndexWriterDisposedException() :
            base("Index writer already disposed")
        {
        }

        public IndexWriterDisposedException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}
