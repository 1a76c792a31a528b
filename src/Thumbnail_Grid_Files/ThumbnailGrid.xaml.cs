using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using JalvoTix.Media_Slider_Files;
using System.Collections.Generic;
using System.Threading.Tasks;
using MessageBox = System.Windows.MessageBox;

namespace JalvoTix.Thumbnail_Grid_Files
{
    /// <summary>
    /// A grid of thumbnails that accepts images and videos.  It will
    /// use the media slider in this folder.
    /// </summary>
    public partial class ThumbnailGrid : IThumbnailGrid
    {
        private const string MEDIA_PATH = @"C:/ProgramData/WELDETO Services/Thumbnail Grid";
        private const string IMAGE_MEDIA_FILTER = ".png.jpg.jpeg.tiff";
        /// <summary>
        /// Stays at the pixel height passed to the constructor; every layout size and grow/shrink
        /// animation target is based on it and on WIDTH.
        /// </summary>
        private readonly double HEIGHT;
        private Image _screenSaver;

        private Rectangle _screenSaverBackground;
        private List<BitmapImage> _screenSaverImages = new List<BitmapImage>();
        private readonly double WIDTH;
        public DispatcherTimer ScreenSaverTimer;
        private DispatcherTimer _screenSaverImageChangeTimer;

        // Directory in where we get our pictures
        private string[] _directories;
        private int _screenSaverCounter;

        private bool _thumbEditingMode;
        private Image _touchImage;

        private ThumbnailGridSettingsView _thumbnailGridSettingsView;
        private ThumbnailSelector _thumbnailSelector;

        /// <summary>
        /// Thumbnail Grid provides a list of thumbnails that will go to a media
        /// slider when clicked.  It handles 3 main things: setting the grid up,
        /// adding the two event handlers for the editing mode & settings box,
        /// and adding the screensaver of sorts.  It has a timer and will pop
        /// back up after screensaver buttons are hit.
        /// </summary>
        public ThumbnailGrid(double width, double height)
        {
            InitializeComponent();
            WIDTH = width;
            HEIGHT = height;

            object backgroundColor =
                ColorConverter.ConvertFromString(ThumbnailGridSettings.Default.BackgroundFillColor);

            if (backgroundColor != null)
            {
                ThumbGrid.Background = new SolidColorBrush((Color) backgroundColor);
            }

            // Order matters: the settings view must exist before CheckForFolders shows the folder
            // count in it, folders must exist before FillArrays reads them, the screensaver
            // elements must be created before SetSizesAndEvents configures them, and the timers
            // must exist before StartTheTimer starts one.
            CreateSettings();
            CheckForFolders();
            FillArrays();
            CreateSelector();
            CreateScreenSaver();
            SetSizesAndEvents();
            // Added after the settings view and selector, so the cover draws above both; a media
            // slider added later draws above the cover.
            AddScreenSaver();
            CreateTimers();
            MakeGridDefs();
            AddThumbsToGrid();
            StartTheTimer();

            // This timer runs from here on, even while the cover is hidden, so the cover shows a
            // different image each time it comes back.
            _screenSaverImageChangeTimer.Start();
        }

        private void screenSaverImageChangeTimer_Tick(object sender, EventArgs e)
        {
            ChangeScreenSaverImage();
        }

        /// <summary>
        /// One-shot: stopping here means the cover returns once per idle period, and only
        /// StartCoverTimer arms it again.
        /// </summary>
        private void ScreenSaverTimerTick(object sender, EventArgs e)
        {
            BringBackCover();
            ScreenSaverTimer.Stop();
        }

        /// <summary>
        /// This brings back the screensaver when the timer completes
        /// </summary>
        private void BringBackCover()
        {
            // Visibility is set before fading in because a hidden element would not show the
            // animation. The touch hint fades only to .25, the same resting opacity set in
            // SetSizesAndEvents.
            DoubleAnimation fadeInScreenSaver = new DoubleAnimation
            {
                To = 1,
                From = 0,
                Duration = TimeSpan.FromSeconds(.5)
            };

            DoubleAnimation fadeInMessage = new DoubleAnimation
            {
                To = .25,
                From = 0,
                Duration = TimeSpan.FromSeconds(0.5)
            };

            _screenSaver.Visibility = Visibility.Visible;
            _screenSaverBackground.Visibility = Visibility.Visible;
            _touchImage.Visibility = Visibility.Visible;

            _screenSaver.BeginAnimation(UIElement.OpacityProperty, fadeInScreenSaver);
            _screenSaverBackground.BeginAnimation(UIElement.OpacityProperty, fadeInScreenSaver);
            _touchImage.BeginAnimation(UIElement.OpacityProperty, fadeInMessage);
        }

        private void screenSaver_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Marked handled so the touch that dismisses the cover does not also reach elements
            // further up the tree.
            e.Handled = true;
            StartCoverTimer();
        }

        /// <summary>
        /// The grid should stop disappearing if we touch on it or
        /// a thumbnail.
        /// </summary>
        private void thumbGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Holds the cover back while a finger is down on the grid; MouseUp starts the idle
            // count again.
            StopCoverTimer();
        }


        /// <summary>
        /// The grid should start disappearing again whe we
        /// pick our finger up.
        /// </summary>
        private void thumbGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            StartCoverTimer();
        }

        /// <summary>
        /// Create a new ThumbnailSelector object, which will display
        /// thumbnails for selection
        /// </summary>
        private void CreateSelector()
        {
            _thumbnailSelector = new ThumbnailSelector(this)
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };

            MainCanvas.Children.Add(_thumbnailSelector);
            // Parked 300 pixels left of the canvas, where ClipToBounds hides it; HideSelector
            // slides it back to the same -300.
            Canvas.SetLeft(_thumbnailSelector, -300);
        }

        /// <summary>
        /// Create a new ThumbnailGridSettingsView, which is a subgrid window
        /// for the grid's settings
        /// </summary>
        private void CreateSettings()
        {
            _thumbnailGridSettingsView = new ThumbnailGridSettingsView(this)
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };

            // Parked just past the right edge and hidden by ClipToBounds until ShowSettings slides
            // it in.
            Canvas.SetLeft(_thumbnailGridSettingsView, WIDTH);
            MainCanvas.Children.Add(_thumbnailGridSettingsView);
        }

        /// <summary>
        /// Adds the screensaver, the touch image, and the background
        /// to our screensaver
        /// </summary>
        private void AddScreenSaver()
        {
            MainCanvas.Children.Add(_screenSaverBackground);
            MainCanvas.Children.Add(_screenSaver);
            MainCanvas.Children.Add(_touchImage);
        }

        /// <summary>
        /// Creates the two timers that we use to make our screensaver work.
        /// </summary>
        private void CreateTimers()
        {
            // 25 seconds with no touch brings the cover back. Every 11 seconds the cover image
            // changes.
            ScreenSaverTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(25)
            };
            ScreenSaverTimer.Tick += ScreenSaverTimerTick;

            _screenSaverImageChangeTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(11)
            };
            _screenSaverImageChangeTimer.Tick += screenSaverImageChangeTimer_Tick;
        }

        /// <summary>
        /// Sets up the size and the events that can happen with our
        /// main cover.  Also sets up the main area the thumbnails
        /// will appear on
        /// </summary>
        private void SetSizesAndEvents()
        {
            MainCanvas.ClipToBounds = true;
            MainCanvas.Width = WIDTH;
            MainCanvas.Height = HEIGHT;
            Scrollviewer.Width = WIDTH;
            Scrollviewer.Height = HEIGHT;
            _screenSaver.VerticalAlignment = VerticalAlignment.Top;
            _screenSaver.Width = WIDTH;
            _screenSaver.Height = HEIGHT;
            // Fill stretches each image to exactly WIDTH by HEIGHT, ignoring its aspect ratio.
            _screenSaver.Stretch = Stretch.Fill;
            _screenSaver.MouseUp += screenSaver_MouseUp;
            _screenSaverBackground.Width = WIDTH;
            _screenSaverBackground.Height = HEIGHT;
            // An opaque white rectangle behind the image, so the grid does not show through
            // transparent parts of an image or while the image fades between pictures.
            _screenSaverBackground.Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            _screenSaverBackground.MouseUp += screenSaver_MouseUp;
            // Touches go through the hint to the cover beneath it, which holds the MouseUp
            // handler.
            _touchImage.IsHitTestVisible = false;
            _touchImage.Source = new BitmapImage(new Uri("images/touch.png", UriKind.Relative));
            _touchImage.Opacity = .25;
            _touchImage.VerticalAlignment = VerticalAlignment.Bottom;
            _touchImage.HorizontalAlignment = HorizontalAlignment.Right;
            // Scales with the screen, e.g. at 1920x1080 the hint is about 295 pixels wide with a
            // 216 pixel bottom margin.
            _touchImage.Margin = new Thickness(0, 0, 20, HEIGHT / 5);
            _touchImage.Width = WIDTH / 6.5;
            _touchImage.Height = HEIGHT;
            _touchImage.Stretch = Stretch.Uniform;
        }

        /// <summary>
        /// Instantiates our image and rectangle for our
        /// screensaver area
        /// </summary>
        private void CreateScreenSaver()
        {
            _screenSaver = new Image();
            _screenSaverBackground = new Rectangle();
            _touchImage = new Image();
        }

        /// <summary>
        /// Update the Thumbnail Settings
        /// </summary>
        public async void UpdateSettings()
        {
            HideSettings();

            // Waits the 0.5 seconds that HideSettings' slide-out takes before rebuilding, so the
            // panel is off screen first. The sleep runs on a pool thread and the code after the
            // await resumes on the UI thread.
            await Task.Run(() => System.Threading.Thread.Sleep(TimeSpan.FromSeconds(.5)));

            UpdateThumbnailFiles();
        }

        /// <summary>
        /// The array getting and thumb making methods will go here to reload
        /// the thumbs into the grid
        /// </summary>
        public void UpdateThumbnailFiles()
        {
            // Everything is cleared first because MakeGridDefs and AddThumbsToGrid only append.
            ThumbGrid.Children.Clear();
            ThumbGrid.RowDefinitions.Clear();
            ThumbGrid.ColumnDefinitions.Clear();

            object backgroundColor =
                ColorConverter.ConvertFromString(ThumbnailGridSettings.Default.BackgroundFillColor);

            if (backgroundColor != null)
            {
                ThumbGrid.Background = new SolidColorBrush((Color) backgroundColor);
            }

            CheckForFolders();
            FillArrays();
            MakeGridDefs();
            AddThumbsToGrid();
        }

        /// <summary>
        /// Updates the list of screensaver images with the first image
        /// found in each directory
        /// </summary>
        public void UpdateThumbnailsList()
        {
            _screenSaverImages = new List<BitmapImage>();

            foreach (string directory in _directories)
            {
                string[] fileNames = Directory.GetFiles(directory);
                bool found = false;

                if (fileNames.Length == 0)
                    continue;

                foreach (string fileName in fileNames)
                {
                    if (!found)
                    {
                        if (Thumbnail.HasExtensionIn(fileName, IMAGE_MEDIA_FILTER))
                        {
                            found = true;

                            var screenSaverImage = new BitmapImage();
                            screenSaverImage.BeginInit();
                            screenSaverImage.UriSource = new Uri(fileName, UriKind.Absolute);
                            // OnLoad reads the whole file during EndInit, so the file is not held
                            // open afterwards.
                            screenSaverImage.CacheOption = BitmapCacheOption.OnLoad;
                            screenSaverImage.EndInit();

                            _screenSaverImages.Add(screenSaverImage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bring up a media slider when clicked.
        /// </summary>
        /// <param name="directory">The directory of the thumbnail clicked</param>
        /// <param name="thumbnail">The thumbnail clicked.</param>
        public void CreateMediaSlider(string directory, Thumbnail thumbnail)
        {
            StopCoverTimer();

            // The thumbnail's top-left corner in canvas coordinates, after any scroll offset, so
            // the slider grows from where the thumbnail appears on screen.
            var relativePoint = thumbnail.TransformToAncestor(MainCanvas).Transform(new Point(0, 0));

            AddMediaSlider(directory, relativePoint.X, relativePoint.Y, thumbnail.ActualWidth, thumbnail.ActualHeight);
        }

        /// <summary>
        /// Restart the cover timer and hide the cover area
        /// </summary>
        public void StartTheTimer()
        {
            // Hides the cover instantly, without a fade; used at startup.
            ScreenSaverTimer.Start();

            _screenSaver.Visibility = Visibility.Hidden;
            _screenSaverBackground.Visibility = Visibility.Hidden;
            _touchImage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Add the media slider to the front of the screen, growing it from where the user
        /// clicked.
        /// </summary>
        /// <param name="directory">The directory to use for the media slider</param>
        /// <param name="positionX">Position X of the clicked object</param>
        /// <param name="positionY">Position Y of the clicked object</param>
        /// <param name="fromWidth">The starting width of the media slider</param>
        /// <param name="fromHeight">The starting height of the media slider</param>
        public void AddMediaSlider(string directory, double positionX, double positionY, double fromWidth, double fromHeight)
        {
            var mediaSlider = new MediaSlider(new DirectoryInfo(directory))
            {
                Background = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
            };

            GrowMediaSlider(mediaSlider, positionX, positionY, fromWidth, fromHeight);

            CreateCloseButton(positionX, positionY, fromWidth, fromHeight);
        }

        /// <summary>
        /// Make the MediaSlider grow from the point the user clicked it
        /// </summary>
        /// <param name="mediaSlider">The created media slider</param>
        /// <param name="fromX">Where it was clicked (x)</param>
        /// <param name="fromY">Where it was clicked (y)</param>
        /// <param name="fromWidth">Width of object it was clicked in</param>
        /// <param name="fromHeight">Height of object it was clicked in</param>
        private void GrowMediaSlider(MediaSlider mediaSlider, double fromX, double fromY, double fromWidth, double fromHeight)
        {
            // Added last to the canvas so it covers the grid and the screensaver.
            MainCanvas.Children.Add(mediaSlider);

            System.Threading.Thread.Sleep(100);

            DoubleAnimation dblwidth = new DoubleAnimation(fromWidth, WIDTH, TimeSpan.FromSeconds(2));
            DoubleAnimation dblheight = new DoubleAnimation(fromHeight, HEIGHT, TimeSpan.FromSeconds(2));
            DoubleAnimation dblfromx = new DoubleAnimation(fromX, 0, TimeSpan.FromSeconds(2));
            DoubleAnimation dblfromy = new DoubleAnimation(fromY, 0, TimeSpan.FromSeconds(2));
            // The same ease can be shared because easing functions hold no per-animation state.
            QuinticEase ease = new QuinticEase { EasingMode = EasingMode.EaseInOut };

            dblheight.EasingFunction = ease;
            dblwidth.EasingFunction = ease;
            dblfromy.EasingFunction = ease;
            dblfromx.EasingFunction = ease;

            mediaSlider.BeginAnimation(HeightProperty, dblheight);
            mediaSlider.BeginAnimation(WidthProperty, dblwidth);
            mediaSlider.BeginAnimation(Canvas.LeftProperty, dblfromx);
            mediaSlider.BeginAnimation(Canvas.TopProperty, dblfromy);
        }

        /// <summary>
        /// Create close button that makes the MediaSlider shrink
        /// back to the point it was created at.
        /// </summary>
        /// <param name="toX">Where the slider should shrink to(x)</param>
        /// <param name="toY">Where the slider should shrink to(y)</param>
        /// <param name="toWidth">Width</param>
        /// <param name="toHeight">Height</param>
        private void CreateCloseButton(double toX, double toY, double toWidth, double toHeight)
        {
            Image close = new Image();
            // The slider shrinks back over 2 seconds to the thumbnail rectangle it grew from. The
            // width animation's Completed removes it and calls ClearSlider.
            close.MouseUp += delegate(object sender, MouseButtonEventArgs args)
            {
                DoubleAnimation dblwidth = new DoubleAnimation(WIDTH, toWidth, TimeSpan.FromSeconds(2));
                dblwidth.Completed += delegate
                {
                    for (int i = 0; i < MainCanvas.Children.Count; i++)
                    {
                        if (MainCanvas.Children[i] is MediaSlider)
                        {
                            var mediaSlider = (MediaSlider)MainCanvas.Children[i];
                            mediaSlider.ClearSlider();
                            MainCanvas.Children.RemoveAt(i);
                        }
                    }
                };

                DoubleAnimation dblheight = new DoubleAnimation(HEIGHT, toHeight, TimeSpan.FromSeconds(2));
                DoubleAnimation dblx = new DoubleAnimation(0, toX, TimeSpan.FromSeconds(2));
                DoubleAnimation dbly = new DoubleAnimation(0, toY, TimeSpan.FromSeconds(2));
                QuinticEase ease = new QuinticEase { EasingMode = EasingMode.EaseInOut };

                dblheight.EasingFunction = ease;
                dblwidth.EasingFunction = ease;
                dblx.EasingFunction = ease;
                dbly.EasingFunction = ease;

                for (int i = 0; i < MainCanvas.Children.Count; i++)
                {
                    if (MainCanvas.Children[i] is MediaSlider)
                    {
                        MainCanvas.Children[i].BeginAnimation(HeightProperty, dblheight);
                        MainCanvas.Children[i].BeginAnimation(WidthProperty, dblwidth);
                        MainCanvas.Children[i].BeginAnimation(Canvas.LeftProperty, dblx);
                        MainCanvas.Children[i].BeginAnimation(Canvas.TopProperty, dbly);
                    }
                }

                // The close image removes itself immediately, so it cannot be clicked again while
                // the slider shrinks.
                MainCanvas.Children.Remove((Image) sender);
            };

            close.Source = ImageHelperLib.LoadBitmapSafely(new Uri("TGImages/close.png", UriKind.Relative), true);
            close.Width = 25;
            close.Height = 25;

            // Pinned to the top-right corner; it is added after the slider, so it draws above it.
            Canvas.SetLeft(close, WIDTH - close.Width);
            close.HorizontalAlignment = HorizontalAlignment.Right;

            MainCanvas.Children.Add(close);
        }

        /// <summary>
        /// Check for the default folders and create
        /// them if they don't exist.  If they do
        /// we won't create them.
        /// </summary>
        private void CheckForFolders()
        {
            try
            {
                if (!Directory.Exists(MEDIA_PATH))
                    Directory.CreateDirectory(MEDIA_PATH);

                if (Directory.GetDirectories(MEDIA_PATH).Length < ThumbnailGridSettings.Default.NumberOfThumbnails)
                {
                    int folderNumber = Directory.GetDirectories(MEDIA_PATH).Length;
                    while (Directory.GetDirectories(MEDIA_PATH).Length < ThumbnailGridSettings.Default.NumberOfThumbnails)
                    {
                        // New folders are named by their position, zero-padded to three digits:
                        // with 4 existing folders the next is "005". A name that already exists
                        // (after a gap in the numbering) is passed over for the next number. From
                        // 1000 on, names get longer than three digits.
                        string newFolder = (++folderNumber).ToString();
                        while (newFolder.Length < 3)
                        {
                            newFolder = "0" + newFolder;
                        }

                        Directory.CreateDirectory(MEDIA_PATH + "/" + newFolder);
                    }
                }

                if (Directory.GetDirectories(MEDIA_PATH).Length > ThumbnailGridSettings.Default.NumberOfThumbnails)
                {
                    // Folders are removed from the end of this snapshot. The index is the current
                    // count minus one, so each pass removes the last folder that remains.
                    string[] foldersAtRun = Directory.GetDirectories(MEDIA_PATH);

                    while (Directory.GetDirectories(MEDIA_PATH).Length > ThumbnailGridSettings.Default.NumberOfThumbnails)
                    {
                        string[] fileNames = Directory.GetFiles(foldersAtRun[Directory.GetDirectories(MEDIA_PATH).Length - 1]);
                        // Only folders holding at least two files need confirmation, and the
                        // message names the first two. Folders with fewer files are deleted
                        // without asking.
                        if (fileNames.Length >= 2)
                        {
                            var firstFile = new FileInfo(fileNames[0]);
                            var secondFile = new FileInfo(fileNames[1]);

                            MessageBoxResult result = MessageBoxResult.Cancel;

                            try
                            {
                                result = MessageBox.Show("Are you sure you want to delete directory " +
                                                         foldersAtRun[Directory.GetDirectories(MEDIA_PATH).Length - 1] +
                                                         "?\n\n" +
                                                         "It contains: \n\n" + firstFile.Name + "\n\n" + secondFile.Name, "Are you sure?",
                                    MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            }
                            catch (Exception)
                            {
                                Directory.Delete(
                                    foldersAtRun[Directory.GetDirectories(MEDIA_PATH).Length - 1],
                                    true);
                                //don't confirm deleting
                                continue;
                            }

                            if ((result == MessageBoxResult.Cancel) || (result == MessageBoxResult.Yes))
                            {
                                Directory.Delete(
                                    foldersAtRun[Directory.GetDirectories(MEDIA_PATH).Length - 1],
                                    true);
                            }
                            else
                            {
                                // Answering No stops trimming, so more folders than
                                // NumberOfThumbnails can remain.
                                break;
                            }
                        }
                        else
                        {
                            Directory.Delete(foldersAtRun[Directory.GetDirectories(MEDIA_PATH).Length - 1],
                                true);
                        }
                    }

                    // Shows the folder count that remains after trimming, which can differ from
                    // the setting that was requested.
                    _thumbnailGridSettingsView.NumberOfThumbnailsTextBoxCopy.Text =
                        Directory.GetDirectories(MEDIA_PATH).Length.ToString();
                }

                foreach (string directory in Directory.GetDirectories(MEDIA_PATH))
                {
                    // Every thumbnail folder gets a MediaSliderContent subfolder; CreateDirectory
                    // does nothing if it already exists.
                    Directory.CreateDirectory(directory + "/MediaSliderContent");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Problem Creating Folders! \n" + e);
            }
        }

        /// <summary>
        /// Change the image that's in the screen saver
        /// </summary>
        private void ChangeScreenSaverImage()
        {
            // First half of an image change: the cover fades out over 1 second, fadeout_Completed
            // swaps the image while it is invisible, then fades it back in.
            DoubleAnimation dblOut = new DoubleAnimation();
            dblOut.Completed += fadeout_Completed;
            dblOut.From = 1;
            dblOut.To = 0;
            dblOut.Duration = new Duration(TimeSpan.FromSeconds(1));

            DoubleAnimation textDblOut = new DoubleAnimation();
            textDblOut.From = .25;
            textDblOut.To = 0;
            textDblOut.Duration = new Duration(TimeSpan.FromSeconds(1));

            _screenSaver.BeginAnimation(UIElement.OpacityProperty, dblOut);
            _touchImage.BeginAnimation(UIElement.OpacityProperty, textDblOut);
        }

        /// <summary>
        /// Make our Grid's size defs for the thumbnails
        /// </summary>
        private void MakeGridDefs()
        {
            var leftEdge = new ColumnDefinition();
            leftEdge.Width = new GridLength(ThumbnailGridSettings.Default.BorderSize);
            ThumbGrid.ColumnDefinitions.Add(leftEdge);
            // Example: WIDTH 1920, border 20, padding 10, 4 columns gives (1920 - (40 + 30)) / 4 =
            // 462.5 per thumbnail.
            double thumbWidth =
                (WIDTH -
                 ((ThumbnailGridSettings.Default.BorderSize*2) +
                  (ThumbnailGridSettings.Default.PaddingSize*(ThumbnailGridSettings.Default.NumberOfColumns - 1)))
                ) /
                ThumbnailGridSettings.Default.NumberOfColumns;

            // Row height is sized from the NumberOfRows setting, not from how many rows are used,
            // so extra rows extend past HEIGHT and the ScrollViewer scrolls them.
            double thumbHeight =
                (HEIGHT -
                 ((ThumbnailGridSettings.Default.BorderSize*2) +
                  (ThumbnailGridSettings.Default.PaddingSize*(ThumbnailGridSettings.Default.NumberOfRows - 1)))
                ) /
                ThumbnailGridSettings.Default.NumberOfRows;

            // Only as many rows as the folders need, e.g. 7 folders in 4 columns give ceil(7/4) =
            // 2 rows.
            int numberOfRowsThatWillBeUsed =
                (int) Math.Ceiling(_directories.Length/(double) ThumbnailGridSettings.Default.NumberOfColumns);

            for (int i = 0; i < ThumbnailGridSettings.Default.NumberOfColumns - 1; i++)
            {
                var col = new ColumnDefinition {Width = new GridLength(thumbWidth)};
                ThumbGrid.ColumnDefinitions.Add(col);

                var paddingColumn = new ColumnDefinition();
                paddingColumn.Width = new GridLength(ThumbnailGridSettings.Default.PaddingSize);
                ThumbGrid.ColumnDefinitions.Add(paddingColumn);
            }

            var lastCol = new ColumnDefinition();
            lastCol.Width = new GridLength(thumbWidth);
            ThumbGrid.ColumnDefinitions.Add(lastCol);

            var lastColSpacer = new ColumnDefinition();
            lastColSpacer.Width = new GridLength(ThumbnailGridSettings.Default.BorderSize);
            ThumbGrid.ColumnDefinitions.Add(lastColSpacer);

            var topEdge = new RowDefinition();
            topEdge.Height = new GridLength(ThumbnailGridSettings.Default.BorderSize);
            ThumbGrid.RowDefinitions.Add(topEdge);
            for (int i = 0; i < numberOfRowsThatWillBeUsed - 1; i++)
            {
                var row = new RowDefinition {Height = new GridLength(thumbHeight)};
                ThumbGrid.RowDefinitions.Add(row);

                var paddingRow = new RowDefinition();
                paddingRow.Height = new GridLength(ThumbnailGridSettings.Default.PaddingSize);
                ThumbGrid.RowDefinitions.Add(paddingRow);
            }

            var lastRow = new RowDefinition {Height = new GridLength(thumbHeight)};
            ThumbGrid.RowDefinitions.Add(lastRow);

            var bottomEdge = new RowDefinition();
            bottomEdge.Height = new GridLength(ThumbnailGridSettings.Default.BorderSize);
            ThumbGrid.RowDefinitions.Add(bottomEdge);
        }

        /// <summary>
        /// Add our created Thumbnails to our thumbnail grid
        /// </summary>
        private void AddThumbsToGrid()
        {
            // Starts at 1 to skip the left and top border cells; steps of 2 skip the padding cells
            // between thumbnails.
            int column = 1;
            int row = 1;
            int count = 1;

            foreach (string directory in _directories)
            {
                var thumbnail = new Thumbnail(this, directory);

                Grid.SetColumnSpan(thumbnail, 1);
                Grid.SetRowSpan(thumbnail, 1);
                Grid.SetColumn(thumbnail, column);
                Grid.SetRow(thumbnail, row);

                // With 4 columns the thumbnail columns are 1, 3, 5, 7; after 7 the column wraps to
                // 1.
                if (column < ((ThumbnailGridSettings.Default.NumberOfColumns*2) - 1))
                    column += 2;
                else
                    column = 1;

                // Every NumberOfColumns-th thumbnail ends a row, so the next one moves down two
                // rows, past the padding row.
                if (count%ThumbnailGridSettings.Default.NumberOfColumns == 0)
                    row += 2;

                count++;

                ThumbGrid.Children.Add(thumbnail);
            }
        }

        /// <summary>
        /// Fills our arrays for our thumbnail grid
        /// </summary>
        private void FillArrays()
        {
            try
            {
                // Errors are shown in a message box instead of propagating, and _directories keeps
                // its previous value.
                _directories = Directory.GetDirectories(MEDIA_PATH);
            }
            catch (Exception e)
            {
                MessageBox.Show("Problem Getting Directories! \n" + e);
            }

            try
            {
                UpdateThumbnailsList();
            }
            catch (Exception e)
            {
                MessageBox.Show(e + "");
            }
        }

        /// <summary>
        /// Starts the cover timer while hiding the graphics
        /// behind the thumbnails
        /// </summary>
        private void StartCoverTimer()
        {
            ScreenSaverTimer.Start();
            // The cover fades out even when it is already hidden, so any touch that restarts the
            // idle count also clears the screen.
            HideScreenSaver();
        }

        /// <summary>
        /// Hides our screensaver
        /// </summary>
        private void HideScreenSaver()
        {
            DoubleAnimation fadeOutScreenSaver = new DoubleAnimation
            {
                To = 0,
                From = 1,
                Duration = TimeSpan.FromSeconds(.5)
            };

            // One animation drives two elements, so this handler may run once for each; it only
            // hides the elements, so running it again changes nothing.
            fadeOutScreenSaver.Completed += goAway_Completed;

            DoubleAnimation fadeOutMessage = new DoubleAnimation
            {
                To = 0,
                From = .25,
                Duration = TimeSpan.FromSeconds(0.5)
            };

            _screenSaver.BeginAnimation(UIElement.OpacityProperty, fadeOutScreenSaver);
            _screenSaverBackground.BeginAnimation(UIElement.OpacityProperty, fadeOutScreenSaver);
            _touchImage.BeginAnimation(UIElement.OpacityProperty, fadeOutMessage);
        }

        /// <summary>
        /// Stops the cover timer, so we can look at the thumbnails and grid better
        /// </summary>
        private void StopCoverTimer()
        {
            ScreenSaverTimer.Stop();
        }

        /// <summary>
        /// Changes the screensaver image
        /// </summary>
        private void NewScreenSaverImage()
        {
            // Cycles through the images and wraps at the end, e.g. with 3 images: 0, 1, 2, 0.
            // The counter also wraps when a reload left fewer images than it counts.
            if (_screenSaverCounter >= (_screenSaverImages.Count - 1))
            {
                _screenSaverCounter = 0;
            }
            else
            {
                _screenSaverCounter++;
            }

            // With no images the cover keeps its current source.
            if (_screenSaverImages.Count > 0)
            {
                try
                {
                    _screenSaver.Source = _screenSaverImages[_screenSaverCounter];
                }
                catch (Exception)
                {
                }
            }
        }

        private void fadeout_Completed(object sender, EventArgs e)
        {
            NewScreenSaverImage();

            DoubleAnimation dblIn = new DoubleAnimation();
            dblIn.From = 0;
            dblIn.To = 1;
            dblIn.Duration = new Duration(TimeSpan.FromSeconds(1));

            DoubleAnimation textDblIn = new DoubleAnimation();
            textDblIn.From = 0;
            textDblIn.To = .25;
            textDblIn.Duration = new Duration(TimeSpan.FromSeconds(1));

            _screenSaver.BeginAnimation(UIElement.OpacityProperty, dblIn);
            _touchImage.BeginAnimation(UIElement.OpacityProperty, textDblIn);
        }

        /// <summary>
        /// Called when we've faded the cover out
        /// </summary>
        private void goAway_Completed(object sender, EventArgs e)
        {
            _screenSaver.Visibility = Visibility.Hidden;
            _screenSaverBackground.Visibility = Visibility.Hidden;
            _touchImage.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Enables our thumbnail setting mode.
        /// </summary>
        public void ShowEditing()
        {
            // Toggles edit mode. Entering it also stops the idle count so the cover cannot hide
            // the thumbnails being edited; leaving it starts the count again.
            if (!_thumbEditingMode)
            {
                _thumbEditingMode = true;
                HideScreenSaver();
                StopCoverTimer();

                // The cast relies on AddThumbsToGrid adding only Thumbnails to ThumbGrid. Each
                // call is wrapped separately so that one failure does not skip the rest.
                foreach (Thumbnail thumbnail in ThumbGrid.Children)
                {
                    try
                    {
                        thumbnail.EditingModeEnabled(_thumbEditingMode);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                _thumbEditingMode = false;
                StartCoverTimer();

                foreach (Thumbnail thumbnail in ThumbGrid.Children)
                {
                    try
                    {
                        thumbnail.EditingModeEnabled(_thumbEditingMode);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Shows our Thumbnail Settings View
        /// </summary>
        public void ShowSettings()
        {
            HideScreenSaver();
            StopCoverTimer();

            // Without a From value the slide starts at the current position, so a slide that is
            // cut short continues smoothly. ActualWidth is 0 until the view has been laid out
            // once.
            DoubleAnimation dblX = new DoubleAnimation(WIDTH -
                                                       _thumbnailGridSettingsView.ActualWidth,
                TimeSpan.FromSeconds(.5));

            _thumbnailGridSettingsView.BeginAnimation(Canvas.LeftProperty, dblX);
        }

        /// <summary>
        /// Shows the Thumbnail Selector where we pick
        /// out an image for our thumbnail from a ScrollViewer
        /// </summary>
        /// <param name="directory">The folder of the thumbnail being edited.</param>
        public void ShowSelector(string directory)
        {
            // The directory is set before UpdateImage, which the selector uses to load images for
            // that folder.
            _thumbnailSelector.ThumbnailDirectory = directory;
            _thumbnailSelector.UpdateImage();
            HideScreenSaver();
            StopCoverTimer();

            DoubleAnimation dblX = new DoubleAnimation(0,
                TimeSpan.FromSeconds(.5));

            _thumbnailSelector.BeginAnimation(Canvas.LeftProperty, dblX);
        }

        /// <summary>
        /// Hide our thumbnail grid settings view.
        /// </summary>
        public void HideSettings()
        {
            StartCoverTimer();

            DoubleAnimation dblX = new DoubleAnimation(WIDTH,
                TimeSpan.FromSeconds(.5));

            _thumbnailGridSettingsView.BeginAnimation(Canvas.LeftProperty, dblX);
        }

        /// <summary>
        /// Hide our thumbnail selector view
        /// </summary>
        public void HideSelector()
        {
            StartCoverTimer();

            DoubleAnimation dblX = new DoubleAnimation(-300, TimeSpan.FromSeconds(.5));
            _thumbnailSelector.BeginAnimation(Canvas.LeftProperty, dblX);
        }

        private void scrollviewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marked handled so that scrolling past either end of the list does not move the whole
            // window.
            e.Handled = true;
        }

        private void scrollviewer_LostTouchCapture(object sender, TouchEventArgs e)
        {
            // Touch scrolling does not always raise MouseDown and MouseUp on the grid, so touch
            // capture also stops and starts the idle count.
            StartCoverTimer();
        }

        private void scrollviewer_GotTouchCapture(object sender, TouchEventArgs e)
        {
            StopCoverTimer();
        }
    }
}
