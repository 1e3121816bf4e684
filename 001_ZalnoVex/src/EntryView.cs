/*
 * A reusable labelled text input. The constructor binds an inner bold label and an Entry to this
 * view's own properties, so a page sets Title, Placeholder and Text on EntryView and the changes
 * pass through. Text flows both ways, so typing also updates a bound view model. Focus and
 * DisableSuggestions act directly on the inner Entry, which is exposed as well.
 */
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// A bold title over an entry; Text follows the entry both ways.
    /// </summary>
    public class EntryView : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(EntryView), null);

        /// <summary>
        /// TwoWay by default, so a binding on Text that gives no mode still receives what the user
        /// types.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EntryView), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EntryView), null);

        public EntryView()
        {
            var title = new LabelBoldFont { FontSize = 14, TextColor = Color.Black };
            // The source is this view, not the BindingContext, so the label follows Title whatever
            // context the page sets.
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            Entry = new Entry { FontSize = 14 };
            // This inner binding must also be TwoWay for typed text to reach Text, and from there
            // the page's binding.
            Entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            Entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            Content = new StackLayout { Padding = new Thickness(15, 7), Spacing = 3, BackgroundColor = Color.White, Children = { title, Entry } };
        }

        public Entry Entry { get; }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// Hides VisualElement.Focus, so focusing this view puts the keyboard on the inner Entry.
        /// </summary>
        public new bool Focus()
        {
            return Entry.Focus();
        }

        public void DisableSuggestions()
        {
            Entry.IsTextPredictionEnabled = false;
            Entry.IsSpellCheckEnabled = false;
        }
    }
}
