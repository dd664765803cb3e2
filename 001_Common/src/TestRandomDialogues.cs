/*
 * Edit-mode checker for localized random-quest dialogue. Ticking _update scans dialogue ids from 0
 * up to _amount for one tag prefix. For each id it looks up three tags, for ask, response and
 * thanks, and expects each text found to split into four parts on angle brackets. It then tries to
 * load a prefab from Resources at Dialogue/first part/second part, lowercased and without
 * whitespace. Bad formats and missing prefabs are logged as errors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TestRandomDialogues : MonoBehaviour
{
    [SerializeField]
    private string _baseKingdomTag;

    [SerializeField]
    private int _amount = 25;

    [SerializeField]
    private bool _update;

    /// <summary>
    /// GetTag builds its tags from this field, so Check must set it before each CheckDialogue call.
    /// </summary>
    private int _dialogueId = 0;


    void Update()
    {
        if (_update)
        {
            // Cleared before checking, so each tick of the toggle runs the scan once.
            _update = false;
            Check();
        }
    }

    private void Check()
    {
        _dialogueId = 0;
        while (_dialogueId < _amount)
        {
            CheckDialogue();
            _dialogueId++;
        }
    }

    private void CheckDialogue()
    {
        // i takes the values 0, 1 and 2 for ask, response and thanks, matching GetTag.
        for (int i = 0; i < 3; i++)
        {
            // Missing tags are skipped without a log.
            if (!Localizer.HasTag(GetTag(i)))
            {
                continue;
            }

            string text = Localizer.Localize(GetTag(i));
            string[] splits = SplitString(text);

            // A wrong part count is reported unless the text is empty, since empty text splits
            // into zero parts.
            if (splits.Length != 4)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    Debug.LogErrorFormat("failed format: {0}", text);
                }

                continue;
            }

            // For example, the parts "Old King" and "Smile" give Dialogue/oldking/smile.
            string path = string.Format(
                "Dialogue/{0}/{1}",
                RemoveWhitespace(splits[0]).ToLower(),
                RemoveWhitespace(splits[1]).ToLower());

            var dialogue = Resources.Load<GameObject>(path);

            if (dialogue == null)
            {
                Debug.LogErrorFormat("Missing character: {0}", path);
            }

        }
    }


    /// <summary>
    /// Any progress other than 0 or 1 yields the thanks tag. With prefix "rhybo" and id 7, progress
    /// 1 gives [rhybo_randomquest_response_7].
    /// </summary>
    private string GetTag(int progress)
    {
        if (progress == 0)
        {
            return string.Format("[{0}_randomquest_ask_{1}]", _baseKingdomTag, _dialogueId);
        }
        if (progress == 1)
        {
            return string.Format("[{0}_randomquest_response_{1}]", _baseKingdomTag, _dialogueId);
        }

        return string.Format("[{0}_randomquest_thanks_{1}]", _baseKingdomTag, _dialogueId);
    }

    private string[] SplitString(string input)
    {
        // Splits on both '<' and '>'. For example, "<A> <B>" gives "A", " " and "B", and the
        // whitespace-only piece is dropped after trimming.
        string[] split = input.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
        List<string> result = new List<string>();

        for (var i = 0; i < split.Length; i++)
        {
            string current = split[i].Trim();
            if (!string.IsNullOrEmpty(current))
            {
                result.Add(current);
            }
        }

        return result.ToArray();
    }

    private string RemoveWhitespace(string input)
    {
        // A null separator array splits on whitespace, and joining the parts with nothing removes
        // it all. For example, "Old King" becomes "OldKing".
        return string.Join(string.Empty, input.Split((string[])null, StringSplitOptions.RemoveEmptyEntries));
    }
}
