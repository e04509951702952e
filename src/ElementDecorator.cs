/*
 * Wraps another element builder to add begin and end callbacks without touching its rules. Each
 * GetElementHandler call wraps the inner builder's handler in a facet that forwards every event to
 * it. The begin callback runs before the inner Begin, and the end callback after the inner End, so
 * the inner handler's validation in End comes first.
 */
namespace Fennorix.XML
{
    public class ElementDecorator : ElementBuilder
    {
        
        public ElementDecorator(ElementBuilder innerElement)
        {
            _innerElement = innerElement;
        }

        public ElementDecorator Begin(InvokeDelegate beginDelegate) 
        {
            _beginDelegate = beginDelegate;
            return this;
        }

        public ElementDecorator End(InvokeDelegate endDelegate) 
        {
            _endDelegate = endDelegate;
            return this;
        }

        public ElementHandler GetElementHandler()
        {
            // A new facet is made per call, around whatever handler the inner builder returns.
            return new ElementHandlerFacet(_innerElement.GetElementHandler(), _beginDelegate, _endDelegate);
        }

        private ElementBuilder _innerElement;
        private InvokeDelegate _beginDelegate = null;
        private InvokeDelegate _endDelegate = null;

        private class ElementHandlerFacet : ElementHandler, ElementContainerHandler
        {
            
            public ElementHandlerFacet(ElementHandler handler, InvokeDelegate beginDelegate, InvokeDelegate endDelegate)
            {
                _handler = handler;
                _beginDelegate = beginDelegate;
                _endDelegate = endDelegate;
            }

            public void Attribute(string ns, string name, string value)
            {
                _handler.Attribute(ns, name, value);
            }

            public void Begin()
            {
                // Runs before the inner Begin, so it fires even when the inner element's filter
                // rejects the occurrence.
                if (_beginDelegate != null) _beginDelegate();
                _handler.Begin();
            }

            public void BeginAttributes()
            {
                _handler.BeginAttributes();
            }

            public void Characters(string characters)
            {
                _handler.Characters(characters);
            }

            public void End()
            {
                _handler.End();
                // Runs after the inner End; if the inner End throws, for example over missing
                // children, this callback is skipped.
                if (_endDelegate != null) _endDelegate();
            }

            public void EndAttributes()
            {
                _handler.EndAttributes();
            }

            public ElementHandler SubElement(string uri, string localName)
            {
                return _handler.SubElement(uri, localName);
            }

            private InvokeDelegate _beginDelegate;
            private InvokeDelegate _endDelegate;
            private ElementHandler _handler;
        }
    }
}
