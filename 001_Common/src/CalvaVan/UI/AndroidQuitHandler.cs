/*
 * When Escape (the Android back key) is released while this object is active, it registers a quit
 * request with the shared back-button controller. Because the default priority is Int32.MinValue,
 * this request is used only if no other request is stored in that frame.
 */
using System;
using UnityEngine;
using Zenject;

namespace CalvaVan.UI
{
    public class AndroidQuitHandler : MonoBehaviour
    {
        #region Dependencies
        [Inject]
        private IAndroidBackButtonController _controller;
        #endregion

        #region Unity Properties
        [SerializeField]
        private int _priority = Int32.MinValue;
        #endregion

        private void Update()
        {
            if (!gameObject.activeInHierarchy || !Input.GetKeyUp(KeyCode.Escape))
            {
                return;
            }

            _controller.SetBackEventObject(OnQuit, _priority);
        }

        private void OnQuit()
        {
            // If a modal window exists, the player has to confirm first, and Application.Quit is
            // passed in as the confirmation callback.
            if (ModalWindow.HasInstance())
            {
                ModalWindow.Show(Localizer.Localize("[closegame]"), Application.Quit);
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
