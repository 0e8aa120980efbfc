/*
 * Exception subclass that adds no members. Its constructors pass the message and inner exception
 * on to Exception.
 */
using System;

namespace DRASATOR.IDTMLib.Exceptions
{
    public class BinaryLoadException : Exception
    {
        public BinaryLoadException()
        { }

        public BinaryLoadException( string message )
            : base( message )
        { }

        public BinaryLoadException( string message, Exception innerException )
            : base( message, innerException )
        { }
    }
}
