// Stand-in for MAUI's Android platform layer: the UI thread with its dispatcher and the Essentials
// implementations that MAUI installs on a phone (on plain net10.0 MAUI's own throw).
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using NamedSize = Microsoft.Maui.Controls.NamedSize;

namespace Android.Host
{
    /// <summary>
    /// Installs the phone's platform services and runs its UI thread.
    /// </summary>
    public static class AndroidHost
    {
        static readonly UiThread ui = new();
        static readonly UiDispatcherProvider dispatcherProvider = new(ui);

        /// <summary>
        /// Where the device's lines go (vibrate, ring, speak, open, share ...).
        /// </summary>
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>
        /// Prints what the device does.
        /// </summary>
        public static void Device(string line)
        {
            lock (Output)
            {
                Output.WriteLine(line);
                Output.Flush();
            }
        }

        /// <summary>
        /// Installs the dispatcher and the Essentials implementations for the given app.
        /// App data lives under LocalApplicationData (XDG_DATA_HOME on Linux).
        /// </summary>
        public static void Install(string packageName = "com.pelridex.va", string name = "Pelridex", string version = "1.0")
        {
            DispatcherProvider.SetCurrent(dispatcherProvider);
            var fileSystem = new PhoneFileSystem();
            Set(typeof(FileSystem), "SetCurrent", fileSystem);
            Set(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(fileSystem.AppDataDirectory, "shared_prefs.json")));
            Set(typeof(Microsoft.Maui.Devices.DeviceInfo), "SetCurrent", new PhoneDeviceInfo());
            Set(typeof(AppInfo), "SetCurrent", new PhoneAppInfo(packageName, name, version));
            Set(typeof(DeviceDisplay), "SetCurrent", new PhoneDisplay());
            Set(typeof(Clipboard), "SetDefault", new PhoneClipboard());
            Set(typeof(Share), "SetDefault", new PhoneShare());
            Set(typeof(Launcher), "SetDefault", new PhoneLauncher());
            Microsoft.Maui.Controls.DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, FontNamedSizes>();
        }

        static void Set(Type type, string setter, object implementation) =>
            type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new[] { implementation });

        /// <summary>
        /// Queues the action on the UI thread.
        /// </summary>
        public static void Dispatch(Action action) => ui.Post(_ => action(), null);

        /// <summary>
        /// Ends the process: the activities stop on the UI thread, which then takes no more work.
        /// </summary>
        public static void Kill()
        {
            RunOnUiThread(Android.App.Activity.KillAll);
            ui.Stopped = true;
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it.
        /// </summary>
        public static void RunOnUiThread(Action action) => ui.Send(_ => action(), null);

        /// <summary>
        /// Waits until the UI thread has had nothing to do for the given time.
        /// </summary>
        public static void WaitIdle(int quietMilliseconds = 45) => ui.WaitIdle(quietMilliseconds);

        /// <summary>
        /// The phone's screen: 1080 x 2280 pixels at 440 ppi, density 3, unless ANDROID_SCREEN names another
        /// as WIDTHxHEIGHT@PPI (density: the nearest half step of PPI / 160).
        /// </summary>
        public static readonly (int WidthPixels, int HeightPixels, float Density, float Xdpi, float Ydpi) Screen = ParseScreen(Environment.GetEnvironmentVariable("ANDROID_SCREEN") ?? "1080x2280@440");

        static (int, int, float, float, float) ParseScreen(string screen)
        {
            var figures = screen.Split('x', '@').Select(int.Parse).ToArray();
            return (figures[0], figures[1], MathF.Round(figures[2] / 80f) / 2, figures[2], figures[2]);
        }

        /// <summary>
        /// The one UI thread: a queue of work, also the SynchronizationContext that awaits return to.
        /// </summary>
        sealed class UiThread : SynchronizationContext
        {
            readonly BlockingCollection<Action> queue = new();
            readonly Thread thread;
            int busy;

            public UiThread()
            {
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }

            public bool IsCurrent => Thread.CurrentThread == thread;

            public bool Stopped { get; set; }

            void Loop()
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    Interlocked.Increment(ref busy);
                    try
                    {
                        action();
                    }
                    catch (Exception e) when (!Android.Runtime.AndroidEnvironment.Raise(e))
                    {
                        Device("crash: " + e);
                    }
                    catch
                    {
                    }
                    Interlocked.Decrement(ref busy);
                }
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (!Stopped)
                {
                    queue.Add(() => d(state));
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsCurrent)
                {
                    d(state);
                    return;
                }
                var done = new TaskCompletionSource();
                Post(_ =>
                {
                    try
                    {
                        d(state);
                        done.SetResult();
                    }
                    catch (Exception e)
                    {
                        done.SetException(e);
                    }
                }, null);
                done.Task.GetAwaiter().GetResult();
            }

            public void WaitIdle(int quietMilliseconds)
            {
                for (int quiet = 0; quiet < quietMilliseconds; )
                {
                    Thread.Sleep(15);
                    quiet = queue.Count == 0 && Volatile.Read(ref busy) == 0 ? quiet + 15 : 0;
                }
            }
        }

        /// <summary>
        /// An alert, action sheet or prompt on the screen, waiting for a button.
        /// </summary>
        public sealed class Dialog
        {
            static readonly List<Dialog> shown = new();
            readonly TaskCompletionSource<string> answer = new();

            /// <summary>
            /// The dialog on top of the screen, or null.
            /// </summary>
            public static Dialog Current => shown.LastOrDefault();

            public string Title { get; private init; }

            public string Message { get; private init; }

            public bool HasInput { get; private init; }

            /// <summary>
            /// The text typed into a prompt.
            /// </summary>
            public string Input { get; set; }

            public IReadOnlyList<string> Buttons { get; private init; }

            public Task<string> Answer => answer.Task;

            internal static Dialog Show(string title, string message, bool hasInput, params string[] buttons)
            {
                var dialog = new Dialog { Title = title, Message = message, HasInput = hasInput, Buttons = buttons.Where(b => b != null).ToList() };
                shown.Add(dialog);
                return dialog;
            }

            /// <summary>
            /// Presses a button; null dismisses the dialog.
            /// </summary>
            public void Press(string button)
            {
                shown.Remove(this);
                answer.SetResult(button);
            }
        }

        sealed class UiDispatcherProvider(UiThread ui) : IDispatcherProvider
        {
            readonly IDispatcher dispatcher = new UiDispatcher(ui);

            public IDispatcher GetForCurrentThread() => dispatcher;
        }

        sealed class UiDispatcher(UiThread ui) : IDispatcher
        {
            public bool IsDispatchRequired => !ui.IsCurrent;

            public bool Dispatch(Action action)
            {
                ui.Post(_ => action(), null);
                return true;
            }

            public bool DispatchDelayed(TimeSpan delay, Action action)
            {
                Task.Delay(delay).ContinueWith(_ => Dispatch(action));
                return true;
            }

            public IDispatcherTimer CreateTimer() => new UiTimer(this);
        }

        sealed class UiTimer(UiDispatcher dispatcher) : IDispatcherTimer
        {
            Timer timer;

            public TimeSpan Interval { get; set; }

            public bool IsRepeating { get; set; } = true;

            public bool IsRunning => timer != null;

            public event EventHandler Tick;

            public void Start()
            {
                Stop();
                var period = IsRepeating ? Interval : Timeout.InfiniteTimeSpan;
                Timer mine = null;
                mine = timer = new Timer(_ => dispatcher.Dispatch(() =>
                {
                    if (timer != mine)
                    {
                        return;
                    }
                    if (!IsRepeating)
                    {
                        Stop();
                    }
                    Tick?.Invoke(this, EventArgs.Empty);
                }), null, Interval, period);
            }

            public void Stop()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        sealed class PhoneFileSystem : IFileSystem
        {
            public string AppDataDirectory => Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create)).FullName;

            public string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "cache")).FullName;

            /// <summary>
            /// Opens the file beside the assembly, where MAUI on Android opens it from the APK's
            /// assets.
            /// </summary>
            public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

            public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
        }

        /// <summary>
        /// Preferences kept in a JSON file, read and written on every call, so every start sees the last change.
        /// </summary>
        sealed class FilePreferences(string path) : IPreferences
        {
            /// <summary>
            /// Keys of every shared name go into one JSON file, each prefixed with its name (none
            /// leaves just "/" before the key), where MAUI on Android keeps one SharedPreferences
            /// file per shared name.
            /// </summary>
            static string Key(string key, string sharedName) => sharedName + "/" + key;

            public bool ContainsKey(string key, string sharedName = null) => Use(values => values.ContainsKey(Key(key, sharedName)), false);

            public void Remove(string key, string sharedName = null) => Use(values => values.Remove(Key(key, sharedName)), true);

            public void Clear(string sharedName = null) => Use(values => values.Keys.Where(k => k.StartsWith(sharedName + "/")).ToList().All(values.Remove), true);

            public void Set<T>(string key, T value, string sharedName = null) => Use(values => values[Key(key, sharedName)] = Convert.ToString(value, CultureInfo.InvariantCulture), true);

            public T Get<T>(string key, T defaultValue, string sharedName = null) =>
                Use(values => values.TryGetValue(Key(key, sharedName), out var text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue, false);

            TResult Use<TResult>(Func<Dictionary<string, string>, TResult> use, bool write)
            {
                lock (this)
                {
                    var values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
                    var result = use(values);
                    if (write)
                    {
                        File.WriteAllText(path, JsonSerializer.Serialize(values));
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Android's sizes for the named font sizes.
        /// </summary>
        sealed class FontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
        {
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Body or NamedSize.Subtitle => 16,
                NamedSize.Caption => 12,
                NamedSize.Title => 24,
                NamedSize.Header => 96,
                _ => 14,
            };
        }

        sealed class PhoneDeviceInfo : IDeviceInfo
        {
            public string Model => Android.OS.Build.Model;

            public string Manufacturer => Android.OS.Build.Manufacturer;

            public string Name => Android.OS.Build.Model;

            public string VersionString => Android.OS.Build.VERSION.Release;

            public Version Version => Version.Parse(VersionString + ".0");

            public DevicePlatform Platform => DevicePlatform.Android;

            public DeviceIdiom Idiom => DeviceIdiom.Phone;

            /// <summary>
            /// Always Physical, where MAUI on Android checks the build properties and reports an
            /// emulator as Virtual.
            /// </summary>
            public DeviceType DeviceType => DeviceType.Physical;
        }

        sealed class PhoneAppInfo(string packageName, string name, string version) : IAppInfo
        {
            public string PackageName => packageName;

            public string Name => name;

            public string VersionString => version;

            public Version Version => Version.Parse(version);

            /// <summary>
            /// A fixed build string, where MAUI on Android reports the package's version code.
            /// </summary>
            public string BuildString => "1";

            /// <summary>
            /// Always Light, where MAUI on Android reads the night mode of the current
            /// configuration.
            /// </summary>
            public AppTheme RequestedTheme => AppTheme.Light;

            public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

            public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

            public void ShowSettingsUI() => Device("open settings of " + packageName);
        }

        sealed class PhoneDisplay : IDeviceDisplay
        {
            bool keepScreenOn;

            public bool KeepScreenOn
            {
                get => keepScreenOn;
                set
                {
                    if (keepScreenOn != value)
                    {
                        keepScreenOn = value;
                        Device(value ? "keep screen on" : "screen may turn off");
                    }
                }
            }

            /// <summary>
            /// Always portrait with no rotation, at the size from Screen, where MAUI on Android
            /// reads the live display.
            /// </summary>
            public DisplayInfo MainDisplayInfo => new(Screen.WidthPixels, Screen.HeightPixels, Screen.Density, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

            /// <summary>
            /// Handlers are dropped and never called, where MAUI on Android raises this event when
            /// the display's orientation or metrics change.
            /// </summary>
            public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
        }

        sealed class PhoneClipboard : IClipboard
        {
            /// <summary>
            /// The text lives only in this object and is lost with the process, where MAUI on
            /// Android uses the system clipboard shared with other apps.
            /// </summary>
            string text;

            public bool HasText => !string.IsNullOrEmpty(text);

            public event EventHandler<EventArgs> ClipboardContentChanged;

            public Task SetTextAsync(string text)
            {
                this.text = text;
                Device("copy " + text);
                ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
                return Task.CompletedTask;
            }

            public Task<string> GetTextAsync() => Task.FromResult(text);
        }

        sealed class PhoneShare : IShare
        {
            /// <summary>
            /// Prints the request instead of opening Android's share chooser.
            /// </summary>
            public Task RequestAsync(ShareTextRequest request)
            {
                Device($"share {request.Title}: {request.Text} {request.Uri}".TrimEnd());
                return Task.CompletedTask;
            }

            public Task RequestAsync(ShareFileRequest request)
            {
                Device($"share {request.Title}: file {request.File.FullPath}");
                return Task.CompletedTask;
            }

            public Task RequestAsync(ShareMultipleFilesRequest request)
            {
                Device($"share {request.Title}: files {string.Join(", ", request.Files.Select(f => f.FullPath))}");
                return Task.CompletedTask;
            }
        }

        sealed class PhoneLauncher : ILauncher
        {
            /// <summary>
            /// Always true, where MAUI on Android asks the package manager whether any activity can
            /// handle the URI.
            /// </summary>
            public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

            /// <summary>
            /// Prints the URI and reports success without starting anything, where MAUI on Android
            /// starts an activity with a view intent for the URI.
            /// </summary>
            public Task<bool> OpenAsync(Uri uri)
            {
                Device("open " + uri);
                return Task.FromResult(true);
            }

            public Task<bool> OpenAsync(OpenFileRequest request)
            {
                Device("open file " + request.File.FullPath);
                return Task.FromResult(true);
            }

            public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
        }
    }
}
