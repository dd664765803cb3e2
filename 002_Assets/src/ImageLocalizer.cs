/*
 * Sets an Image's sprite from Resources by the current language, once at start and again each time
 * Localizer reports a language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLocalizer : MonoBehaviour
{
    private Image _image;

    [SerializeField]
    private string _resourcesString = "Logos/{0}_Logo";

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    private void Start()
    {
        Localize();

        Localizer.LanguageChanged += OnLanguageChanged;
    }

    private void OnDestroy()
    {
        Localizer.LanguageChanged -= OnLanguageChanged;
    }

    public void Localize()
    {
        if (_image == null)
        {
            return;
        }

        // Only the first two letters of the id fill the pattern: "es-ES" with the default pattern
        // gives "Logos/es_Logo".
        var filename = string.Format(_resourcesString, Localizer.CurrentLanguageId.Substring(0,2));
        var sprite = Resources.Load<Sprite>(filename);

        // When no sprite is found, the image keeps the sprite it had.
        if (sprite)
        {
            _image.sprite = sprite;
            _image.SetNativeSize();
        }

        Resources.UnloadUnusedAssets();
    }
    
    private void OnLanguageChanged(string language)
    {
        Localize();
    }
}
