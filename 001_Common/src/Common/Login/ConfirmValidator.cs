/*
 * Reports valid on every enable, making its linked controls interactable.
 */
namespace Common.Login
{
    public class ConfirmValidator : BaseValidator
    {
        private void OnEnable()
        {
            IsValid = true;
        }
    }
}
