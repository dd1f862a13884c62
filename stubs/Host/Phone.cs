// The phone stand-in: starts the app, shows its top page as text and carries out typed commands
// (tap, set, back, yes, no, show). The console program and the tests both drive the app through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZenleRo.Host
{
    public class Phone
    {
        static readonly object alertSubscriber = new object();

        /// <summary>How long to wait for the app to become idle before giving up.</summary>
        static readonly TimeSpan IdleTimeout = TimeSpan.FromSeconds(30);
        static Phone current;

        static Phone()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, (page, alert) => current?.OnAlert(alert));
        }

        readonly MainThreadContext mainThread = new MainThreadContext();
        readonly List<AlertArguments> openAlerts = new List<AlertArguments>();
        readonly string api;

        public Phone(TextWriter output, string api = null, string dataFolder = null, Location location = null)
        {
            Output = output;
            this.api = api;
            if (dataFolder != null)
                StandInDevice.DataFolder = dataFolder;
            StandInDevice.Location = location;
            StandInDevice.Output = output;
        }

        public TextWriter Output { get; }

        public App App { get; private set; }

        /// <summary>The app has closed: back with nothing to go back to, or a crash.</summary>
        public bool Closed { get; private set; }

        public bool Crashed { get; private set; }


        public void Start()
        {
            Device.PlatformServices = new ConsolePlatformServices(mainThread, () => Output);
            DependencyService.Register<ISystemResourcesProvider, ConsoleSystemResources>();
            if (api != null)
                App.BaseUrl = api;
            OnMainThread(() =>
            {
                Guard(() => App = new App());
                WaitIdle();
                Show();
            });
        }

        /// <summary>Carries out one command, waits until the app is idle, then prints the screen.</summary>
        public void Run(string command)
        {
            if (Closed)
                return;
            Output.WriteLine("> " + command);
            OnMainThread(() =>
            {
                bool known = true;
                Guard(() => known = Execute(command.Trim()));
                if (!known)
                    return;
                WaitIdle();
                if (!Closed)
                    Show();
            });
        }

        /// <summary>Runs the app's work with this phone's main thread queue as the current context.</summary>
        void OnMainThread(Action action)
        {
            current = this;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public void Show() => Output.Write(Screen());

        /// <summary>The page the user sees: the top of the app's navigation, through menu pages.</summary>
        public Page TopPage => VisiblePages().Last();

        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Crash(ex);
            }
        }

        void Crash(Exception ex)
        {
            Output.WriteLine("CRASH " + ex.Message);
            Closed = true;
            Crashed = true;
        }

        void OnAlert(AlertArguments alert)
        {
            if (alert.Accept == null)
            {
                Output.WriteLine($"ALERT {alert.Title}: {alert.Message} [{alert.Cancel}]");
                // A one-button alert is answered with false at once here. A device keeps it up
                // until the user taps its button, so the await after DisplayAlert resumes without
                // any input.
                mainThread.Post(_ => alert.SetResult(false), null);
            }
            else
            {
                Output.WriteLine($"ALERT {alert.Title}: {alert.Message} [{alert.Accept}/{alert.Cancel}]");
                openAlerts.Add(alert);
            }
        }

        /// <summary>
        /// Runs the main thread's queue until nothing is queued and no handler is under way but
        /// those waiting for an alert's answer.
        /// </summary>
        void WaitIdle()
        {
            DateTime deadline = DateTime.UtcNow + IdleTimeout;
            while (!Closed)
            {
                try
                {
                    while (mainThread.RunOne(TimeSpan.Zero))
                    {
                    }
                    EnablePages(App?.MainPage);
                    if (mainThread.Queued > 0)
                        continue;
                    if (mainThread.Operations <= openAlerts.Count)
                        return;
                    if (!mainThread.RunOne(TimeSpan.FromMilliseconds(50)) && DateTime.UtcNow > deadline)
                    {
                        Output.WriteLine("TIMEOUT the app is still busy");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Crash(ex);
                }
            }
        }

        /// <summary>Every page shown or pushed gets IsPlatformEnabled, as a renderer would give it.</summary>
        static void EnablePages(Page page)
        {
            if (page == null)
                return;
            // On a device each page's renderer sets this flag; with no renderers here, the whole
            // tree under MainPage gets it after every run of the queue.
            page.IsPlatformEnabled = true;
            if (page is NavigationPage navigation)
                foreach (Page child in navigation.Navigation.NavigationStack)
                    EnablePages(child);
            if (page is FlyoutPage flyout)
            {
                EnablePages(flyout.Flyout);
                EnablePages(flyout.Detail);
            }
        }

        // ---- the screen ----

        /// <summary>The visible pages: a menu page's menu, then the page on top.</summary>
        IEnumerable<Page> VisiblePages()
        {
            Page page = App.MainPage;
            while (true)
            {
                if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                else if (page is FlyoutPage flyout)
                {
                    yield return flyout.Flyout;
                    page = flyout.Detail;
                }
                else
                {
                    yield return page;
                    yield break;
                }
            }
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            foreach (Page page in VisiblePages())
            {
                screen.AppendLine("== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title));
                foreach (ToolbarItem item in page.ToolbarItems)
                    screen.AppendLine("<" + NameOf(item, item.Text) + ">");
                if (page is ContentPage content)
                    Describe(content.Content, screen);
            }
            foreach (AlertArguments alert in openAlerts)
                screen.AppendLine($"ALERT {alert.Title}: {alert.Message} [{alert.Accept}/{alert.Cancel}] (yes/no)");
            return screen.ToString();
        }

        static string NameOf(Element element, string text) => string.IsNullOrEmpty(text) ? element.StyleId : text;

        static IEnumerable<Element> Children(Element element) => ((IElementController)element).LogicalChildren;

        static void Describe(Element root, StringBuilder screen)
        {
            foreach (Element element in Visible(root))
            {
                string line = Describe(element);
                if (line != null)
                    screen.AppendLine(line);
                if (element is ListView list)
                {
                    var rows = RowCells(list);
                    for (int i = 0; i < rows.Count; i++)
                        screen.AppendLine($"  {i + 1}. " + string.Join(" | ", Visible(rows[i]).Where(part => !(part is ListView)).Select(Describe).Where(text => text != null)));
                }
            }
        }

        /// <summary>One line for an element the user can read or use, or null.</summary>
        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    string text = label.FormattedText?.ToString() ?? label.Text;
                    return string.IsNullOrEmpty(text) ? null : text;
                case InputView input:
                    return $"{input.StyleId ?? input.Placeholder}: [{(string.IsNullOrEmpty(input.Text) ? input.Placeholder : input.Text)}]";
                case Picker picker:
                    return $"{picker.StyleId ?? picker.Title}: {picker.Title} ({string.Join(" / ", picker.Items)}) [{picker.SelectedItem}]";
                case DatePicker date:
                    return $"{date.StyleId}: [{date.Date:yyyy-MM-dd}]";
                case TimePicker time:
                    return $"{time.StyleId}: [{time.Time:hh\\:mm}]";
                case CheckBox check:
                    return $"{check.StyleId}: [{(check.IsChecked ? "x" : " ")}]";
                case Button button:
                    return "<" + NameOf(button, button.Text) + ">";
                case ImageButton imageButton:
                    return "<" + imageButton.StyleId + ">";
                case ActivityIndicator activity:
                    return activity.IsRunning ? "(busy)" : null;
                case ListView list:
                    return list.StyleId + ":";
                default:
                    return null;
            }
        }

        static IList<Cell> RowCells(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var cells = new List<Cell>();
            for (int i = 0; i < items.Count; i++)
                cells.Add(items[i]);
            return cells;
        }

        /// <summary>The visible elements under an element, a cell or a page, in order.</summary>
        static IEnumerable<Element> Visible(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;
            if (element is ViewCell cell)
            {
                foreach (Element inner in Visible(cell.View))
                    yield return inner;
                yield break;
            }
            yield return element;
            if (element is ListView)
                yield break;
            foreach (Element child in Children(element))
                foreach (Element inner in Visible(child))
                    yield return inner;
        }

        IEnumerable<Element> OnScreen()
        {
            foreach (Page page in VisiblePages())
            {
                foreach (ToolbarItem item in page.ToolbarItems)
                    yield return item;
                if (page is ContentPage content)
                    foreach (Element element in Visible(content.Content))
                        yield return element;
            }
        }

        // ---- the commands ----

        bool Execute(string command)
        {
            string verb = command.Split(' ')[0];
            string rest = command.Substring(verb.Length).Trim();
            switch (verb)
            {
                case "tap":
                    return Tap(rest);
                case "set":
                    return Set(rest);
                case "back":
                    // When MainPage does not handle back, the app is marked closed, as an Android
                    // back press at the root leaves the app.
                    if (!App.MainPage.SendBackButtonPressed())
                    {
                        Output.WriteLine("CLOSED");
                        Closed = true;
                    }
                    return true;
                case "yes":
                case "no":
                    if (openAlerts.Count == 0)
                        return Unknown("no alert is waiting for an answer");
                    AlertArguments alert = openAlerts[0];
                    openAlerts.RemoveAt(0);
                    alert.SetResult(verb == "yes");
                    return true;
                case "show":
                    return true;
                case "":
                    return false;
                default:
                    return Unknown("unknown command: " + verb);
            }
        }

        bool Unknown(string message)
        {
            Output.WriteLine(message);
            return false;
        }

        bool Tap(string name)
        {
            var elements = OnScreen().ToList();
            int space = name.LastIndexOf(' ');
            if (space > 0 && int.TryParse(name.Substring(space + 1), out int row))
            {
                string listOrButton = name.Substring(0, space);
                foreach (ListView list in elements.OfType<ListView>())
                {
                    var cells = RowCells(list);
                    if (row < 1 || row > cells.Count)
                        continue;
                    if (list.StyleId == listOrButton)
                    {
                        list.NotifyRowTapped(row - 1, cells[row - 1]);
                        return true;
                    }
                    var button = Visible(cells[row - 1]).FirstOrDefault(e => IsTappable(e, listOrButton));
                    if (button != null)
                        return Click(button);
                }
            }
            var target = elements.FirstOrDefault(e => IsTappable(e, name));
            return target == null ? Unknown("nothing to tap named " + name) : Click(target);
        }

        static bool IsTappable(Element element, string name)
        {
            switch (element)
            {
                case Button button:
                    return button.IsEnabled && (button.Text == name || button.StyleId == name);
                case ImageButton imageButton:
                    return imageButton.IsEnabled && imageButton.StyleId == name;
                case ToolbarItem item:
                    return item.IsEnabled && (item.Text == name || item.StyleId == name);
                default:
                    return false;
            }
        }

        static bool Click(Element element)
        {
            if (element is Button button)
                button.SendClicked();
            else if (element is ImageButton imageButton)
                imageButton.SendClicked();
            else
                ((IMenuItemController)element).Activate();
            return true;
        }

        bool Set(string rest)
        {
            Element target = null;
            string value = null;
            foreach (Element element in OnScreen())
            {
                foreach (string name in Names(element))
                {
                    if (!string.IsNullOrEmpty(name) && rest.StartsWith(name + " ", StringComparison.Ordinal))
                    {
                        target = element;
                        value = rest.Substring(name.Length + 1);
                        break;
                    }
                }
                if (target != null)
                    break;
            }
            switch (target)
            {
                case InputView input:
                    // The text arrives in one assignment, not keystroke by keystroke, and no
                    // Completed event is raised as pressing return would raise one.
                    input.Text = value;
                    return true;
                case Picker picker:
                    int index = picker.Items.IndexOf(value);
                    if (index < 0)
                        return Unknown("no item " + value);
                    picker.SelectedIndex = index;
                    return true;
                case DatePicker date:
                    // ParseExact throws on a value not in yyyy-MM-dd form, and Guard turns that
                    // into a crash; a device's date picker cannot produce such a value.
                    date.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    return true;
                case TimePicker time:
                    time.Time = TimeSpan.ParseExact(value, "hh\\:mm", CultureInfo.InvariantCulture);
                    return true;
                case CheckBox check:
                    check.IsChecked = bool.Parse(value);
                    return true;
                default:
                    return Unknown("nothing to set in: " + rest);
            }
        }

        static IEnumerable<string> Names(Element element)
        {
            if (element is InputView || element is Picker || element is DatePicker || element is TimePicker || element is CheckBox)
                yield return element.StyleId;
            if (element is InputView input)
                yield return input.Placeholder;
            if (element is Picker picker)
                yield return picker.Title;
        }
    }
}
