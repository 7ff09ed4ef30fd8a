// Stand-in for the Lucene.Net 3.0 store API (not served here): a 3.0-shaped facade with only the
// members that src/ calls, handing the real work on to Lucene.Net 4.8.
extern alias L48;

using System.IO;
using L48Store = L48::Lucene.Net.Store;

namespace Lucene.Net.Store
{
    public abstract class Directory
    {
        internal L48Store.Directory Lucene48Directory { get; set; }

        public override string ToString()
        {
            return Lucene48Directory.ToString();
        }
    }

    public sealed class FSDirectory : Directory
    {
        private FSDirectory(L48Store.Directory p_directory)
        {
            Lucene48Directory = p_directory;
        }

        public static FSDirectory Open(DirectoryInfo p_path)
        {
            return new FSDirectory(L48Store.FSDirectory.Open(p_path));
        }
    }

    /// <summary>
    /// Another writer holds the index's write lock.
    /// </summary>
    public class LockObtainFailedException : IOException
    {
        public LockObtainFailedException(string p_message, System.Exception p_inner)
            : base(p_message, p_inner)
        {
        }
    }
}
