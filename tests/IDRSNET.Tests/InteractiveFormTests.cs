/*
 * Checks interactive forms built through the glue classes and read back through page metadata. The
 * first test attaches an empty form to the metadata first and only then sets its style and adds
 * its fields, so the reads through metadata.GetInteractiveForm show that later changes to the form
 * are seen there. Fields go in as plain CFormField pointers and are read back by wrapping the same
 * pointer in the matching WG field type. The second test checks that selections accept only items
 * that belong to the field.
 */
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class InteractiveFormTests
    {
        [Fact]
        public void PageFormKeepsFieldsSelectionsAndActions()
        {
            using WGPageMetadata metadata = new WGPageMetadata();
            metadata.Create();
            using CPageInteractiveForm newForm = new CPageInteractiveForm(new WGPageInteractiveForm().Create(), true);
            metadata.SetInteractiveForm(newForm);
            using WGFormFieldStyle style = new WGFormFieldStyle();
            style.Create();
            style.SetTextColor(new CIDRSColor { Red = 200, Green = 10, Blue = 0 });
            style.SetBorderWidth(2);
            // The style is set after the form is attached to the metadata, and it is still read
            // back from the metadata below.
            newForm.m_wgInstance.SetDefaultFieldStyle(new CFormFieldStyle(style.GetPointer()));

            using WGFormTextField text = new WGFormTextField();
            text.Create();
            text.SetValue("Ada");
            using WGFormCheckboxField checkbox = new WGFormCheckboxField();
            checkbox.Create();
            checkbox.SetValue(true);

            using WGFormRadioButtonField radio = new WGFormRadioButtonField();
            radio.Create();
            CIDRSObjArray<CFormRadioButtonItem> buttons = radio.GetRadioButtonItems();
            foreach (string name in new[] { "Yes", "No" })
            {
                CFormRadioButtonItem button = new CFormRadioButtonItem(new WGFormRadioButtonItem().Create(), true);
                button.m_wgInstance.SetName(name);
                buttons.Add(button);
            }
            // Selecting the second button gives it state true and the first button false. Both
            // items report the radio field as their parent once they are in its array.
            radio.SetSelectedItem(buttons[1]);
            using WGFormJavaScriptAction script = new WGFormJavaScriptAction();
            script.Create();
            script.SetScript("app.alert('yes');");
            // The same script is bound to MouseDown and MouseUp, and then only MouseDown is
            // unbound, so only MouseUp keeps an action.
            buttons[0].m_wgInstance.SetFormAction(FormFieldEventType.MouseDown, new CFormAction(script.GetPointer()));
            buttons[0].m_wgInstance.SetFormAction(FormFieldEventType.MouseUp, new CFormAction(script.GetPointer()));
            buttons[0].m_wgInstance.UnbindFormAction(FormFieldEventType.MouseDown);

            using WGFormListBoxField list = new WGFormListBoxField();
            list.Create();
            // With multiple selection on, each SetSelectedItem adds to the selection instead of
            // replacing it.
            list.SetMultiSelect(true);
            CIDRSObjArray<CFormFieldOptionItem> options = list.GetOptionItems();
            foreach (string colour in new[] { "red", "green", "blue" })
                options.Add(Option(colour));
            list.SetSelectedItem(options[0]);
            list.SetSelectedItem(options[2]);
            list.SetSelectedItem(options[1]);
            // Red, blue and green are selected in that order. Removing red leaves blue then green,
            // which is the order of selection and not the order of the options.
            list.RemoveSelectedItem(options[0]);

            CIDRSObjArray<CFormField> fields = newForm.m_wgInstance.GetFormFields();
            // Fields go in as base CFormField wrappers, and the order here is the order in which
            // they are read back.
            foreach (IntPtr field in new[] { text.GetPointer(), checkbox.GetPointer(), radio.GetPointer(), list.GetPointer() })
                fields.Add(new CFormField(field));

            using CPageInteractiveForm form = metadata.GetInteractiveForm();
            using CFormFieldStyle readStyle = form.m_wgInstance.GetDefaultFieldStyle();
            Assert.Equal(200, readStyle.m_wgInstance.GetTextColor().Red);
            Assert.Equal(2, readStyle.m_wgInstance.GetBorderWidth());
            CIDRSObjArray<CFormField> read = form.m_wgInstance.GetFormFields();
            Assert.Equal(4, read.Count);
            // Wrapping the stored pointer in the matching glue type gives back the field's own
            // value.
            Assert.Equal("Ada", new WGFormTextField(read[0].GetPointer()).GetValue());
            Assert.True(new WGFormCheckboxField(read[1].GetPointer()).GetValue());

            CIDRSObjArray<CFormRadioButtonItem> items = new WGFormRadioButtonField(read[2].GetPointer()).GetRadioButtonItems();
            Assert.Equal(2, items.Count);
            Assert.Equal("No", items[1].m_wgInstance.GetName());
            Assert.Equal(new[] { false, true }, new[] { items[0].m_wgInstance.GetState(), items[1].m_wgInstance.GetState() });
            Assert.Equal(new[] { radio.GetPointer(), radio.GetPointer() },
                new[] { items[0].m_wgInstance.GetParent().GetPointer(), items[1].m_wgInstance.GetParent().GetPointer() });
            using CFormAction action = items[0].m_wgInstance.GetFormAction(FormFieldEventType.MouseUp);
            Assert.Equal(FormActionType.JavaScript, action.m_wgInstance.GetFormActionType());
            Assert.Equal("app.alert('yes');", new WGFormJavaScriptAction(action.GetPointer()).GetScript());
            // MouseDown was unbound, so no action is returned for it.
            Assert.Null(items[0].m_wgInstance.GetFormAction(FormFieldEventType.MouseDown));

            WGFormListBoxField box = new WGFormListBoxField(read[3].GetPointer());
            CIDRSObjArray<CFormFieldOptionItem> all = box.GetOptionItems();
            Assert.Equal(new[] { "red", "green", "blue" }, new[] { all[0].m_wgInstance.GetText(), all[1].m_wgInstance.GetText(), all[2].m_wgInstance.GetText() });
            CIDRSObjArray<CFormFieldOptionItem> selected = box.GetSelectedItems();
            Assert.Equal(2, selected.Count);
            // The selected items are the same objects as options[2] and options[1], compared by
            // pointer.
            Assert.Equal(new[] { options[2].GetPointer(), options[1].GetPointer() }, new[] { selected[0].GetPointer(), selected[1].GetPointer() });
            Assert.Equal("blue", selected[0].m_wgInstance.GetText());
            // A new option whose text is not in the list is not one of its items, so removing it
            // raises.
            Assert.Throws<CIDRSException>(() => box.RemoveSelectedItem(Option("black")));
        }

        [Fact]
        public void SelectionsTakeOnlyTheFieldsOwnItems()
        {
            using WGFormListBoxField list = new WGFormListBoxField();
            list.Create();
            CIDRSObjArray<CFormFieldOptionItem> options = list.GetOptionItems();
            options.Add(Option("red"));
            options.Add(Option("green"));
            list.SetSelectedItem(options[0]);
            list.SetSelectedItem(options[1]);
            // Without multiple selection, a second SetSelectedItem replaces the first, leaving
            // only green.
            Assert.Equal(options[1].GetPointer(), list.GetSelectedItems()[0].GetPointer());
            Assert.Equal(1, list.GetSelectedItems().Count);
            list.SetDefaultSelectedItem(options[0]);
            // Reset clears the selection to none, while the default selection keeps its one item.
            list.ResetSelectedItems();
            Assert.Equal(0, list.GetSelectedItems().Count);
            Assert.Equal(1, list.GetDefaultSelectedItems().Count);
            // A new option with the same text as an existing one is a different item, so selecting
            // it raises.
            Assert.Throws<CIDRSException>(() => list.SetSelectedItem(Option("red")));

            using WGFormRadioButtonField radio = new WGFormRadioButtonField();
            radio.Create();
            using CFormRadioButtonItem stray = new CFormRadioButtonItem(new WGFormRadioButtonItem().Create(), true);
            // An item that was never added to the field's own array is refused: the field keeps no
            // selection and the item gets no parent.
            Assert.Throws<CIDRSException>(() => radio.SetSelectedItem(stray));
            Assert.Null(radio.GetSelectedItem());
            Assert.Null(stray.m_wgInstance.GetParent());

            using WGFormDropdownField dropdown = new WGFormDropdownField();
            dropdown.Create();
            dropdown.GetOptionItems().Add(Option("yes"));
            dropdown.SetSelectedItem(dropdown.GetOptionItems()[0]);
            // Selecting an option sets the dropdown's value to that option's text.
            Assert.Equal("yes", dropdown.GetValue());
        }

        /// <summary>An option item of a list or dropdown, made through its glue.</summary>
        private static CFormFieldOptionItem Option(string text)
        {
            // Each call makes a new item, so two calls with the same text give two distinct items.
            return new CFormFieldOptionItem(new WGFormFieldOptionItem().Create(text), true);
        }
    }
}
