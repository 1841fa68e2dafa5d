/*
 * Keeps an error code with an exception's message and carries that code through binary
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Brarelio.Common.Core.Exceptions
{
    /// <summary>
    /// An exception that carries an error code beside its message.
    /// </summary>
    [Serializable]
    public class IndexedException : Exception
    {
        public string ErrorCode { get; }

        public IndexedException(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public IndexedException(string errorCode, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        protected IndexedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The code is read under the same nameof(ErrorCode) key that GetObjectData writes, so
            // it survives a round trip only while both sides keep that key.
            ErrorCode = info.GetString(nameof(ErrorCode));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(ErrorCode), ErrorCode);
            base.GetObjectData(info, context);
        }
    }
}
