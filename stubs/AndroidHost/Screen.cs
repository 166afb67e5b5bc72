// Stand-in for the Android screen as Xamarin.Forms' platform drives it: each page that is shown is
// platform-enabled and gets OnAppearing, and OnDisappearing when hidden (the main page, a
// MasterDetailPage's Master and Detail, NavigationPage pushes and pops, a TabbedPage's current
// page); alerts and action sheets are printed and answered; what a page shows is written out as
// plain text; each video player on a shown page gets its native player.
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Reskin.Soundboard.Core.CustomControls.VideoPlayer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using MTAdView = MarcTron.Plugin.Controls.MTAdView;

namespace AndroidHost
{
    public static class Screen
    {
        private static readonly object Subscriber = new object();
        private static readonly ConditionalWeakTable<Page, object> Hooked = new ConditionalWeakTable<Page, object>();
        private static readonly ConditionalWeakTable<Page, string> LastRender = new ConditionalWeakTable<Page, string>();

        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        public static List<ActionSheetArguments> ActionSheets { get; } = new List<ActionSheetArguments>();

        /// <summary>
        /// The answer to the next alert; without one, the accept button is tapped.
        /// </summary>
        public static bool? NextAlertAnswer { get; set; }

        /// <summary>
        /// The answer to the next action sheet; without one, its first choice is tapped.
        /// </summary>
        public static string NextActionSheetAnswer { get; set; }

        public static void Print(string text) => Console.WriteLine(text);

        internal static void Attach()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, alert) =>
            {
                Alerts.Add(alert);
                var answer = NextAlertAnswer ?? alert.Accept != null;
                NextAlertAnswer = null;
                Print($"(alert) {alert.Title} {alert.Message} [{alert.Accept}] [{alert.Cancel}] -> {(answer ? alert.Accept : alert.Cancel)}");
                alert.SetResult(answer);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, sheet) =>
            {
                ActionSheets.Add(sheet);
                var answer = NextActionSheetAnswer ?? sheet.Buttons.First();
                NextActionSheetAnswer = null;
                Print($"(action sheet) {sheet.Title}: {string.Join(" | ", sheet.Buttons)} [{sheet.Cancel}] -> {answer}");
                sheet.SetResult(answer);
            });
        }

        public static void Show(Page page)
        {
            if (page == null)
                return;

            page.IsPlatformEnabled = true;
            foreach (var element in Descendants(page).OfType<VisualElement>())
                element.IsPlatformEnabled = true;
            foreach (var player in Descendants(page).OfType<CustomVideoPlayer>().Where(p => p.NativePlayer == null))
            {
                player.NativePlayer = new HostPlayer(player);
                if (player.AutoPlay)
                    player.NativePlayer.Play();
            }
            page.SendAppearing();

            if (Hooked.TryAdd(page, null))
            {
                page.PropertyChanging += OnPagePropertyChanging;
                page.PropertyChanged += OnPagePropertyChanged;
                page.DescendantAdded += OnDescendantAdded;
            }

            foreach (var inner in InnerPages(page))
                Show(inner);
        }

        public static void Hide(Page page)
        {
            if (page == null)
                return;

            foreach (var inner in InnerPages(page))
                Hide(inner);
            page.SendDisappearing();
        }

        /// <summary>
        /// The device's back button.
        /// </summary>
        public static bool PressBack() => Application.Current.MainPage.SendBackButtonPressed();

        /// <summary>
        /// The pages on screen now, innermost last: for the app, its menu and its current page.
        /// </summary>
        public static IEnumerable<Page> VisiblePages(Page page)
        {
            var inner = InnerPages(page).ToList();
            if (inner.Count == 0 || page is TabbedPage)
                return new[] { page };
            return inner.SelectMany(VisiblePages);
        }

        /// <summary>
        /// Prints each visible page that shows something other than it did at the last refresh.
        /// </summary>
        public static void Refresh()
        {
            foreach (var page in VisiblePages(Application.Current.MainPage).ToList())
            {
                var render = Render(page);
                if (!LastRender.TryGetValue(page, out var last) || last != render)
                {
                    LastRender.AddOrUpdate(page, render);
                    Print(render);
                }
            }
        }

        public static string Render(Page page)
        {
            var text = new StringBuilder();
            text.AppendLine($"== {page.Title} ==");
            var toolbar = string.Join(" ", page.ToolbarItems.Select(t => $"[{t.Text ?? ImageFile(t.IconImageSource)}]"));
            if (toolbar.Length > 0)
                text.AppendLine("toolbar: " + toolbar);
            if (page is TabbedPage tabs)
            {
                text.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? $"*{c.Title}*" : c.Title)));
                text.Append(Render(tabs.CurrentPage));
            }
            foreach (var line in Lines((page as ContentPage)?.Content))
                text.AppendLine(line);
            return text.ToString();
        }

        /// <summary>
        /// The rows a list shows, one line each, as its cells draw them.
        /// </summary>
        public static List<string> Rows(ListView listView)
        {
            var rows = new List<string>();
            foreach (var cell in Cells(listView))
                rows.Add(string.Join(" | ", Lines(cell.View)));
            return rows;
        }

        /// <summary>
        /// The list's cells, made from its item template as the platform's list makes them.
        /// </summary>
        public static List<ViewCell> Cells(ListView listView)
        {
            var cells = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            return Enumerable.Range(0, cells.Count).Select(i => (ViewCell)cells[i]).ToList();
        }

        /// <summary>
        /// Scrolls the list to its end: its last row appears.
        /// </summary>
        public static void ScrollToEnd(ListView listView) => listView.SendCellAppearing(Cells(listView).Last());

        /// <summary>
        /// A finger taps the view: its tap gestures fire.
        /// </summary>
        public static void Tap(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(view);
        }

        /// <summary>
        /// The views on the page or in the view, depth first.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static IEnumerable<string> Lines(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;

            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    yield return label.Text.Replace('\n', ' ');
                    break;
                case Button button when !string.IsNullOrEmpty(button.Text):
                    yield return $"[{button.Text}]";
                    break;
                case SearchBar searchBar:
                    yield return $"[search: {searchBar.Text ?? searchBar.Placeholder}]";
                    break;
                case Image image when image.Source is FileImageSource:
                    yield return $"({ImageFile(image.Source)})";
                    break;
                case CustomVideoPlayer player:
                    yield return $"(video {player.Source}{((player.NativePlayer as HostPlayer)?.IsPlaying == true ? ", playing" : "")})";
                    break;
                case MTAdView ad:
                    yield return $"(ad banner {ad.AdsId})";
                    break;
                case ListView listView:
                    foreach (var row in Rows(listView))
                        yield return "- " + row;
                    break;
                case Grid grid:
                    foreach (var row in grid.Children.GroupBy(Grid.GetRow).OrderBy(r => r.Key))
                    {
                        var line = string.Join(" | ", row.Select(c => string.Join(" ", Lines(c))).Where(l => l.Length > 0));
                        if (line.Length > 0)
                            yield return line;
                    }
                    break;
                case StackLayout stack when stack.Orientation == StackOrientation.Horizontal:
                    var joined = string.Join(" ", stack.Children.SelectMany(Lines));
                    if (joined.Length > 0)
                        yield return joined;
                    break;
                default:
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        foreach (var line in Lines(child))
                            yield return line;
                    break;
            }
        }

        private static string ImageFile(ImageSource source) => (source as FileImageSource)?.File;

        private static IEnumerable<Page> InnerPages(Page page)
        {
            switch (page)
            {
                case MasterDetailPage masterDetail:
                    return new[] { masterDetail.Master, masterDetail.Detail }.Where(p => p != null);
                case NavigationPage navigation when navigation.CurrentPage != null:
                    return new[] { navigation.CurrentPage };
                case TabbedPage tabbed when tabbed.CurrentPage != null:
                    return new[] { tabbed.CurrentPage };
                default:
                    return Enumerable.Empty<Page>();
            }
        }

        /// <summary>
        /// The page a MasterDetailPage holds as Master or Detail, or a NavigationPage or TabbedPage
        /// as CurrentPage, when that property is the one changing.
        /// </summary>
        private static Page PageIn(object sender, string propertyName) =>
            propertyName == "Master" || propertyName == "Detail" || propertyName == "CurrentPage"
                ? sender.GetType().GetProperty(propertyName).GetValue(sender) as Page
                : null;

        /// <summary>
        /// Each view that comes onto a shown page gets its native view.
        /// </summary>
        private static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement visual)
                visual.IsPlatformEnabled = true;
        }

        private static void OnPagePropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e) =>
            Hide(PageIn(sender, e.PropertyName));

        private static void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e) =>
            Show(PageIn(sender, e.PropertyName));
    }
}
