// The stand-in device's screen and touch: it prints what the app shows as text, numbering everything
// that can be touched, and carries out the commands that a person types against those numbers or texts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Views;
using Android.Widget;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AndroidDevice = Android.Device;
using AView = Android.Views.View;
using Button = Xamarin.Forms.Button;
using ListView = Xamarin.Forms.ListView;
using Switch = Xamarin.Forms.Switch;
using View = Xamarin.Forms.View;

namespace Launcher
{
    /// <summary>
    /// Render rebuilds the target list and the text on each call and numbers targets from 1 in the
    /// order they are printed, so the numbers in a command refer to the latest rendering. Execute
    /// looks up a target among those that support the verb: by number, else by exact text ignoring
    /// case, else by the first text containing the key. While an alert or a permission request is
    /// pending, the page's toolbar and content are not walked, so only the answers of that dialog
    /// can be touched. Walk stops at the controls it recognises, and labels inside list rows are
    /// not printed on their own lines, because the row's text already includes them.
    /// </summary>
    internal class Screen
    {
        private readonly List<Target> _targets = new List<Target>();
        private readonly StringBuilder _text = new StringBuilder();

        /// <summary>
        /// True while a dialog waits for the user: the app cannot settle before it is answered.
        /// </summary>
        public bool IsAskingUser()
        {
            return AndroidDevice.PendingPermissionRequest != null || (Platform.Current?.Alerts.Count ?? 0) > 0;
        }

        public string Render()
        {
            _targets.Clear();
            _text.Clear();
            var platform = Platform.Current;
            if (AndroidDevice.CurrentActivity == null)
                return Line("(the app has closed)").ToString();
            if (platform?.ShownPage == null)
                return Line("(" + AndroidDevice.CurrentActivity.GetType().Name + ")").ToString();

            var shown = platform.ShownPage;
            platform.Realize(shown);
            var page = shown is NavigationPage navigation ? navigation.CurrentPage : shown;
            Line("== " + page.Title + (platform.ModalStack.Count > 0 ? " (modal)" : "") + " ==");
            if (!IsAskingUser())
            {
                foreach (var item in page.ToolbarItems)
                    Add("toolbar " + item.Text, item.Text, tap: ((IMenuItemController)item).Activate);
                Walk(page);
            }
            ShowSnackbars();
            ShowDialogs(platform);
            if (AndroidDevice.BrowserAddress != null)
                Line("browser: " + AndroidDevice.BrowserAddress);
            var spoken = Xamarin.Essentials.TextToSpeech.LastSpoken;
            if (spoken.Text != null)
                Line("spoken (" + spoken.Locale?.Language + "-" + spoken.Locale?.Country + "): " + spoken.Text);
            return _text.ToString();
        }

        /// <summary>
        /// Carries out one command; returns what went wrong, or null.
        /// </summary>
        public string Execute(string command)
        {
            var verb = command.Split(' ')[0];
            var rest = command.Substring(verb.Length).Trim();
            if (verb == "back")
            {
                AndroidDevice.Back();
                return null;
            }
            if (verb == "tap" || verb == "answer")
                return Find(rest, t => t.Tap, out var tapped) ?? Do(() => tapped.Tap());
            var target = SplitTarget(ref rest);
            switch (verb)
            {
                case "type":
                    return Find(target, t => t.Type, out var typed) ?? Do(() => typed.Type(rest));
                case "enter":
                    return Find(target, t => t.Enter, out var entered) ?? Do(() => entered.Enter());
                case "pick":
                    return Find(target, t => t.Pick, out var picked) ?? picked.Pick(rest);
                case "menu":
                    if (Find(target, t => t.Menu, out var row) != null)
                        return "no row " + target;
                    var action = row.Menu.Keys.FirstOrDefault(k => k.Equals(rest, StringComparison.OrdinalIgnoreCase));
                    return action == null ? "no action " + rest : Do(row.Menu[action]);
                default:
                    return "unknown command: " + verb;
            }
        }

        private static string Do(Action action)
        {
            action();
            return null;
        }

        /// <summary>
        /// Takes the target off the front of the arguments: a number, a "quoted text" or one word.
        /// </summary>
        private static string SplitTarget(ref string rest)
        {
            int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
            if (end < 0)
                end = rest.Length;
            var target = rest.Substring(0, end).Trim('"');
            rest = rest.Substring(Math.Min(rest.Length, end + 1)).Trim();
            return target;
        }

        private string Find<T>(string key, Func<Target, T> can, out Target found) where T : class
        {
            var able = _targets.Where(t => can(t) != null).ToList();
            found = int.TryParse(key, out int number)
                ? able.FirstOrDefault(t => t.Number == number)
                : able.FirstOrDefault(t => t.Text.Equals(key, StringComparison.OrdinalIgnoreCase))
                  ?? able.FirstOrDefault(t => t.Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
            return found == null ? "nothing to do that with: " + key : null;
        }

        /// <summary>
        /// A line of the screen; the lines of a longer text are indented, so no line is empty.
        /// </summary>
        private StringBuilder Line(string text)
        {
            return _text.AppendLine(text.Replace("\n", "\n  "));
        }

        private void Add(string shown, string text, Action tap = null, Action<string> type = null, Action enter = null, Func<string, string> pick = null, Dictionary<string, Action> menu = null)
        {
            var target = new Target { Number = _targets.Count + 1, Text = text ?? string.Empty, Tap = tap, Type = type, Enter = enter, Pick = pick, Menu = menu };
            _targets.Add(target);
            Line("[" + target.Number + "] " + shown);
        }

        /// <summary>
        /// An element shows when it and its parents are visible, not transparent, not scaled to
        /// nothing and not turned edge-on.
        /// </summary>
        private static bool Shows(VisualElement element)
        {
            return element.IsVisible && element.Opacity > 0 && element.Scale > 0 && Math.Abs(element.RotationY % 180) != 90;
        }

        private static string FileOf(ImageSource source)
        {
            return (source as FileImageSource)?.File ?? string.Empty;
        }

        private static string TextsIn(Element element)
        {
            var texts = new List<string>();
            void Collect(Element e)
            {
                if (e is VisualElement v && !Shows(v))
                    return;
                if (e is Label label && !string.IsNullOrEmpty(label.Text))
                    texts.Add(label.Text);
                foreach (var child in e.LogicalChildren)
                    Collect(child);
            }
            Collect(element);
            return string.Join(" | ", texts);
        }

        private void Walk(Element element, bool inRow = false)
        {
            if (element is VisualElement visual && !Shows(visual))
                return;
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            var renderer = element is VisualElement ve ? Platform.GetRenderer(ve) : null;
            switch (element)
            {
                case View view when tap != null:
                    var texts = TextsIn(view);
                    Add("tappable " + texts, texts, tap: () => tap.SendTapped(view));
                    return;
                case View view when renderer is ViewRenderer touchRenderer:
                    var image = view.LogicalChildren.OfType<Image>().FirstOrDefault();
                    Add(view.GetType().Name + " " + FileOf(image?.Source), view.GetType().Name, tap: () =>
                    {
                        touchRenderer.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0));
                        touchRenderer.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));
                    });
                    return;
                case ZalnoVex.Views.Controls.AdView ad:
                    var banner = (renderer?.View as ViewGroup)?.GetChildAt(0) as Android.Gms.Ads.AdView;
                    Line("[ad slot" + (banner == null ? "" : " " + banner.AdSize.Name + " " + banner.AdUnitId + ", " + ad.HeightRequest + " dp") + "]");
                    return;
                case TabView tabs:
                    for (int i = 0; i < tabs.TabItems.Count; i++)
                    {
                        int index = i;
                        var item = tabs.TabItems[i];
                        Add("tab " + item.Text + (i == tabs.SelectedIndex ? " (selected)" : ""), item.Text, tap: () => tabs.SelectedIndex = index);
                    }
                    Walk(tabs.TabItems[tabs.SelectedIndex]);
                    return;
                case ListView list:
                    WalkRows(list);
                    return;
                case Label label:
                    if (!inRow && !string.IsNullOrEmpty(label.Text))
                        Line(label.Text);
                    return;
                case Button button:
                    Add("button " + button.Text + (button.IsEnabled ? "" : " (disabled)"), button.Text, tap: button.IsEnabled ? button.SendClicked : (Action)null);
                    return;
                case ImageButton imageButton:
                    Add("image button " + FileOf(imageButton.Source), FileOf(imageButton.Source), tap: imageButton.SendClicked);
                    return;
                case Entry entry:
                    Add("entry " + entry.Placeholder + ": " + entry.Text + (entry.IsFocused ? " (focused)" : ""), entry.Placeholder,
                        type: text => { entry.Focus(); entry.Text = text; }, enter: entry.SendCompleted);
                    return;
                case SearchBar search:
                    Add("search " + search.Placeholder + ": " + search.Text, search.Placeholder,
                        type: text => search.Text = text, enter: search.OnSearchButtonPressed);
                    return;
                case Picker picker:
                    Add("picker " + picker.Title + ": " + picker.SelectedItem, picker.Title, pick: item =>
                    {
                        var items = picker.ItemsSource.Cast<object>().ToList();
                        var choice = items.FirstOrDefault(i => i.ToString().Equals(item, StringComparison.OrdinalIgnoreCase));
                        if (choice == null)
                            return "no item " + item + "; the picker holds: " + string.Join(", ", items);
                        picker.SelectedItem = choice;
                        return null;
                    });
                    return;
                case Switch toggle:
                    Add("switch " + (toggle.IsToggled ? "on" : "off"), "switch", tap: () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case Slider slider:
                    Line("slider " + slider.Value);
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Line("(loading)");
                    return;
                case Image picture:
                    Line("image " + FileOf(picture.Source));
                    return;
            }
            foreach (var child in element.LogicalChildren.ToList())
                Walk(child, inRow);
        }

        /// <summary>
        /// A row per cell, with its texts and context actions; a row whose cell renderer hid it is
        /// left out.
        /// </summary>
        private void WalkRows(ListView list)
        {
            var cells = list.TemplatedItems.ToList();
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                Platform.Current.Realize(cell);
                if (Platform.GetCellView(cell)?.Visibility == ViewStates.Gone)
                    continue;
                var text = cell is TextCell textCell ? textCell.Text + " / " + textCell.Detail : TextsIn(((ViewCell)cell).View);
                var actions = cell.ContextActions.ToDictionary(a => a.Text, a => (Action)((IMenuItemController)a).Activate);
                int index = i;
                Add("row " + text + (actions.Count > 0 ? "  {" + string.Join(", ", actions.Keys) + "}" : ""), text,
                    tap: () => list.NotifyRowTapped(index, cell), menu: actions);
                if (cell is ViewCell viewCell)
                    Walk(viewCell.View, inRow: true);
            }
        }

        private void ShowSnackbars()
        {
            var content = (ViewGroup)AndroidDevice.CurrentActivity.Window.DecorView.FindViewById(Android.Resource.Id.Content);
            for (int i = 0; i < content.ChildCount; i++)
            {
                var bar = content.GetChildAt(i);
                if (bar.Visibility != ViewStates.Visible || bar.Alpha == 0)
                    continue;
                foreach (var view in Descendants(bar))
                {
                    if (view is AButton button)
                        Add("snackbar button " + button.Text, button.Text, tap: () => button.PerformClick());
                    else if (view is TextView text)
                        Line("snackbar: " + text.Text);
                }
            }
        }

        private static IEnumerable<AView> Descendants(AView view)
        {
            yield return view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Descendants(group.GetChildAt(i)))
                        yield return child;
                }
            }
        }

        private void ShowDialogs(Platform platform)
        {
            var alert = platform.Alerts.LastOrDefault();
            if (alert != null)
            {
                Line("alert: " + alert.Title);
                Line("  " + alert.Message);
                if (alert.Accept != null)
                    Add(alert.Accept, alert.Accept, tap: () => platform.AnswerAlert(alert, true));
                if (alert.Cancel != null)
                    Add(alert.Cancel, alert.Cancel, tap: () => platform.AnswerAlert(alert, false));
            }
            var request = AndroidDevice.PendingPermissionRequest;
            if (request != null)
            {
                Line("permission: Allow the app to access photos, media and files on your device? (" + string.Join(", ", request.Permissions) + ")");
                Add("Allow", "Allow", tap: () => request.Answer(true));
                Add("Deny", "Deny", tap: () => request.Answer(false));
            }
        }

        private class Target
        {
            public int Number;
            public string Text;
            public Action Tap;
            public Action<string> Type;
            public Action Enter;
            public Func<string, string> Pick;
            public Dictionary<string, Action> Menu;
        }
    }
}
