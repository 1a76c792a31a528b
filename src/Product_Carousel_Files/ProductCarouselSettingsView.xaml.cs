/*
 * Edits carousel settings held as text in the window's boxes, stores them in an XML file and
 * pushes them to the carousel. InitializeSettingsView loads the fixed ProgramData file, or creates
 * it from the boxes' current text. Buttons pass their Tag strings to SettingChanged, which steps
 * one box's value and then rebuilds a ProductCarouselSettings from every box for
 * ProductCarouselInterface.UpdateSettings. The boxes are the only shared state: loading, saving
 * and building settings all read or write them. ProductCarouselInterface must be assigned before
 * any of this runs, since it is called with no null check.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Microsoft.Win32;

namespace JalvoTix.Product_Carousel_Files
{
    /// <summary>
    /// Interaction logic for ProductCarouselSettingsView.xaml
    /// </summary>
    public partial class ProductCarouselSettingsView : UserControl
    {
        //initializes the variable used to interface with the ProductCarousel (setting variable refreshing and window hiding)
        public IProductCarousel ProductCarouselInterface;

        public ProductCarouselSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call after ProductCarouselInterface is set, because both branches end in a call to
        /// UpdateSettings on it.
        /// </summary>
        public void InitializeSettingsView()
        {
            //checks if there is a custom setting file, if not creates one with the default settings.
            if (File.Exists("C:/ProgramData/WELDETO Services/CarouselSettings.xml"))
            {
                LoadXml("C:/ProgramData/WELDETO Services/CarouselSettings.xml");
            }
            else
            {
                // With no file yet, the boxes still hold their initial text, so that text becomes
                // the saved default; passing true suppresses the success message.
                SaveXml("C:/ProgramData/WELDETO Services/CarouselSettings.xml", true);
                // An empty name matches no case in SettingChanged, so this only refreshes the
                // carousel from the boxes.
                SettingChanged("", true); //this has to be called here because saving custom settings changes them so they need refreshing.
            }
        }

        //called when a setting changing button is pressed
        private void SettingButtonPressed(object sender, RoutedEventArgs e)
        {
            // The button's Tag must be one of the case labels in SettingChanged; any other text
            // only refreshes, and a null Tag throws here.
            SettingChanged(((Button) sender).Tag.ToString(), true);
        }

        private void LoadButton_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog(); //opens a dialog box for user to load a file
            var result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so cancelling or closing the dialog skips
            // loading.
            if (result == true)
            {
                // The chosen file only fills the boxes; it reaches the ProgramData file only when
                // Save is pressed later.
                LoadXml(openFileDialog.FileName);
            }
        }

        //saves current settings to file
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Always writes to the fixed ProgramData path, wherever the current values were loaded
            // from.
            SaveXml("C:/ProgramData/WELDETO Services/CarouselSettings.xml", false);
        }

        //sends hide settings call to IProductCarousel so that ProductCarouselControl can properly hide this window
        private void HideButton_Click(object sender, RoutedEventArgs e)
        {
            ProductCarouselInterface.HideSettings();
        }

        //builds a ProductCarouselSettings class out of the values given in the settings window boxes.
        private ProductCarouselSettings CreatSettingsClassFromView()
        {
            // Each box is parsed with the current culture; text that does not parse throws out of
            // this method, and only LoadXml catches it.
            var newSettings = new ProductCarouselSettings
            {
                Xpos = int.Parse(XPosBox.Text),
                Ypos = int.Parse(YPosBox.Text),
                ImageMaxScale = double.Parse(ScaleBox.Text),
                ImageWidth = int.Parse(WidthBox.Text),
                ImageHeight = int.Parse(HeightBox.Text),
                ImageDistance = double.Parse(DistanceBox.Text),
                ScaleDownFactor = double.Parse(ScaleDownBox.Text),
                FadeFactor = double.Parse(FadeBox.Text),
                CarouselRatio = ParseFraction(CarouselWidthBox.Text)
            };
            CarouselOrientation newOrientation;
            // If the text is not a CarouselOrientation name, ControlOrientation is not set here
            // and keeps whatever value the new object starts with.
            if (Enum.TryParse(OrientationBox.Text, out newOrientation))
            {
                newSettings.ControlOrientation = newOrientation;
            }
            return newSettings;
        }

        //The button tag passed through the event handler is used to control all the setting value changes and other stuff, 
        //hence why it was able to be consolidated into a single function.
        private void SettingChanged(string settingName, bool refreshSettigns)
        {
            // Each case changes one box as text; unknown names, including the empty string, fall
            // to default and only refresh.
            switch (settingName)
            {
                case "XPosUp":
                    // Position steps by 50, so "100" becomes "150"; positions have no bounds in
                    // either direction.
                    XPosBox.Text = (int.Parse(XPosBox.Text) + 50) + "";
                    break;

                case "XPosDown":
                    XPosBox.Text = (int.Parse(XPosBox.Text) - 50) + "";
                    break;

                case "YPosUp":
                    YPosBox.Text = (int.Parse(YPosBox.Text) + 50) + "";
                    break;

                case "YPosDown":
                    YPosBox.Text = (int.Parse(YPosBox.Text) - 50) + "";
                    break;

                case "ImageScaleUp":
                    ScaleBox.Text = (double.Parse(ScaleBox.Text) + 0.5) + "";
                    break;

                case "ImageScaleDown":
                    // Keeps the scale at 0.5 or above: 1.0 becomes 0.5, and 0.5 stays because 0.0
                    // would fall under the floor.
                    if (double.Parse(ScaleBox.Text) - 0.5 >= 0.5)
                    {
                        ScaleBox.Text = (double.Parse(ScaleBox.Text) - 0.5) + "";
                    }
                    break;

                case "ImageWidthUp":
                    WidthBox.Text = double.Parse(WidthBox.Text) + 25 + "";
                    break;

                case "ImageWidthDown":
                    var width = int.Parse(WidthBox.Text);
                    // Only a step that would land exactly on 25 is refused, so 75 becomes 50 and
                    // 50 stays. The text must be a whole number here, because it is read with
                    // int.Parse.
                    if (width - 25 != 25)
                    {
                        WidthBox.Text = double.Parse(WidthBox.Text) - 25 + "";
                    }
                    break;

                case "ImageHeightUp":
                    HeightBox.Text = double.Parse(HeightBox.Text) + 25 + "";
                    break;

                case "ImageHeightDown":
                    var height = int.Parse(HeightBox.Text);
                    if (height - 25 != 25)
                    {
                        HeightBox.Text = double.Parse(HeightBox.Text) - 25 + "";
                    }
                    break;

                case "ImageDistanceUp":
                    DistanceBox.Text = double.Parse(DistanceBox.Text) + 25 + "";
                    break;

                case "ImageDistanceDown":
                    var distance = int.Parse(DistanceBox.Text);
                    if (distance - 25 != 25)
                    {
                        DistanceBox.Text = double.Parse(DistanceBox.Text) - 25 + "";
                    }
                    break;

                case "ScaleFactorUp":
                    ScaleDownBox.Text = double.Parse(ScaleDownBox.Text) + 0.05 + "";
                    break;

                case "ScaleFactorDown":
                    var scale = double.Parse(ScaleDownBox.Text);
                    // Compares within 0.001 because repeated 0.05 steps in double arithmetic drift
                    // from exact values; a factor of about 0.05 no longer steps down, while 0.1
                    // still becomes 0.05.
                    if (Math.Abs(scale - 0.05) > 0.001)
                    {
                        ScaleDownBox.Text = double.Parse(ScaleDownBox.Text) - 0.05 + "";
                    }

                    break;

                case "ImageFadeUp":
                    FadeBox.Text = double.Parse(FadeBox.Text) + 0.05 + "";
                    break;

                case "ImageFadeDown":
                    var fadefactor = double.Parse(FadeBox.Text);
                    if (Math.Abs(fadefactor - 0.05) > 0.001)
                    {
                        FadeBox.Text = double.Parse(FadeBox.Text) - 0.05 + "";
                    }
                    break;

                case "OrientationUp":
                    // Up cycles Vertical to Horizontal to Hidden and back to Vertical; Down runs
                    // the same cycle in reverse.
                    OrientationBox.Text = ChangeOrientation(OrientationBox.Text, true);
                    break;

                case "OrientationDown":
                    OrientationBox.Text = ChangeOrientation(OrientationBox.Text, false);
                    break;

                case "CarouselWidthUp":
                    // Up passes false, which moves 1/2 to 1/4 to 1/3 and back to 1/2; Down passes
                    // true and moves 1/2 to 1/3 to 1/4 and back to 1/2.
                    CarouselWidthBox.Text = NewCarouselWidth(CarouselWidthBox.Text, false);
                    break;
                case "CarouselWidthDown":
                    CarouselWidthBox.Text = NewCarouselWidth(CarouselWidthBox.Text, true);
                    break;

                default:
                    break;
            }
            if (refreshSettigns)
            {
                // Rebuilds the whole settings object from every box, not just the one that
                // changed, so every box must hold parseable text.
                ProductCarouselInterface.UpdateSettings(CreatSettingsClassFromView());
            }
        }

        //small function to make the carousel width change nicer (the settings loop for width's don't have the same feeling to them).
        private static string NewCarouselWidth(string currentFraction, bool increaseSize)
        {
            // Any text other than the three fractions resets to "1/2", whatever the direction.
            switch (currentFraction)
            {
                case "1/2":
                    if (!increaseSize)
                    {
                        return "1/4";
                    }
                    return "1/3";

                case "1/3":
                    if (!increaseSize)
                    {
                        return "1/2";
                    }
                    return "1/4";

                case "1/4":
                    if (increaseSize)
                    {
                        return "1/2";
                    }
                    return "1/3";
            }
            return "1/2";
        }

        //loads the arguments of the passed xml file into the boxes of the settings window.
        public void LoadXml(string xmlFilePath)
        {
            try
            {
                // Elements are matched by name only, with no check of nesting or order; a missing
                // element leaves its box unchanged, and a repeated one keeps the last value read.
                using (var reader = new XmlTextReader(xmlFilePath))
                {
                    // Skips the first node, which in files written by SaveXml is the XML
                    // declaration.
                    reader.Read();
                    while (reader.Read())
                    {
                        switch (reader.Name)
                        {
                            case "CAROUSEL_WIDTH":
                                CarouselWidthBox.Text = reader.ReadString();
                                break;
                        
                            case "ORIENTATION":
                                OrientationBox.Text = reader.ReadString();
                                break;
                        
                            case "Y_POS":
                                YPosBox.Text = reader.ReadString();
                                break;
                        
                            case "X_POS":
                                XPosBox.Text = reader.ReadString();
                                break;
                        
                            case "IMAGE_MAX_SCALE":
                                ScaleBox.Text = reader.ReadString();
                                break;
                        
                            case "IMAGE_WIDTH":
                                WidthBox.Text = reader.ReadString();
                                break;
                        
                            case "IMAGE_HEIGHT":
                                HeightBox.Text = reader.ReadString();
                                break;
                        
                            case "IMAGE_DISTANCE":
                                DistanceBox.Text = reader.ReadString();
                                break;
                        
                            case "SCALE_DOWN":
                                ScaleDownBox.Text = reader.ReadString();
                                break;
                        
                            case "FADE_VALUE":
                                FadeBox.Text = reader.ReadString();
                                break;
                        }
                    
                    }
                    // Inside the try, so a value that loaded but does not parse is reported by the
                    // message box below, not thrown.
                    SettingChanged("", true); // only needs to be here because the Load button doesn't have it's own setting eventhandler.
                }
            }
            catch (Exception e)
            {
                // A file that is not XML, or a value that does not parse, is reported here and not
                // thrown; boxes read before the failure keep their new text.
                MessageBox.Show("There was an error loading the settings from the file. \n" + e.Message);
            }
        }
        //saves the current settings to the passed xml file path
        public void SaveXml(string xmlFilePath, bool surpressDialog)
        {
            try
            {
                // The old file is removed before the new one is written, so if writing fails the
                // path holds no file or only part of one.
                if (File.Exists(xmlFilePath))
                {
                    File.Delete(xmlFilePath);
                }
                // Indents four spaces and writes CRLF line ends, giving one element per line.
                var ws = new XmlWriterSettings {Indent = true, IndentChars = "    ", NewLineChars = "\r\n", NewLineHandling = NewLineHandling.Replace};
                using (var writer = XmlWriter.Create(xmlFilePath, ws))
                {
                    writer.WriteStartDocument();
                    // The root and element names must match the case labels in LoadXml, or those
                    // values are skipped on reload.
                    writer.WriteStartElement("PRODUCTCAROUSEL");

                    writer.WriteElementString("CAROUSEL_WIDTH", CarouselWidthBox.Text);
                    writer.WriteElementString("ORIENTATION", OrientationBox.Text);
                    writer.WriteElementString("Y_POS", YPosBox.Text);
                    writer.WriteElementString("X_POS", XPosBox.Text);
                    writer.WriteElementString("IMAGE_MAX_SCALE", ScaleBox.Text);
                    writer.WriteElementString("IMAGE_WIDTH", WidthBox.Text);
                    writer.WriteElementString("IMAGE_HEIGHT", HeightBox.Text);
                    writer.WriteElementString("IMAGE_DISTANCE", DistanceBox.Text);
                    writer.WriteElementString("SCALE_DOWN", ScaleDownBox.Text);
                    writer.WriteElementString("FADE_VALUE", FadeBox.Text);

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // InitializeSettingsView passes true so that first-run file creation shows no
                // message; the Save button passes false.
                if (!surpressDialog)
                {
                    MessageBox.Show("Setting saved successfully");
                }
            }
            catch(Exception e)
            {
                // Failures such as a missing ProgramData folder or denied access are shown to the
                // user rather than thrown.
                MessageBox.Show("There was an error saving the settings to a file. \n" + e.Message );
            }
            
        }
        //simple string parser for converting the fraction string to a double that can be used to calculate carousel width
        private static double ParseFraction(string fraction)
        {
            // "1/3" splits into "1" and "3" and yields about 0.333; text without a slash throws,
            // because parts then has one element.
            string[] parts = fraction.Split('/');
            return Double.Parse(parts[0])/ Double.Parse(parts[1]);
        }

        private string ChangeOrientation(string currentOrientation, bool direction)
        {
            if (direction)
            {
                switch (currentOrientation)
                {
                    case "Vertical":
                        return "Horizontal";

                    case "Horizontal":
                        return "Hidden";

                    case "Hidden":
                        return "Vertical";
                }
            }
            else
            {
                switch (currentOrientation)
                {
                    case "Vertical":
                        return "Hidden";

                    case "Horizontal":
                        return "Vertical";

                    case "Hidden":
                        return "Horizontal";
                }
            }
            // Reached for any text that is not one of the three names, so unknown values resume
            // the cycle at Hidden.
            return "Hidden";
        }
    }
}
