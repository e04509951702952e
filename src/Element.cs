/*
 * Element builder start; Init adds a callback run before each occurrence's attributes are read.
 */
namespace Fennorix.XML
{
    public class Element : ElementWithAttributes
    {
        public Element Init(InvokeDelegate initDelegate)
        {
            _elementImpl.Init(initDelegate);
            return this;
        }
    }
}
