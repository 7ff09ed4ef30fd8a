/*
 * Keeps one Lucene IndexWriter open on the directory from GlobalIndexDirectoryManager, using the
 * analyzer from a GlobalIndexAnalyzer. Documents are keyed by the UniqueId field: updates replace
 * and deletes remove every document holding the same UniqueId term. Each write method catches any
 * exception, logs it, closes and recreates the writer through ResetIndexer and retries once; a
 * second failure propagates to the caller.
 */
using Lucene.Net.Index;
using GlobalIndex.Library.Util;
using System.IO;
using Fenlalio.CommonLibrary.Helpers;
using System;
using GlobalIndex.Library.Configuration;
using GlobalIndex.Library.Index;
using GlobalIndex.Library.Analysis;
using Lucene.Net.Store;

namespace GlobalIndex.Library
{
    /// <summary>
    /// Represents a Global Index writer.
    /// </summary>
    public class GlobalIndexWriter
    {
        /// <summary>
        /// Supplies the analyzer used to open the writer and passed to UpdateDocument; with the
        /// default constructor this is the shared default analyzer.
        /// </summary>
        private GlobalIndexAnalyzer _textAnalyzer;
        private IndexWriter _globalIndexWriter;
        private Lucene.Net.Store.Directory _indexDir;


        public GlobalIndexWriter()
        {
            // The directory has to be set before CreateIndexWriter, which opens the writer on it.
            _indexDir = GlobalIndexDirectoryManager.IndexDirectory.GetIndexDirectory();
            _textAnalyzer = new GlobalIndexAnalyzer();

            CreateIndexWriter();
        }


        public IndexWriter IndexWriter
        {
            get { return _globalIndexWriter; }
        }


        #region Public Methods

        /// <summary>
        /// Commited the changed chunk.
        /// </summary>
        public void Commit()
        {
            _globalIndexWriter.Commit();
        }

        /// <summary>
        /// Closes the <see cref="Lucene.Net.Index.IndexWriter"/>.
        /// </summary>
        public void CloseIndexWriter()
        {
            // Passing false means the call does not wait for running merges to finish before
            // closing.
            _globalIndexWriter.Dispose(false);
        }

        /// <summary>
        /// Resets the <see cref="Lucene.Net.Index.IndexWriter"/> by closing and
        /// creating it again.
        /// </summary>
        public void ResetIndexer()
        {
            // The old writer is closed first so it releases the directory's write lock; the new
            // writer could not obtain that lock otherwise.
            CloseIndexWriter();
            CreateIndexWriter();
        }


        /// <summary>
        /// Deletes from the Global Index the chunk with the same unique id.
        /// </summary>
        public void DeleteDocument(string text)
        {
            // UniqueId is indexed without analysis, so the term has to equal the stored value
            // exactly.
            Term term = new Term(GlobalIndexFields.UniqueId.ToString(), text);

            try
            {
                _globalIndexWriter.DeleteDocuments(term);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));

                ResetIndexer();
                _globalIndexWriter.DeleteDocuments(term);
            }
        }

        /// <summary>
        /// Updates a chunk in Global Index, by update if unique id found.
        /// </summary>
        /// <param name="documentToUpdate">Document to update</param>
        public void UpdateDocument(GlobalIndexDocument documentToUpdate)
        {
            Term term = new Term(GlobalIndexFields.UniqueId.ToString(),
                                 documentToUpdate.GetField(GlobalIndexFields.UniqueId).StringValue);
            try
            {
                // Lucene's UpdateDocument deletes every document matching the term and then adds
                // this one, so an unknown UniqueId simply adds the document.
                _globalIndexWriter.UpdateDocument(term, documentToUpdate.GetDocument(), _textAnalyzer.GetAnalyzer());
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));

                ResetIndexer();
                _globalIndexWriter.UpdateDocument(term, documentToUpdate.GetDocument(), _textAnalyzer.GetAnalyzer());
            }
        }

        /// <summary>
        /// Indexes a new chunk.
        /// </summary>
        /// <param name="documentToIndex">Chunk to index</param>
        public void IndexDocument(GlobalIndexDocument documentToIndex)
        {
            try
            {
                // AddDocument does not remove earlier documents with the same UniqueId;
                // UpdateDocument is the call that replaces them.
                _globalIndexWriter.AddDocument(documentToIndex.GetDocument());
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));

                ResetIndexer();
                _globalIndexWriter.AddDocument(documentToIndex.GetDocument());
            }
        }

        /// <summary>
        /// Waits for merges.
        /// </summary>
        public void WaitForMerges()
        {
            _globalIndexWriter.WaitForMerges();
        }


        private void CreateIndexWriter()
        {
            try
            {
                // create: false opens an existing index; when no index files exist yet, Lucene
                // throws FileNotFoundException and the handler below creates a new index.
                _globalIndexWriter = new IndexWriter(_indexDir, _textAnalyzer.GetAnalyzer(), false, IndexWriter.MaxFieldLength.UNLIMITED);
            }
            catch (FileNotFoundException)
            {
                _globalIndexWriter = new IndexWriter(_indexDir, _textAnalyzer.GetAnalyzer(), true, IndexWriter.MaxFieldLength.UNLIMITED);
            }
            catch (LockObtainFailedException)
            {
                // The lock is removed but the exception is still rethrown, so the caller has to
                // construct or reset again to get a writer.
                IndexWriter.Unlock(_indexDir);

                throw;
            }
        }

        #endregion
    }
}
