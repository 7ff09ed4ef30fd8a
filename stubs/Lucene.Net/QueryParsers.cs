// Stand-in for the Lucene.Net 3.0 query parser (not served here): a 3.0-shaped facade with only
// the members that src/ calls, handing the real work on to Lucene.Net 4.8's classic parser.
extern alias L48;

using System;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Version = Lucene.Net.Util.Version;
using L48Classic = L48::Lucene.Net.QueryParsers.Classic;

namespace Lucene.Net.QueryParsers
{
    public class QueryParser
    {
        private readonly L48Classic.QueryParser _parser;

        public QueryParser(Version p_matchVersion, string p_field, Analyzer p_analyzer)
        {
            _parser = new L48Classic.QueryParser(Lucene.Net.Util.VersionConverter.ToLucene48(p_matchVersion), p_field, p_analyzer.Lucene48Analyzer);
        }

        /// <summary>
        /// Throws ParseException on bad syntax.
        /// </summary>
        public Query Parse(string p_query)
        {
            try
            {
                return new Query(_parser.Parse(p_query));
            }
            catch (L48Classic.ParseException ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Escapes the characters of the query syntax with a backslash.
        /// </summary>
        public static string Escape(string p_text)
        {
            return L48Classic.QueryParserBase.Escape(p_text);
        }
    }

    public class ParseException : Exception
    {
        public ParseException(string p_message, Exception p_inner)
            : base(p_message, p_inner)
        {
        }
    }
}
