/*
 * Attribute step of the element builder chain. Each declaration maps a namespace and name to a
 * StringBuilder that receives the value. Name-only overloads use the empty namespace, which is how
 * XmlReader reports unprefixed attributes.
 */
using System.Text;

namespace Fennorix.XML
{
    public class ElementWithAttributes : ElementWithFilter
    {
        /// <summary>
        /// Returns the next step type, so no attribute can be declared after this call in the same
        /// chain.
        /// </summary>
        public ElementWithFilter IgnoreOtherAttributes() 
        {
            _elementImpl.IgnoreOtherAttributes();
            return this;
        }

        public ElementWithAttributes OptionalAttribute(string name, StringBuilder attributeBuilder) 
        {
            return OptionalAttribute(string.Empty, name, attributeBuilder);
        }

        public ElementWithAttributes OptionalAttribute(string ns, string name, StringBuilder attributeBuilder) 
        {
            _elementImpl.OptionalAttribute(ns, name, attributeBuilder);
            return this;
        }

        public ElementWithAttributes RequiredAttribute(string name, StringBuilder attributeBuilder) 
        {
            return RequiredAttribute(string.Empty, name, attributeBuilder);
        }

        public ElementWithAttributes RequiredAttribute(string ns, string name, StringBuilder attributeBuilder) 
        {
            _elementImpl.RequiredAttribute(ns, name, attributeBuilder);
            return this;
        }
    }
}
