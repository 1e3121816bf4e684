/*
 * Declares the bar contract that SnackbarService drives, plus the layout orientation and
 * top-or-bottom position enums.
 */
using System;
using System.Threading.Tasks;

namespace Plugin.Snackbar
{
    public enum ViewOrientation
    {
        Vertical,
        Horizontal
    }

    public enum SnackbarPosition
    {
        Top,
        Bottom
    }

    /// <summary>
    /// BaseSnackbar completes Hide and FadeAway only after animating, while Show returns at once.
    /// </summary>
    public interface ISnackbar
    {
        System.Drawing.Color BackgroundColor { get; set; }
        System.Drawing.Color TextColor { get; set; }
        System.Drawing.Color ButtonTintColor { get; set; }
        
        float CornerRadius { get; set; }
        
        SnackbarPosition Position { get; set; }

        Func<Task> ButtonClicked { get; set; }

        string BodyText { get; set; }
        string ActionText { get; set; }

        Task Show();
        Task Hide();
        Task FadeAway();
    }
}
