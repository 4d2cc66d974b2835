/*
 * Hosts a WebView2 browser whose profile lives under the user's AppData folder and gives page
 * scripts a shared Storage object named "storage". Once loaded, it opens the configured start URL.
 * After each completed navigation it injects every file under Scripts/Common, then the script of
 * the first rule that matches the current URL. The Sync button injects Scripts/Sync on demand. The
 * constructor also moves log4net file output into the same AppData folder.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using HandyControl.Controls;
using log4net;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace WebGrabber
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : HandyControl.Controls.Window
    {
        private static ILog logger = LogManager.GetLogger(typeof(MainWindow));
        /// <summary>
        /// Static, so it is shared by all windows; each Window_Loaded replaces it with a new, empty
        /// instance.
        /// </summary>
        public static Storage storage;

        public DispatcherTimer Timer;

        public CoreWebView2Environment WebViewEnv;
        public Config ScriptConfig;

        public bool isDouyinBrowserReady = false;

        public string PRODNAME = "WebGrabber";

        public MainWindow()
        {
            InitializeComponent();
            this.resetLogPath();
        }

        /// <summary>
        /// Sends every log4net FileAppender to AppData\WebGrabber\logs\application.log.
        /// ActivateOptions is needed for the new File value to take effect. PRODNAME is already set
        /// here because field initializers run before the constructor body.
        /// </summary>
        public void resetLogPath()
        {
            foreach (var appender in LogManager.GetRepository().GetAppenders())
            {
                var fileAppender = appender as log4net.Appender.FileAppender;
                if (fileAppender != null)
                {
                    string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    fileAppender.File = Path.Combine(appDataFolder, PRODNAME, "logs/application.log");
                    fileAppender.ActivateOptions();
                }
            }
        }

        /// <summary>
        /// Passed to CreateAsync as the WebView2 user data folder, so cookies, cache and autosaved
        /// passwords persist there between runs.
        /// </summary>
        public String GetWebViewCacheFolder()
        {
            var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Path.Combine(appDataFolder, PRODNAME);
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions();
            //Create a environment for webview2
            WebViewEnv = await CoreWebView2Environment.CreateAsync(null, GetWebViewCacheFolder(), options);
            // CoreWebView2 is null until this await completes, so every line below that uses it
            // must come after it.
            await this.Browser.EnsureCoreWebView2Async(WebViewEnv);
            storage = new Storage();
            // Registered before any navigation, so scripts on the first page can already reach it
            // through chrome.webview.hostObjects.storage.
            this.Browser.CoreWebView2.AddHostObjectToScript("storage", storage);
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            this.Browser.CoreWebView2.Settings.IsPasswordAutosaveEnabled = true;
            // Subscribed before Source is set, so the first page also gets its scripts injected.
            this.Browser.NavigationCompleted += Browser_NavigationCompleted;

            ScriptConfig = Config.Get();
            if (ScriptConfig != null && !string.IsNullOrEmpty(ScriptConfig.startUrl))
            {
                // startUrl must be an absolute URI; otherwise the Uri constructor throws.
                Browser.Source = new Uri(ScriptConfig.startUrl);
            }

            // The title gains a version only when the app was deployed through ClickOnce.
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                this.Title = this.Title + " Ver." + System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
            }
        }

        private async void Browser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            string common_script_path = "Scripts/Common";
            if(Directory.Exists(common_script_path))
            {
                DirectoryInfo folder = new DirectoryInfo(common_script_path);
                // FullName is absolute, and Path.Combine("Scripts", absolutePath) returns that
                // absolute path unchanged, so ExecuteScripts still finds each file. Each script is
                // awaited before the next one starts.
                foreach(FileInfo file in folder.GetFiles("*.*", SearchOption.AllDirectories))
                {
                    await this.ExecuteScripts(file.FullName);
                }
            }

            ScriptConfig = Config.Get();
            Rule targetRule = null;
            if (ScriptConfig != null)
            {
                // Matches against the full current URL, including any query string.
                targetRule =  ScriptConfig.Match(Browser.Source.AbsoluteUri);
            }

            if(targetRule != null)
            {
                await this.ExecuteScripts(targetRule.script);
            }
        }

        /// <summary>
        /// Resolves file relative to Scripts, appends externalScripts after a newline and runs the
        /// combined text in the page. It returns the JSON-encoded result that ExecuteScriptAsync
        /// produces, or an empty string without running anything if the file does not exist.
        /// </summary>
        public async Task<string> ExecuteScripts(string file, string externalScripts = null)
        {
            string mainfile = Path.Combine("Scripts", file);
            if (File.Exists(mainfile))
            {
                string scripts = File.ReadAllText(mainfile);
                if (!string.IsNullOrEmpty(externalScripts))
                {
                    scripts += Environment.NewLine + externalScripts;
                }

                return await Browser.ExecuteScriptAsync(scripts);
            }

            return string.Empty;
        }

        private async void Sync_Click(object sender, RoutedEventArgs e)
        {
            // Runs the file Scripts/Sync, a name with no extension.
            await ExecuteScripts("Sync");
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            // Ends the whole application with exit code -1.
            Application.Current.Shutdown(-1);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }

}
