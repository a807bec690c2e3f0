// The phone: starts the stub sports server and the app on one main loop, shows the app's screen as
// text, and does what the user says: taps, back, the toolbar's arrow, the drawer, dates, refresh,
// scrolling and the network going away and coming back.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Navigation;
using Google.Android.Material.Tabs;
using Microsoft.AspNetCore.Builder;
using MvvmCross.AdvancedRecyclerView.ViewHolders;
using SportsServer;
using Xamarin.Essentials;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace Device
{
    public class Phone : IDisposable
    {
        private readonly MainLoop _loop = new MainLoop();
        private readonly List<string> _outside = new List<string>();
        private readonly SynchronizationContext _previous = SynchronizationContext.Current;
        private WebApplication _server;

        public Phone(string dataFile = null)
        {
            _server = SportsApi.Start(dataFile);
            Environment.SetEnvironmentVariable("LANSANIA_API_URL", SportsApi.BaseUrl(_server));
            SynchronizationContext.SetSynchronizationContext(_loop);
            Platform.MainLoop = _loop;
            ActivityThread.MainLoop = _loop;
            Platform.Outside += Record;
            ActivityThread.Outside += Record;
            Preferences.Clear();
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            UserDialogs.Showing?.Answer(false);
        }

        public List<string> Crashes { get; } = new List<string>();

        private void Record(string what)
        {
            lock (_outside)
            {
                _outside.Add(what);
            }
        }

        /// <summary>
        /// Starts the app as Android does, from its manifest, and shows the first screen.
        /// </summary>
        public string Start() => Run(() => ActivityThread.Launch(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")));

        public string Do(string command)
        {
            var words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var argument = words.Length > 1 ? words[1].Trim() : null;
            return Run(() =>
            {
                switch (words.FirstOrDefault())
                {
                    case "tap":
                        Tap(argument);
                        break;
                    case "row":
                        var rowArgs = argument.Split(' ');
                        ((RecyclerView)Find(rowArgs[0])).Holders[int.Parse(rowArgs[1])].ItemView.PerformClick();
                        break;
                    case "tab":
                        var tabArgs = argument.Split(' ');
                        ((TabLayout)Find(tabArgs[0])).GetTabAt(int.Parse(tabArgs[1])).Select();
                        break;
                    case "back":
                        ActivityThread.Back();
                        break;
                    case "up":
                        Visible().OfType<Toolbar>().First().PerformNavigationClick();
                        break;
                    case "drawer":
                        Visible().OfType<DrawerLayout>().First().OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
                        break;
                    case "date":
                        Visible().OfType<CalendarView>().First().PickDate(DateTime.Parse(argument));
                        break;
                    case "refresh":
                        Visible().OfType<SwipeRefreshLayout>().First().Pull();
                        break;
                    case "scroll":
                        (argument == null ? Visible().OfType<RecyclerView>().First() : (RecyclerView)Find(argument)).ScrollToEnd();
                        break;
                    case "offline":
                        Connectivity.SetNetworkAccess(NetworkAccess.None);
                        break;
                    case "online":
                        Connectivity.SetNetworkAccess(NetworkAccess.Internet);
                        break;
                    case "bar":
                        var barArgs = argument.Split(' ');
                        Visible().OfType<MikePhil.Charting.Charts.BarChart>().First().TapBar(int.Parse(barArgs[0]), int.Parse(barArgs[1]));
                        break;
                    case "screen":
                        break;
                    default:
                        throw new ArgumentException("Unknown command: " + command);
                }
            });
        }

        private string Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is NullReferenceException || e is IndexOutOfRangeException || e is FormatException)
            {
                Record("cannot do that: " + e.Message);
            }
            Settle();
            return Screen();
        }

        /// <summary>
        /// Lets the app settle: the main loop idle, no request in flight, and nothing new for a while.
        /// </summary>
        private void Settle()
        {
            var quiet = Stopwatch.StartNew();
            var total = Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < 20000)
            {
                try
                {
                    if (_loop.RunOne(TimeSpan.FromMilliseconds(20)))
                    {
                        quiet.Restart();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Crashes.Add(e.ToString());
                    Record("app crashed: " + e.GetBaseException().Message);
                }
                if (SportsApi.InFlight > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    quiet.Restart();
                }
                if (quiet.ElapsedMilliseconds > 600)
                {
                    return;
                }
            }
        }

        private IEnumerable<View> Visible(View view = null)
        {
            view ??= ActivityThread.Top?.Content;
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return view;
            foreach (var child in OnScreen(view))
            {
                foreach (var descendant in Visible(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The children a user sees: a closed drawer hides its drawer, a pager shows its current page.
        /// </summary>
        private static List<View> OnScreen(View view) => (view switch
        {
            DrawerLayout drawer => drawer.IsDrawerOpen(0) ? drawer.Children : drawer.Children.Where(c => c != drawer.Drawer),
            ViewPager pager => new[] { pager.CurrentView },
            ViewGroup group => group.Children,
            _ => Enumerable.Empty<View>()
        }).Where(c => c != null).ToList();

        private View Find(string idName) =>
            Visible().FirstOrDefault(v => v.Describe() == idName) ?? throw new ArgumentException("No view " + idName + " on the screen");

        /// <summary>
        /// Taps a dialog's button, a menu item, or a view by its id name or its text.
        /// </summary>
        private void Tap(string target)
        {
            var dialog = UserDialogs.Showing;
            if (dialog != null)
            {
                if (target == dialog.OkText || target == dialog.CancelText)
                {
                    dialog.Answer(target == dialog.OkText);
                    return;
                }
                throw new ArgumentException("A dialog is open");
            }
            foreach (var view in Visible().ToList())
            {
                if (view is BottomNavigationView bottom && Item(bottom.Menu, target) is IMenuItem bottomItem)
                {
                    bottom.Select(bottomItem);
                    return;
                }
                if (view is NavigationView side && Item(side.Menu, target) is IMenuItem sideItem)
                {
                    side.Select(sideItem);
                    return;
                }
            }
            var found = Visible().FirstOrDefault(v => v.Describe() == target || (v as TextView)?.Text == target)
                ?? throw new ArgumentException("Nothing to tap called " + target);
            for (var view = found; view != null; view = view.Parent)
            {
                var tab = view.Parent?.Parent is TabLayout tabs ? Enumerable.Range(0, tabs.TabCount).Select(tabs.GetTabAt).FirstOrDefault(t => t.View == view) : null;
                if (tab != null)
                {
                    tab.Select();
                    return;
                }
                if (view.PerformClick())
                {
                    return;
                }
            }
            throw new ArgumentException(target + " does nothing when tapped");
        }

        private static IMenuItem Item(IMenu menu, string title) =>
            Enumerable.Range(0, menu.Size()).Select(menu.GetItem).FirstOrDefault(i => i.IsVisible && i.Title == title);

        public string Screen()
        {
            var text = new StringBuilder();
            if (ActivityThread.Top == null)
            {
                text.AppendLine("(the app is closed)");
            }
            else
            {
                Render(ActivityThread.Top.Content, text, "");
            }
            var dialog = UserDialogs.Showing;
            if (dialog != null)
            {
                text.AppendLine($"dialog: {dialog.Message} [{dialog.OkText}] [{dialog.CancelText}]");
            }
            lock (_outside)
            {
                _outside.ForEach(o => text.AppendLine("phone: " + o));
                _outside.Clear();
            }
            return text.ToString();
        }

        private void Render(View view, StringBuilder text, string indent)
        {
            if (view == null || view.Visibility != ViewStates.Visible || view.Alpha == 0)
            {
                return;
            }
            var id = view.Describe();
            var name = id == view.GetType().Name ? "" : id + ": ";
            if (view is SwipeRefreshLayout { Refreshing: true })
            {
                text.AppendLine(indent + name + "refreshing");
            }
            switch (view)
            {
                case Toolbar toolbar:
                    text.AppendLine($"{indent}toolbar [{toolbar.NavigationIcon}] {string.Join(" ", Texts(toolbar))}");
                    return;
                case TabLayout tabs:
                    text.AppendLine(indent + name + string.Join(" | ", Enumerable.Range(0, tabs.TabCount).Select(tabs.GetTabAt)
                        .Select(t => (t.IsSelected ? "*" : "") + string.Join(" ", Texts(t.View).DefaultIfEmpty("(icon)")))));
                    return;
                case BottomNavigationView bottom:
                    text.AppendLine(indent + "bottom menu: " + MenuText(bottom.Menu));
                    return;
                case NavigationView side:
                    text.AppendLine(indent + "side menu: " + MenuText(side.Menu));
                    return;
                case MikePhil.Charting.Charts.BarChart chart:
                    text.AppendLine(indent + name.Trim());
                    chart.ToString().Split('\n').ToList().ForEach(l => text.AppendLine(indent + "  " + l.TrimEnd()));
                    return;
                case RecyclerView list:
                    text.AppendLine($"{indent}{name}list of {list.Holders.Count}");
                    foreach (var holder in list.Holders)
                    {
                        var group = (holder as MvxAdvancedRecyclerViewHolder)?.IsGroup == true;
                        text.AppendLine($"{indent}  [{holder.AdapterPosition}]{(group ? " ==" : "")} {string.Join(" | ", Texts(holder.ItemView))}");
                    }
                    return;
                case LinearLayout line when line.GetType() == typeof(LinearLayout) && line.Orientation == Orientation.Horizontal:
                    text.AppendLine(indent + name + string.Join(" | ", Texts(line)));
                    return;
                case CalendarView calendar:
                    text.AppendLine($"{indent}{name}calendar {calendar.Date:yyyy-MM-dd}");
                    return;
                case TextView label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        text.AppendLine(indent + name + Show(label));
                    }
                    return;
                case ImageView image:
                    text.AppendLine($"{indent}{name}image {image.Source ?? "(none)"}");
                    return;
                case ProgressBar progress:
                    text.AppendLine($"{indent}{name}progress {progress.Progress}%");
                    return;
            }
            if (view is DrawerLayout drawer && drawer.IsDrawerOpen(0))
            {
                text.AppendLine(indent + "(drawer open)");
            }
            foreach (var child in OnScreen(view))
            {
                Render(child, text, indent);
            }
        }

        private static string MenuText(IMenu menu) => string.Join(" | ", Enumerable.Range(0, menu.Size()).Select(menu.GetItem)
            .Where(i => i.IsVisible).Select(i => (i.IsChecked ? "*" : "") + i.Title));

        /// <summary>
        /// A row's or tab's content on one line: its texts, images, progress and inner lists.
        /// </summary>
        private IEnumerable<string> Texts(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            switch (view)
            {
                case RecyclerView inner:
                    yield return "[" + string.Join(", ", inner.Holders.Select(h => string.Join(" ", Texts(h.ItemView)))) + "]";
                    yield break;
                case TextView label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        yield return Show(label);
                    }
                    yield break;
                case ImageView image:
                    yield return "image " + (image.Source ?? "(none)");
                    yield break;
                case ProgressBar progress:
                    yield return $"progress {progress.Progress}%";
                    yield break;
                case ViewGroup group:
                    foreach (var text in group.Children.ToList().SelectMany(Texts))
                    {
                        yield return text;
                    }
                    yield break;
            }
        }

        private static string Show(TextView label)
        {
            var text = label.Text;
            if (label.TextColor is Android.Graphics.Color color && color.Argb != Android.Graphics.Color.White.Argb)
            {
                text += " (" + ColorName(color.Argb) + ")";
            }
            return label.Alpha < 1 ? $"{text} (alpha {label.Alpha})" : text;
        }

        private static string ColorName(int argb) => unchecked((uint)argb) switch
        {
            0xFF008000 => "green",
            0xFFFFA500 => "orange",
            0xFFFF0000 => "red",
            0xFF000000 => "black",
            var other => "#" + other.ToString("X8")
        };

        public void Dispose()
        {
            Platform.Outside -= Record;
            ActivityThread.Outside -= Record;
            ActivityThread.Activities.ToList().ForEach(a => a.Finish());
            Platform.MainLoop = null;
            ActivityThread.MainLoop = null;
            SynchronizationContext.SetSynchronizationContext(_previous);
            _server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
