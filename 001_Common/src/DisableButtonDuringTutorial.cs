/*
 * Sets the button's interactable state once in Start. With the default minimum of 3, a tutorial
 * index of 2 leaves the button disabled.
 */
using System;
using TelmeRix;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DisableButtonDuringTutorial : MonoBehaviour
{
    #region Unity Properties
    [SerializeField]
    private Int32 _minTutorialIndex = 3;
    #endregion

    private void Start()
    {
        GetComponent<Button>().interactable = Player.Instance.TutorialIndex >= _minTutorialIndex;
    }
}
