// Stand-in for the renderer base classes of Xamarin.Forms on Android: each keeps its element, raises
// OnElementChanged and OnElementPropertyChanged, and creates a stand-in native control for it.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidX.Fragment.App;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : FrameLayout, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        private static VisualElement _focused;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
                oldElement.FocusChangeRequested -= OnFocusChangeRequested;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
                Element.FocusChangeRequested += OnFocusChangeRequested;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        /// <summary>
        /// One element has the focus at a time; focusing another takes it away.
        /// </summary>
        private static void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var element = (VisualElement)sender;
            if (e.Focus && _focused != null && _focused != element)
                ((IElementController)_focused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            _focused = e.Focus ? element : null;
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
            e.Result = true;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl()
        {
            return default(TNativeView);
        }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// Shows the frame's background colour as a drawable of its own.
    /// </summary>
    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Colour and corner radius are set once; border and shadow are not drawn, and later
        /// changes do not reach the drawable in this stub.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            var background = new GradientDrawable();
            background.SetColor(e.NewElement.BackgroundColor.ToAndroid());
            background.SetCornerRadius(e.NewElement.CornerRadius);
            Background = background;
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only Text reaches the TextView in this stub; Xamarin.Forms' renderer also carries over
        /// colour, font and alignment.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new TextView(Context));
            Control.Text = e.NewElement?.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName)
                Control.Text = Element.Text;
        }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new FormsEditText(Context));
            Control.Text = e.NewElement?.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.TextProperty.PropertyName)
                Control.Text = Element.Text;
            else if (e.PropertyName == VisualElement.IsFocusedProperty.PropertyName && Element.IsFocused)
                Control.RequestFocus();
            else if (e.PropertyName == VisualElement.IsFocusedProperty.PropertyName)
                Control.ClearFocus();
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The SearchView gets no text or placeholder from the SearchBar in this stub, unlike
        /// Xamarin.Forms' renderer.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new SearchView(Context));
        }
    }

    public class CellRenderer : IRegisterable
    {
        /// <summary>
        /// The native row for a cell; the renderer follows the cell's property changes.
        /// </summary>
        public AView GetCell(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            item.PropertyChanged -= OnCellPropertyChanged;
            item.PropertyChanged += OnCellPropertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            return new LinearLayout(context);
        }

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
        }
    }

    /// <summary>
    /// A row with the cell's text over its detail.
    /// </summary>
    public class TextCellRenderer : CellRenderer
    {
        /// <summary>
        /// The row's texts are set once, and later Text or Detail changes do not reach it here,
        /// unlike Xamarin.Forms' TextCellRenderer.
        /// </summary>
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var cell = (TextCell)item;
            var row = new LinearLayout(context) { Orientation = Orientation.Vertical };
            row.AddView(new TextView(context) { Text = cell.Text });
            row.AddView(new TextView(context) { Text = cell.Detail });
            return row;
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>
    /// Shows a navigation page's pages: a push or a pop swaps the shown page in a fragment
    /// transaction, with the page transition that SetupPageTransition sets.
    /// </summary>
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The transaction of the last push or pop.
        /// </summary>
        public FragmentTransaction LastTransaction { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.PushRequested -= OnPushed;
                e.OldElement.PopRequested -= OnPopped;
            }
            if (e.NewElement != null)
            {
                e.NewElement.PushRequested += OnPushed;
                e.NewElement.PopRequested += OnPopped;
            }
        }

        /// <summary>
        /// The pushed page is on the stack already; the one below it leaves.
        /// </summary>
        protected virtual Task<bool> OnPushAsync(Page view, bool animated)
        {
            var stack = Element.Navigation.NavigationStack;
            return SwitchContentAsync(stack[stack.Count - 2], view, animated, true);
        }

        protected virtual Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            var stack = Element.Navigation.NavigationStack;
            return SwitchContentAsync(page, stack[stack.Count - 2], animated, false);
        }

        protected virtual void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
        }

        private void OnPushed(object sender, NavigationRequestedEventArgs e)
        {
            e.Task = OnPushAsync(e.Page, e.Animated);
        }

        private void OnPopped(object sender, NavigationRequestedEventArgs e)
        {
            e.Task = OnPopViewAsync(e.Page, e.Animated);
        }

        private Task<bool> SwitchContentAsync(Page leaving, Page showing, bool animated, bool isPush)
        {
            // No fragment is shown or committed in this stub; the transaction only records what
            // SetupPageTransition sets, unlike Xamarin.Forms, which commits it through the
            // fragment manager.
            var transaction = new FragmentTransaction();
            if (animated)
                SetupPageTransition(transaction, isPush);
            LastTransaction = transaction;
            leaving?.SendDisappearing();
            Platform.Current.Realize(showing);
            showing.SendAppearing();
            return Task.FromResult(true);
        }
    }
}
