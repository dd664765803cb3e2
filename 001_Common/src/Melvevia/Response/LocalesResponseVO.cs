/*
 * Response body listing locales, starting as an empty list, plus a shared static fallback locale
 * with code "EN" and description "English".
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
	public sealed class LocalesResponseVO
	{
		public static readonly Locale FallbackLocale = new Locale { locale = "EN", description = "English" };

		public List<Locale> locales { get; set; }

		public LocalesResponseVO()
		{
			locales = new List<Locale>();
		}
		
		public sealed class Locale
		{
			public string locale { get; set; }
			public string description { get; set; }
		}
	}
}
