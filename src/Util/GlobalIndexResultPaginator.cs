/*
 * Cuts a Lucene result's ScoreDocs down to a 1-based, inclusive range from startIdx to endIdx,
 * replacing the array in place. Both public overloads delegate to one private copier; a null start
 * or end throws from Nullable.Value.
 */
using Lucene.Net.Search;

namespace GlobalIndex.Library.Util
{
    public static class GlobalIndexResultPaginator
    {
        public static void Paginate(TopFieldDocs searchResults, int? startIdx, int? endIdx)
        {
            Paginate(searchResults.ScoreDocs, startIdx.Value, endIdx.Value, out ScoreDoc[] paginatedResults);
            searchResults.ScoreDocs = paginatedResults;
        }
        public static void Paginate(TopDocs searchResults, int? startIdx, int? endIdx)
        {
            Paginate(searchResults.ScoreDocs, startIdx.Value, endIdx.Value, out ScoreDoc[] paginatedResults);
            searchResults.ScoreDocs = paginatedResults;
        }

        private static void Paginate(ScoreDoc[] results, int startIdx, int endIdx, out ScoreDoc[] paginatedResults)
        {
            int limitIdx = -1;
            int resultIndex = 0;

            paginatedResults = null;
            // If the range is inverted or starts past the last hit, ScoreDocs is set to null
            // rather than to an empty array.
            if (startIdx <= endIdx && results != null && startIdx <= results.Length)
            {
                // The end is clamped to the hit count: with 25 hits and range 11..30, limit is 25,
                // so 15 items are copied from indices 10..24.
                limitIdx = endIdx < results.Length ? endIdx : results.Length;
                paginatedResults = new ScoreDoc[limitIdx - startIdx + 1];
                for (int idx = startIdx - 1; idx < limitIdx; ++idx)
                {
                    paginatedResults[resultIndex++] = results[idx];
                }
            }
        }
    }
}
