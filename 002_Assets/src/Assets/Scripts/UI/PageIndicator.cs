using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows which page a paged view is on: one marker for each page, only the current page's shown.
    /// </summary>
    public class PageIndicator : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The current-page marker of each page, in page order")]
        private GameObject[] _pageMarkers = new GameObject[0];

        /// <summary>
        /// A page outside the markers shows none.
        /// </summary>
        public void IndicatePage(int page)
        {
            for (int i = 0; i < _pageMarkers.Length; i++)
            {
                _pageMarkers[i].SetActive(i == page);
            }
        }
    }
}
