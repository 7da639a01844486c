/*
 * Keeps the account section of this page in step with the stored user table. If any user row
 * exists, it shows the profile and sign-out frames with that user's name; if none exists, it shows
 * the sign-in frame. The view is refreshed whenever the page appears and whenever popups or pages
 * send "LoggedIn", "LoggedOut" or "NameChanged". Signing out deletes every stored user, clears the
 * static LoggedInDetails fields and broadcasts "LoggedOut", which this page also receives, so it
 * rechecks its own state.
 */
using MediaManager;
using MediaManager.Library;
using MediaManager.Player;
using MediaManager.Queue;
using Rg.Plugins.Popup.Extensions;
using SQLite;
using Syncfusion.SfAutoComplete.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PELRINIA.DB;
using PELRINIA.Models;
using PELRINIA.services;
using Rg.Plugins.Popup.Pages;

namespace PELRINIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class More : ContentPage
    {
        SQLiteConnection conn;
        public More()
        {
            conn = DependencyService.Get<ISQLite>().getConnection();
            InitializeComponent();
            // Subscriptions are keyed on the sender type, so the same "LoggedIn" message needs one
            // subscription for LoggInPopup and another for RegisterPopup.
            MessagingCenter.Subscribe<LoggInPopup>(this, "LoggedIn", (sender) =>
            {
                checkLogin();
            });
            MessagingCenter.Subscribe<RegisterPopup>(this, "LoggedIn", (sender) =>
            {
                checkLogin();
            });
            // Catches the "LoggedOut" this page sends at the end of BtnSignoutGest_Tapped, so the
            // frames are rechecked after the fields have been cleared.
            MessagingCenter.Subscribe<More>(this, "LoggedOut", (sender) =>
            {
                checkLogin();
            });
            // When the sign-out comes from Profile, this page does the sign-out work itself: it
            // deletes the stored users, then clears the session fields. Unlike the button handler,
            // it does not send "LoggedOut" again.
            MessagingCenter.Subscribe<Profile>(this, "LoggedOut", async (sender) =>
            {
                await Logout();
                LoggedInDetails.user = null;
                LoggedInDetails.status = false;
                LoggedInDetails.id = 0;
                LoggedInDetails.username = null;
                LoggedInDetails.name = null;
                LoggedInDetails.salt = null;
                LoggedInDetails.subscribed = null;
                LoggedInDetails.token = null;
                LoggedInDetails.type = null;
                LoggedInDetails.url = null;
            });
            MessagingCenter.Subscribe<ResetPasswordPopUp>(this, "LoggedOut", (sender) =>
            {
                checkLogin();
            });
            MessagingCenter.Subscribe<ChangeProfileName>(this, "NameChanged", (sender) =>
            {
                // Takes the new name from the static LoggedInDetails rather than from the
                // database.
                UserName.Text = LoggedInDetails.name;
            });
        }
        protected override void OnAppearing()
        {
            PlayerStatus.isPlayerOpen = false;
            checkLogin();
            base.OnAppearing();
        }
        /// <summary>
        /// Because this is async void, callers cannot await it, so the frames change only once the
        /// query finishes. Only the first row's name is shown, and the sign-up frame stays hidden
        /// in both branches.
        /// </summary>
        protected async void checkLogin()
        {
            var users = await UserService.GetUsers();
            if (users.Count > 0)
            {
                
                FrmSignin.IsVisible = false;
                FrmSignup.IsVisible = false;

                FrmProfile.IsVisible = true;
                FrmSignout.IsVisible = true;
                UserName.Text = users[0].name;
            }
            else
            {
                FrmSignin.IsVisible = true;
                FrmSignup.IsVisible = false;

                FrmProfile.IsVisible = false;
                FrmSignout.IsVisible = false;
                UserName.Text = "";
            }
        }
        /// <summary>
        /// Deletes every stored user row, not just the first, so checkLogin afterwards finds an
        /// empty table and shows the signed-out options. Callers await it, so they go on only once
        /// the deletes have finished.
        /// </summary>
        protected async Task Logout()
        {
            var users = await UserService.GetUsers();
            if (users.Count > 0)
            {
                foreach (var user in users)
                {
                    await UserService.DeleteUser(user.id);
                }
            }
            // Not awaited, so Logout may return before the frames have been refreshed.
            checkLogin();
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new privacypolicy());
        }
        private async void BtnSignUp_Clicked(object sender, EventArgs e)
        {
            // Awaiting the push waits only for the popup to be shown, so this check may run before
            // registration ends; the "LoggedIn" subscription refreshes the view afterwards.
            await Navigation.PushPopupAsync(new RegisterPopup());
            checkLogin();
        }
        private async void BtnSignIn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new LoggInPopup()); 
        }
        private async void EditProfile_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Profile());
            checkLogin();
        }
        private async void BtnSignoutGest_Tapped(object sender, EventArgs e)
        {
            // Logout is awaited, so the fields below are cleared and "LoggedOut" is sent only once
            // the stored users are deleted.
            await Logout();
            LoggedInDetails.user = null;
            LoggedInDetails.status = false;
            LoggedInDetails.id = 0;
            LoggedInDetails.username = null;
            LoggedInDetails.name = null;
            LoggedInDetails.salt = null;
            LoggedInDetails.subscribed = null;
            LoggedInDetails.token = null;
            LoggedInDetails.type = null;
            LoggedInDetails.url = null;
            // Sent with this page as the sender, so it matches the Subscribe<More> handler above.
            MessagingCenter.Send(this, "LoggedOut");
        }
    }
}
