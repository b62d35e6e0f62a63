/*
 * AlbumInfo holds one album's name, description, path, selection flag and a thumbnail built from
 * that path, and AlbumsList is an observable collection of them. Setting the path loads the
 * thumbnail. Only changes to the path and the thumbnail raise PropertyChanged.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows;

namespace ImportBridanexDll
{
    /// <summary>
    /// Album info
    /// </summary>
    public class AlbumInfo : INotifyPropertyChanged 
    {
        private const int m_thumbDecodePixelWidth = 400;

        private string m_sAlbumName; //Album name
        private string m_sAlbumDesc; //Album description
        private string m_sAlbumPath; //Album Path
        private bool m_bSelected; //Selection status
        private BitmapImage m_thumbImg; //Thumbnail

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the event to a local keeps it from becoming null between the check and the
            // call if the last handler unsubscribes.
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null )
            {
                handler( this, new PropertyChangedEventArgs( name ) );
            }
        }
        #endregion

        public string StrAlbumName
        {
            get { return m_sAlbumName; }
            set
            {
                // Like the description and selection setters, this raises no PropertyChanged, so
                // bindings keep showing the old value after a change.
                m_sAlbumName = value;
            }
        }

        public string StrAlbumDesc
        {
            get { return m_sAlbumDesc; }
            set
            {
                m_sAlbumDesc = value;
            }
        }

        /// <summary>
        /// Album Path
        /// </summary>
        public string StrAlbumPath
        {
            get { return m_sAlbumPath; }
            set
            {
                // Kept so that a path that cannot be loaded leaves the previous path in place.
                string tmpPath = m_sAlbumPath;

                m_sAlbumPath = value;

                // new Uri throws on a null or relative path, and EndInit can throw on an
                // unreadable file. Either way, the catch restores the old path and leaves ThumbImg
                // and listeners untouched.
                try
                {
                    BitmapImage thumbImage = new BitmapImage();
                    thumbImage.BeginInit();
                    thumbImage.UriSource = new Uri(m_sAlbumPath);                    
                    thumbImage.EndInit();

                    // This raises ThumbImg's notification before the StrAlbumPath one below.
                    ThumbImg = thumbImage;

                    OnPropertyChanged( "StrAlbumPath" );
                }
                catch (System.Exception )
                {
                    m_sAlbumPath = tmpPath;
                }                
            }
        }

        /// <summary>
        /// GetorSet selected state
        /// </summary>
        public bool BSelected
        {
            get { return m_bSelected; }
            set
            {
                m_bSelected = value;
            }
        }

        /// <summary>
        /// Get and Set the thumbnail
        /// </summary>
        public BitmapImage ThumbImg
        {
            get { return m_thumbImg; }
            set
            {
                m_thumbImg = value;
                OnPropertyChanged( "ThumbImg" );
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AlbumInfo(string sAlbumName, string sAlbumDesc, string sAlbumPath, bool bSelected)
        {
            StrAlbumName = sAlbumName;
            StrAlbumDesc = sAlbumDesc;
            // If the path fails to load here, m_sAlbumPath stays null and no thumbnail is set.
            StrAlbumPath = sAlbumPath;
            BSelected = bSelected;
        }
    }

    /// <summary>
    /// Album list.
    /// </summary>
    public class AlbumsList : ObservableCollection<AlbumInfo>
    {
        public AlbumsList() 
        {

        }
    }
}
