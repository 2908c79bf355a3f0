/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * analysis.c: page analysis (job 7). An analysis runs on the image or page given with the choices of
 * its params (orientation, language and skew detection) and reports its progress to the caller's
 * callback, whose abort flag it honours. It is plain: it finds the page upright with no confidence,
 * no language and no skew, and its result holds these findings and the choices it ran with.
 * Page processing (processing.c) runs it too, and shares its progress steps.
 */
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define ORIENTATION_UPRIGHT 0 /* PageOrientation.Rotation0 */

/* Tells a progress callback (IProgressPageProcessing) the percentage reached and, short of 100, asks
   it whether to abort; an abort is an error. Returns 0 when the operation must stop. */
int progress_step(obj *progress, unsigned percent, idrs_exception *e, const char *fn)
{
    if (failed(e))
        return 0;
    if (!obj_ok(progress))
        return 1;
    cb_IProgressPageProcessing_OnPercentageUpdate(progress, percent);
    if (percent < 100 && cb_IProgressPageProcessing_GetAbortFlag(progress)) {
        set_error(e, ERR_ABORTED, "%s: aborted by the progress callback at %u%%", fn, percent);
        return 0;
    }
    return 1;
}

static const char *asked(obj *params, const char *choice)
{
    return prop_int(params, choice) ? "asked" : "not asked";
}

/* Analyses the image or page target with params (none: nothing asked); the result is a new object. */
obj *analysis_run(obj *params, obj *progress, void *target, int update_page, idrs_exception *e, const char *fn)
{
    obj *img = image_of(target, e, fn);
    if (!img || !progress_step(progress, 0, e, fn))
        return NULL;
    obj *result = obj_new("CPageAnalysisResult");
    static const char *choices[] = { "DetectOrientation", "DetectLanguage", "SkewDetection", "DimensionAdjust", NULL };
    for (int i = 0; choices[i]; i++)
        prop_set_int(result, choices[i], prop_int(params, choices[i]));
    prop_set_int(result, "PageOrientation", ORIENTATION_UPRIGHT);
    prop_set_int(result, "PageOrientationConfidence", 0);
    SkewInfo none = { 0, 0 };
    prop_set_blob(result, "Skew", &none, sizeof none);
    prop_arr(result, "Languages", "LanguageCandidate", 1);
    idrs_log(SEV_INFO, "%s: analysed a page of %u x %u pixels (orientation %s, language %s): upright, no language, no skew found",
             fn, img_w(img), img_h(img), asked(params, "DetectOrientation"), asked(params, "DetectLanguage"));
    if (update_page)
        idrs_log(SEV_DEBUG, "%s: nothing found to update the page with", fn);
    progress_step(progress, 100, e, fn);
    return result;
}

/* ---- CPageAnalysis ---- */

static void *analyze(void *argCPageAnalysis, void *target, int update_page, idrs_exception *e, const char *fn)
{
    obj *self = self_of(argCPageAnalysis, e, fn);
    if (!self)
        return NULL;
    return analysis_run(prop_obj(self, "PageAnalysisParams"), prop_obj(self, "ProgressCallback"), target, update_page, e, fn);
}

EXPORT void *CPageAnalysis_AnalyzePage(void *argCPageAnalysis, void *argImage, idrs_exception *e)
{
    return analyze(argCPageAnalysis, argImage, 0, e, "CPageAnalysis_AnalyzePage");
}

EXPORT void *CPageAnalysis_AnalyzePage2(void *argCPageAnalysis, void *argPage, int bUpdatePage, idrs_exception *e)
{
    if (obj_ok(argPage) && !obj_is(argPage, "CPage")) {
        set_error(e, ERR_BAD_ARGUMENT, "CPageAnalysis_AnalyzePage2: the object is not a page");
        return NULL;
    }
    return analyze(argCPageAnalysis, argPage, bUpdatePage, e, "CPageAnalysis_AnalyzePage2");
}

/* The skew angle, in degrees, of a skew. */
EXPORT double CPageAnalysisResult_ComputeSkewAngle(SkewInfo *stSkewInfo, idrs_exception *e)
{
    if (!stSkewInfo) {
        set_error(e, ERR_NULL_OBJECT, "CPageAnalysisResult_ComputeSkewAngle: no skew");
        return 0;
    }
    return stSkewInfo->SkewAngle;
}
