/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * plugins.c: image plug-ins (job 5). The plug-in manager keeps the caller's plug-ins (IBaseImagePlugin
 * callback objects) in the order they were registered, each with the capabilities it gave when it was
 * registered. The image I/O (imageio.c) asks them before its own PNM codec: CanLoadFile then LoadImage
 * or GetPageCount to load, and SaveImage when their capabilities can save the format asked for.
 * The stand-in has no default plug-in of its own.
 */
#include <stdlib.h>
#include "idrs.h"
#include "generated.h"

#define MANAGER global_obj("CImagePluginManager")

static obj *registered(void)
{
    return prop_arr(MANAGER, "Plugins", "IBaseImagePlugin", 0);
}

/* The plug-ins registered now, each with a new reference (plugins_release lets them go); *n of them. */
obj **plugins_snapshot(unsigned *n)
{
    lock_engine();
    obj *list = registered();
    obj **items = malloc((list->count ? list->count : 1) * sizeof *items);
    *n = list->count;
    for (unsigned i = 0; i < *n; i++)
        items[i] = obj_retain(arr_obj(list, i));
    unlock_engine();
    return items;
}

void plugins_release(obj **items, unsigned n)
{
    for (unsigned i = 0; i < n; i++)
        obj_release(items[i]);
    free(items);
}

/* Whether the capabilities hold one for the format with the flag (CanLoad or CanSave) set. */
static int caps_allow(obj *caps, int format, const char *flag)
{
    obj *list = prop_obj(caps, "Capabilities");
    for (unsigned i = 0; list && i < list->count; i++) {
        obj *cap = arr_obj(list, i);
        if (prop_int(cap, "FileFormat") == format && prop_int(cap, flag))
            return 1;
    }
    return 0;
}

int plugin_can(obj *plugin, int format, const char *flag)
{
    return caps_allow(prop_obj(plugin, "Capabilities"), format, flag);
}

/* The format of the plug-in's first capability that loads, or -1. */
int plugin_load_format(obj *plugin)
{
    obj *list = prop_obj(prop_obj(plugin, "Capabilities"), "Capabilities");
    for (unsigned i = 0; list && i < list->count; i++)
        if (prop_int(arr_obj(list, i), "CanLoad"))
            return (int)prop_int(arr_obj(list, i), "FileFormat");
    return -1;
}

static int index_ok(obj *list, unsigned i, idrs_exception *e, const char *fn)
{
    if (i < list->count)
        return 1;
    set_error(e, ERR_OUT_OF_RANGE, "%s: index %u is out of range (%u items)", fn, i, list->count);
    return 0;
}

/* ---- CImagePluginManager ---- */

EXPORT void CImagePluginManager_RegisterPlugin(void *argImagePlugin, idrs_exception *e)
{
    obj *plugin = self_of(argImagePlugin, e, "CImagePluginManager_RegisterPlugin");
    if (!plugin)
        return;
    void *caps = cb_IBaseImagePlugin_GetCapabilities(plugin);
    if (obj_ok(caps))
        prop_set_ptr(plugin, "Capabilities", caps);
    else
        prop_del(plugin, "Capabilities");
    lock_engine();
    arr_add_obj(registered(), plugin);
    unsigned n = registered()->count;
    unlock_engine();
    obj *list = prop_obj(prop_obj(plugin, "Capabilities"), "Capabilities");
    idrs_log(SEV_INFO, "CImagePluginManager_RegisterPlugin: plug-in %u registered, with %u capabilities", n - 1,
             list ? list->count : 0);
}

EXPORT unsigned CImagePluginManager_GetPluginCount(idrs_exception *e)
{
    (void)e;
    return registered()->count;
}

/* The glue keeps the plug-in that it gets without destroying it: no new reference is handed out. */
EXPORT void *CImagePluginManager_GetAt(unsigned uiIndex, idrs_exception *e)
{
    obj *list = registered();
    return index_ok(list, uiIndex, e, "CImagePluginManager_GetAt") ? arr_obj(list, uiIndex) : NULL;
}

EXPORT void CImagePluginManager_RemoveAt(unsigned uiIndex, idrs_exception *e)
{
    obj *list = registered();
    lock_engine();
    int ok = index_ok(list, uiIndex, e, "CImagePluginManager_RemoveAt");
    if (ok)
        ArrayInterface_RemoveAt(list, uiIndex, 1, e);
    unsigned left = list->count;
    unlock_engine();
    if (ok)
        idrs_log(SEV_INFO, "CImagePluginManager_RemoveAt: plug-in %u removed, %u left", uiIndex, left);
}

EXPORT void CImagePluginManager_RemoveAll(idrs_exception *e)
{
    (void)e;
    arr_clear(registered());
    idrs_log(SEV_INFO, "CImagePluginManager_RemoveAll: every plug-in removed");
}

EXPORT void CImagePluginManager_Unload(idrs_exception *e)
{
    (void)e;
    arr_clear(registered());
    idrs_log(SEV_INFO, "CImagePluginManager_Unload: the plug-ins are unloaded");
}

/* ---- CImagePluginCapability, CImagePluginCapabilities ---- */

EXPORT void *CImagePluginCapability_Create2(int ffFileFormat, int bCanSaveFormat, int bCanLoadFormat, void *argImageSaveOptions, idrs_exception *e)
{
    (void)e;
    obj *cap = obj_new("CImagePluginCapability");
    prop_set_int(cap, "FileFormat", ffFileFormat);
    prop_set_int(cap, "CanSave", bCanSaveFormat);
    prop_set_int(cap, "CanLoad", bCanLoadFormat);
    prop_set_ptr(cap, "ImageSaveOptions", argImageSaveOptions);
    return cap;
}

static obj *caps_list(void *p, idrs_exception *e, const char *fn)
{
    obj *caps = self_of(p, e, fn);
    return caps ? prop_arr(caps, "Capabilities", "CImagePluginCapability", 0) : NULL;
}

EXPORT void CImagePluginCapabilities_Add(void *argCImagePluginCapabilities, void *argCapability, idrs_exception *e)
{
    obj *list = caps_list(argCImagePluginCapabilities, e, "CImagePluginCapabilities_Add");
    obj *cap = list ? self_of(argCapability, e, "CImagePluginCapabilities_Add") : NULL;
    if (cap)
        arr_add_obj(list, cap);
}

EXPORT void CImagePluginCapabilities_Add2(void *argCImagePluginCapabilities, void **xCapabilities, unsigned uiCapabilitiesCount, idrs_exception *e)
{
    obj *list = caps_list(argCImagePluginCapabilities, e, "CImagePluginCapabilities_Add2");
    for (unsigned i = 0; list && i < uiCapabilitiesCount; i++)
        if (!self_of(xCapabilities ? xCapabilities[i] : NULL, e, "CImagePluginCapabilities_Add2"))
            return;
    for (unsigned i = 0; list && i < uiCapabilitiesCount; i++)
        arr_add_obj(list, xCapabilities[i]);
}

EXPORT void *CImagePluginCapabilities_GetAt(void *argCImagePluginCapabilities, unsigned uiIndex, idrs_exception *e)
{
    obj *list = caps_list(argCImagePluginCapabilities, e, "CImagePluginCapabilities_GetAt");
    return list && index_ok(list, uiIndex, e, "CImagePluginCapabilities_GetAt") ? ret_obj(arr_obj(list, uiIndex)) : NULL;
}

EXPORT unsigned CImagePluginCapabilities_GetCount(void *argCImagePluginCapabilities, idrs_exception *e)
{
    obj *list = caps_list(argCImagePluginCapabilities, e, "CImagePluginCapabilities_GetCount");
    return list ? list->count : 0;
}

EXPORT void CImagePluginCapabilities_RemoveAt(void *argCImagePluginCapabilities, unsigned uiIndex, idrs_exception *e)
{
    obj *list = caps_list(argCImagePluginCapabilities, e, "CImagePluginCapabilities_RemoveAt");
    if (list && index_ok(list, uiIndex, e, "CImagePluginCapabilities_RemoveAt"))
        ArrayInterface_RemoveAt(list, uiIndex, 1, e);
}

EXPORT void CImagePluginCapabilities_RemoveAll(void *argCImagePluginCapabilities, idrs_exception *e)
{
    obj *list = caps_list(argCImagePluginCapabilities, e, "CImagePluginCapabilities_RemoveAll");
    if (list)
        arr_clear(list);
}

EXPORT int CImagePluginCapabilities_CanLoad(void *argCImagePluginCapabilities, void *argImageLoadOptions, idrs_exception *e)
{
    obj *caps = self_of(argCImagePluginCapabilities, e, "CImagePluginCapabilities_CanLoad");
    obj *options = caps ? self_of(argImageLoadOptions, e, "CImagePluginCapabilities_CanLoad") : NULL;
    return options ? caps_allow(caps, (int)prop_int(options, "ImageFormat"), "CanLoad") : 0;
}

EXPORT int CImagePluginCapabilities_CanSave(void *argCImagePluginCapabilities, void *argImageSaveOptions, idrs_exception *e)
{
    obj *caps = self_of(argCImagePluginCapabilities, e, "CImagePluginCapabilities_CanSave");
    obj *options = caps ? self_of(argImageSaveOptions, e, "CImagePluginCapabilities_CanSave") : NULL;
    return options ? caps_allow(caps, (int)prop_int(options, "ImageFormat"), "CanSave") : 0;
}
