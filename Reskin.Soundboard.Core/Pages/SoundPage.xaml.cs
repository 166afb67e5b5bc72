/*
 * Builds a Xamarin.Forms page that shows the sound buttons of one category, with a banner ad that
 * is hidden once ad removal has been bought. Assigning Category drives the page: it sets the
 * localized title, extends the long-press message key with the category name, subscribes to that
 * key and rebuilds the button grid. Every button view model gets the same key, so a long press on
 * one of these buttons reaches this page's handler. The handler offers favourites, or, on Android
 * after a storage permission check, setting the sound as ringtone, alarm or notification.
 */
using Reskin.Soundboard.Core.Component;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Enums;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Model;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Services.Permissions;
using Reskin.Soundboard.Core.Services.Ringtone;
using Reskin.Soundboard.Core.ViewModels;
using Reskin.Soundboard.Core.Views;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoundPage : BaseContentPage
    {
        /// <summary>
        /// Starts as a bare prefix. Each assignment to Category appends the category name, so the
        /// key is the prefix plus exactly one name only if Category is set once. Setting Funny and
        /// then Horror gives "ButtonHeldFunnyHorror", and the earlier subscription stays under
        /// "ButtonHeldFunny".
        /// </summary>
        private string _longPressedMessage = "ButtonHeld";

        /// <summary>
        /// Defaults to All. The side effects live in the CLR setter, so a value pushed through a
        /// binding calls SetValue directly and changes no title, subscription or grid.
        /// </summary>
        private static readonly BindableProperty CategoryProperty =
            BindableProperty.Create<SoundPage, SoundCategoryEnum>(
                p => p.Category, SoundCategoryEnum.All, BindingMode.OneWay);
        public string PageTitle
        {
            get { return (string)GetValue(PageTitleBindingProperty); }
            set { SetValue(PageTitleBindingProperty, value); }
        }
        public string AppBackgroundImage
        {
            get { return (string)GetValue(AppBackgroundImageBindingProperty); }
            set { SetValue(AppBackgroundImageBindingProperty, value); }
        }
        public SoundCategoryEnum Category
        {
            get { return (SoundCategoryEnum)GetValue(CategoryProperty); }
            set
            {
                SetValue(CategoryProperty, value);

                // A value with no case here leaves PageTitle as it was.
                switch (value)
                {
                    case SoundCategoryEnum.All:
                        PageTitle = AppResource.AllText;
                        break;
                    case SoundCategoryEnum.Effect:
                        PageTitle = AppResource.EffectText;
                        break;
                    case SoundCategoryEnum.Funny:
                        PageTitle = AppResource.FunnyText;
                        break;
                    case SoundCategoryEnum.Weapons:
                        PageTitle = AppResource.WeaponsText;
                        break;
                    case SoundCategoryEnum.Horror:
                        PageTitle = AppResource.HorrorText;
                        break;
                    case SoundCategoryEnum.Sirens:
                        PageTitle = AppResource.SirensText;
                        break;
                    case SoundCategoryEnum.Audience:
                        PageTitle = AppResource.AudienceText;
                        break;
                    case SoundCategoryEnum.Animals:
                        PageTitle = AppResource.AnimalsText;
                        break;
                    case SoundCategoryEnum.Utility:
                        PageTitle = AppResource.UtilityText;
                        break;
                }

                _longPressedMessage += value.ToString();

                // The page itself is the subscriber. Only senders of type SoundButtonView with a
                // ButtonModel payload that publish under this exact key invoke the handler.
                MessagingCenter.Subscribe<SoundButtonView, ButtonModel>(this, _longPressedMessage, async (sender, button) =>
                {
                    string action = null;

                    // On any platform other than Android or iOS no sheet is shown, action stays
                    // null, and the handler returns.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        action = await DisplayActionSheet(AppResource.ChooseText,
                                                          "Cancel",
                                                          null,
                                                          AppResource.SetAsRingtoneText,
                                                          AppResource.SetAsAlarmText,
                                                          AppResource.SetAsNotificationText,
                                                          AppResource.AddToFavoritesText);
                    }
                    else if (Device.RuntimePlatform == Device.iOS)
                    {
                        action = await DisplayActionSheet(AppResource.ChooseText,
                                                          "Cancel",
                                                          null,
                                                          AppResource.AddToFavoritesText);
                    }

                    // Actions are matched by their localized text. On iOS only the favourites
                    // option is offered, so only Cancel or favourites can match there. A sheet
                    // dismissed by tapping outside it answers null, as Cancel does.
                    if (action == AppResource.AddToFavoritesText)
                    {
                        DataContainer.AddToFavorites(Convert.ToInt32(button.Id));
                        Firebase.LogEvent(button.SoundName, "AddedToFavorites", string.Empty);
                    }
                    else if (action == "Cancel" || action == null)
                    {
                        return;
                    }
                    else
                    {
                        // Every answer other than favourites, Cancel or a dismissal falls through here.
                        // Storage permission must be granted before the sound is written as a
                        // tone.
                        var status = await DependencyService.Get<IPermissions>().CheckPermissionStatusAsync(Enums.Permission.Storage);
                        // When permission is missing, the rationale alert is shown only if the
                        // platform asks for one. The request follows either way.
                        if (status != PermissionStatus.Granted)
                        {
                            if (await DependencyService.Get<IPermissions>().ShouldShowRequestPermissionRationaleAsync(Enums.Permission.Storage))
                            {
                                await DisplayAlert(AppResource.NeedPermissionText, AppResource.NeedPermissionDetailText, "OK");
                            }

                            var results = await DependencyService.Get<IPermissions>().RequestPermissionsAsync(new[] { Enums.Permission.Storage });
                            // The request's answer replaces the earlier status, so the branch
                            // below decides on the user's latest choice.
                            status = results[Enums.Permission.Storage];
                        }

                        // Each tone kind matches its own localized text. When permission is
                        // granted, an answer matching none of them does nothing.
                        if (status == PermissionStatus.Granted)
                        {
                            if (action == AppResource.SetAsRingtoneText)
                            {
                                await DependencyService.Get<IRingtone>().SetSound(button.SoundName, button.Caption, RingtoneEnum.Ringtone);
                                Firebase.LogEvent(button.SoundName, "SetRingtone", string.Empty);
                            }
                            else if (action == AppResource.SetAsAlarmText)
                            {
                                await DependencyService.Get<IRingtone>().SetSound(button.SoundName, button.Caption, RingtoneEnum.Alarm);
                                Firebase.LogEvent(button.SoundName, "SetAlarm", string.Empty);
                            }
                            else if (action == AppResource.SetAsNotificationText)
                            {
                                await DependencyService.Get<IRingtone>().SetSound(button.SoundName, button.Caption, RingtoneEnum.Notification);
                                Firebase.LogEvent(button.SoundName, "SetNotification", string.Empty);
                            }
                        }
                        else
                        {
                            // Reached when the request leaves storage permission ungranted.
                            // Nothing is written.
                            await DisplayAlert(AppResource.PermissionDeniedText, AppResource.PermissionDeniedDetailText, "OK");
                        }
                    }
                });

                PopulateButtonsGrid();
            }
        }

        private static readonly BindableProperty PageTitleBindingProperty =
            BindableProperty.Create<SoundPage, string>(p => p.PageTitle, string.Empty, BindingMode.OneWay);

        private static readonly BindableProperty AppBackgroundImageBindingProperty =
            BindableProperty.Create<SoundPage, string>(p => p.AppBackgroundImage, string.Empty, BindingMode.OneWay);

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }
        private static readonly BindableProperty AdUnitIdProperty =
            BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(SoundPage),
                string.Empty, BindingMode.OneWay);


        /// <summary>
        /// Any failure during construction is logged wrapped in a new exception and then rethrown,
        /// so the caller still sees the original error as the inner exception.
        /// </summary>
        public SoundPage()
        {
            try
            {
                // Must run first so that the named elements used later, buttonsGrid and
                // bannerStackLayout, exist.
                InitializeComponent();

                var settings = SettingsHelper.GetAppSettings();

                // Any platform that is not iOS gets the Android banner id.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    AdUnitId = settings.IOSAdMobBannerId;
                }
                else
                {
                    AdUnitId = settings.AndroidAdMobBannerId;
                }

                // Makes the XAML bindings resolve against this page's own bindable properties,
                // such as PageTitle, AppBackgroundImage and AdUnitId.
                BindingContext = this;

                // Assigned after BindingContext, so the binding picks up the change through the
                // bindable property.
                AppBackgroundImage = "Background.jpg";
            }
            catch (Exception ex)
            {
                Firebase.LogError(new Exception("Genel bir hata oluştu." + System.Environment.NewLine, ex));
                throw;
            }
        }

        /// <summary>
        /// Reads Category and the current message key when it is called. The Category setter calls
        /// it last, after the key has been extended and subscribed, so the buttons publish under
        /// the key this page listens on.
        /// </summary>
        private void PopulateButtonsGrid()
        {
            var buttons = DataContainer.GetButtonsByCategories(Category);

            List<View> customButtonViews = new List<View>();

            foreach (var item in buttons)
            {
                // Every button shares the page-wide key. The handler tells buttons apart by the
                // ButtonModel they send, not by the message name.
                var soundButton = new SoundButtonView(new SoundButtonViewModel(item, _longPressedMessage));
                customButtonViews.Add(soundButton);
            }

            // The grid control, the list of views and 3 are handed to GridHelper.PopulateGrid,
            // which lays out the views.
            GridHelper.PopulateGrid(buttonsGrid, customButtonViews, 3);
        }

        /// <summary>
        /// Runs on every appearance, so a purchase made while the page was hidden takes effect when
        /// the user comes back.
        /// </summary>
        protected override void OnAppearing()
        {
            MakeUIChangesDependingOnPurchase();

            base.OnAppearing();
        }

        /// <summary>
        /// Public, so other code can apply a purchase to a page that is already showing. The banner
        /// is cleared and hidden, and nothing here brings it back if the flag later turns false.
        /// </summary>
        public void MakeUIChangesDependingOnPurchase()
        {
            if (GlobalContainer.RemoveAdsPurchased)
            {
                bannerStackLayout.Children.Clear();
                bannerStackLayout.IsVisible = false;
            }
        }
    }
}
