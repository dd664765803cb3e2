using TelmeRix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that goes to the scene chosen in the Inspector.
/// </summary>
[RequireComponent(typeof(Button))]
public class SceneSelect : MonoBehaviour
{
    [SerializeField, SceneSelect]
    private string _scene;

    public Button.ButtonClickedEvent OnClick => GetComponent<Button>().onClick;

    public void Continue()
    {
        SceneLoader.Instance.LoadScene(_scene, true, true);
    }
}
