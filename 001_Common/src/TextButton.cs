using UnityEngine.UI;

/// <summary>
/// A button drawn as its label text, which is its target graphic; it clicks like any Button.
/// </summary>
public class TextButton : Button
{
}
