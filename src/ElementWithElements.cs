/*
 * Child step of the element chain; each declaration returns the same step, so several children can
 * be declared in a row. The four forms set how often a child may appear in each parent occurrence:
 * One exactly once, OneToMany at least once, ZeroOrOne at most once, ZeroToMany any number of
 * times. Name-only overloads use the empty namespace, and declaring one name twice throws.
 */
namespace Fennorix.XML
{
    public class ElementWithElements : ElementWithEnd
    {
        /// <summary>
        /// Undeclared children are then skipped with their whole subtree instead of raising an
        /// error.
        /// </summary>
        public ElementWithEnd IgnoreOtherElements() 
        {
            _elementImpl.IgnoreOtherElements();
            return this;
        }

        public ElementWithElements One(string name, ElementBuilder element) 
        {
            return One(string.Empty, name, element);
        }

        public ElementWithElements One(string ns, string name, ElementBuilder element) 
        {
            _elementImpl.One(ns, name, element);
            return this;
        }

        public ElementWithElements OneToMany(string name, ElementBuilder element) 
        {
            return OneToMany(string.Empty, name, element);
        }

        public ElementWithElements OneToMany(string ns, string name, ElementBuilder element) 
        {
            _elementImpl.OneToMany(ns, name, element);
            return this;
        }

        public ElementWithElements ZeroOrOne(string name, ElementBuilder element) 
        {
            return ZeroOrOne(string.Empty, name, element);
        }

        public ElementWithElements ZeroOrOne(string ns, string name, ElementBuilder element) 
        {
            _elementImpl.ZeroOrOne(ns, name, element);
            return this;
        }

        public ElementWithElements ZeroToMany(string name, ElementBuilder element) 
        {
            return ZeroToMany(string.Empty, name, element);
        }

        public ElementWithElements ZeroToMany(string ns, string name, ElementBuilder element) 
        {
            _elementImpl.ZeroToMany(ns, name, element);
            return this;
        }
    }
}
