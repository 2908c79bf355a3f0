/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * pdf.c: PDF security, signatures and metadata (job 13): encryption options, certificate data as
 * memory buffers, custom metadata containers and property lists that keep their items, and
 * CPdfOperation_ApplySignature. Signing is plain: the input document is copied to the output as it
 * is, and the signature's fields (page, the certificate's issuer and serial number, in hexadecimal)
 * are appended to it as text lines. Nothing is encrypted and no signature is computed.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

/* The C# enums PdfCustomMetadataResourceType and SeekPosition (src/Core/Enums.cs). */
enum { RES_PROPERTY = 0, RES_PROPERTY_LIST = 1 };
enum { POS_BEGIN = 0, POS_END = 2 };

/* ---- CDigitalCertificate: its data cross as memory buffers ---- */

/* The setter takes over the buffer that the glue made for it; a null buffer clears the data. */
static void set_data(void *p, const char *name, void *buffer, idrs_exception *e, const char *fn)
{
    obj *o = self_of(p, e, fn);
    if (o && buffer && !obj_is(buffer, "CMemoryBuffer"))
        set_error(e, ERR_BAD_ARGUMENT, "%s: the data is not a memory buffer", fn);
    else if (o && buffer)
        prop_set_ptr(o, name, buffer);
    else if (o)
        prop_del(o, name);
    if (obj_is(buffer, "CMemoryBuffer"))
        obj_release(buffer);
}

/* The getter hands back a new buffer holding a copy of the bytes, which the glue destroys. */
static void *get_data(void *p, const char *name, idrs_exception *e, const char *fn)
{
    obj *o = self_of(p, e, fn);
    obj *buffer = o ? prop_obj(o, name) : NULL;
    return buffer ? CMemoryBuffer_Create((unsigned char *)buffer->data, (unsigned)buffer->size, e) : NULL;
}

EXPORT void CDigitalCertificate_SetIssuerData(void *argCDigitalCertificate, void *argIssuerData, idrs_exception *e)
{
    set_data(argCDigitalCertificate, "IssuerData", argIssuerData, e, "CDigitalCertificate_SetIssuerData");
}

EXPORT void *CDigitalCertificate_GetIssuerData(void *argCDigitalCertificate, idrs_exception *e)
{
    return get_data(argCDigitalCertificate, "IssuerData", e, "CDigitalCertificate_GetIssuerData");
}

EXPORT void CDigitalCertificate_SetSerialNumberData(void *argCDigitalCertificate, void *argSerialNumberData, idrs_exception *e)
{
    set_data(argCDigitalCertificate, "SerialNumberData", argSerialNumberData, e, "CDigitalCertificate_SetSerialNumberData");
}

EXPORT void *CDigitalCertificate_GetSerialNumberData(void *argCDigitalCertificate, idrs_exception *e)
{
    return get_data(argCDigitalCertificate, "SerialNumberData", e, "CDigitalCertificate_GetSerialNumberData");
}

/* ---- custom metadata: properties and property lists are the resources ---- */

static int resource_type(obj *o)
{
    if (obj_is(o, "CPdfCustomMetadataProperty"))
        return RES_PROPERTY;
    if (obj_is(o, "CPdfCustomMetadataPropertyList"))
        return RES_PROPERTY_LIST;
    return -1;
}

/* The item to add: a resource, of the given type unless type is -1. */
static obj *item_of(void *p, int type, idrs_exception *e, const char *fn)
{
    obj *item = self_of(p, e, fn);
    if (item && (resource_type(item) < 0 || (type >= 0 && resource_type(item) != type))) {
        set_error(e, ERR_BAD_ARGUMENT, "%s: a %s cannot be added here", fn, item->cls);
        return NULL;
    }
    return item;
}

EXPORT int CPdfCustomMetadataResource_GetPdfCustomMetadataType(void *argCPdfCustomMetadataResource, idrs_exception *e)
{
    obj *o = item_of(argCPdfCustomMetadataResource, -1, e, "CPdfCustomMetadataResource_GetPdfCustomMetadataType");
    return o ? resource_type(o) : 0;
}

EXPORT void CPdfCustomMetadataResource_SetNamespace(void *argCPdfCustomMetadataResource, void *strPrefix, void *strNamespaceName, idrs_exception *e)
{
    obj *o = self_of(argCPdfCustomMetadataResource, e, "CPdfCustomMetadataResource_SetNamespace");
    if (!o)
        return;
    prop_set_ptr(o, "NamespacePrefix", strPrefix);
    prop_set_ptr(o, "NamespaceName", strNamespaceName);
}

/* Containers and property lists keep their items in the array Items. */
static obj *items_of(void *p, idrs_exception *e, const char *fn)
{
    obj *o = self_of(p, e, fn);
    return o ? prop_arr(o, "Items", "CPdfCustomMetadataResource", 0) : NULL;
}

static void add_item(void *list, void *p, int type, idrs_exception *e, const char *fn)
{
    obj *items = items_of(list, e, fn);
    obj *item = items ? item_of(p, type, e, fn) : NULL;
    if (item) {
        arr_add_obj(items, item);
        idrs_log(SEV_DEBUG, "%s: item %u added", fn, items->count - 1);
    }
}

static unsigned count_items(void *list, idrs_exception *e, const char *fn)
{
    obj *items = items_of(list, e, fn);
    return items ? items->count : 0;
}

static void *item_at(void *list, unsigned i, idrs_exception *e, const char *fn)
{
    obj *items = items_of(list, e, fn);
    return items ? ArrayInterface_GetAt(items, i, e) : NULL;
}

static void remove_at(void *list, unsigned i, idrs_exception *e, const char *fn)
{
    obj *items = items_of(list, e, fn);
    if (items)
        ArrayInterface_RemoveAt(items, i, 1, e);
}

static void remove_all(void *list, idrs_exception *e, const char *fn)
{
    obj *items = items_of(list, e, fn);
    if (items)
        arr_clear(items);
}

EXPORT void CPdfCustomMetadataContainer_Add(void *argCPdfCustomMetadataContainer, void *pPdfCustomMetadataResource, idrs_exception *e)
{
    add_item(argCPdfCustomMetadataContainer, pPdfCustomMetadataResource, -1, e, "CPdfCustomMetadataContainer_Add");
}

EXPORT void CPdfCustomMetadataContainer_Add2(void *argCPdfCustomMetadataContainer, void **xPdfCustomMetadataResource, unsigned uiResourceCount, idrs_exception *e)
{
    for (unsigned i = 0; i < uiResourceCount && xPdfCustomMetadataResource && !failed(e); i++)
        add_item(argCPdfCustomMetadataContainer, xPdfCustomMetadataResource[i], -1, e, "CPdfCustomMetadataContainer_Add2");
}

EXPORT unsigned CPdfCustomMetadataContainer_GetCount(void *argCPdfCustomMetadataContainer, idrs_exception *e)
{
    return count_items(argCPdfCustomMetadataContainer, e, "CPdfCustomMetadataContainer_GetCount");
}

EXPORT void *CPdfCustomMetadataContainer_GetAt(void *argCPdfCustomMetadataContainer, unsigned uiIndex, idrs_exception *e)
{
    return item_at(argCPdfCustomMetadataContainer, uiIndex, e, "CPdfCustomMetadataContainer_GetAt");
}

EXPORT void CPdfCustomMetadataContainer_RemoveAt(void *argCPdfCustomMetadataContainer, unsigned uiIndex, idrs_exception *e)
{
    remove_at(argCPdfCustomMetadataContainer, uiIndex, e, "CPdfCustomMetadataContainer_RemoveAt");
}

EXPORT void CPdfCustomMetadataContainer_RemoveAll(void *argCPdfCustomMetadataContainer, idrs_exception *e)
{
    remove_all(argCPdfCustomMetadataContainer, e, "CPdfCustomMetadataContainer_RemoveAll");
}

EXPORT void CPdfCustomMetadataPropertyList_AddProperty(void *argCPdfCustomMetadataPropertyList, void *objPdfCustomMetadataProperty, idrs_exception *e)
{
    add_item(argCPdfCustomMetadataPropertyList, objPdfCustomMetadataProperty, RES_PROPERTY, e,
             "CPdfCustomMetadataPropertyList_AddProperty");
}

EXPORT void CPdfCustomMetadataPropertyList_AddPropertyList(void *argCPdfCustomMetadataPropertyList, void *objPdfCustomMetadataPropertyList, idrs_exception *e)
{
    add_item(argCPdfCustomMetadataPropertyList, objPdfCustomMetadataPropertyList, RES_PROPERTY_LIST, e,
             "CPdfCustomMetadataPropertyList_AddPropertyList");
}

EXPORT unsigned CPdfCustomMetadataPropertyList_GetCount(void *argCPdfCustomMetadataPropertyList, idrs_exception *e)
{
    return count_items(argCPdfCustomMetadataPropertyList, e, "CPdfCustomMetadataPropertyList_GetCount");
}

EXPORT void *CPdfCustomMetadataPropertyList_GetAt(void *argCPdfCustomMetadataPropertyList, unsigned uiIndex, idrs_exception *e)
{
    return item_at(argCPdfCustomMetadataPropertyList, uiIndex, e, "CPdfCustomMetadataPropertyList_GetAt");
}

EXPORT void CPdfCustomMetadataPropertyList_RemoveAt(void *argCPdfCustomMetadataPropertyList, unsigned uiIndex, idrs_exception *e)
{
    remove_at(argCPdfCustomMetadataPropertyList, uiIndex, e, "CPdfCustomMetadataPropertyList_RemoveAt");
}

EXPORT void CPdfCustomMetadataPropertyList_RemoveAll(void *argCPdfCustomMetadataPropertyList, idrs_exception *e)
{
    remove_all(argCPdfCustomMetadataPropertyList, e, "CPdfCustomMetadataPropertyList_RemoveAll");
}

/* ---- CPdfOperation: ApplySignature (plain) ---- */

typedef struct { char *data; size_t size; } bytes;

static void bytes_add(bytes *b, const void *p, size_t n)
{
    b->data = realloc(b->data, b->size + n + 1);
    memcpy(b->data + b->size, p, n);
    b->size += n;
}

static void hex_line(bytes *b, const char *key, obj *buffer)
{
    char digits[3];
    bytes_add(b, key, strlen(key));
    for (size_t i = 0; buffer && i < buffer->size; i++) {
        snprintf(digits, sizeof digits, "%02X", (unsigned char)buffer->data[i]);
        bytes_add(b, digits, 2);
    }
    bytes_add(b, "\n", 1);
}

/* The signature's fields as the text lines appended to the document; 0 without a certificate. */
static int signature_fields(void *argDigitalSignature, bytes *out, idrs_exception *e, const char *fn)
{
    obj *sig = self_of(argDigitalSignature, e, fn);
    obj *cert = sig ? prop_obj(sig, "DigitalCertificate") : NULL;
    if (sig && !cert)
        set_error(e, ERR_NULL_OBJECT, "%s: the signature has no certificate", fn);
    if (!cert)
        return 0;
    char line[64];
    snprintf(line, sizeof line, "\nSignature\nPageIndex: %lld\n", prop_int(sig, "PageIndex"));
    bytes_add(out, line, strlen(line));
    hex_line(out, "CertificateIssuer: ", prop_obj(cert, "IssuerData"));
    hex_line(out, "CertificateSerialNumber: ", prop_obj(cert, "SerialNumberData"));
    return 1;
}

static IDRS_ERROR result_of(const idrs_exception *e)
{
    IDRS_ERROR r = { e ? e->ErrorCode : 0 };
    return r;
}

/* Reads the input document whole, then writes it with the signature's fields to the output (which may be the input). */
static void sign_file(void *strInput, void *strOutput, void *argDigitalSignature, idrs_exception *e, const char *fn)
{
    const char *input = str_of(strInput), *output = str_of(strOutput);
    bytes doc = { NULL, 0 };
    size_t size = 0;
    obj *in = file_stream(input, e, fn);
    if (in) {
        doc.data = (char *)bs_slurp(in, &doc.size);
        obj_release(in);
        size = doc.size;
        if (signature_fields(argDigitalSignature, &doc, e, fn)) {
            FILE *f = fopen(output, "wb");
            if (!f || fwrite(doc.data, 1, doc.size, f) != doc.size)
                set_error(e, ERR_FILE, "%s: the document '%s' cannot be written", fn, output);
            if (f)
                fclose(f);
        }
    }
    if (!failed(e))
        idrs_log(SEV_INFO, "%s: signed '%s' (%zu bytes) into '%s'", fn, input, size, output);
    free(doc.data);
}

static void write_stream(obj *stream, bytes *b, idrs_exception *e, const char *fn)
{
    if (!bs_write_all(stream, (const unsigned char *)b->data, b->size))
        set_error(e, ERR_FILE, "%s: the output stream did not take the %zu bytes", fn, b->size);
}

EXPORT IDRS_ERROR CPdfOperation_ApplySignature(void *strInputFilePath, void *strOutputFilePath, void *strPassword, void *argDigitalSignature, void *argPdfUpdateParams, idrs_exception *e)
{
    (void)strPassword; (void)argPdfUpdateParams;
    sign_file(strInputFilePath, strOutputFilePath, argDigitalSignature, e, "CPdfOperation_ApplySignature");
    return result_of(e);
}

EXPORT IDRS_ERROR CPdfOperation_ApplySignature2(void *strDocumentFilePath, void *strPassword, void *argDigitalSignature, void *argPdfUpdateParams, idrs_exception *e)
{
    (void)strPassword; (void)argPdfUpdateParams;
    sign_file(strDocumentFilePath, strDocumentFilePath, argDigitalSignature, e, "CPdfOperation_ApplySignature2");
    return result_of(e);
}

EXPORT IDRS_ERROR CPdfOperation_ApplySignature3(void *argInputStream, void *argOutputStream, void *strPassword, void *argDigitalSignature, void *argPdfUpdateParams, idrs_exception *e)
{
    static const char *fn = "CPdfOperation_ApplySignature3";
    (void)strPassword; (void)argPdfUpdateParams;
    obj *in = self_of(argInputStream, e, fn);
    obj *out = in ? self_of(argOutputStream, e, fn) : NULL;
    bytes doc = { NULL, 0 };
    if (out) {
        cb_IByteStream_Seek(in, 0, POS_BEGIN);
        doc.data = (char *)bs_slurp(in, &doc.size);
        size_t size = doc.size;
        if (signature_fields(argDigitalSignature, &doc, e, fn))
            write_stream(out, &doc, e, fn);
        if (!failed(e))
            idrs_log(SEV_INFO, "%s: signed the input stream (%zu bytes) into the output stream", fn, size);
    }
    free(doc.data);
    return result_of(e);
}

EXPORT IDRS_ERROR CPdfOperation_ApplySignature4(void *argDocumentStream, void *strPassword, void *argDigitalSignature, void *argPdfUpdateParams, idrs_exception *e)
{
    static const char *fn = "CPdfOperation_ApplySignature4";
    (void)strPassword; (void)argPdfUpdateParams;
    obj *stream = self_of(argDocumentStream, e, fn);
    bytes fields = { NULL, 0 };
    if (stream && signature_fields(argDigitalSignature, &fields, e, fn)) {
        unsigned long long size = cb_IByteStream_Seek(stream, 0, POS_END);
        write_stream(stream, &fields, e, fn);
        if (!failed(e))
            idrs_log(SEV_INFO, "%s: signed the document stream (%llu bytes) in place", fn, size);
    }
    free(fields.data);
    return result_of(e);
}
