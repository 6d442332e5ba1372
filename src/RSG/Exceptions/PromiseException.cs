/*
 * Base exception for promise errors; its three constructors pass the message and inner exception
 * on to Exception.
 */
using System;

namespace RSG.Exceptions
{
    public class PromiseException :
        Exception
    {
        public PromiseException()
        {
        }


        public PromiseException(string message)
            : base(message)
        {
        }


        public PromiseException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
