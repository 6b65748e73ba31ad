/*
 * Starts the app on a tabbed page with a Hide tab and an Unhide tab that share one view model. It
 * also opens a single database object on first use, with its file in the local application data
 * folder, and keeps that object for every later caller of the static Database property.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace SecretText
{
    public class App : Application
    {
        static SecretTextDatabase database;

        public static SecretTextDatabase Database
        {
            get
            {
                if (database == null)
                {
                    // The Create option makes the folder when it is missing, so the database file
                    // can be created inside it.
                    var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    database = new SecretTextDatabase(Path.Combine(folder, "SecretText.db3"));
                }
                return database;
            }
        }

        public App()
        {
            // Both pages cast their parent's BindingContext, so they are the tabs' direct children.
            MainPage = new TabbedPage
            {
                BindingContext = new SecretTextViewModel(),
                Children =
                {
                    new HidePage { Title = "Hide" },
                    new UnHidePage { Title = "Unhide" }
                }
            };
        }
    }
}
