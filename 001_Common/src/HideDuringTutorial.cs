/*
 * Deactivates its GameObject while the player's tutorial index is below the configured threshold.
 */
using UnityEngine;
using TelmeRix;

public class HideDuringTutorial : MonoBehaviour
{

    [SerializeField]
    private int tutorialIndex;

    private void Update()
    {
        // Once deactivated, Update stops running, so this component never shows the object again
        // by itself.
        if (Player.Instance.TutorialIndex < tutorialIndex)
        {
            gameObject.SetActive(false);
        }
    }

}
