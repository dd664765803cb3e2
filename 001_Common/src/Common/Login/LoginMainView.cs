/*
 * Switches the login screen between its content pages and a matching background. Two PageGroups
 * always change together. The welcome page pairs with the bottom background, while the
 * registration, login, password-reset and lost-username overlays pair with the top background.
 */
using CalvaVan.UI;
using UnityEngine;

namespace Common.Login
{
    public class LoginMainView : MonoBehaviour
    {
        [Header("Content")]
        [SerializeField] private PageGroup _pageGroup;
        [SerializeField] private Page _welcomePage;
        [SerializeField] private Page _registrationOverlay;
        [SerializeField] private Page _loginOverlay;
        [SerializeField] private Page _resetPasswordOverlay;
        [SerializeField] private Page _lostUsernameOverlay;

        [Header("Background")]
        [SerializeField] private PageGroup _backgroundPageGroup;
        [SerializeField] private Page _bottomPage;
        [SerializeField] private Page _topPage;

        public void ShowWelcomePages()
        {
            ShowBottomPage(_welcomePage);
        }

        public void ShowRegistrationPages()
        {
            ShowTopPage(_registrationOverlay);
        }

        public void ShowLoginPages()
        {
            ShowTopPage(_loginOverlay);
        }

        public void ShowResetPages()
        {
            ShowTopPage(_resetPasswordOverlay);
        }

        public void ShowLostUsernamePages()
        {
            ShowTopPage(_lostUsernameOverlay);
        }

        /// <summary>
        /// The four overlay methods share this path, so none of them can switch the content without
        /// also raising the top background.
        /// </summary>
        private void ShowTopPage(Page page)
        {
            _pageGroup.SetCurrentPage(page);
            _backgroundPageGroup.SetCurrentPage(_topPage);
        }

        /// <summary>
        /// Used only for the welcome page.
        /// </summary>
        private void ShowBottomPage(Page page)
        {
            _pageGroup.SetCurrentPage(page);
            _backgroundPageGroup.SetCurrentPage(_bottomPage);
        }
    }
}
