/*
 * Keeps one Lucene file-system directory, opened from the configured index path, behind a lazily
 * created static instance. ResetIndexDirectory drops that instance, so the next access opens the
 * directory again.
 */
using System;
using System.IO;
using GlobalIndex.Library.Configuration;
using GlobalIndex.Library.Exceptions;
using Lucene.Net.Store;

namespace GlobalIndex.Library.Util
{
    public class GlobalIndexDirectoryManager
    {
        #region Data Members
        private static GlobalIndexDirectoryManager _indexDirectory;
        private DirectoryInfo _path;
        private Lucene.Net.Store.Directory _directory;
        #endregion Data Members

        #region Properties
        public static GlobalIndexDirectoryManager IndexDirectory
        {
            get
            {
                if (_indexDirectory == null)
                {
                    _indexDirectory = new GlobalIndexDirectoryManager();
                }

                return _indexDirectory;
            }
        }
        #endregion Properties

        #region Constructors Methods
        private GlobalIndexDirectoryManager()
        {
            try
            {
                _path = new DirectoryInfo(GlobalIndexConfigurationSection.Current.IndexDirectory);
                _directory = FSDirectory.Open(_path);
            }
            catch (Exception ex)
            {
                throw new ToDoException(string.Format("GlobalIndexDirectoryManager.Constructor : {0}", ex.Message));
            }
        }
        #endregion Constructors Methods

        #region Public Methods
        public Lucene.Net.Store.Directory GetIndexDirectory()
        {
            return _directory;
        }

        public void ResetIndexDirectory()
        {
            // Holders of the old manager or its Directory keep using it; only later IndexDirectory
            // calls see a new one.
            _indexDirectory = null;
        }
        #endregion Public Methods
    }
}
