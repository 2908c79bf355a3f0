/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * document.c: documents and page collections (job 15). A default page collection keeps its pages and
 * their processed flags (its storage options and ready-to-close flag are kept by the generated Set/Get);
 * a document holds a default collection of its own, or a caller's IPageCollection whose pages are read
 * by calling it back: GetAt for each index until it gives no page. The document writer (writer.c) reads
 * a document's pages through document_page() and asks the document separation callback.
 */
#include "idrs.h"
#include "generated.h"

static obj *pages_of(obj *collection) { return prop_arr(collection, "Pages", "CPage", 0); }
static obj *flags_of(obj *collection) { return prop_arr(collection, "PageProcessed", "Int", 1); }

static obj *collection_new(void *idrs, int blocking)
{
    obj *c = obj_new("CDefaultPageCollection");
    prop_set_ptr(c, "IDRS", obj_ok(idrs) ? idrs : NULL);
    prop_set_int(c, "Blocking", blocking != 0);
    return c;
}

/* The collection, when the page index is one of its pages. */
static obj *collection_at(void *p, unsigned index, idrs_exception *e, const char *fn)
{
    obj *c = self_of(p, e, fn);
    if (!c)
        return NULL;
    unsigned count = pages_of(c)->count;
    if (index < count)
        return c;
    set_error(e, ERR_OUT_OF_RANGE, "%s: page %u is out of range (%u pages)", fn, index, count);
    return NULL;
}

/* The page at index of a document (borrowed), or NULL past its last page. */
obj *document_page(obj *doc, unsigned index)
{
    obj *pages = prop_obj(doc, "Pages");
    if (obj_is(pages, "IPageCollection")) {
        void *page = cb_IPageCollection_GetAt(pages, index);
        return obj_ok(page) ? page : NULL;
    }
    return pages ? arr_obj(pages_of(pages), index) : NULL;
}

/* ---- CDefaultPageCollection ---- */

EXPORT void *CDefaultPageCollection_Create(void *argIDRS, int bBlocking, idrs_exception *e)
{
    (void)e;
    return collection_new(argIDRS, bBlocking);
}

EXPORT void *CDefaultPageCollection_GetAt(void *argCDefaultPageCollection, unsigned uiPageIndex, idrs_exception *e)
{
    obj *c = collection_at(argCDefaultPageCollection, uiPageIndex, e, "CDefaultPageCollection_GetAt");
    return c ? ret_obj(arr_obj(pages_of(c), uiPageIndex)) : NULL;
}

EXPORT void CDefaultPageCollection_SetAt(void *argCDefaultPageCollection, unsigned uiPageIndex, void *argPage, idrs_exception *e)
{
    obj *c = collection_at(argCDefaultPageCollection, uiPageIndex, e, "CDefaultPageCollection_SetAt");
    if (!c || !self_of(argPage, e, "CDefaultPageCollection_SetAt"))
        return;
    ArrayInterface_SetAt(pages_of(c), uiPageIndex, argPage, e);
    flags_of(c)->items[uiPageIndex].i = 0;
    idrs_log(SEV_INFO, "CDefaultPageCollection_SetAt: page %u replaced", uiPageIndex);
}

EXPORT void CDefaultPageCollection_AddTail(void *argCDefaultPageCollection, void *argPage, idrs_exception *e)
{
    obj *c = self_of(argCDefaultPageCollection, e, "CDefaultPageCollection_AddTail");
    if (!c || !self_of(argPage, e, "CDefaultPageCollection_AddTail"))
        return;
    arr_add_obj(pages_of(c), argPage);
    arr_add_int(flags_of(c), 0);
    idrs_log(SEV_INFO, "CDefaultPageCollection_AddTail: page %u added", pages_of(c)->count - 1);
}

EXPORT void CDefaultPageCollection_SetPageProcessed(void *argCDefaultPageCollection, unsigned uiPageIndex, int bValue, idrs_exception *e)
{
    obj *c = collection_at(argCDefaultPageCollection, uiPageIndex, e, "CDefaultPageCollection_SetPageProcessed");
    if (!c)
        return;
    flags_of(c)->items[uiPageIndex].i = bValue != 0;
    idrs_log(SEV_INFO, "CDefaultPageCollection_SetPageProcessed: page %u marked %s", uiPageIndex, bValue ? "processed" : "not processed");
}

EXPORT int CDefaultPageCollection_GetPageProcessed(void *argCDefaultPageCollection, unsigned uiPageIndex, idrs_exception *e)
{
    obj *c = collection_at(argCDefaultPageCollection, uiPageIndex, e, "CDefaultPageCollection_GetPageProcessed");
    return c ? (int)flags_of(c)->items[uiPageIndex].i : 0;
}

/* ---- CDocument: its pages and its metadata ---- */

static obj *document_new(obj *pages, idrs_exception *e)
{
    obj *doc = obj_new("CDocument");
    prop_set_ptr(doc, "Pages", pages);
    obj *metadata = CDocumentMetadata_Create(e);
    prop_set_ptr(doc, "Metadata", metadata);
    obj_release(metadata);
    return doc;
}

EXPORT void *CDocument_Create(void *argIDRS, int bBlocking, idrs_exception *e)
{
    obj *pages = collection_new(argIDRS, bBlocking);
    obj *doc = document_new(pages, e);
    obj_release(pages);
    return doc;
}

EXPORT void *CDocument_Create3(void *argPageCollection, idrs_exception *e)
{
    obj *pages = self_of(argPageCollection, e, "CDocument_Create3");
    return pages ? document_new(pages, e) : NULL;
}

/* The glue keeps this handle without destroying it: the document's own collection, not a new reference. */
EXPORT void *CDocument_GetPages(void *argCDocument, idrs_exception *e)
{
    obj *doc = self_of(argCDocument, e, "CDocument_GetPages");
    return doc ? prop_obj(doc, "Pages") : NULL;
}
