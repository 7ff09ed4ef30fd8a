/*
 * Takes a word string and one or more file paths from the command line and turns each file into an
 * indexed document whose id is its argument position. A file that fails to parse or index is
 * reported and skipped, so one bad file does not stop the rest. The writer is committed and closed
 * before the searcher is created. The same words then run once as an all-words global search and
 * once as a management search, each hit is printed, and the searcher is closed.
 */
using System;
using System.IO;
using GlobalIndex.Library;
using GlobalIndex.Library.Index;
using GlobalIndex.Library.Search;
using GlobalIndex.Library.Util;

namespace GlobalIndex.Example
{
    /// <summary>
    /// Indexes the given files, then searches them for the given words:
    /// GlobalIndex.Example.exe "&lt;words&gt;" &lt;file&gt;...
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] p_args)
        {
            // Fewer than two arguments means either the words or every file is missing, so the
            // usage line goes to standard error and exit code 1 marks the misuse.
            if (p_args.Length < 2)
            {
                Console.Error.WriteLine("usage: GlobalIndex.Example.exe \"<words>\" <file>...");
                return 1;
            }

            var writer = new GlobalIndexWriter();
            // The loop starts at 1 because p_args[0] holds the search words, and the position
            // doubles as the document id: the file in p_args[2] gets id "2", so ids stay distinct
            // within one run even when a path is given twice.
            for (int position = 1; position < p_args.Length; position++)
            {
                string file = p_args[position];
                try
                {
                    // This is the extension without its dot, so "report.txt" gives "txt" and a
                    // name without an extension gives an empty string; it feeds both the parser
                    // and the Type field.
                    string extension = Path.GetExtension(file).TrimStart('.');
                    string text = new GlobalIndexDocumentParser(file, extension).ParsedDocumentContent();
                    writer.UpdateDocument(CreateDocument(position.ToString(), file, extension, text));
                }
                catch (Exception ex)
                {
                    // Any failure for this file, from parsing or from indexing, is written to
                    // standard output and the loop goes on with the next file.
                    Console.WriteLine("{0}: {1}", file, ex.Message);
                }
            }
            writer.Commit();
            writer.CloseIndexWriter();

            var searcher = new GlobalIndexSearcher(true);
            // Only AllWords2Search carries text, and every other criterion gets a wrapper built
            // without a value.
            GlobalIndexSearchResult result = searcher.Search(new GlobalIndexQueryParameter
            {
                AllWords2Search = new GlobalIndexStringWrapper(p_args[0]),
                ExactPhrase2Search = new GlobalIndexStringWrapper(),
                OneOrMoreWords2Search = new GlobalIndexStringWrapper(),
                WordsToExclude2Search = new GlobalIndexStringWrapper(),
                CompanyCode = new GlobalIndexStringWrapper(),
                UserCode = new GlobalIndexStringWrapper()
            }, GlobalIndexSearchMode.TopDocs);

            foreach (GlobalIndexSearchResultItem item in result.Results)
            {
                Console.WriteLine("hit: NieId={0} Reference={1} Score={2}", item.NieId, item.Reference, item.Score);
            }
            // The management search gets the same words as plain text and yields NIE ids as
            // strings.
            foreach (string nieId in searcher.ManagementSearch(new ManagementIndexSearch { AllWords2Search = p_args[0] }))
            {
                Console.WriteLine("management: NieId={0}", nieId);
            }
            searcher.Close();
            return 0;
        }

        private static GlobalIndexDocument CreateDocument(string p_id, string p_file, string p_extension, string p_text)
        {
            var document = new GlobalIndexDocument();
            document.AddField(new GlobalIndexField(GlobalIndexFields.UniqueId, p_id));
            document.AddField(new GlobalIndexField(GlobalIndexFields.NIEId, p_id));
            document.AddField(new GlobalIndexField(GlobalIndexFields.Reference, Path.GetFileName(p_file)));
            document.AddField(new GlobalIndexField(GlobalIndexFields.Description, Path.GetFullPath(p_file)));
            // The file's last write time, not its creation time, fills CreationDate, as a
            // year-month-day string.
            document.AddField(new GlobalIndexField(GlobalIndexFields.CreationDate, File.GetLastWriteTime(p_file).ToString("yyyy-MM-dd")));
            document.AddField(new GlobalIndexField(GlobalIndexFields.Type, p_extension));
            document.AddField(new GlobalIndexField(GlobalIndexFields.State, string.Empty));
            document.AddField(new GlobalIndexField(GlobalIndexFields.Package, string.Empty));
            document.AddField(new GlobalIndexField(GlobalIndexFields.NIEClassName, "File"));
            document.AddField(new GlobalIndexField(GlobalIndexFields.SystemId, string.Empty));
            document.AddField(new GlobalIndexField(GlobalIndexFields.UserResponsible, string.Empty));
            document.AddField(new GlobalIndexField(GlobalIndexFields.Data, p_text));
            // The search type is GlobalAndManagement, and Main runs both a global and a management
            // search.
            document.AddField(new GlobalIndexField(GlobalIndexFields.GlobalIndexSearchType, GlobalIndexSearchType.GlobalAndManagement));
            return document;
        }
    }
}
