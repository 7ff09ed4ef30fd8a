/*
 * A lazily created singleton that reads four settings from appSettings on each property access.
 * The Obsolete attribute has its error flag set, so any code that still refers to the class fails
 * to compile.
 */
using System.Configuration;
using GlobalIndex.Library.Configuration;
using GlobalIndex.Library.Exceptions;

namespace GlobalIndex.Library.Util
{
    [System.Obsolete("This class is obsolete. Please use class GlobalIndex.Library.Configuration.GlobalIndexConfigurationSection", true)]
    public class GlobalIndexConfigurationManager
    {
        #region Data Members
        private static GlobalIndexConfigurationManager _instance;
        #endregion Data Members

        #region Properties
        public static GlobalIndexConfigurationManager Instance
        {
            get
            {
                // Created on first access and reused afterwards. The instance holds no state,
                // since every property goes back to ConfigurationManager.
                if (_instance == null)
                {
                    _instance = new GlobalIndexConfigurationManager();
                }
                return _instance;
            }
        }

        public string StopWordsLibraryPath
        {
            // Returns null when the key is missing; neither this property nor the others apply a
            // default.
            get { return ConfigurationManager.AppSettings["StopWordsRootDir"]; }
        }

        public string IndexStoragePath
        {
            get { return ConfigurationManager.AppSettings["IndexRootDir"]; }
        }

        public string EventLogAgentSourceName
        {
            get { return ConfigurationManager.AppSettings["EventLogAgentSourceName"]; }
        }

        public string EventLogAgentManagerSourceName
        {
            get { return ConfigurationManager.AppSettings["EventLogAgentManagerSourceName"]; }
        }
        #endregion Properties

        #region Constructors Methods
        private GlobalIndexConfigurationManager()
        {
        }
        #endregion Constructors Methods
    }
}
