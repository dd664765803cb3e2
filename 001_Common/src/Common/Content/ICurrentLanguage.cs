/*
 * Contract that exposes the current language code in two forms.
 */
namespace Common.Content
{
    public interface ICurrentLanguage
    {
        string CurrentLanguageCode { get; }
        string CurrentLanguageCodeOrEmpty { get; }

    }
}
