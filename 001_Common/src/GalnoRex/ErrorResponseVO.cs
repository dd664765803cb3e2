/*
 * Carries an error code, message and stack trace; ToString wraps only the code and message in a
 * red color tag for logging.
 */
namespace GalnoRex
{
    public sealed class ErrorResponseVO
    {
        public ErrorResponseVO()
        {
        }

        public string code { get; set; }
        public string message { get; set; }
        public string stack_trace { get; set; }

        public override string ToString()
        {
            return string.Format("<color=red>Error:{0}, {1}</color>", code, message);
        }
    }
}
