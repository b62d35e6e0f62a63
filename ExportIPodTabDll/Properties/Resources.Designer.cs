namespace ExportIPodTabDll.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.0.0.0")]
    public sealed partial class Resources {
        
        private static global::System.Resources.ResourceManager _resourceManager;
        
        private static global::System.Globalization.CultureInfo _resourceCulture;
        
        private Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(_resourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ExportIPodTabDll.Properties.Resources", typeof(Resources).Assembly);
                    _resourceManager = temp;
                }
                return _resourceManager;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return _resourceCulture;
            }
            set {
                _resourceCulture = value;
            }
        }
        
        public static string ExportIPodTabDllErrorMsg {
            get {
                return ResourceManager.GetString("ExportIPodTabDllErrorMsg", _resourceCulture);
            }
        }
        
        public static string ExportIPodTabDllhypLinkiTunesGuide {
            get {
                return ResourceManager.GetString("ExportIPodTabDllhypLinkiTunesGuide", _resourceCulture);
            }
        }
        
        public static string ExportIPodTabDllSuccMsg {
            get {
                return ResourceManager.GetString("ExportIPodTabDllSuccMsg", _resourceCulture);
            }
        }
        
        public static string ExportWebTabDllHDQuality {
            get {
                return ResourceManager.GetString("ExportWebTabDllHDQuality", _resourceCulture);
            }
        }
        
        public static string ExportWebTabDllPresetContent {
            get {
                return ResourceManager.GetString("ExportWebTabDllPresetContent", _resourceCulture);
            }
        }
        
        public static string ExportWebTabDllSDQuality {
            get {
                return ResourceManager.GetString("ExportWebTabDllSDQuality", _resourceCulture);
            }
        }
        
        public static string MVShareBtnOutputFolder {
            get {
                return ResourceManager.GetString("MVShareBtnOutputFolder", _resourceCulture);
            }
        }
        
        public static string MVShareManual1 {
            get {
                return ResourceManager.GetString("MVShareManual1", _resourceCulture);
            }
        }
        
        public static string MVShareManual2 {
            get {
                return ResourceManager.GetString("MVShareManual2", _resourceCulture);
            }
        }
        
        public static string MVShareManual3 {
            get {
                return ResourceManager.GetString("MVShareManual3", _resourceCulture);
            }
        }

        public static string ShareAndroidText {
            get {
                return ResourceManager.GetString("ShareAndroidText", _resourceCulture);
            }
        }
        
        public static string ShareComputerTabMOVNotSupportedMessage {
            get {
                return ResourceManager.GetString("ShareComputerTabMOVNotSupportedMessage", _resourceCulture);
            }
        }

        public static string ShareiPodClickOpenText {
            get {
                return ResourceManager.GetString("ShareiPodClickOpenText", _resourceCulture);
            }
        }

        public static string ShareIPodTabErrorITuneNotExistMsg {
            get {
                return ResourceManager.GetString("ShareIPodTabErrorITuneNotExistMsg", _resourceCulture);
            }
        }
        
        public static string ShareIpodTabExportIpodTitleString {
            get {
                return ResourceManager.GetString("ShareIpodTabExportIpodTitleString", _resourceCulture);
            }
        }
        
        public static string ShareIPodTabSTRADDONDESCstring {
            get {
                return ResourceManager.GetString("ShareIPodTabSTRADDONDESCstring", _resourceCulture);
            }
        }
        
        public static string ShareIPodTabWaitDialogMessage {
            get {
                return ResourceManager.GetString("ShareIPodTabWaitDialogMessage", _resourceCulture);
            }
        }
        
        public static string ShareNoiPodMsg {
            get {
                return ResourceManager.GetString("ShareNoiPodMsg", _resourceCulture);
            }
        }
        
        public static string ShareTabCudaLabel {
            get {
                return ResourceManager.GetString("ShareTabCudaLabel", _resourceCulture);
            }
        }
        
        public static string ShareTabNoCudaLabel {
            get {
                return ResourceManager.GetString("ShareTabNoCudaLabel", _resourceCulture);
            }
        }
    }
}
