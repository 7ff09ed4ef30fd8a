// Stand-in for the Lucene.Net 3.0 analysis API (not served here): a 3.0-shaped facade with only
// the members that src/ calls, handing the real work on to Lucene.Net 4.8.
extern alias L48;

using System.IO;
using Lucene.Net.Analysis.Tokenattributes;
using Lucene.Net.Util;
using L48Analysis = L48::Lucene.Net.Analysis;
using L48Attributes = L48::Lucene.Net.Analysis.TokenAttributes;
using L48Core = L48::Lucene.Net.Analysis.Core;
using L48Standard = L48::Lucene.Net.Analysis.Standard;
using L48Util = L48::Lucene.Net.Analysis.Util;
using LuceneVersion = L48::Lucene.Net.Util.LuceneVersion;

namespace Lucene.Net.Util
{
    /// <summary>
    /// The compatibility versions that the callers ask for.
    /// </summary>
    public enum Version
    {
        LUCENE_29,
        LUCENE_30
    }

    internal static class VersionConverter
    {
        /// <summary>
        /// 4.8 knows no version before 3.0, whose behaviour 2.9 shares for what the callers use.
        /// </summary>
        internal static LuceneVersion ToLucene48(Version p_version)
        {
#pragma warning disable 618 // the 3.0 version is obsolete in 4.8, and still selects the 3.0 behaviour
            return LuceneVersion.LUCENE_30;
#pragma warning restore 618
        }
    }
}

namespace Lucene.Net.Analysis.Tokenattributes
{
    public interface ITermAttribute
    {
        string Term { get; }

        void SetTermBuffer(string p_buffer, int p_offset, int p_length);
    }

    public interface IOffsetAttribute
    {
        int StartOffset { get; }

        void SetOffset(int p_startOffset, int p_endOffset);
    }

    public interface IPositionIncrementAttribute
    {
        int PositionIncrement { get; set; }
    }

    /// <summary>
    /// Empty in this stub, whereas Lucene.Net 3.0's ITypeAttribute has a Type property; here the
    /// type lives only on the shared TokenAttributes object.
    /// </summary>
    public interface ITypeAttribute
    {
    }
}

namespace Lucene.Net.Analysis
{
    /// <summary>
    /// The one set of attributes that a token source and all the filters over it share.
    /// </summary>
    internal sealed class TokenAttributes : ITermAttribute, IOffsetAttribute, IPositionIncrementAttribute, ITypeAttribute
    {
        public string Term { get; private set; }

        public int StartOffset { get; private set; }

        public int EndOffset { get; private set; }

        public int PositionIncrement { get; set; }

        public string Type { get; set; }

        public void SetTermBuffer(string p_buffer, int p_offset, int p_length)
        {
            Term = p_buffer.Substring(p_offset, p_length);
        }

        public void SetOffset(int p_startOffset, int p_endOffset)
        {
            StartOffset = p_startOffset;
            EndOffset = p_endOffset;
        }
    }

    /// <summary>
    /// Unlike Lucene.Net 3.0, whose TokenStream also has Reset, End and Close, this stub exposes
    /// only IncrementToken; the token sources here reset, end and dispose their 4.8 stream
    /// themselves.
    /// </summary>
    public abstract class TokenStream
    {
        internal readonly TokenAttributes Attributes;

        protected TokenStream()
        {
            Attributes = new TokenAttributes();
        }

        /// <summary>
        /// A filter shares the attributes of its input.
        /// </summary>
        protected TokenStream(TokenStream p_input)
        {
            Attributes = p_input.Attributes;
        }

        public T AddAttribute<T>()
        {
            return (T)(object)Attributes;
        }

        /// <summary>
        /// This returns the single shared TokenAttributes object cast to T without checking that
        /// the attribute was added, where Lucene.Net 3.0 throws ArgumentException. An interface
        /// that TokenAttributes does not implement fails the cast with InvalidCastException.
        /// </summary>
        public T GetAttribute<T>()
        {
            return (T)(object)Attributes;
        }

        public abstract bool IncrementToken();
    }

    public abstract class TokenFilter : TokenStream
    {
        protected TokenStream input;

        protected TokenFilter(TokenStream p_input)
            : base(p_input)
        {
            input = p_input;
        }
    }

    public sealed class LowerCaseFilter : TokenFilter
    {
        public LowerCaseFilter(TokenStream p_input)
            : base(p_input)
        {
        }

        public override bool IncrementToken()
        {
            if (!input.IncrementToken())
            {
                return false;
            }

            string term = Attributes.Term.ToLowerInvariant();
            Attributes.SetTermBuffer(term, 0, term.Length);
            return true;
        }
    }

    public abstract class Analyzer
    {
        private L48Analysis.Analyzer _lucene48Analyzer;

        public abstract TokenStream TokenStream(string p_fieldName, TextReader p_reader);

        public virtual TokenStream ReusableTokenStream(string p_fieldName, TextReader p_reader)
        {
            return TokenStream(p_fieldName, p_reader);
        }

        /// <summary>
        /// This analyzer as a 4.8 analyzer, for the index writer and the query parser.
        /// </summary>
        internal L48Analysis.Analyzer Lucene48Analyzer
        {
            get { return _lucene48Analyzer ?? (_lucene48Analyzer = new Lucene48Analyzer(this)); }
        }
    }

    public sealed class WhitespaceAnalyzer : Analyzer
    {
        public override TokenStream TokenStream(string p_fieldName, TextReader p_reader)
        {
            return new Lucene48TokenSource(new L48Core.WhitespaceTokenizer(LuceneVersion.LUCENE_48, p_reader));
        }
    }

    /// <summary>
    /// A token source that pulls its tokens from a 4.8 stream: it resets the stream before the first
    /// token and ends and disposes it after the last, so its consumer calls neither.
    /// </summary>
    internal sealed class Lucene48TokenSource : TokenStream
    {
        private L48Analysis.TokenStream _stream;
        private bool _started;
        private readonly L48Attributes.ICharTermAttribute _termAttribute;
        private readonly L48Attributes.IOffsetAttribute _offsetAttribute;
        private readonly L48Attributes.IPositionIncrementAttribute _positionIncrementAttribute;
        private readonly L48Attributes.ITypeAttribute _typeAttribute;

        internal Lucene48TokenSource(L48Analysis.TokenStream p_stream)
        {
            _stream = p_stream;
            _termAttribute = p_stream.AddAttribute<L48Attributes.ICharTermAttribute>();
            _offsetAttribute = p_stream.AddAttribute<L48Attributes.IOffsetAttribute>();
            _positionIncrementAttribute = p_stream.AddAttribute<L48Attributes.IPositionIncrementAttribute>();
            _typeAttribute = p_stream.AddAttribute<L48Attributes.ITypeAttribute>();
        }

        public override bool IncrementToken()
        {
            if (_stream == null)
            {
                return false;
            }

            if (!_started)
            {
                _stream.Reset();
                _started = true;
            }

            if (_stream.IncrementToken())
            {
                string term = _termAttribute.ToString();
                Attributes.SetTermBuffer(term, 0, term.Length);
                Attributes.SetOffset(_offsetAttribute.StartOffset, _offsetAttribute.EndOffset);
                Attributes.PositionIncrement = _positionIncrementAttribute.PositionIncrement;
                Attributes.Type = _typeAttribute.Type;
                return true;
            }

            _stream.End();
            _stream.Dispose();
            _stream = null;
            return false;
        }
    }

    /// <summary>
    /// A 4.8 analyzer whose tokens come from a facade analyzer's ReusableTokenStream.
    /// </summary>
    internal sealed class Lucene48Analyzer : L48Analysis.Analyzer
    {
        private readonly Analyzer _analyzer;

        internal Lucene48Analyzer(Analyzer p_analyzer)
            : base(PER_FIELD_REUSE_STRATEGY)
        {
            _analyzer = p_analyzer;
        }

        protected override L48Analysis.TokenStreamComponents CreateComponents(string p_fieldName, TextReader p_reader)
        {
            return new L48Analysis.TokenStreamComponents(new FacadeTokenizer(_analyzer, p_fieldName, p_reader));
        }

        private sealed class FacadeTokenizer : L48Analysis.Tokenizer
        {
            private readonly Analyzer _analyzer;
            private readonly string _fieldName;
            private readonly L48Attributes.ICharTermAttribute _termAttribute;
            private readonly L48Attributes.IOffsetAttribute _offsetAttribute;
            private readonly L48Attributes.IPositionIncrementAttribute _positionIncrementAttribute;
            private readonly L48Attributes.ITypeAttribute _typeAttribute;
            private TokenStream _tokenStream;
            private int _finalOffset;

            internal FacadeTokenizer(Analyzer p_analyzer, string p_fieldName, TextReader p_reader)
                : base(p_reader)
            {
                _analyzer = p_analyzer;
                _fieldName = p_fieldName;
                _termAttribute = AddAttribute<L48Attributes.ICharTermAttribute>();
                _offsetAttribute = AddAttribute<L48Attributes.IOffsetAttribute>();
                _positionIncrementAttribute = AddAttribute<L48Attributes.IPositionIncrementAttribute>();
                _typeAttribute = AddAttribute<L48Attributes.ITypeAttribute>();
            }

            public override void Reset()
            {
                base.Reset();
                _tokenStream = _analyzer.ReusableTokenStream(_fieldName, m_input);
                _finalOffset = 0;
            }

            public override bool IncrementToken()
            {
                ClearAttributes();

                if (!_tokenStream.IncrementToken())
                {
                    return false;
                }

                TokenAttributes attributes = _tokenStream.Attributes;
                _termAttribute.SetEmpty().Append(attributes.Term);
                _offsetAttribute.SetOffset(CorrectOffset(attributes.StartOffset), CorrectOffset(attributes.EndOffset));
                _positionIncrementAttribute.PositionIncrement = attributes.PositionIncrement;
                _typeAttribute.Type = attributes.Type;
                _finalOffset = attributes.EndOffset;
                return true;
            }

            public override void End()
            {
                base.End();
                _offsetAttribute.SetOffset(CorrectOffset(_finalOffset), CorrectOffset(_finalOffset));
            }
        }
    }
}

namespace Lucene.Net.Analysis.Standard
{
    /// <summary>
    /// The 3.0 standard chain: the classic tokenizer grammar, standard filter, lower case and stop
    /// words (English unless others are given).
    /// </summary>
    public class StandardAnalyzer : Analyzer
    {
        private readonly LuceneVersion _matchVersion;
        private readonly L48Util.CharArraySet _stopWords;

        public StandardAnalyzer(Version p_matchVersion)
        {
            _matchVersion = VersionConverter.ToLucene48(p_matchVersion);
            _stopWords = L48Standard.StandardAnalyzer.STOP_WORDS_SET;
        }

        public StandardAnalyzer(Version p_matchVersion, FileInfo p_stopwords)
            : this(p_matchVersion, p_stopwords.OpenText())
        {
        }

        /// <summary>
        /// Reads one stop word a line, and closes the reader.
        /// </summary>
        public StandardAnalyzer(Version p_matchVersion, TextReader p_stopwords)
        {
            _matchVersion = VersionConverter.ToLucene48(p_matchVersion);
            _stopWords = L48Util.WordlistLoader.GetWordSet(p_stopwords, _matchVersion);
        }

        public override TokenStream TokenStream(string p_fieldName, TextReader p_reader)
        {
            L48Analysis.TokenStream stream = new L48Standard.StandardTokenizer(_matchVersion, p_reader);
            stream = new L48Standard.StandardFilter(_matchVersion, stream);
            stream = new L48Core.LowerCaseFilter(_matchVersion, stream);
            stream = new L48Core.StopFilter(_matchVersion, stream, _stopWords);
            return new Lucene48TokenSource(stream);
        }
    }
}
