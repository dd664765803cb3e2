/// <summary>
/// Names the two zoom layers, top and bottom.
/// </summary>
public enum ZoomLayer
{
    Top,
    Bottom
}
