using System.Windows;
using JalvoTix.Open_Archive_Dialog_Files;

namespace JalvoTix
{
    public partial class App : Application
    {
        /// <summary>
        /// Shows the Open Archive dialog, then the main window over the extracted archive. The
        /// program ends when the dialog ends without Start, or when the main window closes.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The Product Carousel gets a folder of its own, since the dialog deletes and
            // recreates its destination.
            var dialog = new OpenArchiveDialog("C:/ProgramData/WELDETO Services/Product Carousel/", ".zip", "Product Carousel");
            if (dialog.ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow = new MainWindow(dialog.ExtractDestination);
            MainWindow.Show();
        }
    }
}
