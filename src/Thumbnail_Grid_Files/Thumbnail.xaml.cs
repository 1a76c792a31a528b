/*
 * Displays a folder as a clickable thumbnail. At construction it loads the first file whose
 * extension appears in the image filter as its picture and shows the overlay. In editing mode an
 * add or remove icon is picked by whether a picture was loaded, and clicking that icon asks the
 * grid interface to show its selector for the folder. Clicking the overlay or the picture asks the
 * same interface for a media slider, but only when a MediaSliderContent subfolder holds at least
 * one file. The folder path and interface are fixed at construction and used by every handler.
 */
using System;
using System.Windows.Controls;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace JalvoTix.Thumbnail_Grid_Files
{
     public partial class Thumbnail : UserControl
     {
          private readonly string MY_DIRECTORY;
          private readonly IThumbnailGrid THUMB_INTERFACE;
          /// <summary>
          /// Entries are joined with no separator, so each must start with a dot and be lowercase,
          /// because HasExtensionIn lowercases the file's extension before comparing.
          /// </summary>
          internal const string IMAGE_MEDIA_FILTER = ".jpg.png.tiff";

          /// <summary>
          /// InitializeComponent must run before SetThumb, which writes MyImage and OverlayImage. A
          /// directory that does not exist makes Directory.GetFiles throw, so construction fails.
          /// </summary>
          public Thumbnail(IThumbnailGrid thumbnailGrid, string directory)
          {
               InitializeComponent();
               THUMB_INTERFACE = thumbnailGrid;
               MY_DIRECTORY = directory;
               this.SetThumb();
          }

          private void SetThumb()
          {
               // Only files directly in the folder are listed, so files inside MediaSliderContent
               // never become the thumbnail.
               string[] files = Directory.GetFiles(MY_DIRECTORY);

               // Prevents multiple thumbnail images
               bool hasSetThumb = false;

               if(files.Length == 0) // Dir is empty
                    return;

               foreach(string file in files)
               {
                    // After the flag is set the loop still runs but does nothing. For a.txt, b.png
                    // and c.jpg, b.png is loaded and c.jpg is ignored. If nothing matches,
                    // MyImage.Source stays null.
                    if(!hasSetThumb) // First Thumbnailable display item is set as the main thumbnail
                    {
                         // Checks for media files
                         if(HasExtensionIn(file, IMAGE_MEDIA_FILTER))
                         {
                              hasSetThumb = true;
                              BitmapImage thumbnailImage = new BitmapImage();
                              thumbnailImage.BeginInit();
                              thumbnailImage.UriSource = new Uri(file, UriKind.Absolute);
                              // OnLoad reads the whole image during EndInit, so the file is not
                              // kept open afterwards.
                              thumbnailImage.CacheOption = BitmapCacheOption.OnLoad;
                              thumbnailImage.EndInit();
                              MyImage.Source = thumbnailImage;

                              this.OverlayImage.Visibility = System.Windows.Visibility.Visible;
                         }
                    }
               }
          }

          /// <summary>
          /// True when the file's extension is a whole entry of the filter, e.g. ".png" in
          /// ".jpg.png.tiff". A part of an entry such as ".jp" does not match, and neither does a
          /// file without an extension, although every string contains the empty string.
          /// </summary>
          internal static bool HasExtensionIn(string file, string filter)
          {
               string extension = Path.GetExtension(file).ToLower();
               // The trailing dot on both sides forces the match to end at an entry boundary.
               // "Photo.PNG" gives ".png." and is found in ".jpg.png.tiff.", while ".jp." is not
               // found because "g" follows ".jp".
               return extension.Length > 0 && (filter + ".").Contains(extension + ".");
          }

          private void SetEditing()
          {
               // Blank images no thumb set
               this.EditingImage.Source = (this.MyImage.Source == null) ?
                    new BitmapImage(new Uri("TGImages/add.png", UriKind.Relative)) :
                    new BitmapImage(new Uri("TGImages/remove.png", UriKind.Relative));
          }

          /// <summary>
          /// SetEditing runs on every call, so the icon follows the current MyImage.Source. Leaving
          /// editing mode restores the overlay only when a picture exists.
          /// </summary>
          public void EditingModeEnabled(bool isEnabled)
          {
               SetEditing();

               if(isEnabled)
               {
                    this.EditingImage.Visibility = System.Windows.Visibility.Visible;
                    this.OverlayImage.Visibility = System.Windows.Visibility.Hidden;
               }
               else
               {
                    this.EditingImage.Visibility = System.Windows.Visibility.Hidden;
                    if (this.MyImage.Source != null)
                    {
                         this.OverlayImage.Visibility = System.Windows.Visibility.Visible;
                    }
               }
          }

          /// <summary>
          /// Both branches reach the same ShowSelector call, the else branch through ChooseMyFiles.
          /// Opacity 0.5 undoes the 0.25 set on press.
          /// </summary>
          private void editingImage_MouseUp(object sender, MouseButtonEventArgs e)
          {
               // Handled to prevent events from triggering
               e.Handled = true;
               Image img = (Image)sender;
               img.Opacity = 0.5;

               if(this.MyImage.Source != null)
               {
                    THUMB_INTERFACE.ShowSelector(MY_DIRECTORY);
               }
               else
               {
                    ChooseMyFiles();
               }
          }

          private void ChooseMyFiles()
          {
               THUMB_INTERFACE.ShowSelector(MY_DIRECTORY);
          }

          private void overlayImage_MouseUp(object sender, MouseButtonEventArgs e)
          {
               Image img = (Image)sender;
               img.Opacity = 0.5;
               // MyImage is passed as sender, so the opacity of 1.0 set there applies to the
               // picture, not the overlay.
               this.myImage_MouseUp(MyImage, e);
          }

          private void overlayImage_MouseDown(object sender, MouseButtonEventArgs e)
          {
               Image img = (Image)sender;
               img.Opacity = 0.25;
          }

          /// <summary>
          /// Restores the resting opacity when the pointer leaves while pressed, so the image does
          /// not stay at 0.25.
          /// </summary>
          private void overlayImage_MouseLeave(object sender, MouseEventArgs e)
          {
               Image img = (Image)sender;
               img.Opacity = 0.5;
          }

          private void editingImage_MouseDown(object sender, MouseButtonEventArgs e)
          {
               Image img = (Image)sender;
               img.Opacity = 0.25;
          }

          private void editingImage_MouseLeave(object sender, MouseEventArgs e)
          {
               Image img = (Image)sender;
               img.Opacity = 0.5;
          }

          private void myImage_MouseUp(object sender, MouseButtonEventArgs e)
          {
               // Handled to prevent events from triggering
               e.Handled = true;
               Image img = (Image)sender;
               img.Opacity = 1.0;

               // A missing slide folder, or one with no files, opens no slideshow.
               if(!Directory.Exists(MY_DIRECTORY + "/MediaSliderContent"))
                    return;

               // If the folder for media slider images has anything within it
               string[] slides = Directory.GetFiles(MY_DIRECTORY + "/MediaSliderContent");
               if(slides.Length == 0)
                    return;

               // The control passes itself along with the slide folder path.
               THUMB_INTERFACE.CreateMediaSlider(MY_DIRECTORY+"/MediaSliderContent", this);
          }

     }
}
