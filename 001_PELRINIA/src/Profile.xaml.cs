/*
 * Profile page for a signed-in user, with back navigation, popups for changing the name or
 * password, and account deletion. Deletion asks for confirmation first. Then deleteAccount sends
 * the stored username and token as a JSON body on an HTTP DELETE, shows a success alert and pops
 * this modal page, and only after that does the tap handler broadcast LoggedOut.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        public Profile()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private async void BtnBackButtonGest_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync(true);
        }

        private async void BtnChangeName_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any exception from opening the popup is caught and ignored, so a failed tap
                // leaves the page as it was.
                await Navigation.PushPopupAsync(new ChangeProfileName(), true);
            }
            catch (Exception)
            {
            }
        }

        private async void BtnChangePassword_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new ResetPasswordPopUp(),true);
        }

        private async void BtnDeleteAccount_Tapped(object sender, EventArgs e)
        {

            // DisplayAlert returns true only for the accept button, so cancelling leaves the
            // account untouched.
            if (await DisplayAlert("تأكيد الحذف", "هل تريد حقا حذف حسابك", "نعم", "إلغاء"))
            {
                try
                {
                    // A non-2xx status makes EnsureSuccessStatusCode throw. The catch below
                    // swallows it, so nothing is broadcast and no error is shown.
                    await deleteAccount(Models.LoggedInDetails.username, Models.LoggedInDetails.token);
                    // Sent only once the server has confirmed the deletion.
                    MessagingCenter.Send(this, "LoggedOut");
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// The keycode property carries the session token, not a password.
        /// </summary>
        public class deleteUserDto
        {
            public string username { get; set; }
            public string keycode { get; set; }
        }
        public async Task deleteAccount(string username, string keycode)
        {
            var deleteUser = new deleteUserDto();

            deleteUser.username = username;
            deleteUser.keycode = keycode;

            HttpClientHandler clientHandler = new HttpClientHandler();

            var client = new HttpClient(clientHandler);
            var request = new HttpRequestMessage();
            request.RequestUri = new Uri(@"https://www.service.example/api/Users/DeleteUser/");
            request.Method = HttpMethod.Delete;
            request.Headers.Add("Accept", "*/*");
            request.Headers.Add("User-Agent", "iPhone");
            // Newtonsoft keeps the property names as written, so the JSON keys are username and
            // keycode.
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(deleteUser), Encoding.UTF8, "application/json");
            request.Content = content;

            var response = await client.SendAsync(request);
            response.EnsureSuccessStatusCode();

            await response.Content.ReadAsStringAsync();

            await DisplayAlert("تابع", "تم حذف الحساب بنجاح", "موافق");
            // This runs before LoggedOut is sent, so the page is already closed when that message
            // goes out.
            await Navigation.PopModalAsync(true);
        }
    }
}
