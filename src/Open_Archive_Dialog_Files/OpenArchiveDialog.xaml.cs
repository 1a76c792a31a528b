/*
 * Lets the user pick a zip archive, extracts it into a destination folder, and reports the outcome
 * through FilesLoadedCorrectly and FilePath. The constructor first re-extracts the archive
 * remembered in the application settings. Picking another file wipes the folder, extracts the new
 * archive and saves its path. Start closes the window only after an extraction has succeeded.
 */
using Microsoft.Win32;
using System;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace JalvoTix.Open_Archive_Dialog_Files
{
    public partial class OpenArchiveDialog : Window
    {
        public string FilePath;
        public bool FilesLoadedCorrectly;
        public string ExtractDestination = "C:/ProgramData/WELDETO Services/";
        public string Extension;
        public string FileType;

        public OpenArchiveDialog(string extractionDestination, string extension, string fileType)
        {
            InitializeComponent();
            ExtractDestination = extractionDestination;
            Extension = extension;
            FileType = fileType;
            CheckPreviousFile(OpenArchiveDialogSettings.Default.PreviouslyOpenedFile);
        }


        private async void OpenFileButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog;
            // With an extension, the picker is filtered to it: FileType "Media" and Extension
            // ".zip" give "Media Files (.zip)|*.zip".
            if (Extension != null)
            {
                openFileDialog = new OpenFileDialog
                {
                    FileName = FileType,
                    DefaultExt = Extension,
                    Filter = FileType + " Files (" + Extension + ")|*" + Extension
                };

            }
            else
                openFileDialog = new OpenFileDialog();

            // ShowDialog returns a nullable bool, so cancelling the picker leaves the current
            // extraction untouched.
            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    // Start stays disabled until the new archive has been extracted, since the
                    // folder of the previous one is deleted below.
                    FilesLoadedCorrectly = false;
                    LoadingImage.Visibility = Visibility.Visible;
                    // Awaiting frees the UI thread so the loading image is drawn before the
                    // synchronous delete and extract below block it.
                    await Task.Run(() => Thread.Sleep(100));
                    FilePathBox.Text = openFileDialog.FileName;
                    await Task.Run(() => Thread.Sleep(TimeSpan.FromSeconds(0.5)));
                    if (!Directory.Exists(ExtractDestination))
                    {
                        Directory.CreateDirectory(ExtractDestination);
                    }
                    else
                    {
                        // ExtractToDirectory creates the deleted folder again, and it throws if a
                        // file it writes already exists.
                        Directory.Delete(ExtractDestination, true);
                        Thread.Sleep(TimeSpan.FromSeconds(.5));
                    }
                    ZipFile.ExtractToDirectory(FilePathBox.Text, ExtractDestination);
                    FilesLoadedCorrectly = true;
                    FilePathBox.Text = openFileDialog.FileName;
                    // Saving the path lets the next dialog re-extract this archive from its
                    // constructor.
                    OpenArchiveDialogSettings.Default.PreviouslyOpenedFile = openFileDialog.FileName;
                    OpenArchiveDialogSettings.Default.Save();
                }
                catch (Exception exception)
                {
                    // A failure in deleting or extracting lands here, and the prompt text replaces
                    // the remembered path.
                    FilePathBox.Text = "Please select a file.";
                    OpenArchiveDialogSettings.Default.PreviouslyOpenedFile = "Please select a file.";
                    FilesLoadedCorrectly = false;
                    MessageBox.Show("There was an error opening that file. Please make sure it is a valid file. \n" +
                                    exception.Message);
                }

                // Reached after success and failure alike.
                LoadingImage.Visibility = Visibility.Hidden;
            }
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // Without a completed extraction the click does nothing and the dialog stays open.
            if (!FilesLoadedCorrectly) return;
            FilePath = FilePathBox.Text;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// As an async void method called from the constructor, it returns at the first await, and
        /// the rest runs later on the UI thread; FilesLoadedCorrectly stays false until then.
        /// </summary>
        public async void CheckPreviousFile(string previousFile)
        {
            LoadingImage.Visibility = Visibility.Visible;
            await Task.Run(() => Thread.Sleep(100));
            try
            {
                if (Directory.Exists(ExtractDestination))
                {
                    // Deletion failures are swallowed and retried until the folder is gone, at most
                    // 10 times; the extraction below then throws on any file of the archive that
                    // is still there.
                    int attempts = 0;
                    // The increment follows the comparison, so tries run with attempts 0 through 9
                    // and the loop stops after the tenth even if the folder remains.
                    while (Directory.Exists(ExtractDestination) && attempts++ < 10)
                    {
                        try
                        {
                            Directory.Delete(ExtractDestination, true);
                            Thread.Sleep(TimeSpan.FromSeconds(.5));
                        }
                        catch (Exception)
                        {
                           // ignored
                        }
                    }
                }
                else
                {
                    Directory.CreateDirectory(ExtractDestination);
                }
                ZipFile.ExtractToDirectory(previousFile, ExtractDestination);
                // From the constructor, previousFile is this same setting, so the box shows the
                // archive just extracted.
                FilePathBox.Text = OpenArchiveDialogSettings.Default.PreviouslyOpenedFile;
                FilesLoadedCorrectly = true;
            }
            catch (Exception)
            {
                FilePathBox.Text = "Please select a file.";
                // An empty or missing previous path also ends here, since ExtractToDirectory
                // throws on it.
                OpenArchiveDialogSettings.Default.PreviouslyOpenedFile = "Please select a file.";
                FilesLoadedCorrectly = false;
            }
            LoadingImage.Visibility = Visibility.Hidden;
        }
    }
}
