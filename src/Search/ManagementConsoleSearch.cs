/*
 * A request for the console search: a scope list and the NIE ids to look up.
 */
using Fenlalio.CommonLibrary.Collections;

namespace GlobalIndex.Library.Search
{
    public class ManagementConsoleSearch
    {
        public CustomList<string> Scope { get; set; }

        public CustomList<long> NIEIds { get; set; }
    }
}
