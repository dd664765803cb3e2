/// <summary>
/// The four sword and enemy elements. A hit is effective when the sword's element is the same as
/// the element the enemy has at that moment; every other hit, and every hit without an element,
/// does plain damage.
/// </summary>
public static class Element
{
    /// <summary>
    /// Serialized as a number in swords, forms and type infos, so the values must not change. None
    /// is 0 and the elements are 1 to 4, which enemies rely on when they pick a random element.
    /// </summary>
    public enum Type
    {
        None = 0,
        Single = 1,
        Charm = 2,
        Power = 3,
        Wild = 4
    }

    /// <summary>
    /// Damage factor of an effective hit.
    /// </summary>
    const float EffectiveMultiplier = 2f;

    /// <summary>
    /// Damage factor of any other hit. It is never 0, so every hit does damage.
    /// </summary>
    const float NormalMultiplier = 1f;

    /// <summary>
    /// The four elements, without None.
    /// </summary>
    public static readonly Type[] Types = { Type.Single, Type.Charm, Type.Power, Type.Wild };

    /// <summary>
    /// Factor for damage of the attack element against the defending element: above 1 exactly
    /// when the hit is effective.
    /// </summary>
    public static float GetMultiplier(Type attack, Type defend)
    {
        return IsStronger(attack, defend) ? EffectiveMultiplier : NormalMultiplier;
    }

    /// <summary>
    /// True when the attack element beats the defending element, which is when both are the same
    /// element. None beats nothing.
    /// </summary>
    public static bool IsStronger(Type attack, Type defend)
    {
        return attack != Type.None && attack == defend;
    }
}
