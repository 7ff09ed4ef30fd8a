/*
 * Turns a GlobalIndexQueryParameter into a Lucene query string the first time Query is read, then
 * caches it. BuildQueryTerms first tokenizes the raw parameter text and lists, escapes them, adds
 * wildcards and joins them with operators into per-input fragment fields. BuildQueryString then
 * reads those fields, wraps each in its index field prefix (Data, Markets, Scope, CompanyCode,
 * UserCodes) and ANDs them with a GlobalIndexSearchType clause chosen by IsGlobalSearch. The
 * fragment fields are state shared between the two phases, so BuildQueryTerms must run before any
 * Build*QueryTerm method. A full example is "(Data:((foo* AND bar*) -baz) AND
 * GlobalIndexSearchType:X)".
 */
using GlobalIndex.Library.Configuration;
using GlobalIndex.Library.Exceptions;
using GlobalIndex.Library.Index;
using GlobalIndex.Library.Search;
using Lucene.Net.QueryParsers;
using System.Collections.Generic;
using System.Text;

namespace GlobalIndex.Library.Util
{
    public class GlobalIndexQueryStringBuilder
    {
        /// <summary>
        /// Selects how TreatQueryTerms treats tokens. User2Search has the same value as
        /// Company2Search, so both reach the default branch and their tokens stay unchanged.
        /// </summary>
        internal enum FieldQueryTerm
        {
            AllWords2Search,
            ExactWordingOrPhrase,
            OneOrMoreWords2Search,
            WordsToExclude2Search,
            Markets2Search,
            Scope2Search,
            Company2Search,
            User2Search = Company2Search
        }
        /// <summary>
        /// Mapped to separator text by OperatorText; None maps to an empty string, which
        /// concatenates tokens with nothing between them.
        /// </summary>
        private enum GlobalIndexQueryOperators
        {
            And,
            Or,
            Exclude,
            Required,
            None
        }

        /// <summary>
        /// Read only during the first build; because the result is cached, later changes to the
        /// parameter object do not alter Query.
        /// </summary>
        private GlobalIndexQueryParameter _queryParameter;
        /// <summary>
        /// Only the space character splits terms, so tabs or newlines stay inside tokens.
        /// </summary>
        private static char[] termSeparators = new char[] { ' ' };
        /// <summary>
        /// These fragments are filled by BuildQueryTerms; an input that is missing or
        /// whitespace-only yields an empty wrapper, whose HasValue is false.
        /// </summary>
        private GlobalIndexStringWrapper allWords2Search;
        private GlobalIndexStringWrapper exactWordingOrPhrase;
        private GlobalIndexStringWrapper oneOrMoreWords2Search;
        private GlobalIndexStringWrapper wordsToExclude2Search;
        private GlobalIndexStringWrapper markets2Search;
        private GlobalIndexStringWrapper scope2Search;
        private GlobalIndexStringWrapper company2Search;
        private GlobalIndexStringWrapper user2Search;

        /// <summary>
        /// Field-prefixed terms produced by the Build*QueryTerm methods from the fragments above.
        /// </summary>
        private GlobalIndexStringWrapper dataQueryTerm;
        private GlobalIndexStringWrapper marketQueryTerm;
        private GlobalIndexStringWrapper scopeQueryTerm;
        private GlobalIndexStringWrapper companyQueryTerm;
        private GlobalIndexStringWrapper userQueryTerm;

        /// <summary>
        /// The cached result; it holds an empty string until the first build.
        /// </summary>
        private GlobalIndexStringWrapper queryString;

        /// <summary>
        /// The search-type clause is always added, so the first build always assigns a value, and
        /// later reads return the cache without rebuilding.
        /// </summary>
        public string Query
        {
            get
            {
                if (!queryString.HasValue)
                {
                    BuildQuery();
                }

                return queryString.Value;
            }
        }

        /// <summary>
        /// Picks the Global or Management search-type clause; the management builder overrides it
        /// to false.
        /// </summary>
        public virtual bool IsGlobalSearch
        {
            get { return true; }
        }

        public GlobalIndexQueryStringBuilder(GlobalIndexQueryParameter queryParameter)
        {
            _queryParameter = queryParameter;

            queryString = new GlobalIndexStringWrapper();
        }

        private void BuildQuery()
        {
            BuildQueryTerms();

            BuildQueryString();
        }

        /// <summary>
        /// Terms are joined in a fixed order (data, markets, scope, company, user) and the
        /// search-type clause is always last.
        /// </summary>
        private void BuildQueryString()
        {
            List<GlobalIndexStringWrapper> queryTerms = new List<GlobalIndexStringWrapper>();

            BuildDataQueryTerm();
            BuildMarketQueryTerm();
            BuildScopeQueryTerm();
            BuildCompanyQueryTerm();
            BuildUserQueryTerm();

            if (dataQueryTerm.HasValue)
                queryTerms.Add(dataQueryTerm);

            if (marketQueryTerm.HasValue)
                queryTerms.Add(marketQueryTerm);

            if (scopeQueryTerm.HasValue)
                queryTerms.Add(scopeQueryTerm);

            if (companyQueryTerm.HasValue)
                queryTerms.Add(companyQueryTerm);

            if (userQueryTerm.HasValue)
                queryTerms.Add(userQueryTerm);

            queryTerms.Add(new GlobalIndexStringWrapper(ApplyQueryFieldName(IsGlobalSearch ? GlobalIndexSearchType.Global : GlobalIndexSearchType.Management, GlobalIndexFields.GlobalIndexSearchType)));

            // Always true, because the search-type clause was added unconditionally just above.
            if (!queryTerms.IsNullOrEmpty())
            {
                string queryStringUnwrapped = ApplyOperator(queryTerms, GlobalIndexQueryOperators.And);
                string queryStringWrapped = SurroundWithParentesis(queryStringUnwrapped);
                queryString.Value = queryStringWrapped;
            }
        }

        /// <summary>
        /// For example, user fragment "(u1 OR u2)" becomes "(UserCodes:(u1 OR u2))".
        /// </summary>
        private void BuildUserQueryTerm()
        {
            if (user2Search.HasValue)
            {
                string processedQueryTerm = ApplyQueryFieldName(user2Search.Value, GlobalIndexFields.UserCodes);
                string surroundedQueryTerm = SurroundWithParentesis(processedQueryTerm);
                userQueryTerm = new GlobalIndexStringWrapper(surroundedQueryTerm);
            }
            else
                userQueryTerm = new GlobalIndexStringWrapper();
        }

        /// <summary>
        /// Positive terms are ANDed in the order all-words, exact phrase, one-or-more, e.g. "(foo*
        /// AND bar*) AND \"a b\" AND (x* OR y*)".
        /// </summary>
        private void BuildDataQueryTerm()
        {
            List<GlobalIndexStringWrapper> tokensToJoin = new List<GlobalIndexStringWrapper>();
            string termToApplyFieldName = string.Empty;

            if (allWords2Search.HasValue)
                tokensToJoin.Add(allWords2Search);

            if (exactWordingOrPhrase.HasValue)
                tokensToJoin.Add(exactWordingOrPhrase);

            if (oneOrMoreWords2Search.HasValue)
                tokensToJoin.Add(oneOrMoreWords2Search);

            if (!tokensToJoin.IsNullOrEmpty())
            {
                termToApplyFieldName = ApplyOperator(tokensToJoin, GlobalIndexQueryOperators.And);
            }

            // The exclusion fragment already starts with " -", so plain concatenation gives
            // "(foo*) -baz". With no positive terms it is just " -baz", which becomes "Data:(
            // -baz)".
            if (wordsToExclude2Search.HasValue)
                termToApplyFieldName += wordsToExclude2Search.Value;

            // Whitespace-only text yields an empty wrapper, so no Data clause is added.
            if (!string.IsNullOrWhiteSpace(termToApplyFieldName))
            {
                string termSurroundedByParentesis = SurroundWithParentesis(termToApplyFieldName);
                string processedTermToApplyFieldName = ApplyQueryFieldName(termSurroundedByParentesis, GlobalIndexFields.Data);
                dataQueryTerm = new GlobalIndexStringWrapper(processedTermToApplyFieldName);
            }
            else
                dataQueryTerm = new GlobalIndexStringWrapper();
        }

        private void BuildMarketQueryTerm()
        {
            if (markets2Search.HasValue)
            {
                string processedQueryTerm = ApplyQueryFieldName(markets2Search.Value, GlobalIndexFields.Markets);
                string surroundedQueryTerm = SurroundWithParentesis(processedQueryTerm);
                marketQueryTerm = new GlobalIndexStringWrapper(surroundedQueryTerm);

            }
            else
                marketQueryTerm = new GlobalIndexStringWrapper();
        }

        private void BuildScopeQueryTerm()
        {
            if (scope2Search.HasValue)
            {
                string processedQueryTerm = ApplyQueryFieldName(scope2Search.Value, GlobalIndexFields.Scope);
                string surroundedQueryTerm = SurroundWithParentesis(processedQueryTerm);
                scopeQueryTerm = new GlobalIndexStringWrapper(surroundedQueryTerm);

            }
            else
                scopeQueryTerm = new GlobalIndexStringWrapper();
        }

        private void BuildCompanyQueryTerm()
        {
            if (company2Search.HasValue)
            {
                string processedQueryTerm = ApplyQueryFieldName(company2Search.Value, GlobalIndexFields.CompanyCode);
                string surroundedQueryTerm = SurroundWithParentesis(processedQueryTerm);
                companyQueryTerm = new GlobalIndexStringWrapper(surroundedQueryTerm);
            }
            else
                companyQueryTerm = new GlobalIndexStringWrapper();
        }

        private void BuildQueryTerms()
        {
            //content fields
            allWords2Search = BuildQueryTerm(_queryParameter.AllWords2Search, GlobalIndexQueryOperators.And, FieldQueryTerm.AllWords2Search);
            // The whole phrase is escaped and quoted as one unit, with no tokenizing or wildcards:
            // a b becomes "\"a b\"".
            exactWordingOrPhrase = _queryParameter.ExactPhrase2Search.HasValue ? new GlobalIndexStringWrapper(string.Format("\"{0}\"", QueryParser.Escape(_queryParameter.ExactPhrase2Search.Value))) : new GlobalIndexStringWrapper();
            oneOrMoreWords2Search = BuildQueryTerm(_queryParameter.OneOrMoreWords2Search, GlobalIndexQueryOperators.Or, FieldQueryTerm.OneOrMoreWords2Search);
            wordsToExclude2Search = BuildQueryTerm(_queryParameter.WordsToExclude2Search, GlobalIndexQueryOperators.Exclude, FieldQueryTerm.WordsToExclude2Search);

            //filter fields
            markets2Search = BuildQueryTerm(_queryParameter.Markets, GlobalIndexQueryOperators.Or);
            scope2Search = BuildQueryTerm(_queryParameter.Scope, GlobalIndexQueryOperators.Or);
            // Company and user codes are split on spaces and ORed, but TreatQueryTerms leaves
            // their tokens unescaped.
            company2Search = BuildQueryTerm(_queryParameter.CompanyCode, GlobalIndexQueryOperators.Or, FieldQueryTerm.Company2Search);
            user2Search = BuildQueryTerm(_queryParameter.UserCode, GlobalIndexQueryOperators.Or, FieldQueryTerm.User2Search);
        }

        /// <summary>
        /// Returns an empty wrapper unless the raw text has a non-whitespace value, so
        /// ProcessQueryTerm never sees blank input from here.
        /// </summary>
        private GlobalIndexStringWrapper BuildQueryTerm(GlobalIndexStringWrapper rawTermText, GlobalIndexQueryOperators operation, FieldQueryTerm fieldQueryTerm)
        {
            GlobalIndexStringWrapper result = new GlobalIndexStringWrapper();

            if (rawTermText.HasValue)
            {
                result.Value = ProcessQueryTerm(rawTermText.Value, operation, fieldQueryTerm);
            }

            return result;
        }

        private GlobalIndexStringWrapper BuildQueryTerm(IList<string> rawTermTextList, GlobalIndexQueryOperators operation)
        {
            GlobalIndexStringWrapper result = new GlobalIndexStringWrapper();

            if (!rawTermTextList.IsNullOrEmpty())
            {
                result.Value = ProcessQueryTerm(rawTermTextList, operation);
            }

            return result;
        }

        /// <summary>
        /// Splits on spaces, treats the tokens by kind, then joins them with the operator. For
        /// example, "foo bar" with And and AllWords2Search gives "(foo* AND bar*)".
        /// </summary>
        private string ProcessQueryTerm(string queryTerm, GlobalIndexQueryOperators operation, FieldQueryTerm fieldQueryTerm)
        {
            StringBuilder queryTermText = new StringBuilder();
            string[] termTokens = QueryTermTokenizer(queryTerm);

            if (termTokens != null && termTokens.Length > 0)
            {
                termTokens = TreatQueryTerms(termTokens, fieldQueryTerm);
                string tokensConcatenatedByOperator = ApplyOperator(termTokens, operation);
                string tokensConcatenatedByOperatorWrapped = tokensConcatenatedByOperator;

                // The exclusion fragment stays bare; BuildDataQueryTerm appends it directly after
                // the positive terms, and wrapping would yield "( -a -b)" instead.
                if (operation != GlobalIndexQueryOperators.Exclude)
                {
                    tokensConcatenatedByOperatorWrapped = SurroundWithParentesis(tokensConcatenatedByOperator);
                }

                queryTermText.Append(tokensConcatenatedByOperatorWrapped);
            }

            return queryTermText.ToString();
        }

        private string[] TreatQueryTerms(string[] queryTermTokens, FieldQueryTerm fieldQueryTerm)
        {
            switch (fieldQueryTerm)
            {
                case FieldQueryTerm.AllWords2Search:
                case FieldQueryTerm.OneOrMoreWords2Search:
                    return ApplyQueryTermsWildCardsToAllWords2Search(queryTermTokens);
                case FieldQueryTerm.WordsToExclude2Search:
                    return EscapeQueryTerms(queryTermTokens);
                case FieldQueryTerm.ExactWordingOrPhrase:
                default:
                    return queryTermTokens;
            }
        }

        /// <summary>
        /// Escapes Lucene special characters before appending the wildcard, so the user's text is
        /// matched as a prefix: "a+b" becomes "a\+b*".
        /// </summary>
        private string[] ApplyQueryTermsWildCardsToAllWords2Search(string[] queryTermTokens)
        {
            string[] result = new string[queryTermTokens.Length];
            for (int idx = 0; idx < queryTermTokens.Length; ++idx)
            {
                result[idx] = string.Format("{0}*", QueryParser.Escape(queryTermTokens[idx]));
            }

            return result;
        }

        /// <summary>
        /// Escapes the tokens but adds no wildcard, so excluded words match whole terms only.
        /// </summary>
        private string[] EscapeQueryTerms(string[] queryTermTokens)
        {
            string[] result = new string[queryTermTokens.Length];
            for (int idx = 0; idx < queryTermTokens.Length; ++idx)
            {
                result[idx] = QueryParser.Escape(queryTermTokens[idx]);
            }

            return result;
        }

        /// <summary>
        /// Joins list items with the operator and wraps them in parentheses; the items themselves
        /// are not escaped.
        /// </summary>
        private string ProcessQueryTerm(IList<string> queryTerms, GlobalIndexQueryOperators operation)
        {
            StringBuilder queryTermText = new StringBuilder();

            if (!queryTerms.IsNullOrEmpty())
            {
                string queryTermsConcatenatedByOperator = ApplyOperator(queryTerms, operation);
                string queryTermConcatenatedByOperatorWrapped = SurroundWithParentesis(queryTermsConcatenatedByOperator);
                queryTermText.Append(queryTermConcatenatedByOperatorWrapped);
            }

            return queryTermText.ToString();
        }

        /// <summary>
        /// Adds parentheses only; the enclosed text is not escaped or checked for balance.
        /// </summary>
        private string SurroundWithParentesis(string textToSurround)
        {
            StringBuilder surroundedText = new StringBuilder("(");

            surroundedText.Append(textToSurround);
            surroundedText.Append(")");

            return surroundedText.ToString();
        }

        /// <summary>
        /// Prefixes the text with the enum member name and a colon, e.g. Markets and "(ES OR PT)"
        /// give "Markets:(ES OR PT)".
        /// </summary>
        private string ApplyQueryFieldName(string queryText, GlobalIndexFields fieldName)
        {
            StringBuilder textWithFieldName = new StringBuilder(fieldName.ToString());
            textWithFieldName.Append(":");
            textWithFieldName.Append(queryText);

            return textWithFieldName.ToString();
        }

        /// <summary>
        /// RemoveEmptyEntries drops the empty tokens that repeated spaces would otherwise create.
        /// </summary>
        private string[] QueryTermTokenizer(string termToTokenize)
        {
            return termToTokenize.Split(termSeparators, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// AND: between terms - AND terms must be present
        /// +: prefix operator - identical to AND, the following term must be present
        /// OR: between terms - OR terms can be present
        /// -: prefix operator - NOT terms must not be present
        /// </summary>
        private string OperatorText(GlobalIndexQueryOperators operation)
        {
            // None and any unlisted value fall through to the empty separator.
            switch (operation)
            {
                case GlobalIndexQueryOperators.And:
                    return " AND ";
                case GlobalIndexQueryOperators.Exclude:
                    return " -";
                case GlobalIndexQueryOperators.Or:
                    return " OR ";
                case GlobalIndexQueryOperators.Required:
                    return " +";
            }

            return string.Empty;
        }

        /// <summary>
        /// Required and Exclude are prefix operators, so the operator text is also written before
        /// the first token. For example, ["a","b"] with Exclude gives " -a -b", while with And it
        /// gives "a AND b". The other two overloads follow the same logic.
        /// </summary>
        private string ApplyOperator(string[] tokens, GlobalIndexQueryOperators operation)
        {
            StringBuilder queryText = new StringBuilder();

            if (tokens != null && tokens.Length > 0)
            {
                string operatorText = OperatorText(operation);

                switch (operation)
                {
                    case GlobalIndexQueryOperators.Required:
                    case GlobalIndexQueryOperators.Exclude:
                        queryText.Append(operatorText);
                        break;
                }
                queryText.Append(string.Join(operatorText, tokens));
            }

            return queryText.ToString();
        }

        private string ApplyOperator(IList<string> tokens, GlobalIndexQueryOperators operation)
        {
            StringBuilder queryText = new StringBuilder();

            if (tokens != null && tokens.Count > 0)
            {
                string operatorText = OperatorText(operation);

                switch (operation)
                {
                    case GlobalIndexQueryOperators.Required:
                    case GlobalIndexQueryOperators.Exclude:
                        queryText.Append(operatorText);
                        break;
                }
                queryText.Append(string.Join(operatorText, tokens));
            }

            return queryText.ToString();
        }

        /// <summary>
        /// string.Join calls ToString on each wrapper, which returns its Value text.
        /// </summary>
        private string ApplyOperator(IList<GlobalIndexStringWrapper> tokens, GlobalIndexQueryOperators operation)
        {
            StringBuilder queryText = new StringBuilder();

            if (tokens != null && tokens.Count > 0)
            {
                string operatorText = OperatorText(operation);

                switch (operation)
                {
                    case GlobalIndexQueryOperators.Required:
                    case GlobalIndexQueryOperators.Exclude:
                        queryText.Append(operatorText);
                        break;
                }
                queryText.Append(string.Join(operatorText, tokens));
            }

            return queryText.ToString();
        }
    }
}
