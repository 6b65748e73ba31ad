/*
 * Recovers a message hidden in pasted text and keeps a history of the recoveries.
 * StringUtility.ConvertHiddenToString extracts the message; an empty result brings up an alert and
 * nothing is stored. Otherwise the message is shown and saved as a new UnhiddenPageItem, with the
 * recovered message in PrivateText and the pasted text in SecretText. OnAppearing restores a
 * result from the view model's UnHiddenItem, but saving here never updates it.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using SecretText.Models;

using Plugin.Share;
using Plugin.Share.Abstractions;
using SecretText.Utilities;

namespace SecretText
{	
	public partial class UnHidePage : ContentPage
	{
        public UnHidePage()
        {
            InitializeComponent();
            UnhideText.PlaceholderText = "Paste text here to show hidden text.";
        }

        async void Unhide_Pressed(object sender, EventArgs e)
        {
            if (UnhideText.PlaceholderText == UnhideText.Text)
            {
                return;
            }
            var hiddenMessage = StringUtility.ConvertHiddenToString(UnhideText.Text);
            // An empty extraction means the pasted text held nothing hidden, so the user is
            // alerted and nothing is saved or shown.
            if(hiddenMessage == string.Empty)
            {
                await DisplayAlert("Alert", "No secret text found in the message! ", "OK");
                return;
            }
			UnhiddenText.Text = hiddenMessage;
            // The order of the arguments matters: the recovered message becomes PrivateText and
            // the pasted text becomes SecretText, which is the mapping OnAppearing reads back.
            await SaveUnHiddenItemToDatabaseAsync(hiddenMessage,UnhideText.Text);
            resultLayout.IsVisible = true;
            UnhideButton.IsVisible = false;
        }

        void UnhideText_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            resultLayout.IsVisible = false;
            UnhideButton.IsVisible = true;
        }

        void Clear_UnhideText(object sender, System.EventArgs e)
        {
            UnhideText.Text = "";
            resultLayout.IsVisible = false;
            UnhideButton.IsVisible = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var secretVM = ((SecretTextViewModel)Parent.BindingContext);
            // Restores the last recovered message when the view model carries one, mapping the
            // fields back the way they were saved: the pasted text and its recovered message.
            if (!string.IsNullOrEmpty(secretVM.UnHiddenItem.SecretText))
            {
                UnhideText.Text = secretVM.UnHiddenItem.SecretText;
                UnhiddenText.Text = secretVM.UnHiddenItem.PrivateText;
                resultLayout.IsVisible = true;
                UnhideButton.IsVisible = false;
            }
        }

        void Share_PressedAsync(object sender, System.EventArgs e)
        {
            var shareMessage = new ShareMessage
            {
                Text = UnhiddenText.Text,
                Title = "Share!"
            };

            CrossShare.Current.Share(shareMessage);
        }

        async System.Threading.Tasks.Task SaveUnHiddenItemToDatabaseAsync(string privateText, string secretText)
        {
            var task = App.Database.GetUnhiddenPageItemsAsync();
            // With more than 19 rows, the lowest-ID row is deleted before the insert, so the
            // history stays at twenty. Only one row is removed per save.
            if (task.Result.Count() > 19)
            {
                await App.Database.DeleteUnhiddenPageItemAsync(task.Result[0]);
            }

            // No ID is assigned, so it keeps its default of 0 and SaveUnhiddenPageItemAsync always
            // inserts a new row.
            UnhiddenPageItem item = new UnhiddenPageItem
            {
                PrivateText = privateText,
                SecretText = secretText,
                SaveDate = DateTime.Now
            };
            await App.Database.SaveUnhiddenPageItemAsync(item);
        }

        void OnLabelTapped(object sender, EventArgs args)
        {
            // Every tapped label clears the pasted text and restores the unhide button, whatever
            // label sent it.
            UnhideText.Text = "";
            resultLayout.IsVisible = false;
            UnhideButton.IsVisible = true;
        }
    }
}
