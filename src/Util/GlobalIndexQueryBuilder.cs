/*
 * Turns a filled GlobalIndexQueryParameter into one Lucene BooleanQuery. CreateQuery calls one
 * builder per filter, and each builder returns null when its filter is absent. Every non-null
 * result, plus a required search-type term, is added as a MUST clause. The free-text filters on
 * the Data field are first combined by BuildDataQuery into prefix, phrase and excluded-phrase
 * clauses. Text is turned into terms through GlobalIndexAnalyzer, either with its default analyzer
 * or split on whitespace, and the last part of a multi-term word is expanded against the terms
 * currently in the index. The builder is a single shared instance reached through GetInstance and
 * keeps no state between calls.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Index;
using Lucene.Net.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using Fenlalio.CommonLibrary.Collections;
using GlobalIndex.Library.Search;
using GlobalIndex.Library.Analysis;
using GlobalIndex.Library.Index;

namespace GlobalIndex.Library.Util
{
    public class GlobalIndexQueryBuilder
    {
        /// <summary>
        /// The only instance; the constructor is private, so callers obtain it through GetInstance.
        /// </summary>
        private static readonly GlobalIndexQueryBuilder _instance = new GlobalIndexQueryBuilder();

        private GlobalIndexQueryBuilder() { }

        /// <summary>
        /// A document must pass every filter that yields a query, but within a list-valued filter
        /// the values are SHOULD clauses, so any one value suffices. Example: Markets [A, B] and
        /// Scope [S] require (A or B) and S, plus the search-type term, with the values taken after
        /// analysis.
        /// </summary>
        public Query CreateQuery(GlobalIndexQueryParameter p_searchFilters,
             Boolean p_isGlobalSearch)
        {

            // A null parameter object is rejected here, whereas an absent individual filter is
            // simply skipped.
            if (p_searchFilters == null)
            {
                throw new ArgumentNullException("p_searchFilters");
            }

            BooleanQuery parentBooleanQuery = null;
            // Null when neither words to find nor words to exclude produced a clause.
            Query queryData = BuildDataQuery(p_searchFilters);
            Query queryMarkets = BuildMarketsQuery(p_searchFilters.Markets);
            Query queryScope = BuildScopeQuery(p_searchFilters.Scope);
            Query queryCompany = BuildCompanyQueryTerm(p_searchFilters.CompanyCode);
            Query queryUser = BuildUserQuery(p_searchFilters.UserCode);
            Query queryNIEId = BuildNIEIds(p_searchFilters.NIEIds);

            // The search type is always required: Global for a global search, Management otherwise.
            // Because of this, the result is never empty even when every other filter is absent.
            Query queryGlobalOrGroupSearch = new TermQuery(
                    new Term(GlobalIndexFields.GlobalIndexSearchType.ToString(),
                    p_isGlobalSearch ? GlobalIndexSearchType.Global : GlobalIndexSearchType.Management));

            parentBooleanQuery = new BooleanQuery();

            if (queryData != null)
            {
                parentBooleanQuery.Add(queryData, Occur.MUST);
            }

            if (queryMarkets != null)
            {
                parentBooleanQuery.Add(queryMarkets, Occur.MUST);
            }

            if (queryScope != null)
            {
                parentBooleanQuery.Add(queryScope, Occur.MUST);
            }

            if (queryCompany != null)
            {
                parentBooleanQuery.Add(queryCompany, Occur.MUST);
            }

            if (queryUser != null)
            {
                parentBooleanQuery.Add(queryUser, Occur.MUST);
            }

            if (queryNIEId != null)
            {
                parentBooleanQuery.Add(queryNIEId, Occur.MUST);
            }

            parentBooleanQuery.Add(queryGlobalOrGroupSearch, Occur.MUST);
            return parentBooleanQuery;
        }

        /// <summary>
        /// The ids are joined with spaces and analyzed as one phrase, and each resulting term
        /// becomes a SHOULD clause, so a document matching any listed id passes. A null or empty
        /// list yields null and therefore no clause.
        /// </summary>
        private BooleanQuery BuildNIEIds(CustomList<long> p_nieIds)
        {
            BooleanQuery query = null;
            if (p_nieIds != null && p_nieIds.Count > 0)
            {
                query = BuildBooleanTermQuery(GlobalIndexFields.NIEId.ToString(),
                    String.Join(" ", p_nieIds), Occur.SHOULD);
            }
            return query;
        }

        /// <summary>
        /// Splits the code with the whitespace analyzer rather than the default one used for
        /// markets, scopes and ids, and each token becomes an alternative SHOULD clause on
        /// UserCodes.
        /// </summary>
        private BooleanQuery BuildUserQuery(GlobalIndexStringWrapper p_userCode)
        {
            BooleanQuery query = null;
            if (p_userCode.HasValue)
            {
                query = BuildBooleanTermQueryWhitespaceAnalyzed(GlobalIndexFields.UserCodes.ToString(), p_userCode.Value,
                    Occur.SHOULD);
            }
            return query;
        }

        /// <summary>
        /// Same scheme as BuildUserQuery, applied to the CompanyCode field.
        /// </summary>
        private BooleanQuery BuildCompanyQueryTerm(GlobalIndexStringWrapper p_companyCode)
        {
            BooleanQuery query = null;
            if (p_companyCode.HasValue)
            {
                query = BuildBooleanTermQueryWhitespaceAnalyzed(GlobalIndexFields.CompanyCode.ToString(), p_companyCode.Value,
                    Occur.SHOULD);
            }
            return query;
        }

        /// <summary>
        /// Scopes are joined and analyzed like the NIE ids, so any one matching scope satisfies the
        /// clause.
        /// </summary>
        private BooleanQuery BuildScopeQuery(CustomList<string> p_scopes)
        {
            BooleanQuery query = null;
            if (p_scopes != null && p_scopes.Count > 0)
            {
                query = BuildBooleanTermQuery(GlobalIndexFields.Scope.ToString(),
                    String.Join(" ", p_scopes), Occur.SHOULD);
            }
            return query;
        }

        /// <summary>
        /// Markets follow the same join-and-analyze scheme, so a document in any listed market
        /// matches.
        /// </summary>
        private BooleanQuery BuildMarketsQuery(CustomList<string> p_markets)
        {
            BooleanQuery query = null;
            if (p_markets != null && p_markets.Count > 0)
            {
                query = BuildBooleanTermQuery(GlobalIndexFields.Markets.ToString(),
                    String.Join(" ", p_markets), Occur.SHOULD);
            }
            return query;
        }

        private Query BuildDataQuery(GlobalIndexQueryParameter p_searchFilters)
        {
            // One BooleanQuery collects the clauses from all four free-text filters; the helpers
            // add to it directly and report whether they added anything.
            BooleanQuery booleanQuery = new BooleanQuery();
            // The non-short-circuiting | makes every builder run even after one returns true; with
            // || the later filters would be skipped and their clauses never added.
            Boolean wordsToFind = BuildAllWords2SearchQuery(booleanQuery, p_searchFilters.AllWords2Search)
            | BuildExactPhrase2SearchQuery(booleanQuery, p_searchFilters.ExactPhrase2Search)
            | BuildOneOrMoreWords2SearchQuery(booleanQuery, p_searchFilters.OneOrMoreWords2Search);
            // Returns null so that CreateQuery leaves the data filter out entirely when no text
            // filter produced a clause.
            if (!(wordsToFind
                | BuildWordsToExclude2SearchQuery(booleanQuery, p_searchFilters.WordsToExclude2Search)))
            {
                return null;
            }
            // MUST_NOT clauses alone match nothing, so the excluded words are then taken out of
            // every document.
            if (!wordsToFind)
            {
                booleanQuery.Add(new MatchAllDocsQuery(), Occur.MUST);
            }
            return booleanQuery;
        }

        private void AddIfNotNull(List<Query> p_queries, Query p_query)
        {
            if (p_query != null)
            {
                p_queries.Add(p_query);
            }
        }

        /// <summary>
        /// Each whitespace-separated entry becomes its own exact phrase, added as MUST_NOT. For
        /// example, "foo-bar baz" excludes the phrase made from the analyzed terms of "foo-bar" and
        /// also excludes "baz". When no words to find are given, BuildDataQuery adds a clause that
        /// matches every document, since MUST_NOT clauses alone match nothing in Lucene.
        /// </summary>
        private Boolean BuildWordsToExclude2SearchQuery(BooleanQuery p_parentBooleanQuery, GlobalIndexStringWrapper p_wordsToExclude2Search)
        {
            Boolean queriesCreated = false;
            Query queryBuilt = null;
            if (p_wordsToExclude2Search.HasValue)
            {
                foreach (string phrase in GetTermsSeparatedByWhitespace(p_wordsToExclude2Search.Value))
                {
                    // An entry whose analysis yields no terms gets a null phrase and adds no
                    // exclusion.
                    queryBuilt = BuildPhraseQuery(GlobalIndexFields.Data.ToString(), phrase);
                    if (queryBuilt != null)
                    {
                        p_parentBooleanQuery.Add(queryBuilt, Occur.MUST_NOT);
                        queriesCreated = true;
                    }
                }

            }
            return queriesCreated;
        }

        /// <summary>
        /// Slop 0 means the analyzed terms must appear next to each other and in this order.
        /// Returns null when analysis yields no terms, and callers then add nothing.
        /// </summary>
        private PhraseQuery BuildPhraseQuery(String p_fieldName, String p_phrase)
        {
            PhraseQuery phraseQuery = null;
            LinkedList<String> terms = GetTermsAnalyzed(p_phrase);
            if (terms != null && terms.Count > 0)
            {
                phraseQuery = new PhraseQuery();
                phraseQuery.Slop = 0;
                foreach (string term in terms)
                {
                    phraseQuery.Add(new Term(p_fieldName, term));
                }

            }
            return phraseQuery;
        }

        /// <summary>
        /// The SHOULD clauses inside the built query are wrapped here as one MUST clause, so at
        /// least one of the words must match as a prefix.
        /// </summary>
        private Boolean BuildOneOrMoreWords2SearchQuery(BooleanQuery p_parentBooleanQuery, GlobalIndexStringWrapper p_oneOrMoreWords2Search)
        {

            Query queryBuilt = BuildOneOrMoreWords2SearchQuery(p_oneOrMoreWords2Search);
            if (queryBuilt != null)
            {
                p_parentBooleanQuery.Add(queryBuilt, Occur.MUST);
                return true;
            }
            return false;

        }

        /// <summary>
        /// The whole phrase must occur in Data for a document to match.
        /// </summary>
        private Boolean BuildExactPhrase2SearchQuery(BooleanQuery p_parentBooleanQuery, GlobalIndexStringWrapper p_exactPhrase2Search)
        {
            Query queryBuilt = BuildExactPhrase2SearchQuery(p_exactPhrase2Search);
            if (queryBuilt != null)
            {
                p_parentBooleanQuery.Add(queryBuilt, Occur.MUST);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each word is already a MUST clause inside the built query, so every word must match as a
        /// prefix.
        /// </summary>
        private Boolean BuildAllWords2SearchQuery(BooleanQuery p_parentBooleanQuery, GlobalIndexStringWrapper p_allWords2Search)
        {
            Query queryBuilt = BuildAllWords2SearchQuery(p_allWords2Search);
            if (queryBuilt != null)
            {
                p_parentBooleanQuery.Add(queryBuilt, Occur.MUST);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds exclusions as single MUST_NOT term clauses from the default analysis of the whole
        /// string, unlike the phrase-based overload that writes into a parent query.
        /// </summary>
        private Query BuildWordsToExclude2SearchQuery(GlobalIndexStringWrapper p_wordsToExclude2Search)
        {

            BooleanQuery query = null;
            if (p_wordsToExclude2Search.HasValue)
            {
                query = BuildBooleanTermQuery(GlobalIndexFields.Data.ToString(),
                    p_wordsToExclude2Search.Value, Occur.MUST_NOT);
            }
            return query;
        }

        private Query BuildOneOrMoreWords2SearchQuery(GlobalIndexStringWrapper p_oneOrMoreWords2Search)
        {

            BooleanQuery query = null;
            if (p_oneOrMoreWords2Search.HasValue)
            {
                query = BuildBooleanPrefixQueryWithTermsSeparatedByWhitespace(GlobalIndexFields.Data.ToString(),
                    p_oneOrMoreWords2Search.Value, Occur.SHOULD);
            }
            return query;
        }

        private Query BuildExactPhrase2SearchQuery(GlobalIndexStringWrapper p_exactPhrase2Search)
        {

            PhraseQuery phraseQuery = null;
            if (p_exactPhrase2Search.HasValue)
            {
                phraseQuery = BuildPhraseQuery(GlobalIndexFields.Data.ToString(), p_exactPhrase2Search.Value);
            }
            return phraseQuery;
        }

        private Query BuildAllWords2SearchQuery(GlobalIndexStringWrapper p_allWords2Search)
        {

            BooleanQuery query = null;
            if (p_allWords2Search.HasValue)
            {
                query = BuildBooleanPrefixQueryWithTermsSeparatedByWhitespace(GlobalIndexFields.Data.ToString(),
                    p_allWords2Search.Value, Occur.MUST);
            }
            return query;
        }

        private BooleanQuery BuildBooleanPrefixQueryWithTermsSeparatedByWhitespace(String p_fieldName, String p_phrase, Occur p_occur)
        {
            return BuildBooleanPrefixQueryWithTermsSeparatedByWhitespace(p_fieldName,
                GetTermsSeparatedByWhitespaceAndAnalyzed(p_phrase), p_occur);
        }

        private BooleanQuery BuildBooleanPrefixQueryWithTermsSeparatedByWhitespace(String p_fieldName,
                 IEnumerable<String[]> p_termsSeparatedByWhitespaceAndAnalyzed, Occur p_occur)
        {
            BooleanQuery query = null;
            // Count() enumerates the sequence. The sequence is a materialized
            // LinkedList, so enumerating it again in the loop is harmless.
            if (p_termsSeparatedByWhitespaceAndAnalyzed != null && p_termsSeparatedByWhitespaceAndAnalyzed.Count() > 0)
            {
                query = new BooleanQuery();
                foreach (String[] terms in p_termsSeparatedByWhitespaceAndAnalyzed)
                {
                    // A token that analyzes to one term becomes a plain prefix match. A token the
                    // analyzer splits into several terms, such as a hyphenated word, is kept
                    // together as a phrase whose last part is a prefix.
                    if (terms.Length == 1)
                    {
                        query.Add(new PrefixQuery(new Term(p_fieldName, terms[0])), p_occur);
                    }
                    else
                    {
                        query.Add(BuildMultiPhrasePrefixQuery(p_fieldName, terms), p_occur);
                    }
                }

            }
            return query;
        }

        /// <summary>
        /// Builds a phrase whose leading terms are fixed and whose last position accepts any
        /// indexed term that starts with the last analyzed term. Example: terms [new, yor] give
        /// "new" followed by york or yorkshire, provided those terms exist in the field.
        /// </summary>
        private Query BuildMultiPhrasePrefixQuery(String p_fieldName, String[] p_terms)
        {
            LinkedList<Term> terms = new LinkedList<Term>();
            String prefixToken = null;
            TermEnum termEnum = null;
            IndexReader indexReader = null;
            MultiPhraseQuery multiPhrasequery = new MultiPhraseQuery();
            // Every term except the last occupies a fixed phrase position, in order.
            for (Int32 i = 0; i < p_terms.Length - 1; i++)
            {
                multiPhrasequery.Add(new Term(p_fieldName, p_terms[i]));
            }
            try
            {
                prefixToken = p_terms[p_terms.Length - 1];
                // A fresh read-only reader is opened on every call, so the expansion reflects the
                // index as it is at that moment.
                indexReader = IndexReader.Open(GlobalIndexDirectoryManager.IndexDirectory.GetIndexDirectory(),true);
                // Terms(term) positions the enumeration at the first indexed term at or after the
                // given one, and terms are sorted, so all terms with the prefix follow
                // consecutively.
                termEnum = indexReader.Terms(new Term(p_fieldName, prefixToken));
                // The scan stops at the first term that belongs to another field or lacks the
                // prefix, or at the end of the enumeration.
                while (termEnum.Term.Field == p_fieldName &&
                    termEnum.Term.Text.StartsWith(prefixToken))
                {
                    terms.AddLast(termEnum.Term);
                    if (!termEnum.Next())
                    {
                        break;
                    }
                }
            }
            finally
            {
                // Both are disposed even when the scan throws, so no reader stays open.
                if (termEnum != null) termEnum.Dispose();
                if (indexReader != null) indexReader.Dispose();
            }
            // With no matching term the literal prefix fills the last position, so the phrase
            // matches only where that exact term is indexed.
            if (terms.Count == 0)
            {
                multiPhrasequery.Add(new Term(p_fieldName, prefixToken));
            }
            else
            {
                // Terms added as one array share a single position, so any of them may fill it.
                multiPhrasequery.Add(terms.ToArray());
            }
            return multiPhrasequery;
        }

        private BooleanQuery BuildBooleanPrefixQuery(String p_fieldName, String p_phrase, Occur p_occur)
        {
            return BuildBooleanPrefixQuery(p_fieldName, GetTermsAnalyzed(p_phrase), p_occur);
        }

        private BooleanQuery BuildBooleanPrefixQuery(String p_fieldName,
            IEnumerable<String> p_terms, Occur p_occur)
        {

            BooleanQuery query = null;
            if (p_terms != null && p_terms.Count() > 0)
            {
                query = new BooleanQuery();
                foreach (String term in p_terms)
                {
                    query.Add(new PrefixQuery(new Term(p_fieldName, term)), p_occur);
                }
            }
            return query;
        }

        private BooleanQuery BuildBooleanTermQueryWhitespaceAnalyzed(String p_fieldName, String p_phrase, Occur p_occur)
        {
            return BuildBooleanTermQuery(p_fieldName, GetTermsSeparatedByWhitespace(p_phrase), p_occur);
        }

        private BooleanQuery BuildBooleanTermQuery(String p_fieldName, String p_phrase, Occur p_occur)
        {
            return BuildBooleanTermQuery(p_fieldName, GetTermsAnalyzed(p_phrase), p_occur);
        }

        /// <summary>
        /// Each term becomes an exact TermQuery with the given occurrence. Null or empty input
        /// gives null, so callers can skip the clause.
        /// </summary>
        private BooleanQuery BuildBooleanTermQuery(String p_fieldName,
                     IEnumerable<String> p_terms, Occur p_occur)
        {
            BooleanQuery query = null;
            if (p_terms != null && p_terms.Count() > 0)
            {
                query = new BooleanQuery();
                foreach (String term in p_terms)
                {
                    query.Add(new TermQuery(new Term(p_fieldName, term)), p_occur);
                }

            }
            return query;
        }

        private BooleanQuery BuildBooleanQuery(String p_fieldName, String p_phrase,
            GlobalIndexQueryParameter p_searchFilters, Occur p_occur)
        {
            BooleanQuery query = null;
            LinkedList<String> terms = GetTermsAnalyzed(p_phrase);
            if (terms != null && terms.Count > 0)
            {
                query = new BooleanQuery();
                foreach (string term in terms)
                {
                    query.Add(new TermQuery(new Term(p_fieldName, term)), p_occur);
                }

            }
            return query;
        }

        #region Analysis methods
        private LinkedList<String> GetTermsAnalyzed(String p_phrase)
        {
            return GlobalIndexAnalyzer.GetTermsAnalyzed(p_phrase);
        }

        private LinkedList<String> GetTermsAnalyzed(String p_phrase, Analyzer p_analyzer)
        {
            return GlobalIndexAnalyzer.GetTermsAnalyzed(p_phrase, p_analyzer);
        }

        private IEnumerable<String[]> GetTermsSeparatedByWhitespaceAndAnalyzed(String p_phrase)
        {
            return GetTermsSeparatedByWhitespaceAndAnalyzed(p_phrase, GlobalIndexAnalyzer.DefaultAnalyzer);
        }

        /// <summary>
        /// Splits the phrase on whitespace first, then analyzes each token on its own, keeping the
        /// terms of one token together as an array so the prefix builder can treat them as a
        /// phrase. Tokens whose analysis yields no terms are dropped.
        /// </summary>
        private IEnumerable<String[]> GetTermsSeparatedByWhitespaceAndAnalyzed
            (String p_phrase, Analyzer p_analyzer)
        {
            LinkedList<String[]> termsSeparatedByWhitespace = new LinkedList<string[]>();
            LinkedList<String> analyzedTerms = null;
            foreach (string term in GetTermsSeparatedByWhitespace(p_phrase))
            {
                analyzedTerms = GetTermsAnalyzed(term, p_analyzer);
                if (analyzedTerms != null && analyzedTerms.Count > 0)
                {
                    termsSeparatedByWhitespace.AddLast(analyzedTerms.ToArray());
                }
            }
            return termsSeparatedByWhitespace;
        }

        /// <summary>
        /// This method is used when compose queries that have an WHITESPACE separator and
        /// an OR operator and we want to emulate the whitespace operator which is AND or
        /// when the terms should not be splitted any further.
        /// </summary>
        /// <param name="p_phrase"> phrase to analyze</param>
        /// <returns>The terms</returns>
        private LinkedList<String> GetTermsSeparatedByWhitespace(String p_phrase)
        {
            return GetTermsAnalyzed(p_phrase, GlobalIndexAnalyzer.WhiteSpaceAnalyzer);
        }
        #endregion

        /// <summary>
        /// Returns the shared instance created when the type is initialized.
        /// </summary>
        public static GlobalIndexQueryBuilder GetInstance()
        {
            return _instance;
        }
    }
}
