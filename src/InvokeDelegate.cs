/*
 * Parameterless callback used for init, begin and end hooks.
 */
namespace Fennorix.XML
{
    public delegate void InvokeDelegate();
}
