/// <summary>
/// Names zoom states: zoomed in, zooming in, zooming out, and zoomed out.
/// </summary>
public enum ZoomState
{
    ZoomedIn,
    ZoomingIn,
    ZoomingOut,
    ZoomedOut
}
