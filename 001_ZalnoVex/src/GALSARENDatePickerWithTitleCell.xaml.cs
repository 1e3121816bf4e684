/*
 * A title cell exposing a bindable Date that, when tapped, gives focus to its date picker.
 */
using System;

using Xamarin.Forms;

namespace ZalnoVex
{
    public partial class GALSARENDatePickerWithTitleCell : GALSARENBaseTitleViewCell
    {

        /// <summary>
        /// Binds two-way by default, so a bound source property is updated when Date changes;
        /// unset, it holds new DateTime(), the minimum DateTime value.
        /// </summary>
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create("Date", typeof(DateTime), typeof(GALSARENDatePickerWithTitleCell), new DateTime(), BindingMode.TwoWay);

        public DateTime Date
        {
            set { SetValue(DateProperty, value); }
            get { return (DateTime)GetValue(DateProperty); }
        }


        public GALSARENDatePickerWithTitleCell() : base()
        {
            InitializeComponent();

            Tapped += (sender, e) =>
            {
                _datePicker.Focus();
            };
        }
    }
}
