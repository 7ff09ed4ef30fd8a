/*
 * Extra item values: user codes and a search type code, both held as strings.
 */
namespace GlobalIndex.Library.Index
{
    public class GlobalIndexItemAdditionalInfo
    {
        #region Public Properties

        public string UserCodes
        {
            get;
            set;
        }

        public string GlobalIndexSearchType
        {
            get;
            set;
        }

        #endregion
    }
}
