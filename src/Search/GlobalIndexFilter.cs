/*
 * Turns a GlobalIndexQuery into a Lucene filter through QueryWrapperFilter; when cache is set,
 * CachingWrapperFilter keeps the result per index reader, so repeated use of the same instance can
 * reuse it.
 */
using Lucene.Net.Search;

namespace GlobalIndex.Library.Search
{
    public class GlobalIndexFilter
    {
        private Filter _queryFilter;


        public GlobalIndexFilter(GlobalIndexQuery query, bool cache)
        {
            _queryFilter = new QueryWrapperFilter(query.GetQuery());

            if (cache)
            {
                _queryFilter = new CachingWrapperFilter(_queryFilter);
            }
        }


        #region Public Methods

        public Filter GetFilter()
        {
            return _queryFilter;
        }

        #endregion
    }
}
