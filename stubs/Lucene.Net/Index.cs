// Stand-in for the Lucene.Net 3.0 index API (not served here): a 3.0-shaped facade with only the
// members that src/ calls, handing the real work on to Lucene.Net 4.8.
extern alias L48;

using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Store;
using L48Index = L48::Lucene.Net.Index;
using L48Store = L48::Lucene.Net.Store;
using L48Util = L48::Lucene.Net.Util;

namespace Lucene.Net.Index
{
    public sealed class Term
    {
        public Term(string p_field, string p_text)
        {
            Field = p_field;
            Text = p_text;
        }

        public string Field { get; private set; }

        public string Text { get; private set; }

        internal L48Index.Term ToLucene48()
        {
            return new L48Index.Term(Field, Text);
        }
    }

    public sealed class IndexWriter
    {
        private readonly L48Index.IndexWriter _writer;

        /// <summary>
        /// Appends to the index, or creates it when p_create is true. Appending where no index is
        /// throws FileNotFoundException; a lock held by another writer throws
        /// LockObtainFailedException.
        /// </summary>
        public IndexWriter(Directory p_directory, Analyzer p_analyzer, bool p_create, MaxFieldLength p_maxFieldLength)
        {
            var config = new L48Index.IndexWriterConfig(L48Util.LuceneVersion.LUCENE_48, p_analyzer.Lucene48Analyzer)
            {
                OpenMode = p_create ? L48Index.OpenMode.CREATE : L48Index.OpenMode.APPEND
            };

            try
            {
                _writer = new L48Index.IndexWriter(p_directory.Lucene48Directory, config);
            }
            catch (L48Store.LockObtainFailedException ex)
            {
                throw new LockObtainFailedException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Field lengths are not limited.
        /// </summary>
        public sealed class MaxFieldLength
        {
            public static readonly MaxFieldLength UNLIMITED = new MaxFieldLength();

            private MaxFieldLength()
            {
            }
        }

        public static void Unlock(Directory p_directory)
        {
            L48Index.IndexWriter.Unlock(p_directory.Lucene48Directory);
        }

        public void AddDocument(Documents.Document p_document)
        {
            _writer.AddDocument(p_document.Lucene48Document);
        }

        public void UpdateDocument(Term p_term, Documents.Document p_document, Analyzer p_analyzer)
        {
            _writer.UpdateDocument(p_term.ToLucene48(), p_document.Lucene48Document, p_analyzer.Lucene48Analyzer);
        }

        public void DeleteDocuments(Term p_term)
        {
            _writer.DeleteDocuments(p_term.ToLucene48());
        }

        public void Commit()
        {
            _writer.Commit();
        }

        public void WaitForMerges()
        {
            _writer.WaitForMerges();
        }

        public void Dispose(bool p_waitForMerges)
        {
            _writer.Dispose(p_waitForMerges);
        }
    }

    /// <summary>
    /// A read-only reader: deletes and commits are refused.
    /// </summary>
    public sealed class IndexReader : IDisposable
    {
        private readonly L48Index.DirectoryReader _reader;

        private IndexReader(L48Index.DirectoryReader p_reader)
        {
            _reader = p_reader;
        }

        public static IndexReader Open(Directory p_directory, bool readOnly)
        {
            return new IndexReader(L48Index.DirectoryReader.Open(p_directory.Lucene48Directory));
        }

        public static bool IndexExists(Directory p_directory)
        {
            return L48Index.DirectoryReader.IndexExists(p_directory.Lucene48Directory);
        }

        public int DeleteDocuments(Term p_term)
        {
            throw new NotSupportedException("This IndexReader is read-only.");
        }

        public void Commit()
        {
            throw new NotSupportedException("This IndexReader is read-only.");
        }

        public Documents.Document Document(int p_documentNumber)
        {
            return new Documents.Document(_reader.Document(p_documentNumber));
        }

        public bool IsCurrent()
        {
            return _reader.IsCurrent();
        }

        /// <summary>
        /// A new reader when the index changed since this one opened, else this one.
        /// </summary>
        public IndexReader Reopen(bool p_readOnly)
        {
            L48Index.DirectoryReader changed = L48Index.DirectoryReader.OpenIfChanged(_reader);
            return changed == null ? this : new IndexReader(changed);
        }

        public TermEnum Terms(Term p_from)
        {
            return new TermEnum(TermsFrom(p_from));
        }

        public void Close()
        {
            _reader.Dispose();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The index's terms from the first one at or after p_from, in (field, text) order.
        /// </summary>
        private IEnumerable<Term> TermsFrom(Term p_from)
        {
            L48Index.Fields fields = L48Index.MultiFields.GetFields(_reader);

            if (fields == null)
            {
                yield break;
            }

            foreach (string field in fields.OrderBy(p_field => p_field, StringComparer.Ordinal))
            {
                int fieldOrder = string.CompareOrdinal(field, p_from.Field);
                L48Index.TermsEnum terms = fields.GetTerms(field).GetEnumerator();

                if (fieldOrder < 0 || (fieldOrder == 0 && terms.SeekCeil(new L48Util.BytesRef(p_from.Text)) == L48Index.TermsEnum.SeekStatus.END))
                {
                    continue;
                }

                bool positioned = fieldOrder == 0;

                while (positioned || terms.MoveNext())
                {
                    positioned = false;
                    yield return new Term(field, terms.Term.Utf8ToString());
                }
            }
        }
    }

    /// <summary>
    /// Term is the current term, null past the end; Next() is false at the end of the index.
    /// </summary>
    public sealed class TermEnum : IDisposable
    {
        private readonly IEnumerator<Term> _terms;

        internal TermEnum(IEnumerable<Term> p_terms)
        {
            _terms = p_terms.GetEnumerator();
            Next();
        }

        public Term Term { get; private set; }

        public bool Next()
        {
            Term = _terms.MoveNext() ? _terms.Current : null;
            return Term != null;
        }

        public void Dispose()
        {
            _terms.Dispose();
        }
    }
}
