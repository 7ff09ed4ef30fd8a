/*
 * Drives the library as a caller would. It builds records with every field filled, writes them
 * with a writer that commits and closes on each call, builds query parameters, and searches with a
 * searcher opened and closed per search. Each helper works on the configured "Index" folder that
 * all test classes share. The assembly attribute turns off parallel runs so that only one test at
 * a time uses that folder and its write lock.
 */
using System;
using System.IO;
using System.Linq;
using GlobalIndex.Library.Index;
using GlobalIndex.Library.Search;
using GlobalIndex.Library.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GlobalIndex.Library.Tests
{
    /// <summary>
    /// Writes records to the configured index and searches it, as a caller does.
    /// </summary>
    internal static class TestIndex
    {
        /// <summary>
        /// Removes the index, for tests that need to start without one.
        /// </summary>
        internal static void Clear()
        {
            // The directory manager is reset after the delete so later writers and searchers start
            // from the folder as it now is.
            if (Directory.Exists("Index"))
            {
                Directory.Delete("Index", true);
            }
            GlobalIndexDirectoryManager.IndexDirectory.ResetIndexDirectory();
        }

        /// <summary>
        /// UniqueId and NIEId both take p_id, and Reference and Description derive from it: "101"
        /// gives "REF-101" and "Record 101", which the writer tests check. Unless overridden, each
        /// record gets market "pt", scope "public", company "C1", user "U1" and search type
        /// GlobalAndManagement.
        /// </summary>
        internal static GlobalIndexDocument Record(string p_id, string p_data, string p_markets = "pt", string p_scope = "public",
            string p_companyCode = "C1", string p_userCodes = "U1", string p_searchType = GlobalIndexSearchType.GlobalAndManagement)
        {
            var document = new GlobalIndexDocument();
            Action<GlobalIndexFields, string> add = (p_field, p_value) => document.AddField(new GlobalIndexField(p_field, p_value));
            add(GlobalIndexFields.UniqueId, p_id);
            add(GlobalIndexFields.NIEId, p_id);
            add(GlobalIndexFields.NIEClassName, "Tender");
            add(GlobalIndexFields.Reference, "REF-" + p_id);
            add(GlobalIndexFields.Description, "Record " + p_id);
            add(GlobalIndexFields.CreationDate, "2026-12-14");
            add(GlobalIndexFields.Type, "T");
            add(GlobalIndexFields.State, "Open");
            add(GlobalIndexFields.Package, "P");
            add(GlobalIndexFields.SystemId, "S");
            add(GlobalIndexFields.UserResponsible, "owner");
            add(GlobalIndexFields.Data, p_data);
            add(GlobalIndexFields.Markets, p_markets);
            add(GlobalIndexFields.Scope, p_scope);
            add(GlobalIndexFields.CompanyCode, p_companyCode);
            add(GlobalIndexFields.UserCodes, p_userCodes);
            add(GlobalIndexFields.GlobalIndexSearchType, p_searchType);
            return document;
        }

        /// <summary>
        /// Stores the records (replacing those with the same UniqueId), commits and closes.
        /// </summary>
        internal static void Write(params GlobalIndexDocument[] p_records)
        {
            // Each call opens and closes its own writer, because only one writer can hold the
            // index's write lock at a time.
            var writer = new GlobalIndexWriter();
            foreach (GlobalIndexDocument record in p_records)
            {
                writer.UpdateDocument(record);
            }
            writer.Commit();
            writer.CloseIndexWriter();
        }

        /// <summary>
        /// The other text criteria are set to empty wrappers rather than left null, so only the
        /// words given here take part. Tests then change single properties.
        /// </summary>
        internal static GlobalIndexQueryParameter Words(string p_allWords)
        {
            return new GlobalIndexQueryParameter
            {
                AllWords2Search = new GlobalIndexStringWrapper(p_allWords),
                ExactPhrase2Search = new GlobalIndexStringWrapper(),
                OneOrMoreWords2Search = new GlobalIndexStringWrapper(),
                WordsToExclude2Search = new GlobalIndexStringWrapper(),
                CompanyCode = new GlobalIndexStringWrapper(),
                UserCode = new GlobalIndexStringWrapper()
            };
        }

        internal static GlobalIndexSearchResult Search(GlobalIndexQueryParameter p_parameters, GlobalIndexSearchMode p_mode = GlobalIndexSearchMode.TopDocs)
        {
            // A new searcher per call sees everything committed so far, and the finally block
            // closes it even when the search throws.
            var searcher = new GlobalIndexSearcher(true);
            try
            {
                return searcher.Search(p_parameters, p_mode);
            }
            finally
            {
                searcher.Close();
            }
        }

        /// <summary>
        /// The NIEIds of the hits, in id order.
        /// </summary>
        internal static string[] Ids(GlobalIndexQueryParameter p_parameters)
        {
            // Sorting compares strings, so hit order does not matter; "1201" sorts before "1203".
            return Search(p_parameters).Results.Select(p_item => p_item.NieId).OrderBy(p_id => p_id).ToArray();
        }
    }
}
