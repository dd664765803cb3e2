namespace GalnoRex.Response
{
    /// <summary>
    /// The country the backend places the player in, as two uppercase letters.
    /// </summary>
    public sealed class CountryCodeResponseVO
    {
        public string country_code { get; set; }
    }
}
