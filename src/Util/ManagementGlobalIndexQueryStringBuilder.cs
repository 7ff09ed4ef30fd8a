/*
 * Builds the same query as its base but sets IsGlobalSearch to false, so the final clause selects
 * the Management search type.
 */
using GlobalIndex.Library.Search;

namespace GlobalIndex.Library.Util
{
    public class ManagementGlobalIndexQueryStringBuilder : GlobalIndexQueryStringBuilder
    {
        public ManagementGlobalIndexQueryStringBuilder(GlobalIndexQueryParameter queryParameter) : base(queryParameter)
        {
        }

        public override bool IsGlobalSearch
        {
            get { return false; }
        }
    }
}
