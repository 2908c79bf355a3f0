/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * barcode.c: barcode recognition (job 9) and custom barcode engines (job 10). The stand-in reads no
 * barcode of its own: the engine manager keeps the barcode engines that callers register, and a
 * detection runs each of them on the image (or on each zone of it) in a session: it enables the
 * types of the context that the engine supports, gives it their properties and the session
 * parameters, runs the engine's preprocessing, ProcessImage and postprocessing, closes the session,
 * and keeps the barcodes that pass the validation criteria of the engine's configuration. With no
 * engine registered, a detection finds nothing. The built-in preprocessings are plain.
 */
#include <stdio.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

/* The members of the C# enums that the stand-in names (src/Core/Enums.cs). */
enum { BARCODE_CODE128 = 1 };
enum { SESSION_MINIMUM_PIXELS_HEIGHT = 1, SESSION_MAXIMUM_PIXELS_HEIGHT = 2, SESSION_STOP_ON_FIRST_RESULT = 3,
       SESSION_TIMEOUT = 4 };

#define DETECT "CBarcodeDetection_DetectBarcodes"

static int has_int(obj *a, long long v)
{
    for (unsigned i = 0; obj_ok(a) && i < a->count; i++)
        if (a->items[i].i == v)
            return 1;
    return 0;
}

/* ---- CBarcodeEngineManager: the registered engines, process-wide, in the order of registration ---- */

static obj *registered(void)
{
    return prop_arr(global_obj("CBarcodeEngineManager"), "Engines", "IBarcodeEngine", 0);
}

/* The identifier that the engine gave when it was registered or configured. */
static int engine_id(obj *engine)
{
    return (int)prop_int(engine, "EngineIdentifier");
}

static int find_engine(int id)
{
    obj *engines = registered();
    for (unsigned i = 0; i < engines->count; i++)
        if (engine_id(arr_obj(engines, i)) == id)
            return (int)i;
    return -1;
}

EXPORT IDRS_ERROR CBarcodeEngineManager_RegisterBarcodeEngine(void *argBarcodeEngine, idrs_exception *e)
{
    IDRS_ERROR r = { 0 };
    obj *engine = self_of(argBarcodeEngine, e, "CBarcodeEngineManager_RegisterBarcodeEngine");
    if (!engine)
        return r;
    int id = cb_IBarcodeEngine_GetBarcodeEngineUniqueIdentifier(engine);
    if (find_engine(id) >= 0) {
        set_error(e, ERR_BAD_ARGUMENT, "CBarcodeEngineManager_RegisterBarcodeEngine: a barcode engine with the identifier %d is already registered", id);
        return r;
    }
    prop_set_int(engine, "EngineIdentifier", id);
    arr_add_obj(registered(), engine);
    idrs_log(SEV_INFO, "CBarcodeEngineManager_RegisterBarcodeEngine: barcode engine %d registered (%u in all)", id, registered()->count);
    return r;
}

EXPORT IDRS_ERROR CBarcodeEngineManager_UnregisterBarcodeEngine(int evBarcodeUID, idrs_exception *e)
{
    IDRS_ERROR r = { 0 };
    int i = find_engine(evBarcodeUID);
    if (i < 0) {
        set_error(e, ERR_BAD_ARGUMENT, "CBarcodeEngineManager_UnregisterBarcodeEngine: no barcode engine with the identifier %d is registered", evBarcodeUID);
        return r;
    }
    ArrayInterface_RemoveAt(registered(), (unsigned)i, 1, e);
    idrs_log(SEV_INFO, "CBarcodeEngineManager_UnregisterBarcodeEngine: barcode engine %d unregistered (%u left)", evBarcodeUID, registered()->count);
    return r;
}

EXPORT unsigned CBarcodeEngineManager_GetBarcodeEngineCount(idrs_exception *e)
{
    (void)e;
    return registered()->count;
}

/* The glue wraps the engines that it gets here without destroying them: no new reference. */
EXPORT void *CBarcodeEngineManager_GetAt(unsigned uiIndex, idrs_exception *e)
{
    obj *engines = registered();
    if (uiIndex >= engines->count) {
        set_error(e, ERR_OUT_OF_RANGE, "CBarcodeEngineManager_GetAt: index %u is out of range (%u engines)", uiIndex, engines->count);
        return NULL;
    }
    return arr_obj(engines, uiIndex);
}

EXPORT int CBarcodeEngineManager_IsBarcodeEngineRegistered(int evBarcodeUID, idrs_exception *e)
{
    (void)e;
    return find_engine(evBarcodeUID) >= 0;
}

EXPORT void *CBarcodeEngineManager_GetEngineByUniqueIdentifier(int evBarcodeUID, idrs_exception *e)
{
    int i = find_engine(evBarcodeUID);
    if (i < 0) {
        set_error(e, ERR_BAD_ARGUMENT, "CBarcodeEngineManager_GetEngineByUniqueIdentifier: no barcode engine with the identifier %d is registered", evBarcodeUID);
        return NULL;
    }
    return arr_obj(registered(), (unsigned)i);
}

/* ---- CBarcodeEngineConfig: an engine's configuration, enabled when made ---- */

EXPORT void *CBarcodeEngineConfig_Create(void *pBarcodeEngine, idrs_exception *e)
{
    obj *engine = self_of(pBarcodeEngine, e, "CBarcodeEngineConfig_Create");
    if (!engine)
        return NULL;
    obj *config = obj_new("CBarcodeEngineConfig");
    prop_set_ptr(config, "BarcodeEngine", engine);
    prop_set_int(config, "EngineIdentifier", obj_is(engine, "IBarcodeEngine") ? cb_IBarcodeEngine_GetBarcodeEngineUniqueIdentifier(engine) : engine_id(engine));
    prop_set_int(config, "Enabled", 1);
    return config;
}

/* The glue wraps the engine without destroying it: no new reference. */
EXPORT void *CBarcodeEngineConfig_GetBarcodeEngine(void *argCBarcodeEngineConfig, idrs_exception *e)
{
    obj *config = self_of(argCBarcodeEngineConfig, e, "CBarcodeEngineConfig_GetBarcodeEngine");
    return config ? prop_obj(config, "BarcodeEngine") : NULL;
}

/* ---- the built-in preprocessings: plain, the image is kept ---- */

static IDRS_ERROR preprocess_plain(void *self, void *argImage, idrs_exception *e, const char *fn)
{
    IDRS_ERROR r = { 0 };
    obj *img = self_of(self, e, fn) ? image_of(argImage, e, fn) : NULL;
    if (img)
        idrs_log(SEV_INFO, "%s: image of %u x %u pixels kept as it is", fn, img_w(img), img_h(img));
    return r;
}

EXPORT IDRS_ERROR CBarcodeEnginePreprocessDitherRemoval_Preprocess(void *argCBarcodeEnginePreprocessDitherRemoval, void *argImage, idrs_exception *e)
{
    return preprocess_plain(argCBarcodeEnginePreprocessDitherRemoval, argImage, e, "CBarcodeEnginePreprocessDitherRemoval_Preprocess");
}

EXPORT IDRS_ERROR CBarcodeEnginePreprocessWhitePixelsRemoval_Preprocess(void *argCBarcodeEnginePreprocessWhitePixelsRemoval, void *argImage, idrs_exception *e)
{
    return preprocess_plain(argCBarcodeEnginePreprocessWhitePixelsRemoval, argImage, e, "CBarcodeEnginePreprocessWhitePixelsRemoval_Preprocess");
}

/* ---- options and params whose Create or names the generated defaults do not match ---- */

EXPORT void *CBarcodeSpecificOptionsCode128_Create(int benableControlCode, int buseMapping, idrs_exception *e)
{
    (void)e;
    obj *options = obj_new("CBarcodeSpecificOptionsCode128");
    prop_set_int(options, "BarcodeType", BARCODE_CODE128);
    prop_set_int(options, "ControlCodeEnabled", benableControlCode != 0);
    prop_set_int(options, "MappingEnabled", buseMapping != 0);
    return options;
}

EXPORT int CBarcodeSpecificOptionsCode128_IsControlCodeEnabled(void *argCBarcodeSpecificOptionsCode128, idrs_exception *e)
{
    obj *options = self_of(argCBarcodeSpecificOptionsCode128, e, "CBarcodeSpecificOptionsCode128_IsControlCodeEnabled");
    return options ? (int)prop_int(options, "ControlCodeEnabled") : 0;
}

EXPORT void CBarcodeSpecificOptionsCode128_SetControlCodeStatus(void *argCBarcodeSpecificOptionsCode128, int bEnable, idrs_exception *e)
{
    obj *options = self_of(argCBarcodeSpecificOptionsCode128, e, "CBarcodeSpecificOptionsCode128_SetControlCodeStatus");
    if (options)
        prop_set_int(options, "ControlCodeEnabled", bEnable != 0);
}

EXPORT int CBarcodeSpecificOptionsCode128_IsMappingEnabled(void *argCBarcodeSpecificOptionsCode128, idrs_exception *e)
{
    obj *options = self_of(argCBarcodeSpecificOptionsCode128, e, "CBarcodeSpecificOptionsCode128_IsMappingEnabled");
    return options ? (int)prop_int(options, "MappingEnabled") : 0;
}

EXPORT void CBarcodeSpecificOptionsCode128_SetMappingStatus(void *argCBarcodeSpecificOptionsCode128, int bUseMapping, idrs_exception *e)
{
    obj *options = self_of(argCBarcodeSpecificOptionsCode128, e, "CBarcodeSpecificOptionsCode128_SetMappingStatus");
    if (options)
        prop_set_int(options, "MappingEnabled", bUseMapping != 0);
}

EXPORT void *CBarcodePageParams_Create2(void *argBarcodeContext, idrs_exception *e)
{
    (void)e;
    obj *params = obj_new("CBarcodePageParams");
    prop_set_ptr(params, "Context", argBarcodeContext);
    return params;
}

/* ---- CBarcodeParams: page or zonal, after the params' own class ---- */

EXPORT int CBarcodeParams_GetType(void *argCBarcodeParams, idrs_exception *e)
{
    obj *params = self_of(argCBarcodeParams, e, "CBarcodeParams_GetType");
    return obj_is(params, "CBarcodeZonalParams") ? RECOGNITION_ZONAL : RECOGNITION_PAGE;
}

/* ---- CBarcodeContext ---- */

EXPORT void *CBarcodeContext_Create2(int evBarcodeType, idrs_exception *e)
{
    (void)e;
    obj *context = obj_new("CBarcodeContext");
    arr_add_int(prop_arr(context, "BarcodeTypes", "BarcodeType", 1), evBarcodeType);
    return context;
}

EXPORT void *CBarcodeContext_Create3(void *xBarcodeTypes, idrs_exception *e)
{
    obj *types = self_of(xBarcodeTypes, e, "CBarcodeContext_Create3");
    if (!types)
        return NULL;
    obj *context = obj_new("CBarcodeContext");
    prop_set_ptr(context, "BarcodeTypes", types);
    return context;
}

/* The types that the registered engines support, each once, in the order of the engines. */
EXPORT void *CBarcodeContext_GetRecommendedBarcodeTypes(idrs_exception *e)
{
    (void)e;
    obj *types = arr_new("BarcodeType", 1);
    obj *engines = registered();
    for (unsigned i = 0; i < engines->count; i++) {
        obj *engine = arr_obj(engines, i);
        obj *supported = obj_is(engine, "IBarcodeEngine") ? cb_IBarcodeEngine_GetSupportedBarcodeTypes(engine) : NULL;
        for (unsigned k = 0; obj_ok(supported) && k < supported->count; k++)
            if (!has_int(types, supported->items[k].i))
                arr_add_int(types, supported->items[k].i);
    }
    return types;
}

/* ---- CBarcodeDetection ---- */

/* The glue wraps the callback without destroying it: no new reference. */
EXPORT void *CBarcodeDetection_GetProgressCallback(void *argCBarcodeDetection, idrs_exception *e)
{
    obj *detection = self_of(argCBarcodeDetection, e, "CBarcodeDetection_GetProgressCallback");
    return detection ? prop_obj(detection, "ProgressCallback") : NULL;
}

/* One detection: its params (may be null: the whole image, all types, no configuration), the caller's
   progress callback, the barcodes kept so far and whether the context asked to stop at the first. */
typedef struct {
    obj *params;
    obj *progress;
    obj *found;
    int stop;
    unsigned runs;
} search;

/* An engine's answer: 0 goes on; otherwise an error when the params raise engine errors, else a
   warning and the engine's barcodes of this session are left out. */
static int engine_ok(search *d, IDRS_ERROR r, int id, const char *step, idrs_exception *e)
{
    if (r.Code == 0)
        return 1;
    if (prop_int(d->params, "RaiseEngineErrors"))
        set_error(e, ERR_CALLBACK, DETECT ": barcode engine %d: %s failed with error %u", id, step, r.Code);
    else
        idrs_log(SEV_WARNING, DETECT ": barcode engine %d: %s failed with error %u; its barcodes are left out", id, step, r.Code);
    return 0;
}

/* The configuration that the params give for an engine, if any. */
static obj *config_of(search *d, obj *engine)
{
    obj *configs = prop_obj(d->params, "EngineConfigs");
    for (unsigned i = 0; configs && i < configs->count; i++) {
        obj *config = arr_obj(configs, i);
        if (prop_obj(config, "BarcodeEngine") == engine || prop_int(config, "EngineIdentifier") == engine_id(engine))
            return config;
    }
    return NULL;
}

/* The types of the context that the engine supports (all it supports when the context names none). */
static obj *session_types(obj *engine, obj *context)
{
    obj *supported = cb_IBarcodeEngine_GetSupportedBarcodeTypes(engine);
    obj *wanted = prop_obj(context, "BarcodeTypes");
    if (!wanted || wanted->count == 0)
        wanted = obj_ok(supported) ? supported : NULL;
    obj *types = arr_new("BarcodeType", 1);
    for (unsigned i = 0; wanted && i < wanted->count; i++)
        if (obj_ok(supported) && has_int(supported, wanted->items[i].i) && !has_int(types, wanted->items[i].i))
            arr_add_int(types, wanted->items[i].i);
    return types;
}

/* The configuration's preprocessings on the engine's copy of the image, in order: the caller's are
   called back, the built-in ones are plain. */
static int preprocess(search *d, obj *config, obj *img, int id, idrs_exception *e)
{
    obj *operations = prop_obj(config, "PreprocessOperations");
    int ok = 1;
    for (unsigned i = 0; ok && operations && i < operations->count; i++) {
        obj *operation = arr_obj(operations, i);
        if (obj_is(operation, "IBarcodeEnginePreprocess"))
            ok = engine_ok(d, cb_IBarcodeEnginePreprocess_Preprocess(operation, img), id, "Preprocess", e);
        else if (obj_ok(operation))
            ok = engine_ok(d, preprocess_plain(operation, img, e, operation->cls), id, "Preprocess", e);
    }
    return ok;
}

static int postprocess(search *d, obj *config, obj *results, int id, idrs_exception *e)
{
    obj *operations = prop_obj(config, "PostprocessOperations");
    int ok = 1;
    for (unsigned i = 0; ok && operations && i < operations->count; i++)
        if (obj_is(arr_obj(operations, i), "IBarcodeEnginePostprocess"))
            ok = engine_ok(d, cb_IBarcodeEnginePostprocess_Postprocess(arr_obj(operations, i), results, id), id, "Postprocess", e);
    return ok;
}

/* 0 when a validation criterion of the configuration for the barcode's type refuses its confidence. */
static int passes(obj *config, obj *barcode)
{
    obj *criteria = prop_obj(config, "ValidationCriteria");
    for (unsigned i = 0; criteria && i < criteria->count; i++) {
        obj *criterion = arr_obj(criteria, i);
        if (prop_int(criterion, "BarcodeType") == prop_int(barcode, "BarcodeType") && prop_int(criterion, "Enabled")
            && prop_int(barcode, "Confidence") < prop_int(criterion, "MinimumConfidence"))
            return 0;
    }
    return 1;
}

/* Keeps the engine's barcodes of the session's types that pass the criteria, placed on the image. */
static void keep(search *d, obj *results, obj *types, obj *config, obj *context, int id, int dx, int dy)
{
    for (unsigned i = 0; i < results->count && !d->stop; i++) {
        obj *barcode = arr_obj(results, i);
        if (!obj_ok(barcode))
            continue;
        if (!has_int(types, prop_int(barcode, "BarcodeType")) || !passes(config, barcode)) {
            idrs_log(SEV_INFO, DETECT ": barcode \"%s\" of type %lld (confidence %lld) from engine %d left out", prop_str(barcode, "Value"),
                     prop_int(barcode, "BarcodeType"), prop_int(barcode, "Confidence"), id);
            continue;
        }
        IDRS_RECT rc;
        prop_blob(barcode, "BoundingBox", &rc, sizeof rc);
        rc.Left += dx;
        rc.Right += dx;
        rc.Top += dy;
        rc.Bottom += dy;
        prop_set_blob(barcode, "BoundingBox", &rc, sizeof rc);
        if (prop_int(barcode, "EngineIdentifier") == 0)
            prop_set_int(barcode, "EngineIdentifier", id);
        arr_add_obj(d->found, barcode);
        if (prop_int(context, "StopOnFirstResult"))
            d->stop = 1;
    }
}

/* One session of one engine on an image: the engine sees a copy, which its preprocessing may change. */
static void run_engine(search *d, obj *engine, obj *config, obj *img, obj *context, int dx, int dy, idrs_exception *e)
{
    int id = engine_id(engine);
    obj *types = session_types(engine, context);
    if (types->count == 0) {
        idrs_log(SEV_INFO, DETECT ": barcode engine %d supports none of the types asked for", id);
        obj_release(types);
        return;
    }
    void *session = cb_IBarcodeEngine_CreateSession(engine);
    int ok = 1;
    for (unsigned i = 0; ok && i < types->count; i++)
        ok = engine_ok(d, cb_IBarcodeEngine_SessionEnableBarcodeType(engine, session, (int)types->items[i].i, 1), id, "SessionEnableBarcodeType", e);
    BarcodeAdvancedParameters properties = { (unsigned)prop_int(context, "MinimumSymbolsLength"), (unsigned)prop_int(context, "MaximumSymbolsLength") };
    for (unsigned i = 0; ok && i < types->count; i++)
        ok = engine_ok(d, cb_IBarcodeEngine_SessionSetBarcodeProperties(engine, session, (int)types->items[i].i, &properties), id, "SessionSetBarcodeProperties", e);
    struct { int parameter; unsigned value; } parameters[] = {
        { SESSION_MINIMUM_PIXELS_HEIGHT, (unsigned)prop_int(context, "MinimumPixelsHeight") },
        { SESSION_MAXIMUM_PIXELS_HEIGHT, (unsigned)prop_int(context, "MaximumPixelsHeight") },
        { SESSION_STOP_ON_FIRST_RESULT, (unsigned)prop_int(context, "StopOnFirstResult") },
        { SESSION_TIMEOUT, (unsigned)prop_int(config, "Timeout") },
    };
    for (unsigned i = 0; ok && i < sizeof parameters / sizeof *parameters; i++)
        ok = engine_ok(d, cb_IBarcodeEngine_SessionSetParameters(engine, session, parameters[i].parameter, parameters[i].value), id, "SessionSetParameters", e);
    obj *work = img_copy(img);
    obj *results = arr_new("CBarcode", 0);
    ok = ok && preprocess(d, config, work, id, e);
    ok = ok && engine_ok(d, cb_IBarcodeEngine_ProcessImage(engine, session, work, context, results), id, "ProcessImage", e);
    ok = ok && postprocess(d, config, results, id, e);
    cb_IBarcodeEngine_CloseSession(engine, session);
    if (ok) {
        unsigned before = d->found->count;
        keep(d, results, types, config, context, id, dx, dy);
        idrs_log(SEV_INFO, DETECT ": barcode engine %d read %u barcodes on %u x %u pixels, %u kept", id, results->count, img_w(img), img_h(img),
                 d->found->count - before);
    }
    obj_release(results);
    obj_release(work);
    obj_release(types);
}

/* Runs every registered engine that the params' configurations do not disable on one image. */
static void run_engines(search *d, obj *img, obj *context, int dx, int dy, idrs_exception *e)
{
    obj *own = context ? NULL : obj_new("CBarcodeContext");
    obj *engines = registered();
    for (unsigned i = 0; i < engines->count && !d->stop && !failed(e); i++) {
        obj *engine = arr_obj(engines, i);
        obj *config = config_of(d, engine);
        if (!obj_is(engine, "IBarcodeEngine") || (config && !prop_int(config, "Enabled")))
            continue;
        if (engine->refs <= 1) {
            /* its caller destroyed the callback object: the registry's reference is the last */
            idrs_log(SEV_WARNING, DETECT ": barcode engine %d is no longer held by its caller and is not run", engine_id(engine));
            continue;
        }
        if (d->progress && cb_IProgressPageProcessing_GetAbortFlag(d->progress)) {
            set_error(e, ERR_ABORTED, DETECT ": aborted by the progress callback");
            break;
        }
        run_engine(d, engine, config, img, context ? context : own, dx, dy, e);
        d->runs++;
    }
    obj_release(own);
}

/* The barcodes of an image: over the whole image with the page params' context, or zone by zone
   with the context of each zonal setting, the barcodes placed on the whole image. */
static obj *detect(obj *params, obj *progress, obj *img, idrs_exception *e)
{
    search d = { params, progress, arr_new("CBarcode", 0), 0, 0 };
    if (progress)
        cb_IProgressPageProcessing_OnPercentageUpdate(progress, 0);
    if (obj_is(params, "CBarcodeZonalParams")) {
        obj *settings = prop_obj(params, "ZonalSettings");
        for (unsigned i = 0; settings && i < settings->count && !d.stop && !failed(e); i++) {
            obj *zones = prop_obj(arr_obj(settings, i), "Zones");
            obj *context = prop_obj(arr_obj(settings, i), "Context");
            for (unsigned k = 0; zones && k < zones->count && !d.stop && !failed(e); k++) {
                IDRS_RECT rc = poly_bounds(arr_obj(zones, k));
                obj *area = obj_new("CImage");
                if (img_extract(area, img, rc, e, DETECT))
                    run_engines(&d, area, context, rc.Left, rc.Top, e);
                obj_release(area);
            }
            if (progress)
                cb_IProgressPageProcessing_OnPercentageUpdate(progress, 100 * (i + 1) / settings->count);
        }
    } else {
        run_engines(&d, img, prop_obj(params, "Context"), 0, 0, e);
    }
    if (failed(e)) {
        obj_release(d.found);
        return NULL;
    }
    if (progress)
        cb_IProgressPageProcessing_OnPercentageUpdate(progress, 100);
    idrs_log(SEV_INFO, DETECT ": %u barcodes found in %u engine sessions", d.found->count, d.runs);
    return d.found;
}

EXPORT void *CBarcodeDetection_DetectBarcodes(void *argCBarcodeDetection, void *argImage, idrs_exception *e)
{
    obj *detection = self_of(argCBarcodeDetection, e, DETECT);
    obj *img = detection ? image_of(argImage, e, DETECT) : NULL;
    if (!img)
        return NULL;
    return detect(prop_obj(detection, "BarcodeParams"), prop_obj(detection, "ProgressCallback"), img, e);
}

/* On a page: its work image; the barcodes go to the metadata of its content, made when missing. */
EXPORT void CBarcodeDetection_DetectBarcodes2(void *argCBarcodeDetection, void *argPage, idrs_exception *e)
{
    obj *detection = self_of(argCBarcodeDetection, e, "CBarcodeDetection_DetectBarcodes2");
    obj *page = detection ? self_of(argPage, e, "CBarcodeDetection_DetectBarcodes2") : NULL;
    obj *img = page ? image_of(page, e, "CBarcodeDetection_DetectBarcodes2") : NULL;
    obj *found = img ? detect(prop_obj(detection, "BarcodeParams"), prop_obj(detection, "ProgressCallback"), img, e) : NULL;
    if (!found)
        return;
    obj *content = CPage_GetPageContent(page, e);
    if (!content) {
        content = CPageContent_Create2((int)img_w(img), (int)img_h(img), (int)prop_int(img, "Resolution"), e);
        CPage_SetPageContent(page, content, e);
    }
    obj *metadata = CPageContent_GetMetadata(content, e);
    if (!metadata) {
        metadata = CPageMetadata_Create(e);
        CPageContent_SetMetadata(content, metadata, e);
    }
    CPageMetadata_SetBarcodes(metadata, found, e);
    idrs_log(SEV_INFO, "CBarcodeDetection_DetectBarcodes2: %u barcodes put in the page's metadata", found->count);
    obj_release(metadata);
    obj_release(content);
    obj_release(found);
}
