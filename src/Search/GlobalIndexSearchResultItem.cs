/*
 * A plain data holder for one search hit: text values such as id, reference, description and
 * state, plus a float score. Nothing is validated, and every field starts as null or zero.
 */
namespace GlobalIndex.Library.Search
{
    /// <summary>
    /// The getters and setters add no logic, so a consumer sees exactly what the producer stored,
    /// including null.
    /// </summary>
    public class GlobalIndexSearchResultItem
    {
        #region Private Data Members
        /// <summary>
        /// Kept as text, whereas GlobalIndexQueryParameter.NIEIds holds the same kind of id as a
        /// long, so comparing the two needs a conversion.
        /// </summary>
        private string _nieId;
        private string _reference;
        private string _from;
        private string _description;
        /// <summary>
        /// Stored as a string, not a DateTime. No format is enforced, so sorting or comparing by it
        /// works on the text.
        /// </summary>
        private string _creationDate;
        private string _type;
        private string _state;
        private string _nieClassName;
        private string _package;
        /// <summary>
        /// The only non-string field; it stays 0 when never set.
        /// </summary>
        private float _score;
        private string _systemId;
        private string _userResponsible;
        #endregion Private Data Members

        #region Public Properties
        public string NieId
        {
            get { return _nieId; }
            set { _nieId = value; }
        }

        public string NieClassName
        {
            get { return _nieClassName; }
            set { _nieClassName = value; }
        }

        public string Package
        {
            get { return _package; }
            set { _package = value; }
        }

        public float Score
        {
            get { return _score; }
            set { _score = value; }
        }

        public string Reference
        {
            get { return _reference; }
            set { _reference = value; }
        }

        public string From
        {
            get { return _from; }
            set { _from = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string SystemId
        {
            get { return _systemId; }
            set { _systemId = value; }
        }

        public string UserResponsible
        {
            get { return _userResponsible; }
            set { _userResponsible = value; }
        }

        #endregion Public Properties
    }
}
