/*
 * A PromiseException subtype for promise state errors; its constructors only forward to the base,
 * so it can be caught as either type.
 */
using System;

namespace RSG.Exceptions
{
    public class PromiseStateException :
        PromiseException
    {
        public PromiseStateException()
        {
        }


        public PromiseStateException(string message)
            : base(message)
        {
        }


        public PromiseStateException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
