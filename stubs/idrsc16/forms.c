/*
 * idrsc16 stand-in: a plain stand-in for the IDRS engine (idrsc16), which cannot be had here.
 * forms.c: interactive forms (job 14). An option item holds its text; a list box's selections and
 * default selections are arrays of the field's own option items, which the selection calls add to,
 * remove from and clear; a dropdown's value is its selected item's text; a radio group keeps its items
 * and marks the state of the one selected, and each of its items answers it as parent; a radio item's
 * actions are unbound per event; a JavaScript action is a form action of that type. The other form
 * calls are generated (kept and read back).
 */
#include <stdio.h>
#include "idrs.h"
#include "generated.h"

/* FormActionType, as src/Core/Enums.cs gives it */
#define ACTION_JAVASCRIPT 0

#define OPTION_ITEM "CFormFieldOptionItem"
#define RADIO_ITEM "CFormRadioButtonItem"

/* The position of item among the option items of a list box; an error if it is none of them. */
static int option_index(obj *field, void *item, idrs_exception *e, const char *fn)
{
    obj *options = prop_arr(field, "OptionItems", OPTION_ITEM, 0);
    if (!obj_ok(item)) {
        set_error(e, ERR_NULL_OBJECT, "%s: no option item is given", fn);
        return -1;
    }
    int at = arr_index(options, item);
    if (at < 0)
        set_error(e, ERR_OUT_OF_RANGE, "%s: the item is none of the field's %u option items", fn, options->count);
    return at;
}

/* Adds an option item to the selections kept under list; one that is not multi-select keeps one. */
static void select_option(void *field, void *item, const char *list, idrs_exception *e, const char *fn)
{
    obj *self = self_of(field, e, fn);
    int option = self ? option_index(self, item, e, fn) : -1;
    if (option < 0)
        return;
    obj *selected = prop_arr(self, list, OPTION_ITEM, 0);
    if (arr_index(selected, item) >= 0) {
        idrs_log(SEV_DEBUG, "%s: option %d is already selected", fn, option);
        return;
    }
    if (!prop_int(self, "MultiSelect"))
        arr_clear(selected);
    arr_add_obj(selected, item);
    idrs_log(SEV_INFO, "%s: option %d selected (%u selected)", fn, option, selected->count);
}

static void unselect_option(void *field, void *item, const char *list, idrs_exception *e, const char *fn)
{
    obj *self = self_of(field, e, fn);
    int option = self ? option_index(self, item, e, fn) : -1;
    if (option < 0)
        return;
    obj *selected = prop_arr(self, list, OPTION_ITEM, 0);
    int at = arr_index(selected, item);
    if (at < 0) {
        idrs_log(SEV_DEBUG, "%s: option %d is not selected", fn, option);
        return;
    }
    ArrayInterface_RemoveAt(selected, (unsigned)at, 1, e);
    idrs_log(SEV_INFO, "%s: option %d unselected (%u selected)", fn, option, selected->count);
}

static void reset_options(void *field, const char *list, idrs_exception *e, const char *fn)
{
    obj *self = self_of(field, e, fn);
    if (!self)
        return;
    obj *selected = prop_arr(self, list, OPTION_ITEM, 0);
    unsigned count = selected->count;
    arr_clear(selected);
    idrs_log(SEV_INFO, "%s: %u selections cleared", fn, count);
}

EXPORT void CFormListBoxField_SetSelectedItem(void *argCFormListBoxField, void *argOptionItem, idrs_exception *pargException)
{
    select_option(argCFormListBoxField, argOptionItem, "SelectedItems", pargException, "CFormListBoxField_SetSelectedItem");
}

EXPORT void CFormListBoxField_SetDefaultSelectedItem(void *argCFormListBoxField, void *argOptionItem, idrs_exception *pargException)
{
    select_option(argCFormListBoxField, argOptionItem, "DefaultSelectedItems", pargException,
                  "CFormListBoxField_SetDefaultSelectedItem");
}

EXPORT void CFormListBoxField_RemoveSelectedItem(void *argCFormListBoxField, void *argOptionItem, idrs_exception *pargException)
{
    unselect_option(argCFormListBoxField, argOptionItem, "SelectedItems", pargException, "CFormListBoxField_RemoveSelectedItem");
}

EXPORT void CFormListBoxField_RemoveDefaultSelectedItem(void *argCFormListBoxField, void *argOptionItem, idrs_exception *pargException)
{
    unselect_option(argCFormListBoxField, argOptionItem, "DefaultSelectedItems", pargException,
                    "CFormListBoxField_RemoveDefaultSelectedItem");
}

EXPORT void CFormListBoxField_ResetSelectedItems(void *argCFormListBoxField, idrs_exception *pargException)
{
    reset_options(argCFormListBoxField, "SelectedItems", pargException, "CFormListBoxField_ResetSelectedItems");
}

EXPORT void CFormListBoxField_ResetDefaultSelectedItems(void *argCFormListBoxField, idrs_exception *pargException)
{
    reset_options(argCFormListBoxField, "DefaultSelectedItems", pargException, "CFormListBoxField_ResetDefaultSelectedItems");
}

EXPORT void CFormDropdownField_SetSelectedItem(void *argCFormDropdownField, void *argOptionItem, idrs_exception *pargException)
{
    obj *self = self_of(argCFormDropdownField, pargException, "CFormDropdownField_SetSelectedItem");
    if (!self)
        return;
    prop_set_ptr(self, "SelectedItem", argOptionItem);
    prop_set_ptr(self, "Value", prop_obj(argOptionItem, "Text"));
}

/* ---- radio groups ---- */

/* The radio fields whose items were handed out, kept by address only (a released object stays, marked dead). */
static obj *radio_fields;

EXPORT void *CFormRadioButtonField_GetRadioButtonItems(void *argCFormRadioButtonField, idrs_exception *pargException)
{
    obj *self = self_of(argCFormRadioButtonField, pargException, "CFormRadioButtonField_GetRadioButtonItems");
    if (!self)
        return NULL;
    lock_engine();
    if (!radio_fields)
        radio_fields = arr_new("CFormRadioButtonField", 1);
    if (!prop_int(self, "Listed")) {
        prop_set_int(self, "Listed", 1);
        arr_add_int(radio_fields, (long long)(intptr_t)self);
    }
    unlock_engine();
    return ret_obj(prop_arr(self, "RadioButtonItems", RADIO_ITEM, 0));
}

/* An item answers the radio field among whose items it is. */
EXPORT void *CFormRadioButtonItem_GetParent(void *argCFormRadioButtonItem, idrs_exception *pargException)
{
    if (!self_of(argCFormRadioButtonItem, pargException, "CFormRadioButtonItem_GetParent"))
        return NULL;
    obj *parent = NULL;
    lock_engine();
    for (unsigned i = 0; radio_fields && i < radio_fields->count && !parent; i++) {
        obj *field = (obj *)(intptr_t)radio_fields->items[i].i;
        if (obj_ok(field) && arr_index(prop_arr(field, "RadioButtonItems", RADIO_ITEM, 0), argCFormRadioButtonItem) >= 0)
            parent = ret_obj(field);
    }
    unlock_engine();
    return parent;
}

/* Selects one item of the group (none when item is null), kept under name; state is set on that item
   and cleared on the others. */
static void select_radio(void *field, void *item, const char *name, const char *state, idrs_exception *e, const char *fn)
{
    obj *self = self_of(field, e, fn);
    if (!self)
        return;
    obj *items = prop_arr(self, "RadioButtonItems", RADIO_ITEM, 0);
    int at = item ? arr_index(items, item) : -1;
    if (item && at < 0) {
        set_error(e, ERR_OUT_OF_RANGE, "%s: the item is none of the group's %u items", fn, items->count);
        return;
    }
    if (item)
        prop_set_ptr(self, name, item);
    else
        prop_del(self, name);
    for (unsigned i = 0; i < items->count; i++)
        prop_set_int(arr_obj(items, i), state, (int)i == at);
    if (item)
        idrs_log(SEV_INFO, "%s: item %d of %u selected", fn, at, items->count);
    else
        idrs_log(SEV_INFO, "%s: no item of %u selected", fn, items->count);
}

EXPORT void CFormRadioButtonField_SetSelectedItem(void *argCFormRadioButtonField, void *objRadioButton, idrs_exception *pargException)
{
    select_radio(argCFormRadioButtonField, objRadioButton, "SelectedItem", "State", pargException,
                 "CFormRadioButtonField_SetSelectedItem");
}

EXPORT void CFormRadioButtonField_SetDefaultSelectedItem(void *argCFormRadioButtonField, void *objRadioButton, idrs_exception *pargException)
{
    select_radio(argCFormRadioButtonField, objRadioButton, "DefaultSelectedItem", "DefaultState", pargException,
                 "CFormRadioButtonField_SetDefaultSelectedItem");
}

/* The generated SetFormAction and GetFormAction keep an item's action for an event under "FormAction#<event>". */
EXPORT void CFormRadioButtonItem_UnbindFormAction(void *argCFormRadioButtonItem, int argEvent, idrs_exception *pargException)
{
    obj *self = self_of(argCFormRadioButtonItem, pargException, "CFormRadioButtonItem_UnbindFormAction");
    if (!self)
        return;
    char key[48];
    snprintf(key, sizeof key, "FormAction#%lld", (long long)argEvent);
    if (!prop_find(self, key)) {
        idrs_log(SEV_DEBUG, "CFormRadioButtonItem_UnbindFormAction: no action is bound to event %d", argEvent);
        return;
    }
    prop_del(self, key);
    idrs_log(SEV_INFO, "CFormRadioButtonItem_UnbindFormAction: the action of event %d is unbound", argEvent);
}

/* ---- JavaScript actions: form actions of the type JavaScript ---- */

EXPORT void *CFormJavaScriptAction_Create(idrs_exception *pargException)
{
    (void)pargException;
    obj *o = obj_new("CFormJavaScriptAction");
    prop_set_int(o, "FormActionType", ACTION_JAVASCRIPT);
    return o;
}
