/*
 * Content step: element text goes either to a StringBuilder, which wins if both are set, or to a
 * delegate chunk by chunk.
 */
using System.Text;

namespace Fennorix.XML
{
    public class ElementWithContent : ElementWithElements
    {
        public ElementWithElements Content(StringBuilder contentBuilder) 
        {
            _elementImpl.Content(contentBuilder);
            return this;
        }

        public ElementWithElements Content(ContentDelegate contentDelegate) 
        {
            _elementImpl.Content(contentDelegate);
            return this;
        }
    }
}
