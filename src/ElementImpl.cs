/*
 * Handles one declared element, adding attribute and text handling to child validation inherited
 * from ElementContainerImpl. Attribute values and text go into StringBuilders supplied by the
 * caller, which are cleared at BeginAttributes for each occurrence and then filled; init callbacks
 * also run at that point. Required attributes are tracked in a list copied at BeginAttributes and
 * checked at EndAttributes. That state needs no stack because the parser finishes all attribute
 * calls for an element before any child element starts.
 */
using System.Collections.Generic;
using System.Text;

namespace Fennorix.XML
{
    public class ElementImpl : ElementContainerImpl, ElementHandler, ElementContainerHandler
    {
        public void Attribute(string ns, string name, string value)
        {
            AttributeKey key = new AttributeKey(ns, name);
            // Removing a key that is not required, or already removed, changes nothing.
            _remainingAttributes.Remove(key);

            if (_attributeBuilders.ContainsKey(key))
            {
                StringBuilder builder = _attributeBuilders[key];
                // The builder was cleared in BeginAttributes, so it holds just this occurrence's
                // value.
                builder.Append(value);
            }
            else
            {
                // Undeclared attributes fail unless IgnoreOtherAttributes was called.
                if (!_ignoreOtherAttributes) throw new XmlException(string.Format("Unexpected attribute \"{0}\".", key));
            }
        }

        public void BeginAttributes()
        {
            if (_contentBuilder != null ) _contentBuilder.Remove(0, _contentBuilder.Length);
            foreach (StringBuilder attributeBuilder in _attributeBuilders.Values) attributeBuilder.Remove(0, attributeBuilder.Length);
            // Init callbacks run per occurrence, after the builders are cleared.
            foreach (InvokeDelegate invoke in _initDelegates) invoke();
            // Fresh copy per occurrence so the required list itself is never consumed.
            _remainingAttributes = new List<AttributeKey>(_requiredAttributes);
        }
        
        public void Characters(string characters)
        {
            // A content builder wins over a delegate when both are set; chunks accumulate, e.g.
            // "a<![CDATA[b]]>c" arrives as three calls and the builder ends with "abc".
            if (_contentBuilder != null)
                _contentBuilder.Append(characters);
            else if (_contentDelegate != null)
                _contentDelegate(characters);
        }

        public void Content(StringBuilder contentBuilder)
        {
            _contentBuilder = contentBuilder;
        }

        public void Content(ContentDelegate contentDelegate)
        {
            _contentDelegate = contentDelegate;
        }

        public void EndAttributes()
        {
            if (_remainingAttributes.Count > 0)
            {
                StringBuilder message = new StringBuilder().Append("The following attributes are missing: ");
                bool first = true;
                foreach (AttributeKey key in _remainingAttributes)
                {
                    if (!first) message.Append(", ");
                    first = false;
                    message.Append(key);
                }
                message.Append(".");
                // e.g. missing "id" and ("urn:x", "ref") gives "The following attributes are
                // missing: id, (urn:x, ref)."
                throw new XmlException(message.ToString());
            }
        }

        public void IgnoreOtherAttributes()
        {
            _ignoreOtherAttributes = true;
        }

        public void Init(InvokeDelegate initDelegate)
        {
            _initDelegates.Add(initDelegate);
        }

        public void OptionalAttribute(string ns, string name, StringBuilder attributedBuilder)
        {
            AttributeKey key = new AttributeKey(ns, name);
            // Declaring the same namespace and name twice makes Dictionary.Add throw
            // ArgumentException.
            _attributeBuilders.Add(key, attributedBuilder);
        }

        public void RequiredAttribute(string ns, string name, StringBuilder attributedBuilder)
        {
            AttributeKey key = new AttributeKey(ns, name);
            _attributeBuilders.Add(key, attributedBuilder);
            _requiredAttributes.Add(key);
        }

        /// <summary>
        /// Value key for an attribute, compared by namespace and name; both must be non-null for
        /// GetHashCode.
        /// </summary>
        class AttributeKey
        {
            public AttributeKey(string ns, string name)
            {
                _ns = ns;
                _name = name;
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (obj == this) return true;
                if (obj.GetType() != GetType()) return false;
                AttributeKey other = (AttributeKey) obj;
                return (_ns == other._ns) && (_name == other._name);
            }

            public override int GetHashCode()
            {
                return _ns.GetHashCode() * 37 + _name.GetHashCode();
            }

            public override string ToString()
            {
                if (string.IsNullOrEmpty(_ns)) return _name;
                return string.Format("({0}, {1})", _ns, _name);
            }

            private string _name;
            private string _ns;
        }

        private IDictionary<AttributeKey, StringBuilder> _attributeBuilders = new Dictionary<AttributeKey, StringBuilder>();
        private StringBuilder _contentBuilder = null;
        private ContentDelegate _contentDelegate = null;
        private bool _ignoreOtherAttributes = false;
        private List<InvokeDelegate> _initDelegates = new List<InvokeDelegate>();
        private List<AttributeKey> _remainingAttributes = new List<AttributeKey>();
        private List<AttributeKey> _requiredAttributes = new List<AttributeKey>();
    }
}
