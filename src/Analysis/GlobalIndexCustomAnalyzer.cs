/*
 * Analyzer that splits text on whitespace and lowercases each token, for both fresh and reusable
 * streams; "Foo-Bar Baz" gives "foo-bar" and "baz".
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using System.IO;

namespace GlobalIndex.Library.Analysis
{
    public class GlobalIndexCustomAnalyzer : Analyzer
    {
        private readonly WhitespaceAnalyzer _whiteSpaceAnalyzer;
        
        public GlobalIndexCustomAnalyzer()
        {
            this._whiteSpaceAnalyzer = new WhitespaceAnalyzer();
        }

        /// <summary>
        /// A new LowerCaseFilter is wrapped around the inner reusable stream on each call, so only
        /// the whitespace stage is reused.
        /// </summary>
        public override TokenStream ReusableTokenStream(string p_fieldName, TextReader p_reader)
        {
            return new LowerCaseFilter(_whiteSpaceAnalyzer.ReusableTokenStream(p_fieldName, p_reader));
        }

        public override TokenStream TokenStream(string p_fieldName, TextReader p_reader)
        {
            return new LowerCaseFilter(_whiteSpaceAnalyzer.TokenStream(p_fieldName, p_reader));
        }
    }
}
