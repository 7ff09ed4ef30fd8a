// Stand-in for PDFBox for .NET (not served here): loads a PDF and strips its text by handing on
// to PdfPig. Only the members that src/ calls.
using System.IO;
using System.Linq;
using UglyToad.PdfPig;

namespace org.pdfbox.pdmodel
{
    public class PDDocument
    {
        private PDDocument(PdfDocument p_document)
        {
            Document = p_document;
        }

        internal PdfDocument Document { get; private set; }

        /// <summary>
        /// Reads the whole file, so no handle stays open on it.
        /// </summary>
        public static PDDocument load(string p_fileName)
        {
            return new PDDocument(PdfDocument.Open(File.ReadAllBytes(p_fileName)));
        }

        public void close()
        {
            Document.Dispose();
        }
    }
}

namespace org.pdfbox.util
{
    using org.pdfbox.pdmodel;

    public class PDFTextStripper
    {
        /// <summary>
        /// The words of each page joined by spaces, the pages by new lines.
        /// </summary>
        public string getText(PDDocument p_document)
        {
            return string.Join("\n", p_document.Document.GetPages()
                .Select(p_page => string.Join(" ", p_page.GetWords().Select(p_word => p_word.Text))));
        }
    }
}
