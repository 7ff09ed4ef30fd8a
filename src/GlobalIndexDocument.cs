/*
 * Wraps a Lucene Document for the writer. AddField appends the Field built by a GlobalIndexField;
 * GetField looks a field up by the enum value's name, the same name GlobalIndexField gives it, and
 * returns null when the document has none.
 */
using GlobalIndex.Library.Exceptions;
using Lucene.Net.Documents;
using System;

namespace GlobalIndex.Library
{
    public class GlobalIndexDocument
    {
        private Document _document;


        public GlobalIndexDocument()
        {
            this._document = new Document();
        }

        public GlobalIndexDocument(Document document)
        {
            this._document = document;
        }


        public bool AddField(GlobalIndexField field)
        {
            try
            {
                _document.Add(field.GetField());
                return true;
            }
            catch (Exception ex)
            {
                throw new ToDoException(string.Format("GlobalIndexDocument.AddField : {0}", ex.Message));
            }
        }

        public Document GetDocument()
        {
            return _document;
        }

        public Field GetField(GlobalIndexFields fieldName)
        {
            return _document.GetField(fieldName.ToString());
        }

    }
}
