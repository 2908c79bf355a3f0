/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * image.c: images in memory (job 3): real pixels (1, 8 and 24 bits), pages on an image, pixel access,
 * line readers, areas and the engine's image limits.
 */
#include <stdlib.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define LIMIT_MAX_WIDTH 32000u
#define LIMIT_MAX_HEIGHT 32000u
#define LIMIT_MAX_SIZE 268435456u /* pixels */
#define LIMIT_MIN_RESOLUTION 50u
#define LIMIT_MAX_RESOLUTION 1200u

unsigned img_byte_width(unsigned width, int mode)
{
    return mode == MODE_BITONAL ? (width + 7) / 8 : width * (unsigned)(mode / 8);
}

unsigned img_w(obj *img) { return (unsigned)prop_int(img, "Width"); }
unsigned img_h(obj *img) { return (unsigned)prop_int(img, "Height"); }
int img_mode(obj *img) { return (int)prop_int(img, "ColorMode"); }

int img_alloc(obj *img, unsigned width, unsigned height, int mode, unsigned resolution, idrs_exception *e, const char *fn)
{
    if (mode != MODE_BITONAL && mode != MODE_GREYSCALE && mode != MODE_COLOR) {
        set_error(e, ERR_BAD_ARGUMENT, "%s: colour mode %d is none of bitonal (1), greyscale (8) and colour (24)", fn, mode);
        return 0;
    }
    if (width == 0 || height == 0 || width > LIMIT_MAX_WIDTH || height > LIMIT_MAX_HEIGHT) {
        set_error(e, ERR_BAD_ARGUMENT, "%s: an image of %u x %u pixels cannot be made", fn, width, height);
        return 0;
    }
    size_t size = (size_t)img_byte_width(width, mode) * height;
    lock_engine();
    free(img->data);
    img->data = malloc(size);
    /* white: no bit set in a bitonal image, full intensity otherwise */
    memset(img->data, mode == MODE_BITONAL ? 0 : 0xFF, size);
    img->size = size;
    unlock_engine();
    prop_set_int(img, "Width", width);
    prop_set_int(img, "Height", height);
    prop_set_int(img, "ColorMode", mode);
    prop_set_int(img, "Resolution", resolution);
    idrs_log(SEV_DEBUG, "%s: image of %u x %u pixels, %d bits per pixel, %u dpi", fn, width, height, mode, resolution);
    return 1;
}

obj *img_new(obj *idrs, unsigned width, unsigned height, int mode, unsigned resolution, idrs_exception *e, const char *fn)
{
    obj *img = obj_new("CImage");
    prop_set_ptr(img, "IDRS", idrs);
    if (!img_alloc(img, width, height, mode, resolution, e, fn)) {
        obj_release(img);
        return NULL;
    }
    return img;
}

obj *img_copy(obj *img)
{
    obj *copy = obj_new("CImage");
    prop_set_ptr(copy, "IDRS", prop_obj(img, "IDRS"));
    prop_set_int(copy, "Width", img_w(img));
    prop_set_int(copy, "Height", img_h(img));
    prop_set_int(copy, "ColorMode", img_mode(img));
    prop_set_int(copy, "Resolution", prop_int(img, "Resolution"));
    copy->data = malloc(img->size ? img->size : 1);
    if (img->size)
        memcpy(copy->data, img->data, img->size);
    copy->size = img->size;
    return copy;
}

/* The image that an operation works on: an image, or the work image of a page. */
obj *image_of(void *p, idrs_exception *e, const char *fn)
{
    obj *o = self_of(p, e, fn);
    if (!o)
        return NULL;
    if (obj_is(o, "CPage")) {
        obj *img = prop_obj(o, "WorkImage");
        if (!img)
            img = prop_obj(o, "SourceImage");
        if (!img)
            set_error(e, ERR_NULL_OBJECT, "%s: the page has no image", fn);
        return img;
    }
    if (o->data == NULL) {
        set_error(e, ERR_BAD_ARGUMENT, "%s: the image has no pixels", fn);
        return NULL;
    }
    return o;
}

IDRS_COLOR img_get(obj *img, unsigned x, unsigned y)
{
    IDRS_COLOR c = { 255, 255, 255 };
    int mode = img_mode(img);
    unsigned char *row = (unsigned char *)img->data + (size_t)img_byte_width(img_w(img), mode) * y;
    if (mode == MODE_BITONAL) {
        if (row[x / 8] & (0x80 >> (x % 8)))
            c.Red = c.Green = c.Blue = 0;
    } else if (mode == MODE_GREYSCALE) {
        c.Red = c.Green = c.Blue = row[x];
    } else {
        c.Red = row[3 * x];
        c.Green = row[3 * x + 1];
        c.Blue = row[3 * x + 2];
    }
    return c;
}

void img_set(obj *img, unsigned x, unsigned y, IDRS_COLOR c)
{
    int mode = img_mode(img);
    unsigned char *row = (unsigned char *)img->data + (size_t)img_byte_width(img_w(img), mode) * y;
    unsigned grey = (c.Red * 299u + c.Green * 587u + c.Blue * 114u) / 1000u;
    if (mode == MODE_BITONAL) {
        if (grey < 128)
            row[x / 8] |= (unsigned char)(0x80 >> (x % 8));
        else
            row[x / 8] &= (unsigned char)~(0x80 >> (x % 8));
    } else if (mode == MODE_GREYSCALE) {
        row[x] = (unsigned char)grey;
    } else {
        row[3 * x] = c.Red;
        row[3 * x + 1] = c.Green;
        row[3 * x + 2] = c.Blue;
    }
}

/* Copies the rectangle rc (right and bottom excluded) of img into target. */
int img_extract(obj *target, obj *img, IDRS_RECT rc, idrs_exception *e, const char *fn)
{
    if (rc.Left < 0 || rc.Top < 0 || rc.Right <= rc.Left || rc.Bottom <= rc.Top
        || (unsigned)rc.Right > img_w(img) || (unsigned)rc.Bottom > img_h(img)) {
        set_error(e, ERR_OUT_OF_RANGE, "%s: the area (%d, %d)-(%d, %d) is not inside the image of %u x %u pixels", fn,
                  rc.Left, rc.Top, rc.Right, rc.Bottom, img_w(img), img_h(img));
        return 0;
    }
    obj *source = img == target ? img_copy(img) : obj_retain(img);
    unsigned w = (unsigned)(rc.Right - rc.Left), h = (unsigned)(rc.Bottom - rc.Top);
    if (img_alloc(target, w, h, img_mode(source), (unsigned)prop_int(source, "Resolution"), e, fn))
        for (unsigned y = 0; y < h; y++)
            for (unsigned x = 0; x < w; x++)
                img_set(target, x, y, img_get(source, (unsigned)rc.Left + x, (unsigned)rc.Top + y));
    obj_release(source);
    idrs_log(SEV_INFO, "%s: extracted the area (%d, %d)-(%d, %d)", fn, rc.Left, rc.Top, rc.Right, rc.Bottom);
    return !failed(e);
}

/* ---- CImage ---- */

EXPORT void *CImage_Create2(void *argIDRS, unsigned uiWidth, unsigned uiHeight, int colorMode, unsigned uiResolution, idrs_exception *e)
{
    return img_new(obj_ok(argIDRS) ? argIDRS : NULL, uiWidth, uiHeight, colorMode, uiResolution, e, "CImage_Create2");
}

EXPORT void CImage_CreateBitmap(void *argCImage, unsigned uiWidth, unsigned uiHeight, int colorMode, unsigned uiResolution, idrs_exception *e)
{
    obj *img = self_of(argCImage, e, "CImage_CreateBitmap");
    if (img)
        img_alloc(img, uiWidth, uiHeight, colorMode, uiResolution, e, "CImage_CreateBitmap");
}

EXPORT void CImage_CreateBitmap2(void *argCImage, unsigned uiWidth, unsigned uiHeight, int colorMode, unsigned uiResolution, void *lrLineReader, idrs_exception *e)
{
    obj *img = self_of(argCImage, e, "CImage_CreateBitmap2");
    obj *reader = self_of(lrLineReader, e, "CImage_CreateBitmap2");
    if (!img || !reader || !img_alloc(img, uiWidth, uiHeight, colorMode, uiResolution, e, "CImage_CreateBitmap2"))
        return;
    unsigned bw = img_byte_width(uiWidth, colorMode);
    for (unsigned y = 0; y < uiHeight; y++)
        cb_ILineReader_GetLine(reader, img->data + (size_t)bw * y, y, bw);
    idrs_log(SEV_INFO, "CImage_CreateBitmap2: read %u lines of %u bytes from the line reader", uiHeight, bw);
}

EXPORT void *CImage_Clone(void *argCImage, idrs_exception *e)
{
    obj *img = image_of(argCImage, e, "CImage_Clone");
    return img ? img_copy(img) : NULL;
}

EXPORT unsigned CImage_GetBitsPerPixel(void *argCImage, idrs_exception *e)
{
    obj *img = self_of(argCImage, e, "CImage_GetBitsPerPixel");
    return img ? (unsigned)img_mode(img) : 0;
}

EXPORT unsigned CImage_GetByteWidth(void *argCImage, idrs_exception *e)
{
    obj *img = self_of(argCImage, e, "CImage_GetByteWidth");
    return img ? img_byte_width(img_w(img), img_mode(img)) : 0;
}

EXPORT unsigned CImage_GetImageSize(void *argCImage, idrs_exception *e)
{
    obj *img = self_of(argCImage, e, "CImage_GetImageSize");
    return img ? (unsigned)img->size : 0;
}

EXPORT int CImage_IsDefaultResolution(void *argCImage, idrs_exception *e)
{
    obj *img = self_of(argCImage, e, "CImage_IsDefaultResolution");
    return img && prop_int(img, "Resolution") == 0;
}

EXPORT void *CImage_GetImagePixels(void *argCImage, idrs_exception *e)
{
    obj *img = image_of(argCImage, e, "CImage_GetImagePixels");
    if (!img)
        return NULL;
    obj *pixels = obj_new("CImagePixels");
    prop_set_ptr(pixels, "Image", img);
    return pixels;
}

/* ---- CImagePixels ---- */

static obj *pixels_image(void *p, idrs_exception *e, const char *fn)
{
    obj *pixels = self_of(p, e, fn);
    return pixels ? image_of(prop_obj(pixels, "Image"), e, fn) : NULL;
}

EXPORT unsigned CImagePixels_GetWidth(void *argCImagePixels, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetWidth");
    return img ? img_w(img) : 0;
}

EXPORT unsigned CImagePixels_GetHeight(void *argCImagePixels, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetHeight");
    return img ? img_h(img) : 0;
}

EXPORT int CImagePixels_GetColorMode(void *argCImagePixels, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetColorMode");
    return img ? img_mode(img) : 0;
}

EXPORT unsigned CImagePixels_GetByteWidth(void *argCImagePixels, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetByteWidth");
    return img ? img_byte_width(img_w(img), img_mode(img)) : 0;
}

EXPORT unsigned CImagePixels_GetByteWidth2(unsigned uiWidth, int cmColorMode, idrs_exception *e)
{
    (void)e;
    return img_byte_width(uiWidth, cmColorMode);
}

EXPORT unsigned CImagePixels_GetImageSize(unsigned uiWidth, unsigned uiHeight, int cmColorMode, idrs_exception *e)
{
    (void)e;
    return img_byte_width(uiWidth, cmColorMode) * uiHeight;
}

static int pixel_ok(obj *img, unsigned col, unsigned row, idrs_exception *e, const char *fn)
{
    if (col < img_w(img) && row < img_h(img))
        return 1;
    set_error(e, ERR_OUT_OF_RANGE, "%s: pixel (%u, %u) is outside the image of %u x %u pixels", fn, col, row, img_w(img), img_h(img));
    return 0;
}

EXPORT IDRS_COLOR2 CImagePixels_GetPixelColor_internal(void *argCImagePixels, unsigned uiCol, unsigned uiRow, idrs_exception *e)
{
    IDRS_COLOR2 c = { 0, 0, 0 };
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetPixelColor");
    if (img && pixel_ok(img, uiCol, uiRow, e, "CImagePixels_GetPixelColor"))
        c = img_get(img, uiCol, uiRow);
    return c;
}

EXPORT void CImagePixels_SetPixelColor(void *argCImagePixels, unsigned uiCol, unsigned uiRow, IDRS_COLOR *color, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_SetPixelColor");
    if (img && color && pixel_ok(img, uiCol, uiRow, e, "CImagePixels_SetPixelColor"))
        img_set(img, uiCol, uiRow, *color);
}

EXPORT void CImagePixels_FillBitmap(void *argCImagePixels, IDRS_COLOR *color, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_FillBitmap");
    if (!img || !color)
        return;
    for (unsigned y = 0; y < img_h(img); y++)
        for (unsigned x = 0; x < img_w(img); x++)
            img_set(img, x, y, *color);
}

EXPORT void *CImagePixels_GetPixels(void *argCImagePixels, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetPixels");
    return img ? img->data : NULL;
}

EXPORT unsigned CImagePixels_GetPixelsBufferSize(void *argCImagePixels, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetPixelsBufferSize");
    return img ? (unsigned)img->size : 0;
}

static int buffer_ok(obj *img, unsigned size, idrs_exception *e, const char *fn)
{
    if (size == img->size)
        return 1;
    set_error(e, ERR_BAD_ARGUMENT, "%s: the buffer holds %u bytes, the image %zu", fn, size, img->size);
    return 0;
}

EXPORT void CImagePixels_GetPixelsBuffer(void *argCImagePixels, unsigned char *xbPixelsBuffer, unsigned uiBufferSize, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_GetPixelsBuffer");
    if (img && xbPixelsBuffer && buffer_ok(img, uiBufferSize, e, "CImagePixels_GetPixelsBuffer"))
        memcpy(xbPixelsBuffer, img->data, img->size);
}

EXPORT void CImagePixels_SetPixelsBuffer(void *argCImagePixels, unsigned char *xbPixelsBuffer, unsigned uiBufferSize, idrs_exception *e)
{
    obj *img = pixels_image(argCImagePixels, e, "CImagePixels_SetPixelsBuffer");
    if (img && xbPixelsBuffer && buffer_ok(img, uiBufferSize, e, "CImagePixels_SetPixelsBuffer"))
        memcpy(img->data, xbPixelsBuffer, img->size);
}

/* ---- CPage: a page on an image; its work image is the source image until one is set ---- */

EXPORT void *CPage_Create2(void *argImage, idrs_exception *e)
{
    obj *img = image_of(argImage, e, "CPage_Create2");
    if (!img)
        return NULL;
    obj *page = obj_new("CPage");
    prop_set_ptr(page, "IDRS", prop_obj(img, "IDRS"));
    prop_set_ptr(page, "SourceImage", img);
    prop_set_ptr(page, "WorkImage", img);
    return page;
}

EXPORT unsigned CPage_GetWidth(void *argCPage, idrs_exception *e)
{
    obj *img = image_of(argCPage, e, "CPage_GetWidth");
    return img ? img_w(img) : 0;
}

EXPORT unsigned CPage_GetHeight(void *argCPage, idrs_exception *e)
{
    obj *img = image_of(argCPage, e, "CPage_GetHeight");
    return img ? img_h(img) : 0;
}

EXPORT unsigned CPage_GetResolution(void *argCPage, idrs_exception *e)
{
    obj *img = image_of(argCPage, e, "CPage_GetResolution");
    return img ? (unsigned)prop_int(img, "Resolution") : 0;
}

/* ---- CImageOperationUtils ---- */

static void extract(void *target, IDRS_RECT rc, void *source, idrs_exception *e, const char *fn)
{
    obj *t = self_of(target, e, fn);
    obj *img = t ? image_of(source, e, fn) : NULL;
    if (img)
        img_extract(t, img, rc, e, fn);
}

static IDRS_RECT polygon_rect(void *argPolygon, idrs_exception *e, const char *fn)
{
    IDRS_RECT rc = { 0, 0, 0, 0 };
    obj *poly = self_of(argPolygon, e, fn);
    if (poly)
        rc = poly_bounds(poly);
    return rc;
}

EXPORT void CImageOperationUtils_ExtractArea(void *argCImageOperationUtils, void *argImageTarget, void *argPolygon, void *argImage, idrs_exception *e)
{
    if (!self_of(argCImageOperationUtils, e, "CImageOperationUtils_ExtractArea"))
        return;
    IDRS_RECT rc = polygon_rect(argPolygon, e, "CImageOperationUtils_ExtractArea");
    if (!failed(e))
        extract(argImageTarget, rc, argImage, e, "CImageOperationUtils_ExtractArea");
}

EXPORT void CImageOperationUtils_ExtractArea2(void *argCImageOperationUtils, void *argImageTarget, void *argPolygon, void *argPage, int bExtractFromBlackAndWhiteImage, idrs_exception *e)
{
    (void)bExtractFromBlackAndWhiteImage;
    if (!self_of(argCImageOperationUtils, e, "CImageOperationUtils_ExtractArea2"))
        return;
    IDRS_RECT rc = polygon_rect(argPolygon, e, "CImageOperationUtils_ExtractArea2");
    if (!failed(e))
        extract(argImageTarget, rc, argPage, e, "CImageOperationUtils_ExtractArea2");
}

EXPORT void CImageOperationUtils_ExtractArea3(void *argCImageOperationUtils, void *argImageTarget, IDRS_RECT *rc, void *argImage, idrs_exception *e)
{
    if (!self_of(argCImageOperationUtils, e, "CImageOperationUtils_ExtractArea3"))
        return;
    if (!rc)
        set_error(e, ERR_NULL_OBJECT, "CImageOperationUtils_ExtractArea3: no area");
    else
        extract(argImageTarget, *rc, argImage, e, "CImageOperationUtils_ExtractArea3");
}

EXPORT void CImageOperationUtils_ExtractArea4(void *argCImageOperationUtils, void *argImageTarget, IDRS_RECT *rc, void *argPage, int bExtractFromBlackAndWhiteImage, idrs_exception *e)
{
    (void)bExtractFromBlackAndWhiteImage;
    if (!self_of(argCImageOperationUtils, e, "CImageOperationUtils_ExtractArea4"))
        return;
    if (!rc)
        set_error(e, ERR_NULL_OBJECT, "CImageOperationUtils_ExtractArea4: no area");
    else
        extract(argImageTarget, *rc, argPage, e, "CImageOperationUtils_ExtractArea4");
}

/* ---- CImageLimits: the engine's fixed limits ---- */

EXPORT unsigned CImageLimits_GetImageMaxWidth(idrs_exception *e) { (void)e; return LIMIT_MAX_WIDTH; }
EXPORT unsigned CImageLimits_GetImageMaxHeight(idrs_exception *e) { (void)e; return LIMIT_MAX_HEIGHT; }
EXPORT unsigned CImageLimits_GetImageMaxSize(idrs_exception *e) { (void)e; return LIMIT_MAX_SIZE; }
EXPORT unsigned CImageLimits_GetImageMinResolution(idrs_exception *e) { (void)e; return LIMIT_MIN_RESOLUTION; }
EXPORT unsigned CImageLimits_GetImageMaxResolution(idrs_exception *e) { (void)e; return LIMIT_MAX_RESOLUTION; }
EXPORT unsigned CImageLimits_GetCharacterMaxHeight(unsigned uiResolution, idrs_exception *e) { (void)e; return uiResolution; }
EXPORT unsigned CImageLimits_GetLineMaxHeight(unsigned uiResolution, idrs_exception *e) { (void)e; return 2 * uiResolution; }

EXPORT int CImageLimits_CheckPageLimits2(unsigned uiWidth, unsigned uiHeight, idrs_exception *e)
{
    (void)e;
    return uiWidth <= LIMIT_MAX_WIDTH && uiHeight <= LIMIT_MAX_HEIGHT && (unsigned long long)uiWidth * uiHeight <= LIMIT_MAX_SIZE;
}

EXPORT int CImageLimits_CheckPageResolution2(unsigned uiResolution, idrs_exception *e)
{
    (void)e;
    return uiResolution >= LIMIT_MIN_RESOLUTION && uiResolution <= LIMIT_MAX_RESOLUTION;
}

EXPORT int CImageLimits_CheckPageLimits(void *argPage, idrs_exception *e)
{
    obj *img = image_of(argPage, e, "CImageLimits_CheckPageLimits");
    return img ? CImageLimits_CheckPageLimits2(img_w(img), img_h(img), e) : 0;
}

EXPORT int CImageLimits_CheckPageResolution(void *argPage, idrs_exception *e)
{
    obj *img = image_of(argPage, e, "CImageLimits_CheckPageResolution");
    return img ? CImageLimits_CheckPageResolution2((unsigned)prop_int(img, "Resolution"), e) : 0;
}
