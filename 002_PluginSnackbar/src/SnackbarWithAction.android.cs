using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using DrawingColor = System.Drawing.Color;

namespace Plugin.Snackbar
{
	/// <summary>
	/// Lays out a weighted text container on the left and a wrap-content container on the right
	/// holding the outlined action button.
	/// </summary>
	public class SnackbarWithAction : BaseSnackbar
	{
        public SnackbarWithAction(Context context) : base(context)
        {
        }
        public SnackbarWithAction(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }
        public SnackbarWithAction(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }
        public SnackbarWithAction(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        #region Methods
        /// <summary>
        /// Applies the style.
        /// </summary>
        public override void ApplyStyle()
        {
            // Only UpdateStyling runs. Container's default spacing and padding are not applied to
            // this view, so ConstructToast sets the layout itself.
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

            //Create the text view container
            Container textContainer = new Container(Context)
            {
                Orientation = Orientation.Vertical,
                Spacing = 0
            };
            textContainer.SetGravity(GravityFlags.CenterVertical);
            // Weight 1 gives the text side whatever width the wrap-content button container leaves
            // over.
            textContainer.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1);
            textContainer.AddView(TextField);

            //Setup the button with preset values
            Button = new Button(Context);

            //The mimimum acceptable width for the actions button
            int minimumWidth = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 64, Context.Resources.DisplayMetrics);

            //We use an outlined border style for the actions button
            Button.SetTextSize(ComplexUnitType.Sp, 16);

            ColorStateList buttonTextColorState = GetColorStateList(DrawingColor.White, DrawingColor.White, DrawingColor.Gray);
            // If no state list is returned, the button keeps its default text colours.
            if (buttonTextColorState != null) Button.SetTextColor(buttonTextColorState);

            DrawingColor enabledFill = DrawingColor.Transparent; DrawingColor enabledPressedFill = DrawingColor.Transparent; DrawingColor disabledFill = DrawingColor.Transparent;
            DrawingColor enabledTextColor = DrawingColor.White; DrawingColor pressTextColor = DrawingColor.Transparent; DrawingColor disabledTextColor = DrawingColor.Gray;

            Drawable enabledDrawable = GetBorderDrawable(Context, enabledFill, 4, enabledTextColor, 2);
            Drawable pressedDrawable = GetBorderDrawable(Context, enabledPressedFill, 4, pressTextColor, 0);
            Drawable disabledDrawable = GetBorderDrawable(Context, disabledFill, 4, disabledTextColor, 2);

            StateListDrawable stateListDrawable = GetStateListDrawable(enabledDrawable, pressedDrawable, disabledDrawable);
            // If no state list is returned, the button keeps its default background.
            if (stateListDrawable != null) Button.Background = stateListDrawable;

            //Get a third of the available width to set a max width for the button drawable
            float maxTextViewWidth = ((Context.Resources.DisplayMetrics.WidthPixels - textContainer.PaddingLeft - textContainer.PaddingRight) / 3);

            //The button text view will fill its parent (the text container) as much as possible. So we should set a restriction on the width to allow the
            //actual container text view to receive an adequate width to display its content. Depending on the implimentation, the max width for the
            //button might be different.
            if (maxTextViewWidth < minimumWidth) maxTextViewWidth = minimumWidth;

            //Set the maximum width of a third of the text container. This means that the text container will take up at least two thirds of the text container. However,
            //since the text view will wrap its content inside, it might occupy a lot less space than two thirds.
            Button.SetMaxWidth((int)maxTextViewWidth);

            //Create the action button container
            Container actionButtonContainer = new Container(Context)
            {
                Orientation = Orientation.Vertical,
                PaddingLeft = 0,
                Spacing = 0
            };
            SetPadding(0, (int)PaddingTop, (int)PaddingRight, (int)PaddingBottom);

            actionButtonContainer.SetGravity(GravityFlags.CenterVertical);
            // Wrap-content keeps this container as wide as the button. The button is capped at a
            // third of the screen width, never below 64 dp. Example: at 1080 px, with the text
            // container's side paddings both reading 20, the cap is (1080 - 20 - 20) / 3 ≈ 346.7,
            // set as 346.
            actionButtonContainer.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
            actionButtonContainer.AddView(Button);

            //Set the orientation to horizontal
            Orientation = Orientation.Horizontal;

            //Wipe out the padding because we need to set our own alignment hierarchy
            SetPadding(0, 0, 0, 0);

            // By now the outer padding has been cleared, so insets come only from the two child
            // containers. A zero spacing rebuilds the divider at zero size, so text and button sit
            // flush.
            Spacing = 0;

            // Add order decides placement in the horizontal layout: text first on the left, button
            // second on the right.
            AddView(textContainer);
            AddView(actionButtonContainer);
        }
        #endregion
    }
}
