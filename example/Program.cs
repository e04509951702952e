/*
 * Declares the expected shape of a book catalog as a tree of element builders, parses the XML file
 * named by the first argument against it, and prints one line per book. Per-book state lives in
 * the locals below, which the attribute, content and End delegates fill and read while the parser
 * walks the document. A parse failure is written to standard error and the program exits with 1;
 * otherwise it exits with 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Fennorix.XML.Example
{
    /// <summary>
    /// Parses a book catalog and prints one line per book: dotnet run --project example -- example/catalog.xml
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // These builders and the list are shared by every book, so each book's End delegate
            // must read them before the next book overwrites them.
            StringBuilder id = new StringBuilder();
            StringBuilder year = new StringBuilder();
            StringBuilder title = new StringBuilder();
            StringBuilder author = new StringBuilder();
            List<string> authors = new List<string>();

            ElementContainerBuilder catalog = new Document()
                .One("catalog", new Element()
                    .OneToMany("book", new Element()
                        .Init(delegate { authors.Clear(); })
                        .RequiredAttribute("id", id)
                        .OptionalAttribute("year", year)
                        .One("title", new Element().Content(title))
                        .ZeroToMany("author", new Element().Content(author).End(delegate { authors.Add(author.ToString()); }))
                        .End(delegate
                        {
                            // Example: id 7, title Dune, no year attribute and authors A and B
                            // print "7: Dune (undated) by A, B"; with no author elements it ends
                            // "by unknown".
                            Console.WriteLine("{0}: {1} ({2}) by {3}", id, title, year.Length > 0 ? year.ToString() : "undated",
                                authors.Count > 0 ? string.Join(", ", authors) : "unknown");
                        })));

            try
            {
                using (XmlReader reader = XmlReader.Create(args[0]))
                {
                    new DeclarativeXmlParser(catalog).Parse(reader);
                }
                return 0;
            }
            catch (XmlException x)
            {
                // Only the message is printed, and the exit code 1 tells the caller the catalog
                // was rejected.
                Console.Error.WriteLine(x.Message);
                return 1;
            }
        }
    }
}
