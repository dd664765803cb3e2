/*
 * Shows a character card. Show sets the trimmed text, fires the Show trigger, toggles the optional
 * button group, and replaces the vector graphic only when a different one is given. Hide fires the
 * Hide trigger.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class DialogueCharacter : MonoBehaviour
{
    [SerializeField] private Text _description;
    [SerializeField] private SVGImage _character;
    [SerializeField] private GameObject _buttons;

    private Animator _animator;


    private void Awake()
    {
        // The buttons start hidden until a Show call asks for them.
        _animator = GetComponent<Animator>();
        HideButtons();
    }

    public void Show(string text, bool showButtons = false, SVGAsset graphic = null)
    {
        // text must not be null, because Trim is called on it.
        _description.text = text.Trim();

        _animator.SetTrigger("Show");

        if (showButtons)
        {
            ShowButtons();
        }
        else
        {
            HideButtons();
        }

        if (graphic && _character && _character.vectorGraphics != graphic)
        {
            _character.vectorGraphics = graphic;
        }
    }

    public void Hide()
    {
        _animator.SetTrigger("Hide");
    }

    public void ShowButtons()
    {
        if (_buttons)
        {
            _buttons.SetActive(true);
        }
    }

    private void HideButtons()
    {
        if (_buttons)
        {
            _buttons.SetActive(false);
        }
    }
}
