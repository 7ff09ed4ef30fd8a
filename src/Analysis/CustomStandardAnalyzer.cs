/*
 * Extends StandardAnalyzer so each stream returned by TokenStream also passes through
 * InvalidCharTokenFilter, which cuts tokens at '-', '_', '.', ':', '[' and ']'; the constructors
 * only forward the version and stop words.
 */
using System;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Util;
using Version = Lucene.Net.Util.Version;

namespace GlobalIndex.Library.Analysis
{
    public class CustomStandardAnalyzer : StandardAnalyzer
    {
        #region Constructor

        public CustomStandardAnalyzer(Version matchVersion)
            : base(matchVersion) { }

        public CustomStandardAnalyzer(Version matchVersion, FileInfo stopwords)
            : base(matchVersion, stopwords) { }

        public CustomStandardAnalyzer(Version matchVersion, TextReader stopwords) 
            : base(matchVersion, stopwords) { }

        #endregion

        public override TokenStream TokenStream(String fieldName, TextReader reader)
        {
            // The filter wraps the whole standard chain, so it receives tokens that are already
            // tokenized, lowercased and stop-word filtered.
            return new InvalidCharTokenFilter(base.TokenStream(fieldName, reader));
        }
    }
}
