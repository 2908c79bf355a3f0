/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * writer.c: document output (job 12). Whatever format the output params ask for (PDF, DOCX, PPTX, RTF,
 * HTML, EPUB, ODT), every Save writes the same plain output: each page's words as UTF-8 text, one line
 * per text line of the page content (sections, zones, paragraphs groups, paragraphs, text lines), a
 * word being the text of its elements, words parted by a space. For each page it calls the progress
 * callback's BeginPageProcess and stops with an error when its abort flag is set; it asks the font data
 * provider, when one is set, once for each font that the words use (the data is counted, not embedded).
 * Through a stream factory, PDF output params with document separation options (job 15) ask the
 * separation callback before each page, with the sizes and page count of the current output, and start
 * a new stream where it says so or where the page would take the output past the maximum document size;
 * a file or a single stream gets the whole document.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

obj *document_page(obj *doc, unsigned index);

static const char *const g_formats[] = { "CPdfOutputParams", "CDocxOutputParams", "CPptxOutputParams", "CRtfOutputParams",
                                         "CHtmlOutputParams", "CEpubOutputParams", "COdtOutputParams", NULL };

/* The OutputFormat of output params: its place in g_formats, -1 for no output params. */
static int format_of(obj *params)
{
    for (int i = 0; g_formats[i]; i++)
        if (obj_is(params, g_formats[i]))
            return i;
    return -1;
}

EXPORT int COutputParams_GetOutputFormat(void *argCOutputParams, idrs_exception *e)
{
    obj *params = self_of(argCOutputParams, e, "COutputParams_GetOutputFormat");
    int format = params ? format_of(params) : 0;
    if (format < 0) {
        set_error(e, ERR_BAD_ARGUMENT, "COutputParams_GetOutputFormat: a %s is no output params", params->cls);
        return 0;
    }
    return format;
}

/* ---- reading a page's words ---- */

typedef void *(*getter)(void *, idrs_exception *);

/* What a getter hands back (a new reference to release), or NULL when there is nothing to read. */
static obj *get(void *o, getter g)
{
    idrs_exception x = { 0, NULL };
    void *r = obj_ok(o) ? g(o, &x) : NULL;
    free(x.Message);
    return obj_ok(r) ? r : NULL;
}

typedef struct {
    char *p;
    size_t n, cap;
} text;

static void text_add(text *t, const char *s)
{
    size_t n = strlen(s);
    if (t->n + n + 1 > t->cap) {
        t->cap = (t->n + n + 1) * 2;
        t->p = realloc(t->p, t->cap);
    }
    memcpy(t->p + t->n, s, n + 1);
    t->n += n;
}

typedef struct {
    const char *fn;
    obj *provider;  /* the font data provider, or NULL */
    obj *asked;     /* the fonts asked for, as strings */
    text text;      /* the words of the page */
} reading;

/* The font data provider writes into an engine memory stream; the stand-in only counts the bytes. */
static void ask_font(reading *r, obj *font)
{
    idrs_exception x = { 0, NULL };
    obj *name = get(font, CPageFont_GetFontPostscriptName), *family = get(font, CPageFont_GetFontFamilyName);
    int bold = CPageFont_IsBold(font, &x), italic = CPageFont_IsItalic(font, &x);
    char key[512];
    snprintf(key, sizeof key, "%s\n%s\n%d%d", str_of(name), str_of(family), bold, italic);
    unsigned i = 0;
    while (i < r->asked->count && strcmp(str_of(arr_obj(r->asked, i)), key) != 0)
        i++;
    if (i == r->asked->count && (*str_of(name) || *str_of(family))) {
        obj *asked = str_new(key), *ps = str_new(str_of(name)), *fam = str_new(str_of(family));
        arr_add_obj(r->asked, asked);
        obj *sink = mem_stream_new(NULL, 0, 1);
        if (cb_IFontDataProviderCallback_GetFontData(r->provider, ps, fam, bold, italic, sink))
            idrs_log(SEV_DEBUG, "%s: font %s (%s) given by the font data provider: %zu bytes", r->fn, str_of(ps), str_of(fam), sink->size);
        else
            idrs_log(SEV_WARNING, "%s: the font data provider has no font %s (%s)", r->fn, str_of(ps), str_of(fam));
        obj_release(sink);
        obj_release(asked);
        obj_release(ps);
        obj_release(fam);
    }
    free(x.Message);
    obj_release(name);
    obj_release(family);
}

static void read_element(reading *r, obj *element)
{
    obj *value = get(element, CPageTextElement_GetTextValue);
    text_add(&r->text, str_of(value));
    obj_release(value);
    if (!r->provider)
        return;
    obj *style = get(element, CPageTextElement_GetStyle);
    obj *font_style = get(style, CPageStyleTextElement_GetFontStyle);
    obj *font = get(font_style, CPageStyleFont_GetPageFont);
    if (font)
        ask_font(r, font);
    obj_release(font);
    obj_release(font_style);
    obj_release(style);
}

static void read_line(reading *r, obj *line)
{
    obj *words = get(line, CPageTextLine_GetWords);
    for (unsigned i = 0; words && i < words->count; i++) {
        if (i > 0)
            text_add(&r->text, " ");
        obj *elements = get(arr_obj(words, i), CPageWord_GetTextElements);
        for (unsigned k = 0; elements && k < elements->count; k++)
            read_element(r, arr_obj(elements, k));
        obj_release(elements);
    }
    obj_release(words);
    text_add(&r->text, "\n");
}

/* From a page content down to its text lines. */
static const getter g_path[] = { CPageContent_GetSections, CPageSection_GetZones, CPageZoneText_GetParagraphsGroups,
                                 CPageParagraphsGroup_GetParagraphs, CPageParagraph_GetTextLines };

static void read_down(reading *r, obj *o, unsigned depth)
{
    if (depth == sizeof g_path / sizeof g_path[0]) {
        read_line(r, o);
        return;
    }
    obj *items = get(o, g_path[depth]);
    for (unsigned i = 0; items && i < items->count; i++)
        read_down(r, arr_obj(items, i), depth + 1);
    obj_release(items);
}

/* ---- outputs: a file, a caller's stream, or the streams of a caller's factory ---- */

typedef struct {
    const char *fn;
    FILE *file;
    obj *stream;    /* the caller's stream, or the factory's current stream */
    obj *factory;
    unsigned long long size;  /* bytes in the current output */
    unsigned pages;           /* pages in the current output */
    unsigned outputs;
} output;

static void out_close(output *out)
{
    if (out->factory && out->stream) {
        cb_IStreamFactory_CloseStream(out->factory, out->stream);
        out->stream = NULL;
    }
}

static int out_open(output *out, idrs_exception *e)
{
    if (out->factory) {
        void *stream = cb_IStreamFactory_CreateStream(out->factory);
        if (!obj_ok(stream)) {
            set_error(e, ERR_CALLBACK, "%s: the stream factory gave no stream", out->fn);
            return 0;
        }
        out->stream = stream;
    }
    out->size = 0;
    out->pages = 0;
    out->outputs++;
    return 1;
}

static void out_write(output *out, const char *data, size_t n, idrs_exception *e)
{
    size_t done = out->file ? fwrite(data, 1, n, out->file) : (n ? cb_IByteStream_Write(out->stream, (void *)data, (unsigned)n) : 0);
    if (done != n)
        set_error(e, ERR_FILE, "%s: the output took %zu of %zu bytes", out->fn, done, n);
    out->size += done;
}

/* The pages to write: a document's, an engine page array's, or a buffer of pages. */
typedef struct {
    obj *doc, *array;
    void **buffer;
    unsigned count;
} pages;

static obj *page_at(pages *src, unsigned i, idrs_exception *e, const char *fn)
{
    if (src->doc)
        return document_page(src->doc, i);
    if (i >= src->count)
        return NULL;
    void *page = src->array ? (void *)arr_obj(src->array, i) : src->buffer[i];
    if (!obj_ok(page))
        set_error(e, ERR_NULL_OBJECT, "%s: page %u is null or destroyed", fn, i);
    return obj_ok(page) ? page : NULL;
}

static IDRS_ERROR result(idrs_exception *e)
{
    IDRS_ERROR r = { failed(e) ? e->ErrorCode : 0 };
    return r;
}

static IDRS_ERROR save(void *argWriter, output *out, pages *src, idrs_exception *e)
{
    obj *w = self_of(argWriter, e, out->fn);
    if (!w || failed(e) || !out_open(out, e))
        return result(e);
    obj *params = prop_obj(w, "OutputParams");
    obj *progress = prop_obj(w, "OutputProgressCallback");
    obj *options = NULL;
    if (out->factory && obj_is(params, "CPdfOutputParams"))
        options = prop_obj(params, "DocumentSeparationOptions");
    obj *separation = prop_obj(options, "DocumentSeparationCallback");
    unsigned long long max_size = (unsigned long long)prop_int(options, "MaxDocumentSize");
    reading r = { out->fn, prop_obj(w, "FontDataProvider"), arr_new("idrs_string", 0), { NULL, 0, 0 } };
    unsigned i;
    obj *page;
    for (i = 0; !failed(e) && (page = page_at(src, i, e, out->fn)) != NULL; i++) {
        if (progress) {
            cb_IProgressDocumentWriting_BeginPageProcess(progress, i);
            if (cb_IProgressDocumentWriting_GetAbortFlag(progress)) {
                set_error(e, ERR_ABORTED, "%s: aborted by the progress callback at page %u", out->fn, i);
                break;
            }
        }
        r.text.n = 0;
        obj *content = get(page, CPage_GetPageContent);
        read_down(&r, content, 0);
        obj_release(content);
        int separate = separation && cb_IDocumentSeparationCallback_SeparateDocument(separation, out->size, out->size + r.text.n, out->pages);
        if ((separate || (max_size > 0 && out->size + r.text.n > max_size)) && out->pages > 0) {
            out_close(out);
            if (!out_open(out, e))
                break;
        }
        out_write(out, r.text.p, r.text.n, e);
        out->pages++;
    }
    out_close(out);
    free(r.text.p);
    obj_release(r.asked);
    if (!failed(e)) {
        int format = format_of(params);
        const char *cls = g_formats[format < 0 ? 0 : format];
        idrs_log(SEV_INFO, "%s: wrote %u pages to %u output(s) as plain UTF-8 text (%.*s asked)", out->fn, i, out->outputs,
                 (int)strlen(cls) - 13, cls + 1);
    }
    return result(e);
}

static IDRS_ERROR save_file(void *argWriter, void *strPath, pages src, idrs_exception *e, const char *fn)
{
    output out = { fn, NULL, NULL, NULL, 0, 0, 0 };
    const char *path = str_of(strPath);
    if (self_of(argWriter, e, fn) && !failed(e) && (out.file = fopen(path, "wb")) == NULL)
        set_error(e, ERR_FILE, "%s: cannot write the file '%s'", fn, path);
    if (!out.file)
        return result(e);
    save(argWriter, &out, &src, e);
    fclose(out.file);
    if (failed(e))
        remove(path);
    return result(e);
}

static IDRS_ERROR save_stream(void *argWriter, void *argStream, pages src, idrs_exception *e, const char *fn)
{
    output out = { fn, NULL, self_of(argStream, e, fn), NULL, 0, 0, 0 };
    return save(argWriter, &out, &src, e);
}

static IDRS_ERROR save_factory(void *argWriter, void *argFactory, pages src, idrs_exception *e, const char *fn)
{
    output out = { fn, NULL, NULL, self_of(argFactory, e, fn), 0, 0, 0 };
    return save(argWriter, &out, &src, e);
}

static pages doc_pages(void *argDocument, idrs_exception *e, const char *fn)
{
    pages src = { self_of(argDocument, e, fn), NULL, NULL, 0 };
    return src;
}

static pages array_pages(void *argPageArray, idrs_exception *e, const char *fn)
{
    pages src = { NULL, self_of(argPageArray, e, fn), NULL, 0 };
    src.count = src.array ? src.array->count : 0;
    return src;
}

static pages buffer_pages(void **xargPageBuffer, unsigned uiPageCount)
{
    pages src = { NULL, NULL, xargPageBuffer, xargPageBuffer ? uiPageCount : 0 };
    return src;
}

EXPORT IDRS_ERROR CDocumentWriter_Save(void *argCDocumentWriter, void *strOutputFilePath, void *argDocument, idrs_exception *e)
{
    return save_file(argCDocumentWriter, strOutputFilePath, doc_pages(argDocument, e, "CDocumentWriter_Save"), e, "CDocumentWriter_Save");
}

EXPORT IDRS_ERROR CDocumentWriter_Save2(void *argCDocumentWriter, void *argOutputStream, void *argDocument, idrs_exception *e)
{
    return save_stream(argCDocumentWriter, argOutputStream, doc_pages(argDocument, e, "CDocumentWriter_Save2"), e, "CDocumentWriter_Save2");
}

EXPORT IDRS_ERROR CDocumentWriter_Save3(void *argCDocumentWriter, void *strOutputFilePath, void *argPageArray, idrs_exception *e)
{
    return save_file(argCDocumentWriter, strOutputFilePath, array_pages(argPageArray, e, "CDocumentWriter_Save3"), e, "CDocumentWriter_Save3");
}

EXPORT IDRS_ERROR CDocumentWriter_Save4(void *argCDocumentWriter, void *argOutputStream, void *argPageArray, idrs_exception *e)
{
    return save_stream(argCDocumentWriter, argOutputStream, array_pages(argPageArray, e, "CDocumentWriter_Save4"), e, "CDocumentWriter_Save4");
}

EXPORT IDRS_ERROR CDocumentWriter_Save5(void *argCDocumentWriter, void *strOutputFilePath, void **xargPageBuffer, unsigned uiPageCount, idrs_exception *e)
{
    return save_file(argCDocumentWriter, strOutputFilePath, buffer_pages(xargPageBuffer, uiPageCount), e, "CDocumentWriter_Save5");
}

EXPORT IDRS_ERROR CDocumentWriter_Save6(void *argCDocumentWriter, void *argOutputStream, void **xargPageBuffer, unsigned uiPageCount, idrs_exception *e)
{
    return save_stream(argCDocumentWriter, argOutputStream, buffer_pages(xargPageBuffer, uiPageCount), e, "CDocumentWriter_Save6");
}

EXPORT IDRS_ERROR CDocumentWriter_Save7(void *argCDocumentWriter, void *argStreamFactory, void *argDocument, idrs_exception *e)
{
    return save_factory(argCDocumentWriter, argStreamFactory, doc_pages(argDocument, e, "CDocumentWriter_Save7"), e, "CDocumentWriter_Save7");
}

EXPORT IDRS_ERROR CDocumentWriter_Save8(void *argCDocumentWriter, void *argStreamFactory, void *argPageArray, idrs_exception *e)
{
    return save_factory(argCDocumentWriter, argStreamFactory, array_pages(argPageArray, e, "CDocumentWriter_Save8"), e, "CDocumentWriter_Save8");
}

EXPORT IDRS_ERROR CDocumentWriter_Save9(void *argCDocumentWriter, void *argStreamFactory, void **xargPageBuffer, unsigned uiPageCount, idrs_exception *e)
{
    return save_factory(argCDocumentWriter, argStreamFactory, buffer_pages(xargPageBuffer, uiPageCount), e, "CDocumentWriter_Save9");
}

/* ---- CPageSizeOptions: the page sizes enabled, per size and orientation ---- */

static const char *size_key(char *key, size_t n, int size, int orientation)
{
    snprintf(key, n, "PageSizeEnabled#%d#%d", size, orientation);
    return key;
}

EXPORT void CPageSizeOptions_EnablePageSize(void *argCPageSizeOptions, int evPageSize, int evPageOrientation, int bEnable, idrs_exception *e)
{
    obj *o = self_of(argCPageSizeOptions, e, "CPageSizeOptions_EnablePageSize");
    char key[64];
    if (o)
        prop_set_int(o, size_key(key, sizeof key, evPageSize, evPageOrientation), bEnable != 0);
}

EXPORT int CPageSizeOptions_IsPageSizeEnabled(void *argCPageSizeOptions, int evPageSize, int evPageOrientation, idrs_exception *e)
{
    obj *o = self_of(argCPageSizeOptions, e, "CPageSizeOptions_IsPageSizeEnabled");
    char key[64];
    return o ? (int)prop_int(o, size_key(key, sizeof key, evPageSize, evPageOrientation)) : 0;
}

/* ---- CAttachment: a file attachment needs a file that can be read ---- */

EXPORT void *CAttachment_Create(void *strAttachFileName, int evAttachmentType, void *strFilePath, int bCopyContent, idrs_exception *e)
{
    FILE *f = fopen(str_of(strFilePath), "rb");
    if (!f) {
        set_error(e, ERR_FILE, "CAttachment_Create: cannot read the file '%s'", str_of(strFilePath));
        return NULL;
    }
    fclose(f);
    obj *a = obj_new("CAttachment");
    prop_set_ptr(a, "AttachFileName", strAttachFileName);
    prop_set_int(a, "AttachmentType", evAttachmentType);
    prop_set_ptr(a, "FilePath", strFilePath);
    prop_set_int(a, "CopyContent", bCopyContent != 0);
    return a;
}
