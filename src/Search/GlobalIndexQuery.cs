/*
 * Holds a Lucene query together with optional start and end bounds, so the searcher can run the
 * query and decide whether to cut the hits down to a page.
 */
using Lucene.Net.Search;

namespace GlobalIndex.Library.Search
{
    public class GlobalIndexQuery
    {
        #region Private Data Members
        private Query _query;
        private int? _startIdx;
        private int? _endIdx;
        #endregion Private Data Members

        #region Public Properties
        /// <summary>
        /// True only when both bounds are set. A query with just one bound, or one built with the
        /// one-argument constructor, is not paginated.
        /// </summary>
        public bool PaginatedQuery
        {
            get
            {
                if (_startIdx != null && _endIdx != null)
                {
                    return true;
                }

                return false;
            }
        }

        public int? StartIdx
        {
            get { return _startIdx; }
        }

        public int? EndIdx
        {
            get { return _endIdx; }
        }
        #endregion Public Properties

        #region Constructors Methods
        public GlobalIndexQuery(Query query)
        {
            _query = query;
        }

        public GlobalIndexQuery(Query query, int? startIdx, int? endIdx)
        {
            _query = query;
            _startIdx = startIdx;
            _endIdx = endIdx;
        }
        #endregion Constructors Methods

        #region Public Methods
        public Query GetQuery()
        {
            return _query;
        }

        /// <summary>
        /// Asks the wrapped query for a Weight bound to the given searcher, which the sorted search
        /// path needs.
        /// </summary>
        public Weight GetWeigth(Searcher searcher)
        {
            return _query.Weight(searcher);
        }
        #endregion Public Methods
    }
}
