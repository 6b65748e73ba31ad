// The stand-in phone: starts App as a phone's platform does, takes typed actions from standard
// input and prints the current tab after each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SecretText.Host
{
    public class Phone
    {
        readonly PlatformServices services = new PlatformServices();
        Editor focused;

        public Phone()
        {
            Device.PlatformServices = services;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(services);
            services.Run(() =>
            {
                App = new App();
                App.SendStart();
                Tabs.IsPlatformEnabled = true;
                foreach (var page in Tabs.Children)
                {
                    page.IsPlatformEnabled = true;
                    MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, Alert, page);
                }
                Tabs.SendAppearing();
            });
        }

        public App App { get; private set; }

        public TabbedPage Tabs => (TabbedPage)App.MainPage;

        public static void Main()
        {
            var phone = new Phone();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                phone.Execute(line);
                Console.WriteLine(phone.Screen());
            }
        }

        /// <summary>
        /// Carries out one typed action: tab, type, focus, press or tap.
        /// </summary>
        public void Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, 3);
            var name = words.Length > 1 ? words[1] : "";
            var page = Tabs.CurrentPage;
            var view = Views(((ContentPage)page).Content).FirstOrDefault(v => v.StyleId == name || Text(v) == name);
            var next = Tabs.Children.FirstOrDefault(p => p.Title == name);
            switch (words[0])
            {
                case "tab" when next != null:
                    services.Run(() =>
                    {
                        page.SendDisappearing();
                        Tabs.CurrentPage = next;
                        next.SendAppearing();
                    });
                    break;
                case "type" when view is Editor editor:
                    services.Run(() =>
                    {
                        Focus(editor);
                        // The whole text is set in one change, where a phone's keyboard changes it
                        // a character at a time.
                        editor.Text = words.Length > 2 ? words[2] : "";
                        Focus(null);
                    });
                    break;
                case "focus" when view is Editor editor:
                    services.Run(() => Focus(editor));
                    break;
                case "press" when view is Button button:
                    services.Run(() =>
                    {
                        button.SendPressed();
                        button.SendReleased();
                    });
                    break;
                case "tap" when view is Label label:
                    services.Run(() =>
                    {
                        foreach (var tap in label.GestureRecognizers.OfType<TapGestureRecognizer>())
                        {
                            tap.SendTapped(label);
                        }
                    });
                    break;
                default:
                    Console.WriteLine("Unknown command or name: " + line);
                    break;
            }
        }

        /// <summary>
        /// The tab names, the current one in brackets, then each visible view of the current tab.
        /// </summary>
        public string Screen()
        {
            var screen = new StringBuilder(string.Join(" ", Tabs.Children.Select(p => p == Tabs.CurrentPage ? "[" + p.Title + "]" : p.Title)));
            foreach (var view in Views(((ContentPage)Tabs.CurrentPage).Content))
            {
                screen.AppendLine().Append("  ").Append(view is Button ? "[" + Text(view) + "]" : (view.StyleId ?? view.GetType().Name) + ": " + Text(view));
            }
            return screen.ToString();
        }

        // As on a phone, focusing an editor takes the focus from the one that had it.
        void Focus(Editor editor)
        {
            focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            focused = editor;
            focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        void Alert(Page page, AlertArguments alert)
        {
            // Every alert is printed and answered at once with false, where a phone shows a dialog
            // and waits for the user to dismiss it.
            Console.WriteLine("Alert: " + alert.Title + ": " + alert.Message + " [" + alert.Cancel + "]");
            alert.SetResult(false);
        }

        static IEnumerable<View> Views(View view)
        {
            if (!view.IsVisible)
            {
                return Enumerable.Empty<View>();
            }
            return view is Layout<View> layout ? layout.Children.SelectMany(Views) : new[] { view };
        }

        static string Text(View view)
        {
            return view is Label label ? label.Text : view is Button button ? button.Text : (view as Editor)?.Text;
        }
    }
}
