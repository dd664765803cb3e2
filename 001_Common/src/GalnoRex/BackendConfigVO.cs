/*
 * Describes the backend configuration: app version, a country-to-number map, per-country host and
 * key settings, language options, base URLs and a list of markets. The constructor fills the
 * country map and both lists so they are non-null before any values are assigned, while url,
 * markets and default_app_language start out null. Urls builds the content and video addresses by
 * appending fixed suffixes to the uploads base.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex
{
    public class BackendConfigVO
    {
        public BackendConfigVO()
        {
            // Keys compare case-insensitively, so "de" and "DE" find the same entry.
            countries = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            configs = new List<CountryConfig>();
            app_languages = new List<LanguageOptionVO>();
        }

        public string app_version { get; set; }

        public Dictionary<string, int> countries { get; set; }
        public List<CountryConfig> configs { get; set; }

        public LanguageOptionVO default_app_language { get; set; }
        public List<LanguageOptionVO> app_languages { get; set; }

        public Urls url { get; set; }

        public List<Market> markets { get; set; }

        public class CountryConfig
        {
            public CountryConfig()
            {
            }

            public string host { get; set; }
            public string access_key { get; set; }
            public string access_secret { get; set; }
        }

        public class Urls
        {
            public Urls()
            {
            }

            public string base_url_api { get; set; }
            public string base_url_uploads { get; set; }

            public string base_url_content
            {
                // The suffix is appended with no separator added, so base_url_uploads must end
                // with "/"; "uploads/" gives "uploads/content-api/".
                get { return base_url_uploads + "content-api/"; }
            }

            public string base_url_video
            {
                get { return base_url_uploads + "video/"; }
            }
        }

        public class Market
        {
            public Market()
            {
                // Starts as an empty array rather than null, so ToString has an array to format
                // even when no list was assigned.
                country_code_list = new string[0];
            }

            /// <summary>
            /// unchecked((uint)-1) is uint.MaxValue, 4294967295, an id kept apart from ordinary
            /// market ids.
            /// </summary>
            public static readonly Market UnknownMarket = new Market { id = unchecked((uint)(-1)), name = "UNKNOWN" };

            public uint id { get; set; }

            public string name { get; set; }

            public string locale { get; set; }

            public string country_code { get; set; }

            public string[] country_code_list { get; set; }

            public string host { get; set; }

            public string access_key { get; set; }

            public string access_secret { get; set; }

            public override string ToString()
            {
                return string.Format("<market {0} ({1})> [{2}]", name, id, country_code_list.ToNiceString());
            }
        }
    }
}
