/*
 * Wires its Button to reload the last kingdom through WorldLoader.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadLastKingdom : MonoBehaviour
{
    void Start()
    {
        // Requires a Button on the same GameObject.
        GetComponent<Button>().onClick.AddListener(ButtonClick);
    }

    void ButtonClick()
    {
        WorldLoader.Instance.LoadLastKingdom();
    }
}
