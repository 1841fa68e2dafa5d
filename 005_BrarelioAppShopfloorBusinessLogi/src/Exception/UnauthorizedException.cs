/*
 * Exception type that only passes a message and an incident string to ResponseExceptionBase.
 */
using System;

namespace Brarelio.App.Shopfloor.BusinessLogic.Exception
{
    public class UnauthorizedException : ResponseExceptionBase
    {
        public UnauthorizedException(string message, string incident) : base(message, incident)
        {
        }
    }
}
