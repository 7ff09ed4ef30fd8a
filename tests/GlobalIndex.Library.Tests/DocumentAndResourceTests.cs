/*
 * Checks the supporting parts of the library: parsing documents by extension, the stop-word lists,
 * event logging from exceptions, the read-only index reader, the service monitor and the
 * configuration section. Several tests touch state shared by the whole process, such as the
 * "Index" folder, an environment variable and the singleton stop-word manager. They depend on the
 * assembly-wide setting that turns off parallel test runs. The missing stop-words case runs in a
 * separate AppDomain that reads its own configuration file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GlobalIndex.Library.Configuration;
using GlobalIndex.Library.Exceptions;
using GlobalIndex.Library.Reader;
using GlobalIndex.Library.Threading;
using GlobalIndex.Library.Util;
using Lucene.Net.Index;
using Xunit;

namespace GlobalIndex.Library.Tests
{
    public class DocumentAndResourceTests
    {
        /// <summary>
        /// Parses a file from the Fixtures folder and splits the text on any whitespace, dropping
        /// empty entries. The assertions therefore compare words only, whatever separators join
        /// paragraphs or pages.
        /// </summary>
        private static string[] Words(string p_file, string p_extension)
        {
            string text = new GlobalIndexDocumentParser(Path.Combine("Fixtures", p_file), p_extension).ParsedDocumentContent();
            // A null separator array makes Split break on every whitespace character.
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void XmlPdfAndDocFilesParseToTheirWordsApart()
        {
            Assert.Equal(new[] { "alpha", "beta" }, Words("record.xml", "xml"));
            Assert.Equal(new[] { "alpha", "beta" }, Words("paragraphs.pdf", "pdf"));
            Assert.Equal(new[] { "alpha", "beta" }, Words("paragraphs.doc", "doc"));
            // The extension check happens in the constructor and is case-sensitive: "pdf" is
            // accepted but "PDF" is refused, and so is "txt".
            Assert.Throws<DocumentExtensionNotSupportedException>(() => new GlobalIndexDocumentParser("paragraphs.pdf", "PDF"));
            Assert.Throws<DocumentExtensionNotSupportedException>(() => new GlobalIndexDocumentParser("notes.txt", "txt"));
        }

        [Fact]
        public void DocxParagraphsAreSeparatedByWhitespace()
        {
            Assert.Equal(new[] { "alpha", "beta" }, Words("paragraphs.docx", "docx"));
        }

        [Fact]
        public void StopWordsComeFromTheLanguageFilesAndAllIsTheirUnion()
        {
            GlobalIndexStopWordsManager manager = GlobalIndexStopWordsManager.Instance;

            // The English list holds "the" but not "pero", a word from another language file,
            // while All must hold words from every language file.
            Assert.True(manager.GetStopWords(StopWordsLanguage.En).ContainsKey("the"));
            Assert.False(manager.GetStopWords(StopWordsLanguage.En).ContainsKey("pero"));
            Assert.True(new[] { "the", "pero", "nao" }.All(manager.GetStopWords(StopWordsLanguage.All).ContainsKey));
        }

        [Fact]
        public void StopWordsFolderWithoutTheFilesGivesDocumentNotFound()
        {
            // Copies the test configuration into a fresh temp folder, with
            // stopWordsLibraryDirectory pointed at that same folder, which has no stop-word files.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string config = Path.Combine(folder, "test.config");
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
                .Replace("stopWordsLibraryDirectory=\"StopWords\"", "stopWordsLibraryDirectory=\"" + folder + "\""));
            // The new domain reads the edited configuration file and gets its own
            // GlobalIndexStopWordsManager instance. The instance in this domain is not touched.
            AppDomain domain = AppDomain.CreateDomain("stop words", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config
            });
            try
            {
                // The callback runs inside the other domain, so its outcome comes back as a string
                // in that domain's data slot. If nothing was thrown the slot stays unset and the
                // assertion fails.
                domain.DoCallBack(LoadStopWords);
                Assert.Equal(typeof(StopWordDocumentNotFoundException).Name, domain.GetData("exception"));
            }
            finally
            {
                // Runs even when the assertion fails, so neither the extra domain nor the temp
                // folder is left behind.
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }

        private static void LoadStopWords()
        {
            try
            {
                GlobalIndexStopWordsManager.Instance.GetStopWords(StopWordsLanguage.En);
            }
            catch (Exception ex)
            {
                // Only the type name is stored, a plain string that the calling domain can read
                // with GetData.
                AppDomain.CurrentDomain.SetData("exception", ex.GetType().Name);
            }
        }

        [Fact]
        public void ExceptionWithASourceWritesAnEventLogEntry()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Under Mono, this variable picks the local file-based event log kept under the given
            // folder, so the entry can be found by reading files.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            try
            {
                // Nothing else is called: the test expects the constructor to write the message as
                // an event log entry.
                new DocumentExtensionNotSupportedException("event log entry 4711");

                Assert.Contains(Directory.GetFiles(folder, "*", SearchOption.AllDirectories),
                    p_file => File.ReadAllText(p_file).Contains("event log entry 4711"));
            }
            finally
            {
                // Cleared so later tests in the same process use the default event log again.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReaderReadsStoredDocumentsRefusesDeletesAndReopensOnChange()
        {
            // Starts from an empty index so document numbers are known: the first record written
            // is document 0 and the next is document 1.
            TestIndex.Clear();
            TestIndex.Write(TestIndex.Record("1501", "reader lemur"));
            var reader = new GlobalIndexReader();

            Assert.Equal("1501", new GlobalIndexDocument(reader.GetDocument(0)).GetField(GlobalIndexFields.NIEId).StringValue);
            Assert.Throws<NotSupportedException>(() => reader.DeleteDocument(new Term(GlobalIndexFields.UniqueId.ToString(), "1501")));
            Assert.True(reader.IsCurrent());

            // A commit by a writer makes the open reader stale. IsCurrent stays false until ReOpen
            // loads the new state, after which document 1 exists.
            TestIndex.Write(TestIndex.Record("1502", "reader lemur"));
            Assert.False(reader.IsCurrent());
            reader.ReOpen();
            Assert.Equal("1502", new GlobalIndexDocument(reader.GetDocument(1)).GetField(GlobalIndexFields.NIEId).StringValue);
            reader.Close();
        }

        [Fact]
        public void MonitorStopWaitsForEnteredWorkOrTimesOut()
        {
            // Enter succeeds only after Start. Stop waits up to the given milliseconds for each
            // entered caller to Exit. The worker exits after about 200 ms, well within 5000, so
            // Stop returns true, and Enter then returns false.
            var monitor = new IndexServiceMonitor();
            monitor.Start();
            Assert.True(monitor.Enter());
            var worker = new Thread(() => { Thread.Sleep(200); monitor.Exit(); });
            worker.Start();

            Assert.True(monitor.Stop(5000));
            Assert.False(monitor.Enter());
            worker.Join();

            // With an Enter never matched by an Exit, Stop gives up after 100 ms and returns
            // false.
            var stuck = new IndexServiceMonitor();
            stuck.Start();
            stuck.Enter();
            Assert.False(stuck.Stop(100));
        }

        [Fact]
        public void ConfigurationHoldsTheCallersValuesAndDefaults()
        {
            // The first three values must match the test configuration file;
            // StopWordsLibraryDirectory is the attribute the AppDomain test rewrites.
            GlobalIndexConfigurationSection configuration = GlobalIndexConfigurationSection.Current;

            Assert.Equal("Index", configuration.IndexDirectory);
            Assert.Equal("StopWords", configuration.StopWordsLibraryDirectory);
            Assert.Equal("GlobalIndexAgentManager", configuration.EventLogAgentManagerSourceName);
            Assert.Equal(1000, configuration.CommitPeriod);
        }
    }
}
