namespace LANVOVIK.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LANVOVIK.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string blueThemeText {
            get {
                return ResourceManager.GetString("blueThemeText", resourceCulture);
            }
        }

        public static string btnChangeBuy {
            get {
                return ResourceManager.GetString("btnChangeBuy", resourceCulture);
            }
        }

        public static string btnChangeFallback {
            get {
                return ResourceManager.GetString("btnChangeFallback", resourceCulture);
            }
        }

        public static string btnChangeFOne {
            get {
                return ResourceManager.GetString("btnChangeFOne", resourceCulture);
            }
        }

        public static string btnChangeFten {
            get {
                return ResourceManager.GetString("btnChangeFten", resourceCulture);
            }
        }

        public static string btnChangeKLine {
            get {
                return ResourceManager.GetString("btnChangeKLine", resourceCulture);
            }
        }

        public static string btnChangeMarket {
            get {
                return ResourceManager.GetString("btnChangeMarket", resourceCulture);
            }
        }

        public static string btnChangeOption {
            get {
                return ResourceManager.GetString("btnChangeOption", resourceCulture);
            }
        }

        public static string btnChangeSell {
            get {
                return ResourceManager.GetString("btnChangeSell", resourceCulture);
            }
        }

        public static string btnChangeSkinText {
            get {
                return ResourceManager.GetString("btnChangeSkinText", resourceCulture);
            }
        }

        public static string btnChangeTimeChart {
            get {
                return ResourceManager.GetString("btnChangeTimeChart", resourceCulture);
            }
        }

        public static string btnChangeZiXun {
            get {
                return ResourceManager.GetString("btnChangeZiXun", resourceCulture);
            }
        }

        public static string btnReport {
            get {
                return ResourceManager.GetString("btnReport", resourceCulture);
            }
        }

        public static string ChangeLanguageChiText {
            get {
                return ResourceManager.GetString("ChangeLanguageChiText", resourceCulture);
            }
        }

        public static string ChangeLanguageEngText {
            get {
                return ResourceManager.GetString("ChangeLanguageEngText", resourceCulture);
            }
        }

        public static string ChangeLanguageText {
            get {
                return ResourceManager.GetString("ChangeLanguageText", resourceCulture);
            }
        }

        public static string ChangeLanguageTradChiText {
            get {
                return ResourceManager.GetString("ChangeLanguageTradChiText", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 (Bitmap) 的 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap chenggong {
            get {
                object obj = ResourceManager.GetObject("chenggong", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string CustomMenuItem {
            get {
                return ResourceManager.GetString("CustomMenuItem", resourceCulture);
            }
        }

        public static string CustomMenuItemNotice {
            get {
                return ResourceManager.GetString("CustomMenuItemNotice", resourceCulture);
            }
        }

        public static string darkThemeText {
            get {
                return ResourceManager.GetString("darkThemeText", resourceCulture);
            }
        }

        public static string lbLinkStatusText {
            get {
                return ResourceManager.GetString("lbLinkStatusText", resourceCulture);
            }
        }

        public static string lightThemeText {
            get {
                return ResourceManager.GetString("lightThemeText", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 (Bitmap) 的 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap shibai {
            get {
                object obj = ResourceManager.GetObject("shibai", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string strAutoUpdateTest {
            get {
                return ResourceManager.GetString("strAutoUpdateTest", resourceCulture);
            }
        }

        public static string strBrowseQuota {
            get {
                return ResourceManager.GetString("strBrowseQuota", resourceCulture);
            }
        }

        public static string strCancelLogin {
            get {
                return ResourceManager.GetString("strCancelLogin", resourceCulture);
            }
        }

        public static string strCaptcha {
            get {
                return ResourceManager.GetString("strCaptcha", resourceCulture);
            }
        }

        public static string strConnectFail {
            get {
                return ResourceManager.GetString("strConnectFail", resourceCulture);
            }
        }

        public static string strConnecting {
            get {
                return ResourceManager.GetString("strConnecting", resourceCulture);
            }
        }

        public static string strConnectSuccess {
            get {
                return ResourceManager.GetString("strConnectSuccess", resourceCulture);
            }
        }

        public static string strH5Connect {
            get {
                return ResourceManager.GetString("strH5Connect", resourceCulture);
            }
        }

        public static string strH5ConnectError {
            get {
                return ResourceManager.GetString("strH5ConnectError", resourceCulture);
            }
        }

        public static string strH5ConnectSuccess {
            get {
                return ResourceManager.GetString("strH5ConnectSuccess", resourceCulture);
            }
        }

        public static string strInputPassword {
            get {
                return ResourceManager.GetString("strInputPassword", resourceCulture);
            }
        }

        public static string strInputUsername {
            get {
                return ResourceManager.GetString("strInputUsername", resourceCulture);
            }
        }

        public static string strLater {
            get {
                return ResourceManager.GetString("strLater", resourceCulture);
            }
        }

        public static string strLogin {
            get {
                return ResourceManager.GetString("strLogin", resourceCulture);
            }
        }

        public static string strNow {
            get {
                return ResourceManager.GetString("strNow", resourceCulture);
            }
        }

        public static string strPassword {
            get {
                return ResourceManager.GetString("strPassword", resourceCulture);
            }
        }

        public static string strQuota {
            get {
                return ResourceManager.GetString("strQuota", resourceCulture);
            }
        }

        public static string strQuotaWater {
            get {
                return ResourceManager.GetString("strQuotaWater", resourceCulture);
            }
        }

        public static string strRemmeberPwd {
            get {
                return ResourceManager.GetString("strRemmeberPwd", resourceCulture);
            }
        }

        public static string strServerSet {
            get {
                return ResourceManager.GetString("strServerSet", resourceCulture);
            }
        }

        public static string strUsername {
            get {
                return ResourceManager.GetString("strUsername", resourceCulture);
            }
        }

        public static string strVersion {
            get {
                return ResourceManager.GetString("strVersion", resourceCulture);
            }
        }

        public static string WorkAreaLayoutModeText {
            get {
                return ResourceManager.GetString("WorkAreaLayoutModeText", resourceCulture);
            }
        }

        public static string WorkAreaLayoutModeTextHorizontalMode {
            get {
                return ResourceManager.GetString("WorkAreaLayoutModeTextHorizontalMode", resourceCulture);
            }
        }

        public static string WorkAreaLayoutModeTextVerticalMode {
            get {
                return ResourceManager.GetString("WorkAreaLayoutModeTextVerticalMode", resourceCulture);
            }
        }
    }
}
