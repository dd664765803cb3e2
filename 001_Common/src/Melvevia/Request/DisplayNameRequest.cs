/*
 * Request body sending a list of display names with a locale, which is "en" when none is passed.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
    public class DisplayNameRequest
    {
        public List<string> uniqueDisplayName { get; set; }

        public string locale { get; set; }

        public DisplayNameRequest(List<string> names, string languageCode = "en")
        {
            uniqueDisplayName = names;
            locale = languageCode;
        }
    }
}
