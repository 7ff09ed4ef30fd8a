/*
 * Writes small sets of records through TestIndex and checks which ids each search criterion
 * returns. It also covers one-based pages of hits, relevance sorting, the management and console
 * lookups, and how an open searcher behaves across later writes, merges and a missing index.
 * Records are replaced by UniqueId and stay in the shared index between tests, so each test uses
 * its own id range and words that no other record contains. Tests that need exact document numbers
 * or no index at all call TestIndex.Clear first.
 */
using System;
using System.Linq;
using Fenlalio.CommonLibrary.Collections;
using GlobalIndex.Library.Exceptions;
using GlobalIndex.Library.Index;
using GlobalIndex.Library.Search;
using GlobalIndex.Library.Util;
using Xunit;

namespace GlobalIndex.Library.Tests
{
    public class SearchTests
    {
        [Fact]
        public void EachCriterionNarrowsTheHitsAndPagesAreOneBasedAndInclusive()
        {
            // 502 differs from the defaults in scope, company and user. 503 shares 501's company
            // but has 502's user.
            TestIndex.Write(
                TestIndex.Record("501", "orchard red apple", p_companyCode: "C1", p_userCodes: "U1 U2"),
                TestIndex.Record("502", "orchard green pear", p_scope: "private", p_companyCode: "C2", p_userCodes: "U3"),
                TestIndex.Record("503", "orchard apple red", p_companyCode: "C1", p_userCodes: "U3"));

            GlobalIndexQueryParameter parameters = TestIndex.Words("orchard");
            Assert.Equal(new[] { "501", "502", "503" }, TestIndex.Ids(parameters));

            // Excluded words remove any hit that contains them, so "pear" drops 502.
            parameters.WordsToExclude2Search = new GlobalIndexStringWrapper("pear");
            Assert.Equal(new[] { "501", "503" }, TestIndex.Ids(parameters));

            // With no words to search, the exclusion and the user code still select: of the
            // records without "pear", only 503 has user U3.
            parameters = TestIndex.Words(string.Empty);
            parameters.WordsToExclude2Search = new GlobalIndexStringWrapper("pear");
            parameters.UserCode = new GlobalIndexStringWrapper("U3");
            Assert.Equal(new[] { "503" }, TestIndex.Ids(parameters));

            parameters = TestIndex.Words("orchard");
            // Keeps only records whose scope is in the list.
            parameters.Scope = new CustomList<string> { "private" };
            Assert.Equal(new[] { "502" }, TestIndex.Ids(parameters));

            parameters = TestIndex.Words("orchard");
            parameters.CompanyCode = new GlobalIndexStringWrapper("C1");
            Assert.Equal(new[] { "501", "503" }, TestIndex.Ids(parameters));

            parameters = TestIndex.Words("orchard");
            // UserCodes holds space-separated codes. "U3" finds 502 and 503 but not 501, whose
            // codes are "U1 U2".
            parameters.UserCode = new GlobalIndexStringWrapper("U3");
            Assert.Equal(new[] { "502", "503" }, TestIndex.Ids(parameters));

            parameters = TestIndex.Words(string.Empty);
            // The exact phrase needs the words in that order, so 503 ("apple red") is left out.
            parameters.ExactPhrase2Search = new GlobalIndexStringWrapper("red apple");
            Assert.Equal(new[] { "501" }, TestIndex.Ids(parameters));

            parameters = TestIndex.Words(string.Empty);
            // One matching word is enough: "pear" finds 502, and "cherry" adds nothing.
            parameters.OneOrMoreWords2Search = new GlobalIndexStringWrapper("pear cherry");
            Assert.Equal(new[] { "502" }, TestIndex.Ids(parameters));

            parameters = TestIndex.Words("orchard");
            // StartIdx and EndIdx are one-based and inclusive. Positions 2 to 3 of the three hits
            // give two results, while TotalResults still counts all three.
            parameters.StartIdx = 2;
            parameters.EndIdx = 3;
            GlobalIndexSearchResult page = TestIndex.Search(parameters);
            Assert.Equal(2, page.Results.Count);
            Assert.Equal(3, page.TotalResults);

            // A page that starts past the last hit comes back empty rather than failing.
            parameters.StartIdx = 4;
            parameters.EndIdx = 5;
            Assert.Empty(TestIndex.Search(parameters).Results);
        }

        [Fact]
        public void MarketsFilterMatchesTheMarketsField()
        {
            TestIndex.Write(
                TestIndex.Record("601", "harbour crane", p_markets: "pt"),
                TestIndex.Record("602", "harbour crane", p_markets: "es"));

            GlobalIndexQueryParameter parameters = TestIndex.Words("crane");
            parameters.Markets = new CustomList<string> { "pt" };

            Assert.Equal(new[] { "601" }, TestIndex.Ids(parameters));
        }

        [Fact]
        public void RelevanceModeSortsTheHitsByScoreFromZeroToTen()
        {
            TestIndex.Write(
                TestIndex.Record("701", "quokka"),
                TestIndex.Record("702", "quokka wombat"));
            GlobalIndexQueryParameter parameters = TestIndex.Words(string.Empty);
            parameters.OneOrMoreWords2Search = new GlobalIndexStringWrapper("quokka wombat");

            // TopFieldDocs orders by relevance, and 702 matches both words, so it comes first. The
            // top hit is scaled to 10 and the other falls between 0 and 9.
            GlobalIndexSearchResult result = TestIndex.Search(parameters, GlobalIndexSearchMode.TopFieldDocs);

            Assert.Equal(new[] { "702", "701" }, result.Results.Select(p_item => p_item.NieId));
            Assert.Equal(10, result.Results[0].Score);
            Assert.InRange(result.Results[1].Score, 0, 9);
        }

        [Fact]
        public void ManagementSearchGivesTheIdsOfSearchTypeTwoRecords()
        {
            TestIndex.Write(
                TestIndex.Record("801", "narwhal", p_searchType: GlobalIndexSearchType.Management),
                TestIndex.Record("802", "narwhal", p_searchType: GlobalIndexSearchType.Global));
            var searcher = new GlobalIndexSearcher(true);

            // Only records whose search type is Management are returned; 802 has the same word but
            // type Global.
            Assert.Equal(new[] { "801" }, searcher.ManagementSearch(new ManagementIndexSearch { AllWords2Search = "narwhal" }));
            searcher.Close();
        }

        [Fact]
        public void ConsoleLookupGivesTheListedIdsThatAreIndexedInTheScope()
        {
            TestIndex.Write(
                TestIndex.Record("901", "console puffin"),
                TestIndex.Record("902", "console puffin", p_scope: "private"));
            var searcher = new GlobalIndexSearcher(true);

            // Returns the listed ids that are indexed in the given scope: 902 is private and 999
            // was never written, so only 901 comes back.
            var ids = searcher.ManagementConsoleGetItemsNotIndexedSearch(new ManagementConsoleSearch
            {
                Scope = new CustomList<string> { "public" },
                NIEIds = new CustomList<long> { 901, 902, 999 }
            });

            Assert.Equal(new[] { "901" }, ids);
            searcher.Close();
        }

        [Fact]
        public void OpenSearcherReturnsTheRecordsOfItsOwnPointInTimeAfterMerges()
        {
            TestIndex.Clear();
            TestIndex.Write(
                TestIndex.Record("1201", "granite quarry"),
                TestIndex.Record("1202", "marble quarry"),
                TestIndex.Record("1203", "granite wall"));
            // The searcher opens on the index as it stands after these three writes.
            var searcher = new GlobalIndexSearcher(true);
            Func<GlobalIndexSearchMode, string[]> granite = p_mode => searcher.Search(TestIndex.Words("granite"), p_mode)
                .Results.Select(p_item => p_item.NieId).OrderBy(p_id => p_id).ToArray();
            Assert.Equal(new[] { "1201", "1203" }, granite(GlobalIndexSearchMode.TopDocs));

            // Deletes 1201, then adds twelve records, each followed by a wait for merges and a
            // commit. This changes the on-disk index after the searcher has opened.
            var writer = new GlobalIndexWriter();
            writer.DeleteDocument("1201");
            writer.Commit();
            for (int i = 0; i < 12; i++)
            {
                writer.IndexDocument(TestIndex.Record("12" + (10 + i), "basalt"));
                writer.WaitForMerges();
                writer.Commit();
            }
            writer.WaitForMerges();
            writer.Commit();
            writer.CloseIndexWriter();

            // The open searcher still finds the deleted 1201 in both modes, and its console lookup
            // still answers, because it keeps the state it opened on until it is reset.
            Assert.Equal(new[] { "1201", "1203" }, granite(GlobalIndexSearchMode.TopDocs));
            Assert.Equal(new[] { "1201", "1203" }, granite(GlobalIndexSearchMode.TopFieldDocs));
            Assert.Equal(new[] { "1203" }, searcher.ManagementConsoleGetItemsNotIndexedSearch(new ManagementConsoleSearch
            {
                Scope = new CustomList<string> { "public" },
                NIEIds = new CustomList<long> { 1203 }
            }));
            searcher.Close();
        }

        [Fact]
        public void SearcherFailsWithoutAnIndexAndReopensOnReset()
        {
            TestIndex.Clear();
            // With no index on disk, the constructor throws GlobalIndexException.
            Assert.Throws<GlobalIndexException>(() => new GlobalIndexSearcher(true));

            TestIndex.Write(TestIndex.Record("1001", "reopened heron"));
            var searcher = new GlobalIndexSearcher(true);
            // After ResetSearcher, the search finds the single heron record.
            searcher.ResetSearcher();

            Assert.Single(searcher.Search(TestIndex.Words("heron"), GlobalIndexSearchMode.TopDocs).Results);
            searcher.Close();
        }

        [Fact]
        public void SplitWordExpandsItsLastTermByPrefix()
        {
            TestIndex.Write(
                TestIndex.Record("1101", "kiwi.mango"),
                TestIndex.Record("1102", "kiwi.quince"));

            // "kiwi.man" is split at the dot and its last part is used as a prefix, so "mango"
            // matches and "quince" does not.
            Assert.Equal(new[] { "1101" }, TestIndex.Ids(TestIndex.Words("kiwi.man")));
        }

        [Fact]
        public void SplitWordAfterAStopWordIsFoundAsAPhrase()
        {
            TestIndex.Write(
                TestIndex.Record("1301", "the foo.bar"),
                TestIndex.Record("1302", "hello foo.bar"));
            GlobalIndexQueryParameter parameters = TestIndex.Words(string.Empty);
            parameters.ExactPhrase2Search = new GlobalIndexStringWrapper("foo.bar");

            // "foo.bar" matches both records, as an exact phrase and as a plain word, whether it
            // follows the stop word "the" or an ordinary word.
            Assert.Equal(new[] { "1301", "1302" }, TestIndex.Ids(parameters));
            Assert.Equal(new[] { "1301", "1302" }, TestIndex.Ids(TestIndex.Words("foo.bar")));
        }
    }
}
