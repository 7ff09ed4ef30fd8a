// Stand-in for the Lucene.Net 3.0 document API (not served here): a 3.0-shaped facade with only
// the members that src/ calls, handing the real work on to Lucene.Net 4.8.
extern alias L48;

using System;
using L48Documents = L48::Lucene.Net.Documents;

namespace Lucene.Net.Documents
{
    /// <summary>
    /// Wraps Lucene.Net 4.8 documents and fields behind 3.0-style classes. Each wrapper holds the
    /// 4.8 object and forwards calls to it. The 3.0 option enums are turned into their 4.8
    /// counterparts by parsing the member name.
    /// </summary>
    public sealed class Document
    {
        internal readonly L48Documents.Document Lucene48Document;

        public Document()
            : this(new L48Documents.Document())
        {
        }

        internal Document(L48Documents.Document p_document)
        {
            Lucene48Document = p_document;
        }

        public void Add(Field p_field)
        {
            Lucene48Document.Add(p_field.Lucene48Field);
        }

        /// <summary>
        /// Returns null when the document has no field with this name.
        /// </summary>
        public Field GetField(string p_name)
        {
            var field = Lucene48Document.GetField(p_name) as L48Documents.Field;
            return field == null ? null : new Field(field);
        }
    }

    public sealed class Field
    {
        public enum Store
        {
            YES,
            NO
        }

        public enum Index
        {
            NO,
            ANALYZED,
            NOT_ANALYZED,
            ANALYZED_NO_NORMS
        }

        public enum TermVector
        {
            NO,
            WITH_POSITIONS_OFFSETS
        }

        internal readonly L48Documents.Field Lucene48Field;

#pragma warning disable 618 // 4.8 keeps the 3.x options as obsolete; they give the same field types
        public Field(string p_name, string p_value, Store p_store, Index p_index, TermVector p_termVector)
        {
            Lucene48Field = new L48Documents.Field(p_name, p_value,
                ToLucene48<L48Documents.Field.Store>(p_store),
                ToLucene48<L48Documents.Field.Index>(p_index),
                ToLucene48<L48Documents.Field.TermVector>(p_termVector));
        }
#pragma warning restore 618

        internal Field(L48Documents.Field p_field)
        {
            Lucene48Field = p_field;
        }

        public string StringValue
        {
            get { return Lucene48Field.GetStringValue(); }
        }

        public void SetValue(string p_value)
        {
            Lucene48Field.SetStringValue(p_value);
        }

        private static T ToLucene48<T>(Enum p_value)
        {
            return (T)Enum.Parse(typeof(T), p_value.ToString());
        }
    }
}
