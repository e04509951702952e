/*
 * Final element step: End sets the closing callback, and GetElementHandler returns the one
 * ElementImpl that every step configured.
 */
namespace Fennorix.XML
{
    public class ElementWithEnd : ElementBuilder
    {
        public ElementBuilder End(InvokeDelegate endDelegate) 
        {
            _elementImpl.End(endDelegate);
            return this;
        }

        public ElementHandler GetElementHandler()
        {
            return _elementImpl;
        }
    
        protected ElementImpl _elementImpl = new ElementImpl();
    }
}
