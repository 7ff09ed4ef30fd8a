// Stand-in for the Lucene.Net 3.0 search API (not served here): a 3.0-shaped facade with only the
// members that src/ calls, handing the real work on to Lucene.Net 4.8.
extern alias L48;

using System;
using System.Linq;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using L48Index = L48::Lucene.Net.Index;
using L48Search = L48::Lucene.Net.Search;

namespace Lucene.Net.Search
{
    public enum Occur
    {
        MUST,
        SHOULD,
        MUST_NOT
    }

    public class Query
    {
        internal readonly L48Search.Query Lucene48Query;

        internal Query(L48Search.Query p_query)
        {
            Lucene48Query = p_query;
        }

        /// <summary>
        /// The weight keeps the query, so it can be searched on any searcher.
        /// </summary>
        public Weight Weight(Searcher p_searcher)
        {
            // p_searcher is ignored and the weight only holds the query, whereas in Lucene.Net 3.0
            // the weight is built from that searcher's rewrite and normalised with its similarity.
            return new Weight(this);
        }

        public override string ToString()
        {
            return Lucene48Query.ToString();
        }
    }

    public sealed class BooleanQuery : Query
    {
        public BooleanQuery()
            : base(new L48Search.BooleanQuery())
        {
        }

        public void Add(Query p_query, Occur p_occur)
        {
            ((L48Search.BooleanQuery)Lucene48Query).Add(p_query.Lucene48Query,
                (L48Search.Occur)Enum.Parse(typeof(L48Search.Occur), p_occur.ToString()));
        }
    }

    public sealed class TermQuery : Query
    {
        public TermQuery(Term p_term)
            : base(new L48Search.TermQuery(p_term.ToLucene48()))
        {
        }
    }

    public sealed class MatchAllDocsQuery : Query
    {
        public MatchAllDocsQuery()
            : base(new L48Search.MatchAllDocsQuery())
        {
        }
    }

    public sealed class PrefixQuery : Query
    {
        public PrefixQuery(Term p_prefix)
            : base(new L48Search.PrefixQuery(p_prefix.ToLucene48()))
        {
        }
    }

    public sealed class PhraseQuery : Query
    {
        public PhraseQuery()
            : base(new L48Search.PhraseQuery())
        {
        }

        public int Slop
        {
            get { return ((L48Search.PhraseQuery)Lucene48Query).Slop; }
            set { ((L48Search.PhraseQuery)Lucene48Query).Slop = value; }
        }

        public void Add(Term p_term)
        {
            ((L48Search.PhraseQuery)Lucene48Query).Add(p_term.ToLucene48());
        }
    }

    public sealed class MultiPhraseQuery : Query
    {
        public MultiPhraseQuery()
            : base(new L48Search.MultiPhraseQuery())
        {
        }

        public void Add(Term p_term)
        {
            ((L48Search.MultiPhraseQuery)Lucene48Query).Add(p_term.ToLucene48());
        }

        /// <summary>
        /// Any of the terms at the next position.
        /// </summary>
        public void Add(Term[] p_terms)
        {
            ((L48Search.MultiPhraseQuery)Lucene48Query).Add(p_terms.Select(p_term => p_term.ToLucene48()).ToArray());
        }
    }

    public sealed class Weight
    {
        internal Weight(Query p_query)
        {
            Query = p_query;
        }

        internal Query Query { get; private set; }
    }

    public abstract class Filter
    {
        internal L48Search.Filter Lucene48Filter { get; set; }

        internal static L48Search.Filter ToLucene48(Filter p_filter)
        {
            return p_filter == null ? null : p_filter.Lucene48Filter;
        }
    }

    public sealed class QueryWrapperFilter : Filter
    {
        public QueryWrapperFilter(Query p_query)
        {
            Lucene48Filter = new L48Search.QueryWrapperFilter(p_query.Lucene48Query);
        }
    }

    public sealed class CachingWrapperFilter : Filter
    {
        public CachingWrapperFilter(Filter p_filter)
        {
            Lucene48Filter = new L48Search.CachingWrapperFilter(p_filter.Lucene48Filter);
        }
    }

    public sealed class Sort
    {
        public static readonly Sort RELEVANCE = new Sort(L48Search.Sort.RELEVANCE);

        private Sort(L48Search.Sort p_sort)
        {
            Lucene48Sort = p_sort;
        }

        internal L48Search.Sort Lucene48Sort { get; private set; }
    }

    public sealed class ScoreDoc
    {
        internal ScoreDoc(int p_doc, float p_score)
        {
            Doc = p_doc;
            Score = p_score;
        }

        public int Doc { get; private set; }

        public float Score { get; private set; }
    }

    public class TopDocs
    {
        internal TopDocs(L48Search.TopDocs p_topDocs)
        {
            TotalHits = p_topDocs.TotalHits;
            MaxScore = p_topDocs.MaxScore;
            ScoreDocs = p_topDocs.ScoreDocs.Select(p_hit => new ScoreDoc(p_hit.Doc, p_hit.Score)).ToArray();
        }

        public int TotalHits { get; private set; }

        public float MaxScore { get; private set; }

        public ScoreDoc[] ScoreDocs { get; set; }
    }

    public sealed class TopFieldDocs : TopDocs
    {
        internal TopFieldDocs(L48Search.TopFieldDocs p_topFieldDocs)
            : base(p_topFieldDocs)
        {
        }
    }

    public abstract class Collector
    {
        internal abstract L48Search.ICollector Lucene48Collector { get; }
    }

    public sealed class TopScoreDocCollector : Collector
    {
        private readonly L48Search.TopScoreDocCollector _collector;

        private TopScoreDocCollector(L48Search.TopScoreDocCollector p_collector)
        {
            _collector = p_collector;
        }

        internal override L48Search.ICollector Lucene48Collector
        {
            get { return _collector; }
        }

        public static TopScoreDocCollector Create(int p_numHits, bool p_docsScoredInOrder)
        {
            return new TopScoreDocCollector(L48Search.TopScoreDocCollector.Create(p_numHits, p_docsScoredInOrder));
        }

        public TopDocs TopDocs()
        {
            return new TopDocs(_collector.GetTopDocs());
        }
    }

    public abstract class Searcher
    {
    }

    public sealed class IndexSearcher : Searcher
    {
        private readonly L48Index.DirectoryReader _reader;
        private readonly L48Search.IndexSearcher _searcher;

        /// <summary>
        /// The reader here is always read-only whatever p_readOnly says, while Lucene.Net 3.0 opens
        /// a writable reader when it is false.
        /// </summary>
        public IndexSearcher(Directory p_directory, bool p_readOnly)
        {
            _reader = L48Index.DirectoryReader.Open(p_directory.Lucene48Directory);
            _searcher = new L48Search.IndexSearcher(_reader);
        }

        /// <summary>
        /// The top p_n hits; a null filter takes none.
        /// </summary>
        public TopDocs Search(Query p_query, Filter p_filter, int p_n)
        {
            return new TopDocs(_searcher.Search(p_query.Lucene48Query, Filter.ToLucene48(p_filter), p_n));
        }

        /// <summary>
        /// The top p_n hits in the sort's order, with their scores and the maximum score.
        /// </summary>
        public TopFieldDocs Search(Weight p_weight, Filter p_filter, int p_n, Sort p_sort, bool p_fillFields)
        {
            // p_fillFields is ignored and the hits never carry sort field values, whereas in
            // Lucene.Net 3.0 true asks for those values to be filled in.
            return new TopFieldDocs(_searcher.Search(p_weight.Query.Lucene48Query, Filter.ToLucene48(p_filter), p_n,
                p_sort.Lucene48Sort, true, true));
        }

        public void Search(Query p_query, Filter p_filter, Collector p_results)
        {
            _searcher.Search(p_query.Lucene48Query, Filter.ToLucene48(p_filter), p_results.Lucene48Collector);
        }

        public void Search(Query p_query, Collector p_results)
        {
            _searcher.Search(p_query.Lucene48Query, p_results.Lucene48Collector);
        }

        public Document Doc(int p_documentNumber)
        {
            return new Document(_searcher.Doc(p_documentNumber));
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
