/*
 * Plays a click sound and asks for confirmation in a modal before loading the HQ scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TelmeRix;

public class LoadHq : MonoBehaviour {

    [SerializeField]
    private AudioClip _clickSfx;

    public void Load()
    {
        SoundManager.PlaySfx(_clickSfx, 1f);
        // The scene loads only if the modal calls back LoadScene. Load itself never changes
        // scenes.
        ModalWindow.Show(Localizer.Localize("[WarpText_Hq]"), LoadScene);
    }

    void LoadScene()
    {
        SceneLoader.Instance.LoadScene("HQ", true, true);
    }
}
