/*
 * Data holder for one item to index, with every value kept as a string and extra values in
 * AdditionalInfo. Several property names (Data, Scope, Markets, UniqueId, NIEId, CompanyCode)
 * match the GlobalIndexFields cases that GlobalIndexField handles.
 */
namespace GlobalIndex.Library.Index
{
    public class GlobalIndexItem
    {
        #region Public Properties

        public string Data
        {
            get;
            set;
        }

        public string Scope
        {
            get;
            set;
        }

        public string Markets
        {
            get;
            set;
        }

        /// <summary>
        /// Same name as the UniqueId field that GlobalIndexWriter matches as the key when updating
        /// or deleting documents.
        /// </summary>
        public string UniqueId
        {
            get;
            set;
        }

        public string NIEId
        {
            get;
            set;
        }

        public string NIEClassName
        {
            get;
            set;
        }

        public string Reference
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Held as a string; no date parsing happens here.
        /// </summary>
        public string CreationDate
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string State
        {
            get;
            set;
        }

        public string CompanyCode
        {
            get;
            set;
        }

        public string ResponsibleUserName
        {
            get;
            set;
        }

        public string SystemId
        {
            get;
            set;
        }

        public string Package
        {
            get;
            set;
        }

        public string ExternalFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Has no initializer, so it is null until a caller assigns one.
        /// </summary>
        public GlobalIndexItemAdditionalInfo AdditionalInfo
        {
            get;
            set;
        }

        #endregion
    }
}
