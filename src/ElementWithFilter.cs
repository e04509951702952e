/*
 * Filter step: a false result ignores the occurrence's children and skips its begin and end
 * callbacks.
 */
namespace Fennorix.XML
{
    public class ElementWithFilter : ElementWithBegin
    {
        public ElementWithBegin Filter(FilterDelegate filterDelegate)
        {
            _elementImpl.Filter(filterDelegate);
            return this;
        }
    }
}
