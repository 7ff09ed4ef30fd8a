/*
 * Two search modes, named after the Lucene TopDocs and TopFieldDocs result kinds.
 */
namespace GlobalIndex.Library.Search
{
    public enum GlobalIndexSearchMode
    {
        TopDocs,
        TopFieldDocs
    }
}
