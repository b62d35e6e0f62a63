namespace ImportBridanexDll.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ImportBridanexDll.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string ExportWebTabDllLoginError1 {
            get {
                return ResourceManager.GetString("ExportWebTabDllLoginError1", _resourceCulture);
            }
        }
        
        public static string ExportWebTabDllLoginError2 {
            get {
                return ResourceManager.GetString("ExportWebTabDllLoginError2", _resourceCulture);
            }
        }
        
        public static string ExportWebTabDllLoginError3 {
            get {
                return ResourceManager.GetString("ExportWebTabDllLoginError3", _resourceCulture);
            }
        }
        
        public static string ExportWebTabDllLoginError4 {
            get {
                return ResourceManager.GetString("ExportWebTabDllLoginError4", _resourceCulture);
            }
        }
        
        public static string ExportWebTabDllNotRegContent {
            get {
                return ResourceManager.GetString("ExportWebTabDllNotRegContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDlhyplnkForgotPassContent {
            get {
                return ResourceManager.GetString("ImportBridanexDlhyplnkForgotPassContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllAlbumInfoPictureText {
            get {
                return ResourceManager.GetString("ImportBridanexDllAlbumInfoPictureText", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllAlbumInfoVideoText {
            get {
                return ResourceManager.GetString("ImportBridanexDllAlbumInfoVideoText", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllBrowseBtnContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllBrowseBtnContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllCancelBtnContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllCancelBtnContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllChangeAlbumBtnContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllChangeAlbumBtnContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllChooseSaveFolderDialogDescription {
            get {
                return ResourceManager.GetString("ImportBridanexDllChooseSaveFolderDialogDescription", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllDeselectAllLabelContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllDeselectAllLabelContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllDownloadAlbumsInfoFailedMsg {
            get {
                return ResourceManager.GetString("ImportBridanexDllDownloadAlbumsInfoFailedMsg", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllEmailAddressHintText {
            get {
                return ResourceManager.GetString("ImportBridanexDllEmailAddressHintText", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllFailedLoginMessage {
            get {
                return ResourceManager.GetString("ImportBridanexDllFailedLoginMessage", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllFillEmailMessage {
            get {
                return ResourceManager.GetString("ImportBridanexDllFillEmailMessage", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllFillPasswordMessage {
            get {
                return ResourceManager.GetString("ImportBridanexDllFillPasswordMessage", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllGalleryNameLabelContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllGalleryNameLabelContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllGalleryWndTitle {
            get {
                return ResourceManager.GetString("ImportBridanexDllGalleryWndTitle", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllGreetingText {
            get {
                return ResourceManager.GetString("ImportBridanexDllGreetingText", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllhyplnkWhatBridanexText {
            get {
                return ResourceManager.GetString("ImportBridanexDllhyplnkWhatBridanexText", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllImportBtnContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllImportBtnContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllImportProgressMsg {
            get {
                return ResourceManager.GetString("ImportBridanexDllImportProgressMsg", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllImportProgressMsgEx {
            get {
                return ResourceManager.GetString("ImportBridanexDllImportProgressMsgEx", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllImportWndTitle {
            get {
                return ResourceManager.GetString("ImportBridanexDllImportWndTitle", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllLabelCancelBtnContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllLabelCancelBtnContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllLabelEmailContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllLabelEmailContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllLabelLoginBtnContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllLabelLoginBtnContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllLabelLoginContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllLabelLoginContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllLabelPasswordContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllLabelPasswordContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllLogoutText {
            get {
                return ResourceManager.GetString("ImportBridanexDllLogoutText", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllm_sCurDeviceName {
            get {
                return ResourceManager.GetString("ImportBridanexDllm_sCurDeviceName", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllNoFileSelMsg {
            get {
                return ResourceManager.GetString("ImportBridanexDllNoFileSelMsg", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllSaveToLabelContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllSaveToLabelContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllSelectAllLabelContent {
            get {
                return ResourceManager.GetString("ImportBridanexDllSelectAllLabelContent", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllSTRFORGOTPASSURL {
            get {
                return ResourceManager.GetString("ImportBridanexDllSTRFORGOTPASSURL", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllSTRSIGNUPBRIDANEXURL {
            get {
                return ResourceManager.GetString("ImportBridanexDllSTRSIGNUPBRIDANEXURL", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllSTRWHATBRIDANEXURL {
            get {
                return ResourceManager.GetString("ImportBridanexDllSTRWHATBRIDANEXURL", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllWndTitle {
            get {
                return ResourceManager.GetString("ImportBridanexDllWndTitle", _resourceCulture);
            }
        }
        
        public static string ImportBridanexLoadingPhotosVideos {
            get {
                return ResourceManager.GetString("ImportBridanexLoadingPhotosVideos", _resourceCulture);
            }
        }
        
        public static string ImportBridanexLogging {
            get {
                return ResourceManager.GetString("ImportBridanexLogging", _resourceCulture);
            }
        }
        
        public static string ImportBridanexDllAlbumInfoPictureTextFormat(object arg0) {
            return string.Format(_resourceCulture, ImportBridanexDllAlbumInfoPictureText, arg0);
        }
        
        public static string ImportBridanexDllAlbumInfoVideoTextFormat(object arg0) {
            return string.Format(_resourceCulture, ImportBridanexDllAlbumInfoVideoText, arg0);
        }
        
        public static string ImportBridanexDllGreetingTextFormat(object arg0) {
            return string.Format(_resourceCulture, ImportBridanexDllGreetingText, arg0);
        }
        
        public static string ImportBridanexDllImportProgressMsgFormat(object arg0, object arg1, object arg2, object arg3) {
            return string.Format(_resourceCulture, ImportBridanexDllImportProgressMsg, arg0, arg1, arg2, arg3);
        }
        
        public static string ImportBridanexDllImportProgressMsgExFormat(object arg0, object arg1, object arg2, object arg3) {
            return string.Format(_resourceCulture, ImportBridanexDllImportProgressMsgEx, arg0, arg1, arg2, arg3);
        }
    }
}
