/*
 * Tests the document writer's output for arrays of pages and builds those pages. Pages.New wraps
 * each text line in a full content tree over an 8 x 8 greyscale image: element, word, line,
 * paragraph, group, text zone, section and content. It can optionally style every element with one
 * font. The writer reports each page index to the progress callback and stops with an exception
 * when the abort flag is set. With a font data provider set, it asks the provider for each font
 * only once.
 */
using System.Text;
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class DocumentWriterTests
    {
        [Fact]
        public void WriterWritesEachPagesWordsToAFileAndAStreamAndStopsOnAbort()
        {
            using CIDRS idrs = Engine.NewIdrs();
            CPage[] pages = { Pages.New(idrs, "un café", "second line"), Pages.New(idrs, "page two") };
            using WGDocumentWriter writer = new WGDocumentWriter(IntPtr.Zero);
            writer.Create(idrs);
            using WGDocxOutputParams docx = new WGDocxOutputParams(IntPtr.Zero);
            docx.Create(default);
            writer.SetOutputParams(new COutputParams(docx.GetPointer()));
            Progress progress = new Progress();
            writer.SetOutputProgressCallback(progress);

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            writer.Save(path, pages);
            // Each text line becomes one output line with its words rejoined by spaces, across
            // both pages. The accented word survives, read back as UTF-8, the default encoding of
            // ReadAllLines.
            Assert.Equal(new[] { "un café", "second line", "page two" }, File.ReadAllLines(path));
            MemoryStream memory = new MemoryStream();
            writer.Save(memory, pages);
            // Saving to a path and saving to a stream give identical bytes.
            Assert.Equal(File.ReadAllBytes(path), memory.ToArray());
            File.Delete(path);
            // Indices restart at 0 for each save: two pages over two saves.
            Assert.Equal(new uint[] { 0, 1, 0, 1 }, progress.Pages);
            Assert.Equal(OutputFormat.Docx, writer.GetOutputParams().m_wgInstance.GetOutputFormat());

            progress.Abort = true;
            Assert.Throws<CIDRSException>(() => writer.Save(path, pages));
            // The earlier file was deleted, so this shows the aborted save left no file behind.
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void WriterAsksForEachFontOnceAndRefusesOutputsItCannotWrite()
        {
            using CIDRS idrs = Engine.NewIdrs();
            CPageFont font = new CPageFont(new WGPageFont(IntPtr.Zero).Create(), true);
            font.m_wgInstance.SetFontPostscriptName("Serif-Bold");
            font.m_wgInstance.SetFontFamilyName("Serif");
            font.m_wgInstance.SetBold(true);
            // Three words over two pages all share one font object.
            CPage[] pages = { Pages.New(idrs, font, "bold words"), Pages.New(idrs, font, "again") };
            using WGDocumentWriter writer = new WGDocumentWriter(IntPtr.Zero);
            writer.Create(idrs);
            FontProvider fonts = new FontProvider();
            writer.SetFontDataProvider(fonts);
            MemoryStream memory = new MemoryStream();
            writer.Save(memory, pages);
            // The bytes the provider supplies do not appear in this output.
            Assert.Equal("bold words\nagain\n", Encoding.UTF8.GetString(memory.ToArray()));
            // The provider is asked for the shared font only once.
            Assert.Equal(new[] { "Serif-Bold Serif True False" }, fonts.Asked);

            // The target sits in a fresh directory that does not exist, so the save throws.
            Assert.Throws<CIDRSException>(() => writer.Save(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "out.pdf"), pages));
            // This stream is not writable, so the save throws.
            Assert.Throws<CIDRSException>(() => writer.Save(new MemoryStream(new byte[0], false), pages));
        }
    }

    /// <summary>Pages whose content holds the given text lines, each a line of words parted by spaces.</summary>
    internal static class Pages
    {
        internal static CPage New(CIDRS idrs, params string[] lines)
        {
            return New(idrs, null, lines);
        }

        internal static CPage New(CIDRS idrs, CPageFont font, params string[] lines)
        {
            CIDRSObjArray<CPageTextLine> textLines = new CIDRSObjArray<CPageTextLine>();
            foreach (string line in lines)
            {
                CIDRSObjArray<CPageWord> words = new CIDRSObjArray<CPageWord>();
                // Splitting on single spaces means two spaces in a row would give an empty word.
                foreach (string value in line.Split(' '))
                {
                    // Each word gets exactly one text element, holding the whole word.
                    CPageTextElement element = new CPageTextElement(new WGPageTextElement(IntPtr.Zero).Create(), true);
                    element.m_wgInstance.SetTextValue(value);
                    if (font != null)
                    {
                        CPageStyleFont fontStyle = new CPageStyleFont(new WGPageStyleFont(IntPtr.Zero).Create(), true);
                        fontStyle.m_wgInstance.SetPageFont(font);
                        CPageStyleTextElement style = new CPageStyleTextElement(new WGPageStyleTextElement(IntPtr.Zero).Create(), true);
                        style.m_wgInstance.SetFontStyle(fontStyle);
                        element.m_wgInstance.SetStyle(style);
                    }
                    CPageWord word = new CPageWord(new WGPageWord(IntPtr.Zero).Create(), true);
                    word.m_wgInstance.SetTextElements(One(element));
                    words.Add(word);
                }
                CPageTextLine textLine = new CPageTextLine(new WGPageTextLine(IntPtr.Zero).Create(), true);
                textLine.m_wgInstance.SetWords(words);
                textLines.Add(textLine);
            }
            CPageParagraph paragraph = new CPageParagraph(new WGPageParagraph(IntPtr.Zero).Create(), true);
            paragraph.m_wgInstance.SetTextLines(textLines);
            CPageParagraphsGroup group = new CPageParagraphsGroup(new WGPageParagraphsGroup(IntPtr.Zero).Create(), true);
            group.m_wgInstance.SetParagraphs(One(paragraph));
            CPageZoneText zone = new CPageZoneText(new WGPageZoneText(IntPtr.Zero).Create(), true);
            zone.m_wgPageZoneText.SetParagraphsGroups(One(group));
            CPageSection section = new CPageSection(new WGPageSection(IntPtr.Zero).Create(), true);
            section.m_wgInstance.SetZones(One<CPageZone>(zone));
            CPageContent content = new CPageContent(new WGPageContent(IntPtr.Zero).Create(), true);
            content.m_wgInstance.SetSections(One(section));

            using CImage image = Engine.NewImage(idrs, 8, 8, ColorMode.Greyscale);
            // Engine.NewImage gives an 8 x 8 greyscale image at its default resolution of 300.
            CPage page = new CPage(new WGPage(IntPtr.Zero).Create(image), true);
            page.m_wgInstance.SetPageContent(content);
            return page;
        }

        private static CIDRSObjArray<T> One<T>(T item)
        {
            CIDRSObjArray<T> array = new CIDRSObjArray<T>();
            array.Add(item);
            return array;
        }
    }

    internal class Progress : IProgressDocumentWriting
    {
        internal readonly List<uint> Pages = new List<uint>();
        internal bool Abort;

        public void BeginPageProcess(uint uiPageIndex)
        {
            // Records each page index as the writer begins that page.
            Pages.Add(uiPageIndex);
        }

        public bool GetAbortFlag()
        {
            return Abort;
        }
    }

    internal class FontProvider : IFontDataProviderCallback
    {
        internal readonly List<string> Asked = new List<string>();

        public bool GetFontData(string strFontPostScriptName, string strFontFamilyName, bool bBold, bool bItalic, Stream argOutputStream)
        {
            Asked.Add($"{strFontPostScriptName} {strFontFamilyName} {bBold} {bItalic}");
            // Writes three bytes of font data and returns true.
            argOutputStream.Write(new byte[] { 1, 2, 3 }, 0, 3);
            return true;
        }
    }
}
