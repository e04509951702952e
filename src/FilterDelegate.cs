/*
 * Condition checked at each occurrence's start; false makes that occurrence's content ignored.
 */
namespace Fennorix.XML
{
    public delegate bool FilterDelegate();
}
