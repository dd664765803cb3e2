namespace GalnoRex.Content
{
    /// <summary>
    /// A sword of the content files "sword[_lang]". The slug links it to the game's own sword of the
    /// same slug.
    /// </summary>
    public class SwordVO
    {
        public uint id { get; set; }
        public bool locked { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string image { get; set; }
        /// <summary>
        /// An HTML colour, e.g. "#3A7BD5".
        /// </summary>
        public string shield_color { get; set; }
    }
}
