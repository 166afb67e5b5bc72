using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Converters
{
    /// <summary>
    /// Turns true into false and false into true; it is its own markup extension, so the XAML
    /// can use it as {converters:InverseBoolConverter}.
    /// </summary>
    public class InverseBoolConverter : IValueConverter, IMarkupExtension
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return !(value is bool boolValue && boolValue);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        public Object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
