using Xamarin.Forms;

namespace SecretText
{
    /// <summary>
    /// An editor that shows its placeholder in Text while it is empty and not focused, and
    /// empties a Text equal to the placeholder when it is focused.
    /// </summary>
    public class PlaceholderEditor : Editor
    {
        public static readonly BindableProperty PlaceholderTextProperty =
            BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(PlaceholderEditor));

        public PlaceholderEditor()
        {
            Focused += (sender, e) =>
            {
                if (Text == PlaceholderText)
                {
                    Text = "";
                }
            };
        }

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (string.IsNullOrEmpty(Text) && !IsFocused)
            {
                Text = PlaceholderText;
            }
        }
    }
}
