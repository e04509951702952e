/*
 * Handler that accepts and discards every event. SubElement returns the same instance, so the
 * whole subtree below an ignored element is skipped. The private constructor and static field make
 * it one shared object holding no state.
 */
namespace Fennorix.XML
{
    public class IgnoreElement : ElementHandler, ElementContainerHandler
    {
        private IgnoreElement()
        {
        }

        public static IgnoreElement Instance
        {
            get { return _instance; }
        }

        public void Attribute(string ns, string name, string value)
        {
        }

        public void Begin()
        {
        }

        public void BeginAttributes()
        {
        }

        public void Characters(string characters)
        {
        }

        public void End()
        {
        }

        public void EndAttributes()
        {
        }

        public ElementHandler SubElement(string uri, string localName)
        {
            return _instance;
        }

        private static IgnoreElement _instance = new IgnoreElement();
    }
}
