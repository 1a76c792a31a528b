/*
 * Lists the image files of a thumbnail folder's MediaSliderContent subfolder and lets a tap make
 * one of them the folder's thumbnail. The chosen file's path rides in each Image's Tag; on a tap,
 * the current thumbnail images directly in the folder are deleted, the chosen one is copied in,
 * and the grid is asked to hide the selector and reread its thumbnail files. Remove does the same
 * without copying, and Cancel only hides. ThumbnailDirectory must be set before UpdateImage runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalvoTix.Media_Slider_Files;

namespace JalvoTix.Thumbnail_Grid_Files
{
     /// <summary>
     /// Lists the images of a thumbnail folder's MediaSliderContent; the one tapped becomes the
     /// folder's thumbnail.
     /// </summary>
     public partial class ThumbnailSelector : UserControl
     {
          /// <summary>
          /// The grid that is told to hide this selector and to refresh its thumbnails.
          /// </summary>
          private readonly IThumbnailGrid THUMB_INTERFACE;

          /// <summary>
          /// The thumbnail folder whose thumbnail is being chosen.
          /// </summary>
          public string ThumbnailDirectory;

          public ThumbnailSelector(IThumbnailGrid thumbnailGrid)
          {
               InitializeComponent();
               THUMB_INTERFACE = thumbnailGrid;
          }

          /// <summary>
          /// Lists the images in ThumbnailDirectory/MediaSliderContent.
          /// </summary>
          public void UpdateImage()
          {
               ImagePanel.Children.Clear();
               // Lists the same image extensions that DeleteThumbnailImages removes, so any file
               // chosen here is a thumbnail image.
               foreach (string file in Directory.GetFiles(ThumbnailDirectory + "/MediaSliderContent").Where(IsThumbnailImage))
               {
                    var image = new Image
                                {
                                     Source = ImageHelperLib.LoadBitmapSafely(new Uri(file, UriKind.Absolute), true),
                                     Margin = new Thickness(5),
                                     Tag = file
                                };
                    image.MouseUp += image_MouseUp;
                    ImagePanel.Children.Add(image);
               }
          }

          private void image_MouseUp(object sender, MouseButtonEventArgs e)
          {
               string chosen = (string) ((Image) sender).Tag;
               // Deleting first leaves the chosen copy as the only thumbnail image in the folder.
               DeleteThumbnailImages();
               File.Copy(chosen, Path.Combine(ThumbnailDirectory, Path.GetFileName(chosen)), true);
               HideAndUpdate();
          }

          private void RemoveButton_Click(object sender, RoutedEventArgs e)
          {
               DeleteThumbnailImages();
               HideAndUpdate();
          }

          private void CancelButton_Click(object sender, RoutedEventArgs e)
          {
               THUMB_INTERFACE.HideSelector();
          }

          /// <summary>
          /// Hides the selector, then has the grid reread the folder that was just changed.
          /// </summary>
          private void HideAndUpdate()
          {
               THUMB_INTERFACE.HideSelector();
               THUMB_INTERFACE.UpdateThumbnailFiles();
          }

          /// <summary>
          /// Deletes the image files directly in ThumbnailDirectory, the one a Thumbnail shows.
          /// </summary>
          private void DeleteThumbnailImages()
          {
               // Without a search option, GetFiles reads only the folder itself, so the images in
               // MediaSliderContent are kept.
               foreach (string file in Directory.GetFiles(ThumbnailDirectory).Where(IsThumbnailImage))
               {
                    File.Delete(file);
               }
          }

          /// <summary>
          /// True for the files that Thumbnail.SetThumb shows.
          /// </summary>
          private static bool IsThumbnailImage(string file)
          {
               return Thumbnail.HasExtensionIn(file, Thumbnail.IMAGE_MEDIA_FILTER);
          }
     }
}
