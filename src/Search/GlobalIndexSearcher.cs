/*
 * Runs searches against the shared index directory through one Lucene IndexSearcher, turning
 * caller criteria into a query via GlobalIndexQueryBuilder. User searches go through a filter,
 * fetch at most 50 hits, optionally paginate them and convert them into result items. Management
 * searches skip the filter and return only the NIE id of up to a configurable number of top hits.
 * Every search path retries once after any exception: it logs, reopens the searcher read-only and
 * runs again, and a second failure reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using GlobalIndex.Library.Configuration;
using GlobalIndex.Library.Exceptions;
using GlobalIndex.Library.Reader;
using GlobalIndex.Library.Util;
using Lucene.Net.Documents;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Fenlalio.CommonLibrary.Collections;
using Fenlalio.CommonLibrary.Helpers;

namespace GlobalIndex.Library.Search
{
    public class GlobalIndexSearcher
    {
        #region Data Members
        /// <summary>
        /// ResetSearcher replaces this, so code that reads it after a retry gets the new searcher.
        /// TransformTopDocs also loads stored documents through this field.
        /// </summary>
        private IndexSearcher _searcher;
        private Directory _indexDir;
        private bool _readOnly;
        /// <summary>
        /// Starts at 1000 and is overwritten by the constructor from the GlobalIndexMaxResults app
        /// setting. It caps the hits of both management searches.
        /// </summary>
        private int MANAGEMENT_MAX_RESULTS = 1000;

        /// <summary>
        /// Shared cap for both user search modes, so pagination can only pick from the first 50
        /// hits.
        /// </summary>
        private static int MAX_RESULTS = 50;
        /// <summary>
        /// Passed as fillFields to the sorted search, so each hit carries its sort values.
        /// </summary>
        private static bool FILLFIELDS = true;
        #endregion Data Members

        #region Constructors Methods
        public GlobalIndexSearcher(bool readOnly)
        {
            var managementMaxResultsString = ConfigurationManager.AppSettings["GlobalIndexMaxResults"];
            // TryParse sets the field to 0 when parsing fails, so the next line puts the default
            // back. A missing or non-numeric setting gives 1000, while any integer that parses,
            // even 0 or a negative one, is kept.
            if (!int.TryParse(managementMaxResultsString, out MANAGEMENT_MAX_RESULTS))
            {
                this.MANAGEMENT_MAX_RESULTS = 1000;
            }

            // Any exception, including the GlobalIndexException thrown when no index exists, leads
            // to one retry after the directory manager is reset. A second failure leaves the
            // constructor with its exception.
            try
            {
                CreateSearcher(readOnly);
            }
            catch (Exception ex)
            {
                // get the directory index again, because some io exception 
                LogHelper.Instance.Error(string.Format("Catched an IO error! The index directory will be reseted and started again.\nMessage: {0}", ex.Message));

                // Dropping the cached directory manager makes the next CreateSearcher open the
                // index directory again from configuration.
                ResetGlobalIndexManagerIndexDirectory();
                CreateSearcher(readOnly);
            }
        }
        #endregion Constructors Methods

        public void ResetGlobalIndexManagerIndexDirectory()
        {
            GlobalIndexDirectoryManager.IndexDirectory.ResetIndexDirectory();
        }

        public void ResetSearcher()
        {
            // Disposes the current searcher and reopens it read-only on the cached directory,
            // whatever mode the constructor was given. The directory itself is not reopened.
            _searcher.Dispose();
            CreateSearcher(true);
        }

        #region Public Methods
        public void CreateSearcher(bool readOnly)
        {
            _indexDir = GlobalIndexDirectoryManager.IndexDirectory.GetIndexDirectory();
            _readOnly = readOnly;

            // When no index exists the method throws GlobalIndexException. By then _indexDir and
            // _readOnly are already updated, and _searcher is left as it was.
            if (GlobalIndexReader.ExistsIndex(_indexDir))
            {
                _searcher = new IndexSearcher(_indexDir, _readOnly);
            }
            else
            {
                throw new GlobalIndexException(string.Format("Index directory not found : '{0}", _indexDir));
            }
        }

        public void Close()
        {
            // Does nothing when no searcher was created. The field is not cleared, so it still
            // refers to the disposed searcher.
            if (_searcher != null)
            {
                _searcher.Dispose();
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        /// <summary>
        /// Returns null only when no searcher exists. Otherwise it builds the query by passing true
        /// to CreateQuery, wraps it with the page bounds from the parameters, and derives the
        /// filter from that wrapper before running the chosen mode.
        /// </summary>
        public GlobalIndexSearchResult Search(GlobalIndexQueryParameter queryParameters, GlobalIndexSearchMode mode)
        {
            GlobalIndexSearchResult ret = null;
            if (_searcher != null)
            {
                var query =
                    GlobalIndexQueryBuilder.GetInstance().CreateQuery(queryParameters, true);

                var globalQuery = new GlobalIndexQuery(query, queryParameters.StartIdx, queryParameters.EndIdx);
                var filter = new GlobalIndexFilter(globalQuery, false);
                ret = SearchInternal(globalQuery, filter, mode);
            }
            return ret;
        }
        #endregion Public Methods

        #region Private Methods
        private GlobalIndexSearchResult SearchInternal(GlobalIndexQuery query, GlobalIndexFilter filter, GlobalIndexSearchMode mode)
        {
            GlobalIndexSearchResult ret = null;

            // An unhandled mode falls through and returns null.
            switch (mode)
            {
                case GlobalIndexSearchMode.TopDocs:
                    // Hits come back in score order, at most MAX_RESULTS of them, and paging is
                    // applied to this set before conversion.
                    TopDocs documents = SearchInternal(query, filter, MAX_RESULTS);

                    if (query.PaginatedQuery)
                    {
                        GlobalIndexResultPaginator.Paginate(documents, query.StartIdx, query.EndIdx);
                    }

                    ret = GlobalIndexTransformers.Transform(documents, _searcher);
                    break;

                case GlobalIndexSearchMode.TopFieldDocs:
                    // Sorted by relevance with sort values filled in, and capped at MAX_RESULTS
                    // like the other mode.
                    TopFieldDocs fieldDocs = SearchInternal(query, filter);

                    if (query.PaginatedQuery)
                    {
                        GlobalIndexResultPaginator.Paginate(fieldDocs, query.StartIdx, query.EndIdx);
                    }

                    ret = GlobalIndexTransformers.Transform(fieldDocs, _searcher);
                    break;
            }

            return ret;
        }

        private TopFieldDocs SearchInternal(GlobalIndexQuery query, GlobalIndexFilter filter)
        {
            TopFieldDocs ret = null;
            // Built outside the try, so a failure while creating the weight is not retried.
            Weight weightQuery = query.GetWeigth(_searcher);
            try
            {
                ret = _searcher.Search(weightQuery, filter.GetFilter(), MAX_RESULTS, Sort.RELEVANCE,
                    FILLFIELDS);
            }
            catch (Exception ex)
            {
                // Any exception type triggers the reset, not only IO errors. The retry is not
                // guarded, so a second failure propagates.
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));
                ResetSearcher();

                ret = _searcher.Search(weightQuery, filter.GetFilter(), MAX_RESULTS, Sort.RELEVANCE,
                    FILLFIELDS);
            }
            return ret;
        }

        private TopDocs SearchInternal(GlobalIndexQuery query, GlobalIndexFilter filter, int topDocs)
        {
            try
            {
                // topDocs caps the hit count; the caller passes MAX_RESULTS.
                return _searcher.Search(query.GetQuery(), filter.GetFilter(), topDocs);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));
                ResetSearcher();

                return _searcher.Search(query.GetQuery(), filter.GetFilter(), topDocs);
            }
        }

        private void SearchInternal(GlobalIndexQuery query, GlobalIndexFilter filter, Collector results)
        {
            try
            {
                // Hits are delivered to the caller's collector, which the caller reads afterwards.
                // On a retry the same collector is passed again.
                _searcher.Search(query.GetQuery(), filter.GetFilter(), results);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));
                ResetSearcher();

                _searcher.Search(query.GetQuery(), filter.GetFilter(), results);
            }
        }

        public IEnumerable<string> ManagementSearch(ManagementIndexSearch p_managementIndexSearch)
        {
            if (p_managementIndexSearch == null)
            {
                throw new ArgumentNullException("p_managementIndexSearch");
            }

            // Builds the parameters from the request with bounds 1 to int.MaxValue and passes
            // false to CreateQuery. Markets and NIE ids stay unset.
            var query =
                    GlobalIndexQueryBuilder.GetInstance().CreateQuery(new GlobalIndexQueryParameter()
                    {
                        //Filter Params
                        AllWords2Search =
                        new GlobalIndexStringWrapper(
                            p_managementIndexSearch.AllWords2Search),
                        CompanyCode =
                        new GlobalIndexStringWrapper(
                            p_managementIndexSearch.CompanyCode),
                        ExactPhrase2Search =
                        new GlobalIndexStringWrapper(
                            p_managementIndexSearch.ExactPhrase2Search),
                        OneOrMoreWords2Search =
                        new GlobalIndexStringWrapper(
                            p_managementIndexSearch.
                                OneOrMoreWords2Search),
                        Scope = p_managementIndexSearch.Scope,
                        //Pagination Params
                        StartIdx = 1,
                        EndIdx = int.MaxValue,
                        WordsToExclude2Search =
                        new GlobalIndexStringWrapper(
                            p_managementIndexSearch.WordsToExclude2Search),
                        UserCode =
                        new GlobalIndexStringWrapper(
                            p_managementIndexSearch.UserCode)
                    }, false);

            // The retry gets a new collector, so no hit gathered before the failure stays.
            var collector = TopScoreDocCollector.Create(MANAGEMENT_MAX_RESULTS, false);

            try
            {
                // Runs without a filter, unlike Search, and converts the collected top hits into
                // NIE ids.
                _searcher.Search(query, collector);
                return TransformTopDocs(collector);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));
                ResetSearcher();

                collector = TopScoreDocCollector.Create(MANAGEMENT_MAX_RESULTS, false);
                _searcher.Search(query, collector);
                return TransformTopDocs(collector);
            }
        }

        public IEnumerable<string> ManagementConsoleGetItemsNotIndexedSearch(ManagementConsoleSearch p_managementIndexSearch)
        {
            if (p_managementIndexSearch == null)
            {
                throw new ArgumentNullException("p_managementIndexSearch");
            }

            // Only Scope and the requested NIE ids reach the query; every word, company and user
            // criterion is an empty wrapper.
            var query =
                   GlobalIndexQueryBuilder.GetInstance().CreateQuery(new GlobalIndexQueryParameter()
                   {
                       //Filter Params
                       AllWords2Search =
                       new GlobalIndexStringWrapper(),
                       CompanyCode =
                       new GlobalIndexStringWrapper(),
                       ExactPhrase2Search =
                       new GlobalIndexStringWrapper(),
                       OneOrMoreWords2Search =
                       new GlobalIndexStringWrapper(),
                       Scope = p_managementIndexSearch.Scope,
                       //Pagination Params
                       StartIdx = 1,
                       EndIdx = int.MaxValue,
                       WordsToExclude2Search =
                       new GlobalIndexStringWrapper(),
                       UserCode = new GlobalIndexStringWrapper(),
                       NIEIds = p_managementIndexSearch.NIEIds
                   }, false);


            TopDocs search;
            try
            {
                // Passes a null filter and keeps the MANAGEMENT_MAX_RESULTS best-scoring hits. For
                // example, with 1500 matches and the default cap, only the first 1000 ids come
                // back.
                search = _searcher.Search(query, null, MANAGEMENT_MAX_RESULTS);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("Catched an IO error! The searcher will be reseted and started again.\nMessage: {0}", ex.Message));
                ResetSearcher();

                search = _searcher.Search(query, null, MANAGEMENT_MAX_RESULTS);
            }
            return TransformTopDocs(search);
        }

        /// <summary>
        /// Loads the stored documents through the searcher that found the hits.
        /// </summary>
        private List<string> TransformTopDocs(TopDocs topDocs)
        {
            List<string> ret = new List<string>();

            // A null TopDocs or a null hit array gives an empty list rather than an exception.
            if (topDocs != null && topDocs.ScoreDocs != null)
            {
                GlobalIndexDocument doc;

                foreach (var s in topDocs.ScoreDocs)
                {
                    doc = new GlobalIndexDocument(_searcher.Doc(s.Doc));
                    // Keeps hit order, so the first id belongs to the best hit. Documents that
                    // share an id each add it again.
                    ret.Add(doc.GetField(GlobalIndexFields.NIEId).StringValue);
                }
            }

            return ret;
        }

        private List<string> TransformTopDocs(TopScoreDocCollector collector)
        {
            List<string> ret = new List<string>();

            GlobalIndexDocument doc;

            // TopDocs() is read once, and its hits are loaded in score order.
            var scores = collector.TopDocs().ScoreDocs;

            if (scores.Length > 0)
            {
                for (int i = 0; i < scores.Length; i++)
                {
                    doc = new GlobalIndexDocument(_searcher.Doc(scores[i].Doc));
                    ret.Add(doc.GetField(GlobalIndexFields.NIEId).StringValue);
                }
            }

            return ret;
        }


        #endregion Private Methods
    }
}
