/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * imageio.c: image files and streams (job 4). The stand-in reads and writes binary PNM only (P4
 * bitonal, P5 greyscale, P6 colour): every format asked for (TIFF, JPEG, PNG, JPEG 2000, PDF) is
 * written as PNM. It reads from a file or through the caller's IByteStream; a file or stream may hold
 * several PNM images one after the other, which are its pages. A missing or unreadable file is an error.
 * Registered image plug-ins (plugins.c) are asked first: a plug-in whose CanLoadFile claims the data
 * loads it (or counts its pages); one whose capabilities can save the format asked for saves it.
 * Byte streams are either the caller's (its functions are called back) or made by the engine over
 * bytes in memory (a file's bytes, or what is to be written to a file); a plug-in gets the one read or
 * written. The save options set on a CImageIO are kept, and handed to the plug-in that saves their format.
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define MEMORY_STREAM "IByteStream (engine memory)"
#define CHUNK 65536u

/* SeekPosition and ImageFormat, as the C# enums give them. */
enum { SEEK_POS_BEGIN = 0, SEEK_POS_CURRENT = 1, SEEK_POS_END = 2 };
enum { FORMAT_TIFF = 0, FORMAT_JPEG = 1, FORMAT_PNG = 2, FORMAT_JPEG2000 = 3, FORMAT_PDF = 4 };

/* plugins.c */
obj **plugins_snapshot(unsigned *n);
void plugins_release(obj **items, unsigned n);
int plugin_can(obj *plugin, int format, const char *flag);
int plugin_load_format(obj *plugin);

/* ---- byte streams ---- */

unsigned cb_IByteStream_Read(obj *self, void *pvMem, unsigned uiToRead)
{
    void *f = prop_ptr(self, "fn:Read");
    return f ? ((unsigned (*)(void *, unsigned))f)(pvMem, uiToRead) : 0;
}

unsigned cb_IByteStream_Write(obj *self, void *pvMem, unsigned uiToWrite)
{
    void *f = prop_ptr(self, "fn:Write");
    return f ? ((unsigned (*)(void *, unsigned))f)(pvMem, uiToWrite) : 0;
}

unsigned long long cb_IByteStream_Seek(obj *self, long long iOffset, int evPos)
{
    void *f = prop_ptr(self, "fn:Seek");
    return f ? ((unsigned long long (*)(long long, int))f)(iOffset, evPos) : 0;
}

static int call_flag(obj *self, const char *fn)
{
    void *f = prop_ptr(self, fn);
    return f ? ((int (*)(void))f)() : 0;
}

int cb_IByteStream_IsOpen(obj *self) { return call_flag(self, "fn:IsOpen"); }
int cb_IByteStream_IsWriteOpen(obj *self) { return call_flag(self, "fn:IsWriteOpen"); }
int cb_IByteStream_IsReadOpen(obj *self) { return call_flag(self, "fn:IsReadOpen"); }

/* A stream made by the engine over a copy of n bytes; the bytes are in s->data, the position in "Position". */
obj *mem_stream_new(const void *bytes, size_t n, int writable)
{
    obj *s = obj_new(MEMORY_STREAM);
    s->data = malloc(n ? n : 1);
    if (bytes && n)
        memcpy(s->data, bytes, n);
    s->size = n;
    prop_set_int(s, "Writable", writable);
    return s;
}

static unsigned bs_read(obj *s, void *mem, unsigned n)
{
    if (!obj_is(s, MEMORY_STREAM))
        return cb_IByteStream_Read(s, mem, n);
    size_t pos = (size_t)prop_int(s, "Position");
    size_t k = pos < s->size ? s->size - pos : 0;
    if (k > n)
        k = n;
    if (k)
        memcpy(mem, s->data + pos, k);
    prop_set_int(s, "Position", (long long)(pos + k));
    return (unsigned)k;
}

static unsigned bs_write(obj *s, const void *mem, unsigned n)
{
    if (!obj_is(s, MEMORY_STREAM))
        return cb_IByteStream_Write(s, (void *)mem, n);
    if (!prop_int(s, "Writable"))
        return 0;
    size_t pos = (size_t)prop_int(s, "Position");
    if (pos + n > s->size) {
        lock_engine();
        s->data = realloc(s->data, pos + n);
        if (pos > s->size)
            memset(s->data + s->size, 0, pos - s->size);
        s->size = pos + n;
        unlock_engine();
    }
    if (n)
        memcpy(s->data + pos, mem, n);
    prop_set_int(s, "Position", (long long)(pos + n));
    return n;
}

static unsigned long long bs_seek(obj *s, long long offset, int from)
{
    if (!obj_is(s, MEMORY_STREAM))
        return cb_IByteStream_Seek(s, offset, from);
    long long base = from == SEEK_POS_BEGIN ? 0 : from == SEEK_POS_END ? (long long)s->size : prop_int(s, "Position");
    long long pos = base + offset;
    if (pos < 0)
        pos = 0;
    if (pos > (long long)s->size)
        pos = (long long)s->size;
    prop_set_int(s, "Position", pos);
    return (unsigned long long)pos;
}

/* Every byte from the stream's position to its end, in a malloc'd buffer. */
unsigned char *bs_slurp(obj *s, size_t *n)
{
    size_t cap = CHUNK;
    unsigned char *buf = malloc(cap);
    *n = 0;
    for (;;) {
        if (cap - *n < CHUNK) {
            cap *= 2;
            buf = realloc(buf, cap);
        }
        unsigned k = bs_read(s, buf + *n, CHUNK);
        if (k == 0)
            break;
        *n += k > CHUNK ? CHUNK : k;
    }
    return buf;
}

int bs_write_all(obj *s, const unsigned char *p, size_t n)
{
    while (n > 0) {
        unsigned k = n > CHUNK ? CHUNK : (unsigned)n;
        if (bs_write(s, p, k) != k)
            return 0;
        p += k;
        n -= k;
    }
    return 1;
}

EXPORT unsigned IByteStream_Read(void *argIByteStream, void *pvMem, unsigned uiToRead, idrs_exception *e)
{
    obj *s = self_of(argIByteStream, e, "IByteStream_Read");
    if (!s)
        return 0;
    if (!pvMem && uiToRead) {
        set_error(e, ERR_NULL_OBJECT, "IByteStream_Read: no buffer to read into");
        return 0;
    }
    return bs_read(s, pvMem, uiToRead);
}

EXPORT unsigned IByteStream_Write(void *argIByteStream, void *pvMem, unsigned uiToWrite, idrs_exception *e)
{
    obj *s = self_of(argIByteStream, e, "IByteStream_Write");
    if (!s)
        return 0;
    if (!pvMem && uiToWrite) {
        set_error(e, ERR_NULL_OBJECT, "IByteStream_Write: no buffer to write from");
        return 0;
    }
    return bs_write(s, pvMem, uiToWrite);
}

EXPORT unsigned long long IByteStream_Seek(void *argIByteStream, long long iOffset, int evPos, idrs_exception *e)
{
    obj *s = self_of(argIByteStream, e, "IByteStream_Seek");
    return s ? bs_seek(s, iOffset, evPos) : 0;
}

EXPORT int IByteStream_IsOpen(void *argIByteStream, idrs_exception *e)
{
    obj *s = self_of(argIByteStream, e, "IByteStream_IsOpen");
    if (!s)
        return 0;
    return obj_is(s, MEMORY_STREAM) ? 1 : cb_IByteStream_IsOpen(s);
}

EXPORT int IByteStream_IsWriteOpen(void *argIByteStream, idrs_exception *e)
{
    obj *s = self_of(argIByteStream, e, "IByteStream_IsWriteOpen");
    if (!s)
        return 0;
    return obj_is(s, MEMORY_STREAM) ? (int)prop_int(s, "Writable") : cb_IByteStream_IsWriteOpen(s);
}

EXPORT int IByteStream_IsReadOpen(void *argIByteStream, idrs_exception *e)
{
    obj *s = self_of(argIByteStream, e, "IByteStream_IsReadOpen");
    if (!s)
        return 0;
    return obj_is(s, MEMORY_STREAM) ? 1 : cb_IByteStream_IsReadOpen(s);
}

/* ---- binary PNM ---- */

typedef struct {
    const unsigned char *p;
    size_t n, pos;
} pnm_in;

typedef struct {
    int kind;                   /* 4, 5 or 6 */
    unsigned width, height, maxval;
    const unsigned char *raster;
} pnm_header;

static int is_space(int c)
{
    return c == ' ' || c == '\t' || c == '\n' || c == '\v' || c == '\f' || c == '\r';
}

/* The next character of a header; a comment (# to the end of its line) reads as the newline that ends it. */
static int pnm_getc(pnm_in *in)
{
    if (in->pos >= in->n)
        return -1;
    int c = in->p[in->pos++];
    if (c == '#')
        do {
            if (in->pos >= in->n)
                return -1;
            c = in->p[in->pos++];
        } while (c != '\n' && c != '\r');
    return c;
}

/* A header number: whitespace, decimal digits, and the one whitespace character that ends it. */
static int pnm_number(pnm_in *in, unsigned *v)
{
    int c;
    do
        c = pnm_getc(in);
    while (c >= 0 && is_space(c));
    if (c < '0' || c > '9')
        return 0;
    unsigned long long x = 0;
    while (c >= '0' && c <= '9') {
        x = x * 10 + (unsigned)(c - '0');
        if (x > 0xFFFFFFFFull)
            return 0;
        c = pnm_getc(in);
    }
    *v = (unsigned)x;
    return c >= 0 && is_space(c);
}

static size_t pnm_row_bytes(const pnm_header *h)
{
    if (h->kind == 4)
        return (h->width + 7) / 8;
    return (size_t)h->width * (h->kind == 6 ? 3 : 1) * (h->maxval > 255 ? 2 : 1);
}

/* Reads the header of the next image and steps over its raster; 0 and a reason when there is none. */
static int pnm_next(pnm_in *in, pnm_header *h, const char **why)
{
    if (in->n - in->pos < 2 || in->p[in->pos] != 'P' || in->p[in->pos + 1] < '4' || in->p[in->pos + 1] > '6') {
        *why = "it is not a binary PNM image (P4, P5 or P6)";
        return 0;
    }
    h->kind = in->p[in->pos + 1] - '0';
    in->pos += 2;
    h->maxval = 1;
    int c = pnm_getc(in);
    if (c < 0 || !is_space(c) || !pnm_number(in, &h->width) || !pnm_number(in, &h->height)
        || (h->kind != 4 && !pnm_number(in, &h->maxval))) {
        *why = "its PNM header is incomplete or malformed";
        return 0;
    }
    if (h->width == 0 || h->height == 0 || h->maxval == 0 || h->maxval > 65535) {
        *why = "its PNM header gives a size or a maximum value out of range";
        return 0;
    }
    size_t row = pnm_row_bytes(h);
    if (h->height > (in->n - in->pos) / row) {
        *why = "its PNM raster is cut short";
        return 0;
    }
    h->raster = in->p + in->pos;
    in->pos += row * h->height;
    return 1;
}

/* Whitespace after the last image is allowed; the images themselves follow one another. */
static int pnm_at_end(pnm_in *in)
{
    while (in->pos < in->n && is_space(in->p[in->pos]))
        in->pos++;
    return in->pos >= in->n;
}

static int pnm_count(const unsigned char *p, size_t n, unsigned *count, const char **why)
{
    pnm_in in = { p, n, 0 };
    pnm_header h;
    *count = 0;
    do {
        if (!pnm_next(&in, &h, why))
            return 0;
        (*count)++;
    } while (!pnm_at_end(&in));
    return 1;
}

static obj *pnm_decode(obj *idrs, const pnm_header *h, idrs_exception *e, const char *fn)
{
    int mode = h->kind == 4 ? MODE_BITONAL : h->kind == 5 ? MODE_GREYSCALE : MODE_COLOR;
    obj *img = img_new(idrs, h->width, h->height, mode, 0, e, fn);
    if (!img)
        return NULL;
    unsigned char *out = (unsigned char *)img->data;
    if (h->kind == 4) {
        size_t row = pnm_row_bytes(h);
        unsigned char pad = (unsigned char)(h->width % 8 ? 0xFF << (8 - h->width % 8) : 0xFF);
        memcpy(out, h->raster, row * h->height);
        for (unsigned y = 0; y < h->height; y++)
            out[row * y + row - 1] &= pad;
        return img;
    }
    size_t samples = (size_t)h->width * h->height * (h->kind == 6 ? 3 : 1);
    for (size_t i = 0; i < samples; i++) {
        unsigned v = h->maxval > 255 ? (unsigned)h->raster[2 * i] << 8 | h->raster[2 * i + 1] : h->raster[i];
        if (v > h->maxval)
            v = h->maxval;
        out[i] = (unsigned char)(h->maxval == 255 ? v : (v * 255 + h->maxval / 2) / h->maxval);
    }
    return img;
}

/* Decodes image index of the PNM images in p. */
static obj *pnm_load(obj *idrs, const unsigned char *p, size_t n, unsigned index, const char *what,
                     idrs_exception *e, const char *fn)
{
    pnm_in in = { p, n, 0 };
    pnm_header h;
    const char *why;
    for (unsigned i = 0;; i++) {
        if (!pnm_next(&in, &h, &why)) {
            set_error(e, ERR_FORMAT, "%s: %s cannot be read: %s", fn, what, why);
            return NULL;
        }
        if (i == index)
            return pnm_decode(idrs, &h, e, fn);
        if (pnm_at_end(&in)) {
            set_error(e, ERR_OUT_OF_RANGE, "%s: image %u is asked for, %s holds %u", fn, index, what, i + 1);
            return NULL;
        }
    }
}

static int pnm_kind(obj *img)
{
    return img_mode(img) == MODE_BITONAL ? 4 : img_mode(img) == MODE_GREYSCALE ? 5 : 6;
}

static int pnm_save(obj *img, obj *stream)
{
    char header[64];
    int kind = pnm_kind(img);
    int k = snprintf(header, sizeof header, kind == 4 ? "P%d\n%u %u\n" : "P%d\n%u %u\n255\n", kind, img_w(img), img_h(img));
    return bs_write_all(stream, (const unsigned char *)header, (size_t)k)
        && bs_write_all(stream, (const unsigned char *)img->data, img->size);
}

/* ---- CImageIO ---- */

/* An engine stream over the bytes of the file at path. */
obj *file_stream(const char *path, idrs_exception *e, const char *fn)
{
    FILE *f = fopen(path, "rb");
    if (!f) {
        set_error(e, ERR_FILE, "%s: the file '%s' cannot be opened: %s", fn, path, strerror(errno));
        return NULL;
    }
    size_t cap = CHUNK, n = 0, k;
    unsigned char *buf = malloc(cap);
    while ((k = fread(buf + n, 1, cap - n, f)) > 0) {
        n += k;
        if (n == cap)
            buf = realloc(buf, cap *= 2);
    }
    int bad = ferror(f);
    int err = errno;
    fclose(f);
    obj *s = NULL;
    if (bad)
        set_error(e, ERR_FILE, "%s: the file '%s' cannot be read: %s", fn, path, strerror(err));
    else
        s = mem_stream_new(buf, n, 0);
    free(buf);
    return s;
}

/* The bytes of a stream from its position to its end; the stream is left at that position, so that an index
   counts the images from there whatever was read before. */
static unsigned char *bs_bytes(obj *s, size_t *n)
{
    unsigned long long start = bs_seek(s, 0, SEEK_POS_CURRENT);
    unsigned char *bytes = bs_slurp(s, n);
    bs_seek(s, (long long)start, SEEK_POS_BEGIN);
    return bytes;
}

/* ---- plug-ins ---- */

/* The first plug-in whose CanLoadFile claims the stream (left at its position), or NULL; *options are the load
   options handed to it: those of the format that its capabilities load, if any. */
static obj *plugin_claiming(obj *stream, obj ***list, unsigned *count, obj **options, idrs_exception *e)
{
    unsigned long long start = bs_seek(stream, 0, SEEK_POS_CURRENT);
    obj *found = NULL;
    *list = plugins_snapshot(count);
    *options = NULL;
    for (unsigned i = 0; i < *count && !found; i++) {
        if (cb_IBaseImagePlugin_CanLoadFile((*list)[i], stream))
            found = (*list)[i];
        bs_seek(stream, (long long)start, SEEK_POS_BEGIN);
    }
    if (found && plugin_load_format(found) >= 0)
        *options = CImageLoadOptions_Create(plugin_load_format(found), e);
    return found;
}

static unsigned plugin_number(obj **list, unsigned count, obj *plugin)
{
    unsigned i = 0;
    while (i < count && list[i] != plugin)
        i++;
    return i;
}

/* Loads through the plug-in that claims the stream; *claimed says whether one did. */
static obj *plugin_load(obj *io, obj *stream, unsigned index, const char *what, int *claimed, idrs_exception *e, const char *fn)
{
    obj **list, *options;
    unsigned count;
    obj *plugin = plugin_claiming(stream, &list, &count, &options, e);
    obj *img = NULL;
    *claimed = plugin != NULL;
    if (plugin) {
        unsigned long long start = bs_seek(stream, 0, SEEK_POS_CURRENT);
        img = obj_new("CImage");
        prop_set_ptr(img, "IDRS", prop_obj(io, "Idrs"));
        int ok = cb_IBaseImagePlugin_LoadImage(plugin, img, stream, index, options);
        bs_seek(stream, (long long)start, SEEK_POS_BEGIN);
        if (!ok || !img->data) {
            set_error(e, ERR_FORMAT, "%s: plug-in %u takes %s but loads no image %u from it", fn,
                      plugin_number(list, count, plugin), what, index);
            obj_release(img);
            img = NULL;
        } else {
            idrs_log(SEV_INFO, "%s: loaded image %u of %s with plug-in %u: %u x %u pixels, %d bits per pixel", fn, index,
                     what, plugin_number(list, count, plugin), img_w(img), img_h(img), img_mode(img));
        }
    }
    obj_release(options);
    plugins_release(list, count);
    return img;
}

static unsigned plugin_count_pages(obj *stream, const char *what, int *claimed, idrs_exception *e, const char *fn)
{
    obj **list, *options;
    unsigned count, pages = 0;
    obj *plugin = plugin_claiming(stream, &list, &count, &options, e);
    *claimed = plugin != NULL;
    if (plugin) {
        unsigned long long start = bs_seek(stream, 0, SEEK_POS_CURRENT);
        pages = cb_IBaseImagePlugin_GetPageCount(plugin, stream, options);
        bs_seek(stream, (long long)start, SEEK_POS_BEGIN);
        idrs_log(SEV_INFO, "%s: %s holds %u image(s), says plug-in %u", fn, what, pages, plugin_number(list, count, plugin));
    }
    obj_release(options);
    plugins_release(list, count);
    return pages;
}

/* The save options of the format: those kept on the CImageIO, or new ones. */
static obj *save_options(obj *io, int format, idrs_exception *e)
{
    static const struct { int format; const char *name; } kept[] = {
        { FORMAT_TIFF, "TiffSaveOptions" }, { FORMAT_JPEG, "JpegSaveOptions" }, { FORMAT_PNG, "PngSaveOptions" },
        { FORMAT_JPEG2000, "Jpeg2000SaveOptions" }, { FORMAT_PDF, "PdfSaveOptions" } };
    for (size_t i = 0; i < sizeof kept / sizeof kept[0]; i++)
        if (kept[i].format == format && prop_obj(io, kept[i].name))
            return obj_retain(prop_obj(io, kept[i].name));
    return CImageSaveOptions_Create(format, e);
}

/* Saves through the first plug-in whose capabilities can save the format; *claimed says whether there was one. */
static int plugin_save(obj *io, obj *img, obj *stream, int format, char *how, size_t how_size, int *claimed,
                       idrs_exception *e, const char *fn)
{
    unsigned count, i;
    obj **list = plugins_snapshot(&count);
    for (i = 0; i < count && !plugin_can(list[i], format, "CanSave"); i++)
        ;
    *claimed = i < count;
    int ok = 0;
    if (*claimed) {
        obj *options = save_options(io, format, e);
        ok = cb_IBaseImagePlugin_SaveImage(list[i], img, stream, options);
        obj_release(options);
        if (ok)
            snprintf(how, how_size, "in format %d with plug-in %u", format, i);
        else
            set_error(e, ERR_FORMAT, "%s: plug-in %u saves format %d but does not save the image", fn, i, format);
    }
    plugins_release(list, count);
    return ok;
}

/* ---- the operations ---- */

static obj *io_load(obj *io, obj *stream, unsigned index, const char *what, idrs_exception *e, const char *fn)
{
    int claimed;
    obj *loaded = plugin_load(io, stream, index, what, &claimed, e, fn);
    if (claimed)
        return loaded;
    size_t n;
    unsigned char *bytes = bs_bytes(stream, &n);
    obj *img = pnm_load(prop_obj(io, "Idrs"), bytes, n, index, what, e, fn);
    free(bytes);
    if (img)
        idrs_log(SEV_INFO, "%s: loaded image %u of %s: %u x %u pixels, %d bits per pixel (PNM P%d)", fn, index, what,
                 img_w(img), img_h(img), img_mode(img), pnm_kind(img));
    return img;
}

static unsigned io_count(obj *stream, const char *what, idrs_exception *e, const char *fn)
{
    int claimed;
    unsigned pages = plugin_count_pages(stream, what, &claimed, e, fn);
    if (claimed)
        return pages;
    size_t n;
    unsigned count;
    const char *why;
    unsigned char *bytes = bs_bytes(stream, &n);
    int ok = pnm_count(bytes, n, &count, &why);
    free(bytes);
    if (!ok) {
        set_error(e, ERR_FORMAT, "%s: %s cannot be read: %s", fn, what, why);
        return 0;
    }
    idrs_log(SEV_INFO, "%s: %s holds %u PNM image(s)", fn, what, count);
    return count;
}

/* Writes img to the stream; how says how it was written. */
static int io_save(obj *io, obj *img, obj *stream, int format, char *how, size_t how_size, const char *what,
                   idrs_exception *e, const char *fn)
{
    int claimed;
    int saved = plugin_save(io, img, stream, format, how, how_size, &claimed, e, fn);
    if (claimed)
        return saved;
    if (!pnm_save(img, stream)) {
        set_error(e, ERR_FILE, "%s: %s does not take what is written to it", fn, what);
        return 0;
    }
    snprintf(how, how_size, "as PNM (P%d), the stand-in's format for every format asked (here %d)", pnm_kind(img), format);
    return 1;
}

static void what_file(char *what, size_t n, void *strFileName)
{
    snprintf(what, n, "the file '%s'", str_of(strFileName));
}

static obj *load_file(void *argCImageIO, void *strFileName, unsigned index, idrs_exception *e, const char *fn)
{
    obj *io = self_of(argCImageIO, e, fn);
    obj *s = io ? file_stream(str_of(strFileName), e, fn) : NULL;
    if (!s)
        return NULL;
    char what[1024];
    what_file(what, sizeof what, strFileName);
    obj *img = io_load(io, s, index, what, e, fn);
    obj_release(s);
    return img;
}

static obj *load_stream(void *argCImageIO, void *argInputStream, unsigned index, idrs_exception *e, const char *fn)
{
    obj *io = self_of(argCImageIO, e, fn);
    obj *s = io ? self_of(argInputStream, e, fn) : NULL;
    return s ? io_load(io, s, index, "the stream", e, fn) : NULL;
}

static obj *page_of(obj *img, idrs_exception *e)
{
    if (!img)
        return NULL;
    obj *page = CPage_Create2(img, e);
    obj_release(img);
    return page;
}

EXPORT void *CImageIO_LoadImage(void *argCImageIO, void *strFileName, unsigned uiImageIndex, idrs_exception *e)
{
    return load_file(argCImageIO, strFileName, uiImageIndex, e, "CImageIO_LoadImage");
}

EXPORT void *CImageIO_LoadImage3(void *argCImageIO, void *argInputStream, unsigned uiImageIndex, idrs_exception *e)
{
    return load_stream(argCImageIO, argInputStream, uiImageIndex, e, "CImageIO_LoadImage3");
}

EXPORT void *CImageIO_LoadPage(void *argCImageIO, void *strFileName, unsigned uiImageIndex, idrs_exception *e)
{
    return page_of(load_file(argCImageIO, strFileName, uiImageIndex, e, "CImageIO_LoadPage"), e);
}

EXPORT void *CImageIO_LoadPage3(void *argCImageIO, void *argInputStream, unsigned uiImageIndex, idrs_exception *e)
{
    return page_of(load_stream(argCImageIO, argInputStream, uiImageIndex, e, "CImageIO_LoadPage3"), e);
}

static void save_file(void *argCImageIO, void *argImage, void *strFileName, int format, idrs_exception *e, const char *fn)
{
    obj *io = self_of(argCImageIO, e, fn);
    obj *img = io ? image_of(argImage, e, fn) : NULL;
    if (!img)
        return;
    const char *path = str_of(strFileName);
    char what[1024], how[256];
    what_file(what, sizeof what, strFileName);
    obj *s = mem_stream_new(NULL, 0, 1);
    obj *options = save_options(io, format, e);
    int append = (int)prop_int(options, "AppendIfExists"); /* the TIFF and PDF options: pages added after the file's */
    obj_release(options);
    if (io_save(io, img, s, format, how, sizeof how, what, e, fn)) {
        FILE *f = fopen(path, append ? "ab" : "wb");
        int ok = f && fwrite(s->data, 1, s->size, f) == s->size;
        int err = errno;
        if (f && fclose(f) != 0 && ok) {
            ok = 0;
            err = errno;
        }
        if (ok)
            idrs_log(SEV_INFO, "%s: saved the image of %u x %u pixels to %s %s", fn, img_w(img), img_h(img), what, how);
        else
            set_error(e, ERR_FILE, "%s: %s cannot be written: %s", fn, what, strerror(err));
    }
    obj_release(s);
}

static void save_stream(void *argCImageIO, void *argImage, void *argStream, int format, idrs_exception *e, const char *fn)
{
    obj *io = self_of(argCImageIO, e, fn);
    obj *img = io ? image_of(argImage, e, fn) : NULL;
    obj *s = img ? self_of(argStream, e, fn) : NULL;
    char how[256];
    if (s && io_save(io, img, s, format, how, sizeof how, "the stream", e, fn))
        idrs_log(SEV_INFO, "%s: saved the image of %u x %u pixels to the stream %s", fn, img_w(img), img_h(img), how);
}

EXPORT void CImageIO_SaveImage(void *argCImageIO, void *argImage, void *strFileName, int ffFileFormat, idrs_exception *e)
{
    save_file(argCImageIO, argImage, strFileName, ffFileFormat, e, "CImageIO_SaveImage");
}

EXPORT void CImageIO_SaveImage2(void *argCImageIO, void *argImage, void *objStream, int ffFileFormat, idrs_exception *e)
{
    save_stream(argCImageIO, argImage, objStream, ffFileFormat, e, "CImageIO_SaveImage2");
}

EXPORT void CImageIO_SavePage(void *argCImageIO, void *argPage, void *strFileName, int ffFileFormat, idrs_exception *e)
{
    save_file(argCImageIO, argPage, strFileName, ffFileFormat, e, "CImageIO_SavePage");
}

EXPORT void CImageIO_SavePage2(void *argCImageIO, void *argPage, void *argStream, int evFileFormat, idrs_exception *e)
{
    save_stream(argCImageIO, argPage, argStream, evFileFormat, e, "CImageIO_SavePage2");
}

EXPORT unsigned CImageIO_GetPageCount(void *argCImageIO, void *strFileName, idrs_exception *e)
{
    obj *io = self_of(argCImageIO, e, "CImageIO_GetPageCount");
    obj *s = io ? file_stream(str_of(strFileName), e, "CImageIO_GetPageCount") : NULL;
    if (!s)
        return 0;
    char what[1024];
    what_file(what, sizeof what, strFileName);
    unsigned count = io_count(s, what, e, "CImageIO_GetPageCount");
    obj_release(s);
    return count;
}

EXPORT unsigned CImageIO_GetPageCount2(void *argCImageIO, void *argInputStream, idrs_exception *e)
{
    obj *io = self_of(argCImageIO, e, "CImageIO_GetPageCount2");
    obj *s = io ? self_of(argInputStream, e, "CImageIO_GetPageCount2") : NULL;
    return s ? io_count(s, "the stream", e, "CImageIO_GetPageCount2") : 0;
}

/* ---- save options: each kind says its format, as a plug-in that is handed them reads it ---- */

static obj *save_options_new(const char *cls, int format)
{
    obj *o = obj_new(cls);
    prop_set_int(o, "ImageFormat", format);
    return o;
}

EXPORT void *CImageSaveOptionsJpeg_Create(idrs_exception *e)
{
    (void)e;
    return save_options_new("CImageSaveOptionsJpeg", FORMAT_JPEG);
}

EXPORT void *CImageSaveOptionsJpeg2000_Create(idrs_exception *e)
{
    (void)e;
    return save_options_new("CImageSaveOptionsJpeg2000", FORMAT_JPEG2000);
}

EXPORT void *CImageSaveOptionsPng_Create(idrs_exception *e)
{
    (void)e;
    return save_options_new("CImageSaveOptionsPng", FORMAT_PNG);
}

EXPORT void *CImageSaveOptionsPdf_Create(idrs_exception *e)
{
    (void)e;
    return save_options_new("CImageSaveOptionsPdf", FORMAT_PDF);
}

EXPORT void *CImageSaveOptionsTiff_Create(idrs_exception *e)
{
    (void)e;
    return save_options_new("CImageSaveOptionsTiff", FORMAT_TIFF);
}

EXPORT void *CImageSaveOptionsTiff_Create2(int bAppendIfExists, idrs_exception *e)
{
    (void)e;
    obj *o = save_options_new("CImageSaveOptionsTiff", FORMAT_TIFF);
    prop_set_int(o, "AppendIfExists", bAppendIfExists);
    return o;
}
