namespace BradaVex.Bootstrapper.Managed.Properties {
    
    
    /// <summary>
    ///   Strongly Typed settings provider class
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Setup couldn\'t initialize installation process. Please close all active insta" +
            "llations and try to rerun Setup.")]
        public string ErrMsgGeneralFailure {
            get {
                return ((string)(this["ErrMsgGeneralFailure"]));
            }
            set {
                this["ErrMsgGeneralFailure"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("The BradaVex")]
        public string DefaultProductName {
            get {
                return ((string)(this["DefaultProductName"]));
            }
            set {
                this["DefaultProductName"] = value;
            }
        }
    }
}
