/*
 * Pairs an exception with a simpler message string.
 */
using System;

namespace ObteMex
{
    public class ExceptionEnvelope
    {
        public Exception exception { get; set; }

        public string simpleMessage { get; set; }
    }
}
