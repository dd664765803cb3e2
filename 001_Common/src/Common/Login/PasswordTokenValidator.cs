/*
 * Judges a TMP input field's text as a password token through the injected LoginController, and so
 * enables the linked controls.
 */
using GalnoRex;
using Zenject;

namespace Common.Login
{
    public class PasswordTokenValidator : TMP_InputFieldValidator
    {
        [Inject] private readonly LoginController _loginController;

        protected override bool CheckValidity(string input)
        {
            return _loginController.IsValidToken(input);
        }
    }
}
