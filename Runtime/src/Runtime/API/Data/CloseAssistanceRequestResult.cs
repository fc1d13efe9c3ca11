namespace Runtime.API.Data
{
    /// <summary>
    /// Only an error outcome exists here; the class is not abstract, so the base type itself can
    /// also be created.
    /// </summary>
    public partial class CloseAssistanceRequestResult
    {
        public class UnexpectedError : CloseAssistanceRequestResult
        {
            private readonly string _message;

            public UnexpectedError(string message)
            {
                _message = message;
            }

            public string Message => _message;
        }
    }
}
