using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GalnoRex.Content
{
    public class CountryCodeDetectOverrideView : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Text _currentOverrideText;

        [Inject]
        private CountryCodeDetectOverride _codeDetectOverride;

        private System.Collections.IEnumerator Start()
        {
            while (enabled)
            {
                yield return null;

#if UNITY_EDITOR
                while (!CheckTouches() && !Input.GetKeyDown(KeyCode.Minus))
                {
                    yield return null;
                }
#else
                while (!CheckTouches())
                {
                    yield return null;
                }
#endif

                float startCheckTime = Time.realtimeSinceStartup;
                while (CheckTouches() && !CheckTime(startCheckTime))
                {
                    yield return null;
                }


                if (CheckTime(startCheckTime))
                    SetVisible(true);
            }
        }

        public void SetCountryCode(string countryCode)
        {
            if (countryCode.Length != 2)
                return;

            countryCode = countryCode.ToUpperInvariant();

            _codeDetectOverride.SetCountryCodeOverride(countryCode);
            _currentOverrideText.text = _codeDetectOverride.LastDetectedCountryCode;

            SetVisible(false);
        }

        public void RemoveOverride()
        {
            _codeDetectOverride.RemoveCountryCodeOverride();
            _currentOverrideText.text = string.Empty;

            SetVisible(false);
        }

        public void SetVisible(bool visible)
        {
            _panel.SetActive(visible);
        }

        private bool CheckTouches()
        {
            return Input.touchCount == 3
            && (Input.GetTouch(0).phase != TouchPhase.Canceled)
            && (Input.GetTouch(1).phase != TouchPhase.Canceled)
            && (Input.GetTouch(2).phase != TouchPhase.Canceled);
        }

        private bool CheckTime(float startTime)
        {
            return Time.realtimeSinceStartup - startTime >= 2f;
        }
    }
}
