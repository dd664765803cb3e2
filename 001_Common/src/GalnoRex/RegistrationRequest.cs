/*
 * Collects a username, email and password for registration. All three start empty, so none is null
 * by default, and the username setter lower-cases and trims, turning " Bob " into "bob".
 */
namespace GalnoRex
{
    public class RegistrationRequest
    {
        private string _username;

        public RegistrationRequest()
        {
            _username = string.Empty;
            Email = string.Empty;
            Password = string.Empty;
        }

        public string Username
        {
            get { return _username.ToLowerInvariant(); }
            set { _username = value.ToLowerInvariant().Trim(); }
        }

        public string Email { get; set; }
        public string Password { get; set; }
    }
}
