/*
 * Writes entries to the Windows event log under a source name chosen from the
 * GlobalIndexEventSources value. The one-message overload logs at Information level.
 */
using System.Diagnostics;
using GlobalIndex.Library.Configuration;

namespace GlobalIndex.Library.Util
{
    public static class GlobalIndexEventLogManager
    {
        public static void WriteEvent(GlobalIndexEventSources source, string message)
        {
            WriteEvent(source, message, EventLogEntryType.Information);
        }

        public static void WriteEvent(GlobalIndexEventSources source, string message, EventLogEntryType type)
        {
            string sourceName = GetSourceName(source);

            EventLog.WriteEntry(sourceName, message, type);
        }

        private static string GetSourceName(GlobalIndexEventSources source)
        {
            // Two sources take their names from the configuration section, read on each call. The
            // launcher uses a fixed name, and any other value writes under "Unknown Source".
            switch (source)
            {
                case GlobalIndexEventSources.IndexAgent:
                    return GlobalIndexConfigurationSection.Current.EventLogAgentSourceName;

                case GlobalIndexEventSources.IndexAgentManager:
                    return GlobalIndexConfigurationSection.Current.EventLogAgentManagerSourceName;

                case GlobalIndexEventSources.IndexAgentServiceLauncher:
                    return "IndexAgentServiceLauncher";

                default:
                    return "Unknown Source";
            }
        }
    }
}
