/*
 * Runs a password reset in a pop-up that moves through three steps: choose e-mail or phone, type
 * the code, then type a new password. BtnSendOtp_Clicked asks the server whether the address or
 * number is registered. It then makes a six-digit code on the device, posts it to the server for
 * delivery, and keeps it in SentOtp. BtnVerifyCode_Clicked compares the typed code with SentOtp
 * before showing the password step. Each handler clears the error banner first, so only the latest
 * message is shown.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
	public partial class ResetPasswordPopUp : PopupPage
    {
        /// <summary>
        /// Answer of the reset request that sent the code; the code itself is kept to check the
        /// one the user types.
        /// </summary>
        string TOKEN;
        string SentOtp;

        public ResetPasswordPopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sends a new code to the e-mail (or the phone number with its dial code) once the
        /// server knows it, then moves to the code step.
        /// </summary>
        private async void BtnSendOtp_Clicked(object sender, EventArgs e)
        {
            HideError();
            // For phone, the dial code is put in front of the number as typed, e.g. "+966" and "50
            // 123" give "+96650 123". MobileExists cleans this value, but sendEmails receives it
            // unchanged.
            string sendto = RdbMobile.IsChecked ? SelectedCountryDialCode.Text + TxtMobile.Text : TxtEmail.Text;
            // The check reads the raw field, not sendto, because sendto on the phone path would
            // still hold the dial code when the number is empty.
            if (string.IsNullOrWhiteSpace(RdbMobile.IsChecked ? TxtMobile.Text : TxtEmail.Text))
            {
                // This return comes before the button is hidden, so the button stays visible.
                ShowError(RdbMobile.IsChecked ? "الرجاء ادخال رقم الجوال" : "الرجاء ادخال البريد الإلكتروني");
                return;
            }
            // Hiding the button blocks repeated taps while requests run. The finally block shows
            // it again after every return inside try.
            BtnSendOtp.IsVisible = false;
            try
            {
                bool exists = RdbMobile.IsChecked ? await MobileExists(sendto) : await EmailExists(sendto);
                if (!exists)
                {
                    ShowError(RdbMobile.IsChecked ? "رقم الجوال غير مسجل" : "البريد الإلكتروني غير مسجل");
                    return;
                }
                // Each send replaces SentOtp, so a code from an earlier send no longer matches.
                SentOtp = GenerateOtp();
                if (await sendEmails(SentOtp, sendto))
                {
                    FrmOTP.IsVisible = true;
                    FrmSelectCode.IsVisible = false;
                    FrmMobile.IsVisible = false;
                    FrmEmail.IsVisible = false;
                }
                else
                {
                    ShowError("تعذر ارسال رمز التفعيل");
                }
            }
            catch (Exception ex)
            {
                // A certificate rejection or network error from MobileExists or EmailExists is not
                // caught there, so it shows up here as the exception message.
                ShowError(ex.Message);
            }
            finally
            {
                BtnSendOtp.IsVisible = true;
            }
        }

        private void BtnVerifyCode_Clicked(object sender, EventArgs e)
        {
            HideError();
            if (string.IsNullOrWhiteSpace(TxtCode.Text))
            {
                ShowError("الرجاء ادخال رمز التفعيل");
                return;
            }
            // SentOtp is null until a send succeeds, so a typed code cannot match before then.
            if (TxtCode.Text != SentOtp)
            {
                ShowError("رمز التفعيل غير صحيح");
                return;
            }
            FrmOTP.IsVisible = false;
            FrmPassword.IsVisible = true;
        }

        /// <summary>
        /// Checks the new password; the code shows no request that stores it.
        /// </summary>
        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            HideError();
            // The checks run in order and stop at the first failure. A valid password reaches the
            // end with no message and no further action.
            if (string.IsNullOrWhiteSpace(TxtPassword.Text))
                ShowError("الرجاء ادخال كلمة المرور");
            else if (string.IsNullOrWhiteSpace(TxtConfirmPassword.Text))
                ShowError("الرجاء تأكيد كلمة المرور");
            else if (TxtPassword.Text != TxtConfirmPassword.Text)
                ShowError("كلمة المرور غير متطابقة");
            else if (!IsStrongPassword(TxtPassword.Text))
                ShowError("كلمة المرور ضعيفة");
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        private void ShowError(string error)
        {
            // Both the frame and the label are set, because the frame hides the label when it is
            // not visible.
            FrmError.IsVisible = true;
            LblError.Text = error;
        }

        private void HideError()
        {
            FrmError.IsVisible = false;
            LblError.Text = " ";
        }

        /// <summary>
        /// Keeps the plus sign and the digits (Arabic-Indic ones as 0-9), dropping spaces and
        /// other marks.
        /// </summary>
        protected string ConvertToRegularPhoneNumber(string mobile)
        {
            var sb = new StringBuilder();
            foreach (char c in mobile ?? "")
            {
                if (c == '+')
                    sb.Append(c);
                else if (char.IsDigit(c))
                    sb.Append((int)char.GetNumericValue(c));
            }
            return sb.ToString();
        }

        protected async Task<bool> sendEmails(string OTP, string sendto)
        {
            try
            {
                var handler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (certsender, cert, chain, sslPolicyErrors) =>
                    {
                        // Returns true only when the platform found no policy errors. Any chain or
                        // name problem rejects the connection, and SendAsync throws.
                        if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                            return true;
                        else
                            return false;
                    }
                };

                var httpClient = new HttpClient(handler);

                var request = new HttpRequestMessage();

                request.RequestUri = new Uri("https://www.portal.example/api/Users/RestPasswordByOTP");
                request.Method = HttpMethod.Post;
                request.Headers.Add("Accept", "*/*");
                request.Headers.Add("User-Agent", Device.RuntimePlatform.ToString());

                // The same "email" field carries either the e-mail address or the phone number
                // with its dial code.
                var payload = new sendOtpDto
                {
                    otp = OTP,
                    email = sendto
                };

                // Serialize our concrete class into a JSON String
                var stringPayload = JsonConvert.SerializeObject(payload);

                // Wrap our JSON inside a StringContent which then can be used by the HttpClient class
                var httpContent = new StringContent(stringPayload, Encoding.UTF8, "application/json");
                request.Content = httpContent;
                var response = await httpClient.SendAsync(request);
                // On a failed status, TOKEN keeps its earlier value.
                if (!response.IsSuccessStatusCode)
                    return false;

                var tokenstring = await response.Content.ReadAsStringAsync();
                // The response body is stored as-is. ToString on a string returns the same text.
                TOKEN = tokenstring.ToString();
                return true;

            }
            catch (Exception ex)
            {
                // All exceptions, including certificate rejection and timeouts, become false, and
                // the caller shows its generic failure message.
                return false;
            }

        }

        protected async Task<bool> MobileExists(string Mobile)
        {
            var handler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (certsender, cert, chain, sslPolicyErrors) =>
                {
                    if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                        return true;
                    else
                        return false;
                }
            };

            var httpClient = new HttpClient(handler);

            var request = new HttpRequestMessage();
            // The "+" is removed after normalising, so "+966 50" is requested as 96650.
            request.RequestUri = new Uri("https://www.portal.example/api/Users/MobileExistsYn/" + ConvertToRegularPhoneNumber(Mobile).Replace("+", "").ToString());
            request.Method = HttpMethod.Get;
            request.Headers.Add("Accept", "*/*");
            request.Headers.Add("User-Agent", Device.RuntimePlatform.ToString());
            // The status code is not checked, so an error page gives a body other than "true" and
            // reads as not registered.
            var response = await httpClient.SendAsync(request);
            var result = await response.Content.ReadAsStringAsync();
            // The comparison is exact and case-sensitive, so "True" or "true" with surrounding
            // quotes or whitespace returns false.
            if (result == "true")
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        protected async Task<bool> EmailExists(string email)
        {
            var handler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (certsender, cert, chain, sslPolicyErrors) =>
                {
                    if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                        return true;
                    else
                        return false;
                }
            };

            var httpClient = new HttpClient(handler);

            var request = new HttpRequestMessage();
            // The address is appended to the path without escaping.
            request.RequestUri = new Uri("https://www.portal.example/api/Users/EmailExistsYn/" + email);
            request.Method = HttpMethod.Get;
            request.Headers.Add("Accept", "*/*");
            request.Headers.Add("User-Agent", Device.RuntimePlatform.ToString());
            var response = await httpClient.SendAsync(request);
            var result = await response.Content.ReadAsStringAsync();
            // Same exact match as MobileExists: only the bare body "true" counts as registered.
            if (result=="true")
            {
                return true;
            }
            else {
                return false;
            }

        }

        protected string GenerateOtp()
        {
            // Generate a random 6-digit number
            byte[] data = new byte[4];
            RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider();
            _rng.GetBytes(data);
            // Four random bytes make a uint from 0 to 4294967295. The remainder keeps it between 0
            // and 899999.
            uint random = BitConverter.ToUInt32(data, 0) % 900000;
            // Adding 100000 gives 100000 to 999999, so the code always has six digits with no
            // leading zero. For example, a uint of 1000000 leaves 100000 and gives "200000".
            uint OTP = 100000 + random;
            return OTP.ToString();
        }


        private void TxtCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Entered text is centred both ways. The empty branch resets only the horizontal
                // alignment, so the vertical alignment stays centred.
                if (TxtCode.Text != "")
                {
                    TxtCode.FontFamily = "BolderFont";
                    TxtCode.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                    TxtCode.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                }
                else
                {
                    TxtCode.FontFamily = "NormalFont";
                    TxtCode.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;

                }
            }
            catch (Exception ex)
            {
                // If setting the style throws, the normal font and start alignment are restored.
                TxtCode.FontFamily = "NormalFont";
                TxtCode.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            }
        }
        // Check Password Meter
        public static bool IsStrongPassword(string password)
        {
            // Length is read first, so the password must not be null. Six characters is the
            // minimum.
            if (password.Length < 6)
                return false;

            bool hasUpper = System.Text.RegularExpressions.Regex.IsMatch(password, "[A-Z]");
            bool hasLower = System.Text.RegularExpressions.Regex.IsMatch(password, "[a-z]");
            bool hasDigit = System.Text.RegularExpressions.Regex.IsMatch(password, "[0-9]");
            // Any character outside ASCII letters and digits counts as special, including a space
            // or an Arabic letter. "Abcde1!" passes; "abcdef1!" fails because it has no upper-case
            // letter.
            bool hasSpecial = System.Text.RegularExpressions.Regex.IsMatch(password, "[^A-Za-z0-9]");

            return hasUpper && hasLower && hasDigit && hasSpecial;
        }


        private async void BtnReceivedOTP_Clicked(object sender, EventArgs e)
        {
            // A duration of 0 moves the code frame 600 units to the right at once, so it can slide
            // in after the e-mail frame slides out to the left over 300 ms.
            await FrmOTP.TranslateTo(600, 0, 0);
            await FrmEmail.TranslateTo(-600, 0, 300);

            // This path reaches the code step without sending, so SentOtp still holds whatever the
            // last send stored.
            FrmOTP.IsVisible = true;
            FrmEmail.IsVisible = false;
            await FrmOTP.TranslateTo(0, 0, 300);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // "Reset" is passed to the country picker opened from this pop-up.
            await Navigation.PushPopupAsync(new SelectCountryPopUp("Reset"));
        }

        private void RdbMobile_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // This handler and RdbEmail_CheckedChanged set the same three views in mirror form, so
            // the layout stays the same whichever button raises the event.
            if (RdbMobile.IsChecked)
            {
                TxtEmail.IsVisible = false;
                FrmMobile.IsVisible = true;
                FrmEmail.IsVisible = false;
            }
            else
            {
                TxtEmail.IsVisible = true;
                FrmMobile.IsVisible = false;
                FrmEmail.IsVisible = true;
            }
        }

        private void RdbEmail_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (RdbEmail.IsChecked)
            {
                // Choosing e-mail shows both the e-mail entry and its frame, and hides the phone
                // frame.
                TxtEmail.IsVisible = true;
                FrmMobile.IsVisible = false;
                FrmEmail.IsVisible = true;
            }
            else
            {
                TxtEmail.IsVisible = false;
                FrmMobile.IsVisible = true;
                FrmEmail.IsVisible = false;
            }
        }
    }
}
