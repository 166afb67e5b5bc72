/*
 * Accepts a string only if it parses as an absolute URI with an http or https scheme; null,
 * relative paths and ftp addresses give false.
 */
using System;
namespace Reskin.Soundboard.Core.Helpers
{
    public class UriHelper
    {
        #region Methods

        public static Boolean IsValidURI(String uri)
        {
            if (!Uri.TryCreate(uri, UriKind.Absolute, out Uri uriResult))
            {
                return false;
            }

            return uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps;
        }
        #endregion
    }
}
