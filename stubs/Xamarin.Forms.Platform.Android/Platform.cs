// Stand-in for Xamarin.Forms' Android platform: FormsAppCompatActivity loads the app and follows its
// lifecycle; the platform shows the main page and the modal pages, puts alerts on the screen until
// they are answered, hands the hardware back button to the pages, and gives every shown element
// IsPlatformEnabled and, where its type has a registered renderer, that renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private Xamarin.Forms.Application _application;
        private Platform _platform;
        private bool _started;
        private bool _paused;

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
            _platform = new Platform(this);
            application.NavigationProxy.Inner = _platform;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                    _platform.SetPage(application.MainPage);
            };
            if (application.MainPage != null)
                _platform.SetPage(application.MainPage);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_started)
                return;
            _started = true;
            _application?.SendStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_paused)
                return;
            _paused = false;
            _application?.SendResume();
        }

        public override void OnBackPressed()
        {
            if (_platform != null && _platform.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }

    public class Platform : INavigation
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> _renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private static readonly ConditionalWeakTable<Cell, AView> _cells = new ConditionalWeakTable<Cell, AView>();
        private readonly Context _context;
        private readonly List<Page> _modals = new List<Page>();
        private readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        private Page _root;

        internal Platform(Context context)
        {
            _context = context;
            Current = this;
            // Alerts are only collected here and nothing is drawn, unlike Xamarin.Forms, which
            // shows a native dialog; each one stays in Alerts until AnswerAlert answers it.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (sender, arguments) => _alerts.Add(arguments));
        }

        /// <summary>
        /// The platform of the running app.
        /// </summary>
        public static Platform Current { get; private set; }

        /// <summary>
        /// The page on the screen: the top modal page, else the main page.
        /// </summary>
        public Page ShownPage => _modals.LastOrDefault() ?? _root;

        /// <summary>
        /// The alerts on the screen, the front-most last.
        /// </summary>
        public IReadOnlyList<AlertArguments> Alerts => _alerts;

        public IReadOnlyList<Page> ModalStack => _modals;

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return _renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        /// <summary>
        /// The native row that a cell's registered cell renderer made, or null.
        /// </summary>
        public static AView GetCellView(Cell cell)
        {
            return _cells.TryGetValue(cell, out var view) ? view : null;
        }

        /// <summary>
        /// Answers an alert with one of its buttons: true for accept, false for cancel.
        /// </summary>
        public void AnswerAlert(AlertArguments alert, bool accept)
        {
            _alerts.Remove(alert);
            alert.SetResult(accept);
        }

        /// <summary>
        /// Makes the element and what it shows ready for the screen.
        /// </summary>
        public void Realize(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
                if (!_renderers.TryGetValue(visual, out _))
                {
                    var type = Registrar.Registered.GetHandlerType(visual.GetType());
                    if (type == null && visual is NavigationPage)
                        type = typeof(AppCompat.NavigationPageRenderer);
                    if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                    {
                        var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, _context);
                        _renderers.Add(visual, renderer);
                        renderer.SetElement(visual);
                    }
                }
            }
            if (element is Cell cell && !_cells.TryGetValue(cell, out _))
            {
                var type = Registrar.Registered.GetHandlerType(cell.GetType());
                if (type != null && typeof(CellRenderer).IsAssignableFrom(type))
                    _cells.Add(cell, ((CellRenderer)Activator.CreateInstance(type)).GetCell(cell, null, null, _context));
            }
            if (element is ListView list)
            {
                foreach (var item in list.TemplatedItems)
                    Realize(item);
            }
            foreach (var child in element.LogicalChildren.ToList())
                Realize(child);
        }

        internal void SetPage(Page page)
        {
            var previous = _root;
            _root = page;
            previous?.SendDisappearing();
            Realize(page);
            page.SendAppearing();
        }

        /// <summary>
        /// The back button: a modal page is closed unless it handles it, else the main page gets it.
        /// </summary>
        internal bool SendBackButtonPressed()
        {
            if (_modals.Count > 0)
            {
                if (!_modals[_modals.Count - 1].SendBackButtonPressed())
                    PopModalAsync();
                return true;
            }
            return _root?.SendBackButtonPressed() ?? false;
        }

        public Task PushModalAsync(Page modal)
        {
            return PushModalAsync(modal, true);
        }

        /// <summary>
        /// The animated flag is ignored in this stub, and the modal shows at once, unlike
        /// Xamarin.Forms, which animates it when animated is true.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            ShownPage?.SendDisappearing();
            _modals.Add(modal);
            Realize(modal);
            modal.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        /// <summary>
        /// Here too, animated is ignored and the modal leaves at once.
        /// </summary>
        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = _modals.LastOrDefault();
            if (modal == null)
                return Task.FromResult<Page>(null);
            modal.SendDisappearing();
            _modals.Remove(modal);
            ShownPage?.SendAppearing();
            return Task.FromResult(modal);
        }

        public void InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PushAsync(Page root)
        {
            return PushAsync(root, true);
        }

        public Task PushAsync(Page root, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public void RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }
    }
}
