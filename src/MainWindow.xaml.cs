using System.Windows;
using System.Windows.Input;
using JalvoTix.Thumbnail_Grid_Files;

namespace JalvoTix
{
    /// <summary>
    /// Shows the Product Carousel or the Thumbnail Grid. F1 opens the settings of the one shown,
    /// F2 switches between them.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly string CONTENT_DIRECTORY;
        private ThumbnailGrid _thumbnailGrid;

        public MainWindow(string contentDirectory)
        {
            InitializeComponent();
            CONTENT_DIRECTORY = contentDirectory;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both are sized from the laid-out grid, so they are filled only once it has a size.
            _thumbnailGrid = new ThumbnailGrid(MainGrid.ActualWidth, MainGrid.ActualHeight)
            {
                Visibility = Visibility.Collapsed
            };
            MainGrid.Children.Add(_thumbnailGrid);
            ProductCarousel.ContentDirectory = CONTENT_DIRECTORY;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            bool carouselShown = ProductCarousel.Visibility == Visibility.Visible;
            if (e.Key == Key.F1)
            {
                if (carouselShown)
                    ProductCarousel.ToggleSettings();
                else
                    _thumbnailGrid.ShowSettings();
            }
            else if (e.Key == Key.F2)
            {
                ProductCarousel.Visibility = carouselShown ? Visibility.Collapsed : Visibility.Visible;
                _thumbnailGrid.Visibility = carouselShown ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
