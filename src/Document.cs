/*
 * Document builder start: Begin registers the start callback, then the chain continues with
 * elements.
 */
namespace Fennorix.XML
{
    public class Document : DocumentWithElements
    {
        public DocumentWithElements Begin(InvokeDelegate beginDelegate) 
        {
            _elementContainerImpl.Begin(beginDelegate);
            return this;
        }
    }
}
