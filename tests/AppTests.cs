/*
 * Drives the whole app through the Phone host's typed commands and checks what the tabs show, what
 * the view model holds, what is printed and which database rows exist. xUnit builds a new instance
 * of this class for each test, so each test gets a new phone and emptied tables. The static
 * database object and its file are shared by all tests.
 */
using System;
using System.IO;
using System.Linq;
using SecretText.Host;
using SecretText.Models;
using SecretText.Utilities;
using Xamarin.Forms;
using Xunit;

namespace SecretText.Tests
{
    // One class, so the tests run one at a time on the one database, in a temporary folder.
    public class AppTests
    {
        readonly StringWriter output = new StringWriter();
        readonly Phone phone;

        public AppTests()
        {
            // On Linux, .NET reads LocalApplicationData from XDG_DATA_HOME, so the file goes to
            // the temporary folder; this must come before the first read of App.Database, which
            // creates its object only once.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "SecretText.Tests"));
            // Redirected first, so alert, share and unknown-command lines reach output.
            Console.SetOut(output);
            phone = new Phone();
            // The file outlives each test and each run, so both tables are emptied here.
            App.Database.DeleteAllHiddenPageItemsAsync().Wait();
            App.Database.DeleteAllUnhiddenPageItemsAsync().Wait();
        }

        SecretTextViewModel ViewModel => (SecretTextViewModel)phone.Tabs.BindingContext;

        void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                phone.Execute(command);
            }
        }

        T View<T>(string name) => phone.Tabs.CurrentPage.FindByName<T>(name);

        string Hide(string publicText, string privateText)
        {
            // Types the public text, then the private text, presses Hide and returns what
            // FinalText shows.
            Run("type OriginalText " + publicText, "type HiddenText " + privateText, "press Hide");
            return View<Editor>("FinalText").Text;
        }

        [Fact]
        public void HideGeneratesAndSavesTheSecretText()
        {
            // With no private text typed, Hide saves no row and keeps the result hidden.
            Run("type OriginalText Hello big world", "press Hide");
            Assert.Empty(App.Database.GetHiddenPageItemsAsync().Result);
            Assert.False(View<View>("resultLayout").IsVisible);

            var secret = Hide("Hello big world", "Secret é 😀");
            // Only zero-width characters are added, in one run inside the first gap between words,
            // with a space on each side.
            Assert.Matches("^Hello [\u200B\u200C\u200D]+ big world$", secret);
            // The é takes two UTF-8 bytes and the emoji four, so this checks multi-byte text
            // through the eight-digit decode.
            Assert.Equal("Secret é 😀", StringUtility.ConvertHiddenToString(secret));
            var row = Assert.Single(App.Database.GetHiddenPageItemsAsync().Result);
            Assert.Equal(new[] { "Hello big world", "Secret é 😀", secret }, new[] { row.PublicText, row.PrivateText, row.SecretText });
            Assert.True(View<View>("resultLayout").IsVisible);
            Assert.False(View<View>("HideButton").IsVisible);
        }

        [Fact]
        public void StarMarksAndUnmarksTheSavedRow()
        {
            Hide("Hello world", "x");
            // Star flips the favorite mark of the row just saved without adding a row; a second
            // press clears it.
            Run("press Star");
            var starred = Assert.Single(App.Database.GetStarredPageItemsAsync().Result);
            Assert.Equal(Assert.Single(App.Database.GetHiddenPageItemsAsync().Result).ID, starred.ID);
            Run("press Star");
            Assert.Empty(App.Database.GetStarredPageItemsAsync().Result);
        }

        [Fact]
        public void ShareSendsTheSecretTextFromBothTabs()
        {
            var secret = Hide("Hello world", "x");
            Run("press Share", "tab Unhide", "type UnhideText " + secret, "press Unhide", "press Share");
            // The Hide tab shares the secret text and the Unhide tab shares the message read back
            // from it, both under the title Share!.
            var shared = output.ToString().Split('\n').Where(line => line.StartsWith("Shared: "));
            Assert.Equal(new[] { "Shared: Share! " + secret, "Shared: Share! x" }, shared);
        }

        [Fact]
        public void ClearingAndFocusingResetTheResult()
        {
            Hide("Hello world", "x");
            // A second hide adds a second row instead of changing the first.
            Run("type HiddenText y", "press Hide");
            Assert.Equal(2, App.Database.GetHiddenPageItemsAsync().Result.Count);
            Run("tap clearOriginalLabel");
            Assert.Equal("Public Text", View<Editor>("OriginalText").Text);
            Assert.False(View<View>("resultLayout").IsVisible);
        }

        [Fact]
        public void TabsShowTheItemsTheViewModelCarries()
        {
            // Setting the items raises PropertyChanged, and each tab then shows the item's texts
            // and result as if it had produced them.
            ViewModel.HiddenItem = new HiddenPageItem { SecretText = "secret" };
            ViewModel.UnHiddenItem = new UnhiddenPageItem { PrivateText = "message", SecretText = "pasted" };
            Run("tab Unhide");
            Assert.Equal("pasted", View<Editor>("UnhideText").Text);
            Assert.Equal("message", View<Editor>("UnhiddenText").Text);
            Assert.True(View<View>("resultLayout").IsVisible);
            Run("tab Hide");
            Assert.True(View<View>("resultLayout").IsVisible);
            Assert.False(View<View>("HideButton").IsVisible);
        }

        [Fact]
        public void UnhideShowsAndSavesTheMessage()
        {
            var secret = Hide("Hello world", "Secret é");
            Run("tab Unhide", "type UnhideText " + secret, "press Unhide");
            Assert.Equal("Secret é", View<Editor>("UnhiddenText").Text);
            var row = Assert.Single(App.Database.GetUnhiddenPageItemsAsync().Result);
            Assert.Equal(new[] { "Secret é", secret }, new[] { row.PrivateText, row.SecretText });

            Run("type UnhideText no secret", "press Unhide");
            // The first "Alert:" is the phone's print prefix and the second is the alert's title;
            // the message ends in a space, hence the two spaces before [OK].
            Assert.Contains("Alert: Alert: No secret text found in the message!  [OK]", output.ToString());
            // The failed unhide saves no row.
            Assert.Single(App.Database.GetUnhiddenPageItemsAsync().Result);
        }

        [Fact]
        public void HistoriesKeepTwenty()
        {
            // Twenty rows fill each history, so the next save drops the oldest: with IDs 1 to 20,
            // one more save leaves IDs 2 to 21, oldest first.
            for (var i = 0; i < 20; i++)
            {
                App.Database.SaveHiddenPageItemAsync(new HiddenPageItem()).Wait();
                App.Database.SaveUnhiddenPageItemAsync(new UnhiddenPageItem()).Wait();
            }
            var oldestHidden = App.Database.GetHiddenPageItemsAsync().Result[0].ID;
            var oldestUnhidden = App.Database.GetUnhiddenPageItemsAsync().Result[0].ID;
            var secret = Hide("Hello world", "x");
            // Starring updates the hide row rather than adding one.
            Run("press Star", "tab Unhide", "type UnhideText " + secret, "press Unhide");

            var hidden = App.Database.GetHiddenPageItemsAsync().Result;
            var unhidden = App.Database.GetUnhiddenPageItemsAsync().Result;
            Assert.Equal(new long[] { 20, oldestHidden + 1, 20, oldestUnhidden + 1 }, new[] { hidden.Count, hidden[0].ID, unhidden.Count, unhidden[0].ID });
            Assert.Equal(secret, hidden[19].SecretText);
            Assert.Equal(secret, unhidden[19].SecretText);
        }

        [Fact]
        public void DatabaseGetsAndDeletesRows()
        {
            var database = App.Database;
            var hidden = new[] { new HiddenPageItem { PublicText = "a" }, new HiddenPageItem() };
            var unhidden = new[] { new UnhiddenPageItem { PrivateText = "b" }, new UnhiddenPageItem() };
            foreach (var item in hidden)
            {
                database.SaveHiddenPageItemAsync(item).Wait();
            }
            foreach (var item in unhidden)
            {
                database.SaveUnhiddenPageItemAsync(item).Wait();
            }
            // Each save filled in its item's auto-increment ID, which the lookups and deletes use.
            Assert.Equal("a", database.GetHiddenPageItemAsync(hidden[0].ID).Result.PublicText);
            Assert.Equal("b", database.GetUnhiddenPageItemAsync(unhidden[0].ID).Result.PrivateText);

            database.DeleteHiddenPageItemAsync(hidden[0]).Wait();
            database.DeleteUnhiddenPageItemAsync(unhidden[0]).Wait();
            Assert.Equal(hidden[1].ID, Assert.Single(database.GetHiddenPageItemsAsync().Result).ID);
            Assert.Equal(unhidden[1].ID, Assert.Single(database.GetUnhiddenPageItemsAsync().Result).ID);

            database.DeleteAllHiddenPageItemsAsync().Wait();
            database.DeleteAllUnhiddenPageItemsAsync().Wait();
            Assert.Empty(database.GetHiddenPageItemsAsync().Result);
            Assert.Empty(database.GetUnhiddenPageItemsAsync().Result);
        }
    }
}
