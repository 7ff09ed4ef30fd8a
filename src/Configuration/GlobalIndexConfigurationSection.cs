/*
 * Exposes one process-wide settings object read from the application configuration section named
 * "globalIndexConfiguration". The static constructor loads it once through ConfigurationManager
 * and, when the section is missing or of another type, substitutes an instance filled with fixed
 * values; Current returns that instance. Each property reads and writes the base
 * ConfigurationSection indexer under the attribute name held in its constant, so a constant and
 * its ConfigurationProperty attribute must stay in step.
 */
using System.Configuration;

namespace GlobalIndex.Library.Configuration
{
    public class GlobalIndexConfigurationSection : ConfigurationSection
    {
        #region Members

        /// <summary>
        /// Assigned only by the static constructor, so every caller of Current gets the same
        /// object.
        /// </summary>
        private static readonly GlobalIndexConfigurationSection _section;

        #endregion

        #region Configurations Properties Names

        /// <summary>
        /// Attribute names in the configuration file; each appears both in a ConfigurationProperty
        /// attribute and in the indexer calls of its property.
        /// </summary>
        private const string DUE_TIME_TO_WORK_PROPERTY_NAME = "dueTimeToDoWork";
        private const string PERIOD_TIME_TO_DO_WORK_PROPERTY_NAME = "periodTimeToDoWork";
        private const string PAUSE_PERIOD_OF_TIME_PROPERTY_NAME = "pausePeriodOfTime";
        private const string REST_AFTER_WORK_PROPERTY_NAME = "restAfterWorkTime";
        private const string NUMBER_OF_LOGS_TO_LOAD_PROPERTY_NAME = "numberOfLogsToLoad";
        private const string STOP_WORDS_LIBRARY_DIRECTORY_PROPERTY_NAME = "stopWordsLibraryDirectory";
        private const string INDEX_DIRECTORY_PROPERTY_NAME = "indexDirectory";
        private const string EVENT_LOG_AGENT_SOURCE_NAME_PROPERTY_NAME = "eventLogAgentSourceName";
        private const string EVENT_LOG_AGENT_MANAGER_SOURCE_NAME_PROPERTY_NAME = "eventLogAgentManagerSourceName";
        private const string COMMIT_DUE_TIME_PROPERTY_NAME = "commitDueTime";
        private const string COMMIT_PERIOD_PROPERTY_NAME = "commitPeriod";

        #endregion

        #region Constants

        /// <summary>
        /// Element name under which the section is registered in the configuration file.
        /// </summary>
        private const string GLOBAL_INDEX_CONFIGURATION_SECTION_ELEMENT_NAME = "globalIndexConfiguration";

        #endregion

        #region Static Constructor

        static GlobalIndexConfigurationSection()
        {
            // The as cast also turns a section of another type into null, which sends it to the
            // fallback below.
            var section = ConfigurationManager.GetSection(GLOBAL_INDEX_CONFIGURATION_SECTION_ELEMENT_NAME) as GlobalIndexConfigurationSection;

            // The fallback repeats the attribute defaults for the numeric values, sets both
            // directories to null and leaves the two event log source names unset.
            _section = section ?? new GlobalIndexConfigurationSection()
                {
                    DueTimeToDoWork = 10000,
                    IndexDirectory = null,
                    NumberOfLogsToLoad = 100,
                    PausePeriodOfTime = 10000,
                    PeriodTimeToDoWork = 10000,
                    RestAfterWorkTime = 10000,
                    StopWordsLibraryDirectory = null,
                    CommitDueTime = 1000,
                    CommitPeriod = 1000
                };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Never null: either the loaded section or the fallback.
        /// </summary>
        public static GlobalIndexConfigurationSection Current
        {
            get
            {
                return _section;
            }
        }

        /// <summary>
        /// The numeric settings are optional; when an attribute is absent, the DefaultValue given
        /// here is used.
        /// </summary>
        [ConfigurationProperty(DUE_TIME_TO_WORK_PROPERTY_NAME, DefaultValue = 10000, IsKey = false, IsRequired = false)]
        public int DueTimeToDoWork
        {
            get { return (int)base[DUE_TIME_TO_WORK_PROPERTY_NAME]; }
            set { base[DUE_TIME_TO_WORK_PROPERTY_NAME] = value; }
        }

        [ConfigurationProperty(PERIOD_TIME_TO_DO_WORK_PROPERTY_NAME, DefaultValue = 10000, IsKey = false, IsRequired = false)]
        public int PeriodTimeToDoWork
        {
            get { return (int)base[PERIOD_TIME_TO_DO_WORK_PROPERTY_NAME]; }
            set { base[PERIOD_TIME_TO_DO_WORK_PROPERTY_NAME] = value; }
        }

        [ConfigurationProperty(PAUSE_PERIOD_OF_TIME_PROPERTY_NAME, DefaultValue = 10000, IsKey = false, IsRequired = false)]
        public int PausePeriodOfTime
        {
            get { return (int)base[PAUSE_PERIOD_OF_TIME_PROPERTY_NAME]; }
            set { base[PAUSE_PERIOD_OF_TIME_PROPERTY_NAME] = value; }
        }

        [ConfigurationProperty(REST_AFTER_WORK_PROPERTY_NAME, DefaultValue = 10000, IsKey = false, IsRequired = false)]
        public int RestAfterWorkTime
        {
            get { return (int)base[REST_AFTER_WORK_PROPERTY_NAME]; }
            set { base[REST_AFTER_WORK_PROPERTY_NAME] = value; }
        }

        [ConfigurationProperty(NUMBER_OF_LOGS_TO_LOAD_PROPERTY_NAME, DefaultValue = 100, IsKey = false, IsRequired = false)]
        public int NumberOfLogsToLoad
        {
            get { return (int)base[NUMBER_OF_LOGS_TO_LOAD_PROPERTY_NAME]; }
            set { base[NUMBER_OF_LOGS_TO_LOAD_PROPERTY_NAME] = value; }
        }

        /// <summary>
        /// Required with no default, so a configuration section lacking this attribute is rejected
        /// when it is loaded.
        /// </summary>
        [ConfigurationProperty(STOP_WORDS_LIBRARY_DIRECTORY_PROPERTY_NAME, IsKey = false, IsRequired = true)]
        public string StopWordsLibraryDirectory
        {
            get { return (string)base[STOP_WORDS_LIBRARY_DIRECTORY_PROPERTY_NAME]; }
            set { base[STOP_WORDS_LIBRARY_DIRECTORY_PROPERTY_NAME] = value; }
        }

        /// <summary>
        /// Required like StopWordsLibraryDirectory; the fallback instance sets it to null.
        /// </summary>
        [ConfigurationProperty(INDEX_DIRECTORY_PROPERTY_NAME, IsKey = false, IsRequired = true)]
        public string IndexDirectory
        {
            get { return (string)base[INDEX_DIRECTORY_PROPERTY_NAME]; }
            set { base[INDEX_DIRECTORY_PROPERTY_NAME] = value; }
        }

        /// <summary>
        /// Required; the fallback instance leaves it unset.
        /// </summary>
        [ConfigurationProperty(EVENT_LOG_AGENT_SOURCE_NAME_PROPERTY_NAME, IsKey = false, IsRequired = true)]
        public string EventLogAgentSourceName
        {
            get { return (string)base[EVENT_LOG_AGENT_SOURCE_NAME_PROPERTY_NAME]; }
            set { base[EVENT_LOG_AGENT_SOURCE_NAME_PROPERTY_NAME] = value; }
        }

        [ConfigurationProperty(EVENT_LOG_AGENT_MANAGER_SOURCE_NAME_PROPERTY_NAME, IsKey = false, IsRequired = true)]
        public string EventLogAgentManagerSourceName
        {
            get { return (string)base[EVENT_LOG_AGENT_MANAGER_SOURCE_NAME_PROPERTY_NAME]; }
            set { base[EVENT_LOG_AGENT_MANAGER_SOURCE_NAME_PROPERTY_NAME] = value; }
        }

        /// <summary>
        /// Commit timing defaults to 1000, a tenth of the 10000 used by the work timing settings.
        /// </summary>
        [ConfigurationProperty(COMMIT_DUE_TIME_PROPERTY_NAME, DefaultValue = 1000, IsKey = false, IsRequired = false)]
        public int CommitDueTime
        {
            get { return (int)base[COMMIT_DUE_TIME_PROPERTY_NAME]; }
            set { base[COMMIT_DUE_TIME_PROPERTY_NAME] = value; }
        }

        [ConfigurationProperty(COMMIT_PERIOD_PROPERTY_NAME, DefaultValue = 1000, IsKey = false, IsRequired = false)]
        public int CommitPeriod
        {
            get { return (int)base[COMMIT_PERIOD_PROPERTY_NAME]; }
            set { base[COMMIT_PERIOD_PROPERTY_NAME] = value; }
        }

        #endregion
    }
}
