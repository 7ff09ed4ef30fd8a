/*
 * Loads stop-word lists from one XML file per StopWordsLanguage member and serves them from a
 * single shared instance. The constructor loads every language eagerly, and each language's words
 * are also merged into the All table. Lookups return the cached Hashtable itself, keyed and valued
 * by the word, so changes made by a caller affect every later caller.
 */
using System.Collections;
using System.Xml;

using GlobalIndex.Library.Configuration;
using GlobalIndex.Library.Exceptions;
using System.IO;
using System.Collections.Generic;
using System;

namespace GlobalIndex.Library.Util
{
    public class GlobalIndexStopWordsManager
    {
        private static GlobalIndexStopWordsManager _instance;

        Dictionary<StopWordsLanguage, Hashtable> _stopWords;

        public static GlobalIndexStopWordsManager Instance
        {
            get
            {
                // Creation happens on first access without locking. If loading throws, _instance
                // stays null and the next access tries again.
                if (_instance == null)
                    _instance = new GlobalIndexStopWordsManager();
                return _instance;
            }
        }

        private GlobalIndexStopWordsManager()
        {
            _stopWords = new Dictionary<StopWordsLanguage, Hashtable>();
            LoadStopWords();
        }

        /// <summary>
        /// GetStopWords(All) returns the union of every language's words; a language without an
        /// entry throws StopWordLanguageNotAvailableException.
        /// </summary>
        public Hashtable GetStopWords(StopWordsLanguage language)
        {
            if (_stopWords.ContainsKey(language))
                return _stopWords[language];

            throw new StopWordLanguageNotAvailableException(string.Format("The {0} stop words aren't available.", language.ToString()));
        }

        #region Private methods

        private void LoadStopWords()
        {
            // Enum.GetValues orders members by value, so All (0) is added first; the per-language
            // loader writes into the All table and needs it to exist already.
            foreach (StopWordsLanguage stopWord in Enum.GetValues(typeof(StopWordsLanguage)))
            {
                if (stopWord == StopWordsLanguage.All)
                {
                    _stopWords.Add(StopWordsLanguage.All, new Hashtable());
                    continue;
                }
                _stopWords.Add(stopWord, LoadStopWords(stopWord));
            }
        }

        private Hashtable LoadStopWords(StopWordsLanguage stopWordLanguage)
        {
            XmlDocument stopWordsDoc = LoadStopWordDocument(stopWordLanguage);

            Hashtable stopWords = LoadStopWords(stopWordLanguage, stopWordsDoc);

            return stopWords;
        }

        private XmlDocument LoadStopWordDocument(StopWordsLanguage language)
        {
            // The path is the configured directory, a backslash and the member name, e.g.
            // "Es.xml".
            string documentPath = string.Format(@"{0}\{1}.xml", GlobalIndexConfigurationSection.Current.StopWordsLibraryDirectory, language.ToString());
            XmlDocument document = new XmlDocument();

            try
            {
                document.Load(documentPath);
                return document;
            }
            catch (FileNotFoundException)
            {
                // Only a missing file is translated; other load errors, such as a missing
                // directory or malformed XML, propagate unchanged.
                throw new StopWordDocumentNotFoundException(string.Format("Stop Word Document {0}.xml is missing.", language.ToString()));
            }
        }

        private Hashtable LoadStopWords(StopWordsLanguage stopWordLanguage, XmlDocument stopWordsDocument)
        {
            XmlNodeList stopWordElements = stopWordsDocument.GetElementsByTagName("StopWord");
            if (stopWordElements != null && stopWordElements.Count > 0)
            {
                // Every language adds its words into this shared table, so duplicates across
                // languages are stored once.
                Hashtable allStopWords = _stopWords[StopWordsLanguage.All];
                Hashtable stopWords = new Hashtable(stopWordElements.Count);
                string currentStopWord;

                foreach (XmlNode stopWordNode in stopWordElements)
                {
                    currentStopWord = stopWordNode.InnerText;
                    // Words are stored exactly as InnerText returns them, without trimming or case
                    // folding; a repeated word in one file is skipped.
                    if (!stopWords.ContainsKey(currentStopWord))
                        stopWords.Add(currentStopWord, currentStopWord);
                    if (!allStopWords.ContainsKey(currentStopWord))
                        allStopWords.Add(currentStopWord, currentStopWord);
                }
                return stopWords;
            }

            // A file with no StopWord elements aborts loading with StopWordEmptyDocumentException.
            throw new StopWordEmptyDocumentException(string.Format("Stop Word Document {0}.xml is empty.", stopWordLanguage.ToString()));
        }

        #endregion
    }
}
