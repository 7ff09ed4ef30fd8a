using System.Linq;
using GlobalIndex.Library.Search;
using Xunit;

namespace GlobalIndex.Library.Tests
{
    public class WriterAndSearchTests
    {
        [Fact]
        public void IndexedRecordIsFoundByItsWordWithItsStoredFields()
        {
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
    }
}
