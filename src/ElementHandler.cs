/*
 * Element-level events added to container events: attributes between BeginAttributes and
 * EndAttributes, then text chunks.
 */
namespace Fennorix.XML
{
    public interface ElementHandler : ElementContainerHandler
    {
        void Attribute(string ns, string name, string value);
        void BeginAttributes();
        void Characters(string characters);
        void EndAttributes();
    }
}
