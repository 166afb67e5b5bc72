/*
 * XAML markup extension that looks up Text as a key in this assembly's AppResource resources,
 * using the culture reported by the platform's ILocalize service.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Reskin.Soundboard.Core.Services.Localization;

namespace Reskin.Soundboard.Core.Extensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "Reskin.Soundboard.Core.Resources.AppResource";

        public String Text { get; set; }

        public Object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return null;
            }
            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            // A new ResourceManager is built on every call; a key with no entry yields null, as
            // does a null Text.
            String translation = resmgr.GetString(Text, ci);

            return translation;
        }
    }
}
