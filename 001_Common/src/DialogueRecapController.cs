using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The recap told when the player comes back to the hub after hours away: first how long they were
/// gone, then, once the door opens, whether the heroes upgraded a sword meanwhile. Continue (the
/// player's tap) moves on; Complete ends the recap in the loot screen with that sword, or closes it.
/// The object starts inactive in the scene and Show activates it.
/// </summary>
public class DialogueRecapController : DialogueBaseController
{
    /// <summary>
    /// Lets the character's hide animation play before the recap goes on.
    /// </summary>
    private const float HideDuration = 0.5f;

    [SerializeField]
    private DialogueCharacter _character;

    private RecapController _recap;
    private int _step;
    private bool _isSwordUpgraded;

    public void Show(RecapController recap, int hours)
    {
        _recap = recap;
        _step = 0;
        _isSwordUpgraded = false;
        gameObject.SetActive(true);

        // "[recap_time_away]" takes the whole hours as {0}.
        _character.Show(Localizer.Localize("[recap_time_away]", hours));
    }

    /// <summary>
    /// The first tap opens the door and rolls for the sword, the second ends the recap; taps after
    /// that are ignored.
    /// </summary>
    public override void Continue()
    {
        if (_step == 0)
        {
            _step = 1;
            _recap.OpenDoor();
            _isSwordUpgraded = _recap.UpdateSword();
            _character.Show(Localizer.Localize(_isSwordUpgraded ? "[recap_sword_upgraded]" : "[recap_no_sword]"));
        }
        else if (_step == 1)
        {
            Complete();
        }
    }

    /// <summary>
    /// Ends the recap; without the sword roll (ended before the second line) no sword is given.
    /// </summary>
    public override void Complete()
    {
        if (_step > 1)
        {
            return;
        }

        _step = 2;
        _character.Hide();

        if (_isSwordUpgraded)
        {
            StartCoroutine(WaitAndDo(HideDuration, _recap.UpgradeRandomSword));
        }
        else
        {
            StartCoroutine(WaitAndDo(HideDuration, _recap.CloseRecap));
        }
    }

    private static IEnumerator WaitAndDo(float duration, Action callback)
    {
        yield return Yielders.Wait(duration);
        callback.Invoke();
    }
}
