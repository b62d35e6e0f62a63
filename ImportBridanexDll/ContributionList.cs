using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Linq;
using System.Windows;


namespace ImportBridanexDll
{
    /// <summary>
    /// Contribution
    /// </summary>
    public class Contribution : INotifyPropertyChanged
    {
        private const int m_thumbDecodePixelWidth = 400;

        private string m_sAlbumPath; //Album path
        private bool m_bSelected; //Selection
        private BitmapImage m_thumbImg;     //Thumbnail

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copy to a local so a subscriber removed after the null check cannot cause a null
            // call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null )
            {
                handler( this, new PropertyChangedEventArgs( name ) );
            }
        }
        #endregion

        /// <summary>
        /// Album Path
        /// </summary>
        public string StrAlbumPath
        {
            get { return m_sAlbumPath; }
            set
            {
                // Used as the image source when the new path cannot form a Uri. The field still
                // keeps the new value.
                string sTmp = m_sAlbumPath;

                m_sAlbumPath = value;

                BitmapImage thumbImage = new BitmapImage();
                thumbImage.BeginInit();
                try
                {
                    thumbImage.UriSource = new Uri(m_sAlbumPath);
                }
                catch (Exception e)
                {
                    MessageBox.Show( e.Message );
                    // A previous path that is null, as in the constructor, or also invalid sets no
                    // source, so EndInit below fails and reports it.
                    Uri previousUri;
                    if (Uri.TryCreate( sTmp, UriKind.Absolute, out previousUri ))
                    {
                        thumbImage.UriSource = previousUri;
                    }
                }
                

                //Opening a non-image file fails here; catch the exception and show its message to the user.
                try
                {
                    thumbImage.EndInit();
                }
                catch (Exception e )
                {
                    MessageBox.Show( e.Message );
                }
               
                // Assigned even after a failed EndInit, so a failed load still replaces the
                // thumbnail and raises notifications.
                ThumbImg = thumbImage;

                OnPropertyChanged( "StrAlbumPath" );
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
                OnPropertyChanged( "BSelected" );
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
        public Contribution(string sAlbumPath, bool bSelected)
        {
            // Set through the property so the thumbnail loads and a bad path is reported to the
            // user at construction.
            StrAlbumPath = sAlbumPath;
            BSelected = bSelected;
        }
    }

    /// <summary>
    /// Contribution list.
    /// This inherits from an ObversableCollection.  
    /// When updates are made to this list, a Collection Changed notification is thrown which updates bindings
    /// </summary>
    public class ContributionList : ObservableCollection<Contribution>
    {        
        public ContributionList() 
        { 
                        
        }
    }
}
