/*
 * Extracts plain text from a PDF, XML, Word 97-2003 or Word 2007+ file. The constructor maps the
 * extension to a SupportedExtensions value and rejects any other. ParsedDocumentContent then
 * dispatches to the matching reader, which opens the file, reads it and returns one string. Each
 * call reads the file afresh, so nothing is cached between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GlobalIndex.Library.Exceptions;
using OpenMcdf;
using org.pdfbox.pdmodel;
using org.pdfbox.util;

namespace GlobalIndex.Library.Util
{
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
            return GetDocumentContent();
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

            // Loaded before the try, so a load failure needs no close. Once the document is
            // loaded, finally closes it even if text extraction throws.
            PDDocument pdfDocument = PDDocument.load(_filePath);
            try
            {
                PDFTextStripper stripper = new PDFTextStripper();
                contentDoc = stripper.getText(pdfDocument);
            }
            finally
            {
                pdfDocument.close();
            }

            return contentDoc;
        }

        private string XmlParser()
        {
            try
            {
                XmlDocument xDocument = new XmlDocument();
                xDocument.XmlResolver = null;
                xDocument.Load(_filePath);
                return XmlParser(xDocument.ChildNodes);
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
        /// Walks the tree depth first, appending the node's own value and then a space plus the
        /// text of each child. Attributes are not child nodes, so their values are left out. For
        /// &lt;a&gt;x&lt;b&gt;y&lt;/b&gt;&lt;/a&gt; the element gives " x  y": the text node adds "
        /// x", and b adds a space before its own " y".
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
        /// Reads the main text of a Word 97-2003 document through its piece table. Paragraph marks
        /// and other control characters become spaces.
        /// </summary>
        private string DocParser()
        {
            StringBuilder content = new StringBuilder();

            using (RootStorage document = RootStorage.OpenRead(_filePath))
            {
                byte[] wordDocument = ReadDocStream(document, "WordDocument");
                // The FIB: fWhichTblStm (bit 9 of the flags at 0x0A) names the table stream; the
                // counts csw and cslw place ccpText and the fcClx pair (the 34th of FibRgFcLcb97).
                bool tableOne = (BitConverter.ToUInt16(wordDocument, 0x0A) & 0x0200) != 0;
                // For example, with 14 at 0x20 the 16-bit words span 28 bytes, so the count of
                // longs sits at 0x22 + 28 = 62 and fibRgLw starts at 64.
                int fibRgLw = 0x22 + BitConverter.ToUInt16(wordDocument, 0x20) * 2 + 2;
                int ccpText = BitConverter.ToInt32(wordDocument, fibRgLw + 12);
                // Skips the longs, whose count is at fibRgLw - 2 and which take 4 bytes each, plus
                // a 2-byte count. With 22 longs and fibRgLw at 64 this gives 64 + 88 + 2 = 154.
                int fibRgFcLcb = fibRgLw + BitConverter.ToUInt16(wordDocument, fibRgLw - 2) * 4 + 2;
                int fcClx = BitConverter.ToInt32(wordDocument, fibRgFcLcb + 33 * 8);
                byte[] table = ReadDocStream(document, tableOne ? "1Table" : "0Table");

                // The Clx: property entries (0x01) come first, then the piece table (0x02): n + 1
                // character positions followed by n piece descriptors of 8 bytes.
                int position = fcClx;
                // Each property entry is a type byte, a 16-bit size and that many bytes, hence the
                // step of 3 plus the size.
                while (table[position] == 0x01)
                {
                    position += 3 + BitConverter.ToInt16(table, position + 1);
                }
                // The piece table's byte length follows the 0x02 byte. n pieces take (n + 1) * 4 +
                // n * 8 = 12n + 4 bytes, so a length of 28 gives 2 pieces.
                int pieceCount = (BitConverter.ToInt32(table, position + 1) - 4) / 12;
                int pieceTable = position + 5;

                for (int piece = 0; piece < pieceCount; piece++)
                {
                    int cpStart = BitConverter.ToInt32(table, pieceTable + piece * 4);
                    // Pieces are cut at ccpText, so text stored after the main body is not read.
                    // The loop stops at the first piece that starts at or past that point.
                    int cpEnd = Math.Min(BitConverter.ToInt32(table, pieceTable + (piece + 1) * 4), ccpText);
                    if (cpStart >= cpEnd)
                    {
                        break;
                    }

                    // fc: bit 30 set means 8-bit text at half the offset, else UTF-16 text.
                    uint fc = BitConverter.ToUInt32(table, pieceTable + (pieceCount + 1) * 4 + piece * 8 + 2);
                    int offset = (int)(fc & 0x3FFFFFFF);
                    // In the 8-bit case one byte is one character, so the byte count equals the
                    // character count; UTF-16 takes two bytes per character.
                    content.Append((fc & 0x40000000) != 0
                        ? Encoding.GetEncoding(1252).GetString(wordDocument, offset / 2, cpEnd - cpStart)
                        : Encoding.Unicode.GetString(wordDocument, offset, (cpEnd - cpStart) * 2));
                }
            }

            return new string(content.ToString().Select(p_char => char.IsControl(p_char) ? ' ' : p_char).ToArray());
        }

        private static byte[] ReadDocStream(RootStorage p_document, string p_streamName)
        {
            using (CfbStream stream = p_document.OpenStream(p_streamName))
            using (MemoryStream bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        private string DocXParser()
        {
            string contentDoc = string.Empty;
            // Opened read-only. Only the main document body is read, so headers, footers and
            // footnotes are left out, while paragraphs inside tables are included as descendants.
            using (WordprocessingDocument myDoc = WordprocessingDocument.Open(_filePath, false))
            {
                // Access body of main document.
                var body = myDoc.MainDocumentPart.Document.Body;

                // The paragraphs' texts are joined by spaces, so words in adjacent paragraphs stay
                // apart.
                contentDoc = string.Join(" ", body.Descendants<Paragraph>().Select(p_paragraph => p_paragraph.InnerText));
            }
            return contentDoc;
        }

        private SupportedExtensions CheckDocumentExtension(string fileExtension)
        {
            // Matching is exact and case-sensitive, without a leading dot: "pdf" is accepted, but
            // "PDF" and ".pdf" map to notSupported.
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
