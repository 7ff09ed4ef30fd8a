/*
 * Search type codes; GlobalAndManagement is both codes separated by a space.
 */
namespace GlobalIndex.Library.Index
{
    public class GlobalIndexSearchType
    {
        public const string Global = "1";
        public const string Management = "2";
        public const string GlobalAndManagement = "1 2";
    }
}
