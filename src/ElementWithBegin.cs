/*
 * Begin step: the callback runs at each occurrence's start, after its attributes, and only if the
 * filter passes.
 */
namespace Fennorix.XML
{
    public class ElementWithBegin : ElementWithContent
    {
        public ElementWithContent Begin(InvokeDelegate beginInvoke)
        {
            _elementImpl.Begin(beginInvoke);
            return this;
        }
    }
}
