/*
 * Callback that receives each chunk of an element's text content as the parser reports it.
 */
namespace Fennorix.XML
{
    public delegate void ContentDelegate(string content);
}
