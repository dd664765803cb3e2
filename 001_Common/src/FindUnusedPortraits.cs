/*
 * An edit-mode component that only holds settings and defines no methods: five tag strings, a
 * count of 25, references to story quests and other dialogues, three inspector toggles, and left
 * and right rect transforms.
 */
using UnityEngine;
using UnityEngine.UI;
using TelmeRix;

[ExecuteInEditMode]
public class FindUnusedPortraits : MonoBehaviour
{
    private string[] _tags = new string[]
    {
        "rhybo",
        "dino",
        "trans",
        "barren",
        "keelhaul"
    };

    private int _randomAmount = 25;
    [SerializeField]
    private StoryQuests _storyQuests;

    [SerializeField]
    private Dialogue[] _others;

    [SerializeField]
    private bool _update;

    [SerializeField]
    private bool _getUsedImages;

    [SerializeField]
    private bool _captureAll;

    [SerializeField]
    private RectTransform _left;
    [SerializeField]
    private RectTransform _right;

}
