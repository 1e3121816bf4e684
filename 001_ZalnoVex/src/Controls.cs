using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Labels in the Roboto fonts; the Android renderers set the font.
    /// </summary>
    public class LabelRegularFont : Label
    {
    }

    public class LabelBoldFont : Label
    {
    }

    public class LabelItalicFont : Label
    {
    }

    /// <summary>
    /// The card sides of card flipping mode; the Android renderers give them their backgrounds.
    /// </summary>
    public class FrontCardFrame : Frame
    {
    }

    public class BackCardFrame : Frame
    {
    }

    /// <summary>
    /// A list row with a text over its detail.
    /// </summary>
    public class GALSARENDetailViewCell : TextCell
    {
    }

    /// <summary>
    /// Base of the cells that show a title.
    /// </summary>
    public class GALSARENBaseTitleViewCell : ViewCell
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(GALSARENBaseTitleViewCell), null);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
