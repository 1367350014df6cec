/*
 * Defines three WPF controls, derived from Button and RadioButton, that add image-valued
 * dependency properties so XAML, styles and bindings can give each instance its own pictures. Each
 * property is registered without metadata, so it is null until set, and its wrapper only forwards
 * to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace UIResource
{
    public class ImageButton : Button
    {
        /// <summary>
        /// The registered name must match the wrapper property's name for XAML to resolve it.
        /// </summary>
        public static readonly DependencyProperty PrevImageSourceProperty = DependencyProperty.Register("PrevImageSource", typeof(ImageSource), typeof(ImageButton));
        public ImageSource PrevImageSource
        {
            get { return (ImageSource)GetValue(PrevImageSourceProperty); }
            // XAML and bindings call SetValue directly, so logic added to this setter would not
            // run for them.
            set { SetValue(PrevImageSourceProperty, value); }
        }

        public static readonly DependencyProperty BackImageSourceProperty = DependencyProperty.Register("BackImageSource", typeof(ImageSource), typeof(ImageButton));
        public ImageSource BackImageSource
        {
            get { return (ImageSource)GetValue(BackImageSourceProperty); }
            set { SetValue(BackImageSourceProperty, value); }
        }
    }

    public class TitleRadioButton : RadioButton
    {
        public static readonly DependencyProperty TitleImageSourceProperty = DependencyProperty.Register("TitleImageSource", typeof(ImageSource), typeof(TitleRadioButton));
        public ImageSource TitleImageSource
        {
            get { return (ImageSource)GetValue(TitleImageSourceProperty); }
            set { SetValue(TitleImageSourceProperty, value); }
        }
    }

    public class TitleVerticalButton : Button
    {
        /// <summary>
        /// Registered separately from TitleRadioButton's property of the same name; the different
        /// owner type keeps the two registrations from clashing.
        /// </summary>
        public static readonly DependencyProperty TitleImageSourceProperty = DependencyProperty.Register("TitleImageSource", typeof(ImageSource), typeof(TitleVerticalButton));
        public ImageSource TitleImageSource
        {
            get { return (ImageSource)GetValue(TitleImageSourceProperty); }
            set { SetValue(TitleImageSourceProperty, value); }
        }
    }
}
