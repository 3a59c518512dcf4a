namespace SaftyRelay8901.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("213")]
        public double m_SensorWidth {
            get {
                return ((double)(this["m_SensorWidth"]));
            }
            set {
                this["m_SensorWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("97")]
        public double m_SensorHeight {
            get {
                return ((double)(this["m_SensorHeight"]));
            }
            set {
                this["m_SensorHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("72")]
        public double m_PortWidth {
            get {
                return ((double)(this["m_PortWidth"]));
            }
            set {
                this["m_PortWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("97")]
        public double m_PortHeight {
            get {
                return ((double)(this["m_PortHeight"]));
            }
            set {
                this["m_PortHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("85")]
        public double m_FBWidth {
            get {
                return ((double)(this["m_FBWidth"]));
            }
            set {
                this["m_FBWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("70")]
        public double m_FBHeight {
            get {
                return ((double)(this["m_FBHeight"]));
            }
            set {
                this["m_FBHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1210")]
        public double workPanelWidth {
            get {
                return ((double)(this["workPanelWidth"]));
            }
            set {
                this["workPanelWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double workPanelHeight {
            get {
                return ((double)(this["workPanelHeight"]));
            }
            set {
                this["workPanelHeight"] = value;
            }
        }
    }
}
