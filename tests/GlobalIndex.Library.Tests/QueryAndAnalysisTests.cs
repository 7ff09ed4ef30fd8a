/*
 * Checks the query text built for each search type, how the parser turns that text into a bounded
 * query, what each analyzer makes of the same input, and the score scaling.
 */
using Fenlalio.CommonLibrary.Collections;
using GlobalIndex.Library.Analysis;
using GlobalIndex.Library.Search;
using GlobalIndex.Library.Util;
using Lucene.Net.QueryParsers;
using Xunit;

namespace GlobalIndex.Library.Tests
{
    public class QueryAndAnalysisTests
    {
        [Fact]
        public void QueryTextIsBuiltForEachSearchTypeAndParsedWithItsBounds()
        {
            GlobalIndexQueryParameter parameters = TestIndex.Words("red apple");
            parameters.Markets = new CustomList<string> { "pt" };

            string global = new GlobalIndexQueryStringBuilder(parameters).Query;
            string management = new ManagementGlobalIndexQueryStringBuilder(parameters).Query;

            // Both builders emit the same clauses: each word of AllWords2Search becomes a prefix
            // term, the terms are joined by AND inside Data, and the markets go inside Markets.
            // Only the final clause differs, with search type 1 for the global builder and 2 for
            // the management builder.
            Assert.Equal("(Data:((red* AND apple*)) AND (Markets:(pt)) AND GlobalIndexSearchType:1)", global);
            Assert.Equal("(Data:((red* AND apple*)) AND (Markets:(pt)) AND GlobalIndexSearchType:2)", management);

            var parser = new GlobalIndexQueryParser("Data", new GlobalIndexAnalyzer());
            // Given both a start and an end index, the query counts as paginated; a null end
            // index, as below, makes it not paginated.
            GlobalIndexQuery query = parser.Parse(global, 1, 10);
            Assert.True(query.PaginatedQuery);
            Assert.Equal("+(+Data:red* +Data:apple*) +Markets:pt +GlobalIndexSearchType:1", query.GetQuery().ToString());
            Assert.False(new GlobalIndexQuery(query.GetQuery(), 1, null).PaginatedQuery);

            // Unbalanced parentheses reach the caller as the parser's ParseException.
            Assert.Throws<ParseException>(() => parser.Parse("Data:(red AND", null, null));
        }

        [Fact]
        public void AnalyzersSplitLowerCaseAndDropStopWordsAsDocumented()
        {
            // The default analyzer lowercases, splits on "." and "-" as well as on spaces, and
            // drops the stop word "The". The whitespace analyzer only splits on spaces. The custom
            // analyzer lowercases but keeps both the hyphen and "the".
            Assert.Equal(new[] { "ab", "cd", "ef" }, GlobalIndexAnalyzer.GetTermsAnalyzed("The ab.cd-ef"));
            Assert.Equal(new[] { "The", "ab.cd-ef" }, GlobalIndexAnalyzer.GetTermsAnalyzedByWhitespaceAnalyzer("The ab.cd-ef"));
            Assert.Equal(new[] { "foo-bar", "the" }, GlobalIndexAnalyzer.GetTermsAnalyzed("Foo-Bar The", new GlobalIndexCustomAnalyzer()));
        }

        [Fact]
        public void ScorerScalesToTen()
        {
            // 4 and 2 give 5, that is 2 / 4 × 10. The second argument is scaled against the first
            // to a range of 0 to 10.
            Assert.Equal(5, GlobalIndexResultScorer.score(4f, 2f));
            // Keeps two decimals: 1.2345 gives 1.23.
            Assert.Equal(1.23f, GlobalIndexResultScorer.roundedUpScore(1.2345f));
        }
    }
}
