/*
 * Anything that can supply the handler for one declared element.
 */
namespace Fennorix.XML
{
    public interface ElementBuilder
    {
        ElementHandler GetElementHandler();
    }
}
