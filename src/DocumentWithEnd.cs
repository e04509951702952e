/*
 * Final document builder step, whose GetElementContainerHandler hands the configured container to
 * DeclarativeXmlParser.
 */
namespace Fennorix.XML
{
    public class DocumentWithEnd : ElementContainerBuilder
    {
        public ElementContainerBuilder End(InvokeDelegate endDelegate) 
        {
            _elementContainerImpl.End(endDelegate);
            return this;
        }

        public ElementContainerHandler GetElementContainerHandler()
        {
            return _elementContainerImpl;
        }

        /// <summary>
        /// One container per builder instance, which every call in the chain configures.
        /// </summary>
        protected ElementContainerImpl _elementContainerImpl = new ElementContainerImpl();
    }
}
