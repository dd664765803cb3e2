/*
 * Shows one Sword on a carousel card and reports it back to the owning SwordCarousel. LinkCarousel
 * records the controller and the card's index, shows the sword at that index, then calls the Init
 * hook. After that, UpdateOffset lets the carousel show the sword at index plus offset on the same
 * card. UpdateItem(Sword) fills the art, element background, type icon and texts, and tells the
 * controller about each new sword. SetInfoText, SetLevelText and Init are hooks for subclasses.
 */
using TelmeRix;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CarouselSword : CarouselItem
{
    [SerializeField]
    private SVGImage _typeIcon;

    [SerializeField]
    private TextLocalizer _swordName;

    [SerializeField]
    protected TMP_Text _swordLevel;

    [SerializeField]
    protected GameObject _newNotification;

    [SerializeField]
    private Button _infoButton;

    private SwordCarousel _carouselController;
    private int _originalIndex;

    private Sword _sword;
    private Sword _previousSword;

    public void LinkCarousel(SwordCarousel controller, int swordIndex, Transform topCanvas = null)
    {
        _carouselController = controller;
        _originalIndex = swordIndex;

        if (topCanvas)
        {
            GetComponent<CarouselItemDrag>().DragObjectParent = topCanvas;
        }

        // Runs before Init so that an override can read the sword already shown.
        UpdateOffset(0);
        Init();
    }

    /// <summary>
    /// Shows the sword found at the original index shifted by the given offset.
    /// </summary>
    /// <param name="offset"></param>
    public void UpdateOffset(int offset)
    {
        if (!_carouselController)
        {
            return;
        }

        Sword sword = _carouselController.GetSword(_originalIndex + offset);
        UpdateItem(sword);
    }

    /// <summary>
    /// Blanks the card and forgets both swords. The info button is left as it is, and because
    /// _sword ends null, a later UpdateItem(null) returns at once.
    /// </summary>
    public void UpdateItem()
    {
        _sword = null;
        _previousSword = null;
        _item.vectorGraphics = null;
        _background.vectorGraphics = null;
        if (_swordLevel != null)
            _swordLevel.text = string.Empty;
        if (_infoIcon != null)
            _infoIcon.vectorGraphics = null;
        _infoText.text = string.Empty;

        if (_typeIcon != null)
            _typeIcon.vectorGraphics = null;

        if (_swordName != null)
            _swordName.Text = string.Empty;
    }

    public void UpdateItem(Sword sword)
    {
        // The same sword, including null twice, does nothing, not even the SetSelected call.
        if (sword == _sword)
        {
            return;
        }

        // With a null sword the card is blanked, holds no sword and its info button is disabled.
        if (sword == null)
        {
            _sword = null;
            _item.vectorGraphics = null;
            _background.vectorGraphics = null;
            if (_swordName != null)
                _swordName.Text = string.Empty;
            if (_typeIcon != null)
                _typeIcon.vectorGraphics = null;
            if (_swordLevel != null)
                _swordLevel.text = string.Empty;
            _infoText.text = string.Empty;

            if (_infoButton)
            {
                _infoButton.interactable = false;
            }

            return;
        }

        if (_infoButton)
        {
            _infoButton.interactable = true;
        }


        // The previous sword is kept only when switching to another non-null sword; the null path
        // leaves it unchanged.
        _previousSword = _sword;
        _sword = sword;
        _item.vectorGraphics = sword.UiGraphic;

        SwordCollection collection = SwordCollection.Instance;

        SVGAsset backgroundVectorGraphics = collection.GetBackgroundOfType(sword.ElementType);
        if (_background.vectorGraphics != backgroundVectorGraphics)
            _background.vectorGraphics = backgroundVectorGraphics;

        UpdateInfo();

        if (_typeIcon)
        {
            _typeIcon.color = collection.GetColorOfType(sword.ElementType);

            SVGAsset elementVectorGraphics = collection.GetUIIconOfType(sword.ElementType);
            if (_typeIcon.vectorGraphics != elementVectorGraphics)
                _typeIcon.vectorGraphics = elementVectorGraphics;
        }

        if (_carouselController)
        {
            // Each change to a non-null sword is reported, whether it came from LinkCarousel or
            // from UpdateOffset.
            _carouselController.SetSelected(_sword);
        }
    }

    /// <summary>
    /// Clears the sword's new flag and hides its marker; a sword must be linked.
    /// </summary>
    public void HasSeenSword()
    {
        _sword.IsNewSword = false;

        if (_newNotification)
        {
            _newNotification.SetActive(_sword.IsNewSword);
        }
    }

    public void UpdateInfo()
    {
        if (_sword)
        {
            SetInfoText(_sword.Attack);

            if (_swordName)
            {
                _swordName.DynamicText = _sword.Name;
            }

            SetLevelText(_sword.Level);

            if (_newNotification)
            {
                _newNotification.SetActive(_sword.IsNewSword);
            }
        }
        else
        {
            // _infoIcon is cleared only here; the sword branch leaves it unchanged.
            _infoIcon.vectorGraphics = null;
            _infoText.text = string.Empty;

            if (_swordName)
            {
                _swordName.Text = string.Empty;
            }

            _newNotification.SetActive(false);
        }
    }

    public void ShowInfo()
    {
        if (_sword)
        {
            InfoPanel.ShowPanel(_sword);
        }
    }

    protected virtual void SetInfoText(float value)
    {
        if (_infoText)
        {
            _infoText.text = value.FormatBigNumber();
        }
    }

    protected virtual void SetLevelText(float level)
    {
        if (_swordLevel)
        {
            // The level is shown one higher, so level 0 reads as 1 in the localized template.
            _swordLevel.text = "[level_text_sword]".Localize(level + 1);
        }
    }

    public Sword GetSword()
    {
        return _sword;
    }

    public Sword GetPreviousSword()
    {
        return _previousSword;
    }

    protected override void OnSelect()
    {
        base.OnSelect();

        // Called from the base class when the card reaches the view's origin, so the controller
        // learns which sword is centred.
        _carouselController.OnSelectSword(GetSword());
    }

    protected virtual void Init()
    {
    }
}
