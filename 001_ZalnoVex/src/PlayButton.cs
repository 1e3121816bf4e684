/*
 * A bindable holder for a play button. ButtonImageSource is shown through an inner Image bound to
 * this view, and Command is only stored here; nothing in this class runs it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Shows the play image; on Android its renderer swaps the image on touch and runs Command.
    /// </summary>
    public class PlayButton : ContentView
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PlayButton), null);

        /// <summary>
        /// The default is a single ImageSource, created once and shared by every PlayButton, which
        /// shows the play image until another source is set.
        /// </summary>
        public static readonly BindableProperty ButtonImageSourceProperty =
            BindableProperty.Create(nameof(ButtonImageSource), typeof(ImageSource), typeof(PlayButton), ImageSource.FromFile("play.png"));

        public PlayButton()
        {
            var image = new Image { Aspect = Aspect.AspectFit };
            // Bound with this view as source, so a new ButtonImageSource changes the picture at
            // once.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ButtonImageSource), source: this));
            Content = image;
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public ImageSource ButtonImageSource
        {
            get { return (ImageSource)GetValue(ButtonImageSourceProperty); }
            set { SetValue(ButtonImageSourceProperty, value); }
        }
    }
}
