using Xamarin.Forms;

namespace ZalnoVex
{
    public static class AppConfigConstants
    {
        /// <summary>
        /// ColorBaseColor1 colours the bars and button holders, ColorBaseColor2 the tab strip and
        /// the card front, ColorBaseColor3 the gradient end and the card back.
        /// </summary>
        public static class AppTheme
        {
            public static Color ColorBaseColor1 { get; } = Color.FromHex("#1565C0");
            public static Color ColorBaseColor2 { get; } = Color.FromHex("#42A5F5");
            public static Color ColorBaseColor3 { get; } = Color.FromHex("#BBDEFB");
        }
    }
}
