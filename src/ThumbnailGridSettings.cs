/*
 * Holds the Thumbnail Grid's six user-scoped settings in one shared instance, Default, which
 * ApplicationSettingsBase.Synchronized wraps so it can be used from more than one thread. Each
 * property reads and writes its value by name in the settings store. Until a value has been saved
 * for the user, the store returns the one in the property's DefaultSettingValue attribute,
 * converted to the property's type. Changes stay in memory until Save is called, as the settings
 * view does after writing all six.
 */
namespace JalvoTix {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0." +
        "0")]
    internal sealed partial class ThumbnailGridSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once, when the class is first used, so every caller of Default gets this same
        /// object and sees a value set anywhere else.
        /// </summary>
        private static ThumbnailGridSettings defaultInstance = ((ThumbnailGridSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ThumbnailGridSettings())));
        
        public static ThumbnailGridSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Kept as text, not as a Color; the settings view stores only text that ColorConverter can
        /// read, such as the default White.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public string BackgroundFillColor {
            get {
                return ((string)(this["BackgroundFillColor"]));
            }
            set {
                this["BackgroundFillColor"] = value;
            }
        }
        
        /// <summary>
        /// Both this and PaddingSize are doubles, parsed from the settings view's boxes with
        /// double.Parse. The default here is 20 and PaddingSize's is 10.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        public double BorderSize {
            get {
                return ((double)(this["BorderSize"]));
            }
            set {
                this["BorderSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double PaddingSize {
            get {
                return ((double)(this["PaddingSize"]));
            }
            set {
                this["PaddingSize"] = value;
            }
        }
        
        /// <summary>
        /// With the defaults, 4 columns × 2 rows give 8 cells, the same as the NumberOfThumbnails
        /// default; the settings view saves the three values without comparing them.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int NumberOfColumns {
            get {
                return ((int)(this["NumberOfColumns"]));
            }
            set {
                this["NumberOfColumns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int NumberOfRows {
            get {
                return ((int)(this["NumberOfRows"]));
            }
            set {
                this["NumberOfRows"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int NumberOfThumbnails {
            get {
                return ((int)(this["NumberOfThumbnails"]));
            }
            set {
                this["NumberOfThumbnails"] = value;
            }
        }
    }
}
