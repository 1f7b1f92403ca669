namespace MediaStreamerService.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0" +
        ".0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10737418240")]
        public long CacheMaxSize {
            get {
                return ((long)(this["CacheMaxSize"]));
            }
            set {
                this["CacheMaxSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CacheFolder {
            get {
                return ((string)(this["CacheFolder"]));
            }
            set {
                this["CacheFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1500000")]
        public int VideoInternalVideoBitrate {
            get {
                return ((int)(this["VideoInternalVideoBitrate"]));
            }
            set {
                this["VideoInternalVideoBitrate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("512000")]
        public int VideoExternalVideoBitrate {
            get {
                return ((int)(this["VideoExternalVideoBitrate"]));
            }
            set {
                this["VideoExternalVideoBitrate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("256000")]
        public int VideoInternalAudioBitrate {
            get {
                return ((int)(this["VideoInternalAudioBitrate"]));
            }
            set {
                this["VideoInternalAudioBitrate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("128000")]
        public int VideoExternalAudioBitrate {
            get {
                return ((int)(this["VideoExternalAudioBitrate"]));
            }
            set {
                this["VideoExternalAudioBitrate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192000")]
        public int MusicInternalBitrate {
            get {
                return ((int)(this["MusicInternalBitrate"]));
            }
            set {
                this["MusicInternalBitrate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192000")]
        public int MusicExternalBitrate {
            get {
                return ((int)(this["MusicExternalBitrate"]));
            }
            set {
                this["MusicExternalBitrate"] = value;
            }
        }
        
         [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
       public int MusicInternalSampleRate {
            get {
                return ((int)(this["MusicInternalSampleRate"]));
            }
            set {
                this["MusicInternalSampleRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MusicExternalSampleRate {
            get {
                return ((int)(this["MusicExternalSampleRate"]));
            }
            set {
                this["MusicExternalSampleRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PhotoInternalFormat {
            get {
                return ((int)(this["PhotoInternalFormat"]));
            }
            set {
                this["PhotoInternalFormat"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PhotoExternalFormat {
            get {
                return ((int)(this["PhotoExternalFormat"]));
            }
            set {
                this["PhotoExternalFormat"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4096")]
        public int PhotoInternalMaxWidth {
            get {
                return ((int)(this["PhotoInternalMaxWidth"]));
            }
            set {
                this["PhotoInternalMaxWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2048")]
        public int PhotoExternalMaxWidth {
            get {
                return ((int)(this["PhotoExternalMaxWidth"]));
            }
            set {
                this["PhotoExternalMaxWidth"] = value;
            }
        }
        
         [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4096")]
        public int PhotoInternalMaxHeight {
            get {
                return ((int)(this["PhotoInternalMaxHeight"]));
            }
            set {
                this["PhotoInternalMaxHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2048")]
        public int PhotoExternalMaxHeight {
            get {
                return ((int)(this["PhotoExternalMaxHeight"]));
            }
            set {
                this["PhotoExternalMaxHeight"] = value;
            }
        }
        
         [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid HostID {
            get {
                return ((global::System.Guid)(this["HostID"]));
            }
            set {
                this["HostID"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int VideoInternalResolution {
            get {
                return ((int)(this["VideoInternalResolution"]));
            }
            set {
                this["VideoInternalResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int VideoExternalResolution {
            get {
                return ((int)(this["VideoExternalResolution"]));
            }
            set {
                this["VideoExternalResolution"] = value;
            }
        }
    }
}
