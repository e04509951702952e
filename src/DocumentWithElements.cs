/*
 * Declares the document's root element; One makes it required and unique, and the name-only
 * overload uses the empty namespace.
 */
namespace Fennorix.XML
{
    public class DocumentWithElements : DocumentWithEnd
    {
        public DocumentWithEnd One(string name, ElementBuilder element) 
        {
            return One(string.Empty, name, element);
        }

        public DocumentWithEnd One(string ns, string name, ElementBuilder element) 
        {
            _elementContainerImpl.One(ns, name, element);
            return this;
        }
    }
}
