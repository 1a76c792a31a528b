using System;
using System.Windows.Media.Imaging;

namespace JalvoTix.Media_Slider_Files
{
    /// <summary>
    /// An image loaded by the BackgroundLoader, with the column it was queued for.
    /// </summary>
    public class LoadedImage
    {
        public BitmapImage LoadedBitmapImage;
        public int Tag;
    }

    public class MsBackgroundLoadEventArgs : EventArgs
    {
        public LoadedImage LoadedImage;

        public MsBackgroundLoadEventArgs(LoadedImage loadedImage)
        {
            LoadedImage = loadedImage;
        }
    }
}
