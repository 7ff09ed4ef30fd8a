/*
 * Carries the criteria of one search, meaning word criteria, filters and optional page bounds, to
 * the query builder that turns them into a Lucene query. Every member is a plain read-write value
 * with no checks, so anything left unset stays null.
 */
using GlobalIndex.Library.Exceptions;
using GlobalIndex.Library.Util;
using Fenlalio.CommonLibrary.Collections;

namespace GlobalIndex.Library.Search
{
    public class GlobalIndexQueryParameter
    {
        #region Data Members
        //must search words
        private GlobalIndexStringWrapper _allWords2Search;
        private GlobalIndexStringWrapper _exactPhrase2Search;
        private GlobalIndexStringWrapper _oneOrMoreWords2Search;
        private GlobalIndexStringWrapper _wordsToExclude2Search;

        //markets
        private CustomList<string> _markets;

        //scope
        private CustomList<string> _scope;

        //nieIds
        private CustomList<long> _nieIds;

        private GlobalIndexStringWrapper _marketsString;
        private GlobalIndexStringWrapper _scopeString;
        /// <summary>
        /// Both bounds are null by default. The searcher's Search copies them into a
        /// GlobalIndexQuery, which pages only when both are set.
        /// </summary>
        private int? _startIdx;
        private int? _endIdx;
        private GlobalIndexStringWrapper _companyCode;
        private GlobalIndexStringWrapper _userCode;
        #endregion Data Members
        #region Properties

        /// <summary>
        /// ManagementSearch fills this from the request's user code, and the console search passes
        /// an empty wrapper.
        /// </summary>
        public GlobalIndexStringWrapper UserCode
        {
            get
            {
                return _userCode;
            }
            set
            {
                _userCode = value;
            }
        }
        public GlobalIndexStringWrapper CompanyCode
        {
            get
            {
                return _companyCode;
            }
            set
            {
                _companyCode = value;
            }
        }

        /// <summary>
        /// Both management searches set 1 here and int.MaxValue as the end bound.
        /// </summary>
        public int? StartIdx
        {
            get
            {
                return _startIdx;
            }
            set
            {
                _startIdx = value;
            }
        }

        public int? EndIdx
        {
            get
            {
                return _endIdx;
            }
            set
            {
                _endIdx = value;
            }
        }

        /// <summary>
        /// A separate wrapper kept beside the Markets list. Neither management search in
        /// GlobalIndexSearcher sets it, so its use is left to the query builder.
        /// </summary>
        public GlobalIndexStringWrapper MarketString
        {
            get
            {
                return _marketsString;
            }
            set
            {
                _marketsString = value;
            }
        }

        public GlobalIndexStringWrapper ScopeString
        {
            get
            {
                return _scopeString;
            }
            set
            {
                _scopeString = value;
            }
        }

        /// <summary>
        /// The management console search passes empty wrappers for all four word criteria, so only
        /// scope and NIE ids narrow its query.
        /// </summary>
        public GlobalIndexStringWrapper AllWords2Search
        {
            get
            {
                return _allWords2Search;
            }
            set
            {
                _allWords2Search = value;
            }
        }

        public GlobalIndexStringWrapper ExactPhrase2Search
        {
            get
            {
                return _exactPhrase2Search;
            }
            set
            {
                _exactPhrase2Search = value;
            }
        }

        public GlobalIndexStringWrapper OneOrMoreWords2Search
        {
            get
            {
                return _oneOrMoreWords2Search;
            }
            set
            {
                _oneOrMoreWords2Search = value;
            }
        }

        public GlobalIndexStringWrapper WordsToExclude2Search
        {
            get
            {
                return _wordsToExclude2Search;
            }
            set
            {
                _wordsToExclude2Search = value;
            }
        }

        /// <summary>
        /// Both management searches leave this null.
        /// </summary>
        public CustomList<string> Markets
        {
            get
            {
                return _markets;
            }
            set
            {
                _markets = value;
            }
        }

        /// <summary>
        /// Both management searches copy this list straight from their request, so the same list
        /// object is shared with it.
        /// </summary>
        public CustomList<string> Scope
        {
            get
            {
                return _scope;
            }
            set
            {
                _scope = value;
            }
        }

        /// <summary>
        /// Held as long values, while result items and the management searches report NIE ids as
        /// strings read from stored fields.
        /// </summary>
        public CustomList<long> NIEIds
        {
            get
            {
                return _nieIds;
            }
            set
            {
                _nieIds = value;
            }
        }

        #endregion Properties
    }
}
