/*
 * Drives a declared element schema from an XmlReader by turning the reader's nodes into Begin,
 * attribute, Characters, SubElement and End calls on handlers. A stack of NodeState mirrors the
 * open elements. The root handler comes from the container handler supplied by the builder, and
 * each child handler comes from its parent's SubElement; a null handler is replaced by
 * IgnoreElement. A per-level sibling counter records each element's position. Any exception
 * escaping the walk is rethrown as XmlException with a path to the failing element. The stack and
 * counter are instance fields reset by each Parse, so one instance must not parse two readers at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Fennorix.XML
{
    public class DeclarativeXmlParser
    {
        public DeclarativeXmlParser(ElementContainerBuilder document)
        {
            _document = document.GetElementContainerHandler();
        }

        public void Parse(XmlReader reader)
        {
            try
            {
                StartDocument();
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            StartElement(reader);
                            // An empty element yields no EndElement node, so its end is raised
                            // here right after its start.
                            if (reader.IsEmptyElement) EndElement(reader);
                            break;
                        // Text and CDATA are forwarded alike, so a handler may get several chunks
                        // for one element; whitespace nodes match no case and are dropped.
                        case XmlNodeType.Text:
                            Characters(reader);
                            break;
                        case XmlNodeType.CDATA:
                            Characters(reader);
                            break;
                        case XmlNodeType.EndElement:
                            EndElement(reader);
                            break;
                        case XmlNodeType.Attribute:
                            // Attribute MUST be processed in the element handling function StartElement:
                            // an attribute is always bound to its element. We do not see any case, in which
                            // the attribute node processing should go here.
                            break;
                    }
                }
                EndDocument();
            }
            catch (Exception x)
            {
                // WrapException always throws, so Parse ends here on any failure.
                WrapException(x);
            }
        }

        private void Characters(XmlReader reader)
        {
            _stack.Peek()._handler.Characters(reader.Value);
        }

        private void EndDocument()
        {
            _document.End();
        }

        private void EndElement(XmlReader reader)
        {
            NodeState node = _stack.Peek();
            // End runs before Pop so that, if End throws, the element is still on the stack and
            // appears in the error path.
            node._handler.End();
            // The next sibling gets this element's index plus one; e.g. in <a><b/><c/><b/></a> the
            // children get indices 0, 1 and 2, counted across all names.
            _nextIndex = node._index + 1;
            _stack.Pop();
        }

        private ElementContainerHandler _document;
        private Stack<NodeState> _stack = new Stack<NodeState>();
        private int _nextIndex = 0;

        /// <summary>
        /// One open element: its handler, the qualified name used only for error paths, and its
        /// position among its siblings.
        /// </summary>
        class NodeState
        {
            public NodeState(ElementHandler handler, string name, int index)
            {
                _handler = handler;
                _qName = name;
                _index = index;
            }

            public ElementHandler _handler;
            public string _qName;
            public int _index;
        }

        private void StartDocument()
        {
            // Clears state left by a previous parse, including one that threw midway.
            _stack.Clear();
            _nextIndex = 0;
            _document.Begin();
        }

        private void StartElement(XmlReader reader)
        {
            ElementHandler handler = null;
            // An empty stack means this is the document's root element, resolved by the document
            // container.
            if (_stack.Count == 0)
                handler = _document.SubElement(reader.NamespaceURI, reader.LocalName);
            else
                handler = _stack.Peek()._handler.SubElement(reader.NamespaceURI, reader.LocalName);

            if (handler == null)
                handler = IgnoreElement.Instance;

            // Pushed before attributes are handled, so attribute errors report this element in
            // their path.
            _stack.Push(new NodeState(handler, reader.Name, _nextIndex));
            // Child positions of the new element start counting from zero.
            _nextIndex = 0;

            // Attribute protocol: BeginAttributes, one Attribute call per attribute, then
            // EndAttributes, all before Begin, so begin callbacks and filters already see the
            // attribute values.
            handler.BeginAttributes();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Namespace declarations are reported as attributes but belong to no element.
                    if (reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
                        handler.Attribute(reader.NamespaceURI, reader.LocalName, reader.Value);
                }
                while (reader.MoveToNextAttribute());
            }
            handler.EndAttributes();
            // Returns the reader to the element node after walking its attributes, so the
            // IsEmptyElement check in Parse and the next Read start from the element.
            reader.MoveToElement();

            handler.Begin();
        }

        /// <summary>
        /// Builds the path by enumerating the stack from innermost to outermost and prefixing each
        /// outer name; e.g. a stack with a[0] below b[2] yields "a[0]/b[2]".
        /// </summary>
        private void WrapException(Exception x)
        {
            string message = string.Empty;
            foreach (NodeState node in _stack)
            {
                if (message.Length > 0) message = string.Format("/{0}", message);
                message = string.Format("{0}[{1}]{2}", node._qName, node._index, message);
            }
            // The original exception is kept as the inner exception.
            throw new XmlException(string.Format("Exception in element {0}: {1}", message, x.Message), x);
        }
    }
}
