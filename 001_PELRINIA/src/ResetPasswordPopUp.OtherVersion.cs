/*
 * A password-reset popup that leads the user through three stages on a single page by switching
 * frame visibility: ask for a code by phone or e-mail, verify the code, then set a new password.
 * Construction fills the country picker and default country labels asynchronously, and the radio
 * buttons decide whether the mobile or the e-mail frame is shown. The country combo lives in a
 * static property that the tap handler reads, while _CountryFlagSelectedIndex remembers the last
 * country the user confirmed and also drives the external link handler. Each stage only becomes
 * visible after the previous server call reports success, and errors go through
 * ShowError/HideError and are also reported to the server.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PancakeView.PancakeView;
using PELRINIA.Data;
using Newtonsoft.Json;
using PELRINIA.Models;
using Xamarin.CommunityToolkit.Effects;
using Syncfusion.XForms.ComboBox;
using MediaManager.Playback;
using PELRINIA.Renderers;
using PELRINIA.Helpers;

using MediaManager;
using System.Linq;

namespace PELRINIA
{
    public partial class ResetPasswordPopUp : PopupPage
    {
        #region "FIELDS"

        /// <summary>
        /// Single API client reused for the country list, the reset-code request, code verification
        /// and the final password reset.
        /// </summary>
        ApiServices _APIServices = new ApiServices();
        /// <summary>
        /// Index of the last country the user confirmed through the tap handler; it stays -1 until
        /// a change is confirmed, even though LoadCountryFlags already shows the first country, so
        /// the first tap with the combo at index 0 still asks for confirmation.
        /// </summary>
        int _CountryFlagSelectedIndex = -1;

        #endregion

        #region "PRoperties"

        /// <summary>
        /// Static, so every instance of the popup shares it and each new popup replaces it in
        /// LoadCountries; TapGestureRecognizer_Tapped reads it from here rather than from a local
        /// field.
        /// </summary>
        public static SfComboBox StaticSfCombo { get; set; }

        #endregion

        #region "SCREEN DATA"


        /// <summary>
        /// Runs on the UI thread from the constructor without being awaited, so it can finish after
        /// the popup is already showing. Mobile mode is forced on here even though the XAML starts
        /// with the e-mail radio checked.
        /// </summary>
        public async Task SetScreenData()
        {
            FrmMobile.IsVisible = true;
            RdbMobile.IsChecked = true;

            await LoadCountries();

            await LoadCountryFlags();

        }

        /// <summary>
        /// Builds the combo from the cached AppConstants.Countries and calls the API only when that
        /// cache is null or empty; the fetched list is not written back, so LoadCountryFlags makes
        /// its own fetch in that case. Each item shows as "(" + Code + ") " + DialingCode, so Code
        /// "AB" with DialingCode "+12" becomes "(AB) +12", and index 0 is preselected.
        /// </summary>
        private async Task LoadCountries()
        {
            var countries = AppConstants.Countries;

            if (countries == null || countries.Count == 0)
            {
                countries = await _APIServices.GetCountries();
            }

            StaticSfCombo = new SfComboBox()
            {
                ItemsSource = countries.Select(s => new CountryDisplay
                {
                    Display = $"(" + s.Code + ") " + s.DialingCode
                }).ToList(),
                SelectedIndex = 0,
            };
        }

        /// <summary>
        /// Shows the first country's code, dial code and flag as the default choice, using the same
        /// cache-or-fetch rule as LoadCountries; missing values fall back to empty strings.
        /// </summary>
        private async Task LoadCountryFlags()
        {
            var countries = AppConstants.Countries;

            if (countries == null || countries.Count == 0)
            {
                countries = await _APIServices.GetCountries();
            }

            // On an empty list the labels keep whatever the XAML set and the mobile entry is not
            // focused.
            if (countries.Count > 0)
            {
                SelectedCountryName.Text = countries[0].Code ?? "";
                SelectedCountryDialCode.Text = countries[0].DialingCode ?? "";
                SelectCountryFlag.Source = countries[0].FlagUrl ?? "";

                TxtMobile.Focus();
            }
        }


        #endregion


        #region "Ctor"

        public ResetPasswordPopUp()
        {
            try
            {
                // InitializeComponent must run first because FlowDirection and every named control
                // used later are only available after it.
                this.InitializeComponent();

                //Set Direction

                FlowDirection = Utility.GetFlowDirection();

                // Queued on the UI thread and not awaited, so the constructor returns at once.
                // Exceptions thrown inside this task skip the catch below.
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    await SetScreenData();
                });
            }
            catch (Exception ex)
            {
                // Not awaited because a constructor cannot await; this catch only covers the
                // synchronous part of the constructor.
                Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
            }
        }


        #endregion


        #region "CHANGE MOBILE OR EMAIL"

        /// <summary>
        /// The visible frame follows RdbMobile.IsChecked alone: mobile frame when it is checked,
        /// e-mail frame otherwise.
        /// </summary>
        private async void RdbMobile_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (RdbMobile.IsChecked)
                {
                    FrmMobile.IsVisible = true;
                    FrmEmail.IsVisible = false;
                }
                else
                {
                    FrmMobile.IsVisible = false;
                    FrmEmail.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

                await Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
            }
        }
        /// <summary>
        /// Uses the same test on RdbMobile rather than on its own radio, so both handlers leave the
        /// frames in the same state for the same radio values.
        /// </summary>
        private async void RdbEmail_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                if (RdbMobile.IsChecked)
                {
                    FrmMobile.IsVisible = true;
                    FrmEmail.IsVisible = false;
                }
                else
                {
                    FrmMobile.IsVisible = false;
                    FrmEmail.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

                await Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
            }
        }

        #endregion


        #region "CHANGE COUNTRY"

        /// <summary>
        /// Applies the country picked in StaticSfCombo, but only when the combo index differs from
        /// the last confirmed one. For example, with 2 confirmed and 4 picked, OK copies country 4
        /// into the labels and stores 4, while Cancel puts the combo back to 2.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                var SfCombo = StaticSfCombo;

                if (_CountryFlagSelectedIndex != SfCombo.SelectedIndex)
                {
                    var result = await App.Instance.MainPage.DisplayAlert(AppResources.Common_Question, AppResources.Help_ChangeCountryConfirmation, AppResources.Common_OK, AppResources.Common_Cancel);

                    if (result)
                    {
                        // The index is checked against AppConstants.Countries because the labels
                        // are read from that list, not from the combo's items.
                        if (SfCombo.SelectedIndex >= 0 && SfCombo.SelectedIndex < AppConstants.Countries.Count)
                        {
                            SelectedCountryName.Text = AppConstants.Countries[SfCombo.SelectedIndex].Code ?? "";
                            SelectedCountryDialCode.Text = AppConstants.Countries[SfCombo.SelectedIndex].DialingCode ?? "";
                            SelectCountryFlag.Source = AppConstants.Countries[SfCombo.SelectedIndex].FlagUrl ?? "";

                            _CountryFlagSelectedIndex = SfCombo.SelectedIndex;

                            this.TxtMobile.Focus();
                        }

                        // Closes the combo whenever the user confirms, even if the index was out of
                        // range.
                        SfCombo.IsOpen = false;
                    }
                    else
                    {
                        // When nothing has been confirmed yet this writes -1 back, which clears
                        // the combo's selection.
                        SfCombo.SelectedIndex = _CountryFlagSelectedIndex;
                        SfCombo.IsOpen = false;
                    }
                }
            }
            catch (Exception ex)
            {
                await Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
            }
        }

        #endregion


        #region "Events"

        /// <summary>
        /// Checks run in a fixed order: phone number (only while the e-mail frame is hidden),
        /// internet connection, then e-mail presence and format. After that, both the phone and the
        /// e-mail text are sent in one request.
        /// </summary>
        private async void BtnSendOtp_Clicked(object sender, EventArgs e)
        {
            try
            {
                HideError();

                // The phone number is required only while the e-mail frame is hidden; the e-mail
                // path checks its own field below.
                if (FrmEmail.IsVisible == false && string.IsNullOrWhiteSpace(TxtMobile.Text))
                {
                    ShowError(AppResources.Help_PleaseEnterPhoneNumber);
                    return;
                }

                if (!App.IsInternetConnectionAvailable)
                {
                    ToastMessages.LongMessageOnBottom(AppResources.Errors_NoInternetConnection);
                    return;
                }


                if (FrmEmail.IsVisible == true)
                {
                    if (string.IsNullOrWhiteSpace(TxtEmail.Text))
                    {
                        ShowError(AppResources.Help_PleaseEnterYourEmail);
                        return;
                    }
                    else if (Helpers.Validations.IsValidEmail(TxtEmail.Text) == false)
                    {
                        ShowError(AppResources.Help_InvalidEmail);
                        TxtEmail.Focus();
                        return;
                    }
                }

                
                // The dial code label text is joined to the number as returned by
                // Utility.CheckStringFirstZero; this is built on the e-mail path as well, from
                // whatever the fields hold.
                var fullMobile = (SelectedCountryDialCode.Text + Utility.CheckStringFirstZero(TxtMobile.Text)).ToString();


                // Hidden to block repeated taps while the request runs; finally shows it again on
                // every exit, including the error returns below and success.
                BtnSendOtp.IsVisible = false;


                //Request Code

                var responseItem = await _APIServices.RequestPasswordResetCodeAsync(
                        phone: fullMobile,
                        email: TxtEmail.Text
                        );


                if (responseItem != null)
                {
                    // On success the page switches to the code stage and hides the selection,
                    // mobile and e-mail frames, so the user cannot edit them without reopening the
                    // popup.
                    if (responseItem.RequestPasswordReset.Status == true)
                    {
                        FrmOTP.IsVisible = true;
                        FrmSelectCode.IsVisible = false;
                        FrmMobile.IsVisible = false;
                        FrmEmail.IsVisible = false;

                        //Display Success Message
                        ToastMessages.ShortMessageOnBottom(responseItem.RequestPasswordReset?.Message);
                    }
                    else
                    {
                        //Item Not found
                        ShowError(responseItem.RequestPasswordReset?.Message);
                        // A null Message still produces an error line, because ShowError
                        // concatenates it as an empty string after the heading.
                        return;
                    }
                }
                else
                {
                    //The Request Can't Be Send At The Moment. Please try again.
                    ShowError(AppResources.Errors_RequestCantBeSend);
                    return;
                }

            }
            catch (Exception ex)
            {
                await Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
                BtnSendOtp.IsVisible = true;
                ShowError(AppResources.Errors_SomethingWentWrong);
            }
            finally
            {
                BtnSendOtp.IsVisible = true;
            }

        }

        private async void BtnReceivedOTP_Clicked(object sender, EventArgs e)
        {
            try
            {
                HideError();

                // The push is not awaited, so the catch only sees exceptions raised before the
                // task is returned; the popup reports its code back through CallBackOTPB2C.
                PopupNavigation.Instance.PushAsync(new VerifyOtpPopUp() { CallBackB2C = CallBackOTPB2C }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
            }
        }

        /// <summary>
        /// Moves from the code stage to the password stage once the server accepts the code. A null
        /// response changes nothing on screen apart from restoring the button in finally.
        /// </summary>
        private async void BtnVerifyCode_Clicked(object sender, EventArgs e)
        {
            try
            {

                HideError();

                if (string.IsNullOrWhiteSpace(TxtCode.Text))
                {
                    ShowError(AppResources.Help_PleaseEnterVerificationCode);
                    return;
                }

                // Hidden during the call and shown again by finally, whatever the outcome.
                BtnVerifyCode.IsVisible = false;

                var response = await _APIServices.ConfirmVerificationCode(
                        txtCode: TxtCode.Text 
                        );


                if (response != null)
                {
                    if (!response.VerifyPasswordCode.Status)
                    {
                        //Display Error Message
                        ShowError(response.VerifyPasswordCode.Message);
                        return;
                    }
                    else
                    {
                        TxtCode.BorderColor = Xamarin.Forms.Color.Transparent;

                        FrmOTP.IsVisible = false;
                        FrmPassword.IsVisible = true;
               
                    }
                }

            }
            catch (Exception ex)
            {
                await Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
                BtnVerifyCode.IsVisible = true;
                ShowError(AppResources.Errors_SomethingWentWrong);
            }
            finally
            {
                BtnVerifyCode.IsVisible = true;
            }
        }


        /// <summary>
        /// Verifies automatically as soon as exactly six characters are present; this also fires
        /// when CallBackOTPB2C sets the text, and passes null sender and args, which the verify
        /// handler does not read.
        /// </summary>
        private void TxtCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TxtCode.Text.Length == 6)
            {
                BtnVerifyCode_Clicked(null, null);
            }
        }

        /// <summary>
        /// The internet check runs before the button is disabled. The password rules are then
        /// checked in order: not blank, confirmation not blank, both equal, and
        /// Validations.IsPasswordValid. Every failing return still passes through finally, which
        /// re-enables and shows the button.
        /// </summary>
        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            try
            {
                //Check Internet Connection
                if (!App.IsInternetConnectionAvailable)
                {
                    ToastMessages.LongMessageOnBottom(AppResources.Errors_NoInternetConnection);
                    return;
                }

                HideError();

                BtnSubmit.IsEnabled = false;

                if (string.IsNullOrWhiteSpace(TxtPassword.Text))
                {
                    ShowError(AppResources.Help_PleaseEnterPassword);
                    return;
                }
                else if (string.IsNullOrWhiteSpace(TxtConfirmPassword.Text))
                {
                    ShowError(AppResources.Help_PleaseConfirmPassword);
                    return;
                }
                else if (TxtPassword.Text != TxtConfirmPassword.Text)
                {
                    ShowError(AppResources.Help_ConfirmPasswordError);
                    return;
                }
                else
                {
                    //Check Valid Password

                    var passwordValidation = Validations.IsPasswordValid(TxtPassword.Text);
                    if (!passwordValidation.IsValid)
                    {
                        ShowError(AppResources.Help_InvalidPassword);
                        return;
                    }
                }


                BtnSubmit.IsVisible = false;

                //Prepare UserItem
                ResetPasswordItem item = new ResetPasswordItem()
                {
                    NewPassword = TxtPassword.Text
                };

                var response = await _APIServices.ResetPassword(item);


                if (response != null)
                {
                    if (!response.ResetPassword.Status)
                    {
                        //Display Error Message
                        ShowError(response.ResetPassword.Message);
                        return;
                    }
                    else
                    {
                        ToastMessages.LongMessageOnBottom(AppResources.Help_PasswordResetSuccess);

                        // The pop is not awaited, so finally runs and makes the submit button
                        // visible on a popup that is already closing.
                        PopupNavigation.Instance.PopAsync().ConfigureAwait(false);

                    }
                }

            }
            catch (Exception ex)
            {
                await Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
                BtnSubmit.IsEnabled = true;
                // This path uses a modal alert instead of the inline error frame used by the other
                // handlers.
                await DisplayAlert(" ", AppResources.Store_ErrorHappened, AppResources.Common_OK);
                return;
            }
            finally
            {
                BtnSubmit.IsEnabled = true;
                BtnSubmit.IsVisible = true;
            }
        }

        #endregion


        #region "Custom Methods"

        /// <summary>
        /// The message is prefixed with Errors_Heading; a null error leaves just the heading,
        /// because C# string concatenation treats null as empty.
        /// </summary>
        private void ShowError(string error)
        {
            try
            {
                FrmError.IsVisible = true;

                LblError.Text = AppResources.Errors_Heading + error;
            }
            catch (Exception ex)
            {
                Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
            }
        }
        /// <summary>
        /// Resets the error label to a single space and clears the border colour of the e-mail,
        /// code and password entries; TxtMobile's border is not touched here.
        /// </summary>
        private void HideError()
        {
            try
            {
                FrmError.IsVisible = false;
                LblError.Text = " ";


                TxtEmail.BorderColor = Xamarin.Forms.Color.Transparent;
                TxtCode.BorderColor = Xamarin.Forms.Color.Transparent;
                TxtPassword.BorderColor = Xamarin.Forms.Color.Transparent;
                TxtConfirmPassword.BorderColor = Xamarin.Forms.Color.Transparent;
            }
            catch (Exception ex)
            {
                Helper.SendErrorToServerAsync(ex.Message, ex, this.ToString());
            }
        }

        /// <summary>
        /// Call Back After Entring OTP In B2C
        /// </summary>
        public async Task CallBackOTPB2C(string _OTP)
        {
            // Assigning Text also raises TxtCode_TextChanged, which verifies a six-character code,
            // so the call below verifies only the other codes.
            TxtCode.Text = _OTP;
            // A null OTP makes Length?. yield null, which is not equal to 6, so verification runs
            // and shows the "enter verification code" error.
            if (TxtCode.Text?.Length != 6)
            {
                BtnVerifyCode_Clicked(null, null);
            }
        }
      

        #endregion

        private async void btnclose_Clicked(object sender, EventArgs e)
        {
            // The fade finishes before the pop, so the popup reaches opacity 0 before it is
            // removed.
            await this.FadeTo(0);
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Opens a link from resources in the system browser, chosen by the Id of the last
        /// confirmed country, with toolbar and control colours set per link. Nothing opens when no
        /// country has been confirmed (index -1), when the cache is null, or when the Id matches no
        /// branch.
        /// </summary>
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            PELRINIA.Models.Countries _CountryModel = AppConstants.Countries != null && _CountryFlagSelectedIndex >= 0 && _CountryFlagSelectedIndex < AppConstants.Countries.Count
                ? AppConstants.Countries[_CountryFlagSelectedIndex]
                : null;
            // Ids 2 and 3 both lead to the same link.
            if (_CountryModel != null && (_CountryModel.Id == 2 || _CountryModel.Id == 3))
            {
                await Browser.OpenAsync(AppResources.SignInPopUp_saudiLink, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredControlColor = Color.FromHex("#8B1735"),
                    PreferredToolbarColor = Color.FromHex("#8B1735")
                });
            }
            else if (_CountryModel != null && _CountryModel.Id == 5)
            {
                await Browser.OpenAsync(AppResources.SignInPopUp_emaratLink, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredControlColor = Color.FromHex("#E10A15"),
                    PreferredToolbarColor = Color.FromHex("#E10A15")
                });
            }
            else if (_CountryModel != null && _CountryModel.Id == 12)
            {
                await Browser.OpenAsync(AppResources.SignInPopUp_bahrainLink, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredControlColor = Color.FromHex("#AA0000"),
                    PreferredToolbarColor = Color.FromHex("#AA0000")
                });
            }
            else if (_CountryModel != null && _CountryModel.Id == 8)
            {
                await Browser.OpenAsync(AppResources.SignInPopUp_qatarLink, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredControlColor = Color.FromHex("#7D1146"),
                    PreferredToolbarColor = Color.FromHex("#7D1146")
                });
            }
            else if (_CountryModel != null && _CountryModel.Id == 9)
            {
                await Browser.OpenAsync(AppResources.SignInPopUp_omanLink, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredControlColor = Color.FromHex("#A7182E"),
                    PreferredToolbarColor = Color.FromHex("#A7182E")
                });
            }

        }
    }
}
