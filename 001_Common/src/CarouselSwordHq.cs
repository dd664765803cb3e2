/*
 * Variant card that treats swords missing from the SwordCollection as unowned: their art is tinted
 * black and their attack and level texts are left empty. The tint is set in Init, which
 * LinkCarousel calls once after showing its first sword, and UpdateItem does not repeat it.
 * Selecting a card also clears the sword's new flag and hides its marker.
 */
using TelmeRix;
using UnityEngine;

public class CarouselSwordHq : CarouselSword
{
    protected override void Init()
    {
        if (!SwordCollection.Instance.ContainsSword(GetSword()))
        {
            _item.color = Color.black;
        }
        else
        {
            _item.color = Color.white;
        }
    }

    protected override void SetLevelText(float level)
    {
        if (SwordCollection.Instance.ContainsSword(GetSword()))
        {
            base.SetLevelText(level);
        }
        else if (_swordLevel != null)
        {
            _swordLevel.text = string.Empty;
        }
    }

    /// <summary>
    /// Attack is hidden for swords that are not owned.
    /// </summary>
    protected override void SetInfoText(float value)
    {
        if (SwordCollection.Instance.ContainsSword(GetSword()))
        {
            base.SetInfoText(value);
        }
        else if (_infoText)
        {
            _infoText.text = string.Empty;
        }
    }

    protected override void OnSelect()
    {
        base.OnSelect();

        GetSword().IsNewSword = false;

        if (_newNotification)
        {
            _newNotification.SetActive(false);
        }
    }
}
