/*
 * Writes records through GlobalIndexWriter and checks the results by searching. It covers stored
 * fields on a hit, updates that replace by UniqueId, deletes that vanish after commit, a second
 * writer locked out while the first is open, and a closed writer that resets itself when asked to
 * index.
 */
using GlobalIndex.Library.Reader;
using GlobalIndex.Library.Search;
using GlobalIndex.Library.Util;
using Lucene.Net.Store;
using Xunit;

namespace GlobalIndex.Library.Tests
{
    public class WriterTests
    {
        [Fact]
        public void IndexedRecordIsFoundByItsWordWithItsStoredFields()
        {
            // On a cleared index, "bridges" matches only 101, so the single hit is also the top
            // hit and scores 10.
            TestIndex.Clear();
            var writer = new GlobalIndexWriter();
            writer.IndexDocument(TestIndex.Record("101", "tender for bridges"));
            writer.IndexDocument(TestIndex.Record("102", "tender for roads"));
            writer.IndexDocument(TestIndex.Record("103", "supply of tunnels"));
            writer.Commit();
            writer.CloseIndexWriter();

            GlobalIndexSearchResult result = TestIndex.Search(TestIndex.Words("bridges"));

            GlobalIndexSearchResultItem item = Assert.Single(result.Results);
            Assert.Equal(1, result.TotalResults);
            Assert.Equal("101", item.NieId);
            Assert.Equal("REF-101", item.Reference);
            Assert.Equal("Record 101", item.Description);
            Assert.Equal("Tender", item.NieClassName);
            Assert.Equal("owner", item.UserResponsible);
            Assert.Equal(10, item.Score);
        }

        [Fact]
        public void UpdateReplacesTheRecordWithTheSameUniqueId()
        {
            TestIndex.Write(TestIndex.Record("201", "original zebra"));
            Assert.Equal(new[] { "201" }, TestIndex.Ids(TestIndex.Words("zebra")));

            // The second write replaces 201 instead of adding another record, so "zebra" no longer
            // matches.
            TestIndex.Write(TestIndex.Record("201", "replaced yak"));

            Assert.Empty(TestIndex.Ids(TestIndex.Words("zebra")));
            Assert.Equal(new[] { "201" }, TestIndex.Ids(TestIndex.Words("yak")));
        }

        [Fact]
        public void DeletedRecordIsGoneAfterCommit()
        {
            TestIndex.Write(TestIndex.Record("301", "doomed walrus"));
            Assert.Equal(new[] { "301" }, TestIndex.Ids(TestIndex.Words("walrus")));

            var writer = new GlobalIndexWriter();
            writer.DeleteDocument("301");
            // Searchers see the delete only after Commit.
            writer.Commit();
            writer.CloseIndexWriter();

            Assert.Empty(TestIndex.Ids(TestIndex.Words("walrus")));
        }

        [Fact]
        public void WriterCreatesTheIndexAppendsToItAndLocksOutASecondWriter()
        {
            TestIndex.Clear();
            var writer = new GlobalIndexWriter();
            writer.IndexDocument(TestIndex.Record("401", "lifecycle koala"));
            writer.Commit();
            // The index exists on disk after the first commit, while the writer is still open.
            Assert.True(GlobalIndexReader.ExistsIndex(GlobalIndexDirectoryManager.IndexDirectory.GetIndexDirectory()));

            // The open writer holds the write lock, so a second writer fails with
            // LockObtainFailedException.
            Assert.Throws<LockObtainFailedException>(() => new GlobalIndexWriter());

            // After ResetIndexer, 402 is appended to the index that already holds 401.
            writer.ResetIndexer();
            writer.IndexDocument(TestIndex.Record("402", "lifecycle koala"));
            writer.WaitForMerges();
            writer.Commit();
            writer.CloseIndexWriter();
            Assert.Equal(new[] { "401", "402" }, TestIndex.Ids(TestIndex.Words("koala")));
        }

        [Fact]
        public void IndexDocumentOnAClosedWriterResetsItAndAdds()
        {
            TestIndex.Clear();
            var writer = new GlobalIndexWriter();
            writer.CloseIndexWriter();

            // Indexing after CloseIndexWriter does not fail: the writer resets itself and adds the
            // record, as the search below shows.
            writer.IndexDocument(TestIndex.Record("1201", "retried ocelot"));
            writer.Commit();
            writer.CloseIndexWriter();

            Assert.Equal(new[] { "1201" }, TestIndex.Ids(TestIndex.Words("ocelot")));
        }
    }
}
