/*
 * Exception signalling that an asynchronous operation is already running.
 */
using System;

namespace ValleTec.Core
{
    public class AlreadyRunningException : System.ApplicationException
    {
        public AlreadyRunningException() : base("Asynchronous operation already running") {}
    }
}
