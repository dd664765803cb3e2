using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// This script disables the button if there is already a sword set in the SwordLootScreen.NewSword static variable
/// </summary>
[RequireComponent(typeof(Button))]
public class HideButtonNewSword : MonoBehaviour
{
    
    /// <summary>
    /// Once a sword is pending this object is deactivated, and since Update no longer runs it stays
    /// hidden even after NewSword is cleared.
    /// </summary>
    void Update () {
        if (SwordLootScreen.NewSword != null)
        {
            gameObject.SetActive(false);
        }
    }
}
