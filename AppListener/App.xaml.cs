/*
 * Runs beside another process and watches it. It reads that process's id, an upload URL and a log
 * folder from the command line, then picks a skin and a UI culture. It then polls every five
 * seconds until the watched process is gone. When the process disappears, a shared log handler
 * packages the log folder; if that yields a folder, the upload dialog is shown modally and the
 * application then shuts down. Parsed arguments live in static fields that startup, polling and
 * exit all read. On exit the folders are removed unless -noclear was passed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

using System.IO;
using System.Reflection;
using AppListener.Properties;

using System.Globalization;

using Microsoft.Win32;
using LogHandlerLib;

namespace AppListener
{
    public class App : Application
    {
        /// <summary>
        /// Handlers are attached in the constructor so they are in place before Run raises Startup
        /// in Main; Exit fires on every Shutdown path, including the early ones in AppStartUp.
        /// </summary>
        public App()
            : base()
        {
            this.Startup += this.AppStartUp;
            this.Exit += new ExitEventHandler(AppExit);
        }

        private void AppExit(object sender, ExitEventArgs args)
        {
            // Cleanup is on by default and turned off only by -noclear. The log folder is deleted
            // only when IsAlone finds no other process with this name, while the package folder is
            // removed regardless.
            if (_bClearLogs)
            {
                if (IsAlone())
                {
                    DeleteFolder(_sLogFolder);
                }
                DeleteFolder(_sZipFolder);
            }
        }


        /// <summary>
        /// Order matters: arguments are validated first, then skins are merged before any window
        /// exists so application-level resource lookups by the dialogs search them, then the
        /// culture is set before localized strings are read, and only then does polling start. Each
        /// failure path calls Shutdown and returns so no later step runs.
        /// </summary>
        private void AppStartUp(object sender, StartupEventArgs args)
        {
            if (!ParseCommandLine(args))
            {
                Shutdown();
                return;
            }

            try
            {
                // The match ignores case through ToLower; "basic" merges two dictionaries, and any
                // other value, including the default, merges only the other skin. A skin that
                // fails to load ends the app.
                if (_sFamily.ToLower() == "basic")
                {
                    this.Resources.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(new System.Uri("Skins/aP80.xaml", System.UriKind.Relative)));
                    this.Resources.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(new System.Uri("Skins/MVThemeResources_Basic.xaml", System.UriKind.Relative)));
                }
                else
                {
                    this.Resources.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(new System.Uri("Skins/aP70.xaml", System.UriKind.Relative)));
                }
            }
            catch (Exception)
            {
                Shutdown();
                return;
            }


            SetLanguage(_sLang);


            // If the watched process has already exited at startup, the app quits without offering
            // an upload.
            if (IsProcessAlive())
            {
                Listen();
            }
            else
            {
                Shutdown();
                return;
            }
        }

        /// <summary>
        /// Switches are recognized by substring, so an argument takes the first branch in this
        /// chain whose text it contains; a repeated switch keeps its last value. Only -pid, -url
        /// and -logdir are required, and all that are absent are reported together in one message
        /// box before returning false.
        /// </summary>
        private bool ParseCommandLine(StartupEventArgs args)
        {

            int nColon;
            for (int i = 0; i < args.Args.Length; i++)
            {
                if (args.Args[i].Contains("-lang:"))
                {
                    // -lang and -pid take the text after the last colon, so "-pid:1234" gives
                    // 1234.
                    nColon = args.Args[i].LastIndexOf(":");
                    _sLang = args.Args[i].Substring(nColon + 1, args.Args[i].Length - (nColon + 1));
                }
                else if (args.Args[i].Contains("-pid:"))
                {
                    nColon = args.Args[i].LastIndexOf(":");
                    _nSpyProc = int.Parse(args.Args[i].Substring(nColon + 1, args.Args[i].Length - (nColon + 1)));
                }
                else if (args.Args[i].Contains("-url:"))
                {
                    // The other valued switches split at the first colon so values containing
                    // colons survive: "-logdir:C:\logs" splits at index 7 and keeps "C:\logs", and
                    // a URL keeps its scheme separator.
                    nColon = args.Args[i].IndexOf(":");
                    _sUploadURL = args.Args[i].Substring(nColon + 1, args.Args[i].Length - (nColon + 1));
                }
                else if (args.Args[i].Contains("-logdir:"))
                {
                    nColon = args.Args[i].IndexOf(":");
                    _sLogFolder = args.Args[i].Substring(nColon + 1, args.Args[i].Length - (nColon + 1));
                }
                else if (args.Args[i].Contains("-appname:"))
                {
                    nColon = args.Args[i].IndexOf(":");
                    _sAppName = args.Args[i].Substring(nColon + 1, args.Args[i].Length - (nColon + 1));
                }
                else if (args.Args[i].Contains("-family:"))
                {
                    nColon = args.Args[i].IndexOf(":");
                    _sFamily = args.Args[i].Substring(nColon + 1, args.Args[i].Length - (nColon + 1));
                }
                else if (args.Args[i].Contains("-noclear"))
                {
                    _bClearLogs = false;
                }
            }

            bool result = true;
            string sMissingMsg = "Missing params:";
            // A pid of 0 counts as not supplied, since the field starts at 0.
            if (_nSpyProc == 0)
            {
                sMissingMsg += "\n" + "-pid:<enter the process id of the application you are spying on> Eg: -pid:1234";
                result = false;
            }

            if (_sUploadURL == null || _sUploadURL == "")
            {
                sMissingMsg += "\n" + "-url:<upload server url> Eg: -url:http://uploads.example/?f=crash";
                result = false;
            }

            if (_sLogFolder == null || _sLogFolder == "")
            {
                sMissingMsg += "\n" + "-logdir:<enter the folder path of the debug logfiles> Eg: -logdir:C:\\muveedebug";
                result = false;
            }

            if (!result)
            {
                System.Windows.MessageBox.Show(sMissingMsg);
            }

            return result;
        }

        /// <summary>
        /// Maps a language tag onto a fixed set of cultures by prefix; with no tag the current UI
        /// culture's name is used. "zh-HK" and "zh-TW" give zh-TW, "zh-SG" gives zh-CN, "pt" gives
        /// pt-PT, "de-AT" gives de-DE, and an unlisted tag such as "pl" falls back to en-US. The
        /// result also becomes the culture of the generated resources.
        /// </summary>
        private void SetLanguage(string language)
        {
            if (language == string.Empty)
            {
                language = Thread.CurrentThread.CurrentUICulture.Name;
            }

            if (language.StartsWith("zh"))
            {
                if (language == "zh-TW" || language == "zh-HK")
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-TW", false);
                }
                else
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN", false);
                }
            }
            else if (language.StartsWith("ja"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP", false);
            }
            else if (language.StartsWith("ko"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko-KR", false);
            }
            else if (language.StartsWith("nl"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("nl-NL", false);
            }
            else if (language.StartsWith("fr"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR", false);
            }
            else if (language.StartsWith("de"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE", false);
            }
            else if (language.StartsWith("it"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("it-IT", false);
            }
            else if (language.StartsWith("es"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("es-ES", false);
            }
            else if (language.StartsWith("pt"))
            {
                // The comparison ignores case, so "pt-br" and the culture name "pt-BR" both give
                // pt-BR.
                if (string.Equals(language, "pt-br", StringComparison.OrdinalIgnoreCase))
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-BR", false);
                }
                else
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("pt-PT", false);
                }
            }
            else if (language.StartsWith("sv"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("sv-SE", false);
            }
            else if (language.StartsWith("ru"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU", false);
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US", false);//set default as English
            }
            // Set the global culture in All Languages
            global::AppListener.Properties.Resources.Culture = Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// Polls with a UI-thread timer. Each tick stops the timer first and restarts it only while
        /// the process lives, so no tick fires again while the modal upload dialog runs its own
        /// message loop. Once the process is gone, the handler is created once and packages
        /// _sLogFolder, returning the package path in _sZipFolder, which AppExit later deletes.
        /// </summary>
        private void Listen()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 5);// 5 seconds
            timer.Tick += new EventHandler(delegate(object d, EventArgs e)
            {
                timer.Stop();

                if (IsProcessAlive())
                {
                    timer.Start();
                }
                else
                {
                    if (_mvLogHandler == null)
                    {
                        _mvLogHandler = new LogHandlerLib.MVLogHandler();
                    }

                    if (_mvLogHandler != null)
                    {
                        uint bFolderExists = 0;
                        _mvLogHandler.PrepareUploadFiles(_sLogFolder, out _sZipFolder, out bFolderExists);
                        // A flag of 1 means the package folder exists; otherwise there is nothing
                        // to upload and the app goes straight to Shutdown.
                        if (bFolderExists == 1)
                        {
                            Window dlg = new UploadLog(_sZipFolder, _sUploadURL, _sAppName);
                            dlg.ShowInTaskbar = true;
                            dlg.ShowDialog();
                        }
                    }

                    // Shutdown follows whether or not anything was uploaded, and it raises Exit
                    // and its cleanup.
                    Shutdown();
                }
            });
            timer.Start();
        }

        /// <summary>
        /// GetProcessById throws ArgumentException when no process has that id; only that exception
        /// is caught, and it yields false.
        /// </summary>
        private bool IsProcessAlive()
        {
            bool bProcAlive = false;
            try
            {
                Process.GetProcessById(_nSpyProc);
                bProcAlive = true;
            }
            catch (System.ArgumentException)
            {
                // whatever is listening is no longer alive, so don't try to listen anymore
            }

            return bProcAlive;
        }

        /// <summary>
        /// The lookup includes this process, so a count of 1 means no other instance with the same
        /// process name is running.
        /// </summary>
        private bool IsAlone()
        {
            string curProcessName = Process.GetCurrentProcess().ProcessName;
            Process[] processes = Process.GetProcessesByName(curProcessName);
            return (1 >= processes.Length);
        }

        /// <summary>
        /// Filled by ParseCommandLine, with _sZipFolder filled by Listen, and read during startup,
        /// polling and exit.
        /// </summary>
        static int _nSpyProc = 0;
        static string _sUploadURL = "";
        static string _sLang = "";
        static string _sLogFolder = "";
        static string _sZipFolder = "";
        static string _sAppName = "";
        static string _sFamily = "";
        static bool _bClearLogs = true;
        /// <summary>
        /// Public so UploadLog can call UploadFolder on the same handler that prepared the package.
        /// </summary>
        public static LogHandlerLib.MVLogHandler _mvLogHandler = null;

        /// <summary>
        /// Deletes recursively; missing paths are skipped and deletion errors are swallowed, so
        /// exit cleanup does not throw.
        /// </summary>
        internal void DeleteFolder(string sDir)
        {
            if (System.IO.Directory.Exists(sDir))
            {
                try
                {
                    System.IO.Directory.Delete(sDir, true);
                }
                catch (Exception)
                {
                    // don't care
                }
            }
        }


        /// <summary>
        /// WPF needs an STA thread; Run starts the dispatcher, raises Startup and blocks until
        /// Shutdown.
        /// </summary>
        [DebuggerNonUserCode()]
        [System.STAThreadAttribute()]
        public static void Main()
        {

            App app = new App();
            app.Run();
        }
    }
}
