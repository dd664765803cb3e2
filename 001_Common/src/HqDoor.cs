/*
 * Handles the HQ door button. Players whose tutorial index is below 3 go to the KingdomTutorial
 * scene, and everyone else goes to the last kingdom scene from WorldLoader. The focus id is reset
 * first in both cases.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TelmeRix;

public class HqDoor : MonoBehaviour
{
	private void Start()
    {
        GetComponent<Button>().onClick.AddListener(Click);
	}

    private void Click()
    {
        if (Player.Instance.TutorialIndex < 3)
        {
            WorldLoader.Instance.ResetFocusId();
            SceneLoader.Instance.LoadScene("KingdomTutorial", true, true);
        }
        else
        {
            WorldLoader.Instance.ResetFocusId();
            SceneLoader.Instance.LoadScene(WorldLoader.Instance.GetLastKingdomScene(true), true, true);
        }
    }
}
