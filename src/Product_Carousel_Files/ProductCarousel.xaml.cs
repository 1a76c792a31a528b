/*
 * Hosts a product carousel next to a media slider inside one WPF control. Setting ContentDirectory
 * reads each product folder under Content into the PRODUCTS list and hands it to TouchCarousel,
 * loads background, border, arrow and media-button images from the same folder, then lays out the
 * grid. ArrangeCarousel places the carousel beside, above or over the slider according to
 * _orientation and _carouselRatio, which only UpdateSettings and the web browser handler change.
 * It ends by showing the first product's files, if there are any. Selecting a product looks up
 * PRODUCTS at the selected index, so list positions and product indices must agree.
 */
using JalvoTix.Media_Slider_Files;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Markup;
using System;
using System.IO;

namespace JalvoTix.Product_Carousel_Files
{
    public partial class ProductCarousel : UserControl, IProductCarousel
    {    
        #region "Private"
        /// <summary>
        /// Cleared and refilled in place on each load. Product selection and JumpToCatagory both
        /// index into it, so its order is the carousel's order.
        /// </summary>
        private readonly List<Product> PRODUCTS = new List<Product>();
        /// <summary>
        /// Stored here rather than applied at once, because ArrangeCarousel decides whether the
        /// carousel gets this brush or the Hidden-mode overlay brush.
        /// </summary>
        private ImageBrush TouchCarouselBG;
        /// <summary>
        /// Stays 0 until UpdateSettings runs, so an arrangement before then gives the carousel a 0*
        /// share of the grid.
        /// </summary>
        private double _carouselRatio;
        private CarouselOrientation _orientation;
        /// <summary>
        /// These state strings must match the visual state names passed to VisualStateManager,
        /// because the click and toggle handlers compare against them to pick the next state.
        /// </summary>
        private string _carouselCurrentState = "ShowCarousel";
        private string _currentSettingsState = "";
        private string _contentDirectory = "";
        
        public string ContentDirectory
        {
            get { return _contentDirectory; }
            // Each assignment reloads everything in this order: products first, then images, then
            // layout. ArrangeCarousel applies the background brush that LoadLookAndFeel has just
            // stored, so it must run last.
            set 
            {
                _contentDirectory = value;
                LoadProductsAndCheckForButtons();
                LoadLookAndFeel();
                ArrangeCarousel();
            }

        }

        public ProductCarousel(string contentDirectory)
        {
            InitializeComponent();
            ContentDirectory = contentDirectory;
            LoadProductsAndCheckForButtons();
            LoadLookAndFeel();
            ArrangeCarousel();
            SettingsView.ProductCarouselInterface = this;
            SettingsView.InitializeSettingsView();
        }

        /// <summary>
        /// Loads nothing by itself; products and images appear only once ContentDirectory is
        /// assigned.
        /// </summary>
        public ProductCarousel()
        {
            InitializeComponent();
            SettingsView.ProductCarouselInterface = this;
            SettingsView.InitializeSettingsView();
        }

        private void LoadLookAndFeel()
        {
            TouchCarouselBG = new ImageBrush(ImageHelperLib.LoadSingleImageFromFolder(ContentDirectory + "/Backgrounds/CarouselBackground", true));
            MediaSlider.Background = new ImageBrush(ImageHelperLib.LoadSingleImageFromFolder(ContentDirectory + "/Backgrounds/SliderBackground", true));
            // Each optional image is replaced only when its file exists. A missing file leaves the
            // slider or border with whatever image it already had, including one from an earlier
            // content directory.
            if (File.Exists(ContentDirectory + "/LookAndFeel/Arrows/LeftArrow.png"))
            {
                MediaSlider.LeftArrowImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Arrows/LeftArrow.png", UriKind.Absolute), true);
            }
            if (File.Exists(ContentDirectory + "/LookAndFeel/Arrows/RightArrow.png"))
            {
                MediaSlider.RightArrowImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Arrows/RightArrow.png", UriKind.Absolute), true);
            }
            if (File.Exists(ContentDirectory + "/LookAndFeel/Borders/CarouselBorder.png"))
            {
                TouchCarousel.Border.Source = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Borders/CarouselBorder.png", UriKind.Absolute), true);
            }
            if (File.Exists(ContentDirectory + "/LookAndFeel/Borders/SliderBorder.png"))
            {
                MediaSlider.BorderImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Borders/SliderBorder.png", UriKind.Absolute), true);
            }
            if (File.Exists(ContentDirectory + "/LookAndFeel/Media/SoundOff.png"))
            {
                MediaSlider.VolumeOffImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Media/SoundOff.png", UriKind.Absolute), true);
            }
            if (File.Exists(ContentDirectory + "/LookAndFeel/Media/SoundOn.png"))
            {
                MediaSlider.VolumeOnImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Media/SoundOn.png", UriKind.Absolute), true);
            }
            if (File.Exists(ContentDirectory + "/LookAndFeel/Media/PlayImage.png"))
            {
                MediaSlider.PlayImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Media/PlayImage.png", UriKind.Absolute), true);
            }
            if (File.Exists(ContentDirectory + "/LookAndFeel/Media/Pause.png"))
            {
                MediaSlider.PauseImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Media/Pause.png", UriKind.Absolute), true);
            }
        }

        private void LoadProductsAndCheckForButtons()
        {
            try
            {
                // With no Content folder, GetDirectories throws before any product is added. The
                // carousel then receives an empty list and nothing is shown.
                PRODUCTS.Clear();
                string[] directories = Directory.GetDirectories(ContentDirectory + "/Content");
                // Numbering is sequential across folders and then buttons. For example, three
                // product folders plus both button files give indices 0, 1, 2, close 3 and
                // minimize 4, matching their positions in PRODUCTS.
                int i = 0;
                foreach (string dir in directories)
                {
                    // Every product folder needs both thumbnails and a Content subfolder. Any
                    // failure stops the whole load and leaves PRODUCTS partly filled; the carousel
                    // is still loaded from PRODUCTS below, so both hold the same products.
                    BitmapImage unSelected = new BitmapImage(new Uri(dir + "/UnselectedThumbnail.png"));
                    BitmapImage selected = new BitmapImage(new Uri(dir + "/SelectedThumbnail.png"));
                    FileInfo[] files = new DirectoryInfo(dir + "/Content").GetFiles();
                    // Files marked hidden are left out, so they never reach the slider.
                    IEnumerable<FileInfo> visibleFiles = files.Where(f => (f.Attributes & FileAttributes.Hidden) == 0);
                    PRODUCTS.Add(new Product(visibleFiles.Select(f => f.FullName).ToArray(), unSelected, selected, i++));
                }

                //close button
                // The close and minimize entries are added only when their files exist, after all
                // product folders.
                if (File.Exists(ContentDirectory + "/LookAndFeel/Buttons/CloseButton.close"))
                {
                    BitmapImage closeImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Buttons/CloseButton.close"), true);
                    // A button entry's only content path is the button file itself, and the same
                    // image serves as both the selected and unselected thumbnail.
                    PRODUCTS.Add(new Product(new string[] { ContentDirectory + "/LookAndFeel/Buttons/CloseButton.close" }, closeImage, closeImage, i++));
                }

                //minimize button
                if (File.Exists(ContentDirectory + "/LookAndFeel/Buttons/MinimizeButton.minimize"))
                {
                    BitmapImage minimizeImage = ImageHelperLib.LoadBitmapSafely(new Uri(ContentDirectory + "/LookAndFeel/Buttons/MinimizeButton.minimize"), true);
                    // Uses i without incrementing, because minimize is always the last entry
                    // added.
                    PRODUCTS.Add(new Product(new string[] { ContentDirectory + "/LookAndFeel/Buttons/MinimizeButton.minimize" }, minimizeImage, minimizeImage, i));
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error loading the products." + e.Message);
            }

            TouchCarousel.LoadProducts(PRODUCTS);
        }

        private void ArrangeCarousel()
        {
            //figure out what orientation we are in and what our ratios are then arrange the widgets.
            ProductCarouselGrid.ColumnDefinitions.Clear();
            ProductCarouselGrid.RowDefinitions.Clear();
            HideCarouselGrid.Visibility = Visibility.Hidden;
            // A WPF element can have only one logical parent, so the carousel is detached from
            // both possible hosts before it is added to the one this orientation needs.
            ProductCarouselGrid.Children.Remove(TouchCarousel);
            HideCarouselGrid.Children.Remove(TouchCarousel);
            // Emptying the slider here means every rearrangement drops the current content; the
            // block at the end reloads the first product.
            MediaSlider.ClearSlider();
            if (_orientation.Equals(CarouselOrientation.Vertical))
            {
                // Star sizing makes only the proportion matter. With ratio 0.3 the columns become
                // 0.3* and 0.7*, a 30/70 split at any width, even before the first layout pass.
                ProductCarouselGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(_carouselRatio, GridUnitType.Star) });
                ProductCarouselGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1 - _carouselRatio, GridUnitType.Star) });
                Grid.SetColumn(MediaSlider, 1);
                Grid.SetRow(MediaSlider, 0);
                Grid.SetColumn(TouchCarousel, 0);
                Grid.SetRow(TouchCarousel, 0);
                TouchCarousel.Orientation = Orientation.Vertical;
                ProductCarouselGrid.Children.Add(TouchCarousel);
                if (TouchCarouselBG != null)
                {
                    TouchCarousel.Background = TouchCarouselBG;
                }
            }
            else if (_orientation.Equals(CarouselOrientation.Horizontal))
            {
                // Same star split as Vertical, applied to rows, with the carousel on top. For
                // example, ratio 0.25 gives 0.25* over 0.75*.
                ProductCarouselGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(_carouselRatio, GridUnitType.Star) });
                ProductCarouselGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1 - _carouselRatio, GridUnitType.Star) });
                Grid.SetColumn(MediaSlider, 0);
                Grid.SetRow(MediaSlider, 1);
                Grid.SetColumn(TouchCarousel, 0);
                Grid.SetRow(TouchCarousel, 0);
                TouchCarousel.Orientation = Orientation.Horizontal;
                ProductCarouselGrid.Children.Add(TouchCarousel);
                if (TouchCarouselBG != null)
                {
                    TouchCarousel.Background = TouchCarouselBG;
                }
            }
            else if (_orientation.Equals(CarouselOrientation.Hidden))
            {
                // The slider gets the whole grid, and the carousel floats above it in the overlay
                // instead.
                ProductCarouselGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                Grid.SetColumn(MediaSlider, 0);
                Grid.SetRow(MediaSlider, 0);
                //arrange
                Grid.SetColumn(TouchCarousel, 0);
                Grid.SetRow(TouchCarousel, 0);
                TouchCarousel.Orientation = Orientation.Vertical;
                // In Hidden mode the carousel lives in the overlay grid, whose width is
                // ActualWidth times the ratio, set here and kept by userControl_SizeChanged.
                HideCarouselGrid.Width = ActualWidth * _carouselRatio;
                HideCarouselGrid.Children.Add(TouchCarousel);
                HideCarouselGrid.Visibility = Visibility.Visible;
                // Hidden mode ignores the loaded carousel background and uses a translucent black
                // brush, so the slider stays visible beneath it.
                TouchCarousel.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#33000000"));
            }
            if (PRODUCTS.Count > 0)
            {
                ShowContent(PRODUCTS[0].ContentPaths);
            }
        }

        private void ShowContent(IEnumerable<string> contentPaths)
        {
            // The slider is cleared first, so it holds only the chosen product's files, one entry
            // per path, in list order.
            MediaSlider.ClearSlider();
            foreach (var path in contentPaths)
            {
                MediaSlider.AddSingleFile(new FileInfo(path));
            }
        }
        #endregion

        #region "events"
        private void HideShowCarouselButton_Click(object sender, RoutedEventArgs e)
        {
            // The state starts as "ShowCarousel", so the first click hides the carousel.
            if (_carouselCurrentState == "ShowCarousel")
            {
                VisualStateManager.GoToElementState(ProductCarouselGrid, "HideCarousel", true);
                _carouselCurrentState = "HideCarousel";
            }
            else
            {
                VisualStateManager.GoToElementState(ProductCarouselGrid, "ShowCarousel", true);
                _carouselCurrentState = "ShowCarousel";
            }
        }

        private void HideCarousel_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs after every layout pass, so the keyframe always matches the overlay's current
            // size. For example, a width of 300 gives -300, the overlay's full width in the
            // negative direction.
            HideCarouselEndFrame.Value = HideCarouselGrid.ActualWidth * -1;
        }

        private void TouchCarousel_ProductSelected(object sender, TouchCarouselEventArgs e)
        {
            // Uses the event's index directly as a list position. This relies on the sequential
            // numbering given during loading.
            ShowContent(PRODUCTS[e.IndexSelected].ContentPaths);
        }

        #endregion
        #region "Interface"
        public void ShowSettings()
        {
            _currentSettingsState = "ShowSettingsState";
            VisualStateManager.GoToElementState(ProductCarouselGrid, "ShowSettingsState", true);
        }
        public void HideSettings()
        {
            _currentSettingsState = "HideSettingsState";
            VisualStateManager.GoToElementState(ProductCarouselGrid, "HideSettingsState", true);
        }
        public void ToggleSettings()
        {
            // _currentSettingsState starts empty, so the first toggle shows the settings.
            if (_currentSettingsState == "ShowSettingsState")
            {
                HideSettings();
            }
            else
            {
                ShowSettings();
            }
        }

        public void UpdateSettings(ProductCarouselSettings newSettings)
        {
            //check to see if we have to rearange the carousel
            if (Math.Abs(_carouselRatio - newSettings.CarouselRatio) > .001 || _orientation != newSettings.ControlOrientation)
            {
                _carouselRatio = newSettings.CarouselRatio;
                _orientation = newSettings.ControlOrientation;
                ArrangeCarousel();
            }

            // These carousel parameters are applied on every call, whether or not a rearrangement
            // took place.
            TouchCarousel.XCenter = newSettings.Xpos;
            TouchCarousel.YCenter = newSettings.Ypos;
            TouchCarousel.MaximumScale = newSettings.ImageMaxScale;
            TouchCarousel.ImageHeightPx = newSettings.ImageHeight;
            TouchCarousel.ImageWidthPx = newSettings.ImageWidth;
            TouchCarousel.DistanceBetweenImages = newSettings.ImageDistance;
            TouchCarousel.ScaleBetweenImages = newSettings.ScaleDownFactor;
            TouchCarousel.OpacityFadeFactor = newSettings.FadeFactor;
        }
        public void ClearSlider()
        {
            MediaSlider.ClearSlider();
        }
        public void JumpToCatagory(int catagoryIndex)
        {
            // Indices at or above PRODUCTS.Count are ignored silently. The count includes the
            // close and minimize entries.
            if (PRODUCTS.Count > catagoryIndex)
            {
                TouchCarousel.JumpToTarget(catagoryIndex);
            }
        }
        #endregion

        private void userControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // ActualWidth is 0 before the first layout pass, so this handler sets the overlay's
            // real width once the control has a size. For example, 1000 * 0.3 gives 300, and it
            // runs in every orientation.
            HideCarouselGrid.Width = ActualWidth * _carouselRatio;
        }

        private void MediaSlider_WebBrowserFocused(object sender, EventArgs e)
        {
            if (_orientation.Equals(CarouselOrientation.Hidden))
            {
                MessageBox.Show("Web Browsers are not supported on Hidden mode.");
                // Only the local field changes, keeping the current ratio. A later UpdateSettings
                // that still asks for Hidden will see a different orientation and rearrange back
                // to Hidden.
                _orientation = CarouselOrientation.Vertical;
                ArrangeCarousel();
            }
        }
	}
}
