/// <summary>
/// Names the tutorial overlay shapes, circle or square.
/// </summary>
public enum TutorialOverlayShape
{
    CIRCLE,
    SQUARE
}
