namespace GalnoRex.Content
{
    /// <summary>
    /// A reward a content item gives: amount of the content item id of a type (a ContentType name, e.g.
    /// "sword" or "credit").
    /// </summary>
    public class RewardVO
    {
        public string type { get; set; }
        public uint id { get; set; }
        public int amount { get; set; }
    }
}
