/*
 * Runs a flashcard drill over a shuffled word list. Each card shows the original word, flips to
 * the translation, then fades out while the next word fades in, until the list runs out and the
 * page pops itself. A tap, or a repeating 2.5-second timer during autoplay, calls RotateCard,
 * which picks Rotate or FadeAway from _frontShown. _clickHandlerEnabled ignores further steps
 * while an animation runs. Autoplay also speaks each side when both language codes are usable, and
 * the timer pauses when the page disappears and, on iOS, when the app sleeps.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using System.Timers;
using Plugin.Snackbar;
using Plugin.Snackbar.Service;
using ZalnoVex.Helpers;

namespace ZalnoVex
{
	public partial class QuestionsPage : ContentPage
	{
		/// <summary>
		/// Its Elapsed event fires on a thread-pool thread, so the animation methods it reaches
		/// post their UI work through BeginInvokeOnMainThread.
		/// </summary>
		private System.Timers.Timer _timer;
		/// <summary>
		/// True while the original word faces the user; this decides whether the next step flips
		/// the card or fades it out.
		/// </summary>
		private bool _frontShown = true;
		/// <summary>
		/// Cleared when Rotate or FadeAway starts and set again when its animation ends, so taps or
		/// ticks in between do nothing.
		/// </summary>
		private bool _clickHandlerEnabled = true;
		private List<Word> _words;
		/// <summary>
		/// Index of the next word to show; GetNextWord reads it and then increments it.
		/// </summary>
		private int _currentListIndex;
		private string _fromLanguageISOCode;
		private string _toLanguageISOCode;
		private bool _isAutoPlaying;
		private Word _word;
		public ICommand PlaySoundCommand
		{
			get
			{
				return new Command(ExecutePlaySound);
			}
		}

		public Word Word {
			get
			{
				return _word;
			}
			set
			{
				// The value must not be null, because its fields are read right after the
				// assignment.
				if(_word != value)
				{
					_word = value;

					// These setters write the same values back into _word, but they also raise
					// change notifications for the bound labels.
					OriginalWord = _word.OriginalWord;
					TranslatedWord = _word.TranslatedWord;

					OnPropertyChanged();
				}
			}
		}

		public string OriginalWord {
			// Reads straight from _word, so Word must be set before any binding or speech reads
			// it; the constructor's GetNextWord call does that.
			get { return _word.OriginalWord; }
			set
			{
				_word.OriginalWord = value;
				OnPropertyChanged();
			}
		}

		public string TranslatedWord {
			get { return _word.TranslatedWord; }
			set
			{
				_word.TranslatedWord = value;
				OnPropertyChanged();
			}
		}

		public bool PlayButtonHidden
		{
			get
			{
				// When this is true, the play button is hidden and autoplay skips speech in both
				// directions.
				if(string.IsNullOrEmpty(_fromLanguageISOCode) ||
				   string.IsNullOrEmpty(_toLanguageISOCode) ||
				   _fromLanguageISOCode.Equals(LanguageISOHelper.AnotherLanguageKey) ||
				   _toLanguageISOCode.Equals(LanguageISOHelper.AnotherLanguageKey))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public QuestionsPage(List<Word> words, string fromLanguageISOCode, string toLanguageISOCode)
		{
			InitializeComponent();
			CheckIfFullVersionIsPurchased();

			AddExtraPaddingForNotch();

			_words = words;
			_fromLanguageISOCode = fromLanguageISOCode;
			_toLanguageISOCode = toLanguageISOCode;


			// AutoReset makes it tick every 2500 ms once started; it only starts when autoplay is
			// on.
			_timer = new System.Timers.Timer(2500) { AutoReset = true };

			if(PlayButtonHidden)
			{
				playButton.IsVisible = false;
				// With the play button gone, the card holder also takes over its row.
				Grid.SetRowSpan(gridCardHolder, 2);
			}

			_words.Shuffle<Word>();

			// Loads the first word before BindingContext is set; with an empty list this goes
			// straight to ShowResultpage.
			GetNextWord();

			Device.BeginInvokeOnMainThread(() =>
				{
					// The back face starts edge-on at -90 degrees so that Rotate can swing it to
					// 0.
					_frameCardBack.RotateYTo(-90, 0);
					ResetLabels();
				});

			BindingContext = this;

			ChangeUIBehaviorBasedOnDeviceType();
		}

		/// <summary>
		/// On notched devices, the bottom margin goes to the ad view while ads are shown, and
		/// otherwise to the switch layout. Like the purchase check, it runs without the constructor
		/// waiting for it.
		/// </summary>
		private async void AddExtraPaddingForNotch()
		{
			var deviceAndAppInformation = DependencyService.Get<IDeviceAndAppInformation>();

			if(deviceAndAppInformation.HasNotch)
			{
				bool fullVersionHasBeenPurchased = await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased();

				if(!fullVersionHasBeenPurchased)
				{
					adView.Margin = new Thickness(0, 0, 0, 20);
				}
				else
				{
					layoutSwitch.Margin = new Thickness(0, 0, 0, 20);
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			if(_isAutoPlaying)
			{
				// Resumes without an immediate flip, so the first step comes one tick (2.5 s)
				// later.
				StartListeningToTimer(false);
			}
			if(DeviceTypeHelper.IsIos)
			{
				// These subscriptions are removed in OnDisappearing, so sleep and resume only
				// affect the timer while the page is on screen.
				MessagingCenter.Subscribe<App>(this, "OnSleep", OnSleepMessageReceived);
				MessagingCenter.Subscribe<App>(this, "OnResume", OnResumeMessageReceived);
			}

			AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, "QuestionsPage");
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			StopListeningToTimer();
			if(DeviceTypeHelper.IsIos)
			{
				MessagingCenter.Unsubscribe<App>(this, "OnSleep");
				MessagingCenter.Unsubscribe<App>(this, "OnResume");
			}
		}

		private void OnSleepMessageReceived(App obj)
		{
			StopListeningToTimer();
		}

		private void OnResumeMessageReceived(App obj)
		{
			if(_isAutoPlaying)
			{
				StartListeningToTimer(false);
			}
		}

		private Task StartListeningToTimer(bool rotateImmediately = true)
		{
			if(rotateImmediately)
			{
				RotateCard();
			}
			if(_timer != null)
			{
				// Removing the handler before adding it means repeated starts never attach it
				// twice, which would run two steps per tick.
				_timer.Elapsed -= OnTimerElapsed;
				_timer.Elapsed += OnTimerElapsed;
				_timer.Start();
			}

			DeviceDisplay.KeepScreenOn = true;
			return Task.CompletedTask;
		}

		private Task StopListeningToTimer()
		{
			if(_timer != null)
			{
				_timer.Elapsed -= OnTimerElapsed;
				_timer.Stop();
			}

			DeviceDisplay.KeepScreenOn = false;
			return Task.CompletedTask;
		}

		private void OnTimerElapsed(object sender, ElapsedEventArgs e)
		{
			RotateCard();
		}

		/// <summary>
		/// Turning autoplay on steps the card at once and then starts the timer.
		/// </summary>
		private void OnAutoPlayToggled(object sender, ToggledEventArgs toggledEventArgs)
		{
			_isAutoPlaying = toggledEventArgs.Value;
			if(_isAutoPlaying)
			{
				StartListeningToTimer(true);
			}
			else
			{
				StopListeningToTimer();
			}
		}

		private async void RotateCard(object sender, EventArgs e)
		{
			// Manual taps are refused during autoplay, so they can't interleave with timer steps.
			if(_isAutoPlaying)
			{
				await SnackbarService.ShowSnackbar("Tapping on card is disabled while autoplay is enabled", Color.Red, Color.White);
			}
			else
			{
				RotateCard();
			}
		}

		private async void ExecutePlaySound(object obj)
		{
			// Speaks the side that is currently up, each in its own language.
			if(_frontShown)
			{
				await Speak(OriginalWord, _fromLanguageISOCode);
			}
			else
			{
				await Speak(TranslatedWord, _toLanguageISOCode);
			}
		}

		/// <summary>
		/// If an animation is still in flight, the call does nothing, so a tick that lands
		/// mid-animation is simply dropped.
		/// </summary>
		private void RotateCard()
		{
			if(_frontShown)
			{
				if(_clickHandlerEnabled)
					Rotate();
			}
			else
			{
				if(_clickHandlerEnabled)
					FadeAway();

			}
		}

		private void ChangeUIBehaviorBasedOnDeviceType()
		{
			if(Device.Idiom == TargetIdiom.Tablet)
			{
				labelAnswer.FontSize = 40;
				labelQuestion.FontSize = 40;

				gridCardHolder.Padding = 60;
			}
		}

		private async void CheckIfFullVersionIsPurchased()
		{
			if(await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
			{
				rootLayout.Children.Remove(adView);
			}
		}

		/// <summary>
		/// Example with 3 words: calls one to three show words 0–2 and return true; the fourth
		/// finds 3 &gt; 3 false, leaves the page and returns false.
		/// </summary>
		private bool GetNextWord()
		{
			if(_words.Count > _currentListIndex)
			{
				Word = _words[_currentListIndex];

				OriginalWord = _word.OriginalWord;
				TranslatedWord = _word.TranslatedWord;

				_currentListIndex++;
				return true;
			}
			ShowResultpage();
			return false;
		}

		/// <summary>
		/// The front turns to 90 degrees over 400 ms, then the back turns from -90 to 0 over 400
		/// ms; input resumes after about 800 ms. Speech is started without being awaited.
		/// </summary>
		public void Rotate()
		{
			_clickHandlerEnabled = false;

			Device.BeginInvokeOnMainThread(async () =>
				{
					// hide
					_frameCardFront.RotateYTo(90, 400, Easing.Linear);

					await Task.Delay(400);

					// show
					_frameCardBack.RotateYTo(0, 400, Easing.Linear);

					await Task.Delay(400);

					_frameCardFront.IsVisible = false;
					_frameCardBack.IsVisible = true;

					_frontShown = false;

					_clickHandlerEnabled = true;

					if(!PlayButtonHidden && _isAutoPlaying)
						Speak(TranslatedWord, _toLanguageISOCode);
				});
		}

		/// <summary>
		/// The hidden front shrinks in 1 ms and the back over 500 ms. When no word remains,
		/// _clickHandlerEnabled stays false, so no further steps run while the page closes.
		/// </summary>
		public void FadeAway()
		{
			_clickHandlerEnabled = false;

			Device.BeginInvokeOnMainThread(async () =>
				{
					// hide
					_frameCardFront.ScaleTo(0, 1);
					_frameCardBack.ScaleTo(0, 500, Easing.Linear);

					await Task.Delay(500);

					if(Device.RuntimePlatform == Device.iOS)
					{
						labelQuestion.IsVisible = false;
						labelAnswer.IsVisible = false;
					}

					if(GetNextWord())
					{
						RotateBack();
						FadeIn();
					}
				});
		}

		/// <summary>
		/// The 1 ms rotations reset the card's orientation while it is still scaled to zero, so the
		/// reset isn't seen.
		/// </summary>
		public void RotateBack()
		{
			Device.BeginInvokeOnMainThread(async () =>
				{
					_frameCardFront.IsVisible = true;
					_frameCardBack.IsVisible = true;

					ResetLabels();

					// hide
					_frameCardBack.RotateYTo(-90, 1, Easing.Linear);

					// show
					_frameCardFront.RotateYTo(0, 1, Easing.Linear);

					await Task.Delay(50);

					_frontShown = true;
				});
		}

		/// <summary>
		/// The front grows over 500 ms; the back is then restored to full scale while it is still
		/// edge-on at -90 degrees.
		/// </summary>
		public void FadeIn()
		{
			Device.BeginInvokeOnMainThread(async () =>
				{
					ResetLabels();

					_frameCardFront.ScaleTo(1, 500, Easing.Linear);

					await Task.Delay(500);

					// show
					_frameCardBack.ScaleTo(1, 1);

					await Task.Delay(50);

					_clickHandlerEnabled = true;

					if(!PlayButtonHidden && _isAutoPlaying)
						Speak(OriginalWord, _fromLanguageISOCode);
				});
		}

		/// <summary>
		/// Errors from the locale lookup or from speech are logged to analytics and swallowed, so
		/// callers never see an exception.
		/// </summary>
		private async Task Speak(string text, string languageISOCode)
		{
			try
			{
				Locale locale = await LanguageISOHelper.GetLocaleForISOLanguageCode(languageISOCode);

				var settings = new SpeechOptions()
				{
					Volume = 1,
					Pitch = 0.70f,
					Locale = locale
				};

				await TextToSpeech.SpeakAsync(text, settings);
			}
			catch(Exception exception)
			{
				AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryException, exception.ToString());
			}
		}

		private async void ResetLabels()
		{
			// Only iOS hides the labels and shows them again 10 ms later; on other platforms this
			// does nothing.
			if(Device.RuntimePlatform == Device.iOS)
			{
				Device.BeginInvokeOnMainThread(() =>
					{
						labelAnswer.IsVisible = false;
						labelQuestion.IsVisible = false;
					});
				await Task.Delay(10);
				Device.BeginInvokeOnMainThread(() =>
					{
						labelAnswer.IsVisible = true;
						labelQuestion.IsVisible = true;
					});
			}
		}

		private async void ShowResultpage()
		{
			// The page is popped first; after 200 ms the "Finished" snackbar appears and the
			// rating prompt may follow.
			await DependencyService.Get<NavigationService>().PopCurrentPage();
			await Task.Delay(200);

			await SnackbarService.ShowSnackbar("Finished", AppConfigConstants.AppTheme.ColorBaseColor1, Color.White, SnackbarPosition.Bottom);

			ShowRatingPopup();
		}

		private async void ShowRatingPopup()
		{
			if(!RatingHelper.ShouldShowRatingDialog)
			{
				return;
			}

			var deviceAndAppInformation = DependencyService.Get<IDeviceAndAppInformation>();

			// From iOS 10.3, the native rating request is made without asking; otherwise a dialog
			// asks first. Either way the deferral is recorded, so the helper decides when to ask
			// again.
			if(deviceAndAppInformation.IsIos10point3OrHigher)
			{
				DependencyService.Get<IOpenNativeWebBrowser>().RequestAppRating();
				RatingHelper.UserDoesNotWantToRateForNow();
			}
			else
			{
				bool showRatingPopup = await DependencyService.Get<MessageVisualizerService>().ShowMessage("Rate app", "Would you mind taking a moment to rate this app? It won't take more than one minute. Thank you very much!", "Rate", "I don't want to rate");

				if(showRatingPopup)
				{
					DependencyService.Get<IOpenNativeWebBrowser>().RequestAppRating();
				}

				RatingHelper.UserDoesNotWantToRateForNow();
			}
		}
	}
}
