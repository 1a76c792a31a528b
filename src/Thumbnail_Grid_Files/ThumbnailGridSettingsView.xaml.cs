/*
 * Lets the user edit the Thumbnail Grid settings as text. The constructor copies each value from
 * ThumbnailGridSettings.Default into its box. Save checks every box, writes and persists all six
 * values, and only then asks the grid to apply them through UpdateSettings. The edit and close
 * buttons pass their requests to the grid through the same interface.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JalvoTix.Thumbnail_Grid_Files
{
     /// <summary>
     /// The settings panel that the ThumbnailGrid slides in from the right.
     /// </summary>
     public partial class ThumbnailGridSettingsView : UserControl
     {
          /// <summary>
          /// Supplied by the grid that creates this panel; Save, Edit and Close all report back
          /// through it.
          /// </summary>
          private readonly IThumbnailGrid THUMB_INTERFACE;

          public ThumbnailGridSettingsView(IThumbnailGrid thumbnailGrid)
          {
               InitializeComponent();
               THUMB_INTERFACE = thumbnailGrid;

               // ToString here and the Parse calls in SaveButton_Click both use the current
               // culture, so 2.5 shown as "2,5" on a comma-decimal system parses back to the same
               // value.
               BackgroundFillColorTextBox.Text = ThumbnailGridSettings.Default.BackgroundFillColor;
               BorderSizeTextBox.Text = ThumbnailGridSettings.Default.BorderSize.ToString();
               PaddingSizeTextBox.Text = ThumbnailGridSettings.Default.PaddingSize.ToString();
               NumberOfColumnsTextBox.Text = ThumbnailGridSettings.Default.NumberOfColumns.ToString();
               NumberOfRowsTextBox.Text = ThumbnailGridSettings.Default.NumberOfRows.ToString();
               NumberOfThumbnailsTextBoxCopy.Text = ThumbnailGridSettings.Default.NumberOfThumbnails.ToString();
          }

          private void SaveButton_Click(object sender, RoutedEventArgs e)
          {
               // Every box is read before any setting is written, so text that doesn't parse, or a
               // colour that ColorConverter can't read, leaves the settings as they were.
               try
               {
                    // The converted colour is discarded; this call is there only to throw on text
                    // it can't read, such as "Whte", before any setting is written.
                    ColorConverter.ConvertFromString(BackgroundFillColorTextBox.Text);
                    double borderSize = double.Parse(BorderSizeTextBox.Text);
                    double paddingSize = double.Parse(PaddingSizeTextBox.Text);
                    int numberOfColumns = int.Parse(NumberOfColumnsTextBox.Text);
                    int numberOfRows = int.Parse(NumberOfRowsTextBox.Text);
                    int numberOfThumbnails = int.Parse(NumberOfThumbnailsTextBoxCopy.Text);

                    // The text is stored as typed, not as the converted colour.
                    ThumbnailGridSettings.Default.BackgroundFillColor = BackgroundFillColorTextBox.Text;
                    ThumbnailGridSettings.Default.BorderSize = borderSize;
                    ThumbnailGridSettings.Default.PaddingSize = paddingSize;
                    ThumbnailGridSettings.Default.NumberOfColumns = numberOfColumns;
                    ThumbnailGridSettings.Default.NumberOfRows = numberOfRows;
                    ThumbnailGridSettings.Default.NumberOfThumbnails = numberOfThumbnails;
                    ThumbnailGridSettings.Default.Save();
               }
               catch (Exception exception)
               {
                    MessageBox.Show("The settings were not saved. \n" + exception.Message);
                    return;
               }

               // Reached only after Save succeeds, because the catch returns, so the grid is asked
               // to update only once all six values are written and saved.
               THUMB_INTERFACE.UpdateSettings();
          }

          private void EditThumbnailsButton_Click(object sender, RoutedEventArgs e)
          {
               THUMB_INTERFACE.ShowEditing();
          }

          private void CloseButton_Click(object sender, RoutedEventArgs e)
          {
               THUMB_INTERFACE.HideSettings();
          }
     }
}
