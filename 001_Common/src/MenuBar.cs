/*
 * Fades a transition overlay in over half a second and then leaves the inventory menu. It goes to
 * the kingdom tutorial scene while the tutorial index is 2 or lower, and to the last kingdom
 * otherwise.
 */
using System.Collections;
using UnityEngine;
using TelmeRix;

/// <summary>
/// This behaviour controls the bar in the inventory menu
/// </summary>
public class MenuBar : MonoBehaviour {

    private const float TRANSITION_DURATION = 0.5f;
    private const int TUTORIAL_INDEX_KINGDOM_START_SWORD = 2;

    [SerializeField]
    private CanvasGroup _transitionCanvas;

    private void Awake() {
    }

    #region Interaction
    public void CloseCharacterMenu() {
        // Starting only from a fully transparent overlay keeps a second tap from running the fade
        // again.
        if (Mathf.Approximately(_transitionCanvas.alpha, 0f)) {
            StartCoroutine(BackToWorld());
        }
    }

    private IEnumerator BackToWorld() {

        float timer = 0f;
        while (timer < TRANSITION_DURATION) {

            timer += Time.deltaTime;
            // Alpha follows elapsed time, so after 0.25 of the 0.5 seconds it is 0.5.
            _transitionCanvas.alpha = Mathf.Lerp(0f, 1f, timer / TRANSITION_DURATION);

            yield return null;
        }

        _transitionCanvas.alpha = 1f;

        if(Player.Instance.TutorialIndex <= TUTORIAL_INDEX_KINGDOM_START_SWORD) {
            Player.Instance.TutorialIndex = TUTORIAL_INDEX_KINGDOM_START_SWORD;
            SceneLoader.Instance.LoadScene("KingdomTutorial", Color.black);
        } else {
            WorldLoader.Instance.LoadLastKingdom(Color.black);
        }
    }
    #endregion
}
