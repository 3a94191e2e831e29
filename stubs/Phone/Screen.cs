// Stands in for the phone's screen: prints the current page as text and carries out the
// person's taps and typing, given by number or by the text of what they tap.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObteMex.Phone
{
    public partial class Phone
    {
        /// <summary>
        /// Turns the pages on view into numbered lines of text and runs the person's choices
        /// against those numbers. Render rebuilds items and lines on each read of Screen, so a
        /// number only holds for the screen last read; Find and List read Screen before they look
        /// anything up. Walk goes down each visible view, giving controls a number and plain text a
        /// line. An open alert, action sheet or device prompt replaces the numbered items with its
        /// own choices. List rows are shown a window at a time, and Screen renders again, up to six
        /// times in all, while cells newly appear.
        /// </summary>
        readonly Dictionary<ListView, HashSet<Cell>> shownCells = new Dictionary<ListView, HashSet<Cell>>();
        bool cellsAppeared;

        /// <summary>The current screen, as the person sees it.</summary>
        public string Screen
        {
            get
            {
                for (int pass = 0; ; pass++)
                {
                    cellsAppeared = false;
                    string text = Get(Render);
                    if (!cellsAppeared || pass == 5) return text;
                    Loop.WaitIdle(Timeout);
                }
            }
        }

        /// <summary>Does what the person typed: a number (with text to type or pick), a caption, back.</summary>
        public string Act(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0) return Screen;
            if (line.Equals("back", StringComparison.OrdinalIgnoreCase)) return Back();
            var match = Regex.Match(line, @"^(\d+)(?:\s+(.*))?$");
            if (match.Success)
                Do(int.Parse(match.Groups[1].Value), match.Groups[2].Success ? match.Groups[2].Value : null);
            else
                Tap(line);
            return Screen;
        }

        void Do(int number, string arg)
        {
            if (number < 1 || number > items.Count) throw new ArgumentException($"nothing is numbered {number}");
            Run(() => items[number - 1].Act(arg));
        }

        int Find(string caption, string kind = null)
        {
            string screen = Screen;
            var candidates = items.Select((item, i) => (item, i)).Where(x => kind == null || x.item.Kind == kind).ToList();
            var found = candidates.Where(x => string.Equals(x.item.Caption?.Trim(), caption, StringComparison.OrdinalIgnoreCase))
                .Concat(candidates.Where(x => caption.Length > 0 && x.item.Caption != null && x.item.Caption.IndexOf(caption, StringComparison.OrdinalIgnoreCase) >= 0))
                .Concat(candidates.Where(x => x.item.Kind == caption))
                .Select(x => x.i + 1).FirstOrDefault();
            if (found == 0) throw new ArgumentException($"nothing on the screen reads \"{caption}\"\n{screen}");
            return found;
        }

        /// <summary>Taps what reads caption: a button, toolbar item, tab, row, cell, alert choice.</summary>
        public string Tap(string caption, string kind = null)
        {
            Do(Find(caption, kind), null);
            return Screen;
        }

        /// <summary>Types text into the field, search bar or picker that reads caption.</summary>
        public string Type(string caption, string text)
        {
            Do(Find(caption), text);
            return Screen;
        }

        /// <summary>Taps a context action (such as Delete) on the list row that reads rowText.</summary>
        public string RowAction(string rowText, string action)
        {
            int row = Find(rowText, "Row");
            int at = items.FindIndex(row, i => i.Kind == "Action" && i.Caption == action);
            if (at < 0) throw new ArgumentException($"no {action} on {rowText}");
            Do(at + 1, null);
            return Screen;
        }

        /// <summary>Pulls the list to refresh, or scrolls it with "down" and "up".</summary>
        public string List(string arg = null, int which = 1)
        {
            var _ = Screen;
            int at = items.Select((item, i) => (item, i)).Where(x => x.item.Kind == "List").Skip(which - 1).First().i;
            Do(at + 1, arg);
            return Screen;
        }

        /// <summary>Presses the phone's back button.</summary>
        public string Back()
        {
            Run(PressBack);
            return Screen;
        }

        void PressBack()
        {
            if (openPrompts.Count > 0) return;
            Page main = Application.Current.MainPage;
            var modal = main.Navigation.ModalStack;
            Page top = modal.Count > 0 ? modal[modal.Count - 1] : main;
            // When the top page does not handle back and no modal page is open, nothing happens
            // here, whereas on Android the activity would go back and leave the app.
            if (!top.SendBackButtonPressed() && modal.Count > 0) main.Navigation.PopModalAsync();
        }

        void Add(string kind, string caption, string shown, Action<string> act)
        {
            items.Add(new Item { Kind = kind, Caption = caption, Act = act });
            lines.AppendLine($"{indent}[{items.Count}] {shown}");
        }

        StringBuilder lines;
        string indent = "";

        string Render()
        {
            items = new List<Item>();
            lines = new StringBuilder();
            var chain = VisibleChain();
            if (chain.Count == 0) return "(the screen is blank)";
            int navAt = chain.FindLastIndex(p => p is NavigationPage);
            Page shownPage = chain[navAt + 1 < chain.Count ? navAt + 1 : chain.Count - 1];
            Page content = chain[chain.Count - 1];
            lines.AppendLine($"==== {shownPage.GetType().Name}{(string.IsNullOrEmpty(shownPage.Title) ? "" : ": " + shownPage.Title)} ====");

            var toolbar = chain.Skip(navAt + 1).SelectMany(p => p.ToolbarItems).Distinct().ToList();
            foreach (var item in toolbar)
                Add("Toolbar", item.Text, $"({item.Text})", _ => ((IMenuItemController)item).Activate());
            if (navAt >= 0 && ((NavigationPage)chain[navAt]).StackDepth > 1)
                lines.AppendLine("  (back goes back)");
            foreach (var tabs in chain.OfType<TabbedPage>())
            {
                foreach (var tab in tabs.Children)
                    Add("Tab", tab.Title, $"<{tab.Title}>{(tab == tabs.CurrentPage ? " *" : "")}", _ => tabs.CurrentPage = tab);
            }
            lines.AppendLine("----");
            if (content is ContentPage cp && cp.Content != null) Walk(cp.Content);

            if (overlay != null)
                lines.AppendLine($"[loading overlay: {string.Join(" ", Texts(((ContentPage)overlay).Content))}]");
            lock (deviceLines)
                foreach (var line in deviceLines) lines.AppendLine(line);

            if (openPrompts.Count > 0)
                RenderPrompt(openPrompts[openPrompts.Count - 1]);
            return lines.ToString();
        }

        void RenderPrompt(object prompt)
        {
            items = new List<Item>();
            lines.AppendLine("====================");
            void Answer(string caption, Action answer) =>
                Add("Choice", caption, caption, _ => { openPrompts.Remove(prompt); answer(); });
            switch (prompt)
            {
                case AlertArguments alert:
                    lines.AppendLine($"ALERT {alert.Title}: {alert.Message}");
                    if (alert.Accept != null) Answer(alert.Accept, () => alert.SetResult(true));
                    if (alert.Cancel != null) Answer(alert.Cancel, () => alert.SetResult(false));
                    break;
                case ActionSheetArguments sheet:
                    lines.AppendLine($"CHOOSE {sheet.Title}");
                    foreach (var b in (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null))
                        Answer(b, () => sheet.SetResult(b));
                    break;
                case DevicePrompt device when device.Choices != null:
                    lines.AppendLine($"DEVICE {device.Title}");
                    foreach (var c in device.Choices) Answer(c, () => device.Answer.SetResult(c));
                    break;
                case DevicePrompt device:
                    lines.AppendLine($"DEVICE {device.Title}");
                    items.Add(new Item { Kind = "Choice", Caption = "answer", Act = arg => { openPrompts.Remove(device); device.Answer.SetResult(arg); } });
                    lines.AppendLine("[1] type the answer after the number (1 alone cancels)");
                    break;
            }
        }

        static string Flat(string text) => (text ?? "").Replace("\r", "").Replace("\n", " / ");

        static string LabelText(Label label) => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static IEnumerable<string> Texts(Element e, bool markBold = false)
        {
            if (e == null || (e is VisualElement ve && !ve.IsVisible)) yield break;
            if (e is Label l)
            {
                // In list rows, bold text (such as an unread row) shows between stars.
                bool bold = markBold && (l.FontAttributes.HasFlag(FontAttributes.Bold) || (l.FontFamily ?? "").Contains("Bold"));
                if (!string.IsNullOrWhiteSpace(LabelText(l))) yield return bold ? $"*{Flat(LabelText(l)).Trim()}*" : Flat(LabelText(l)).Trim();
                yield break;
            }
            if (e is Button b) { if (!string.IsNullOrEmpty(b.Text)) yield return Flat(b.Text); yield break; }
            foreach (var child in ((IElementController)e).LogicalChildren)
                foreach (var t in Texts(child, markBold)) yield return t;
        }

        /// <summary>The addresses of the images from the web in a view, for rows that have no text.</summary>
        static IEnumerable<string> Images(Element e)
        {
            if (e == null) yield break;
            if (e is Image image && image.Source is UriImageSource uri) yield return $"image {uri.Uri}";
            foreach (var child in ((IElementController)e).LogicalChildren)
                foreach (var t in Images(child)) yield return t;
        }

        /// <summary>The names of the icons from the app's files that a row shows (such as read or unread).</summary>
        static IEnumerable<string> Icons(Element e)
        {
            if (e == null || (e is VisualElement ve && !ve.IsVisible)) yield break;
            if (e is Image image && image.Source is FileImageSource file && !string.IsNullOrEmpty(file.File)) yield return System.IO.Path.GetFileNameWithoutExtension(file.File);
            foreach (var child in ((IElementController)e).LogicalChildren)
                foreach (var t in Icons(child)) yield return t;
        }

        /// <summary>True when the view or one inside it has a red background (such as a late row).</summary>
        static bool Red(Element e)
        {
            if (e == null || (e is VisualElement ve && !ve.IsVisible)) return false;
            if (e is VisualElement v && v.BackgroundColor.R > 0.99 && v.BackgroundColor.G < 0.01 && v.BackgroundColor.B < 0.01 && v.BackgroundColor.A > 0) return true;
            return ((IElementController)e).LogicalChildren.Any(Red);
        }

        static bool Interactive(Element e)
        {
            if (e == null || (e is VisualElement ve && !ve.IsVisible)) return false;
            if (e is Button || e is InputView || e is Switch || e is Picker || e is DatePicker || e is TimePicker || e is ListView || e is TableView) return true;
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) return true;
            return ((IElementController)e).LogicalChildren.Any(Interactive);
        }

        void Walk(Element e)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            switch (e)
            {
                case ListView list: RenderList(list); return;
                case RefreshView refresh:
                    if (refresh.IsEnabled)
                        Add("List", "pull to refresh", "(pull to refresh)", _ => refresh.IsRefreshing = true);
                    Walk(refresh.Content);
                    return;
                case TableView table: RenderTable(table); return;
                case Entry entry:
                    string entryCaption = string.IsNullOrEmpty(entry.Placeholder) ? LabelBefore(entry) : entry.Placeholder;
                    Add("Entry", entryCaption, $"Entry [{entryCaption}]: {(entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text)}",
                        arg => { entry.Text = arg ?? ""; entry.SendCompleted(); });
                    return;
                case Editor editor:
                    string editorCaption = string.IsNullOrEmpty(editor.Placeholder) ? LabelBefore(editor) : editor.Placeholder;
                    Add("Editor", editorCaption, $"Editor [{editorCaption}]: {Flat(editor.Text)}", arg => editor.Text = (arg ?? "").Replace("\\n", "\n"));
                    return;
                case SearchBar search:
                    Add("Search", search.Placeholder, $"Search [{search.Placeholder}]: {search.Text}", arg => { search.Text = arg ?? ""; if (search.Text.Length > 0) search.OnSearchButtonPressed(); });
                    return;
                case Button button:
                    if (button.IsEnabled)
                        Add("Button", button.Text, $"Button: {Flat(button.Text)}", _ => Press(button));
                    else
                        lines.AppendLine($"{indent}Button (disabled): {Flat(button.Text)}");
                    return;
                case Switch sw:
                    string caption = SwitchCaption(sw);
                    if (sw.IsEnabled)
                        Add("Switch", caption, $"Switch {caption}: {(sw.IsToggled ? "on" : "off")}", arg => sw.IsToggled = arg == null ? !sw.IsToggled : arg == "on");
                    else
                        lines.AppendLine($"{indent}Switch {caption} (disabled): {(sw.IsToggled ? "on" : "off")}");
                    return;
                case Picker picker:
                    var choices = picker.Items.ToList();
                    string pickerCaption = string.IsNullOrEmpty(picker.Title) ? LabelBefore(picker) : picker.Title;
                    Add("Picker", pickerCaption, $"Picker [{pickerCaption}]: {picker.SelectedItem ?? (picker.SelectedIndex >= 0 && picker.SelectedIndex < choices.Count ? choices[picker.SelectedIndex] : "")} (choices: {string.Join(" | ", choices)})",
                        arg => picker.SelectedIndex = int.TryParse(arg, out int n) && n >= 1 && n <= choices.Count ? n - 1 : choices.FindIndex(c => string.Equals(c, arg, StringComparison.OrdinalIgnoreCase)));
                    return;
                case DatePicker date:
                    if (date.IsEnabled)
                        Add("Date", "date", $"Date: {date.Date:yyyy-MM-dd}", arg => date.Date = DateTime.Parse(arg));
                    else
                        lines.AppendLine($"{indent}Date (disabled): {date.Date:yyyy-MM-dd}");
                    return;
                case TimePicker time:
                    Add("Time", "time", $"Time: {time.Time:hh\\:mm}", arg => time.Time = TimeSpan.Parse(arg));
                    return;
                case WebView web:
                    if (web.Source is HtmlWebViewSource html)
                        lines.AppendLine($"{indent}Web: {Regex.Replace(Regex.Replace(html.Html ?? "", "<[^>]+>", " "), @"\s+", " ").Trim()}");
                    return;
                case Label label:
                    if (string.IsNullOrWhiteSpace(LabelText(label))) return;
                    if (tap != null)
                        Add("Tap", Flat(LabelText(label)).Trim(), $"{Flat(LabelText(label))} (tap)", _ => tap.SendTapped(label));
                    else
                        lines.AppendLine($"{indent}{Flat(LabelText(label))}");
                    return;
            }
            if (e is Layout<View> overlaid && overlaid.Children.OfType<Button>().Count() == 1 && overlaid.Children.All(c => c is Button || c is Label || c is Image)
                && overlaid.Children.OfType<Button>().First() is Button plain && string.IsNullOrEmpty(plain.Text))
            {
                // A button drawn under its labels (such as a hub button): one button, read by its labels.
                string text = string.Join(" | ", Texts(overlaid));
                Add("Button", text, $"Button: {text}", _ => Press(plain));
                return;
            }
            if (tap != null && e is View view)
            {
                string text = (Red(view) ? "(red) " : "") + string.Join(" | ", Texts(view));
                Add("Tap", text, $"{text} (tap)", _ => tap.SendTapped(view));
                // Switches and buttons inside a tappable view are shown (and used) on their own too.
                if (!((IElementController)e).LogicalChildren.Any(Interactive)) return;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) Walk(child);
        }

        static void Press(Button button)
        {
            button.SendPressed();
            button.SendClicked();
            button.SendReleased();
        }

        /// <summary>The text of the label just before a field in its layout, which names the field.</summary>
        static string LabelBefore(View field)
        {
            if (field.Parent is Layout<View> layout && layout.Children.TakeWhile(c => c != field).LastOrDefault() is Label label)
                return LabelText(label)?.Trim();
            return null;
        }

        static string SwitchCaption(Switch sw)
        {
            if (sw.Parent is Layout<View> layout)
            {
                var before = layout.Children.TakeWhile(c => c != sw).LastOrDefault(c => Texts(c).Any());
                if (before != null) return string.Join(" ", Texts(before));
            }
            return "";
        }

        void RenderList(ListView list)
        {
            var rows = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            listOffsets.TryGetValue(list, out int offset);
            offset = Math.Max(0, Math.Min(offset, Math.Max(0, rows.Count - ListWindow)));
            listOffsets[list] = offset;
            int end = Math.Min(rows.Count, offset + ListWindow);
            Add("List", "list", $"List: rows {(rows.Count == 0 ? 0 : offset + 1)}-{end} of {rows.Count} (the number alone pulls to refresh; add down or up to scroll)", arg =>
            {
                if (arg == "down") listOffsets[list] = offset + ListWindow;
                else if (arg == "up") listOffsets[list] = Math.Max(0, offset - ListWindow);
                else if (list.IsPullToRefreshEnabled && list.IsEnabled)
                {
                    list.IsRefreshing = true;
                    ((IListViewController)list).SendRefreshing();
                }
            });
            if (!shownCells.TryGetValue(list, out var shown)) shownCells[list] = shown = new HashSet<Cell>();
            var nowShown = new HashSet<Cell>();
            string saved = indent;
            indent += "    ";
            for (int i = offset; i < end; i++)
            {
                int index = i;
                Cell cell = list.TemplatedItems[i];
                nowShown.Add(cell);
                string text = cell is TextCell tc ? $"{tc.Text}{(string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail)}" : string.Join(" | ", Texts((cell as ViewCell)?.View, true));
                if (Red((cell as ViewCell)?.View)) text = "(red) " + text;
                var icons = Icons((cell as ViewCell)?.View).ToList();
                if (icons.Count > 0) text = $"[{string.Join(", ", icons)}] {text}";
                if (text.Length == 0) text = string.Join(" | ", Images((cell as ViewCell)?.View));
                Add("Row", text, text, _ => list.NotifyRowTapped(index, cell));
                foreach (var action in cell.ContextActions)
                    Add("Action", action.Text, $"  ({action.Text})", _ => ((IMenuItemController)action).Activate());
            }
            indent = saved;
            foreach (var cell in shown.Where(c => !nowShown.Contains(c)).ToList())
            {
                shown.Remove(cell);
                ((IListViewController)list).SendCellDisappearing(cell);
            }
            foreach (var cell in nowShown.Where(c => !shown.Contains(c)).ToList())
            {
                shown.Add(cell);
                cellsAppeared = true;
                ((IListViewController)list).SendCellAppearing(cell);
            }
        }

        static readonly MethodInfo CellTapped = typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic);

        void RenderTable(TableView table)
        {
            foreach (TableSection section in table.Root)
            {
                lines.AppendLine($"{indent}-- {section.Title} --");
                foreach (Cell cell in section)
                {
                    Action<string> tap = cell.IsEnabled ? _ => CellTapped.Invoke(cell, null) : (Action<string>)null;
                    switch (cell)
                    {
                        case SwitchCell sc:
                            Add("Switch", sc.Text, $"Switch {sc.Text}: {(sc.On ? "on" : "off")}", arg => sc.On = arg == null ? !sc.On : arg == "on");
                            break;
                        case EntryCell ec:
                            Add("Entry", ec.Label, $"Entry [{ec.Label}]: {ec.Text}", arg => ec.Text = arg ?? "");
                            break;
                        case TextCell tc:
                            string text = $"{Flat(tc.Text)}{(string.IsNullOrEmpty(tc.Detail) ? "" : " | " + Flat(tc.Detail))}";
                            if (tap != null) Add("Cell", text, text, tap); else lines.AppendLine($"{indent}{text}");
                            break;
                        case ViewCell vc when Interactive(vc.View):
                            Walk(vc.View);
                            break;
                        case ViewCell vc:
                            string texts = string.Join(" | ", Texts(vc.View));
                            if (tap != null && texts.Length > 0) Add("Cell", texts, texts, tap);
                            else if (texts.Length > 0) lines.AppendLine($"{indent}{texts}");
                            break;
                    }
                }
            }
        }
    }
}
