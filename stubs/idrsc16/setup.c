/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * setup.c: engine start and licence (job 1). The settings are kept and handed back; the stand-in
 * accepts no licence: SetupModule refuses every one, and no module or extension is ever ready.
 */
#include <stdio.h>
#include <string.h>
#include "idrs.h"
#include "generated.h"

#define SETUP global_obj("CIDRSSetup")

EXPORT void CIDRSSetup_SetupModule(void *argIdrsLicense, idrs_exception *e)
{
    obj *lic = self_of(argIdrsLicense, e, "CIDRSSetup_SetupModule");
    if (!lic)
        return;
    idrs_log(SEV_INFO, "CIDRSSetup_SetupModule: checking the licence of module %lld", prop_int(lic, "Module"));
    set_error(e, ERR_LICENSE, "CIDRSSetup_SetupModule: the licence of module %lld is refused: the engine stand-in accepts no licence",
              prop_int(lic, "Module"));
}

EXPORT int CIDRSSetup_IsModuleReady(int mModuleId, idrs_exception *e)
{
    (void)mModuleId; (void)e;
    return 0;
}

EXPORT int CIDRSSetup_IsExtensionReady(int eExtensionId, idrs_exception *e)
{
    (void)eExtensionId; (void)e;
    return 0;
}

EXPORT void *CIDRSSetup_GetIdrsDescription(idrs_exception *e)
{
    (void)e;
    return str_new("IDRS engine stand-in (stubs/idrsc16): a plain stand-in for the IDRS engine, which cannot be had here");
}

EXPORT void *CIDRSSetup_GetIdrsRevision(idrs_exception *e)
{
    (void)e;
    return str_new("16 (stand-in)");
}

void logger_unregister_all(void);

EXPORT int CIDRSSetup_Unload(idrs_exception *e)
{
    (void)e;
    idrs_log(SEV_INFO, "CIDRSSetup_Unload: the engine is unloaded");
    logger_unregister_all();
    static const char *settings[] = { "TemporaryFolder", "InternalLibraryPath", "ResourcesPath", "DocumentStorageWorkerThreads", NULL };
    for (int i = 0; settings[i]; i++)
        prop_del(SETUP, settings[i]);
    return 1;
}

EXPORT void CIDRSSetup_SetupExtraSettings(void *strExtraSettings, idrs_exception *e)
{
    (void)e;
    prop_set_ptr(SETUP, "ExtraSettings", strExtraSettings);
    idrs_log(SEV_DEBUG, "CIDRSSetup_SetupExtraSettings: %s", str_of(strExtraSettings));
}

/* ---- licence ---- */

static char *extension_key(char *buf, size_t n, int ext)
{
    snprintf(buf, n, "ExtensionSoftwareKey#%lld", (long long)ext);
    return buf;
}

EXPORT void CIDRSLicense_EnableExtension(void *argCIDRSLicense, int eExtension, void *strKey, idrs_exception *e)
{
    obj *lic = self_of(argCIDRSLicense, e, "CIDRSLicense_EnableExtension");
    if (!lic)
        return;
    char key[64];
    if (!prop_find(lic, extension_key(key, sizeof key, eExtension)))
        arr_add_int(prop_arr(lic, "Extensions", "Extension", 1), eExtension);
    prop_set_ptr(lic, key, strKey);
}

EXPORT void CIDRSLicense_DisableExtension(void *argCIDRSLicense, int eExtension, idrs_exception *e)
{
    obj *lic = self_of(argCIDRSLicense, e, "CIDRSLicense_DisableExtension");
    if (!lic)
        return;
    char key[64];
    prop_del(lic, extension_key(key, sizeof key, eExtension));
    obj *exts = prop_arr(lic, "Extensions", "Extension", 1);
    for (unsigned i = 0; i < exts->count; i++)
        if (exts->items[i].i == eExtension) {
            ArrayInterface_RemoveAt(exts, i, 1, e);
            break;
        }
}

EXPORT int CIDRSLicense_IsExtensionEnabled(void *argCIDRSLicense, int eExtension, idrs_exception *e)
{
    obj *lic = self_of(argCIDRSLicense, e, "CIDRSLicense_IsExtensionEnabled");
    char key[64];
    return lic && prop_find(lic, extension_key(key, sizeof key, eExtension)) != NULL;
}

EXPORT unsigned CIDRSLicense_GetExtensionCount(void *argCIDRSLicense, idrs_exception *e)
{
    obj *lic = self_of(argCIDRSLicense, e, "CIDRSLicense_GetExtensionCount");
    return lic ? prop_arr(lic, "Extensions", "Extension", 1)->count : 0;
}

EXPORT int CIDRSLicense_GetExtensionAt(void *argCIDRSLicense, unsigned uiIndex, idrs_exception *e)
{
    obj *lic = self_of(argCIDRSLicense, e, "CIDRSLicense_GetExtensionAt");
    return lic ? (int)arr_int(prop_arr(lic, "Extensions", "Extension", 1), uiIndex, e, "CIDRSLicense_GetExtensionAt") : 0;
}

EXPORT int CIDRSLicense_IsNull(void *argCIDRSLicense, idrs_exception *e)
{
    obj *lic = self_of(argCIDRSLicense, e, "CIDRSLicense_IsNull");
    return lic ? *prop_str(lic, "SoftwareKey") == 0 : 1;
}
