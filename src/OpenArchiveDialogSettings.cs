/*
 * Stores one user-scoped string setting, PreviouslyOpenedFile, behind a single shared instance
 * returned by Default. The instance is wrapped by ApplicationSettingsBase.Synchronized, so access
 * through Default is synchronized, and the property reads and writes the base class's value table
 * by the setting's name.
 */
namespace JalvoTix {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0." +
        "0")]
    internal sealed partial class OpenArchiveDialogSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static OpenArchiveDialogSettings defaultInstance = ((OpenArchiveDialogSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new OpenArchiveDialogSettings())));
        
        public static OpenArchiveDialogSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("null")]
        public string PreviouslyOpenedFile {
            get {
                // The key string must match the property name exactly, because the base class
                // looks the setting up by that name.
                return ((string)(this["PreviouslyOpenedFile"]));
            }
            set {
                this["PreviouslyOpenedFile"] = value;
            }
        }
    }
}
