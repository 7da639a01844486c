/*
 * Shows a popup where the user enters a first and last name and posts the combined name to a
 * remote user-update endpoint. On submit, validation runs first and throws on a blank field, so no
 * request is sent and the message appears in an alert. On a successful response, the shared
 * LoggedInDetails.name is updated and a "NameChanged" message is broadcast through
 * MessagingCenter. The popup closes only after ExecuteSaveProc finishes without throwing.
 */
using Newtonsoft.Json;
using PELRINIA.Models;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeProfileName : PopupPage
    {
        public ChangeProfileName()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Rotates the close button to 45 degrees over 1200 ms each time the popup appears; the
            // call is not awaited, so the animation runs while the page shows.
            btnclose.RotateTo(45, 1200, Easing.SinIn);
        }
        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync(true);
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Validation throws before any network call, and any exception from validation or
                // the request lands in the catch, which keeps the popup open.
                validateSaveProc();
                await ExecuteSaveProc();
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("تابع", ex.Message.ToString(), "موافق");
            }
        }
        protected void validateSaveProc()
        {
            // A null or whitespace-only field counts as empty; throwing stops the checks, so the
            // last name is only checked once the first name is filled.
            if (TxtName.Text == null || TxtName.Text.Trim() == "")
            {
                TxtName.BackgroundColor = Color.Red;
                throw new Exception("الرجاء ادخال الإسم الأول");
            }
            else
                TxtName.BackgroundColor = Color.White;

            if (TxtLastName.Text == null || TxtLastName.Text.Trim() == "")
            {
                TxtLastName.BackgroundColor = Color.Red;
                throw new Exception("الرجاء ادخال الإسم الأخير");
            }
            else
                TxtLastName.BackgroundColor = Color.White;
        }
        protected async Task ExecuteSaveProc()
        {
            // The handler accepts the server certificate only when the platform reports no SSL
            // policy errors; otherwise SendAsync throws.
            HttpClient httpClient = new HttpClient(new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback =
                (certsender, cert, chain, sslPolicyErrors) =>
                {
                    if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                        return true;

                    return false;
                }
            });
            HttpRequestMessage req = new HttpRequestMessage();
            req.RequestUri = new Uri("https://www.profile-service.example/api/Users/UpdateUser");
            req.Method = HttpMethod.Post;
            req.Headers.Add("Accept", "*/*");
            req.Headers.Add("User-Agent", "iPhone");

            ChangeNameDto changename = new ChangeNameDto();
            // The logged-in username is sent as both email and username.
            changename.email = LoggedInDetails.username;
            changename.username = LoggedInDetails.username;
            // Example: "Ana" and "Lee" give "Ana Lee"; the untrimmed text is used, so surrounding
            // spaces stay.
            changename.name = TxtName.Text.ToString() + " " + TxtLastName.Text.ToString();
            var httpContent = new StringContent(JsonConvert.SerializeObject(changename), Encoding.UTF8, "application/json");
            req.Content = httpContent;

            HttpResponseMessage res = await httpClient.SendAsync(req);

            // A non-success status does not throw, so the popup still closes while the stored name
            // stays unchanged.
            if (res.IsSuccessStatusCode)
            {              
                LoggedInDetails.name = changename.name;
                MessagingCenter.Send<ChangeProfileName>(this, "NameChanged");
            }

            await res.Content.ReadAsStringAsync();
        }
    }
}
