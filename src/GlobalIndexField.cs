using Lucene.Net.Documents;

namespace GlobalIndex.Library
{
    /// <summary>
    /// One Lucene field whose store, index and term vector options are fixed by the field name.
    /// </summary>
    public class GlobalIndexField
    {
        private Field _field;
        private Field.Index index;
        private Field.Store store;
        private Field.TermVector termVector;

        /// <summary>
        /// Create a <see cref="Lucene.Net.Documents.Field"/> using the passed <see cref="GlobalIndex.Library.GlobalIndexFields"/>.
        /// </summary>
        /// <param name="fieldName">Field name</param>
        public GlobalIndexField(GlobalIndexFields fieldName)
        {
            SetFieldProperties(fieldName);
            _field = new Field(fieldName.ToString(), "", store, index, termVector);
        }

        /// <summary>
        /// Create a <see cref="Lucene.Net.Documents.Field"/> using the passed field name and value.
        /// </summary>
        /// <param name="fieldName">Field name</param>
        /// <param name="fieldValue">Field value</param>
        public GlobalIndexField(GlobalIndexFields fieldName, string fieldValue)
        {
            SetFieldProperties(fieldName);
            _field = new Field(fieldName.ToString(), fieldValue, store, index, termVector);
        }

        /// <summary>
        /// Set the current field properties.
        /// </summary>
        /// <param name="fieldName">Intended field name</param>
        private void SetFieldProperties(GlobalIndexFields fieldName)
        {
            // UniqueId must stay NOT_ANALYZED, because updates and deletes match it as one exact
            // term. Unlisted names are stored only and are not searchable.
            switch (fieldName)
            {
                case GlobalIndexFields.NIEId:

                    store = Field.Store.YES;
                    index = Field.Index.ANALYZED;
                    termVector = Field.TermVector.WITH_POSITIONS_OFFSETS;

                    break;

                case GlobalIndexFields.UniqueId:

                    store = Field.Store.YES;
                    index = Field.Index.NOT_ANALYZED;
                    termVector = Field.TermVector.WITH_POSITIONS_OFFSETS;

                    break;
                
                case GlobalIndexFields.CompanyCode:
                case GlobalIndexFields.UserCodes:

                    store = Field.Store.NO;
                    index = Field.Index.NOT_ANALYZED;
                    termVector = Field.TermVector.NO;

                    break;

                case GlobalIndexFields.Data:
                case GlobalIndexFields.Scope:
                case GlobalIndexFields.Markets:

                    store = Field.Store.NO;
                    index = Field.Index.ANALYZED;
                    termVector = Field.TermVector.WITH_POSITIONS_OFFSETS;

                    break;
                // ANALYZED_NO_NORMS, so values such as "1 2" are split into separate terms without
                // length normalisation.
                case GlobalIndexFields.GlobalIndexSearchType:

                    store = Field.Store.NO;
                    index = Field.Index.ANALYZED_NO_NORMS;
                    termVector = Field.TermVector.NO;

                    break;

                default:

                    store = Field.Store.YES;
                    index = Field.Index.NO;
                    termVector = Field.TermVector.NO;

                    break;
            }
        }

        /// <summary>
        /// Clear the current <see cref="Lucene.Net.Documents.Field"/> value.
        /// </summary>
        public void Clear()
        {
            _field.SetValue("");
        }

        /// <summary>
        /// Append to the current value of the <see cref="Lucene.Net.Documents.Field"/> a new space separated value.
        /// </summary>
        /// <param name="valueToAppend">Value to append</param>
        public void Append(string valueToAppend)
        {
            string value = _field.StringValue + " " + valueToAppend;
            _field.SetValue(value);
        }

        #region Get Methods

        public Field GetField()
        {
            return _field;
        }

        #endregion

        #region Set Methods

        public void SetValue(string newFieldValue)
        {
            _field.SetValue(newFieldValue);
        }

        #endregion
    }
}
