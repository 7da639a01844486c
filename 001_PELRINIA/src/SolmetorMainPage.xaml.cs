using BottomBar.XamarinForms;
using MediaManager;
using MediaManager.Library;
using MediaManager.Playback;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Xml;
using Xamarin.Forms;

namespace PELRINIA
{
	public partial class SolmetorMainPage : BottomBarPage
	{
		string LiveStreamUrl;
		ListViewAlternatingRowProcessor _listViewProcessor;
		Color even, odd, tapped;
		public SolmetorMainPage()
		{
			odd = Color.Transparent;
			even = Color.FromRgba(0, 0, 0, 0.1);
			tapped = Color.FromHex("#4d6e7a");
			InitializeComponent();
			Xamarin.Forms.DependencyService.Get<IStatusBar>()?.SetStatusBarColor(System.Drawing.Color.FromArgb(164, 34, 82));
			BtnAboutUs.Clicked += BtnAboutUs_Clicked;
			BtnContactUs.Clicked += BtnContactUs_Clicked;
			BtnFullScreen.Clicked += BtnFullScreen_Clicked;
			BtnFacebook.Clicked += BtnFacebook_Clicked;
			BtnTwitter.Clicked += BtnTwitter_Clicked;
			BtnInstagram.Clicked += BtnInstagram_Clicked;
			BtnYoutube.Clicked += BtnYoutube_Clicked;

			LVSolmetorSchedule.ItemTapped += LVSolmetorSchedule_ItemTapped;
			// The schedule is downloaded off the UI thread; the list fills when it arrives, and a
			// network error leaves it empty.
			loadSchedule();
			// Cells call the processor in Cell_OnAppearing, so it must exist before rows are
			// rendered. The colours it uses are set at the top of the constructor.
			_listViewProcessor = new ListViewAlternatingRowProcessor(even, odd, tapped);

		}
		async void LVSolmetorSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			var programme = e.Item as ScheduleClass;
			await Navigation.PushPopupAsync(new SolmetorPopup(programme.Name,programme.Date));
		}

		void Cell_OnAppearing(object sender, EventArgs e)
		{
			_listViewProcessor.SetBackColor(sender);
		}
		private async void BtnYoutube_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SolmetorSocialMedia("Youtube"));
		}

		private async void BtnInstagram_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SolmetorSocialMedia("Instagram"));
		}

		private async void BtnTwitter_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SolmetorSocialMedia("Twitter"));
		}

		private async void BtnFacebook_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SolmetorSocialMedia("Facebook"));
		}

		protected override async void OnAppearing()
		{
			// This runs on every appearance, so the feed is fetched and playback restarts each
			// time the tab page is shown.
			try
			{
				await loadvideo();
			}
			catch (Exception)
			{
			}
			base.OnAppearing();

		}

		private async void BtnFullScreen_Clicked(object sender, EventArgs e)
        {
			// This page is taken off the stack once the full-screen page is pushed. Going back
			// from full screen therefore does not return here.
			await Navigation.PushAsync(new SolmetorFullScreenVideo(LiveStreamUrl, "SOLMETOR"));
			Navigation.RemovePage(this);
			
		}

		private async void BtnContactUs_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SolmetorContactUs());

		}

		private async void BtnAboutUs_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SolmetorAboutUs());
		}
		protected async Task loadvideo()
		{
			CrossMediaManager.Current.ClearQueueOnPlay = true;
			CrossMediaManager.Current.KeepScreenOn = true;
			XmlDocument xmldoc = new XmlDocument();
			await Task.Run(() => xmldoc.Load("http://feeds.example/xmlfiles/qtvlive.xml"));

			List<SolmetorStreamingLive> streams = new List<SolmetorStreamingLive>();
			// This path selects only the root element, so the loop runs at most once and reads
			// that root's first T child.
			XmlNodeList nodes = xmldoc.SelectNodes("/ArrayOfT");
			foreach (XmlNode node in nodes)
			{
				var entry = new SolmetorStreamingLive();
				entry.url = node.SelectSingleNode("T").InnerText;
				streams.Add(entry);
			}

			// Only the first stream URL is used. If the feed has no matching root, the list is
			// empty and indexing it throws, into OnAppearing's catch.
			LiveStreamUrl = streams[0].url.ToString();
			var item = await CrossMediaManager.Current.Extractor.CreateMediaItem(LiveStreamUrl);
			item.MediaType = MediaType.Dash;
			item.Title = "Qatar Television";
			item.Artist = "SOLMETOR Live..";

			// The previous playback is stopped before the new item is played.
			await CrossMediaManager.Current.Stop();
			await CrossMediaManager.Current.Play(item);
			VideoView.Source = item;



		}

		/// <summary>
		/// Fetches the schedule off the UI thread, so the page opens at once and the list fills when
		/// it arrives; a failed request leaves the list empty.
		/// </summary>
		private async void loadSchedule()
		{
			try
			{
				LVSolmetorSchedule.ItemsSource = await Task.Run(() => getInfo());
			}
			catch (Exception)
			{
			}
		}

		List<ScheduleClass> getInfo()
		{
			List<ScheduleClass> items = new List<ScheduleClass>();
			List<ScheduleClass> scheduleitems = new List<ScheduleClass>();
			var request = (HttpWebRequest)WebRequest.Create("http://feeds.example/json/ts.json");
			request.Method = "GET";
			request.Accept = "application/json; charset=utf-8";

			string json;
			var response = (HttpWebResponse)request.GetResponse();

			using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
			{
				json = reader.ReadToEnd();


				items = JsonConvert.DeserializeObject<List<ScheduleClass>>(json);

			}
			//---Adding base URL
			items.ForEach(X => X.ImgURL = "http://assets.example/" + X.ImgURL);

			DateTime today = DateTime.Today;
			// Entries are matched on calendar day only, ignoring time. Matches are then sorted by
			// start time.
			scheduleitems = items.Where(x => x.Date.ToString("dd/MM/yyyy") == today.ToString("dd/MM/yyyy")).OrderBy(z => z.Date).ToList();

			return scheduleitems;
		}




	}
}
