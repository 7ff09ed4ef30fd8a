/*
 * A request for ManagementSearch: raw word criteria and company and user codes as strings, which
 * the searcher wraps, plus a scope list passed through unchanged.
 */
using Fenlalio.CommonLibrary.Collections;

namespace GlobalIndex.Library.Search
{
    public class ManagementIndexSearch
    {
        public string AllWords2Search { get; set; }
        public string ExactPhrase2Search { get; set; }
        public string OneOrMoreWords2Search { get; set; }
        public string WordsToExclude2Search { get; set; }

        public string CompanyCode { get; set; }
        public string UserCode { get; set; }

        public CustomList<string> Scope { get; set; }
    }
}
