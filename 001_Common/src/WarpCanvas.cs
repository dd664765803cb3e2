/*
 * Asks the player through a dialogue character whether to warp to a kingdom town. It remembers the
 * choice so AcceptWarp can load that world. DeclineWarp hides the character and then the canvas.
 */
using System.Collections;
using UnityEngine;

public class WarpCanvas : MonoBehaviour
{

    [SerializeField]
    private DialogueCharacter _character;

    private int _townId;
    private Kingdom _kingdom;

    public void Show(Kingdom kingdom, int townId)
    {
        gameObject.SetActive(true);
        // The localization key is built from the kingdom value, in the form
        // "[WarpText_<kingdom>]".
        _character.Show(Localizer.Localize(string.Format("[WarpText_{0}]", kingdom)), true, null);
        _townId = townId;
        _kingdom = kingdom;
    }

    public void AcceptWarp()
    {
        WorldLoader.Instance.LoadWorld(_kingdom, _townId);
    }
    
    public void DeclineWarp ()
    {
        _character.Hide();
        // Deactivation waits half a second so the character's hide can play before the canvas
        // disappears.
        StartCoroutine(WaitAndDo(.5f, DisableObject));
    }

    private void DisableObject ()
    {
        gameObject.SetActive(false);
    }

    private static IEnumerator WaitAndDo(float duration, System.Action callback)
    {
        yield return Yielders.Wait(duration);
        callback.Invoke();
    }
}
