/*
 * Tests DeclarativeXmlParser with xUnit. Each test declares a document with the fluent Document
 * and Element builders and hooks delegates that record into local variables. It then parses a
 * short inline string through one of the two private Parse helpers and asserts on what was
 * recorded or on the exception message. Error messages name the failing element by a path such as
 * "lib[0]/book[1]/b[0]", in which the number counts earlier occurrences of that name from zero.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

namespace Fennorix.XML.Tests
{
    public class DeclarativeXmlParserTests
    {
        // J1: declare and parse a document; callbacks fire in document order.
        [Fact]
        public void CallbacksFireInDocumentOrder()
        {
            List<string> log = new List<string>();
            ElementContainerBuilder document = new Document()
                .Begin(delegate { log.Add("doc begin"); })
                .One("lib", new Element()
                    .Init(delegate { log.Add("lib init"); })
                    .Begin(delegate { log.Add("lib begin"); })
                    .One("book", new Element().Begin(delegate { log.Add("book begin"); }).End(delegate { log.Add("book end"); }))
                    .End(delegate { log.Add("lib end"); }))
                .End(delegate { log.Add("doc end"); });

            Parse(document, "<lib><book/></lib>");

            // Init runs before Begin, and the whole begin/end pair of a child falls between its
            // parent's Begin and End.
            Assert.Equal(new string[] { "doc begin", "lib init", "lib begin", "book begin", "book end", "lib end", "doc end" }, log);
        }

        // J1/J9: one parser starts each document afresh, after a good or a failed one.
        [Fact]
        public void ParserStartsEachDocumentAfresh()
        {
            StringBuilder id = new StringBuilder();
            // One parser instance is reused for all three parses below.
            DeclarativeXmlParser parser = new DeclarativeXmlParser(new Document()
                .One("root", new Element().ZeroToMany("item", new Element().RequiredAttribute("id", id))));

            // This fails because item lacks its required id attribute.
            Assert.Throws<XmlException>(delegate { Parse(parser, "<root><item/></root>"); });
            Parse(parser, "<root><item id='1'/></root>");
            XmlException x = Assert.Throws<XmlException>(delegate { Parse(parser, "<root><item/></root>"); });

            // The path reads item[0] and not item[1], so occurrence counters from earlier parses
            // are not carried into this one.
            Assert.StartsWith("Exception in element root[0]/item[0]:", x.Message);
        }

        // J2: attributes fill the caller's builders, cleared for each occurrence.
        [Fact]
        public void AttributesAreCollectedPerOccurrence()
        {
            StringBuilder id = new StringBuilder();
            StringBuilder lang = new StringBuilder();
            List<string> values = new List<string>();
            ElementContainerBuilder document = new Document().One("lib", new Element()
                .OneToMany("book", new Element()
                    .RequiredAttribute("id", id)
                    .OptionalAttribute("lang", lang)
                    .End(delegate { values.Add(id + ":" + lang); })));

            // The second book has no lang attribute.
            Parse(document, "<lib><book id='1' lang='en'/><book id='2'/></lib>");

            // "2:" rather than "2:en" shows that lang was emptied before the second book was read.
            Assert.Equal(new string[] { "1:en", "2:" }, values);
        }

        /// <summary>
        /// The first row omits a required attribute. The second has an undeclared one and no
        /// IgnoreOtherAttributes.
        /// </summary>
        [Theory]
        [InlineData("<lib><book/></lib>", "The following attributes are missing: id.")]
        [InlineData("<lib><book id='1' year='1999'/></lib>", "Unexpected attribute \"year\".")]
        public void AttributeRulesFail(string xml, string message)
        {
            ElementContainerBuilder document = new Document().One("lib", new Element()
                .One("book", new Element().RequiredAttribute("id", new StringBuilder())));

            XmlException x = Assert.Throws<XmlException>(delegate { Parse(document, xml); });

            Assert.Equal("Exception in element lib[0]/book[0]: " + message, x.Message);
        }

        [Fact]
        public void IgnoreOtherAttributesAcceptsUndeclaredOnes()
        {
            StringBuilder id = new StringBuilder();
            ElementContainerBuilder document = new Document().One("book", new Element()
                .RequiredAttribute("id", id).IgnoreOtherAttributes());

            // year is not declared but is accepted without error.
            Parse(document, "<book id='1' year='1999'/>");

            Assert.Equal("1", id.ToString());
        }

        // J3: content is concatenated into a builder, or handed on in pieces.
        [Fact]
        public void ContentGoesToBuilderOrDelegate()
        {
            StringBuilder title = new StringBuilder();
            List<string> pieces = new List<string>();
            ElementContainerBuilder document = new Document().One("lib", new Element()
                .One("title", new Element().Content(title).ZeroToMany("br", new Element()))
                .One("note", new Element().Content(delegate(string content) { pieces.Add(content); })));

            // The title holds text, CDATA and a declared empty br child. The note holds a text
            // node followed by a CDATA section.
            Parse(document, "<lib><title>A <![CDATA[<b>]]><br/> C</title><note>x<![CDATA[y]]></note></lib>");

            // The pieces "A ", "<b>" and " C" are joined. The CDATA markup stays literal, and br
            // adds nothing.
            Assert.Equal("A <b> C", title.ToString());
            // The delegate is called once for each text or CDATA node, so x and y arrive
            // separately.
            Assert.Equal(new string[] { "x", "y" }, pieces);
        }

        // J4: child multiplicities.
        [Fact]
        public void MultiplicitiesAcceptValidChildren()
        {
            int count = 0;
            ElementContainerBuilder document = new Document().One("r", new Element()
                .One("a", new Element())
                .OneToMany("b", new Element().End(delegate { count++; }))
                .ZeroOrOne("c", new Element())
                .ZeroToMany("d", new Element()));

            // b comes before a, so the declared order is not enforced. c and d are absent, which
            // their multiplicities allow.
            Parse(document, "<r><b/><a/><b/></r>");

            // End runs once per b occurrence, which gives 2.
            Assert.Equal(2, count);
        }

        [Theory]
        [InlineData("<r><c/></r>", "Exception in element r[0]: The following elements are missing: a, b.")]
        [InlineData("<r><a/><b/><a/></r>", "Exception in element r[0]: The element \"a\" may not appear more than once.")]
        [InlineData("<r><a/><c/><c/><b/></r>", "Exception in element r[0]: The element \"c\" may not appear more than once.")]
        [InlineData("<r><a/><b/><x/></r>", "Exception in element r[0]: Unexpected element \"x\".")]
        public void MultiplicityRulesFail(string xml, string message)
        {
            ElementContainerBuilder document = new Document().One("r", new Element()
                .One("a", new Element())
                .OneToMany("b", new Element())
                .ZeroOrOne("c", new Element()));

            XmlException x = Assert.Throws<XmlException>(delegate { Parse(document, xml); });

            Assert.Equal(message, x.Message);
        }

        [Fact]
        public void IgnoreOtherElementsSkipsTheWholeSubtree()
        {
            StringBuilder text = new StringBuilder();
            int count = 0;
            ElementContainerBuilder document = new Document().One("r", new Element()
                .ZeroToMany("a", new Element().Content(text).End(delegate { count++; }))
                .IgnoreOtherElements());

            // The a inside the unknown x is skipped along with x, so only the outer a is counted.
            Parse(document, "<r><x><a>skipped</a><y/></x><a>kept</a></r>");

            Assert.Equal(1, count);
            Assert.Equal("kept", text.ToString());
        }

        // J5: a filter that returns false skips that occurrence's children and callbacks.
        [Fact]
        public void FilterSkipsRejectedOccurrences()
        {
            StringBuilder kind = new StringBuilder();
            List<string> log = new List<string>();
            ElementContainerBuilder document = new Document().One("r", new Element()
                .OneToMany("item", new Element()
                    .RequiredAttribute("kind", kind)
                    .Filter(delegate { return kind.ToString() == "keep"; })
                    .Begin(delegate { log.Add("begin " + kind); })
                    .One("name", new Element().Begin(delegate { log.Add("name"); }))
                    .End(delegate { log.Add("end " + kind); })));

            // The dropped item contains an undeclared child yet raises no error, because a
            // rejected occurrence's children are not checked.
            Parse(document, "<r><item kind='drop'><other/></item><item kind='keep'><name/></item></r>");

            Assert.Equal(new string[] { "begin keep", "name", "end keep" }, log);
        }

        // J6: an element spec lets an element contain itself.
        [Fact]
        public void ElementSpecParsesRecursiveStructures()
        {
            int depth = 0;
            int maxDepth = 0;
            // The spec is created before its Element is assigned, so the element can list node as
            // its own child.
            ElementSpec node = new ElementSpec();
            node.Element = new Element()
                .Begin(delegate { depth++; if (depth > maxDepth) maxDepth = depth; })
                .ZeroToMany("node", node)
                .End(delegate { depth--; });

            // The deepest branch nests four node elements. The trailing sibling is only at depth
            // 2.
            Parse(new Document().One("node", node), "<node><node><node><node/></node></node><node/></node>");

            Assert.Equal(4, maxDepth);
            // depth returns to 0, so every Begin was matched by an End.
            Assert.Equal(0, depth);
        }

        // J7: a decorator brackets the inner element's callbacks.
        [Fact]
        public void DecoratorWrapsInnerCallbacks()
        {
            List<string> log = new List<string>();
            ElementBuilder inner = new Element().Begin(delegate { log.Add("inner begin"); }).End(delegate { log.Add("inner end"); });
            ElementDecorator decorator = new ElementDecorator(inner)
                .Begin(delegate { log.Add("outer begin"); })
                .End(delegate { log.Add("outer end"); });

            Parse(new Document().One("r", decorator), "<r/>");

            // The decorator's callbacks run outside the inner element's callbacks, on both sides.
            Assert.Equal(new string[] { "outer begin", "inner begin", "inner end", "outer end" }, log);
        }

        // J8: names with a namespace match only that namespace; namespace declarations are no attributes.
        [Fact]
        public void NamespacedDocumentParses()
        {
            StringBuilder id = new StringBuilder();
            ElementContainerBuilder document = new Document().One("urn:x", "lib", new Element()
                .ZeroToMany("urn:x", "book", new Element().RequiredAttribute("urn:y", "id", id)));

            // The xmlns declarations are not reported as unexpected attributes. p:id resolves to
            // the urn:y namespace.
            Parse(document, "<lib xmlns='urn:x' xmlns:p='urn:y'><book p:id='7'/></lib>");
            Assert.Equal("7", id.ToString());

            XmlException x = Assert.Throws<XmlException>(delegate { Parse(document, "<lib xmlns='urn:x' xmlns:p='urn:y'><book p:id='7' id='8'/></lib>"); });
            // The plain id has no namespace, so it does not match the declared (urn:y, id).
            Assert.EndsWith("Unexpected attribute \"id\".", x.Message);
        }

        [Theory]
        [InlineData("<lib xmlns='urn:x'/>", "Unexpected element \"(urn:x, lib)\".")]
        [InlineData("<lib><book xmlns:p='urn:x' p:id='1'/></lib>", "Unexpected attribute \"(urn:x, id)\".")]
        public void NameWithoutNamespaceMatchesOnlyEmptyNamespace(string xml, string message)
        {
            ElementContainerBuilder document = new Document().One("lib", new Element()
                .ZeroToMany("book", new Element().OptionalAttribute("id", new StringBuilder())));

            XmlException x = Assert.Throws<XmlException>(delegate { Parse(document, xml); });

            Assert.EndsWith(message, x.Message);
        }

        // J9: every failure comes out as the library's exception with the element path.
        [Fact]
        public void ReaderErrorIsWrappedWithElementPath()
        {
            ElementContainerBuilder document = new Document().One("lib", new Element()
                .ZeroToMany("book", new Element().IgnoreOtherElements()));

            // The second book contains an unclosed b, so the reader fails while the ignored b is
            // being skipped.
            XmlException x = Assert.Throws<XmlException>(delegate { Parse(document, "<lib><book/><book><b></book></lib>"); });

            // The path still includes b[0], even though b is an ignored element.
            Assert.StartsWith("Exception in element lib[0]/book[1]/b[0]: ", x.Message);
            // The reader's own error is kept as the inner exception, and it is checked here
            // against the fully qualified System.Xml type.
            Assert.IsType<System.Xml.XmlException>(x.InnerException);
        }

        /// <summary>
        /// Builds a new parser for each call. Tests that reuse one parser call the overload below
        /// instead.
        /// </summary>
        private static void Parse(ElementContainerBuilder document, string xml)
        {
            Parse(new DeclarativeXmlParser(document), xml);
        }

        private static void Parse(DeclarativeXmlParser parser, string xml)
        {
            // Reads the XML from an in-memory string instead of a file.
            parser.Parse(XmlReader.Create(new StringReader(xml)));
        }
    }
}
