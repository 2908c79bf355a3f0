/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * content.c: page content and styles (job 11). The content is what the caller builds (sections,
 * zones, paragraphs, lines, words, text elements, styles, graphic shapes); the generated entry
 * points keep and hand it back. Written here: the zone kinds that each zone class's Create gives,
 * QueryPageZones (the page's zones, each once, in zone order), Clear, a line's bounding box and the
 * blob clean-up rectangles of a text element style (indexed).
 */
#include <string.h>
#include "idrs.h"
#include "generated.h"

/* ZoneType, PageZoneGraphicSource and GraphicShapeType, as the C# enums give them. */
enum { ZONE_TEXT = 1, ZONE_TABLE = 2, ZONE_GRAPHIC = 3 };
enum { GRAPHIC_SOURCE_EXTERNAL_IMAGE = 1 };
enum { SHAPE_LINE = 1 };

/* ---- zones and their kinds ---- */

static obj *zone_new(const char *cls, int type)
{
    obj *zone = obj_new(cls);
    prop_set_int(zone, "ZoneType", type);
    return zone;
}

EXPORT void *CPageZoneText_Create(idrs_exception *e)
{
    (void)e;
    return zone_new("CPageZoneText", ZONE_TEXT);
}

EXPORT void *CPageZoneTable_Create(idrs_exception *e)
{
    (void)e;
    return zone_new("CPageZoneTable", ZONE_TABLE);
}

EXPORT void *CPageZoneGraphic_Create(idrs_exception *e)
{
    (void)e;
    return zone_new("CPageZoneGraphic", ZONE_GRAPHIC);
}

/* A graphic zone whose picture is the caller's image rather than an area of the page. */
static void *external_image_zone(void *argImage, void *argMask, idrs_exception *e, const char *fn)
{
    obj *image = self_of(argImage, e, fn);
    if (!image)
        return NULL;
    obj *zone = zone_new("CPageZoneGraphicExternalImage", ZONE_GRAPHIC);
    prop_set_int(zone, "GraphicSourceType", GRAPHIC_SOURCE_EXTERNAL_IMAGE);
    prop_set_ptr(zone, "Image", image);
    if (argMask)
        prop_set_ptr(zone, "TransparencyMask", argMask);
    return zone;
}

EXPORT void *CPageZoneGraphicExternalImage_Create(void *argImage, idrs_exception *e)
{
    return external_image_zone(argImage, NULL, e, "CPageZoneGraphicExternalImage_Create");
}

EXPORT void *CPageZoneGraphicExternalImage_Create2(void *argImage, void *argImageTransparencyMask, idrs_exception *e)
{
    return external_image_zone(argImage, argImageTransparencyMask, e, "CPageZoneGraphicExternalImage_Create2");
}

/* ---- page content ---- */

static int has_kind(obj *zone)
{
    long long type = prop_int(zone, "ZoneType");
    return type == ZONE_TEXT || type == ZONE_TABLE || type == ZONE_GRAPHIC;
}

EXPORT void *CPageContent_QueryPageZones(void *argCPageContent, idrs_exception *e)
{
    obj *content = self_of(argCPageContent, e, "CPageContent_QueryPageZones");
    if (!content)
        return NULL;
    obj *found = arr_new("CPageZone", 0);
    obj *sections = prop_obj(content, "Sections");
    unsigned skipped = 0;
    for (unsigned s = 0; sections && s < sections->count; s++) {
        obj *zones = prop_obj(arr_obj(sections, s), "Zones");
        for (unsigned z = 0; zones && z < zones->count; z++) {
            obj *zone = arr_obj(zones, z);
            if (!zone || arr_index(found, zone) >= 0)
                continue;
            if (has_kind(zone))
                arr_add_obj(found, zone);
            else
                skipped++;
        }
    }
    /* in zone order; zones of the same order stay in the order of their sections */
    lock_engine();
    for (unsigned i = 1; i < found->count; i++) {
        value v = found->items[i];
        long long order = prop_int(v.p, "ZoneOrder");
        unsigned j = i;
        for (; j > 0 && prop_int(found->items[j - 1].p, "ZoneOrder") > order; j--)
            found->items[j] = found->items[j - 1];
        found->items[j] = v;
    }
    unlock_engine();
    idrs_log(SEV_INFO, "CPageContent_QueryPageZones: %u zones found in %u sections", found->count,
             sections ? sections->count : 0);
    if (skipped)
        idrs_log(SEV_DEBUG, "CPageContent_QueryPageZones: %u zones of no kind left out", skipped);
    return found;
}

EXPORT void CPageContent_Clear(void *argCPageContent, idrs_exception *e)
{
    obj *content = self_of(argCPageContent, e, "CPageContent_Clear");
    if (!content)
        return;
    /* the page's size, resolution and margins stay; what it holds goes */
    static const char *held[] = { "Sections", "GraphicShapes", "PageStyle", "Metadata", "PageMainLanguage", NULL };
    for (int i = 0; held[i]; i++)
        prop_del(content, held[i]);
    idrs_log(SEV_INFO, "CPageContent_Clear: the content of the page of %lld x %lld pixels is emptied",
             prop_int(content, "PageWidth"), prop_int(content, "PageHeight"));
}

/* ---- graphic shapes ---- */

EXPORT void *CPageGraphicShapeLine_Create(idrs_exception *e)
{
    (void)e;
    obj *line = obj_new("CPageGraphicShapeLine");
    prop_set_int(line, "GraphicShapeType", SHAPE_LINE);
    return line;
}

EXPORT IDRS_RECT CPageGraphicShape_GetBoundingBox(void *argCPageGraphicShape, idrs_exception *e)
{
    IDRS_RECT rc = { 0, 0, 0, 0 };
    obj *shape = self_of(argCPageGraphicShape, e, "CPageGraphicShape_GetBoundingBox");
    if (!shape || prop_int(shape, "GraphicShapeType") != SHAPE_LINE)
        return rc;
    IDRS_POINT a, b;
    prop_blob(shape, "Point1", &a, sizeof a);
    prop_blob(shape, "Point2", &b, sizeof b);
    rc.Left = a.X < b.X ? a.X : b.X;
    rc.Right = a.X > b.X ? a.X : b.X;
    rc.Top = a.Y < b.Y ? a.Y : b.Y;
    rc.Bottom = a.Y > b.Y ? a.Y : b.Y;
    return rc;
}

/* ---- blob clean-up rectangles of a text element style ---- */

static obj *cleanup_rects(void *p, idrs_exception *e, const char *fn)
{
    obj *style = self_of(p, e, fn);
    return style ? prop_arr(style, "BlobCleanupRectangles", "Rect", 1) : NULL;
}

static int cleanup_index_ok(obj *rects, int i, idrs_exception *e, const char *fn)
{
    if (i >= 0 && (unsigned)i < rects->count)
        return 1;
    set_error(e, ERR_OUT_OF_RANGE, "%s: index %d is out of range (%u blob clean-up rectangles)", fn, i, rects->count);
    return 0;
}

EXPORT void CPageStyleTextElement_AddBlobCleanupRectangle(void *argCPageStyleTextElement, IDRS_RECT *stRectangle, idrs_exception *e)
{
    obj *rects = cleanup_rects(argCPageStyleTextElement, e, "CPageStyleTextElement_AddBlobCleanupRectangle");
    if (rects && stRectangle)
        arr_add(rects, blob_value(stRectangle, sizeof *stRectangle));
}

EXPORT int CPageStyleTextElement_GetBlobCleanupRectanglesCount(void *argCPageStyleTextElement, idrs_exception *e)
{
    obj *rects = cleanup_rects(argCPageStyleTextElement, e, "CPageStyleTextElement_GetBlobCleanupRectanglesCount");
    return rects ? (int)rects->count : 0;
}

EXPORT IDRS_RECT CPageStyleTextElement_GetBlobCleanupRectangleAt(void *argCPageStyleTextElement, int iIndex, idrs_exception *e)
{
    const char *fn = "CPageStyleTextElement_GetBlobCleanupRectangleAt";
    IDRS_RECT rc = { 0, 0, 0, 0 };
    obj *rects = cleanup_rects(argCPageStyleTextElement, e, fn);
    if (rects && cleanup_index_ok(rects, iIndex, e, fn))
        memcpy(&rc, rects->items[iIndex].p, sizeof rc);
    return rc;
}

EXPORT void CPageStyleTextElement_SetBlobCleanupRectangleAt(void *argCPageStyleTextElement, int iIndex, IDRS_RECT *stRectangle, idrs_exception *e)
{
    const char *fn = "CPageStyleTextElement_SetBlobCleanupRectangleAt";
    obj *rects = cleanup_rects(argCPageStyleTextElement, e, fn);
    if (rects && stRectangle && cleanup_index_ok(rects, iIndex, e, fn)) {
        lock_engine();
        memcpy(rects->items[iIndex].p, stRectangle, sizeof *stRectangle);
        unlock_engine();
    }
}

EXPORT void CPageStyleTextElement_RemoveBlobCleanupRectangleAt(void *argCPageStyleTextElement, int iIndex, idrs_exception *e)
{
    const char *fn = "CPageStyleTextElement_RemoveBlobCleanupRectangleAt";
    obj *rects = cleanup_rects(argCPageStyleTextElement, e, fn);
    if (rects && cleanup_index_ok(rects, iIndex, e, fn))
        ArrayInterface_RemoveAt(rects, (unsigned)iIndex, 1, e);
}
