/*
 * Declares reading the current culture and applying the locale; LiveCamDataHelper uses the
 * culture's two-letter language code.
 */
using System.Globalization;

namespace Reskin.Soundboard.Core.Services.Localization
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale();
    }
}
