/*
 * On Click, over half a second, fades an overlay in and halves the camera's orthographic size,
 * then loads the chosen scene. A flag ignores every click after the first. Start shows the badge
 * when the collection reports a new sword.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelmeRix;
using UnityEngine.UI;

public class ToPlayerMenuButton : MonoBehaviour
{
    [SerializeField] private Camera _camera;
    [SerializeField] private CanvasGroup _TransitionCanvas;
    [SerializeField, SceneSelect] private string _scene;
    [SerializeField] private GameObject _newNotification;

    private bool _isTransition;
    public Button.ButtonClickedEvent OnClick => GetComponent<Button>().onClick;

    private void Start()
    {
        _newNotification.SetActive(SwordCollection.Instance.HasNewSword());
    }

    public void Click()
    {
        if (_isTransition)
        {
            return;
        }
        
        _isTransition = true;

        StartCoroutine(LoadPlayerMenu());
    }

    public IEnumerator LoadPlayerMenu()
    {
        float timer = 0;
        float beginZoom = _camera.orthographicSize;

        while (timer < 0.5f)
        {
            timer += Time.deltaTime;

            // Lerp clamps t, so a last frame past 0.5 seconds still ends at full alpha and half
            // the starting size.
            _TransitionCanvas.alpha = Mathf.Lerp(0f, 1f, timer / 0.5f);
            _camera.orthographicSize = Mathf.Lerp(beginZoom, beginZoom / 2, timer / 0.5f);

            yield return null;
        }

        _TransitionCanvas.alpha = 1;
        SceneLoader.Instance.LoadScene(_scene, Color.black);
    }
}
