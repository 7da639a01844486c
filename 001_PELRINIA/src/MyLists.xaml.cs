/*
 * Shows the signed-in user's saved programs as a poster collection, with bound commands to open a
 * program's details or remove it from the list. getContent fetches the list through MyListService
 * using the first stored user's id and token, then shows either the posters or the LblMsg label.
 * OnAppearing loads the list, or opens the login popup when no user is stored. It also subscribes
 * to MessagingCenter messages from the login, registration, logout and details pages, and each one
 * re-reads the stored users to reload the list or show the login button.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using PELRINIA.Models;
using Xamarin.Forms;
using System.Threading.Tasks;
using PELRINIA.services;

namespace PELRINIA
{
    public partial class MyLists : ContentPage
    {
        /// <summary>
        /// Holds the most recently fetched list; each successful getContent call replaces it.
        /// </summary>
        private MyListsContent SeriesList = new MyListsContent();
        
        public Command ItemSelected { get; }
    
        public Command ItemDeleted { get; }

        public MyLists()
        {
            InitializeComponent();
            // The page is its own binding context, so the XAML can bind directly to ItemSelected
            // and ItemDeleted, whose parameter is a PostersList item.
            BindingContext = this;
            ItemSelected = new Command<PostersList>(async (param) => await ExecuteItemSelectedCommand(param));

            ItemDeleted = new Command<PostersList>(async (param) => await ExecuteItemDeletedCommand(param));
        }

        /// <summary>
        /// Builds a Slide from the poster's id and type and sends it with the first stored user,
        /// which is null when none is stored. Only a "400" result posts RemovedFromList from this
        /// page, and this page's own subscription answers it by reloading.
        /// </summary>
        async Task ExecuteItemDeletedCommand(PostersList param)
        {
            showLoading();
            var Users = await UserService.GetUsers();

            Slide Slide = new Slide() { id = param.id, type = param.type };

            string result = await MyListService.AddOrRemoveFromList(Users.FirstOrDefault(), Slide);

            if (result == "400")
            {
                MessagingCenter.Send(this, "RemovedFromList");
            }
            closeLoading();
        }

        /// <summary>
        /// Opens ProgramDetails modally for the chosen poster.
        /// </summary>
        async Task ExecuteItemSelectedCommand(PostersList param)
        {
            await Navigation.PushModalAsync(new ProgramDetails(param));
        }

        /// <summary>
        /// A non-empty result becomes the collection's source and hides LblMsg; an empty one clears
        /// the source and shows LblMsg. A failed fetch is caught, so the previous display stays.
        /// </summary>
        protected async void getContent(int userid, string userkey)
        {
            try
            {
                SeriesList = await MyListService.getContent(userid, userkey);
                if (SeriesList.posters.Count > 0)
                {
                    LblMsg.IsVisible = false;
                    PostersCollection.ItemsSource = SeriesList.posters;
                }
                else
                {
                    PostersCollection.ItemsSource = null;
                    LblMsg.IsVisible = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pushes the Loading popup; closeLoading pops the top popup, so the two calls must be
        /// paired.
        /// </summary>
        private async void showLoading()
        {
            await Navigation.PushPopupAsync(new Loading());
        }

        private async void closeLoading()
        {
            await Navigation.PopPopupAsync();
        }

        protected override async void OnAppearing()
        {
            // Marks the player as closed whenever this page is shown.
            Models.PlayerStatus.isPlayerOpen = false;
            base.OnAppearing();

            // With at least one stored user, this handler reloads the list for the first user and
            // hides BtnLogin; with none, it clears the collection and shows BtnLogin. The handlers
            // below repeat this pattern.
            MessagingCenter.Subscribe<LoggInPopup>(this, "LoggedIn", async (sender) =>
            {
                var Users = await UserService.GetUsers();

                if (Users.Count > 0)
                {
                    getContent(Users[0].LoggedInId, Users[0].token);
                    BtnLogin.IsVisible = false;
                }
                else
                {
                    PostersCollection.ItemsSource = null;
                    BtnLogin.IsVisible = true;
                }
            });

            // Receives the message that ExecuteItemDeletedCommand sends from this page.
            MessagingCenter.Subscribe<MyLists>(this, "RemovedFromList", async (sender) =>
            {
                var Users = await UserService.GetUsers();

                if (Users.Count > 0)
                {
                    getContent(Users[0].LoggedInId, Users[0].token);
                    BtnLogin.IsVisible = false;
                }
                else
                {
                    PostersCollection.ItemsSource = null;
                    BtnLogin.IsVisible = true;
                }
            });

            MessagingCenter.Subscribe<RegisterPopup>(this, "LoggedIn", async (sender) =>
            {
                var Users = await UserService.GetUsers();

                if (Users.Count > 0)
                {
                    getContent(Users[0].LoggedInId, Users[0].token);
                    BtnLogin.IsVisible = false;
                }
                else
                {
                    PostersCollection.ItemsSource = null;

                    BtnLogin.IsVisible = true;
                }
            });

            MessagingCenter.Subscribe<More>(this, "LoggedOut", async (sender) =>
            {
                var Users = await UserService.GetUsers();

                if (Users.Count > 0)
                {
                    getContent(Users[0].LoggedInId, Users[0].token);
                    BtnLogin.IsVisible = false;
                }
                else
                {
                    PostersCollection.ItemsSource = null;

                    BtnLogin.IsVisible = true;
                }
            });

            MessagingCenter.Subscribe<ProgramDetails>(this, "AddedToList", async (sender) =>
            {
                var Users = await UserService.GetUsers();

                if (Users.Count > 0)
                {
                    getContent(Users[0].LoggedInId, Users[0].token);
                    BtnLogin.IsVisible = false;
                }
                else
                {
                    PostersCollection.ItemsSource = null;

                    BtnLogin.IsVisible = true;
                }
            });

            // Reloads for the first stored user and leaves BtnLogin as it is.
            MessagingCenter.Subscribe<ProgramDetails>(this, "RemovedFromList", async (sender) =>
            {
                var Users = await UserService.GetUsers();

                getContent(Users[0].LoggedInId, Users[0].token);
            });

            try
            {
                // With no stored user, the login popup opens, and its "LoggedIn" message later
                // loads the list through the subscription above.
                var Users = await UserService.GetUsers();
                if (Users.Count > 0)
                {
                    showLoading();
                    getContent(Users[0].LoggedInId, Users[0].token);
                    closeLoading();
                }
                else
                {
                    await Navigation.PushPopupAsync(new LoggInPopup());
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Lets the user reopen the login popup after dismissing it.
        /// </summary>
        private async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushPopupAsync(new LoggInPopup());
        }

        private void SwipeItem_Invoked(object sender, EventArgs e)
        {
        }
    }
}
