// Stands in for the phone platform's screen and touch: lets a program or test read pages as text and act as a user.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;

namespace NorvoNo.Host
{
    public static partial class PhoneHost
    {
        // Item views the host built for a CollectionView/CarouselView (no renderer builds them).
        private static readonly ConditionalWeakTable<View, ItemsView> _itemViews = new ConditionalWeakTable<View, ItemsView>();

        // The page the user sees: top modal page or MainPage, through navigation/flyout/tabbed pages.
        public static Page CurrentPage => ShownPages().LastOrDefault();

        // Every element under root (CurrentPage by default), depth first, hidden ones too.
        // List items are included: ListView cells, and for a CollectionView one view per item built from
        // its ItemTemplate (built anew on each call, with the item as BindingContext).
        public static IEnumerable<Element> Descendants(Element root = null)
        {
            foreach (var child in Children(root ?? CurrentPage))
            {
                yield return child;
                foreach (var element in Descendants(child))
                {
                    yield return element;
                }
            }
        }

        // The element named with x:Name (in the page's names, or in an item's).
        public static T Find<T>(string name, Element root = null) where T : Element
        {
            root = root ?? CurrentPage;
            if (root.FindByName(name) is T named)
            {
                return named;
            }
            return Descendants(root).OfType<T>().FirstOrDefault(e => e.StyleId == name || e.FindByName(name) == e);
        }

        public static T Find<T>(Func<T, bool> predicate, Element root = null) where T : Element =>
            Descendants(root).OfType<T>().FirstOrDefault(predicate);

        public static IEnumerable<T> FindAll<T>(Func<T, bool> predicate = null, Element root = null) where T : Element =>
            Descendants(root).OfType<T>().Where(predicate ?? (_ => true));

        // The first shown element whose text is `text` (Label, Button, Span's label, SwipeItem, Entry).
        public static Element FindText(string text, Element root = null) =>
            Descendants(root).FirstOrDefault(e => IsVisible(e) && TextOf(e) == text);

        // A user's tap: a Button/ImageButton click, a SwipeItem, a ListView row, or the tap recognizers of
        // the element or of its nearest ancestor that has some; an item of a CollectionView gets selected.
        public static void Tap(Element element)
        {
            Init();
            if (!IsVisible(element))
            {
                throw new InvalidOperationException($"{Name(element)} is not shown: it cannot be tapped.");
            }
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                {
                    return;
                }
                switch (e)
                {
                    case Button button:
                        button.SendClicked();
                        return;
                    case ImageButton imageButton:
                        imageButton.SendClicked();
                        return;
                    case SwipeItem swipeItem:
                        swipeItem.OnInvoked();
                        return;
                    case MenuItem menuItem:
                        ((IMenuItemController)menuItem).Activate();
                        return;
                    case Cell cell when cell.Parent is ListView listView:
                        listView.NotifyRowTapped(IndexOf(listView.ItemsSource, cell.BindingContext), cell);
                        return;
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                        foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        {
                            recognizer.SendTapped(view);
                        }
                        return;
                    case View item when _itemViews.TryGetValue(item, out var itemsView):
                        if (itemsView is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                        {
                            selectable.SelectedItem = item.BindingContext;
                        }
                        return;
                }
            }
            throw new InvalidOperationException($"Nothing handles a tap on {Name(element)}.");
        }

        // Taps the first shown element whose text, with the spaces at its ends ignored, is `text`.
        public static void TapText(string text, Element root = null)
        {
            var element = Descendants(root).FirstOrDefault(e => IsVisible(e) && TextOf(e)?.Trim() == text.Trim());
            Tap(element ?? throw new InvalidOperationException($"No shown element reads \"{text}\"."));
        }

        // Types into an Entry/Editor/SearchBar; complete = the keyboard's enter key (Completed).
        public static void Enter(InputView input, string text, bool complete = false)
        {
            Init();
            input.Text = text;
            if (complete)
            {
                switch (input)
                {
                    case Entry entry:
                        entry.SendCompleted();
                        break;
                    case Editor editor:
                        editor.SendCompleted();
                        break;
                    case SearchBar searchBar:
                        searchBar.OnSearchButtonPressed();
                        break;
                }
            }
        }

        // What the page shows, as text: one line per shown text, list items indented under their list.
        public static string Describe(Page page = null)
        {
            page = page ?? CurrentPage;
            var text = new StringBuilder();
            text.AppendLine($"== {page?.Title ?? page?.GetType().Name} ({page?.GetType().Name}) ==");
            if (page != null)
            {
                DescribeChildren(page, text, 0);
            }
            return text.ToString();
        }

        private static void DescribeChildren(Element parent, StringBuilder text, int depth)
        {
            foreach (var child in Children(parent))
            {
                if (!IsShownLocally(child))
                {
                    continue;
                }
                var childDepth = depth;
                if (parent is ListView || parent is ItemsView)
                {
                    text.Append(' ', depth * 2).AppendLine("-");
                    childDepth++;
                }
                var line = Line(child);
                if (line != null)
                {
                    text.Append(' ', childDepth * 2).AppendLine(line);
                }
                DescribeChildren(child, text, childDepth);
            }
        }

        private static string Line(Element element)
        {
            switch (element)
            {
                case Button button:
                    return $"[{button.Text}]";
                case Entry entry:
                    return $"{entry.Placeholder}: \"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\"";
                case InputView input:
                    return $"{(input as Editor)?.Placeholder ?? (input as SearchBar)?.Placeholder}: \"{input.Text}\"";
                case Picker picker:
                    return $"{picker.Title}: <{picker.SelectedItem}>";
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "(busy)" : null;
                case WebView webView:
                    return $"<web {(webView.Source as UrlWebViewSource)?.Url}>";
                case TextCell cell:
                    return string.IsNullOrEmpty(cell.Detail) ? cell.Text : $"{cell.Text} / {cell.Detail}";
                case SwipeItem swipeItem:
                    return $"[swipe: {swipeItem.Text}]";
                default:
                    var shown = TextOf(element);
                    return string.IsNullOrEmpty(shown) ? null : shown;
            }
        }

        private static string TextOf(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.FormattedText != null
                        ? string.Concat(label.FormattedText.Spans.Select(s => s.Text))
                        : label.Text;
                case Button button:
                    return button.Text;
                case InputView input:
                    return input.Text;
                case MenuItem menuItem:
                    return menuItem.Text;
                case TextCell cell:
                    return cell.Text;
                case Image image when image.Source is FileImageSource file:
                    // A picture from the app's files shows as its name, so a tap can name it.
                    return $"({file.File})";
                case Image image when image.Source is UriImageSource address:
                    // A picture from an address shows as that address.
                    return $"({address.Uri})";
                default:
                    return null;
            }
        }

        // The children a user could see: content, layout children, template roots, list items.
        private static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case null:
                    return Enumerable.Empty<Element>();
                case ListView listView:
                    return ListCells(listView);
                case ItemsView itemsView:
                    return ItemViews(itemsView);
                case ViewCell viewCell:
                    return viewCell.View == null ? Enumerable.Empty<Element>() : new Element[] { viewCell.View };
                case SwipeView swipeView:
                    var items = new[] { swipeView.LeftItems, swipeView.RightItems, swipeView.TopItems, swipeView.BottomItems }
                        .Where(s => s != null).SelectMany(s => s).OfType<Element>();
                    return swipeView.LogicalChildren.Concat(items);
                default:
                    return element.LogicalChildren;
            }
        }

        private static IEnumerable<Element> ListCells(ListView listView)
        {
            var cells = listView.TemplatedItems;
            for (var i = 0; i < cells.Count; i++)
            {
                yield return cells[i];
            }
        }

        private static IEnumerable<Element> ItemViews(ItemsView itemsView)
        {
            if (itemsView.ItemsSource == null)
            {
                yield break;
            }
            foreach (var item in itemsView.ItemsSource)
            {
                var template = itemsView.ItemTemplate;
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, itemsView);
                }
                var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                view.Parent = itemsView;
                _itemViews.AddOrUpdate(view, itemsView);
                yield return view;
            }
        }

        private static int IndexOf(IEnumerable items, object item)
        {
            var index = 0;
            foreach (var candidate in items ?? Array.Empty<object>())
            {
                if (Equals(candidate, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        private static bool IsShownLocally(Element element) => !(element is VisualElement visual) || visual.IsVisible;

        private static bool IsVisible(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (!IsShownLocally(e))
                {
                    return false;
                }
            }
            return true;
        }

        private static string Name(Element element) =>
            $"{element?.GetType().Name} \"{TextOf(element) ?? element?.StyleId}\"";
    }
}
