/*
 * Validates and dispatches the child elements of a container according to declared rules. Each
 * rule key goes into a dictionary of builders and, depending on the form, into the required and
 * the unique lists; these lists are configuration shared by all occurrences. Each Begin pushes a
 * Frame with that occurrence's filter result, required keys still missing and unique keys already
 * seen, and End pops it and checks it. An occurrence nested inside another occurrence of the same
 * configured container therefore keeps its own counts. Violations raise XmlException; when the
 * filter returns false, the occurrence's children are all ignored and its callbacks skipped.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Fennorix.XML
{
    public class ElementContainerImpl : ElementContainerHandler
    {
        public void Begin(InvokeDelegate beginDelegate)
        {
            _beginDelegate = beginDelegate;
        }

        public void Begin()
        {
            Frame frame = new Frame();
            _stack.Push(frame);
            // The parser calls Begin after EndAttributes, so a filter can already inspect
            // attribute values collected for this occurrence.
            if (_filterDelegate != null)
                frame._filterCondition = _filterDelegate();
            else
                frame._filterCondition = true;

            if (frame._filterCondition)
            {
                if (_beginDelegate != null) _beginDelegate();
                // Copied so that removing found keys never consumes the shared configuration list.
                frame._remainingElements = new List<ElementKey>(_requiredElements);
                // The two lists stay null when the filter fails; End and SubElement check the
                // filter flag before touching them.
                frame._visitedElements = new List<ElementKey>();
            }
        }

        public void End(InvokeDelegate endDelegate)
        {
            _endDelegate = endDelegate;
        }
        
        public void End()
        {
            // Pops the frame pushed by the matching Begin, so Begin and End calls must pair up.
            Frame frame = _stack.Pop();
            if (frame._filterCondition)
            {
                if (frame._remainingElements.Count > 0)
                {
                    // Lists every missing key; e.g. missing "a" and ("urn:x", "b") gives "The
                    // following elements are missing: a, (urn:x, b)."
                    StringBuilder message = new StringBuilder().Append("The following elements are missing: ");
                    bool first = true;
                    foreach (ElementKey key in frame._remainingElements)
                    {
                        if (!first) message.Append(", ");
                        first = false;
                        message.Append(key);
                    }
                    message.Append(".");
                    throw new XmlException(message.ToString());
                }
                // The end callback runs only after the missing-element check passes.
                if (_endDelegate != null) _endDelegate();
            }
        }

        public void Filter(FilterDelegate filterDelegate)
        {
            _filterDelegate = filterDelegate;
        }

        public void IgnoreOtherElements()
        {
            _ignoreOtherElements = true;
        }

        /// <summary>
        /// Exactly once per parent occurrence; declaring the same namespace and name twice makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public void One(string ns, string name, ElementBuilder element)
        {
            ElementKey key = new ElementKey(ns, name);
            _subElements.Add(key, element);
            _uniqueElements.Add(key);
            _requiredElements.Add(key);
        }

        public void OneToMany(string ns, string name, ElementBuilder element)
        {
            ElementKey key = new ElementKey(ns, name);
            _subElements.Add(key, element);
            _requiredElements.Add(key);
        }

        /// <summary>
        /// Requires a frame from Begin; the top frame is the current occurrence of this container.
        /// </summary>
        public ElementHandler SubElement(string uri, string localName)
        {
            Frame frame = _stack.Peek();
            if (frame._filterCondition)
            {
                ElementKey key = new ElementKey(uri, localName);
                // Removes the key at the first occurrence; for OneToMany later occurrences find
                // nothing left to remove and pass.
                if (_requiredElements.Contains(key)) frame._remainingElements.Remove(key);

                if (_uniqueElements.Contains(key))
                {
                    // A unique key seen twice in the same occurrence is rejected; e.g. a second
                    // child declared with One throws here.
                    if (frame._visitedElements.Contains(key)) throw new XmlException(string.Format("The element \"{0}\" may not appear more than once.", key));
                    frame._visitedElements.Add(key);
                }
                
                if (_subElements.ContainsKey(key))
                {
                    ElementBuilder subElement = _subElements[key];
                    return subElement.GetElementHandler();
                }
                else
                {
                    // Unknown names fail unless IgnoreOtherElements was called, in which case they
                    // fall through to IgnoreElement.
                    if (!_ignoreOtherElements) throw new XmlException(string.Format("Unexpected element \"{0}\".", key));
                }
            }
            // Reached for children of a filtered-out occurrence and for ignored unknown names, so
            // their whole subtree is skipped.
            return IgnoreElement.Instance;
        }

        public void ZeroOrOne(string ns, string name, ElementBuilder element)
        {
            ElementKey key = new ElementKey(ns, name);
            _subElements.Add(key, element);
            _uniqueElements.Add(key);
        }

        public void ZeroToMany(string ns, string name, ElementBuilder element)
        {
            ElementKey key = new ElementKey(ns, name);
            _subElements.Add(key, element);
        }

        /// <summary>
        /// Per-occurrence validation state for one Begin to End span.
        /// </summary>
        class Frame
        {
            public bool _filterCondition;
            public List<ElementKey> _remainingElements;
            public List<ElementKey> _visitedElements;
        }

        /// <summary>
        /// Value key for a child element, compared by namespace and name; both must be non-null
        /// because GetHashCode calls GetHashCode on each.
        /// </summary>
        class ElementKey
        {
            public ElementKey(string ns, string name)
            {
                _ns = ns;
                _name = name;
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (obj == this) return true;
                if (obj.GetType() != GetType()) return false;
                ElementKey other = (ElementKey) obj;
                return (_ns == other._ns) && (_name == other._name);
            }

            public override int GetHashCode()
            {
                return _ns.GetHashCode() * 37 + _name.GetHashCode();
            }

            public override string ToString()
            {
                // e.g. ("", "item") gives item, and ("urn:a", "item") gives (urn:a, item).
                if (string.IsNullOrEmpty(_ns)) return _name;
                return string.Format("({0}, {1})", _ns, _name);
            }

            private string _name;
            private string _ns;
        }

        private InvokeDelegate _beginDelegate = null;
        private InvokeDelegate _endDelegate = null;
        private FilterDelegate _filterDelegate = null;
        private bool _ignoreOtherElements = false;
        private List<ElementKey> _requiredElements = new List<ElementKey>();
        private Stack<Frame> _stack = new Stack<Frame>();
        private IDictionary<ElementKey, ElementBuilder> _subElements = new Dictionary<ElementKey, ElementBuilder>();
        private List<ElementKey> _uniqueElements = new List<ElementKey>();
    }
}
