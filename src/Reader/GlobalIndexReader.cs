/*
 * Opens a read-only IndexReader on the directory from GlobalIndexDirectoryManager when an index
 * exists there and leaves it null otherwise, so every instance method requires that an index
 * existed when the object was built. ReOpen swaps in a newer reader after the index changes; Close
 * releases the current one.
 */
using Lucene.Net.Index;
using Lucene.Net.Store;
using GlobalIndex.Library.Util;

namespace GlobalIndex.Library.Reader
{
    public class GlobalIndexReader
    {
        private IndexReader _indexReader;
        private Lucene.Net.Store.Directory _indexDir;


        public GlobalIndexReader()
        {
            _indexDir = GlobalIndexDirectoryManager.IndexDirectory.GetIndexDirectory();

            if (GlobalIndexReader.ExistsIndex(_indexDir))
            {
                _indexReader = IndexReader.Open(_indexDir, readOnly: true);
            }
            else
            {
                _indexReader = null;
            }
        }


        #region Static Methods

        /// <summary>
        /// Checks for index files in the directory without opening a reader.
        /// </summary>
        public static bool ExistsIndex(Lucene.Net.Store.Directory indexDir)
        {
            return IndexReader.IndexExists(indexDir);
        }

        #endregion

        #region Instance Methods

        public int DeleteDocument(Term documentToDelete)
        {
            return _indexReader.DeleteDocuments(documentToDelete);
        }

        /// <summary>
        /// documentPosition is Lucene's internal document number, valid from 0 to MaxDoc - 1 for
        /// this reader.
        /// </summary>
        public Lucene.Net.Documents.Document GetDocument(int documentPosition)
        {
            return _indexReader.Document(documentPosition);
        }

        public bool IsCurrent()
        {
            return _indexReader.IsCurrent();
        }

        /// <summary>
        /// Commited the changed chunk.
        /// </summary>
        public void Commit()
        {
            _indexReader.Commit();
        }

        public void ReOpen()
        {
            // Returns a new reader if the index changed; the previous reader is then closed.
            IndexReader reopenedReader = _indexReader.Reopen(true);
            // Reference comparison: Reopen returns the same instance when nothing changed, and
            // that reader must then stay open.
            if (reopenedReader != _indexReader)
            {
                _indexReader.Close();
            }
            _indexReader = reopenedReader;
        }

        public void Close()
        {
            _indexReader.Close();
        }

        #endregion
    }
}
