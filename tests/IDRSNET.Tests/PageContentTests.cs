/*
 * Builds page content object by object (sections, zones, paragraphs, lines, words, styles and a
 * line shape) and checks that it reads back through the page. It also checks that QueryPageZones
 * flattens the sections into one list sorted by zone order, and how the polygon tests treat edges
 * and contact. The private helpers at the end build lines from words, read them back as joined
 * text, and turn rectangles into polygons or tuples for comparison.
 */
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class PageContentTests
    {
        [Fact]
        public void PageContentIsBuiltReadBackQueriedAndItsPolygonsTested()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CPage page = new CPage(new WGPage().Create(idrs), true);
            using CPageContent built = new CPageContent(new WGPageContent().Create(1000, 800, 300), true);
            // The content is attached before anything is added to it, yet reading it back through
            // the page still finds the sections, so the test expects the page to refer to this
            // same content rather than a snapshot.
            page.m_wgInstance.SetPageContent(built);

            // A text zone: one paragraph whose line says "Hello world", in red bold Arial 12.
            CPageStyleFont fontStyle = new CPageStyleFont(new WGPageStyleFont().Create(), true);
            CPageFont font = new CPageFont(new WGPageFont().Create(), true);
            font.m_wgInstance.SetFontFamilyName("Arial");
            // The cast value is only compared with what GetFamilyType returns later, so this
            // checks a round trip through the by-ref setter, not a specific family.
            FontFamilyType family = (FontFamilyType)2;
            font.m_wgInstance.SetFamilyType(ref family);
            fontStyle.m_wgInstance.SetPageFont(font);
            fontStyle.m_wgInstance.SetFontSize(12);
            CPageStyleTextElement style = new CPageStyleTextElement(new WGPageStyleTextElement().Create(), true);
            style.m_wgInstance.SetBold(true);
            style.m_wgInstance.SetForegroundColor(new CIDRSColor { Red = 200 });
            style.m_wgInstance.SetFontStyle(fontStyle);
            // Only one cleanup rectangle is added, so index 0 reads back as (1, 2, 3, 4) and index
            // 1 throws later.
            style.m_wgInstance.AddBlobCleanupRectangle(Rect(1, 2, 3, 4));
            CPageParagraph paragraph = new CPageParagraph(new WGPageParagraph().Create(), true);
            // Both lines share this one style object; the read-back later takes it from the second
            // word of the text line.
            paragraph.m_wgInstance.GetTextLines().Add(Line(style, "Hello", "world"));
            CPageParagraphsGroup group = new CPageParagraphsGroup(new WGPageParagraphsGroup().Create(), true);
            group.m_wgInstance.GetParagraphs().Add(paragraph);
            CPageZoneText text = new CPageZoneText(new WGPageZoneText().Create(), true);
            text.m_wgPageZoneText.GetParagraphsGroups().Add(group);
            text.m_wgInstance.SetBoundingPolygon(Polygon(100, 100, 500, 200));
            // Order 2 for the text and order 1 for the table make the query return the table
            // first, even though the text is added to the section first.
            text.m_wgInstance.SetZoneOrder(2);

            // A table zone, first in zone order: one cell whose line says "Total 42".
            CPageTableCell cell = new CPageTableCell(new WGPageTableCell().Create(), true);
            cell.m_wgInstance.GetTextLines().Add(Line(style, "Total", "42"));
            CPageZoneTable table = new CPageZoneTable(new WGPageZoneTable().Create(), true);
            table.m_wgPageZoneTable.GetCells().Add(cell);
            table.m_wgInstance.SetZoneOrder(1);

            CPageSection section = new CPageSection(new WGPageSection().Create(), true);
            section.m_wgInstance.SetHasLineBetweenColumns(true);
            section.m_wgInstance.GetZones().Add(text);
            section.m_wgInstance.GetZones().Add(table);
            built.m_wgInstance.GetSections().Add(section);
            CPageGraphicShape rule = new CPageGraphicShape(new WGPageGraphicShapeLine().Create(), true);
            // A second wrapper over the same pointer gives access to the point and colour setters
            // used here.
            WGPageGraphicShapeLine ruleLine = new WGPageGraphicShapeLine(rule.GetPointer());
            ruleLine.SetPoint1(new CIDRSPoint { X = 900, Y = 700 });
            // The points run right to left, so the bounding box read back is normalised: left 100,
            // top 700, right 900, bottom 710.
            ruleLine.SetPoint2(new CIDRSPoint { X = 100, Y = 710 });
            ruleLine.SetDrawingColor(new CIDRSColor { Green = 7 });
            built.m_wgInstance.GetGraphicShapes().Add(rule);

            using CPageContent content = page.m_wgInstance.GetPageContent();
            Assert.Equal(800, content.m_wgInstance.GetPageHeight());
            Assert.True(content.m_wgInstance.GetSections()[0].m_wgInstance.HasLineBetweenColumns());
            CPageGraphicShape shape = content.m_wgInstance.GetGraphicShapes()[0];
            Assert.Equal(GraphicShapeType.Line, shape.m_wgInstance.GetGraphicShapeType());
            Assert.Equal((100, 700, 900, 710), Corners(shape.m_wgInstance.GetBoundingBox()));
            Assert.Equal(7, new WGPageGraphicShapeLine(shape.GetPointer()).GetDrawingColor().Green);

            CIDRSObjArray<CPageZone> zones = content.m_wgInstance.QueryPageZones();
            Assert.Equal(2, zones.Count);
            CPageZoneTable readTable = Assert.IsType<CPageZoneTable>(zones[0]);
            // Words joins the first element of each word with spaces, so the cell's line reads
            // "Total 42".
            Assert.Equal("Total 42", Words(readTable.m_wgPageZoneTable.GetCells()[0].m_wgInstance.GetTextLines()[0]));

            CPageZoneText readText = Assert.IsType<CPageZoneText>(zones[1]);
            CPageParagraph readParagraph = readText.m_wgPageZoneText.GetParagraphsGroups()[0].m_wgInstance.GetParagraphs()[0];
            CPageTextLine readLine = readParagraph.m_wgInstance.GetTextLines()[0];
            Assert.Equal("Hello world", Words(readLine));
            // Element 0 of word 1 ("world") holds the shared style, so bold, red 200, size 12 and
            // Arial all come back from it.
            CPageStyleTextElement readStyle = readLine.m_wgInstance.GetWords()[1].m_wgInstance.GetTextElements()[0].m_wgInstance.GetStyle();
            Assert.True(readStyle.m_wgInstance.IsBold());
            Assert.Equal(200, readStyle.m_wgInstance.GetForegroundColor().Red);
            CPageStyleFont readFontStyle = readStyle.m_wgInstance.GetFontStyle();
            Assert.Equal(12, readFontStyle.m_wgInstance.GetFontSize());
            CPageFont readFont = readFontStyle.m_wgInstance.GetPageFont();
            Assert.Equal("Arial", readFont.m_wgInstance.GetFontFamilyName());
            Assert.Equal(family, readFont.m_wgInstance.GetFamilyType());
            Assert.Equal((1, 2, 3, 4), Corners(readStyle.m_wgInstance.GetBlobCleanupRectangleAt(0)));
            Assert.Throws<CIDRSException>(() => readStyle.m_wgInstance.GetBlobCleanupRectangleAt(1));

            CPolygon bounds = readText.m_wgInstance.GetBoundingPolygon();
            // (300, 150) lies inside the polygon spanning 100..500 by 100..200, and the rectangle
            // starting at x 600 lies wholly to its right.
            Assert.True(WGPolygonUtils.ContainsPoint(bounds, new CIDRSPoint { X = 300, Y = 150 }));
            Assert.False(WGPolygonUtils.IntersectsRectangle(bounds, Rect(600, 150, 700, 300)));
        }

        [Fact]
        public void QueryTakesEachZoneOfAKindOnceInZoneOrderAndClearEmptiesTheContent()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CPageContent content = new CPageContent(new WGPageContent().Create(1000, 800, 300), true);
            // The expected query result leaves this zone out, so a zone created with kind 0 is not
            // returned.
            CPageZone noKind = new CPageZone(new WGPageZone().Create((ZoneType)0), true);
            CPageZoneText first = new CPageZoneText(new WGPageZoneText().Create(), true);
            using CImage picture = Engine.NewImage(idrs, 4, 4, ColorMode.Greyscale);
            CPageZone external = new CPageZone(new WGPageZoneGraphicExternalImage().Create(picture), true);
            CPageZoneText last = new CPageZoneText(new WGPageZoneText().Create(), true);
            last.m_wgInstance.SetZoneOrder(5);
            CPageSection upper = new CPageSection(new WGPageSection().Create(), true);
            upper.m_wgInstance.GetZones().Add(last);
            upper.m_wgInstance.GetZones().Add(noKind);
            upper.m_wgInstance.GetZones().Add(first);
            CPageSection lower = new CPageSection(new WGPageSection().Create(), true);
            // `first` sits in both sections, yet the query returns it only once.
            lower.m_wgInstance.GetZones().Add(first);
            lower.m_wgInstance.GetZones().Add(external);
            content.m_wgInstance.GetSections().Add(upper);
            content.m_wgInstance.GetSections().Add(lower);

            CIDRSObjArray<CPageZone> zones = content.m_wgInstance.QueryPageZones();
            // The expected order puts first and external, neither given a zone order, ahead of
            // last with order 5, with first before external as they are met; noKind is absent.
            Assert.Equal(new[] { first.GetPointer(), external.GetPointer(), last.GetPointer() },
                         new[] { zones[0].GetPointer(), zones[1].GetPointer(), zones[2].GetPointer() });
            // Although it was wrapped as a plain CPageZone when added, the external-image zone
            // comes back as CPageZoneGraphic with source ExternalImage.
            CPageZoneGraphic graphic = Assert.IsType<CPageZoneGraphic>(zones[1]);
            Assert.Equal(PageZoneGraphicSource.ExternalImage, graphic.m_wgPageZoneGraphic.GetGraphicSourceType());
            // A null image is refused when the zone is created.
            Assert.Throws<CIDRSException>(() => new WGPageZoneGraphicExternalImage().Create(null));

            // Clear drops the sections and with them every queried zone, but the width given at
            // creation stays 1000.
            content.m_wgInstance.Clear();
            Assert.Equal(0, content.m_wgInstance.QueryPageZones().Count);
            Assert.Equal(0, content.m_wgInstance.GetSections().Count);
            Assert.Equal(1000, content.m_wgInstance.GetPageWidth());
        }

        [Fact]
        public void PolygonsContainTheirEdgesAndIntersectWhatTheyTouchOrEnclose()
        {
            CIDRSObjArray<CIDRSPoint> corners = new CIDRSObjArray<CIDRSPoint>();
            // The triangle's slanted edge is the line x + y = 100.
            foreach ((int x, int y) in new[] { (0, 0), (100, 0), (0, 100) })
                corners.Add(new CIDRSPoint { X = x, Y = y });
            using CPolygon triangle = new CPolygon(new WGPolygon().Create(corners), true);
            Assert.True(WGPolygonUtils.ContainsPoint(triangle, new CIDRSPoint { X = 50, Y = 50 }));
            // (50, 50) sits exactly on that edge and counts as inside; (51, 50) sums to 101 and is
            // outside.
            Assert.False(WGPolygonUtils.ContainsPoint(triangle, new CIDRSPoint { X = 51, Y = 50 }));
            // This rectangle touches the triangle only at its corner (50, 50) and counts as
            // intersecting. The next one starts at (60, 60), where x + y = 120, so it misses. The
            // third lies wholly inside and still intersects.
            Assert.True(WGPolygonUtils.IntersectsRectangle(triangle, Rect(50, 50, 90, 90)));
            Assert.False(WGPolygonUtils.IntersectsRectangle(triangle, Rect(60, 60, 90, 90)));
            Assert.True(WGPolygonUtils.IntersectsRectangle(triangle, Rect(10, 10, 20, 20)));
            using CPolygon around = Polygon(-10, -10, 200, 200);
            // The square from -10 to 200 encloses the whole triangle, which IntersectsPolygon
            // counts as an intersection.
            Assert.True(WGPolygonUtils.IntersectsPolygon(triangle, around));
        }

        /// <summary>
        /// Makes one word per string, each holding a single text element; every element shares the
        /// given style object.
        /// </summary>
        private static CPageTextLine Line(CPageStyleTextElement style, params string[] words)
        {
            CPageTextLine line = new CPageTextLine(new WGPageTextLine().Create(), true);
            foreach (string value in words)
            {
                CPageTextElement element = new CPageTextElement(new WGPageTextElement().Create(), true);
                element.m_wgInstance.SetTextValue(value);
                element.m_wgInstance.SetStyle(style);
                CPageWord word = new CPageWord(new WGPageWord().Create(), true);
                word.m_wgInstance.GetTextElements().Add(element);
                line.m_wgInstance.GetWords().Add(word);
            }
            return line;
        }

        /// <summary>
        /// Works as the inverse of Line: takes the first text element of each word and joins their
        /// values with single spaces.
        /// </summary>
        private static string Words(CPageTextLine line)
        {
            CIDRSObjArray<CPageWord> words = line.m_wgInstance.GetWords();
            string[] values = new string[words.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = words[i].m_wgInstance.GetTextElements()[0].m_wgInstance.GetTextValue();
            return string.Join(" ", values);
        }

        /// <summary>
        /// Builds a four-corner polygon from the rectangle, for ContainsPoint, IntersectsRectangle
        /// and IntersectsPolygon tests.
        /// </summary>
        private static CPolygon Polygon(int left, int top, int right, int bottom)
        {
            return new CPolygon(new WGPolygon().Create(Rect(left, top, right, bottom)), true);
        }

        private static CIDRSRect Rect(int left, int top, int right, int bottom)
        {
            return new CIDRSRect { Left = left, Top = top, Right = right, Bottom = bottom };
        }

        /// <summary>
        /// Returns the sides as a tuple so that Assert.Equal compares them by value.
        /// </summary>
        private static (int, int, int, int) Corners(CIDRSRect rc)
        {
            return (rc.Left, rc.Top, rc.Right, rc.Bottom);
        }
    }
}
