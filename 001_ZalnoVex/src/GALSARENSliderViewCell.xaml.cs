/*
 * Exposes a bindable double Value on a titled base cell, with its layout loaded from compiled XAML
 * when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoVex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GALSARENSliderViewCell : GALSARENBaseTitleViewCell
	{
		/// <summary>
		/// Defaults to 0.0 and binds two-way unless told otherwise, so changes to Value reach the
		/// bound source.
		/// </summary>
		public static readonly BindableProperty ValueProperty = BindableProperty.Create(
			"Value", 
			typeof(double), 
			typeof(GALSARENSliderViewCell), 
			0.0, 
			BindingMode.TwoWay, 
			null);

		public double Value
		{
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public GALSARENSliderViewCell()
		{
			InitializeComponent();
		}
	}
}
