/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * It exports every entry point that the IDRSNET glue declares, keeps what it is given and hands it
 * back, and computes only what the jobs of IDRSNET need (shared/jobs.md). It recognises no text and
 * reads no barcode of its own; images cross as binary PNM whatever format is asked for.
 *
 * This header holds the value types that mirror the C# structs of src/Core/Structs.cs and the object
 * model that every entry point works on: reference-counted objects with named properties.
 */
#ifndef IDRS_STANDIN_H
#define IDRS_STANDIN_H

#include <stddef.h>
#include <stdint.h>

#define EXPORT __attribute__((visibility("default")))

typedef struct { unsigned ErrorCode; char *Message; } idrs_exception;
typedef struct { int Left, Top, Right, Bottom; } IDRS_RECT;
typedef struct { int X, Y; } IDRS_POINT;
typedef struct { unsigned char Red, Green, Blue; } IDRS_COLOR;
typedef IDRS_COLOR IDRS_COLOR2;
typedef struct { unsigned Code; } IDRS_ERROR;
typedef struct { double SkewAngle; unsigned Confidence; } SkewInfo;
typedef struct { int Left, Top, Right, Bottom; } MarginInfo;
typedef struct { int Left, Top, Right, Bottom; } PaddingInfo;
typedef struct { IDRS_POINT TopLeft, TopRight, BottomRight, BottomLeft; } PerspectiveCorners;
typedef struct { int Language; unsigned Confidence; } LanguageCandidate;
typedef struct { unsigned MinimumLength, MaximumLength; } BarcodeAdvancedParameters;

/* Error codes that the stand-in reports in idrs_exception. */
enum { ERR_NULL_OBJECT = 1, ERR_BAD_ARGUMENT = 2, ERR_OUT_OF_RANGE = 3, ERR_FILE = 4, ERR_FORMAT = 5,
       ERR_LICENSE = 6, ERR_ABORTED = 7, ERR_CALLBACK = 8 };

/* Severity levels, as the C# enum SeverityLevel gives them. */
enum { SEV_DEBUG = 0, SEV_INFO = 1, SEV_WARNING = 2, SEV_ERROR = 3 };

/* Page or zonal params, as the C# enum RecognitionType gives them. */
enum { RECOGNITION_PAGE = 0, RECOGNITION_ZONAL = 1 };

typedef struct obj obj;

enum { V_NONE, V_INT, V_DBL, V_OBJ, V_PTR, V_BLOB };
typedef struct value {
    int kind;
    long long i;
    double d;
    void *p;      /* V_OBJ: obj*, V_PTR: raw pointer, V_BLOB: malloc'd bytes */
    size_t n;     /* V_BLOB size */
} value;

typedef struct prop { char *name; value v; struct prop *next; } prop;

struct obj {
    unsigned magic;
    int refs;
    char cls[64];
    prop *props;
    value *items;          /* arrays */
    unsigned count, cap;
    int value_items;       /* 1 for arrays of values (enums, points, candidates) */
    char *data;            /* idrs_string text, memory buffer bytes */
    size_t size;
};

/* objects */
obj *obj_new(const char *cls);
obj *obj_retain(obj *o);
void obj_release(obj *o);
int obj_ok(const void *p);
int obj_is(const obj *o, const char *cls);
obj *self_of(void *p, idrs_exception *e, const char *fn);
obj *global_obj(const char *cls);
void *ret_obj(obj *o);
void lock_engine(void);
void unlock_engine(void);

/* errors */
void set_error(idrs_exception *e, unsigned code, const char *fmt, ...);
int failed(const idrs_exception *e);

/* properties */
value *prop_find(obj *o, const char *name);
void prop_set_int(obj *o, const char *name, long long v);
long long prop_int(obj *o, const char *name);
void prop_set_dbl(obj *o, const char *name, double v);
double prop_dbl(obj *o, const char *name);
void prop_set_ptr(obj *o, const char *name, void *p);
void *prop_ptr(obj *o, const char *name);
obj *prop_obj(obj *o, const char *name);
void prop_set_blob(obj *o, const char *name, const void *p, size_t n);
int prop_blob(obj *o, const char *name, void *out, size_t n);
void prop_del(obj *o, const char *name);
const char *prop_str(obj *o, const char *name);
void prop_set_str(obj *o, const char *name, const char *s);

/* strings */
obj *str_new(const char *s);
const char *str_of(const void *p);

/* arrays */
obj *arr_new(const char *item_cls, int value_items);
value blob_value(const void *p, size_t n);
void arr_add(obj *a, value v);
void arr_add_obj(obj *a, obj *item);
void arr_add_int(obj *a, long long v);
obj *arr_obj(obj *a, unsigned i);
int arr_index(obj *a, const void *item);
long long arr_int(obj *a, unsigned i, idrs_exception *e, const char *fn);
void arr_clear(obj *a);
obj *prop_arr(obj *o, const char *name, const char *item_cls, int value_items);

/* images (image.c): pixels in obj->data, rows of img_byte_width() bytes, no padding; props Width,
   Height, ColorMode (the bits per pixel: 1 bitonal, 1 bit = black; 8 greyscale; 24 RGB) and Resolution */
enum { MODE_BITONAL = 1, MODE_GREYSCALE = 8, MODE_COLOR = 24 };
unsigned img_byte_width(unsigned width, int mode);
int img_alloc(obj *img, unsigned width, unsigned height, int mode, unsigned resolution, idrs_exception *e, const char *fn);
obj *img_new(obj *idrs, unsigned width, unsigned height, int mode, unsigned resolution, idrs_exception *e, const char *fn);
obj *img_copy(obj *img);
obj *image_of(void *p, idrs_exception *e, const char *fn);
unsigned img_w(obj *img);
unsigned img_h(obj *img);
int img_mode(obj *img);
IDRS_COLOR img_get(obj *img, unsigned x, unsigned y);
void img_set(obj *img, unsigned x, unsigned y, IDRS_COLOR c);
int img_extract(obj *target, obj *img, IDRS_RECT rc, idrs_exception *e, const char *fn);

/* byte streams (imageio.c): a caller's IByteStream, or one that the engine makes over bytes in memory */
obj *mem_stream_new(const void *bytes, size_t n, int writable);
obj *file_stream(const char *path, idrs_exception *e, const char *fn);
unsigned char *bs_slurp(obj *s, size_t *n);
int bs_write_all(obj *s, const unsigned char *p, size_t n);

/* polygons (polygon.c): a CPolygon holds its PointArray in the property Points */
unsigned poly_points(obj *poly, IDRS_POINT *out, unsigned max);
IDRS_RECT poly_bounds(obj *poly);
obj *poly_from_rect(IDRS_RECT rc);

/* logging: reported to the registered loggers at or above their level */
void idrs_log(int severity, const char *fmt, ...);

#endif
