/*
 * Receives Begin and End around a container and resolves each child element to its handler.
 */
namespace Fennorix.XML
{
    public interface ElementContainerHandler
    {
        void Begin();
        void End();
        ElementHandler SubElement(string uri, string localName);
    }
}
