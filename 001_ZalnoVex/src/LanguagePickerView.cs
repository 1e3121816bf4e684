/*
 * A labelled picker for choosing one language name from a list. Value and the picker's selection
 * follow each other: setting Value selects the item, and choosing an item sets Value, which flows
 * back through its TwoWay binding. When Items is replaced, ShowItems saves Value before attaching
 * the new list and selects it again afterwards.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// A bold title over a picker of languages. Value is the chosen item, kept when the items
    /// arrive after it.
    /// </summary>
    public class LanguagePickerView : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(LanguagePickerView), null);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(LanguagePickerView), null);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(LanguagePickerView), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((LanguagePickerView)bindable)._picker.SelectedItem = newValue);

        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList<string>), typeof(LanguagePickerView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((LanguagePickerView)bindable).ShowItems());

        readonly Picker _picker = new Picker { FontSize = 14 };

        public LanguagePickerView()
        {
            var title = new LabelBoldFont { FontSize = 14, TextColor = Color.Black };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            _picker.SetBinding(Picker.TitleProperty, new Binding(nameof(Placeholder), source: this));
            // Runs both when the user picks an item and when the selection is set in code. Setting
            // Value to the string it already holds raises no new change, so the two updates do not
            // loop. A null selection leaves Value untouched, so a Value set before the items
            // arrive survives.
            _picker.SelectedIndexChanged += (sender, e) =>
            {
                if (_picker.SelectedItem != null)
                {
                    Value = (string)_picker.SelectedItem;
                }
            };
            Content = new StackLayout { Padding = new Thickness(15, 7), Spacing = 3, BackgroundColor = Color.White, Children = { title, _picker } };
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public IList<string> Items
        {
            get { return (IList<string>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Example: an edited subject sets Value to "Dutch" before the language list loads; when
        /// Items arrives, "Dutch" is read first, the list is attached, and "Dutch" is selected
        /// again.
        /// </summary>
        void ShowItems()
        {
            var value = Value;
            // The cast needs Items to also implement the non-generic IList, as List<string> does.
            _picker.ItemsSource = (System.Collections.IList)Items;
            _picker.SelectedItem = value;
        }
    }
}
