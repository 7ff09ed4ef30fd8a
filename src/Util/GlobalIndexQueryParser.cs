/*
 * Wraps a Lucene QueryParser configured for version 2.9 parsing, a default field and the
 * underlying analyzer of a GlobalIndexAnalyzer. Each parsed query is paired with optional start
 * and end indexes.
 */
using GlobalIndex.Library.Analysis;
using GlobalIndex.Library.Search;
using Lucene.Net.QueryParsers;
using Lucene.Net.Util;
using System;

namespace GlobalIndex.Library.Util
{
    public class GlobalIndexQueryParser
    {
        private QueryParser _parser;

        public GlobalIndexQueryParser(String fieldName, GlobalIndexAnalyzer analyzer)
        {
            _parser = new QueryParser(Lucene.Net.Util.Version.LUCENE_29, fieldName, analyzer.GetAnalyzer());
        }

        public GlobalIndexQuery Parse(String query, int? startIdx, int? endIdx)
        {
            return new GlobalIndexQuery(_parser.Parse(query), startIdx, endIdx);
        }
    }
}
