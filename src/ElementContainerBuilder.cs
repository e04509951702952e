/*
 * Anything that can supply the container handler used as the parser's root.
 */
namespace Fennorix.XML
{
    public interface ElementContainerBuilder
    {
        ElementContainerHandler GetElementContainerHandler();
    }
}
