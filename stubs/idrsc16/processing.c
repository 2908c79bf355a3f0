/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * processing.c: page processing (job 8). ProcessPage runs, as its settings ask, page analysis
 * (analysis.c), text recognition with the OCR params (page or zonal) and barcode detection (job 9),
 * telling the progress callback 0 to 100 % as its work goes and stopping with an error when the
 * callback's abort flag is set. It is plain: it recognises no text, but gives the page its content
 * (CPageContent: one section over the page) with one zone for each zone description of zonal params,
 * of the description's kind (text by default) and area. Also the Creates of OCR contexts (languages)
 * and zone descriptions (kind and area, as a polygon), whose generated forms store what no getter reads.
 */
#include <string.h>
#include "idrs.h"
#include "generated.h"

enum { ZONE_TEXT = 1, ZONE_TABLE = 2, ZONE_GRAPHIC = 3 }; /* ZoneType */

int progress_step(obj *progress, unsigned percent, idrs_exception *e, const char *fn);
obj *analysis_run(obj *params, obj *progress, void *target, int update_page, idrs_exception *e, const char *fn);

/* ---- COcrContext: its languages in the property that GetLanguages reads ---- */

static obj *context_new(const int *languages, unsigned count)
{
    obj *context = obj_new("COcrContext");
    obj *list = prop_arr(context, "Languages", "Language", 1);
    for (unsigned i = 0; i < count; i++)
        arr_add_int(list, languages[i]);
    return context;
}

EXPORT void *COcrContext_Create(int lLanguage, idrs_exception *e)
{
    (void)e;
    return context_new(&lLanguage, 1);
}

EXPORT void *COcrContext_Create2(void *xlLanguages, idrs_exception *e)
{
    obj *languages = self_of(xlLanguages, e, "COcrContext_Create2");
    if (!languages)
        return NULL;
    if (!obj_is(languages, "LanguageArray")) {
        set_error(e, ERR_BAD_ARGUMENT, "COcrContext_Create2: the object is not an array of languages");
        return NULL;
    }
    obj *context = context_new(NULL, 0);
    for (unsigned i = 0; i < languages->count; i++)
        arr_add_int(prop_obj(context, "Languages"), languages->items[i].i);
    return context;
}

EXPORT void *COcrContext_Create3(int *xlLanguages, unsigned uiLanguagesCount, idrs_exception *e)
{
    if (!xlLanguages && uiLanguagesCount > 0) {
        set_error(e, ERR_NULL_OBJECT, "COcrContext_Create3: no languages");
        return NULL;
    }
    return context_new(xlLanguages, uiLanguagesCount);
}

EXPORT int COcrContext_IsEqual(void *argCOcrContext, void *argOcrContext, idrs_exception *e)
{
    obj *a = self_of(argCOcrContext, e, "COcrContext_IsEqual");
    obj *b = obj_ok(argOcrContext) ? argOcrContext : NULL;
    if (!a || !b)
        return 0;
    static const char *settings[] = { "TextDetectionSensivity", "FontInfoComputation", "TextType", NULL };
    for (int i = 0; settings[i]; i++)
        if (prop_int(a, settings[i]) != prop_int(b, settings[i]))
            return 0;
    if (strcmp(prop_str(a, "CharacterSet"), prop_str(b, "CharacterSet")) != 0)
        return 0;
    obj *la = prop_arr(a, "Languages", "Language", 1), *lb = prop_arr(b, "Languages", "Language", 1);
    if (la->count != lb->count)
        return 0;
    for (unsigned i = 0; i < la->count; i++)
        if (la->items[i].i != lb->items[i].i)
            return 0;
    return 1;
}

/* ---- COcrZoneDescription: its kind in Type and its area (a CPolygon) in Zone, as Get/Set read them ---- */

static obj *description_new(int type, obj *area)
{
    obj *description = obj_new("COcrZoneDescription");
    prop_set_int(description, "Type", type);
    prop_set_ptr(description, "Zone", area);
    return description;
}

EXPORT void *COcrZoneDescription_Create2(int evZoneType, IDRS_RECT *rcZone, idrs_exception *e)
{
    if (!rcZone) {
        set_error(e, ERR_NULL_OBJECT, "COcrZoneDescription_Create2: no area");
        return NULL;
    }
    obj *area = poly_from_rect(*rcZone);
    obj *description = description_new(evZoneType, area);
    obj_release(area);
    return description;
}

EXPORT void *COcrZoneDescription_Create3(int evZoneType, void *argPolygon, idrs_exception *e)
{
    obj *area = self_of(argPolygon, e, "COcrZoneDescription_Create3");
    return area ? description_new(evZoneType, area) : NULL;
}

/* ---- COcrParams: page or zonal, after the params' own class ---- */

EXPORT int COcrParams_GetType(void *argCOcrParams, idrs_exception *e)
{
    obj *params = self_of(argCOcrParams, e, "COcrParams_GetType");
    return obj_is(params, "COcrZonalParams") ? RECOGNITION_ZONAL : RECOGNITION_PAGE;
}

/* ---- CPageProcessing: text recognition runs unless turned off; analysis and barcodes when asked ---- */

EXPORT void *CPageProcessing_Create(void *argIdrs, idrs_exception *e)
{
    (void)e;
    obj *processing = obj_new("CPageProcessing");
    prop_set_ptr(processing, "Idrs", argIdrs);
    prop_set_int(processing, "RunTextRecognition", 1);
    return processing;
}

/* The recognition work that params ask for: one unit per zone (zonal) or one for the page; -1 when
   they cannot be run (no params, no context, a zone with no area). */
static int recognition_units(obj *params, idrs_exception *e, const char *fn)
{
    if (obj_is(params, "COcrPageParams")) {
        if (prop_obj(params, "Context"))
            return 1;
        set_error(e, ERR_NULL_OBJECT, "%s: the OCR page params have no OCR context", fn);
        return -1;
    }
    if (!obj_is(params, "COcrZonalParams")) {
        set_error(e, ERR_NULL_OBJECT, "%s: no OCR params, page or zonal, to recognise the text with", fn);
        return -1;
    }
    obj *settings = prop_obj(params, "ZonalSettings");
    int units = 0;
    for (unsigned i = 0; settings && i < settings->count; i++) {
        obj *zones = prop_obj(arr_obj(settings, i), "Zones");
        if (!prop_obj(arr_obj(settings, i), "Context")) {
            set_error(e, ERR_NULL_OBJECT, "%s: zonal settings %u have no OCR context", fn, i);
            return -1;
        }
        for (unsigned j = 0; zones && j < zones->count; j++)
            if (!prop_obj(arr_obj(zones, j), "Zone")) {
                set_error(e, ERR_NULL_OBJECT, "%s: zone %u of zonal settings %u has no area", fn, j, i);
                return -1;
            }
        units += zones ? (int)zones->count : 0;
    }
    return units;
}

static obj *poly_copy(obj *poly)
{
    obj *copy = obj_new("CPolygon");
    obj *from = prop_obj(poly, "Points"), *to = prop_arr(copy, "Points", "Point", 1);
    for (unsigned i = 0; from && i < from->count; i++)
        if (from->items[i].kind == V_BLOB)
            ArrayInterface_PointArray_AddTail(to, from->items[i].p, NULL);
    return copy;
}

/* The page zone for a zone description: of its kind (text by default), over a copy of its area. */
static obj *zone_new(obj *description, idrs_exception *e)
{
    int type = (int)prop_int(description, "Type");
    if (type != ZONE_TABLE && type != ZONE_GRAPHIC)
        type = ZONE_TEXT;
    obj *area = poly_copy(prop_obj(description, "Zone"));
    obj *zone = CPageZone_Create2(type, area, e);
    obj_release(area);
    return zone;
}

static unsigned percent(unsigned done, unsigned total)
{
    return total ? 100 * done / total : 100;
}

/* Gives the page its content: its size and one section over the page, holding the zones. */
static void give_content(obj *page, obj *img, obj *zones, idrs_exception *e)
{
    IDRS_RECT rc = { 0, 0, (int)img_w(img), (int)img_h(img) };
    obj *content = CPageContent_Create2(rc.Right, rc.Bottom, (int)prop_int(img, "Resolution"), e);
    obj *section = CPageSection_Create(e), *sections = arr_new("CPageSection", 0);
    CPageSection_SetBoundingBox(section, &rc, e);
    CPageSection_SetZones(section, zones, e);
    arr_add_obj(sections, section);
    CPageContent_SetSections(content, sections, e);
    CPage_SetPageContent(page, content, e);
    obj_release(sections);
    obj_release(section);
    obj_release(content);
}

/* Text recognition (plain): one zone for each zone description of zonal params, none for page params;
   the page gets its content once every unit is done. Returns 0 when it stopped. */
static int recognise(obj *page, obj *img, obj *params, obj *progress, unsigned *done, unsigned total,
                     idrs_exception *e, const char *fn)
{
    int zonal = obj_is(params, "COcrZonalParams"), going = 1;
    obj *settings = zonal ? prop_obj(params, "ZonalSettings") : NULL, *zones = arr_new("CPageZone", 0);
    if (!zonal)
        going = progress_step(progress, percent(++*done, total), e, fn);
    for (unsigned i = 0; going && settings && i < settings->count; i++) {
        obj *descriptions = prop_obj(arr_obj(settings, i), "Zones");
        for (unsigned j = 0; going && descriptions && j < descriptions->count; j++) {
            obj *zone = zone_new(arr_obj(descriptions, j), e);
            arr_add_obj(zones, zone);
            obj_release(zone);
            going = progress_step(progress, percent(++*done, total), e, fn);
        }
    }
    if (going)
        give_content(page, img, zones, e);
    obj_release(zones);
    return going && !failed(e);
}

/* Barcode detection on the page (job 9), with the barcode params of the processing. */
static void detect_barcodes(obj *self, obj *page, idrs_exception *e)
{
    obj *detection = CBarcodeDetection_Create2(prop_obj(self, "Idrs"), prop_obj(self, "BarcodeParams"), e);
    if (detection)
        CBarcodeDetection_DetectBarcodes2(detection, page, e);
    obj_release(detection);
}

EXPORT void CPageProcessing_ProcessPage(void *argCPageProcessing, void *argPage, idrs_exception *e)
{
    const char *fn = "CPageProcessing_ProcessPage";
    obj *self = self_of(argCPageProcessing, e, fn);
    obj *page = self ? self_of(argPage, e, fn) : NULL;
    if (!page)
        return;
    if (!obj_is(page, "CPage")) {
        set_error(e, ERR_BAD_ARGUMENT, "%s: the object is not a page", fn);
        return;
    }
    obj *img = image_of(page, e, fn), *params = prop_obj(self, "OcrParams"), *progress = prop_obj(self, "ProgressCallback");
    int analyse = prop_int(self, "RunPageAnalysis") != 0, barcodes = prop_int(self, "RunBarcodeDetection") != 0;
    int units = prop_int(self, "RunTextRecognition") ? recognition_units(params, e, fn) : 0;
    if (!img || units < 0 || !progress_step(progress, 0, e, fn))
        return;
    unsigned done = 0, total = (unsigned)(analyse + units + barcodes);
    if (analyse) {
        obj_release(analysis_run(prop_obj(self, "PageAnalysisParams"), NULL, page, 1, e, fn));
        if (!progress_step(progress, percent(++done, total), e, fn))
            return;
    }
    if (prop_int(self, "RunTextRecognition") && !recognise(page, img, params, progress, &done, total, e, fn))
        return;
    if (barcodes) {
        detect_barcodes(self, page, e);
        if (!progress_step(progress, percent(++done, total), e, fn))
            return;
    }
    if (total == 0)
        progress_step(progress, 100, e, fn);
    idrs_log(SEV_INFO, "%s: processed a page of %u x %u pixels (page analysis %s, barcode detection %s): %d zone(s), no text recognised",
             fn, img_w(img), img_h(img), analyse ? "run" : "not run", barcodes ? "run" : "not run",
             obj_is(params, "COcrZonalParams") ? units : 0);
}
