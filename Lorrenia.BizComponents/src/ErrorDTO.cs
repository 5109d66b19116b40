/*
 * Carries an error's message, exception type and stack trace, nesting the same shape in
 * InnerException for a chain of causes.
 */
namespace Lorrenia.BizComponents
{
    internal class ErrorDTO
    {
        public string Message;

        public string ExceptionMessage;

        public string ExceptionType;

        public string StackTrace;

        public ErrorDTO InnerException;
    }
}
