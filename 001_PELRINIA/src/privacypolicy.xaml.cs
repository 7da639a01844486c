/*
 * Shows a fixed policy text on a page and closes that page when the user taps. The constructor
 * builds the page's elements, then getpolicy assembles one long HTML-tagged string and assigns it
 * to the privacy element. The only other path is the tap handler, which pops the page off the
 * modal navigation stack. No state is shared beyond that single assignment, and nothing is read
 * from disk or the network.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELRINIA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class privacypolicy : ContentPage
	{
		/// <summary>
		/// Both steps run once per page instance, before the page can be displayed, so the text is
		/// already in place when the page first appears and no loading state is needed.
		/// </summary>
		public privacypolicy ()
		{
			// This must run before getpolicy, because InitializeComponent creates the XAML
			// elements and assigns the named fields such as privacy; reversing the order would
			// leave that field null when getpolicy uses it.
			InitializeComponent ();
            // The text comes from a literal and does no I/O, so this call runs synchronously and
            // cannot fail on missing data.
            getpolicy();
		}
        /// <summary>
        /// The handler is async void because event handlers must match the void-returning
        /// EventHandler signature; as a result, the tap source cannot await it or observe any
        /// exception it throws.
        /// </summary>
        private async void BtnFullScreenGest_Tapped(object sender, EventArgs e)
        {
            // Passing true animates the dismissal. This removes the top page of the modal stack,
            // so it assumes this page was pushed modally and is still on top when the tap arrives.
            await Navigation.PopModalAsync(true);
        }
        /// <summary>
        /// Each call rebuilds the same string and overwrites the element's text rather than
        /// appending to it, so calling it again, for example from a subclass, leaves the display
        /// unchanged.
        /// </summary>
        protected void getpolicy()
        {
            // Leading spaces collapse in HTML, so each paragraph starts with four &nbsp; entities
            // to keep a visible indent. The \n breaks only make the source readable; only the p
            // tags separate paragraphs on screen.
            string policy = "<h1>GARVORA NOW Privacy Policy</h1>\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; Welcome to the Privacy Policy for the GARVORA NOW mobile application, provided by SyleZo (\"GARVORA\"). At GARVORA, we are committed to protecting your privacy and ensuring that your personal information is secure. This Privacy Policy outlines how we collect, use, and share information when you use the GARVORA NOW mobile application. Our goal is to provide you with a safe and secure experience while using the app, and to ensure that you are aware of how your information is being used.</p>\n\n" +
                                            "<p> &nbsp;&nbsp;&nbsp;&nbsp; The GARVORA NOW mobile application is free to use and does not collect any personal information from users. The app only shows live streams of SyleZo's authorized and approved TV and radio programs. We take measures to ensure that the content available on the app is legal, appropriate, and complies with applicable laws and regulations. By using the GARVORA NOW mobile application, users agree to the terms of this Privacy Policy and the additional information regarding the content. If users do not agree with these terms, they should not use the app..</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; Regarding information collection, we only collect non-personal information such as device type, operating system, and app usage information in order to improve the app's performance and user experience. As we do not collect any personal information, we do not use any information about users. The non-personal information we collect is solely used for the purpose of improving the app's performance and user experience.</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; We do not share any information about users with any third party as we do not collect any personal information from them. We take the security of users' information seriously, and the app is designed to not store any personal information on the device or on our servers, thus minimizing the risk of any potential data breach or unauthorized access.</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; We do not knowingly collect personal information from children under the age of 13. If a parent or guardian believes that their child has provided us with personal information, they should contact us so that we can delete the information.</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; Regarding content, the GARVORA NOW mobile application shows live streams of SyleZo's authorized and approved TV and radio programs, which are provided by SyleZo and its subsidiary TV and radio channels. All content shown on the app is authorized and approved by SyleZo and its subsidiary TV and radio channels. We take measures to ensure that the content available on the app is legal, appropriate, and complies with applicable laws and regulations.</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; We reserve the right to add, modify, or remove content from the app at any time without prior notice. We may also change the schedule of programs that are available on the app, and we will do our best to notify users of any changes that may affect their use of the app.</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; We expect users of the app to conduct themselves in a responsible and respectful manner. Users are solely responsible for any actions they take while using the app. Users must not use the app to access or share content that is illegal, inappropriate, or violates any applicable laws or regulations.</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; The content available on the app is provided \"as is\" without any warranties or representations, express or implied. SyleZo and its subsidiary TV and radio channels do not guarantee the accuracy, reliability, or completeness of the content available on the app. We are not responsible for any errors, omissions, or inaccuracies in the content available on the app.</p>\n\n" +
                                            "<p>&nbsp;&nbsp;&nbsp;&nbsp; By using the GARVORA NOW mobile application, users agree to the terms of this Privacy Policy and the additional information regarding the content. If users do not agree with these terms, they should not use the app. If users have any questions or concerns about this Privacy Policy or the app, they can contact us at info@broadcaster.example, and we will do our best to address their concerns and provide them with any information they need.</p>";
            // Assigning here replaces any text set in the XAML. The string contains HTML tags and
            // entities, so whether they appear as formatting or as raw markup depends on how the
            // privacy element is configured.
            privacy.Text = policy;

        }
    }
}
