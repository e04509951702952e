/*
 * Exception for schema violations and for errors the parser rethrows with an element path; each
 * constructor passes straight to Exception, including the serialization constructor.
 */
using System;

namespace Fennorix.XML
{
    public class XmlException : Exception
    {
        public XmlException()
        {
        }

        public XmlException(string message)
            : base(message)
        {
        }

        public XmlException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public XmlException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
