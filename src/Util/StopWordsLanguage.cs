/*
 * Stop-word languages; each member except All names an XML file, and All holds their union.
 */
namespace GlobalIndex.Library.Util
{
    public enum StopWordsLanguage
    {
        All,
        Es,
        En,
        Pt
    }
}
