// Stand-in for the phone's touch screen, inside the app's process: starts the app as Android would, does touch
// commands on the UI thread and tells what the screen shows.
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using static Android.Host.AndroidHost;

namespace Android.Host
{
    /// <summary>
    /// Commands: screen · tap NAME|TEXT · swipe up|down|left|right · pick NAME INDEX|TEXT · type NAME TEXT ·
    /// toggle NAME · slide NAME VALUE · select NAME INDEX · answer TEXT · back · wait MS · restart.
    /// NAME is an x:Name, a visible text, or the property that the control's value is bound to.
    /// </summary>
    public static class TouchScreen
    {
        /// <summary>
        /// Creates the head's application, starts its launcher activity and returns the touch commands.
        /// </summary>
        public static Func<string, string> Boot(string headAssemblyPath, TextWriter output)
        {
            Output = output;
            var types = AssemblyLoadContext.GetLoadContext(typeof(TouchScreen).Assembly).LoadFromAssemblyPath(headAssemblyPath).GetTypes();
            var launchers = types.Where(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true).ToList();
            // Of the launcher activities, the most derived one: a single-chart app derives the main app's splash.
            var launcher = launchers.Single(t => !launchers.Any(o => o != t && t.IsAssignableFrom(o)));
            RunOnUiThread(() =>
            {
                var app = (Android.App.Application)Activator.CreateInstance(types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null),
                    IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                app.OnCreate();
                app.StartActivity(new Intent(app, launcher));
            });
            for (int i = 0; i < 500 && (Activity.Stack.Count == 0 || Activity.Stack[^1].GetType() == launcher); i++)
            {
                Thread.Sleep(20);
            }
            // One looks at the screen once the start has settled (a startup help shows after a short delay).
            WaitIdle(1500);
            return Run;
        }

        /// <summary>
        /// Ends the app's process.
        /// </summary>
        public static void Kill() => AndroidHost.Kill();

        static string Run(string command)
        {
            var words = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.FirstOrDefault() ?? "screen", rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            string error = null;
            if (verb == "wait")
            {
                Thread.Sleep(int.TryParse(rest, out int ms) ? ms : 1000);
            }
            else if (verb != "screen")
            {
                RunOnUiThread(() =>
                {
                    try
                    {
                        Touch(verb, rest);
                    }
                    catch (Exception e) when (e is ArgumentException or InvalidOperationException)
                    {
                        error = "! " + e.Message;
                    }
                });
            }
            WaitIdle();
            string screen = null;
            RunOnUiThread(() => screen = Dump());
            return error == null ? screen : error + Environment.NewLine + screen;
        }

        static void Touch(string verb, string rest)
        {
            int first = rest.IndexOf(' '), last = rest.LastIndexOf(' ');
            var (name, value) = verb switch
            {
                "pick" or "type" when first > 0 => (rest[..first], rest[(first + 1)..]),
                "slide" or "select" when last > 0 => (rest[..last], rest[(last + 1)..]),
                _ => (rest, null),
            };
            var dialog = Dialog.Current;
            if (Activity.Stack.Count == 0)
            {
                throw new InvalidOperationException("the app is closed: restart it");
            }
            switch (verb)
            {
                case "answer" when dialog != null:
                    dialog.Press(dialog.Buttons.FirstOrDefault(b => Same(b, rest))
                        ?? dialog.Buttons.SingleOrDefault(b => b.Contains(rest, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("no button " + rest));
                    break;
                case "back" when dialog != null:
                    dialog.Press(null);
                    break;
                case "type" when dialog is { HasInput: true }:
                    dialog.Input = value;
                    break;
                case not ("answer" or "back" or "type") when dialog != null:
                    throw new InvalidOperationException("an alert is on the screen: answer it or go back");
                case "back":
                    Activity.Stack[^1].OnBackPressed();
                    break;
                case "tap":
                    Tap(Find<Element>(rest), rest);
                    break;
                case "swipe":
                    Swipe(rest);
                    break;
                case "pick":
                    var picker = Find<Picker>(name);
                    int index = int.TryParse(value, out int n) ? n
                        : picker.Items.IndexOf(picker.Items.FirstOrDefault(item => Same(item, value)) ?? throw new ArgumentException("no item " + value));
                    Focused(picker, () => picker.SelectedIndex = index);
                    break;
                case "type":
                    var entry = Find<InputView>(name);
                    // Sets the whole text in one change, where typing on a phone changes it a
                    // character at a time.
                    Focused(entry, () => entry.Text = value);
                    (entry as Entry)?.SendCompleted();
                    (entry as Editor)?.SendCompleted();
                    break;
                case "toggle":
                    var toggle = Find<View>(name, v => v is Switch or CheckBox);
                    if (toggle is Switch s)
                    {
                        s.IsToggled = !s.IsToggled;
                    }
                    else
                    {
                        ((CheckBox)toggle).IsChecked = !((CheckBox)toggle).IsChecked;
                    }
                    break;
                case "slide":
                    var slider = Find<Slider>(name);
                    ((ISlider)slider).DragStarted();
                    // One value change between the drag's start and end, where a finger on a phone
                    // moves the slider through many values.
                    slider.Value = double.Parse(value, CultureInfo.InvariantCulture);
                    ((ISlider)slider).DragCompleted();
                    break;
                case "select":
                    var list = Find<ListView>(name);
                    list.NotifyRowTapped(int.Parse(value), Rows(list).ElementAt(int.Parse(value)));
                    break;
                default:
                    throw new ArgumentException("no such command on this screen: " + verb);
            }
        }

        static void Focused(VisualElement view, Action change)
        {
            ((IView)view).IsFocused = true;
            change();
            ((IView)view).IsFocused = false;
        }

        /// <summary>
        /// A tap reaches the control, or else the nearest one around it that takes taps.
        /// </summary>
        static void Tap(Element element, string text)
        {
            if (element is Label { FormattedText: not null } label && label.FormattedText.Spans.FirstOrDefault(s => Same(s.Text, text) && s.GestureRecognizers.Count > 0) is Span span)
            {
                SendTapped(span.GestureRecognizers, label);
                return;
            }
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement { IsEnabled: false })
                {
                    throw new InvalidOperationException(text + " is disabled");
                }
                switch (e)
                {
                    case IButton button:
                        button.Pressed();
                        button.Released();
                        button.Clicked();
                        return;
                    case ToolbarItem item:
                        ((IMenuItemController)item).Activate();
                        return;
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        SendTapped(view.GestureRecognizers, view);
                        return;
                }
            }
            throw new InvalidOperationException(text + " takes no tap");
        }

        static void SendTapped(IEnumerable<IGestureRecognizer> recognizers, View view)
        {
            foreach (var tap in recognizers.OfType<TapGestureRecognizer>())
            {
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tap, new object[] { view, null });
            }
        }

        /// <summary>
        /// A finger drawn 150 units across the first view that follows pans.
        /// </summary>
        static void Swipe(string direction)
        {
            var (x, y) = direction switch { "up" => (0, -150), "down" => (0, 150), "left" => (-150, 0), "right" => (150, 0), _ => throw new ArgumentException("swipe up, down, left or right") };
            var view = Visible(TopPage()).OfType<View>().FirstOrDefault(v => v.GestureRecognizers.OfType<PanGestureRecognizer>().Any())
                ?? throw new InvalidOperationException("nothing here follows a swipe");
            IPanGestureController pan = view.GestureRecognizers.OfType<PanGestureRecognizer>().First();
            pan.SendPanStarted(view, 1);
            // Two moves, halfway and then the full distance, where a real finger reports many
            // small ones.
            pan.SendPan(view, x / 2, y / 2, 1);
            pan.SendPan(view, x, y, 1);
            pan.SendPanCompleted(view, 1);
        }

        static Page TopPage()
        {
            var window = MauiApplication.Current.Application.Windows.OfType<Microsoft.Maui.Controls.Window>().LastOrDefault();
            var page = window?.Navigation.ModalStack.LastOrDefault() ?? window?.Page;
            return page switch
            {
                Shell shell => shell.CurrentPage,
                NavigationPage navigation => navigation.CurrentPage,
                _ => page,
            };
        }

        static T Find<T>(string name, Func<T, bool> kind = null) where T : Element =>
            Visible(TopPage()).OfType<T>().Where(e => kind == null || kind(e)).FirstOrDefault(e => Same(Name(e), name) || Same(Text(e), name))
            ?? Visible(TopPage()).OfType<T>().Where(e => kind == null || kind(e)).FirstOrDefault(e => Text(e)?.Contains(name, StringComparison.OrdinalIgnoreCase) == true)
            ?? throw new ArgumentException($"no {typeof(T).Name.ToLowerInvariant()} {name} on the screen");

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The visible elements of a page in tree order, with the rows of tables and lists.
        /// </summary>
        static IEnumerable<Element> Visible(Element element)
        {
            if (element == null || element is VisualElement { IsVisible: false })
            {
                yield break;
            }
            yield return element;
            var children = element switch
            {
                Page page => page.ToolbarItems.Cast<Element>().Concat(((IVisualTreeElement)page).GetVisualChildren().OfType<Element>()),
                TableView table => table.Root.SelectMany(section => section),
                ViewCell cell => new[] { cell.View },
                ListView list => new[] { list.Header as Element }.Concat(Rows(list)),
                _ => ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>(),
            };
            foreach (var child in children.ToList())
            {
                foreach (var e in Visible(child))
                {
                    yield return e;
                }
            }
        }

        static IEnumerable<Cell> Rows(ListView list)
        {
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            return Enumerable.Range(0, rows.Count).Select(i => rows[i]);
        }

        /// <summary>
        /// The control's x:Name, else the property its value is bound to.
        /// </summary>
        static string Name(Element e)
        {
            if (!string.IsNullOrEmpty(e.StyleId))
            {
                return e.StyleId;
            }
            var property = e switch
            {
                Switch => Switch.IsToggledProperty,
                CheckBox => CheckBox.IsCheckedProperty,
                Slider => Slider.ValueProperty,
                Picker => Picker.SelectedIndexProperty,
                InputView => InputView.TextProperty,
                Label => Label.TextProperty,
                Button => Button.TextProperty,
                _ => null,
            };
            return (GetBinding(e, property) ?? (e is Picker ? GetBinding(e, Picker.SelectedItemProperty) : null))?.Path?.Split('.')[^1];
        }

        /// <summary>
        /// The binding set on a property (MAUI keeps it internal).
        /// </summary>
        static Binding GetBinding(BindableObject o, BindableProperty property)
        {
            if (property == null)
            {
                return null;
            }
            var context = typeof(BindableObject).GetMethod("GetContext", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { property });
            var bindings = context?.GetType().GetField("Bindings").GetValue(context);
            return bindings?.GetType().GetMethod("GetValue", Type.EmptyTypes).Invoke(bindings, null) as Binding;
        }

        /// <summary>
        /// The text that the control shows.
        /// </summary>
        static string Text(Element e) => e switch
        {
            Label label => label.FormattedText?.Spans.Aggregate(string.Empty, (text, s) => text + (s.GestureRecognizers.Count > 0 ? "[" + s.Text + "]" : s.Text)) ?? label.Text,
            Button button => button.Text,
            ImageButton button => File(button.Source),
            Image image => File(image.Source),
            InputView input => input.Text,
            Picker picker => picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : null,
            ToolbarItem item => item.Text,
            TextCell cell => cell.Text,
            Page page => page.Title,
            _ => null,
        };

        static string File(ImageSource source) => (source as FileImageSource)?.File;

        /// <summary>
        /// What the screen shows: the top page's visible controls, then any dialog over them.
        /// </summary>
        static string Dump()
        {
            if (Activity.Stack.Count == 0)
            {
                return "(app closed)";
            }
            var screen = new StringBuilder();
            var page = TopPage();
            screen.AppendLine($"[{page?.GetType().Name}] {page?.Title}".TrimEnd());
            foreach (var e in Visible(page).Skip(1))
            {
                string name = Name(e), text = Text(e), line = e switch
                {
                    Label when string.IsNullOrWhiteSpace(text) => null,
                    Label label when label.FontFamily != null => $"\"{text}\" font {label.FontFamily} size {label.FontSize:0.#}" +
                        (label.Rotation != 0 ? $" rotated {label.Rotation}" : string.Empty) + (label.ScaleX < 0 ? " mirrored" : string.Empty),
                    Label or Button or InputView or ToolbarItem or TextCell => $"\"{text}\"",
                    ImageButton or Image when text == null => null,
                    ImageButton or Image => $"[{text}]",
                    Switch s => s.IsToggled ? "on" : "off",
                    CheckBox c => c.IsChecked ? "checked" : "unchecked",
                    Slider s => s.Value.ToString("0.##", CultureInfo.InvariantCulture),
                    Picker p => $"\"{text ?? p.Title}\" [{string.Join(" | ", p.Items)}]",
                    ListView list => $"{Rows(list).Count()} rows",
                    ViewCell cell when cell.Parent is ListView list => $"row {list.ItemsSource.Cast<object>().ToList().IndexOf(cell.BindingContext)}" + (cell.BindingContext == list.SelectedItem ? " (selected)" : string.Empty),
                    _ => null,
                };
                if (line != null)
                {
                    var disabled = e is VisualElement { IsEnabled: false } ? " (disabled)" : string.Empty;
                    screen.AppendLine($"  {e.GetType().Name}{(string.IsNullOrEmpty(name) ? string.Empty : " " + name)}: {line}{disabled}");
                }
            }
            if (Dialog.Current is Dialog dialog)
            {
                screen.AppendLine($"  ALERT \"{dialog.Title}\" {dialog.Message}".TrimEnd());
                if (dialog.HasInput)
                {
                    screen.AppendLine($"    input: \"{dialog.Input}\"");
                }
                screen.AppendLine("    " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
            }
            return screen.ToString().TrimEnd();
        }
    }
}
