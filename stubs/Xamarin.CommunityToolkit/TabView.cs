// Stand-in for Xamarin.CommunityToolkit's TabView, made of Forms views: a strip of tab buttons over the
// selected item's content. Choosing a tab raises SelectionChanged with the new index.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum TabStripPlacement
    {
        Top,
        Bottom
    }

    public class TabSelectionChangedEventArgs : EventArgs
    {
        public int NewPosition { get; set; }

        public int OldPosition { get; set; }
    }

    public class TabViewItem : ContentView
    {
        public string Text { get; set; }

        public Color TextColor { get; set; }

        public Color TextColorSelected { get; set; }

        public double FontSize { get; set; }
    }

    [ContentProperty(nameof(TabItems))]
    public class TabView : ContentView
    {
        public static readonly BindableProperty TabStripBackgroundColorProperty =
            BindableProperty.Create(nameof(TabStripBackgroundColor), typeof(Color), typeof(TabView), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((TabView)bindable)._strip.BackgroundColor = (Color)newValue);

        private readonly StackLayout _strip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        private readonly Grid _content = new Grid();
        private int _selectedIndex;

        public TabView()
        {
            TabItems.CollectionChanged += OnTabItemsChanged;
            Content = new StackLayout { Spacing = 0, Children = { _strip, _content } };
        }

        public event EventHandler<TabSelectionChangedEventArgs> SelectionChanged;

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();

        public Color TabStripBackgroundColor
        {
            get => (Color)GetValue(TabStripBackgroundColorProperty);
            set => SetValue(TabStripBackgroundColorProperty, value);
        }

        /// <summary>
        /// Stored but never applied: this stub always puts the strip above the content, unlike the
        /// toolkit's TabView, which moves it below for Bottom.
        /// </summary>
        public TabStripPlacement TabStripPlacement { get; set; }

        public double TabStripHeight
        {
            get => _strip.HeightRequest;
            set => _strip.HeightRequest = value;
        }

        /// <summary>
        /// Stored only: no indicator is drawn in this stub, unlike the toolkit's TabView.
        /// </summary>
        public Color TabIndicatorColor { get; set; }

        public Color TabContentBackgroundColor
        {
            get => _content.BackgroundColor;
            set => _content.BackgroundColor = value;
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (value == _selectedIndex || value < 0 || value >= TabItems.Count)
                    return;
                var old = _selectedIndex;
                _selectedIndex = value;
                ShowSelected();
                SelectionChanged?.Invoke(this, new TabSelectionChangedEventArgs { NewPosition = value, OldPosition = old });
            }
        }

        private void OnTabItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _strip.Children.Clear();
            _content.Children.Clear();
            foreach (var item in TabItems)
            {
                var tab = new Button { Text = item.Text, TextColor = item.TextColor, FontSize = item.FontSize, BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.FillAndExpand };
                tab.Clicked += (s, args) => SelectedIndex = TabItems.IndexOf(item);
                _strip.Children.Add(tab);
                _content.Children.Add(item);
            }
            ShowSelected();
        }

        private void ShowSelected()
        {
            for (int i = 0; i < TabItems.Count; i++)
                TabItems[i].IsVisible = i == _selectedIndex;
        }
    }
}
