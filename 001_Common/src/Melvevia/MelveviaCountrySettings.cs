/*
 * Holds the terms, privacy and FAQ links that apply to a set of country codes, and can be edited
 * as a Unity asset. Callers choose an asset by asking whether a code is in its list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melvevia
{
   /// <summary>
   /// Used to keep track of the the the urls for a particular country.
   /// </summary>
   [CreateAssetMenu]
   public class MelveviaCountrySettings : ScriptableObject
   {
      [SerializeField][UrlField][Header("Legal")] private string _termsOfUseUrl;
      [SerializeField][UrlField] private string _privacyUrl;
      [SerializeField][UrlField] private string _faqUrl;
      [SerializeField][HideInInspector][Header("Countries")]
      private List<string> _countryCodes = new List<string>();

      public string TermsOfUseUrl { get { return _termsOfUseUrl; } }
      public string PrivacyUrl { get { return _privacyUrl; } }
      public string FaqUrl { get { return _faqUrl; } }

      public bool AppliesForCountry(string countryCode)
      {
         // The match is exact and case-sensitive, so "us" does not match "US". An empty list
         // matches no country.
         return _countryCodes.Contains(countryCode);
      }
   }
}
