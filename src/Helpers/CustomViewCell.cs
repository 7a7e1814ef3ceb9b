/*
 * A ViewCell that adds a bindable SelectedItemBackgroundColor property, defaulting to
 * Color.Default, which XAML can set or bind; this class only stores the value.
 */
using Xamarin.Forms;

namespace TELMEREL.Helpers
{
    public class CustomViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
            BindableProperty.Create("SelectedItemBackgroundColor", typeof(Color), typeof(CustomViewCell), Color.Default);

        public Color SelectedItemBackgroundColor
        {
            get => (Color)GetValue(SelectedItemBackgroundColorProperty);
            set => SetValue(SelectedItemBackgroundColorProperty, value);
        }
    }
}
