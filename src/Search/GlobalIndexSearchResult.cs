/*
 * Collects transformed search hits together with a total count that is kept apart from the list,
 * so the total can describe more hits than the list holds.
 */
using System.Collections.Generic;

namespace GlobalIndex.Library.Search
{
    public class GlobalIndexSearchResult
    {
        #region Private Data Members
        private List<GlobalIndexSearchResultItem> _results;
        private int _totalResults;
        #endregion Private Data Members

        #region Public Properties
        public int TotalResults
        {
            get { return _totalResults; }
            set { _totalResults = value; }
        }
        public List<GlobalIndexSearchResultItem> Results
        {
            get { return _results; }
            set { _results = value; }
        }
        #endregion Public Properties

        #region Constructors Methods
        public GlobalIndexSearchResult()
        {
            _results = new List<GlobalIndexSearchResultItem>();
        }

        /// <summary>
        /// Sets only the total. The list starts empty, and AddResultItem never changes the total.
        /// </summary>
        public GlobalIndexSearchResult(int totalResults)
        {
            _totalResults = totalResults;
            _results = new List<GlobalIndexSearchResultItem>();
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes to it show here. A
        /// null list throws at items.Count.
        /// </summary>
        public GlobalIndexSearchResult(List<GlobalIndexSearchResultItem> items)
        {
            _totalResults = items.Count;
            _results = items;
        }
        #endregion Constructors Methods

        #region Public Methods
        public void AddResultItem(GlobalIndexSearchResultItem item)
        {
            _results.Add(item);
        }
        #endregion Public Methods
    }
}
