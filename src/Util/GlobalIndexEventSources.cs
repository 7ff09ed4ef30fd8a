/*
 * Event source names; only GlobalIndexDocumentParser carries a Description attribute, whose text
 * is "Global Index Utils".
 */
using System.ComponentModel;

namespace GlobalIndex.Library.Util
{
    public enum GlobalIndexEventSources
    {
        IndexAgent,
        IndexAgentManager,
        IndexAgentServiceLauncher,
        [Description("Global Index Utils")]
        GlobalIndexDocumentParser,
        GlobalIndexStopWordsManager
    }
}
