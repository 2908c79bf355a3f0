/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * cleanup.c: image clean-up (job 6). Rotation, resizing, negative and greyscale change the pixels for
 * real; despeckle finds the blobs of a bitonal image and removes those that the caller's callback picks;
 * quality assessment answers from the image's resolution. The other operations are plain: the image
 * is kept, no skew, border, dither, line, punch hole or document corner is found.
 * An operation on a CPage works on its work image.
 */
#include <limits.h>
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define POLYGON_MAX_POINTS 1024
#define RADIANS_PER_DEGREE (3.14159265358979323846 / 180)
#define OCR_RESOLUTION 300u /* the resolution at which the stand-in rates the OCR quality 100 % */

static const IDRS_COLOR BLACK = { 0, 0, 0 };
static const IDRS_COLOR WHITE = { 255, 255, 255 };

/* The image that the operation object `self` (or the IDRS object of a static entry) works on. */
static obj *op_image(void *self, void *image, idrs_exception *e, const char *fn)
{
    return self_of(self, e, fn) ? image_of(image, e, fn) : NULL;
}

/* A plain operation: the image checked and kept. */
static obj *plain(void *self, void *image, idrs_exception *e, const char *fn, const char *found)
{
    obj *img = op_image(self, image, e, fn);
    if (img)
        idrs_log(SEV_INFO, "%s: %s (plain stand-in), the image kept", fn, found);
    return img;
}

/* ---- areas: the whole image, or the pixels whose centre lies inside a polygon ---- */

typedef struct {
    int whole;
    unsigned n;
    IDRS_POINT pts[POLYGON_MAX_POINTS];
} area;

static int area_of(area *a, int whole, void *polygon, idrs_exception *e, const char *fn)
{
    a->whole = whole;
    a->n = 0;
    if (whole)
        return 1;
    obj *poly = self_of(polygon, e, fn);
    if (poly)
        a->n = poly_points(poly, a->pts, POLYGON_MAX_POINTS);
    return poly != NULL;
}

static int in_area(const area *a, unsigned x, unsigned y)
{
    if (a->whole)
        return 1;
    double px = x + 0.5, py = y + 0.5;
    int inside = 0;
    for (unsigned i = 0, j = a->n - 1; i < a->n; j = i++) {
        const IDRS_POINT *p = &a->pts[i], *q = &a->pts[j];
        if ((p->Y > py) != (q->Y > py) && px < (double)(q->X - p->X) * (py - p->Y) / (q->Y - p->Y) + p->X)
            inside = !inside;
    }
    return inside;
}

/* ---- remaking an image: img becomes a w x h image of the mode given, pixel (x, y) = pick(copy of img, x, y) ---- */

typedef IDRS_COLOR (*pick_fn)(obj *source, unsigned x, unsigned y, const void *how);

static int remake(obj *img, unsigned w, unsigned h, int mode, unsigned resolution, pick_fn pick, const void *how,
                  idrs_exception *e, const char *fn)
{
    obj *source = img_copy(img);
    int ok = img_alloc(img, w, h, mode, resolution, e, fn);
    if (ok)
        for (unsigned y = 0; y < h; y++)
            for (unsigned x = 0; x < w; x++)
                img_set(img, x, y, pick(source, x, y, how));
    obj_release(source);
    return ok;
}

static unsigned resolution_of(obj *img)
{
    return (unsigned)prop_int(img, "Resolution");
}

/* ---- CRotate ----
 * The angle is in degrees; a positive angle turns the image clockwise as it is seen (rows from top to
 * bottom, columns from left to right): Rotate(90) moves the top-left pixel to the top right and the
 * bottom-left pixel to the top left. The image becomes the bounding box of the turned image: a quarter
 * turn moves every pixel exactly (a w x h image becomes h x w); another angle takes for each pixel the
 * nearest source pixel and fills what the source does not cover with the background colour (black
 * unless the caller gives one, as the glue says). PageOrientation has no members that the glue names,
 * so CorrectOrientation cannot know which turn a value asks for: it is plain. */

typedef struct {
    double cos, sin;
    double source_cx, source_cy, target_cx, target_cy;
    IDRS_COLOR background;
} turn;

static double snap(double v)
{
    if (fabs(v) < 1e-9)
        return 0;
    if (fabs(v) > 1 - 1e-9)
        return v > 0 ? 1 : -1;
    return v;
}

static IDRS_COLOR turned_pixel(obj *source, unsigned x, unsigned y, const void *how)
{
    const turn *t = how;
    double u = x + 0.5 - t->target_cx, v = y + 0.5 - t->target_cy;
    double sx = floor(u * t->cos + v * t->sin + t->source_cx), sy = floor(v * t->cos - u * t->sin + t->source_cy);
    if (sx < 0 || sy < 0 || sx >= img_w(source) || sy >= img_h(source))
        return t->background;
    return img_get(source, (unsigned)sx, (unsigned)sy);
}

static void rotate(void *self, void *image, double angle, IDRS_COLOR background, idrs_exception *e, const char *fn)
{
    obj *img = op_image(self, image, e, fn);
    if (!img)
        return;
    if (!isfinite(angle)) {
        set_error(e, ERR_BAD_ARGUMENT, "%s: the angle is not a number of degrees", fn);
        return;
    }
    turn t;
    t.cos = snap(cos(angle * RADIANS_PER_DEGREE));
    t.sin = snap(sin(angle * RADIANS_PER_DEGREE));
    t.background = background;
    unsigned w = img_w(img), h = img_h(img);
    unsigned tw = (unsigned)ceil(w * fabs(t.cos) + h * fabs(t.sin) - 1e-6);
    unsigned th = (unsigned)ceil(w * fabs(t.sin) + h * fabs(t.cos) - 1e-6);
    t.source_cx = w / 2.0;
    t.source_cy = h / 2.0;
    t.target_cx = tw / 2.0;
    t.target_cy = th / 2.0;
    if (remake(img, tw, th, img_mode(img), resolution_of(img), turned_pixel, &t, e, fn))
        idrs_log(SEV_INFO, "%s: turned the image %g degrees clockwise, from %u x %u to %u x %u pixels", fn, angle, w, h, tw, th);
}

EXPORT void CRotate_Rotate(void *argCRotate, void *argImage, double dAngle, idrs_exception *e)
{
    rotate(argCRotate, argImage, dAngle, BLACK, e, "CRotate_Rotate");
}

EXPORT void CRotate_Rotate2(void *argCRotate, void *argImage, double dAngle, IDRS_COLOR *stBackgroundColor, idrs_exception *e)
{
    rotate(argCRotate, argImage, dAngle, stBackgroundColor ? *stBackgroundColor : BLACK, e, "CRotate_Rotate2");
}

EXPORT void CRotate_Rotate3(void *argCRotate, void *argPage, double dAngle, idrs_exception *e)
{
    rotate(argCRotate, argPage, dAngle, BLACK, e, "CRotate_Rotate3");
}

EXPORT void CRotate_CorrectOrientation(void *argCRotate, void *argImage, int evPageOrientation, idrs_exception *e)
{
    (void)evPageOrientation;
    plain(argCRotate, argImage, e, "CRotate_CorrectOrientation", "no orientation to correct");
}

EXPORT void CRotate_CorrectOrientation2(void *argCRotate, void *argPage, int evPageOrientation, idrs_exception *e)
{
    (void)evPageOrientation;
    plain(argCRotate, argPage, e, "CRotate_CorrectOrientation2", "no orientation to correct");
}

/* ---- CResize: nearest pixel; a colour image becomes greyscale, as the glue says ---- */

static IDRS_COLOR scaled_pixel(obj *source, unsigned x, unsigned y, const void *how)
{
    const unsigned *size = how;
    return img_get(source, (unsigned)((2ull * x + 1) * img_w(source) / (2ull * size[0])),
                   (unsigned)((2ull * y + 1) * img_h(source) / (2ull * size[1])));
}

/* v * num / den, rounded; too large a result is left for img_alloc to refuse */
static unsigned scale(unsigned v, unsigned num, unsigned den)
{
    unsigned long long r = ((unsigned long long)v * num + den / 2) / den;
    return r > UINT_MAX ? UINT_MAX : (unsigned)r;
}

static void resize(obj *img, unsigned w, unsigned h, unsigned resolution, idrs_exception *e, const char *fn)
{
    unsigned size[2] = { w, h };
    unsigned ow = img_w(img), oh = img_h(img);
    int mode = img_mode(img) == MODE_COLOR ? MODE_GREYSCALE : img_mode(img);
    if (w > 0 && h > 0 && remake(img, w, h, mode, resolution, scaled_pixel, size, e, fn))
        idrs_log(SEV_INFO, "%s: resized the image from %u x %u to %u x %u pixels, %u dpi", fn, ow, oh, w, h, resolution);
    else if (!failed(e))
        set_error(e, ERR_BAD_ARGUMENT, "%s: the image of %u x %u pixels cannot be resized to %u x %u", fn, ow, oh, w, h);
}

EXPORT void CResize_Resize(void *argCResize, void *argImage, unsigned uiPercentage, idrs_exception *e)
{
    obj *img = op_image(argCResize, argImage, e, "CResize_Resize");
    if (img)
        resize(img, scale(img_w(img), uiPercentage, 100), scale(img_h(img), uiPercentage, 100), resolution_of(img), e, "CResize_Resize");
}

EXPORT void CResize_Resize2(void *argCResize, void *argImage, unsigned uiNewWidth, unsigned uiNewHeight, idrs_exception *e)
{
    obj *img = op_image(argCResize, argImage, e, "CResize_Resize2");
    if (img)
        resize(img, uiNewWidth, uiNewHeight, resolution_of(img), e, "CResize_Resize2");
}

EXPORT void CResize_ResizeToResolution(void *argCResize, void *argImage, unsigned uiTargetResolution, idrs_exception *e)
{
    obj *img = op_image(argCResize, argImage, e, "CResize_ResizeToResolution");
    if (!img)
        return;
    unsigned res = resolution_of(img);
    if (res == 0 || uiTargetResolution == 0) {
        set_error(e, ERR_BAD_ARGUMENT, "CResize_ResizeToResolution: an image of %u dpi cannot be resized to %u dpi", res, uiTargetResolution);
        return;
    }
    resize(img, scale(img_w(img), uiTargetResolution, res), scale(img_h(img), uiTargetResolution, res), uiTargetResolution, e,
           "CResize_ResizeToResolution");
}

/* ---- CNegative: every pixel of the area inverted ---- */

static void negative(void *self, void *image, int whole, void *polygon, idrs_exception *e, const char *fn)
{
    area a;
    obj *img = op_image(self, image, e, fn);
    if (!img || !area_of(&a, whole, polygon, e, fn))
        return;
    unsigned changed = 0;
    for (unsigned y = 0; y < img_h(img); y++)
        for (unsigned x = 0; x < img_w(img); x++)
            if (in_area(&a, x, y)) {
                IDRS_COLOR c = img_get(img, x, y);
                IDRS_COLOR n = { (unsigned char)(255 - c.Red), (unsigned char)(255 - c.Green), (unsigned char)(255 - c.Blue) };
                img_set(img, x, y, n);
                changed++;
            }
    idrs_log(SEV_INFO, "%s: inverted %u pixels", fn, changed);
}

EXPORT void CNegative_Negative(void *argCNegative, void *argImage, idrs_exception *e)
{
    negative(argCNegative, argImage, 1, NULL, e, "CNegative_Negative");
}

EXPORT void CNegative_Negative2(void *argCNegative, void *argImage, void *argPolygon, idrs_exception *e)
{
    negative(argCNegative, argImage, 0, argPolygon, e, "CNegative_Negative2");
}

EXPORT void CNegative_Negative3(void *argIDRS, void *argImage, idrs_exception *e)
{
    negative(argIDRS, argImage, 1, NULL, e, "CNegative_Negative3");
}

EXPORT void CNegative_Negative4(void *argIDRS, void *argImage, void *argPolygon, idrs_exception *e)
{
    negative(argIDRS, argImage, 0, argPolygon, e, "CNegative_Negative4");
}

/* ---- CGreyscale: 8 bits per pixel, each pixel its luminance ---- */

static IDRS_COLOR same_pixel(obj *source, unsigned x, unsigned y, const void *how)
{
    (void)how;
    return img_get(source, x, y);
}

static void greyscale(void *self, void *image, idrs_exception *e, const char *fn)
{
    obj *img = op_image(self, image, e, fn);
    if (!img)
        return;
    int mode = img_mode(img);
    if (remake(img, img_w(img), img_h(img), MODE_GREYSCALE, resolution_of(img), same_pixel, NULL, e, fn))
        idrs_log(SEV_INFO, "%s: converted the image from %d to 8 bits per pixel", fn, mode);
}

EXPORT void CGreyscale_Greyscale(void *argIDRS, void *argImage, idrs_exception *e)
{
    greyscale(argIDRS, argImage, e, "CGreyscale_Greyscale");
}

EXPORT void CGreyscale_Greyscale2(void *argCGreyscale, void *argImage, idrs_exception *e)
{
    greyscale(argCGreyscale, argImage, e, "CGreyscale_Greyscale2");
}

/* ---- CDespeckle: the blobs (8-connected black pixels of a bitonal image, inside the area) are found in
   the order of their first pixel, row by row; each is put to the despeckle callback, and those it says
   to remove turn white. Without a callback, or on an image that is not bitonal, the image is kept. ---- */

static int blob_pixel(obj *img, const area *a, unsigned x, unsigned y)
{
    return img_get(img, x, y).Red == 0 && in_area(a, x, y);
}

static void despeckle(void *self, void *image, int whole, void *polygon, idrs_exception *e, const char *fn)
{
    area a;
    obj *d = self_of(self, e, fn);
    obj *img = d ? image_of(image, e, fn) : NULL;
    if (!img || !area_of(&a, whole, polygon, e, fn))
        return;
    if (img_mode(img) != MODE_BITONAL) {
        idrs_log(SEV_INFO, "%s: the image is not bitonal: no speckle looked for, the image kept", fn);
        return;
    }
    obj *callback = obj_retain(prop_obj(d, "DespeckleCallback"));
    unsigned w = img_w(img), h = img_h(img), blobs = 0, removed = 0;
    size_t total = (size_t)w * h;
    unsigned char *seen = calloc(total, 1);
    size_t *blob = malloc(total * sizeof *blob); /* the pixels of the current blob, in the order found */
    for (size_t start = 0; start < total; start++) {
        if (seen[start] || !blob_pixel(img, &a, start % w, start / w))
            continue;
        size_t head = 0, count = 0;
        unsigned left = w, right = 0, top = h, bottom = 0;
        blob[count++] = start;
        seen[start] = 1;
        while (head < count) {
            unsigned x = blob[head] % w, y = blob[head] / w;
            head++;
            left = x < left ? x : left;
            right = x > right ? x : right;
            top = y < top ? y : top;
            bottom = y > bottom ? y : bottom;
            for (unsigned ny = y ? y - 1 : 0; ny <= y + 1 && ny < h; ny++)
                for (unsigned nx = x ? x - 1 : 0; nx <= x + 1 && nx < w; nx++) {
                    size_t p = (size_t)ny * w + nx;
                    if (!seen[p] && blob_pixel(img, &a, nx, ny)) {
                        seen[p] = 1;
                        blob[count++] = p;
                    }
                }
        }
        blobs++;
        if (callback && cb_IDespeckleCallback_RemoveBlobTest(callback, bottom - top + 1, right - left + 1, (unsigned)count)) {
            for (size_t i = 0; i < count; i++)
                img_set(img, blob[i] % w, blob[i] / w, WHITE);
            removed++;
        }
    }
    free(seen);
    free(blob);
    idrs_log(SEV_INFO, "%s: found %u blobs, removed %u%s", fn, blobs, removed, callback ? "" : " (no despeckle callback)");
    obj_release(callback);
}

EXPORT void CDespeckle_Despeckle(void *argCDespeckle, void *argImage, idrs_exception *e)
{
    despeckle(argCDespeckle, argImage, 1, NULL, e, "CDespeckle_Despeckle");
}

EXPORT void CDespeckle_Despeckle2(void *argCDespeckle, void *argImage, void *argPolygon, idrs_exception *e)
{
    despeckle(argCDespeckle, argImage, 0, argPolygon, e, "CDespeckle_Despeckle2");
}

/* The glue wraps what it gets here without ever destroying it (WGDespeckleCallbackImplement(ptr, false)):
   the despeckle object's own reference is lent, no new one made. */
EXPORT void *CDespeckle_GetDespeckleCallback(void *argCDespeckle, idrs_exception *e)
{
    obj *d = self_of(argCDespeckle, e, "CDespeckle_GetDespeckleCallback");
    return d ? prop_obj(d, "DespeckleCallback") : NULL;
}

/* ---- CDeskew: no skew found ---- */

static SkewInfo no_skew(void *self, void *image, idrs_exception *e, const char *fn)
{
    SkewInfo none = { 0, 0 };
    plain(self, image, e, fn, "no skew found");
    return none;
}

EXPORT SkewInfo CDeskew_DetectSkewAngle(void *argCDeskew, void *argImage, idrs_exception *e)
{
    return no_skew(argCDeskew, argImage, e, "CDeskew_DetectSkewAngle");
}

EXPORT SkewInfo CDeskew_DetectSkewAngle2(void *argCDeskew, void *argPage, idrs_exception *e)
{
    return no_skew(argCDeskew, argPage, e, "CDeskew_DetectSkewAngle2");
}

EXPORT SkewInfo CDeskew_Deskew(void *argCDeskew, void *argImage, idrs_exception *e)
{
    return no_skew(argCDeskew, argImage, e, "CDeskew_Deskew");
}

EXPORT SkewInfo CDeskew_Deskew2(void *argCDeskew, void *argPage, idrs_exception *e)
{
    return no_skew(argCDeskew, argPage, e, "CDeskew_Deskew2");
}

EXPORT void CDeskew_CorrectSkewAngle(void *argCDeskew, void *argImage, SkewInfo *stSkewInfo, idrs_exception *e)
{
    (void)stSkewInfo;
    plain(argCDeskew, argImage, e, "CDeskew_CorrectSkewAngle", "no skew corrected");
}

EXPORT void CDeskew_CorrectSkewAngle2(void *argCDeskew, void *argPage, SkewInfo *stSkewInfo, idrs_exception *e)
{
    (void)stSkewInfo;
    plain(argCDeskew, argPage, e, "CDeskew_CorrectSkewAngle2", "no skew corrected");
}

/* ---- the other clean-up operations: plain ---- */

EXPORT void CDarkBordersRemoval_RemoveDarkBorders(void *argCDarkBordersRemoval, void *argImage, int bCropImage, unsigned char ubDarkBorder,
                                                  unsigned char ubDarkInside, unsigned char ubDelta, idrs_exception *e)
{
    (void)bCropImage; (void)ubDarkBorder; (void)ubDarkInside; (void)ubDelta;
    plain(argCDarkBordersRemoval, argImage, e, "CDarkBordersRemoval_RemoveDarkBorders", "no dark border found");
}

EXPORT void CDitherRemoval_RemoveDither(void *argCDitherRemoval, void *argImage, idrs_exception *e)
{
    plain(argCDitherRemoval, argImage, e, "CDitherRemoval_RemoveDither", "no dither found");
}

EXPORT void CLineRemoval_RemoveLines(void *argCLineRemoval, void *argImage, int bRemoveHorizontalLines, int bRemoveVerticalLines, idrs_exception *e)
{
    (void)bRemoveHorizontalLines; (void)bRemoveVerticalLines;
    plain(argCLineRemoval, argImage, e, "CLineRemoval_RemoveLines", "no line found");
}

EXPORT void CLineRemoval_RemoveLines4(void *argCLineRemoval, void *argImage, IDRS_RECT *rRectangle, int bRemoveHorizontalLines,
                                      int bRemoveVerticalLines, idrs_exception *e)
{
    (void)rRectangle; (void)bRemoveHorizontalLines; (void)bRemoveVerticalLines;
    plain(argCLineRemoval, argImage, e, "CLineRemoval_RemoveLines4", "no line found");
}

EXPORT void CPunchHoleRemoval_RemovePunchHole(void *argCPunchHoleRemoval, void *argImage, idrs_exception *e)
{
    plain(argCPunchHoleRemoval, argImage, e, "CPunchHoleRemoval_RemovePunchHole", "no punch hole found");
}

EXPORT PerspectiveCorners CPerspective_DetectDocumentCorners(void *argCPerspective, void *argImage, idrs_exception *e)
{
    PerspectiveCorners none;
    memset(&none, 0, sizeof none);
    plain(argCPerspective, argImage, e, "CPerspective_DetectDocumentCorners", "no document corners found");
    return none;
}

EXPORT void CPerspective_CorrectPerspective(void *argCPerspective, void *argImage, PerspectiveCorners *stPerspectiveCorners, idrs_exception *e)
{
    (void)stPerspectiveCorners;
    plain(argCPerspective, argImage, e, "CPerspective_CorrectPerspective", "no perspective corrected");
}

/* ---- CQualityAssessment: from the image's resolution ---- */

EXPORT unsigned CQualityAssessment_EstimateResolution(void *argCQualityAssessment, void *argImage, idrs_exception *e)
{
    obj *img = op_image(argCQualityAssessment, argImage, e, "CQualityAssessment_EstimateResolution");
    if (!img)
        return 0;
    idrs_log(SEV_INFO, "CQualityAssessment_EstimateResolution: the image says %u dpi", resolution_of(img));
    return resolution_of(img);
}

/* The share of OCR_RESOLUTION that the image's resolution reaches, in percent, at most 100. */
static unsigned ocr_quality(void *self, void *image, idrs_exception *e, const char *fn)
{
    obj *img = op_image(self, image, e, fn);
    if (!img)
        return 0;
    unsigned res = resolution_of(img);
    unsigned quality = res >= OCR_RESOLUTION ? 100 : res * 100 / OCR_RESOLUTION;
    idrs_log(SEV_INFO, "%s: %u %% from the image's %u dpi", fn, quality, res);
    return quality;
}

EXPORT unsigned CQualityAssessment_EstimateOcrQuality(void *argCQualityAssessment, void *argImage, idrs_exception *e)
{
    return ocr_quality(argCQualityAssessment, argImage, e, "CQualityAssessment_EstimateOcrQuality");
}

EXPORT unsigned CQualityAssessment_EstimateOcrQuality2(void *argCQualityAssessment, void *argImage, PerspectiveCorners *pcPerspectiveCorners,
                                                       idrs_exception *e)
{
    if (pcPerspectiveCorners)
        memset(pcPerspectiveCorners, 0, sizeof *pcPerspectiveCorners); /* no corners found */
    return ocr_quality(argCQualityAssessment, argImage, e, "CQualityAssessment_EstimateOcrQuality2");
}
