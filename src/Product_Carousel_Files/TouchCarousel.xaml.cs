using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace JalvoTix.Product_Carousel_Files
{
    /// <summary>
    /// Shows the products' thumbnails in a row along its Orientation, the selected one at the
    /// centre. A tap selects a product, a drag scrolls the row.
    /// </summary>
    public partial class TouchCarousel : UserControl
    {
        #region Private Fields

        /// <summary>
        /// The list position at the centre of the row; between two positions while the row moves.
        /// </summary>
        private static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(double), typeof(TouchCarousel),
                new PropertyMetadata(0d, (d, e) => ((TouchCarousel) d).PlaceImages()));

        private readonly List<Image> IMAGES = new List<Image>();
        private List<Product> _products = new List<Product>();
        private int _selectedIndex;
        private Orientation _orientation = Orientation.Horizontal;
        private double _xCenter;
        private double _yCenter;
        private double _maximumScale = 1.5;
        private double _imageWidthPx = 100;
        private double _imageHeightPx = 100;
        private double _distanceBetweenImages = 150;
        private double _scaleBetweenImages = 0.5;
        private double _opacityFadeFactor = 0.5;

        #endregion Private Fields

        /// <summary>
        /// Raised when a product is selected, with that product's Index.
        /// </summary>
        public event EventHandler<TouchCarouselEventArgs> ProductSelected;

        #region Public Properties

        public Orientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; PlaceImages(); }
        }

        /// <summary>
        /// Pixels the selected image is moved right from the centre.
        /// </summary>
        public double XCenter
        {
            get { return _xCenter; }
            set { _xCenter = value; PlaceImages(); }
        }

        /// <summary>
        /// Pixels the selected image is moved down from the centre.
        /// </summary>
        public double YCenter
        {
            get { return _yCenter; }
            set { _yCenter = value; PlaceImages(); }
        }

        /// <summary>
        /// The scale of the selected image.
        /// </summary>
        public double MaximumScale
        {
            get { return _maximumScale; }
            set { _maximumScale = value; PlaceImages(); }
        }

        public double ImageWidthPx
        {
            get { return _imageWidthPx; }
            set { _imageWidthPx = value; PlaceImages(); }
        }

        public double ImageHeightPx
        {
            get { return _imageHeightPx; }
            set { _imageHeightPx = value; PlaceImages(); }
        }

        /// <summary>
        /// Pixels from one image to the next along the Orientation.
        /// </summary>
        public double DistanceBetweenImages
        {
            get { return _distanceBetweenImages; }
            set { _distanceBetweenImages = value; PlaceImages(); }
        }

        /// <summary>
        /// How much smaller each image is than its neighbour nearer the centre.
        /// </summary>
        public double ScaleBetweenImages
        {
            get { return _scaleBetweenImages; }
            set { _scaleBetweenImages = value; PlaceImages(); }
        }

        /// <summary>
        /// How much opacity each image loses per place away from the centre.
        /// </summary>
        public double OpacityFadeFactor
        {
            get { return _opacityFadeFactor; }
            set { _opacityFadeFactor = value; PlaceImages(); }
        }

        #endregion Public Properties

        public TouchCarousel()
        {
            InitializeComponent();
        }

        #region Public Methods

        /// <summary>
        /// Shows one image per product and selects the first without raising ProductSelected.
        /// </summary>
        public void LoadProducts(List<Product> products)
        {
            _products = products;
            IMAGES.Clear();
            ImageCanvas.Children.Clear();
            foreach (Product product in products)
            {
                var image = new Image
                            {
                                Stretch = Stretch.Uniform,
                                RenderTransformOrigin = new Point(.5, .5)
                            };
                IMAGES.Add(image);
                ImageCanvas.Children.Add(image);
            }

            _selectedIndex = 0;
            UpdateThumbnails();
            BeginAnimation(PositionProperty, null);
            SetValue(PositionProperty, 0d);
            PlaceImages();
        }

        /// <summary>
        /// Selects the product at the given list position.
        /// </summary>
        public void JumpToTarget(int target)
        {
            _selectedIndex = target;
            UpdateThumbnails();

            // The base value is set to the target first, so the value stays there when the
            // animation is removed at the next drag.
            double from = (double) GetValue(PositionProperty);
            SetValue(PositionProperty, (double) target);
            BeginAnimation(PositionProperty, new DoubleAnimation(from, target, TimeSpan.FromSeconds(.3)));

            if (ProductSelected != null)
                ProductSelected(this, new TouchCarouselEventArgs(_products[target].Index));
        }

        #endregion Public Methods

        #region Event Handlers

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PlaceImages();
        }

        private void UserControl_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            e.ManipulationContainer = this;
            // A moving row stops where it is, so the finger takes it from there.
            double position = (double) GetValue(PositionProperty);
            BeginAnimation(PositionProperty, null);
            SetValue(PositionProperty, position);
        }

        private void UserControl_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (IMAGES.Count == 0)
                return;

            double move = Orientation == Orientation.Horizontal
                              ? e.DeltaManipulation.Translation.X
                              : e.DeltaManipulation.Translation.Y;
            double position = (double) GetValue(PositionProperty) - move / DistanceBetweenImages;
            SetValue(PositionProperty, Math.Max(0, Math.Min(IMAGES.Count - 1, position)));
        }

        private void UserControl_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (IMAGES.Count == 0)
                return;

            // As in the MediaSlider, a touch that moved less than 20 px counts as a tap.
            Vector translation = e.TotalManipulation.Translation;
            if (Math.Abs(translation.X) < 20 && Math.Abs(translation.Y) < 20)
                SelectImageAt(e.ManipulationOrigin);
            else
                JumpToTarget((int) Math.Round((double) GetValue(PositionProperty)));
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Touches are handled as manipulations, so only a real mouse click selects here.
            if (e.StylusDevice == null)
                SelectImageAt(e.GetPosition(this));
        }

        #endregion Event Handlers

        #region Helper Methods

        private void SelectImageAt(Point point)
        {
            int index = IMAGES.IndexOf(InputHitTest(point) as Image);
            if (index >= 0)
                JumpToTarget(index);
        }

        private void UpdateThumbnails()
        {
            for (int i = 0; i < IMAGES.Count; i++)
            {
                IMAGES[i].Source = i == _selectedIndex ? _products[i].SelectedThumbnail : _products[i].Thumbnail;
            }
        }

        /// <summary>
        /// Places each image by its distance k from the centre position: k × DistanceBetweenImages
        /// along the Orientation, scaled by MaximumScale - k × ScaleBetweenImages, with opacity
        /// 1 - k × OpacityFadeFactor.
        /// </summary>
        private void PlaceImages()
        {
            double position = (double) GetValue(PositionProperty);
            for (int i = 0; i < IMAGES.Count; i++)
            {
                Image image = IMAGES[i];
                double places = i - position;
                double offset = places * DistanceBetweenImages;
                double scale = Math.Max(0, MaximumScale - Math.Abs(places) * ScaleBetweenImages);

                image.Width = ImageWidthPx;
                image.Height = ImageHeightPx;
                image.RenderTransform = new ScaleTransform(scale, scale);
                image.Opacity = Math.Max(0, 1 - Math.Abs(places) * OpacityFadeFactor);
                // The images nearest the centre are drawn on top.
                Panel.SetZIndex(image, -(int) (Math.Abs(places) * 100));
                Canvas.SetLeft(image, (ActualWidth - ImageWidthPx) / 2 + XCenter + (Orientation == Orientation.Horizontal ? offset : 0));
                Canvas.SetTop(image, (ActualHeight - ImageHeightPx) / 2 + YCenter + (Orientation == Orientation.Vertical ? offset : 0));
            }
        }

        #endregion Helper Methods
    }
}
