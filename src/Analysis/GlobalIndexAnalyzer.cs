/*
 * Supplies the library's analyzers and a helper that turns a phrase into its list of terms. Two
 * analyzers are static and shared by all callers: the default, a CustomStandardAnalyzer for Lucene
 * 3.0, and a WhitespaceAnalyzer. Every instance returns the default analyzer from GetAnalyzer, and
 * GlobalIndexWriter indexes with it. The GetTermsAnalyzed overloads all funnel into the
 * two-argument version.
 */
using System.Collections;
using Lucene.Net.Analysis;
using System;
using System.IO;
using Lucene.Net.Util;
using System.Collections.Generic;
using GlobalIndex.Library.Analysis;
using GlobalIndex.Library.Exceptions;
using Lucene.Net.Analysis.Tokenattributes;
using GlobalIndex.Library.Util;
using Fenlalio.CommonLibrary.Helpers;
using Lucene.Net.Analysis.Standard;


namespace GlobalIndex.Library.Analysis
{
    public class GlobalIndexAnalyzer
    {
        private readonly static Analyzer _defaultAnalyzer = new CustomStandardAnalyzer(Lucene.Net.Util.Version.LUCENE_30);
        private readonly static WhitespaceAnalyzer _whiteSpaceAnalyzer = new WhitespaceAnalyzer();
        private Analyzer _textAnalyzer;

        public GlobalIndexAnalyzer()
            : this(StopWordsLanguage.All)
        {
        }

        public GlobalIndexAnalyzer(StopWordsLanguage language)
        {
            // Every constructor ends here and assigns the shared static default analyzer.
            _textAnalyzer = _defaultAnalyzer;
        }

        public static WhitespaceAnalyzer WhiteSpaceAnalyzer
        {
            get { return _whiteSpaceAnalyzer; }
        }

        public static Analyzer DefaultAnalyzer
        {
            get { return _defaultAnalyzer; }
        }

        private static Hashtable GetStopWords(StopWordsLanguage language)
        {
            GlobalIndexStopWordsManager manager
                = GlobalIndexStopWordsManager.Instance;

            try
            {
                return manager.GetStopWords(language);
            }
            catch (StopWordLanguageNotAvailableException ex)
            {
                throw new ToDoException(string.Format("GlobalIndexAnalyzer : {0}", ex.Message));
            }
            catch (StopWordEmptyDocumentException ex)
            {
                throw new ToDoException(string.Format("GlobalIndexAnalyzer : {0}", ex.Message));
            }
        }


        /// <summary>
        /// Reads a phrase and get all frase terms analyzed by <see cref="Lucene.Net.Analysis.WhitespaceAnalyzer"/>.
        /// </summary>
        /// <param name="p_phrase">Phrase to analyzer</param>
        /// <returns>Phrase terms analyzed</returns>
        public static LinkedList<string> GetTermsAnalyzedByWhitespaceAnalyzer(string p_phrase)
        {
            // Splits only on whitespace and keeps case: "Foo-Bar baz" gives "Foo-Bar" and "baz".
            return GlobalIndexAnalyzer.GetTermsAnalyzed(p_phrase, GlobalIndexAnalyzer.WhiteSpaceAnalyzer);
        }

        /// <summary>
        /// Reads a phrase and gets all frase terms analyzed by <see cref="GlobalIndex.Library.Analysis.GlobalIndexAnalyzer.DefaultAnalyzer"/>.
        /// </summary>
        /// <param name="p_phrase">Phrase to analyzer</param>
        /// <returns>Phrase terms analyzed</returns>
        public static LinkedList<string> GetTermsAnalyzed(string p_phrase)
        {
            return GlobalIndexAnalyzer.GetTermsAnalyzed(p_phrase, GlobalIndexAnalyzer.DefaultAnalyzer);
        }

        /// <summary>
        /// Reads a phrase and gets all phrase terms tokenized by the passed analyzer.
        /// </summary>
        /// <param name="p_phrase">Phrase to analyzer</param>
        /// <param name="p_analyzer">Analyzer to use</param>
        /// <returns>Phrase terms analyzed</returns>
        public static LinkedList<string> GetTermsAnalyzed(string p_phrase, Analyzer p_analyzer)
        {
            LinkedList<string> terms = new LinkedList<string>();
            // The field name only matters to analyzers that tokenize differently per field.
            TokenStream tokenStream = p_analyzer.TokenStream("contents", new StringReader(p_phrase));
            // The attribute is fetched once; each IncrementToken call refills that same instance,
            // so Term has to be read inside the loop.
            ITermAttribute termAttb = tokenStream.GetAttribute<ITermAttribute>();

            while (tokenStream.IncrementToken())
            {
                terms.AddLast(termAttb.Term);
            }

            // Empty input, or input made only of removed tokens, returns an empty list rather than
            // null.
            return terms;
        }


        public Analyzer GetAnalyzer()
        {
            return this._textAnalyzer;
        }

    }
}
