/*
 * Holds the current hide item and unhide item that the two tabs bind to, and raises
 * PropertyChanged whenever either one is replaced.
 */
using System.ComponentModel;
using SecretText.Models;

namespace SecretText
{
    public class SecretTextViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Both start as blank items rather than null, so the tabs have values to bind to before
        /// anything is saved.
        /// </summary>
        HiddenPageItem hiddenItem = new HiddenPageItem();
        UnhiddenPageItem unHiddenItem = new UnhiddenPageItem();

        public event PropertyChangedEventHandler PropertyChanged;

        // Every set raises PropertyChanged, even with the same item, so the bindings read it again.
        public HiddenPageItem HiddenItem
        {
            get { return hiddenItem; }
            set
            {
                hiddenItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HiddenItem)));
            }
        }

        public UnhiddenPageItem UnHiddenItem
        {
            get { return unHiddenItem; }
            set
            {
                unHiddenItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UnHiddenItem)));
            }
        }
    }
}
