using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace JalvoTix.Media_Slider_Files
{
    public static class ImageHelperLib
    {
        /// <summary>
        /// Returns the image at the given file or pack URI, or null when it can't be loaded.
        /// </summary>
        /// <param name="uri">The image's URI.</param>
        /// <param name="loadNow">If true the whole file is read at once and not held open.</param>
        public static BitmapImage LoadBitmapSafely(Uri uri, bool loadNow)
        {
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = uri;
                if (loadNow)
                    image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first image file in the folder, or null when the folder is missing or holds
        /// no image.
        /// </summary>
        public static BitmapImage LoadSingleImageFromFolder(string folder, bool loadNow)
        {
            if (!Directory.Exists(folder))
                return null;

            string imagePath = Directory.GetFiles(folder)
                                        .FirstOrDefault(f => MediaSlider.VALID_IMAGE_FORMATS.Contains(Path.GetExtension(f).ToLower()));
            return imagePath == null ? null : LoadBitmapSafely(new Uri(imagePath), loadNow);
        }
    }
}
