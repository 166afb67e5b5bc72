/*
 * A tappable sound button built from a SoundButtonViewModel. The constructor copies the view
 * model's values into bindable properties and makes the view its own binding context. A tap
 * shrinks the image, plays the named sound through the IAudio dependency service, broadcasts
 * "SoundPlayed" and logs the tap, then restores the image's scale. A flag makes taps that arrive
 * during this sequence be ignored. A long press sends a ButtonModel under the message name taken
 * from the view model. Errors in the main step of either handler are logged through Firebase
 * instead of propagating.
 */
using Reskin.Soundboard.Core.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Reskin.Soundboard.Core.Services.Audio;
using Reskin.Soundboard.Core.ViewModels;

namespace Reskin.Soundboard.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SoundButtonView : ContentView
	{
		public string Caption
		{
			get => (string) GetValue(CaptionBindingProperty);
			set => SetValue(CaptionBindingProperty, value);
		}

		public string ImageName
		{
			get => (string) GetValue(ImageNameBindingProperty);
			set => SetValue(ImageNameBindingProperty, value);
		}

		public string SoundName
		{
			get => (string) GetValue(SoundNameBindingProperty);
			set => SetValue(SoundNameBindingProperty, value);
		}

		public string ButtonId
		{
			get => (string) GetValue(ButtonIdBindingProperty);
			set => SetValue(ButtonIdBindingProperty, value);
		}

		public double ImageScale
		{
			get => (double) GetValue(ImageScaleBindingProperty);
			set => SetValue(ImageScaleBindingProperty, value);
		}

		
		private static readonly BindableProperty CaptionBindingProperty = BindableProperty.Create<SoundButtonView, string>(p =>
			p.Caption, string.Empty,
			BindingMode.OneWay,
			validateValue: null,
			propertyChanged: null,
			propertyChanging: null,
			coerceValue: null,
			defaultValueCreator: null);


		private static readonly BindableProperty ImageNameBindingProperty = BindableProperty.Create<SoundButtonView, string>(p => p.ImageName,
			string.Empty,
			BindingMode.OneWay,
			null,
			null, null, null, null);


		private static readonly BindableProperty SoundNameBindingProperty = BindableProperty.Create<SoundButtonView, string>(p => p.SoundName,
			string.Empty,
			BindingMode.OneWay,
			null,
			null, null, null, null);

		private static readonly BindableProperty ButtonIdBindingProperty =
			BindableProperty.Create<SoundButtonView, string>(p => p.ButtonId, string.Empty, BindingMode.OneWay);


		/// <summary>
		/// Defaults to 1, so with no scale set the image rests at normal size and a tap shrinks it
		/// to 0.85.
		/// </summary>
		private static readonly BindableProperty ImageScaleBindingProperty = BindableProperty.Create<SoundButtonView, double>(p => p.ImageScale,
			1d,
			BindingMode.OneWay,
			null,
			null, null, null, null);

		private string _longPressedMessage;
		/// <summary>
		/// Cleared while a tap's animation and playback run; taps arriving meanwhile are dropped,
		/// not queued.
		/// </summary>
		private bool _canTap = true;

		public SoundButtonView(SoundButtonViewModel soundButtonViewModel)
		{
			Caption = soundButtonViewModel.Caption;
			SoundName = soundButtonViewModel.SoundName;
			ImageName = soundButtonViewModel.ImageName;
			ImageScale = soundButtonViewModel.Scale;
			ButtonId = soundButtonViewModel.Id;
			_longPressedMessage = soundButtonViewModel.LongPressedMessage;
			// XAML bindings resolve against this view's own bindable properties rather than the
			// view model.
			BindingContext = this;
			InitializeComponent();
		}

		private async void Tapped(object sender)
		{
			if (_canTap)
			{
				try
				{
					_canTap = false;
					// Example: with ImageScale 1.2 the image shrinks to 1.02 over 50 ms before the
					// sound starts.
					await myImage.ScaleTo(ImageScale * .85, 50, Easing.CubicOut);
					PlaySound();
				}
				catch (Exception ex)
				{
					Services.Firebase.Firebase.LogError(new Exception("Butona basıldığında bir hata oluştu." + Environment.NewLine, ex));
				}
				finally
				{
					// Runs even when playback throws, so the image returns to ImageScale and
					// tapping is re-enabled.
					await myImage.ScaleTo(ImageScale, 75, Easing.CubicIn);
					_canTap = true;
				}
			}
		}

		private void LongPressed(object sender)
		{
			try
			{
				// ImageName and Category are left at their defaults in the sent model.
				MessagingCenter.Send(this, _longPressedMessage, new ButtonModel
				{
					Id = ButtonId,
					Caption = Caption,
					SoundName = SoundName
				});
			}
			catch (Exception ex)
			{
				Services.Firebase.Firebase.LogError(new Exception("Butona basılı tutulduğunda bir hata oluştu." + Environment.NewLine, ex));
			}
		}

		private void PlaySound()
		{
			DependencyService.Get<IAudio>().PlaySound(SoundName);
			// Sent without a payload, so subscribers learn only that some button played.
			MessagingCenter.Send(this, "SoundPlayed");
			Services.Firebase.Firebase.LogEvent(SoundName, "Tap", ButtonId);
		}
	}
}
