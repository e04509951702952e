/*
 * Forwards to a builder assigned later through Element, so a rule can reference an element built
 * afterwards, even an enclosing one.
 */
namespace Fennorix.XML
{
    public class ElementSpec : ElementBuilder
    {
        public ElementBuilder Element
        {
            set { _element = value; }
            get { return _element;  }
        }
        public ElementHandler GetElementHandler()
        {
            // Element must be set before parsing reaches this element.
            return _element.GetElementHandler();
        }

        private ElementBuilder _element = null;
    }
}
