/*
 * A serializable pairing of an element type with the list of prefabs used for it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct ElementFingerTap
{
    public Element.Type ElementType;
    public List<GameObject> Prefabs;
}
