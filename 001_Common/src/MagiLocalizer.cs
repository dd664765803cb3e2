/*
 * Maps the localizer's current language id to a short language code. English and any id not listed
 * give an empty string.
 */
using Common.Content;

public class MagiLocalizer : ICurrentLanguage
{
	public string CurrentLanguageCode
	{
		get
		{
			return GetCurrentLanguage();
		}
	}

	public string CurrentLanguageCodeOrEmpty
	{
		get
		{
			return Localizer.CurrentLanguageId == "en-US" ? string.Empty : CurrentLanguageCode;
		}
	}

	private string GetCurrentLanguage()
	{
		var id = Localizer.CurrentLanguageId;
		// Example: "pt-BR" gives "pt". Both Chinese ids keep their second part after an
		// underscore, as "zh-HK" gives "zh_HK".
		switch (id)
		{
			case "en-US":
				return string.Empty;
			case "es-ES":
				return "es";
			case "it-IT":
				return "it";
			case "fr-FR":
				return "fr";
			case "pt-BR":
				return "pt";
			case "tr-TR":
				return "tr";
			case "ru-RU":
				return "ru";
			case "ko-KR":
				return "ko";
			case "ja-JP":
				return "ja";
			case "zh-CH":
				return "zh_CH";
			case "zh-HK":
				return "zh_HK";
			default:
				return string.Empty;
		}
	}

}
