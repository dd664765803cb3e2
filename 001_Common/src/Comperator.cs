/// <summary>
/// Names four comparisons: greater than, equals, less than, and greater or equal.
/// </summary>
public enum Comperator
{
    GreaterThan,
    Equals,
    LessThan,
    GreaterOrEqual
}
