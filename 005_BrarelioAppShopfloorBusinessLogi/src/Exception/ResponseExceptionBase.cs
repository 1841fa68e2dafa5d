namespace Brarelio.App.Shopfloor.BusinessLogic.Exception
{
    /// <summary>
    /// Base of the errors raised for a failed server answer; Incident is the number the server
    /// gave the failure, or null.
    /// </summary>
    public class ResponseExceptionBase : System.Exception
    {
        public string Incident { get; }

        public ResponseExceptionBase(string message, string incident) : base(message)
        {
            Incident = incident;
        }
    }
}
