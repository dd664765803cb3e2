/*
 * Holds a username and PIN for a login. Both start as empty strings, and the username setter
 * lower-cases and trims, so " Ana " is stored as "ana".
 */
namespace GalnoRex
{
    public class LoginRequest
    {
        private string _username;

        public LoginRequest()
        {
            _username = string.Empty;
            Pin = string.Empty;
        }

        public string Username
        {
            get { return _username.ToLowerInvariant(); }
            set { _username = value.ToLowerInvariant().Trim(); }
        }

        public string Pin { get; set; }
    }
}
