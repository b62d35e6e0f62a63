namespace ExportHDFormatsTabDll.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ExportHDFormatsTabDll.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string ExportHDFolderAccessDeniedMsg {
            get {
                return ResourceManager.GetString("ExportHDFolderAccessDeniedMsg", _resourceCulture);
            }
        }
        
        public static string ExportHDFormatsTabDllAvailSpaceText {
            get {
                return ResourceManager.GetString("ExportHDFormatsTabDllAvailSpaceText", _resourceCulture);
            }
        }
        
        public static string ExportHDFormatsTabDllDestSelText {
            get {
                return ResourceManager.GetString("ExportHDFormatsTabDllDestSelText", _resourceCulture);
            }
        }
        
        public static string ExportHDFormatsTabDllGBText {
            get {
                return ResourceManager.GetString("ExportHDFormatsTabDllGBText", _resourceCulture);
            }
        }
        
        public static string ExportHDFormatsTabDllMBText {
            get {
                return ResourceManager.GetString("ExportHDFormatsTabDllMBText", _resourceCulture);
            }
        }
        
        public static string ExportHDFormatsTabDllNoOptionText {
            get {
                return ResourceManager.GetString("ExportHDFormatsTabDllNoOptionText", _resourceCulture);
            }
        }
        
        public static string ExportHDFormatsTabDllOptionInvalidText {
            get {
                return ResourceManager.GetString("ExportHDFormatsTabDllOptionInvalidText", _resourceCulture);
            }
        }
        
        public static string ExportHDFormatsTabDllSelOptionText {
            get {
                return ResourceManager.GetString("ExportHDFormatsTabDllSelOptionText", _resourceCulture);
            }
        }
        
        public static string NotEnoughFreeSpaceStr {
            get {
                return ResourceManager.GetString("NotEnoughFreeSpaceStr", _resourceCulture);
            }
        }
        
        public static string ShareTabCudaLabel {
            get {
                return ResourceManager.GetString("ShareTabCudaLabel", _resourceCulture);
            }
        }
        
        public static string NotEnoughFreeSpaceStrFormat(object arg0) {
            return string.Format(_resourceCulture, NotEnoughFreeSpaceStr, arg0);
        }
    }
}
