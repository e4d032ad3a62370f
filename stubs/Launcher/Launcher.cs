// Stand-in for the phone's launcher: starts an app (a head's built assembly) in a process of its own, here a load
// context of its own, so that a restart is a fresh start that reads only what the app persisted.
using System.Reflection;
using System.Runtime.Loader;

namespace Android.Host
{
    /// <summary>
    /// Starts apps; as a program: `Launcher HEAD.dll`, then touch commands on standard input, one a line.
    /// </summary>
    public static class Launcher
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Launcher PATH/TO/HEAD.dll  (then touch commands on standard input)");
                return 2;
            }
            var phone = Start(args[0], Console.Out);
            Console.WriteLine(phone.Screen);
            for (string line; (line = Console.ReadLine()) != null;)
            {
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line.Trim());
                    Console.WriteLine(phone.Run(line));
                }
            }
            return 0;
        }

        /// <summary>
        /// Starts the app of the head assembly to its first screen; the device's lines go to output.
        /// </summary>
        public static Phone Start(string headAssemblyPath, TextWriter output = null) => new(Path.GetFullPath(headAssemblyPath), output ?? Console.Out);
    }

    /// <summary>
    /// A running app and its touch screen.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        readonly string head;
        readonly TextWriter output;
        Type screen;
        Func<string, string> touch;

        internal Phone(string head, TextWriter output)
        {
            this.head = head;
            this.output = output;
            Boot();
        }

        /// <summary>
        /// What the screen shows after the start.
        /// </summary>
        public string Screen { get; private set; }

        /// <summary>
        /// Runs one touch command and returns what the screen shows then.
        /// </summary>
        public string Run(string command)
        {
            if (command.Trim() != "restart")
            {
                return touch(command);
            }
            Dispose();
            Boot();
            return Screen;
        }

        /// <summary>
        /// Ends the app's process: the activities stop and are destroyed.
        /// </summary>
        public void Dispose() => screen.GetMethod(nameof(TouchScreen.Kill)).Invoke(null, null);

        void Boot()
        {
            var process = new AppProcess(head);
            screen = process.LoadFromAssemblyPath(typeof(Phone).Assembly.Location).GetType(typeof(TouchScreen).FullName);
            touch = (Func<string, string>)screen.GetMethod(nameof(TouchScreen.Boot)).Invoke(null, new object[] { head, output });
            Screen = touch("screen");
        }

        /// <summary>
        /// The app's process: its assemblies load from the head's folder, each start afresh.
        /// </summary>
        sealed class AppProcess(string head) : AssemblyLoadContext("app")
        {
            readonly AssemblyDependencyResolver resolver = new(head);

            protected override Assembly Load(AssemblyName name)
            {
                var path = resolver.ResolveAssemblyToPath(name);
                foreach (var folder in new[] { Path.GetDirectoryName(head), AppContext.BaseDirectory })
                {
                    path ??= File.Exists(Path.Combine(folder, name.Name + ".dll")) ? Path.Combine(folder, name.Name + ".dll") : null;
                }
                return path != null ? LoadFromAssemblyPath(path) : null;
            }

            protected override IntPtr LoadUnmanagedDll(string name) =>
                resolver.ResolveUnmanagedDllToPath(name) is string path ? LoadUnmanagedDllFromPath(path) : IntPtr.Zero;
        }
    }
}
