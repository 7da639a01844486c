/*
 * Shows a popup that finds Cast receivers on the network, lists them, and casts one URL to the
 * receiver the user picks. The constructor sets up the commands and starts discovery without
 * awaiting it. Selecting a device stores it in the shared ChromecastControle state and runs
 * StartCasting. StartCasting connects, launches the media channel and loads the URL, then
 * announces the result through MessagingCenter.
 */
using System;
using GoogleCast;
using GoogleCast.Channels;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Extensions;
using Xamarin.CommunityToolkit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics;
using GoogleCast.Models.Media;
using System.Threading.Tasks;

namespace PELRINIA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChromeCast
	{
		public string CastUrl { get; set; }
		public ObservableCollection<IReceiver> CastDevices { get; set; }
		public Command StartCastCommand { get; set; }

		public Command EndCastCommand { get; set; }

		public ChromeCast(string url)
		{
			InitializeComponent();
			StartCastCommand = new Command(StartCasting);
			EndCastCommand = new Command(EndCasting);
			btnclose.IsVisible = true;
			// Init is not awaited, so the constructor returns before discovery ends and
			// CastDevices stays null until Init fills it.
			Init();
			CastUrl = url;
			Activity.IsVisible = false;
			DeviceList.ItemSelected += DeviceList_ItemSelected;
		}

        private async void EndCasting()
        {
			await ChromecastControle.mediaChannel.StopAsync();
			ChromecastControle.IsCasting = false;
			MessagingCenter.Send(this, "castingended");

		}

        private async void StartCasting()
        {
			try
			{
                Activity.IsVisible = true;
				// A session still running is stopped and announced as ended before the shared
				// sender and channel are replaced.
				if (ChromecastControle.IsCasting)
				{
					await ChromecastControle.mediaChannel.StopAsync();
					ChromecastControle.IsCasting = false;
					MessagingCenter.Send(this, "castingended");
				}
				btnclose.IsVisible = false;
                await this.Navigation.PushPopupAsync(new Loading(""),true);


				// Each cast builds a new Sender, and the channel and status below come from that
				// connection.
				ChromecastControle.sender = new Sender();
				await ChromecastControle.sender.ConnectAsync(ChromecastControle.SelectedCastDevice);
				ChromecastControle.mediaChannel = ChromecastControle.sender.GetChannel<IMediaChannel>();
				await ChromecastControle.sender.LaunchAsync(ChromecastControle.mediaChannel);
				ChromecastControle.mediaStatus = await ChromecastControle.mediaChannel.LoadAsync(new MediaInformation
				{
					ContentId = CastUrl
				});
				ChromecastControle.IsCasting = true;
				MessagingCenter.Send(this, "castingstarted");
				await this.Navigation.PopPopupAsync(true);
				Activity.IsVisible = false;
				btnclose.IsVisible = true;

			}
			catch (Exception)
			{
				// A failed connect, launch or load restores the close button and removes the
				// loading popup.
				btnclose.IsVisible = true;
				Activity.IsVisible = false;
				await this.Navigation.PopPopupAsync(true);
            }
        }

		/// <summary>
		/// Picking a device from the list casts this popup's URL to it.
		/// </summary>
		private void DeviceList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// A null selection is ignored so that clearing the list selection does not start a
			// cast.
			if (e.SelectedItem == null)
				return;
			ChromecastControle.SelectedCastDevice = (IReceiver)e.SelectedItem;
			StartCastCommand.Execute(null);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
			await this.Navigation.PopPopupAsync();
        }

		protected override bool OnBackButtonPressed()
		{
			// Returning true swallows the hardware back button.
			return true;
		}

		protected override bool OnBackgroundClicked()
		{

			return false;
		}
		private async Task Init()
		{
			try
			{
				ChromecastControle.receivers = await new DeviceLocator().FindReceiversAsync();

				CastDevices = new ObservableCollection<IReceiver>();
				foreach (IReceiver item in ChromecastControle.receivers)
				{
					CastDevices.Add(item);
				}
				// The binding context is set only after the list is filled, so it is never set if
				// discovery throws.
				BindingContext = this;
}
			catch(Exception ex)
			{
				Console.WriteLine("=============================");
				Console.WriteLine(ex.Message.ToString());
				Console.WriteLine("=============================");
			}
		}
	}
}
