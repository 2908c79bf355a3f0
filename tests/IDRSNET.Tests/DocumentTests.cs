/*
 * Tests how documents keep their pages and how the document writer splits output across several
 * streams. Pages.New gives pages whose text the writer emits one line per text line, e.g. "first
 * page\n" at 11 bytes. Before each page, the writer passes the separation callback the document
 * size without and with that page and the number of pages already in the current document. A true
 * answer starts a new stream from the factory. A maximum document size on the options separates
 * pages in the same way without a callback.
 */
using System.Text;
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class DocumentTests
    {
        [Fact]
        public void DocumentsKeepTheirPagesAndTheWriterSeparatesWhereTheCallbackSays()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CDocument document = new CDocument(IntPtr.Zero);
            document.m_wgInstance.Create(idrs, false);
            // A document created from the engine keeps an engine page collection, which this cast
            // relies on.
            CDefaultPageCollection pages = (CDefaultPageCollection)document.m_wgInstance.GetPages();
            CPage third = Pages.New(idrs, "third page");
            pages.AddTail(Pages.New(idrs, "first page"));
            pages.AddTail(Pages.New(idrs, "second page"));
            pages.AddTail(third);
            // GetAt returns the same native page that was added, not a new one.
            Assert.Equal(third.GetPointer(), pages.GetAt(2).GetPointer());
            pages.SetPageProcessed(1, true);
            Assert.True(pages.GetPageProcessed(1));
            Assert.False(pages.GetPageProcessed(2));

            using CDocumentSeparationOptions separation = new CDocumentSeparationOptions(IntPtr.Zero);
            separation.m_wgInstance.Create();
            Separator separator = new Separator();
            separation.m_wgInstance.SetDocumentSeparationCallback(separator);
            using WGPdfOutputParams pdf = new WGPdfOutputParams(IntPtr.Zero);
            pdf.Create(default, default);
            pdf.SetDocumentSeparationOptions(separation);
            using WGDocumentWriter writer = new WGDocumentWriter(IntPtr.Zero);
            writer.Create(idrs);
            writer.SetOutputParams(new COutputParams(pdf.GetPointer()));
            StreamFactory factory = new StreamFactory();
            writer.Save(factory, document);
            Assert.Equal(new[] { "first page\nsecond page\n", "third page\n" }, factory.Closed.Select(s => Encoding.UTF8.GetString(s.ToArray())));
            // Sizes accumulate as 11, 11 + 12 = 23 and 23 + 11 = 34. On the third call the count
            // is 2, the callback answers true, and the third page opens the second stream.
            Assert.Equal(new[] { "0 11 0", "11 23 1", "23 34 2" }, separator.Calls);

            OwnPages own = new OwnPages();
            own.AddTail(Pages.New(idrs, "own page"));
            using CDocument ownDocument = new CDocument(IntPtr.Zero);
            ownDocument.m_wgInstance.Create(own);
            // The document keeps the caller's collection object itself, not a copy.
            Assert.Same(own, ownDocument.m_wgInstance.GetPages());
            MemoryStream memory = new MemoryStream();
            writer.Save(memory, ownDocument);
            Assert.Equal("own page\n", Encoding.UTF8.GetString(memory.ToArray()));

            // The engine's own collection given as a caller's; a maximum size, with no callback, separates.
            using CDefaultPageCollection engineCollection = new CDefaultPageCollection(new WGDefaultPageCollection(IntPtr.Zero).Create(idrs, false), true);
            engineCollection.AddTail(Pages.New(idrs, "first page"));
            engineCollection.AddTail(Pages.New(idrs, "second page"));
            engineCollection.AddTail(Pages.New(idrs, "third page"));
            using CDocument overEngine = new CDocument(IntPtr.Zero);
            overEngine.m_wgInstance.Create(engineCollection);
            using CDocumentSeparationOptions bySize = new CDocumentSeparationOptions(IntPtr.Zero);
            bySize.m_wgInstance.Create();
            // Any two consecutive pages exceed 20 bytes (11 + 12 and 12 + 11 both give 23), so
            // each page lands in its own stream.
            bySize.m_wgInstance.SetMaxDocumentSize(20);
            pdf.SetDocumentSeparationOptions(bySize);
            factory = new StreamFactory();
            writer.Save(factory, overEngine);
            Assert.Equal(new[] { "first page\n", "second page\n", "third page\n" }, factory.Closed.Select(s => Encoding.UTF8.GetString(s.ToArray())));

            // The engine's collection throws past its last page, whereas OwnPages returns null.
            Assert.Throws<CIDRSException>(() => pages.GetAt(3));
        }
    }

    internal class Separator : IDocumentSeparationCallback
    {
        internal readonly List<string> Calls = new List<string>();

        public bool SeparateDocument(ulong uiDocumentSizeWithoutCurrentPage, ulong uiDocumentSizeWithCurrentPage, uint uiPageCount)
        {
            Calls.Add($"{uiDocumentSizeWithoutCurrentPage} {uiDocumentSizeWithCurrentPage} {uiPageCount}");
            // Answers true when the current document already holds two pages, so documents hold at
            // most two pages.
            return uiPageCount == 2;
        }
    }

    internal class StreamFactory : IStreamFactory
    {
        internal readonly List<MemoryStream> Closed = new List<MemoryStream>();

        public Stream CreateStream()
        {
            return new MemoryStream();
        }

        public void CloseStream(Stream pStream)
        {
            // The cast assumes the writer hands back only streams that CreateStream made.
            Closed.Add((MemoryStream)pStream);
        }
    }

    /// <summary>A caller's own page collection; GetAt gives no page past the last one.</summary>
    internal class OwnPages : IPageCollection
    {
        private readonly List<CPage> m_pages = new List<CPage>();

        /// <summary>
        /// Hides object.GetType with the interface's member and reports the default collection
        /// type.
        /// </summary>
        public new PageCollectionType GetType()
        {
            return default;
        }

        public CPage GetAt(uint uiPageIndex)
        {
            return uiPageIndex < m_pages.Count ? m_pages[(int)uiPageIndex] : null;
        }

        public void SetAt(uint uiPageIndex, CPage argPage)
        {
            // An index past the end throws from List rather than growing the collection.
            m_pages[(int)uiPageIndex] = argPage;
        }

        public void AddTail(CPage argPage)
        {
            m_pages.Add(argPage);
        }

        public void SetPageProcessed(uint uiPageIndex, bool argValue)
        {
        }

        public bool GetPageProcessed(uint uiPageIndex)
        {
            return false;
        }
    }
}
