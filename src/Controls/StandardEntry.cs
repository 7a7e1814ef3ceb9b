/*
 * Extends the Forms Entry with three bindable properties: BorderColor, BorderThickness and
 * CornerRadius. Styles, bindings and XAML can set them. Each CLR property only reads or writes its
 * value through GetValue and SetValue.
 */
using Xamarin.Forms;

namespace TELMEREL.Controls
{
    public class StandardEntry : Entry
    {
        /// <summary>
        /// Until something sets them, the values are Color.Default, zero thickness and zero radius.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(StandardEntry), Color.Default);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create("BorderThickness", typeof(int), typeof(StandardEntry), 0);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create("CornerRadius", typeof(double), typeof(StandardEntry), 0.0);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public int BorderThickness
        {
            get => (int)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
