/// <summary>
/// Names two play orders, linear and random.
/// </summary>
public enum PlayStyle
{
    Linear,
    Random
}
