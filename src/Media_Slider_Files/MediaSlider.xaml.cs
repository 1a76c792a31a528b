using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;

namespace JalvoTix.Media_Slider_Files
{
    /// <summary>
    /// Interaction logic for MediaSlider.xaml
    /// </summary>
    public partial class MediaSlider : UserControl, IMediaSlider
    {
        #region Private Fields

        internal static readonly string[] VALID_IMAGE_FORMATS = new string[]{".jpg", ".png", ".jpeg", ".bmp", ".tiff", ".gif"};
        private readonly string[] VALID_VIDEO_FORMATS = new string[]{".wmv", ".wma", ".mp4", ".m4v", ".avi"};
        private readonly Queue<FrameworkElement> UNLOADED_ELEMENTS = new Queue<FrameworkElement>();
        private readonly DispatcherTimer ADD_ELEMENTS_TIMER = new DispatcherTimer() {Interval = TimeSpan.FromMilliseconds(100)};

        private BackgroundLoader _elementBackgroundLoader = new BackgroundLoader();

        /// <summary>
        /// Horizontal offset of the grid in pixels. It stays at 0 or below and is clamped between
        /// -(grid width - control width) and 0.
        /// </summary>
        private double _sliderTarget;
        private bool _isAnimating;
        private int _numColumns;
        private string _currentMediaControlsState = "";
        private bool _hideMediaControls;
        /// <summary>
        /// Starts at -1 so the first snap always counts as a change of column.
        /// </summary>
        private int _previousColumnNumber = -1;

        #endregion Private Fields

        #region root canvas stuff

        /// <summary>
        /// Event is raised if a media element ends.
        /// </summary>
        public event EventHandler MediaFinished;
        /// <summary>
        /// Event is raise in a media element stops.
        /// </summary>
        public event EventHandler MediaStopped;
        /// <summary>
        /// Event is raised if a media element starts.
        /// </summary>
        public event EventHandler MediaStarted;
        /// <summary>
        /// Raised if the displayed media is a webpage.
        /// </summary>
        public event EventHandler WebBrowserFocused;
        /// <summary>
        /// Raised if a video or gif is displayed and focused.
        /// </summary>
        public event EventHandler MediaElementFocused;
        /// <summary>
        /// Raised if a video or gif is displayed and loses focus.
        /// </summary>
        public event EventHandler MediaElementLostFocus;

        #endregion root canvas stuff

        #region Public Properties

        /// <summary>
        /// Sets the left arrow appearance image.
        /// </summary>
        [Browsable(true)]
        public ImageSource LeftArrowImage
        {
            set { LeftButtonImage.Source = value; }
            get { return LeftButtonImage.Source; }
        }

        /// <summary>
        /// Sets the right arrow appearance image.
        /// </summary>
        [Browsable(true)]
        public ImageSource RightArrowImage
        {
            set { RightButtonImage.Source = value; }
            get { return RightButtonImage.Source; }
        }

        /// <summary>
        /// Sets the border image
        /// </summary>
        [Browsable(true)]
        public ImageSource BorderImage
        {
            set { Border.Source = value; }
            get { return Border.Source; }
        }

        /// <summary>
        /// Image displayed when the media is muted.
        /// </summary>
        [Browsable(true)]
        public ImageSource VolumeOffImage { get; set; }

        /// <summary>
        /// Image displayed when the media is at full volume.
        /// </summary>
        [Browsable(true)]
        public ImageSource VolumeOnImage { get; set; }

        /// <summary>
        /// Image displayed when the media is playing.
        /// </summary>
        [Browsable(true)]
        public ImageSource PlayImage { get; set; }

        /// <summary>
        /// Image displayed when the media is paused.
        /// </summary>
        [Browsable(true)]
        public ImageSource PauseImage { get; set; }

        /// <summary>
        /// If true, the controls will be hidden permanently. To restore controls,
        /// simply set this back to false.
        /// </summary>
        [Browsable(true)]
        public bool HideControls
        {
            // Setting this to true hides both arrows and the media buttons. Setting it to false
            // brings the arrows back, but the media buttons reappear only on the next tap on a
            // video.
            get { return _hideMediaControls; }
            set
            {
                _hideMediaControls = value;
                SetLeftRightButtonVisibility();
                if (_hideMediaControls)
                {
                    ToggleMediaControlsState();
                }
            }
        }

        /// <summary>
        /// If true slide inertia is enabled when sliding the media slider.
        /// </summary>
        [Browsable(true)]
        public bool EnableInertia { get; set; }

        /// <summary>
        /// The inertia value is used to determine how fast the slide slows down
        /// after releasing the finger from the window.
        /// </summary>
        [Browsable(true)]
        public double InertiaValue { get; set; }


        /// <summary>
        /// Returns the state of the MediaElement at the index currently being viewed.
        /// </summary>
        [Browsable(true)]
        public MediaState CurrentVideoState => GetMediaState(GetCurrentMediaElement());

        #endregion Public Properties

        #region Constructors

        public MediaSlider()
        {
            InitializeComponent();
            IntializeProperties();
            InitializeTimerMethods();
            HideMediaControls();
        }

        public MediaSlider(DirectoryInfo mediaDirectory)
        {
            InitializeComponent();
            IntializeProperties();
            InitializeTimerMethods();
            HideMediaControls();

            // Loading waits for Loaded so ActualWidth is known when the column widths are set from
            // it.
            AddOnFirstLoad(() => AddMediaFromDirectory(mediaDirectory));

        }

        public MediaSlider(FileInfo file)
        {
            InitializeComponent();
            IntializeProperties();
            InitializeTimerMethods();
            HideMediaControls();
            AddOnFirstLoad(() => AddSingleFile(file.FullName));
        }

        #endregion Constructors

        #region iSlider Methods

        /// <summary>
        /// Moves the MediaSlider one image left.
        /// </summary>
        public void MoveLeft()
        {
            HideMediaControls();

            // Moving left adds one screen width. It is clamped at 0, the first column.
            if ((_sliderTarget += ActualWidth) > 0)
            {
                _sliderTarget = 0;
            }

            SnapSliderToTarget(true);
        }

        /// <summary>
        /// Moves the MediaSlider one image right.
        /// </summary>
        public void MoveRight()
        {
            HideMediaControls();
            var maxValue = -(MediaGrid.ActualWidth - ActualWidth);
            // Moving right subtracts one width, clamped so the last column fills the screen.
            if ((_sliderTarget -= ActualWidth) < maxValue)
            {
                _sliderTarget = maxValue;
            }

            SnapSliderToTarget(true);
        }

        /// <summary>
        /// Takes a directory and adds all valid image and video files in the directory to the MediaSlider.
        /// </summary>
        /// <param name="mediaDirectory">A Driectory containing files.</param>
        public void AddMediaFromDirectory(DirectoryInfo mediaDirectory)
        {
            foreach (FileInfo fileInfo in mediaDirectory.GetFiles())
            {
                AddSingleFile(fileInfo.FullName);
            }
        }

        /// <summary>
        /// Clears all disposes of all memory used and clears all Children from
        /// the MediaSlider.
        /// </summary>
        public void ClearSlider()
        {
            // The loader is replaced, not reused, so images still loading for the old content do
            // not land in the new columns. The new instance needs its handler attached again.
            _elementBackgroundLoader.CancelWorker();
            _elementBackgroundLoader = new BackgroundLoader();
            _elementBackgroundLoader.ElementLoaded += ElementBackgroundLoaderOnElementLoaded;
            UNLOADED_ELEMENTS.Clear();
            ADD_ELEMENTS_TIMER.Stop();

            var mediaElements = MediaGrid.Children.OfType<MediaElement>();
            // Each video is stopped and its Source cleared before the children are removed, so
            // playback ends and the media is released.
            foreach (var child in mediaElements)
            {
                child.Stop();
                child.Source = null;
            }

            MediaGrid.Children.Clear();
            MediaGrid.ColumnDefinitions.Clear();
            // After the column count becomes zero, SnapSliderToTarget returns early, so
            // RefreshMediaSlider here only sets the grid width to zero.
            _sliderTarget = 0;
            _numColumns = 0;
            RefreshMediaSlider();
        }

        /// <summary>
        /// Refreshes the MediaSlider so the displayed picture fits to the correct
        /// size.
        /// </summary>
        public void RefreshMediaSlider()
        {
            // The grid holds one screen-wide column per item. It is then re-snapped without
            // animation so the offset stays a whole column after a resize.
            MediaGrid.Width = _numColumns * ActualWidth;
            foreach (ColumnDefinition column in MediaGrid.ColumnDefinitions)
            {
                column.Width = new GridLength(ActualWidth);
            }
            SnapSliderToTarget(false);
        }

        /// <summary>
        /// Takes a FileInfo object and adds it to the end of the MediaSlider.
        /// </summary>
        /// <param name="filePath"></param>
        public void AddSingleFile(FileInfo filePath)
        {
            AddSingleFile(filePath.FullName);
        }

        /// <summary>
        /// Jumps to the given column and displays it to the user. If the given column is greater than the 
        /// column amount then it will move to the last column.
        /// </summary>
        /// <param name="column">The column to move to</param>
        /// <param name="animate"></param>
        public void JumpToColumn(int column, bool animate)
        {
            // Out-of-range columns are clamped. With 3 columns at width 1000, column 5 gives
            // -5000, which becomes -2000 (the last column), and a negative column becomes column
            // 0.
            _sliderTarget = -1 * (column * ActualWidth);

            if (_sliderTarget > 0)
            {
                _sliderTarget = 0;
            }

            var maxValue = -(MediaGrid.ActualWidth - ActualWidth);
            if (_sliderTarget < maxValue)
            {
                _sliderTarget = maxValue;
            }
            SnapSliderToTarget(animate);
        }

        /// <summary>
        /// If the current index is a MediaElement it will be atopped if it's playing.
        /// If this is the case then it returns true if it stopped, otherwise returns false
        /// if it's aleady stopped or if the current top index is not a MediaElement (ie. if
        /// it's a JPG and not a video)
        /// </summary>
        /// <returns></returns>
        public bool StopMedia()
        {
            MediaElement currentMediaElement = GetCurrentMediaElement();
            if (currentMediaElement == null)
                return false;

            // Exceptions from Stop are swallowed and reported as false. MediaStopped is raised
            // only on success.
            try
            {
                currentMediaElement.Stop();
                if (MediaStopped != null)
                    MediaStopped(this, new EventArgs());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// If the current index is a MediaElement it will be started.
        /// If this is the case then it returns true if it started, otherwise returns false
        /// if the current top index is not a MediaElement (ie. if
        /// it's a JPG and not a video)
        /// </summary>
        /// <returns></returns>
        public bool StartMedia()
        {
            MediaElement currentMediaElement = GetCurrentMediaElement();
            if (currentMediaElement == null)
                return false;

            // Exceptions from Play are swallowed and reported as false. MediaStarted is raised
            // only on success.
            try
            {
                currentMediaElement.Play();
                if (MediaStarted != null)
                    MediaStarted(this, new EventArgs());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion iSlider Methods

        #region Initialization

        private void InitializeTimerMethods()
        {
            ADD_ELEMENTS_TIMER.Tick += AddElementsTimerOnTick;
            _elementBackgroundLoader.ElementLoaded += ElementBackgroundLoaderOnElementLoaded;

        }

        /// <summary>
        /// Runs addMedia at the first Loaded only, so a control that is loaded again adds nothing
        /// twice.
        /// </summary>
        private void AddOnFirstLoad(Action addMedia)
        {
            RoutedEventHandler onFirstLoad = null;
            onFirstLoad = (sender, args) =>
                          {
                              Loaded -= onFirstLoad;
                              addMedia();
                          };
            Loaded += onFirstLoad;
        }

        private void IntializeProperties()
        {
            EnableInertia = false;
            InertiaValue = 600*16;


            RightArrowImage = new BitmapImage(new Uri(@"/JalvoTix;component/Images/Right.png", UriKind.Relative));
            LeftArrowImage = new BitmapImage(new Uri(@"/JalvoTix;component/Images/Left.png", UriKind.Relative));
            VolumeOnImage = new BitmapImage(new Uri(@"/JalvoTix;component/Images/VolumeOn.png", UriKind.Relative));
            VolumeOffImage = new BitmapImage(new Uri(@"/JalvoTix;component/Images/VolumeOff.png", UriKind.Relative));
            UpdateVolumeImage();
            PauseImage = new BitmapImage(new Uri(@"/JalvoTix;component/Images/Pause.png", UriKind.Relative));
            PlayImage = new BitmapImage(new Uri(@"/JalvoTix;component/Images/Play.png", UriKind.Relative));
            UpdatePlayPauseImage();
        }

        #endregion Initialization

        #region EventHandlers (Button Clicks, Mouse Clicks, etc)

        private void RightButton_Clicked(object sender, RoutedEventArgs e)
        {
            MoveRight();
        }

        private void LeftButton_Clicked(object sender, RoutedEventArgs e)
        {
            MoveLeft();
        }

        private void PlayPauseButton_Click(object sender, RoutedEventArgs e)
        {
            MediaElement currentMediaElement = GetCurrentMediaElement();
            if (currentMediaElement == null)
            {
                return;
            }

            // Pausing raises MediaStopped and playing raises MediaStarted, matching the events
            // raised when columns change.
            if (GetMediaState(currentMediaElement) == MediaState.Play)
            {
                currentMediaElement.Pause();
                if (MediaStopped != null)
                    MediaStopped(this, new EventArgs());
            }
            else
            {
                currentMediaElement.Play();
                if (MediaStarted != null)
                    MediaStarted(this, new EventArgs());
            }
            UpdatePlayPauseImage();
        }

        private void VolumeButton_Click(object sender, RoutedEventArgs e)
        {
            MediaElement currentMediaElement = GetCurrentMediaElement();
            if (currentMediaElement == null)
                return;

            // Mute toggles between 0 and 1. Volumes below 0.001 count as muted.
            currentMediaElement.Volume = (currentMediaElement.Volume < .001) ? 1 : 0;
            UpdateVolumeImage();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only width changes need a relayout. The grid height is bound to the control height
            // in XAML.
            if (!e.WidthChanged)
            {
                return;
            }
            // The offset is in pixels of the old width, so it is scaled to the new width and the
            // same column stays in view.
            if (e.PreviousSize.Width > 0)
            {
                _sliderTarget *= e.NewSize.Width / e.PreviousSize.Width;
            }
            RefreshMediaSlider();
        }

        #endregion EventHandlers (Button Clicks, Mouse Clicks, etc)

        #region Adding MediaElements/Video/Gifs/Images/Webpages

        private void AddSingleFile(string path)
        {
            var file = new FileInfo(path);

            // Extensions are lowercased, so matching ignores case. Image and video extensions are
            // folded into .image and .video before the switch.
            string extension = file.Extension.ToLower();
            if (VALID_IMAGE_FORMATS.Contains(extension))
                extension = ".image";
            if (VALID_VIDEO_FORMATS.Contains(extension))
                extension = ".video";

            FrameworkElement newElement = null;
            switch (extension)
            {
                case ".image":
                {
                    MediaGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(ActualWidth)});
                    // The column index is reserved now, before the image loads in the background,
                    // so images keep their file order even when they finish loading out of order.
                    _elementBackgroundLoader.AddImageToQueue(path, _numColumns++);
                    return;
                }
                case ".video":
                {
                    newElement = MakeVideo(path);
                    break;
                }
                case ".webpage":
                {
                    newElement = MakeWebPage(path);
                    break;
                }
                // .minimize and .close files are shown as images whose touch minimizes the main
                // window or ends the process.
                case ".minimize":
                {
                    newElement = MakeImage(path);
                    newElement.TouchUp += (sender, args) => Application.Current.MainWindow.WindowState = WindowState.Minimized;
                    break;
                }
                case ".close":
                {
                    newElement = MakeImage(path);
                    newElement.TouchUp += (sender, args) => Environment.Exit(0);
                    break;
                }
                // Files with any other extension are skipped and add no column.
                default:
                {
                    return;
                }
            }
            MediaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ActualWidth) });
            Grid.SetColumn(newElement, _numColumns++);
            SetLeftRightButtonVisibility();

            // Elements are not put into the grid here. They are queued and added one per timer
            // tick (100 ms), so adding many files does not hold up the UI thread in one long pass.
            UNLOADED_ELEMENTS.Enqueue(newElement);
            if(!ADD_ELEMENTS_TIMER.IsEnabled)
                ADD_ELEMENTS_TIMER.Start();

        }

        private void ElementBackgroundLoaderOnElementLoaded(object sender, MsBackgroundLoadEventArgs msBackgroundLoadEventArgs)
        {
            Image newImage = new Image()
            {
                Stretch = Stretch.Fill,
                Source = msBackgroundLoadEventArgs.LoadedImage.LoadedBitmapImage,
            };
            Grid.SetColumn(newImage, msBackgroundLoadEventArgs.LoadedImage.Tag);

            UNLOADED_ELEMENTS.Enqueue(newImage);
            if (!ADD_ELEMENTS_TIMER.IsEnabled)
                ADD_ELEMENTS_TIMER.Start();

        }

        /// <summary>
        /// Adds one queued element per tick. When the queue is empty, the timer stops and the
        /// layout is refreshed once, so column widths and the snap match the final column count.
        /// </summary>
        private void AddElementsTimerOnTick(object sender, EventArgs eventArgs)
        {
            if (UNLOADED_ELEMENTS.Count > 0)
            {
                PolishAndAddNextInQueue();
                return;
            }

            ADD_ELEMENTS_TIMER.Stop();

            RefreshMediaSlider();
        }

        private void PolishAndAddNextInQueue()
        {
            FrameworkElement child = UNLOADED_ELEMENTS.Dequeue();
            MediaGrid.Children.Add(child);
            MediaGrid.Width = _numColumns * ActualWidth;

            // Translation is measured against the fixed RootCanvas rather than the child. The
            // child moves with the grid transform during a drag.
            child.ManipulationStarting += (s, args) => args.ManipulationContainer = RootCanvas;
            child.ManipulationDelta += MediaOnManipulationDelta;
            child.ManipulationCompleted += MediaOnManipulationCompleted;

            child.IsManipulationEnabled = true;

            if (EnableInertia)
                child.ManipulationInertiaStarting += (s, args) =>
                                                     {
                                                         // Deceleration scales with 1 / width², so it is
                                                         // lower on wider screens. The default 9600 at width
                                                         // 1000 gives 0.0096.
                                                         args.TranslationBehavior.DesiredDeceleration = InertiaValue / (ActualWidth * ActualWidth);
                                                         args.Handled = true;
                                                     };

            child.TouchDown += (sender, args) =>
                               {
                                   if (!_isAnimating)
                                       return;

                                   // The slide stops where it has got to: that offset becomes the
                                   // target, and a still transform holds it once the animation is
                                   // removed from the grid's transform.
                                   _sliderTarget = MediaGrid.RenderTransform.Value.OffsetX;
                                   MediaGrid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, null);
                                   MediaGrid.RenderTransform = new TranslateTransform(_sliderTarget, 0);
                                   _isAnimating = false;
                               };
        }

        private static FrameworkElement MakeImage(string path)
        {
            Image newImage = new Image()
                             {
                                 Source = ImageHelperLib.LoadBitmapSafely(new Uri(path), true), 
                                 Stretch = Stretch.Uniform
                             };

            return newImage;
        }

        private FrameworkElement MakeVideo(string path)
        {
            var newElement = new MediaElement()
                             {
                                 Volume = 1,
                                 Source = new Uri(path),
                                 LoadedBehavior = MediaState.Manual,
                                 UnloadedBehavior = MediaState.Manual
                             };

            // With Manual loaded behavior, Play followed by Pause opens the media but leaves it
            // paused. It starts only when SnapSliderToTarget finds its column in view.
            newElement.Play();
            newElement.Pause();
            newElement.MediaFailed += (sender, args) =>
                                      {
                                          newElement.Play();
                                          newElement.Pause();
                                      };
            // Videos loop: MediaFinished is raised, the position goes back to 0.1 s, playback
            // restarts and MediaStarted is raised.
            newElement.MediaEnded += (sender, args) =>
                                     {
                                         if (MediaFinished != null)
                                             MediaFinished(this, new EventArgs());
                                         newElement.Position = TimeSpan.FromSeconds(.1);
                                         newElement.Play();
                                         if (MediaStarted != null)
                                             MediaStarted(this, new EventArgs());
                                     };

            newElement.ManipulationStarting += (sender, args) =>
                                               {
                                                   if (MediaElementLostFocus != null)
                                                       MediaElementLostFocus(this, new EventArgs());
                                               };

            return newElement;
        }

        private static FrameworkElement MakeWebPage(string path)
        {
            var newElement = new WebBrowser();
            // A .webpage file holds the address to open as its text content. It is not HTML
            // itself.
            newElement.Navigate(new Uri(File.ReadAllText(path)));
            return newElement;
        }

        #endregion Adding MediaElements/Video/Gifs/Images/Webpages

        #region Event Handlers (ManipulationCompleted, ManipiulationDelta, etc)

        private void MediaOnManipulationCompleted(object sender, ManipulationCompletedEventArgs args)
        {
            Vector translation = args.TotalManipulation.Translation;
            // A touch that moved less than 20 px on both axes counts as a tap. A tap on a video
            // toggles the play/volume buttons, and any other gesture hides them. Both then snap to
            // the nearest column.
            if(Math.Abs(translation.X) < 20 && Math.Abs(args.TotalManipulation.Translation.Y) < 20 && sender is MediaElement)
                    ToggleMediaControlsState();
            else
                HideMediaControls();

            SnapSliderToTarget(true);
        }

        private void MediaOnManipulationDelta(object sender, ManipulationDeltaEventArgs args)
        {
            double valueChange = args.DeltaManipulation.Translation.X;
            // On screens wider than 2000 px a drag moves the slider twice the finger distance.
            double modifiedValueChange = ActualWidth > 2000 ? valueChange*2 : valueChange;
            _sliderTarget += modifiedValueChange;
            if (_sliderTarget > 0)
            {
                _sliderTarget = 0;
                MediaGrid.RenderTransform = new MatrixTransform(1, 0, 0, 1, 0, 0);
                return;
            }

            // The leftmost allowed offset: with 3 columns at width 1000 the grid is 3000 wide, so
            // the limit is -2000 (last column).
            double maxValue = -(MediaGrid.ActualWidth - ActualWidth);
            if (_sliderTarget < maxValue)
            {
                _sliderTarget = maxValue;
            }

            MediaGrid.RenderTransform = new TranslateTransform(_sliderTarget, 0);
        }
        #endregion Event Handlers (ManipulationCompleted, ManipiulationDelta, etc)

        #region Miscellaneous Helper Methods

        private void SnapSliderToTarget(bool animate)
        {
            if (_numColumns == 0 || ActualWidth < .0001)
                return;

            // C# % keeps the sign of the dividend, so with a target of zero or below the remainder
            // runs from -ActualWidth to 0. At width 1000 a target of -1300 gives remainder -300,
            // which is at least -500, so it snaps back to -1000 (column 1). A target of -1700
            // gives remainder -700, so it subtracts 1000 - 700 = 300 and lands on -2000 (column
            // 2).
            double remainder = _sliderTarget%ActualWidth;

            double min = ActualWidth/-2d;
            _sliderTarget -= remainder >= min ? remainder : ActualWidth + remainder;

            // Column index now in view. After the snap above the target is a whole multiple of
            // ActualWidth, so the (int) casts below see a whole number.
            double column = (_sliderTarget/ActualWidth)*-1;
            bool webBrowserInView = false;

            foreach (object child in MediaGrid.Children)
            {
                if (child is MediaElement)
                {
                    var mediaElement = child as MediaElement;
                    if (Grid.GetColumn(mediaElement) == (int) column)
                    {
                        // Volume is reset to 1 only when the column changes, so a mute set with
                        // the volume button lasts when the same column is snapped again.
                        if ((int) column != _previousColumnNumber)
                            mediaElement.Volume = 1;
                        mediaElement.Play();
                        if (MediaStarted != null)
                            MediaStarted(this, new EventArgs());

                        if (MediaElementFocused != null)
                            MediaElementFocused(this, new EventArgs());
                    }
                    else
                    {
                        // Every video outside the current column is muted, paused and set back to
                        // 0.1 s, so only the video in view plays or is heard.
                        mediaElement.Volume = 0;
                        mediaElement.Pause();
                        if (MediaStopped != null)
                            MediaStopped(this, new EventArgs());
                        mediaElement.Position = TimeSpan.FromSeconds(.1);
                    }
                }
                else if (child is WebBrowser && Grid.GetColumn((WebBrowser)child) == (int)column)
                {
                    webBrowserInView = true;
                }
            }

            // Raised once every video has been paused or played, since a handler may rebuild the
            // children that the loop above walks.
            if (webBrowserInView && WebBrowserFocused != null)
                WebBrowserFocused(this, new EventArgs());

            _previousColumnNumber = (int) column;

            if (animate)
            {
                _isAnimating = true;

                var doubleAnimation = new DoubleAnimation(_sliderTarget, TimeSpan.FromSeconds(.2));
                // FillBehavior.Stop drops the animated value when the animation ends. The
                // Completed handler then puts in a fresh TranslateTransform at the target so the
                // grid stays where it stopped.
                doubleAnimation.FillBehavior = FillBehavior.Stop;
                doubleAnimation.Completed += (sender, args) =>
                                             {
                                                 _isAnimating = false;
                                                 MediaGrid.RenderTransform = new TranslateTransform(_sliderTarget, 0);
                                             };

                MediaGrid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, doubleAnimation);
            }
            else
            {
                MediaGrid.RenderTransform = new TranslateTransform(_sliderTarget, 0);
            }

            SetLeftRightButtonVisibility();
            UpdatePlayPauseImage();
            UpdateVolumeImage();
        }

        private void ToggleMediaControlsState()
        {
            // The buttons are shown only if they are currently hidden and not suppressed by
            // HideControls. Every other case hides them.
            if (_currentMediaControlsState.Equals("HidingControls") && !_hideMediaControls)
            {
                ShowMediaControls();
            } else
                HideMediaControls();
        }

        private void ShowMediaControls()
        {
            if (!_hideMediaControls)
            {
                VisualStateManager.GoToElementState(RootCanvas, "ShowingControls", true);
                _currentMediaControlsState = "ShowingControls";
            }
            else
            {
                HideMediaControls();
            }
        }

        private void HideMediaControls()
        {
            VisualStateManager.GoToElementState(RootCanvas, "HidingControls", true);
            _currentMediaControlsState = "HidingControls";
        }

        public void SetLeftRightButtonVisibility()
        {
            if (_hideMediaControls)
            {
                LeftButton.Visibility = Visibility.Hidden;
                RightButton.Visibility = Visibility.Hidden;
                return;
            }
            // The left arrow hides on the first column and the right arrow hides when the target
            // equals -(columns - 1) × width, the last column.
            LeftButton.Visibility = (Math.Abs(_sliderTarget) < .001) ? Visibility.Hidden : Visibility.Visible;
            var maxValue = ActualWidth*(_numColumns - 1);
            RightButton.Visibility = (Math.Abs(_sliderTarget + maxValue) < .001)
                                         ? Visibility.Hidden
                                         : Visibility.Visible;
        }

        private void UpdatePlayPauseImage()
        {
            MediaElement currentMediaElement = GetCurrentMediaElement();
            if (currentMediaElement == null)
                return;

            PlayPauseImage.Source = GetMediaState(currentMediaElement).Equals(MediaState.Play) ? PauseImage : PlayImage;
        }

        private void UpdateVolumeImage()
        {
            MediaElement currentMediaElement = GetCurrentMediaElement();
            if (currentMediaElement == null)
                return;

            // Any volume below 0.5 shows the muted image.
            VolumeButtonImage.Source = (currentMediaElement.Volume < .5) ? VolumeOffImage : VolumeOnImage;
        }

        private MediaElement GetMediaElementFromColumn(int column)
        {
            foreach (object child in MediaGrid.Children)
            {
                if (child is MediaElement && Grid.GetColumn((MediaElement)child) == column)
                {
                    return child as MediaElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the column in view holds an image, web page or nothing.
        /// </summary>
        private MediaElement GetCurrentMediaElement()
        {
            double value = (_sliderTarget/ActualWidth)*-1;
            return GetMediaElementFromColumn((int) value);
        }

        /// <summary>
        /// MediaElement has no public playback state, so this reads the private
        /// _helper._currentState field by reflection. It relies on those private WPF field names
        /// and returns MediaState.Manual when either field is not found, or when there is no
        /// MediaElement (an image or web page column is in view).
        /// </summary>
        private static MediaState GetMediaState(MediaElement mediaElement)
        {
            var helperFld = typeof(MediaElement).GetField("_helper", BindingFlags.NonPublic | BindingFlags.Instance);
            if (helperFld == null || mediaElement == null)
                return MediaState.Manual;

            var helperObj = helperFld.GetValue(mediaElement);

            var stateFld = helperObj.GetType().GetField("_currentState", BindingFlags.NonPublic | BindingFlags.Instance);
            if (stateFld == null)
                return MediaState.Manual;

            var state = (MediaState)stateFld.GetValue(helperObj);

            return state;
        }

        /// <summary>
        /// Returns the state of the current media.
        /// </summary>
        /// <returns></returns>
        public MediaState TogglePlayPause()
        {
            return GetMediaState(GetCurrentMediaElement());
        }

        /// <summary>
        /// Returns the volume of the current media.
        ///
        /// If the object is not a MediaElement(ie. an image) then -1 is returned since the object
        /// does not support sound.
        /// </summary>
        /// <returns></returns>
        public double ToggleVolume()
        {
            MediaElement currentMediaElement = GetCurrentMediaElement();
            if (currentMediaElement == null)
                return -1;

            return currentMediaElement.Volume;
        }

        #endregion Misc Helper Methods
    }
}
