using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using DocumentFormat.OpenXml.Packaging;
using GlobalIndex.Library.Exceptions;
using org.pdfbox.pdmodel;
using org.pdfbox.util;

namespace GlobalIndex.Library.Util
{
    /// <summary>
    /// Extracts plain text from a file for indexing, with the parser chosen by its extension.
    /// </summary>
    public class GlobalIndexDocumentParser
    {
        private string _filePath;
        private SupportedExtensions _fileExtension; 

        public SupportedExtensions FileExtension
        {
            get
            {
                return _fileExtension;
            }
        }

        /// <summary>
        /// The extension must be given without the dot and in lowercase, for example "pdf";
        /// anything else throws DocumentExtensionNotSupportedException.
        /// </summary>
        public GlobalIndexDocumentParser(string filePath, string fileExtension)
        {
            _fileExtension = CheckDocumentExtension(fileExtension);
            if (_fileExtension != SupportedExtensions.notSupported)
            {
                _filePath = filePath;
            }
            else
            {
                throw new DocumentExtensionNotSupportedException(filePath);
            }
        }


        public String ParsedDocumentContent()
        {
            string contentDoc = string.Empty;

            contentDoc = GetDocumentContent();

            return contentDoc;
        }

        #region Private Methods
        private string GetDocumentContent()
        {
            string ret = string.Empty;
            switch (_fileExtension)
            {
                case SupportedExtensions.pdf:
                    ret = PdfParser();
                    break;
                case SupportedExtensions.xml:
                    ret = XmlParser();
                    break;
                case SupportedExtensions.doc:
                    ret = DocParser();
                    break;
                case SupportedExtensions.docx:
                    ret = DocXParser();
                    break;
            }
            
            return ret;
        }

        private string PdfParser()
        {
            string contentDoc = string.Empty;

            // The loaded PDDocument is never closed here.
            PDDocument pdfDocument = PDDocument.load(_filePath);
            PDFTextStripper stripper = new PDFTextStripper();
            contentDoc = stripper.getText(pdfDocument);

            return contentDoc;
        }

        private string XmlParser()
        {
            try
            {
                string contentDoc = string.Empty;
                XmlDocument xDocument = new XmlDocument();
                // With no resolver set, external DTDs and entities are not fetched while the file
                // loads.
                xDocument.XmlResolver = null;
                xDocument.Load(_filePath);
                // The text from each top-level node is followed by a space.
                contentDoc = XmlParser(xDocument.ChildNodes);

                return contentDoc;
            }
            catch (Exception ex)
            {
                throw new ToDoException(string.Format("GlobalIndexDocumentParser.XmlParser : {0}",ex.Message));
            }
            
        }

        private string XmlParser(XmlNodeList documentNodes)
        {
            StringBuilder content = new StringBuilder();
                
            foreach (XmlNode documentNode in documentNodes)
            {
                content.Append(XmlParser(documentNode) + " ");
            }
            return content.ToString();
        }

        /// <summary>
        /// Walks the tree depth-first, joining node values with spaces. Whitespace-only values are
        /// skipped, but their separating spaces are still added.
        /// </summary>
        private string XmlParser(XmlNode documentNode)
        {
            StringBuilder content = new StringBuilder();
                
            string nodeValue = documentNode.Value;

            if (!string.IsNullOrEmpty(nodeValue) && !string.IsNullOrWhiteSpace(nodeValue))
            {
                content.Append(nodeValue);
            }

            XmlNodeList documents = documentNode.ChildNodes;
            foreach (XmlNode document in documents)
            {
                content.Append(" " + XmlParser(document));
            }
            return content.ToString();
        }

        /// <summary>
        /// Always throws, so files with the "doc" extension pass the constructor but fail at parse
        /// time.
        /// </summary>
        private string DocParser()
        {
            throw new ToDoException("GlobalIndexDocumentParser.DocParser");
        }

        private string DocXParser()
        {
            string contentDoc = string.Empty;
            // Opened read-only. Only the main body text is read, so headers, footers and notes are
            // not included.
            using (WordprocessingDocument myDoc = WordprocessingDocument.Open(_filePath, false))
            {
                // Access body of main document.
                var body = myDoc.MainDocumentPart.Document.Body;

                // InnerText joins runs and paragraphs without separators, so words in adjacent
                // paragraphs can run together.
                contentDoc = body.InnerText;
            }
            return contentDoc;
        }

        /// <summary>
        /// The match is case-sensitive, so "PDF" is reported as unsupported.
        /// </summary>
        private SupportedExtensions CheckDocumentExtension(string fileExtension)
        {
            switch (fileExtension)
            {
                case "xml":
                    return SupportedExtensions.xml;
                case "pdf":
                    return SupportedExtensions.pdf;
                case "doc":
                    return SupportedExtensions.doc;
                case "docx":
                    return SupportedExtensions.docx;
                default:
                    return SupportedExtensions.notSupported;
            }
        }

        #endregion Private Methods
    }
}
