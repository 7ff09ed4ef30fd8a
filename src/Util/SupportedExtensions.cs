/*
 * Lists the xml, pdf, doc and docx file kinds, plus a notSupported member.
 */
namespace GlobalIndex.Library.Util
{
	public enum SupportedExtensions
	{
		xml, pdf, doc, docx, notSupported
	}

}
