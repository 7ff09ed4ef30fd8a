// Stand-in for the maker's common library (not served here): the list type and the log helper
// that src/ calls, written from those callers.
using System;
using System.Collections.Generic;

namespace Fenlalio.CommonLibrary.Collections
{
    /// <summary>
    /// A plain list; callers use Count, collection initialisers and IList&lt;T&gt;.
    /// </summary>
    public class CustomList<T> : List<T>
    {
    }
}

namespace Fenlalio.CommonLibrary.Helpers
{
    /// <summary>
    /// Writes log messages to standard error.
    /// </summary>
    public sealed class LogHelper
    {
        private static readonly LogHelper _instance = new LogHelper();

        public static LogHelper Instance
        {
            get { return _instance; }
        }

        public void Error(string p_message)
        {
            Console.Error.WriteLine("ERROR: " + p_message);
        }
    }
}
