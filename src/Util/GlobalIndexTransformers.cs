/*
 * Converts Lucene search hits into GlobalIndexSearchResult objects. Each hit's stored document is
 * loaded through the searcher, wrapped, read field by field into a result item, and given a score
 * normalized against the result's MaxScore. The two public overloads differ on null input: the
 * TopFieldDocs version returns null, while the TopDocs version returns an empty result with a
 * total of 0.
 */
using GlobalIndex.Library.Search;
using Lucene.Net.Documents;
using Lucene.Net.Search;

namespace GlobalIndex.Library.Util
{
    public static class GlobalIndexTransformers
    {
        public static GlobalIndexSearchResult Transform(TopFieldDocs topFieldDocs, IndexSearcher searcher)
        {
            GlobalIndexSearchResult globalIndexSearchResult = null;

            if (topFieldDocs != null && topFieldDocs.ScoreDocs != null)
            {
                // TotalHits counts all matches, which can exceed the number of ScoreDocs left
                // after pagination.
                globalIndexSearchResult = new GlobalIndexSearchResult(topFieldDocs.TotalHits);

                foreach (ScoreDoc hit in topFieldDocs.ScoreDocs)
                {
                    GlobalIndexDocument luceneDoc = new GlobalIndexDocument(searcher.Doc(hit.Doc));
                    // The item receives the 0–10 normalized score, not the raw Lucene score.
                    GlobalIndexSearchResultItem globalIndexSearchResultItem = Transform(luceneDoc, GlobalIndexResultScorer.score(topFieldDocs.MaxScore, hit.Score));
                    globalIndexSearchResult.AddResultItem(globalIndexSearchResultItem);
                }
            }

            return globalIndexSearchResult;
        }

        public static GlobalIndexSearchResult Transform(TopDocs topDocs, IndexSearcher searcher)
        {
            // Created up front so that callers always get a non-null result here.
            GlobalIndexSearchResult globalIndexSearchResult = new GlobalIndexSearchResult(0);

            if (topDocs != null && topDocs.ScoreDocs != null)
            {
                globalIndexSearchResult.TotalResults = topDocs.TotalHits;

                foreach (ScoreDoc hit in topDocs.ScoreDocs)
                {
                    GlobalIndexDocument luceneDoc = new GlobalIndexDocument(searcher.Doc(hit.Doc));
                    GlobalIndexSearchResultItem globalIndexSearchResultItem = Transform(luceneDoc, GlobalIndexResultScorer.score(topDocs.MaxScore, hit.Score));
                    globalIndexSearchResult.AddResultItem(globalIndexSearchResultItem);
                }
            }

            return globalIndexSearchResult;
        }

        private static GlobalIndexSearchResultItem Transform(GlobalIndexDocument document, float score)
        {
            GlobalIndexSearchResultItem globalIndexSearchResultItem = null;

            // Always true for both callers, which pass a newly constructed document.
            if (document != null)
            {
                // The score is already a whole number here, so the two-decimal rounding leaves it
                // unchanged.
                globalIndexSearchResultItem = new GlobalIndexSearchResultItem()
                {
                    NieId = document.GetField(GlobalIndexFields.NIEId).StringValue,
                    Reference = document.GetField(GlobalIndexFields.Reference).StringValue,
                    Description = document.GetField(GlobalIndexFields.Description).StringValue,
                    CreationDate = document.GetField(GlobalIndexFields.CreationDate).StringValue,
                    Type = document.GetField(GlobalIndexFields.Type).StringValue,
                    State = document.GetField(GlobalIndexFields.State).StringValue,
                    Package = document.GetField(GlobalIndexFields.Package).StringValue,
                    Score = GlobalIndexResultScorer.roundedUpScore(score),
                    NieClassName = document.GetField(GlobalIndexFields.NIEClassName).StringValue,
                    SystemId = document.GetField(GlobalIndexFields.SystemId).StringValue,
                    UserResponsible = document.GetField(GlobalIndexFields.UserResponsible).StringValue
                };
            }

            return globalIndexSearchResultItem;
        }
    }
}
