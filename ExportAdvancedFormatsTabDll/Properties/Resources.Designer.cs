namespace ExportAdvancedFormatsTabDll.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class Resources {
        
        private static global::System.Resources.ResourceManager _resourceManager;
        
        private static global::System.Globalization.CultureInfo _resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(_resourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ExportAdvancedFormatsTabDll.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string NotEnoughFreeSpaceStr {
            get {
                return ResourceManager.GetString("NotEnoughFreeSpaceStr", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatFolderAccessDeniedMsg {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatFolderAccessDeniedMsg", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabCudaLabel {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabCudaLabel", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabFailCheckingMessageBoxMessage {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabFailCheckingMessageBoxMessage", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabFailFindSaveMessageBoxMessage {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabFailFindSaveMessageBoxMessage", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabfldBrowserDlgDescription {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabfldBrowserDlgDescription", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabNoSaveOptionMessageBoxMessage {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabNoSaveOptionMessageBoxMessage", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabNotValidOptionMessageBoxMessage {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabNotValidOptionMessageBoxMessage", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabSelectSaveMessageBoxMessage {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabSelectSaveMessageBoxMessage", _resourceCulture);
            }
        }
        
        public static string ShareAdvancedFormatsTabtbkAvailableSpaceText {
            get {
                return ResourceManager.GetString("ShareAdvancedFormatsTabtbkAvailableSpaceText", _resourceCulture);
            }
        }
        
        public static string NotEnoughFreeSpaceStrFormat(object arg0) {
            return string.Format(_resourceCulture, NotEnoughFreeSpaceStr, arg0);
        }
        
        public static string ShareAdvancedFormatsTabtbkAvailableSpaceTextFormat(object arg0) {
            return string.Format(_resourceCulture, ShareAdvancedFormatsTabtbkAvailableSpaceText, arg0);
        }
    }
}
