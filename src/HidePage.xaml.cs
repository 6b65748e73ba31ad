/*
 * Hides a private message inside a public text and keeps a history of the results in the local
 * database. The private text's UTF-8 bytes become space-separated 8-bit binary groups, which
 * StringUtility.ConvertBinaryToHidden turns into the hidden form, and that is inserted after the
 * first word of the public text. Every handler reads or replaces HiddenItem on the parent's
 * BindingContext, cast to SecretTextViewModel. Editing or clearing an input swaps in a new item
 * with ID 0 and an empty SecretText, so the next save inserts a row instead of updating the
 * earlier one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SecretText.Models;

using Xamarin.Forms;

using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Text;
using SecretText.Utilities;

namespace SecretText
{	
	public partial class HidePage : ContentPage
	{
        /// <summary>
        /// A non-empty SecretText means the view model already holds a result, so the result is
        /// shown and the hide button is hidden.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!string.IsNullOrEmpty(((SecretTextViewModel)Parent.BindingContext).HiddenItem.SecretText))
            {
                resultLayout.IsVisible = true;
                HideButton.IsVisible = false;
            }
        }
        /// <summary>
        /// Nothing happens while either input's Text still equals the PlaceholderText set in the
        /// constructor. After generating, the item is saved before the result is shown.
        /// </summary>
        async void Handle_Pressed(object sender, System.EventArgs e)
        {
            if(OriginalText.PlaceholderText == OriginalText.Text || HiddenText.PlaceholderText == HiddenText.Text)
            {
                return;
            }
            FinalText.Text=GenerateSecretText(OriginalText.Text, HiddenText.Text);
            await SaveHiddenItemToDatabaseAsync();
            resultLayout.IsVisible = true;
            HideButton.IsVisible = false;
        }

        /// <summary>
        /// Hides the hidden text in the original text using hidden characters.
        /// </summary>
        private string GenerateSecretText(string originalText, string hiddenText)
        {
            // Example: "Hi" gives bytes 0x48 0x69, so binary becomes "01001000 01101001 " with a
            // trailing space. PadLeft restores leading zeros that Convert.ToString drops
            // ("1001000" becomes "01001000"), so every byte is exactly 8 digits. A non-ASCII
            // character such as "é" adds two groups.
            byte[] bytes = Encoding.UTF8.GetBytes(hiddenText.ToCharArray());
            StringBuilder binary = new StringBuilder();
            foreach (byte b in bytes)
            {
                    binary.Append(Convert.ToString(b, 2 ).PadLeft(8,'0'));
                    binary.Append(" ");
            }
            
            string hiddenBinaryText=StringUtility.ConvertBinaryToHidden(binary.ToString());
            // "Hello there world" yields "Hello " + hidden + " there world". A single word "Hello"
            // yields "Hello " + hidden + " ", because joining no words gives "". An empty public
            // text yields " " + hidden + " ".
            string[] words = originalText.Split(' ');

            return words[0]+" "+hiddenBinaryText+" "+string.Join(" ",words.Skip(1));
        }

        /// <summary>
        /// Uses the Share plugin to share the final text.
        /// </summary>
        void Share_PressedAsync(object sender, System.EventArgs e)
        {
            var shareMessage = new ShareMessage
            {
                Text = FinalText.Text,
                Title = "Share!"
            };

            CrossShare.Current.Share(shareMessage);
        }

        /// <summary>
        /// Saves the text as a favorite.
        /// </summary>
        async void Star_PressedAsync(object sender, System.EventArgs e)
        {
            // A null IsFavorite counts as false, so the first tap stars the item. The item is
            // saved again after the toggle.
            var hiddenItem = ((SecretTextViewModel)Parent.BindingContext).HiddenItem;

            hiddenItem.IsFavorite =!(hiddenItem.IsFavorite ?? false);
            await SaveHiddenItemToDatabaseAsync();
        }

        /// <summary>
        /// Resets the secret text when the public text is focused and hides the result.
        /// </summary>
        void OriginalText_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // A new item with ID 0 is built so that later changes don't overwrite the saved or
            // starred row. The typed texts are carried over, and only the result is cleared.
            var secretVM = ((SecretTextViewModel)Parent.BindingContext);
            secretVM.HiddenItem = new HiddenPageItem
            {
                ID = 0,
                PublicText = secretVM.HiddenItem.PublicText,
                PrivateText = secretVM.HiddenItem.PrivateText,
                SecretText = ""
            };
            resultLayout.IsVisible = false;
            HideButton.IsVisible = true;
        }

        /// <summary>
        /// Only resets the secret text when the hidden text is focused and hides the result.
        /// </summary>
        void HiddenText_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            var secretVM = ((SecretTextViewModel)Parent.BindingContext);
            secretVM.HiddenItem = new HiddenPageItem
            {
                ID = 0,
                PublicText = secretVM.HiddenItem.PublicText,
                PrivateText = secretVM.HiddenItem.PrivateText,
                SecretText = ""
            };
            resultLayout.IsVisible = false;
            HideButton.IsVisible = true;
        }

        /// <summary>
        /// Unlike the focus handlers, this one leaves HideButton's visibility as it is.
        /// </summary>
        void Clear_OriginalText(object sender, System.EventArgs e)
        {
            var secretVM = ((SecretTextViewModel)Parent.BindingContext);
            secretVM.HiddenItem = new HiddenPageItem
            {
                ID = 0,
                PublicText = "",
                PrivateText = secretVM.HiddenItem.PrivateText ,
                SecretText = ""
            };
            resultLayout.IsVisible = false;

        }
        void Clear_HiddenText(object sender, System.EventArgs e)
        {
            var secretVM = ((SecretTextViewModel)Parent.BindingContext);
            secretVM.HiddenItem = new HiddenPageItem
            {
                ID = 0,
                PublicText = secretVM.HiddenItem.PublicText,
                PrivateText = "" ,
                SecretText = ""
            };
            resultLayout.IsVisible = false;

        }



        public HidePage ()
		{
			InitializeComponent ();
           
            // These are set after InitializeComponent because the named controls exist only from
            // then on. Handle_Pressed compares each Text against them.
            OriginalText.PlaceholderText = "Public Text";
            HiddenText.PlaceholderText = "Private Text";
        }

        async Task SaveHiddenItemToDatabaseAsync()
        {
            var task = App.Database.GetHiddenPageItemsAsync();
            // The list is ordered by ID, so the first element is the oldest row. Deleting it
            // before inserting keeps the history at twenty items at most. Starred items are
            // removed too; updating an existing row (ID set) deletes none.
            if (task.Result.Count() > 19 && ((SecretTextViewModel)Parent.BindingContext).HiddenItem.ID == 0)
            {
                await App.Database.DeleteHiddenPageItemAsync(task.Result[0]);
            }

            var secretVM = ((SecretTextViewModel)Parent.BindingContext);
            // The timestamp is set on the view model's item just before saving, so each insert or
            // update records when it was saved.
            secretVM.HiddenItem.SaveDate = DateTime.Now;
            await App.Database.SaveHiddenPageItemAsync(secretVM.HiddenItem);
            secretVM.HiddenItem = secretVM.HiddenItem;
        }



        void OnLabelTapped(object sender, EventArgs args)
        {
            // The sender is matched by reference against the two named labels. Any other label
            // only hides the result.
            Label lbl = (Label)sender;

            var secretVM = ((SecretTextViewModel)Parent.BindingContext);

            if (lbl == clearHiddenLabel)
            {
                secretVM.HiddenItem = new HiddenPageItem
                {
                    ID = 0,
                    PublicText = secretVM.HiddenItem.PublicText,
                    PrivateText = "",
                    SecretText =""
                };
            }
            else if (lbl == clearOriginalLabel)
            {
                secretVM.HiddenItem = new HiddenPageItem
                {
                    ID = 0,
                    PublicText = "",
                    PrivateText = secretVM.HiddenItem.PrivateText,
                    SecretText = ""
                };
            }
            resultLayout.IsVisible = false;
        }
    }
}
