/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * core.c: the object model (reference-counted objects with named properties), errors, idrs_string,
 * the engine arrays (ArrayInterface_*) and memory buffers.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define MAGIC_LIVE 0x1D25C0DEu
#define MAGIC_DEAD 0xDEADC0DEu

static pthread_mutex_t g_lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;

void lock_engine(void) { pthread_mutex_lock(&g_lock); }
void unlock_engine(void) { pthread_mutex_unlock(&g_lock); }

/* ---- objects ---- */

obj *obj_new(const char *cls)
{
    obj *o = calloc(1, sizeof *o);
    o->magic = MAGIC_LIVE;
    o->refs = 1;
    snprintf(o->cls, sizeof o->cls, "%s", cls ? cls : "");
    return o;
}

int obj_ok(const void *p)
{
    return p != NULL && ((const obj *)p)->magic == MAGIC_LIVE;
}

int obj_is(const obj *o, const char *cls)
{
    return obj_ok(o) && strcmp(o->cls, cls) == 0;
}

obj *obj_retain(obj *o)
{
    if (!obj_ok(o))
        return NULL;
    lock_engine();
    o->refs++;
    unlock_engine();
    return o;
}

static void value_free(value *v)
{
    if (v->kind == V_OBJ)
        obj_release(v->p);
    else if (v->kind == V_BLOB)
        free(v->p);
    memset(v, 0, sizeof *v);
}

void obj_release(obj *o)
{
    if (!obj_ok(o))
        return;
    lock_engine();
    if (--o->refs > 0) {
        unlock_engine();
        return;
    }
    /* The object's memory stays, marked dead, so that a stale handle is refused rather than reused. */
    o->magic = MAGIC_DEAD;
    prop *p = o->props;
    o->props = NULL;
    while (p) {
        prop *next = p->next;
        value_free(&p->v);
        free(p->name);
        free(p);
        p = next;
    }
    for (unsigned i = 0; i < o->count; i++)
        value_free(&o->items[i]);
    free(o->items);
    o->items = NULL;
    o->count = o->cap = 0;
    free(o->data);
    o->data = NULL;
    unlock_engine();
}

obj *self_of(void *p, idrs_exception *e, const char *fn)
{
    if (obj_ok(p))
        return p;
    set_error(e, ERR_NULL_OBJECT, "%s: the object is null or destroyed", fn);
    return NULL;
}

void *ret_obj(obj *o)
{
    return obj_retain(o);
}

obj *global_obj(const char *cls)
{
    static obj *globals[64];
    static int count;
    lock_engine();
    for (int i = 0; i < count; i++)
        if (strcmp(globals[i]->cls, cls) == 0) {
            unlock_engine();
            return globals[i];
        }
    obj *o = obj_new(cls);
    if (count < 64)
        globals[count++] = o;
    unlock_engine();
    return o;
}

/* ---- errors ---- */

void set_error(idrs_exception *e, unsigned code, const char *fmt, ...)
{
    char buf[1024];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(buf, sizeof buf, fmt, ap);
    va_end(ap);
    if (e == NULL || e->ErrorCode != 0)
        return;
    e->ErrorCode = code;
    e->Message = strdup(buf);
    idrs_log(SEV_ERROR, "%s", buf);
}

int failed(const idrs_exception *e)
{
    return e != NULL && e->ErrorCode != 0;
}

EXPORT void CIDRSException_ClearBuffer(void *ptr)
{
    free(ptr);
}

EXPORT int IsNullObject(void *argCObjPtr)
{
    return obj_ok(argCObjPtr) ? 0 : 1;
}

/* ---- properties ---- */

value *prop_find(obj *o, const char *name)
{
    if (!obj_ok(o))
        return NULL;
    for (prop *p = o->props; p; p = p->next)
        if (strcmp(p->name, name) == 0)
            return &p->v;
    return NULL;
}

static value *prop_slot(obj *o, const char *name)
{
    value *v = prop_find(o, name);
    if (v) {
        value_free(v);
        return v;
    }
    prop *p = calloc(1, sizeof *p);
    p->name = strdup(name);
    p->next = o->props;
    o->props = p;
    return &p->v;
}

void prop_set_int(obj *o, const char *name, long long v)
{
    if (!obj_ok(o))
        return;
    lock_engine();
    value *s = prop_slot(o, name);
    s->kind = V_INT;
    s->i = v;
    unlock_engine();
}

long long prop_int(obj *o, const char *name)
{
    value *v = prop_find(o, name);
    if (!v)
        return 0;
    return v->kind == V_DBL ? (long long)v->d : v->i;
}

void prop_set_dbl(obj *o, const char *name, double v)
{
    if (!obj_ok(o))
        return;
    lock_engine();
    value *s = prop_slot(o, name);
    s->kind = V_DBL;
    s->d = v;
    unlock_engine();
}

double prop_dbl(obj *o, const char *name)
{
    value *v = prop_find(o, name);
    if (!v)
        return 0;
    return v->kind == V_DBL ? v->d : (double)v->i;
}

void prop_set_ptr(obj *o, const char *name, void *p)
{
    if (!obj_ok(o))
        return;
    lock_engine();
    obj_retain(p); /* before the old value is released, in case it is the same object */
    value *s = prop_slot(o, name);
    if (obj_ok(p)) {
        s->kind = V_OBJ;
        s->p = p;
    } else if (p) {
        s->kind = V_PTR;
        s->p = p;
    }
    unlock_engine();
}

void *prop_ptr(obj *o, const char *name)
{
    value *v = prop_find(o, name);
    return v && (v->kind == V_OBJ || v->kind == V_PTR) ? v->p : NULL;
}

obj *prop_obj(obj *o, const char *name)
{
    value *v = prop_find(o, name);
    return v && v->kind == V_OBJ && obj_ok(v->p) ? v->p : NULL;
}

void prop_set_blob(obj *o, const char *name, const void *p, size_t n)
{
    if (!obj_ok(o))
        return;
    lock_engine();
    value *s = prop_slot(o, name);
    s->kind = V_BLOB;
    s->p = malloc(n ? n : 1);
    if (p)
        memcpy(s->p, p, n);
    else
        memset(s->p, 0, n);
    s->n = n;
    unlock_engine();
}

int prop_blob(obj *o, const char *name, void *out, size_t n)
{
    value *v = prop_find(o, name);
    memset(out, 0, n);
    if (!v || v->kind != V_BLOB)
        return 0;
    memcpy(out, v->p, v->n < n ? v->n : n);
    return 1;
}

void prop_del(obj *o, const char *name)
{
    if (!obj_ok(o))
        return;
    lock_engine();
    for (prop **pp = &o->props; *pp; pp = &(*pp)->next)
        if (strcmp((*pp)->name, name) == 0) {
            prop *p = *pp;
            *pp = p->next;
            value_free(&p->v);
            free(p->name);
            free(p);
            break;
        }
    unlock_engine();
}

const char *prop_str(obj *o, const char *name)
{
    return str_of(prop_obj(o, name));
}

void prop_set_str(obj *o, const char *name, const char *s)
{
    obj *str = str_new(s);
    prop_set_ptr(o, name, str);
    obj_release(str);
}

/* ---- idrs_string ---- */

obj *str_new(const char *s)
{
    obj *o = obj_new("idrs_string");
    o->data = strdup(s ? s : "");
    o->size = strlen(o->data);
    return o;
}

const char *str_of(const void *p)
{
    const obj *o = p;
    return obj_ok(o) && o->data ? o->data : "";
}

static void str_assign(obj *o, const char *s, size_t n)
{
    char *d = malloc(n + 1);
    memcpy(d, s, n);
    d[n] = 0;
    free(o->data);
    o->data = d;
    o->size = strlen(d);
}

EXPORT void *idrs_string_idrs_Create(idrs_exception *e)
{
    (void)e;
    return str_new("");
}

EXPORT void *idrs_string_idrs_Create3(const char *argBuffer, idrs_exception *e)
{
    (void)e;
    return str_new(argBuffer);
}

EXPORT void *idrs_string_c_str(void *s, idrs_exception *e)
{
    (void)e;
    return (void *)str_of(s);
}

EXPORT unsigned idrs_string_utf32_c_str(void *s, idrs_exception *e)
{
    (void)s; (void)e;
    return 0;
}

static unsigned char str_at(void *s, unsigned i, idrs_exception *e)
{
    obj *o = self_of(s, e, "idrs_string_at");
    if (!o)
        return 0;
    if (i >= o->size) {
        set_error(e, ERR_OUT_OF_RANGE, "idrs_string_at: index %u is past the length %zu", i, o->size);
        return 0;
    }
    return (unsigned char)o->data[i];
}

EXPORT unsigned char idrs_string_at(void *s, unsigned i, idrs_exception *e) { return str_at(s, i, e); }
EXPORT unsigned char idrs_string_at2(void *s, unsigned i, idrs_exception *e) { return str_at(s, i, e); }
EXPORT int idrs_string_utf32_at(void *s, unsigned i, idrs_exception *e) { return str_at(s, i, e); }
EXPORT int idrs_string_utf32_at2(void *s, unsigned i, idrs_exception *e) { return str_at(s, i, e); }

EXPORT void idrs_string_clear(void *s, idrs_exception *e)
{
    obj *o = self_of(s, e, "idrs_string_clear");
    if (o)
        str_assign(o, "", 0);
}

EXPORT void *idrs_string_assign(void *s, void *argOther, idrs_exception *e)
{
    obj *o = self_of(s, e, "idrs_string_assign");
    if (!o)
        return NULL;
    const char *t = str_of(argOther);
    str_assign(o, t, strlen(t));
    return s;
}

EXPORT void *idrs_string_assign2(void *s, const char *argBuffer, idrs_exception *e)
{
    obj *o = self_of(s, e, "idrs_string_assign2");
    if (!o)
        return NULL;
    str_assign(o, argBuffer ? argBuffer : "", argBuffer ? strlen(argBuffer) : 0);
    return s;
}

EXPORT void *idrs_string_assign3(void *s, const char *argBuffer, unsigned uiSize, idrs_exception *e)
{
    obj *o = self_of(s, e, "idrs_string_assign3");
    if (!o)
        return NULL;
    size_t n = argBuffer ? strnlen(argBuffer, uiSize) : 0;
    str_assign(o, argBuffer ? argBuffer : "", n);
    return s;
}

static unsigned utf8_length(const char *s)
{
    unsigned n = 0;
    for (; *s; s++)
        if (((unsigned char)*s & 0xC0) != 0x80)
            n++;
    return n;
}

EXPORT unsigned idrs_string_length(void *s, idrs_exception *e) { (void)e; return (unsigned)strlen(str_of(s)); }
EXPORT unsigned idrs_string_size(void *s, idrs_exception *e) { (void)e; return (unsigned)strlen(str_of(s)); }
EXPORT unsigned idrs_string_utf32_length(void *s, idrs_exception *e) { (void)e; return utf8_length(str_of(s)); }
EXPORT unsigned idrs_string_utf32_size(void *s, idrs_exception *e) { (void)e; return utf8_length(str_of(s)); }
EXPORT int idrs_string_empty(void *s, idrs_exception *e) { (void)e; return *str_of(s) == 0; }

EXPORT int idrs_string_compare(void *s, void *argOther, idrs_exception *e)
{
    (void)e;
    int c = strcmp(str_of(s), str_of(argOther));
    return c < 0 ? -1 : (c > 0 ? 1 : 0);
}

EXPORT int idrs_string_starts_with(void *s, void *strPrefix, idrs_exception *e)
{
    (void)e;
    const char *p = str_of(strPrefix);
    return strncmp(str_of(s), p, strlen(p)) == 0;
}

EXPORT int idrs_string_ends_with(void *s, void *strSuffix, idrs_exception *e)
{
    (void)e;
    const char *t = str_of(s), *x = str_of(strSuffix);
    size_t n = strlen(t), m = strlen(x);
    return m <= n && strcmp(t + n - m, x) == 0;
}

EXPORT int idrs_string_find(void *s, void *strValue, int iOffset, idrs_exception *e)
{
    (void)e;
    const char *t = str_of(s);
    if (iOffset < 0 || (size_t)iOffset > strlen(t))
        return -1;
    const char *f = strstr(t + iOffset, str_of(strValue));
    return f ? (int)(f - t) : -1;
}

EXPORT int idrs_string_rfind(void *s, void *strValue, int iOffset, idrs_exception *e)
{
    (void)e;
    const char *t = str_of(s), *x = str_of(strValue);
    int n = (int)strlen(t), m = (int)strlen(x);
    int start = iOffset < 0 || iOffset > n - m ? n - m : iOffset;
    for (int i = start; i >= 0; i--)
        if (strncmp(t + i, x, m) == 0)
            return i;
    return -1;
}

EXPORT void *idrs_string_substr(void *s, int iPosition, int iCount, idrs_exception *e)
{
    obj *o = self_of(s, e, "idrs_string_substr");
    if (!o)
        return NULL;
    int n = (int)o->size;
    if (iPosition < 0 || iPosition > n) {
        set_error(e, ERR_OUT_OF_RANGE, "idrs_string_substr: position %d is past the length %d", iPosition, n);
        return NULL;
    }
    if (iCount < 0 || iPosition + iCount > n)
        iCount = n - iPosition;
    obj *r = str_new("");
    str_assign(r, o->data + iPosition, (size_t)iCount);
    return r;
}

EXPORT void *idrs_string_append(void *s, void *argOther, idrs_exception *e)
{
    obj *o = self_of(s, e, "idrs_string_append");
    if (!o)
        return NULL;
    const char *x = str_of(argOther);
    size_t n = o->size, m = strlen(x);
    char *d = malloc(n + m + 1);
    memcpy(d, o->data, n);
    memcpy(d + n, x, m + 1);
    free(o->data);
    o->data = d;
    o->size = n + m;
    return s;
}

EXPORT void *idrs_string_Destroy(void *s, idrs_exception *e)
{
    (void)e;
    obj_release(s);
    return NULL;
}

/* ---- memory buffers (WGMemoryBuffer) ---- */

EXPORT void *CMemoryBuffer_Create(unsigned char *argData, unsigned uiSize, idrs_exception *e)
{
    (void)e;
    obj *o = obj_new("CMemoryBuffer");
    o->data = malloc(uiSize ? uiSize : 1);
    if (argData && uiSize)
        memcpy(o->data, argData, uiSize);
    o->size = uiSize;
    return o;
}

EXPORT unsigned CMemoryBuffer_GetSize(void *argCMemoryBuffer, idrs_exception *e)
{
    obj *o = self_of(argCMemoryBuffer, e, "CMemoryBuffer_GetSize");
    return o ? (unsigned)o->size : 0;
}

EXPORT void *CMemoryBuffer_GetData(void *argCMemoryBuffer, idrs_exception *e)
{
    obj *o = self_of(argCMemoryBuffer, e, "CMemoryBuffer_GetData");
    return o ? o->data : NULL;
}

EXPORT void CMemoryBuffer_Destroy(void *argCMemoryBuffer, idrs_exception *e)
{
    (void)e;
    obj_release(argCMemoryBuffer);
}

/* ---- arrays (ArrayInterface_*) ---- */

obj *arr_new(const char *item_cls, int value_items)
{
    char cls[64];
    snprintf(cls, sizeof cls, "%sArray", item_cls);
    obj *a = obj_new(cls);
    a->value_items = value_items;
    return a;
}

static void arr_insert(obj *a, unsigned at, value v)
{
    lock_engine();
    if (a->count == a->cap) {
        a->cap = a->cap ? a->cap * 2 : 8;
        a->items = realloc(a->items, a->cap * sizeof *a->items);
    }
    memmove(a->items + at + 1, a->items + at, (a->count - at) * sizeof *a->items);
    a->items[at] = v;
    a->count++;
    unlock_engine();
}

static value obj_value(obj *item)
{
    value v = { 0 };
    if (obj_ok(item)) {
        v.kind = V_OBJ;
        v.p = obj_retain(item);
    }
    return v;
}

value blob_value(const void *p, size_t n)
{
    value v = { 0 };
    v.kind = V_BLOB;
    v.p = malloc(n);
    memcpy(v.p, p, n);
    v.n = n;
    return v;
}

void arr_add(obj *a, value v) { arr_insert(a, a->count, v); }
void arr_add_obj(obj *a, obj *item) { arr_add(a, obj_value(item)); }

void arr_add_int(obj *a, long long i)
{
    value v = { 0 };
    v.kind = V_INT;
    v.i = i;
    arr_add(a, v);
}

int arr_index(obj *a, const void *item)
{
    for (unsigned i = 0; obj_ok(a) && i < a->count; i++)
        if (a->items[i].kind == V_OBJ && a->items[i].p == item)
            return (int)i;
    return -1;
}

obj *arr_obj(obj *a, unsigned i)
{
    if (!obj_ok(a) || i >= a->count || a->items[i].kind != V_OBJ)
        return NULL;
    return a->items[i].p;
}

long long arr_int(obj *a, unsigned i, idrs_exception *e, const char *fn)
{
    if (!obj_ok(a) || i >= a->count) {
        set_error(e, ERR_OUT_OF_RANGE, "%s: index %u is out of range (%u items)", fn, i, obj_ok(a) ? a->count : 0);
        return 0;
    }
    return a->items[i].i;
}

void arr_clear(obj *a)
{
    lock_engine();
    for (unsigned i = 0; i < a->count; i++)
        value_free(&a->items[i]);
    a->count = 0;
    unlock_engine();
}

obj *prop_arr(obj *o, const char *name, const char *item_cls, int value_items)
{
    obj *a = prop_obj(o, name);
    if (a)
        return a;
    a = arr_new(item_cls, value_items);
    prop_set_ptr(o, name, a);
    obj_release(a);
    return a;
}

/* The arrays of values; every other array holds objects. */
int array_holds_values(const char *item_cls)
{
    static const char *names[] = { "PageOrientation", "Language", "BarcodeType", "BarcodeCapability",
                                   "BarcodeEncoding", "Point", "LanguageCandidate", NULL };
    for (int i = 0; names[i]; i++)
        if (strcmp(names[i], item_cls) == 0)
            return 1;
    return 0;
}

static obj *array_of(void *p, idrs_exception *e, const char *fn)
{
    obj *a = self_of(p, e, fn);
    if (a && strstr(a->cls, "Array") == NULL) {
        set_error(e, ERR_BAD_ARGUMENT, "%s: the object is not an array", fn);
        return NULL;
    }
    return a;
}

static int index_ok(obj *a, unsigned i, unsigned limit, idrs_exception *e, const char *fn)
{
    if (i < limit)
        return 1;
    set_error(e, ERR_OUT_OF_RANGE, "%s: index %u is out of range (%u items)", fn, i, a->count);
    return 0;
}

EXPORT unsigned ArrayInterface_GetCount(void *pargArray, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_GetCount");
    return a ? a->count : 0;
}

EXPORT unsigned long long ArrayInterface_GetHash(void *pargArray, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_GetHash");
    if (!a)
        return 0;
    unsigned long long h = 1469598103934665603ull;
    for (unsigned i = 0; i < a->count; i++) {
        value *v = &a->items[i];
        const unsigned char *b = v->kind == V_BLOB ? v->p : (const unsigned char *)(v->kind == V_INT ? (void *)&v->i : (void *)&v->p);
        size_t n = v->kind == V_BLOB ? v->n : (v->kind == V_INT ? sizeof v->i : sizeof v->p);
        for (size_t k = 0; k < n; k++)
            h = (h ^ b[k]) * 1099511628211ull;
        h = (h ^ 0xFF) * 1099511628211ull;
    }
    return h ^ a->count;
}

EXPORT void *ArrayInterface_GetAt(void *pargArray, unsigned uiIndex, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_GetAt");
    if (!a || !index_ok(a, uiIndex, a->count, e, "ArrayInterface_GetAt"))
        return NULL;
    return ret_obj(arr_obj(a, uiIndex));
}

EXPORT void ArrayInterface_SetAt(void *pargArray, unsigned uiIndex, void *toSet, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_SetAt");
    if (!a || !index_ok(a, uiIndex, a->count, e, "ArrayInterface_SetAt"))
        return;
    value v = obj_value(toSet);
    value_free(&a->items[uiIndex]);
    a->items[uiIndex] = v;
}

EXPORT void ArrayInterface_AddTail(void *pargArray, void *toAdd, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_AddTail");
    if (a)
        arr_add_obj(a, toAdd);
}

EXPORT void ArrayInterface_InsertAt(void *pargArray, unsigned uiIndex, void *toInsert, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_InsertAt");
    if (a && index_ok(a, uiIndex, a->count + 1, e, "ArrayInterface_InsertAt"))
        arr_insert(a, uiIndex, obj_value(toInsert));
}

EXPORT void ArrayInterface_RemoveAt(void *pargArray, unsigned uiFirstEltIndex, unsigned uiCount, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_RemoveAt");
    if (!a)
        return;
    if (uiFirstEltIndex >= a->count || uiCount > a->count - uiFirstEltIndex) {
        set_error(e, ERR_OUT_OF_RANGE, "ArrayInterface_RemoveAt: items %u to %u are out of range (%u items)",
                  uiFirstEltIndex, uiFirstEltIndex + uiCount, a->count);
        return;
    }
    lock_engine();
    for (unsigned i = 0; i < uiCount; i++)
        value_free(&a->items[uiFirstEltIndex + i]);
    memmove(a->items + uiFirstEltIndex, a->items + uiFirstEltIndex + uiCount,
            (a->count - uiFirstEltIndex - uiCount) * sizeof *a->items);
    a->count -= uiCount;
    unlock_engine();
}

EXPORT void ArrayInterface_RemoveAll(void *pargArray, idrs_exception *e)
{
    obj *a = array_of(pargArray, e, "ArrayInterface_RemoveAll");
    if (a)
        arr_clear(a);
}

EXPORT void ArrayInterface_Destroy(void *pargArray, idrs_exception *e)
{
    (void)e;
    obj_release(pargArray);
}

/* Arrays of values: one GetAt / SetAt / AddTail / InsertAt per value type. */
static value int_value(int x)
{
    value v = { 0 };
    v.kind = V_INT;
    v.i = x;
    return v;
}

#define INT_ARRAY(NAME)                                                                                  \
    EXPORT int ArrayInterface_##NAME##Array_GetAt(void *pargArray, unsigned uiIndex, idrs_exception *e)  \
    {                                                                                                    \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_GetAt");                        \
        if (!a || !index_ok(a, uiIndex, a->count, e, "ArrayInterface_" #NAME "Array_GetAt"))           \
            return 0;                                                                                    \
        return (int)a->items[uiIndex].i;                                                                 \
    }                                                                                                    \
    EXPORT void ArrayInterface_##NAME##Array_SetAt(void *pargArray, unsigned uiIndex, int toSet, idrs_exception *e) \
    {                                                                                                    \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_SetAt");                        \
        if (a && index_ok(a, uiIndex, a->count, e, "ArrayInterface_" #NAME "Array_SetAt"))             \
            a->items[uiIndex] = int_value(toSet);                                                        \
    }                                                                                                    \
    EXPORT void ArrayInterface_##NAME##Array_AddTail(void *pargArray, int toAdd, idrs_exception *e)      \
    {                                                                                                    \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_AddTail");                      \
        if (a)                                                                                           \
            arr_add(a, int_value(toAdd));                                                                \
    }                                                                                                    \
    EXPORT void ArrayInterface_##NAME##Array_InsertAt(void *pargArray, unsigned uiIndex, int toInsert, idrs_exception *e) \
    {                                                                                                    \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_InsertAt");                     \
        if (a && index_ok(a, uiIndex, a->count + 1, e, "ArrayInterface_" #NAME "Array_InsertAt"))      \
            arr_insert(a, uiIndex, int_value(toInsert));                                                 \
    }

INT_ARRAY(PageOrientation)
INT_ARRAY(Language)
INT_ARRAY(BarcodeType)
INT_ARRAY(BarcodeCapability)
INT_ARRAY(BarcodeEncoding)

#define STRUCT_ARRAY(NAME, T)                                                                            \
    EXPORT T ArrayInterface_##NAME##Array_GetAt(void *pargArray, unsigned uiIndex, idrs_exception *e)    \
    {                                                                                                    \
        T r;                                                                                             \
        memset(&r, 0, sizeof r);                                                                         \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_GetAt");                        \
        if (a && index_ok(a, uiIndex, a->count, e, "ArrayInterface_" #NAME "Array_GetAt"))             \
            memcpy(&r, a->items[uiIndex].p, sizeof r);                                                   \
        return r;                                                                                        \
    }                                                                                                    \
    EXPORT void ArrayInterface_##NAME##Array_SetAt(void *pargArray, unsigned uiIndex, T *toSet, idrs_exception *e) \
    {                                                                                                    \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_SetAt");                        \
        if (a && toSet && index_ok(a, uiIndex, a->count, e, "ArrayInterface_" #NAME "Array_SetAt")) {  \
            value_free(&a->items[uiIndex]);                                                              \
            a->items[uiIndex] = blob_value(toSet, sizeof *toSet);                                        \
        }                                                                                                \
    }                                                                                                    \
    EXPORT void ArrayInterface_##NAME##Array_AddTail(void *pargArray, T *toAdd, idrs_exception *e)       \
    {                                                                                                    \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_AddTail");                      \
        if (a && toAdd)                                                                                  \
            arr_add(a, blob_value(toAdd, sizeof *toAdd));                                                \
    }                                                                                                    \
    EXPORT void ArrayInterface_##NAME##Array_InsertAt(void *pargArray, unsigned uiIndex, T *toInsert, idrs_exception *e) \
    {                                                                                                    \
        obj *a = array_of(pargArray, e, "ArrayInterface_" #NAME "Array_InsertAt");                     \
        if (a && toInsert && index_ok(a, uiIndex, a->count + 1, e, "ArrayInterface_" #NAME "Array_InsertAt")) \
            arr_insert(a, uiIndex, blob_value(toInsert, sizeof *toInsert));                              \
    }

STRUCT_ARRAY(Point, IDRS_POINT)
STRUCT_ARRAY(LanguageCandidate, LanguageCandidate)
