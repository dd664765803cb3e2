using System.Linq;

/// <summary>
/// This carousel represents the list of swords the player can equip
/// </summary>
public class EquipSwordCarousel : SwordCarousel {

    protected override void CreateItems() {

        //Currently, the tutorial can only show the first sword item
        if (TelmeRix.Player.Instance.TutorialIndex < 2) {

            // Matches the tag "accordion" exactly; if no such sword exists, the full list is kept.
            TelmeRix.Sword accordian = _swords.FirstOrDefault(s => s.Tag == "accordion");
            if (accordian) {
                _swords = new System.Collections.Generic.List<TelmeRix.Sword>() { accordian };
            }
        }

        base.CreateItems();
    }
}
