/*
 * Exception that carries a numeric ErrorCode next to its message; the callers here pass 400, 401
 * or 500.
 */
using System;

namespace BusinessObjects.provisionamento
{
    public class JCException : Exception
    {
        public int ErrorCode { get; private set; }
        public JCException(string message, int errorCode) : base(message) 
        {
            ErrorCode = errorCode;
        }
    }
}
