/*
 * Defines the plain snackbar: one text view of size 16, stacked vertically with 20 padding on each
 * side and added as the only child, styled with a gray background, white text and corner radius 6.
 * ApplyStyle and UpdateStyling both lead to those three style values, so the look is set in one
 * place.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using DrawingColor = System.Drawing.Color;

namespace Plugin.Snackbar
{
	public class Snackbar : BaseSnackbar
	{
        public Snackbar(Context context) : base(context)
        {
        }
        public Snackbar(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }
        public Snackbar(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }
        public Snackbar(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        #region Methods
        /// <summary>
        /// Applies the style.
        /// </summary>
        public override void ApplyStyle()
        {
            // Replaces the inherited ApplyStyle body, so only the color and radius styling runs,
            // and padding and orientation come from ConstructToast.
            UpdateStyling();
        }
        /// <summary>
        /// Updates the styling.
        /// </summary>
        protected override void UpdateStyling()
        {
            BackgroundColor = DrawingColor.Gray;

            TextColor = DrawingColor.White;

            CornerRadius = 6;
        }
        /// <summary>
        /// Constructs the toast.
        /// </summary>
        protected override void ConstructToast()
        {
            //Setup the text view with preset values
            TextField = new TextView(Context)
            {
                TextSize = 16
            };

            ViewOrientation = ViewOrientation.Vertical;

            PaddingTop = 20;
            PaddingRight = 20;
            PaddingBottom = 20;
            PaddingLeft = 20;

            AddView(TextField);
        }
        #endregion
    }
}
