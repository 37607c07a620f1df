// Client of the parameter form (FormParams.aspx): reads the value and the condition of each
// parameter field, hands them to PageFormParams.UpdateParameters and tells the list that opened the
// form.
function ParamsMessage(text) { var m = document.getElementById('paramsMessage'); if (m) m.textContent = text || ''; }

function ParamsPageId() { var m = /[?&]PageId=([^&]*)/i.exec(location.search); return m ? decodeURIComponent(m[1]) : ''; }

function ParamsUpdate() {
    var names = document.getElementById('hfParamNames').value.split(';');
    var types = document.getElementById('hfParamTypes').value.split(';');
    var ids = document.getElementById('hfParamClientIDs').value.split(';');
    var keys = [], values = [], conditions = [], ptypes = [], texts = [];
    for (var i = 0; i < ids.length; i++) {
        if (!ids[i]) continue;
        var e = document.getElementById(ids[i]);
        var value = null, text = '';
        if (e && e.hasAttribute('SelectedState')) {
            value = (e.getAttribute('links') || '').replace(/^L:/i, '') || null;
            var nameBox = document.getElementById(ids[i] + '_DictName');
            text = nameBox ? nameBox.value : '';
        } else if (e) {
            var input = /^(INPUT|SELECT|TEXTAREA)$/.test(e.tagName) ? e : e.querySelector('input, select, textarea');
            if (input) {
                value = input.type == 'checkbox' ? (input.checked ? true : null) : (input.value === '' ? null : input.value);
                text = input.tagName == 'SELECT' && input.selectedIndex >= 0 ? input.options[input.selectedIndex].text : (value == null ? '' : String(value));
            }
        }
        // A number field gives a number, as the vendor's numeric editor does (the parameter is compared as one);
        // text that is no number is not sent: the form says so, as the dictionary editors do for a wrong value.
        if (types[i] == 'NumericBox' && value !== null) {
            var number = String(value).replace(/\s/g, '').replace(',', '.');
            value = number ? Number(number) : NaN;   // all of the text: parseFloat took «1abc» for 1
            var label = document.getElementById(ids[i] + 'Label');
            if (!isFinite(value)) { ParamsMessage('Неверное значение поля "' + (label ? label.textContent : names[i]) + '": ' + text); return false; }
        }
        var condition = document.getElementById(ids[i] + '_condition') || document.querySelector('select[id$="' + names[i] + '_condition"]');
        keys.push(names[i]); values.push(value); ptypes.push(types[i] || ''); texts.push(text);
        conditions.push(condition ? condition.value : '');
    }
    var r = PageFormParams.UpdateParameters(keys, values, conditions, ptypes, texts, ParamsPageId());
    if (r.error) { ParamsMessage(r.error.Message); return false; }
    if (r.value && r.value.charAt(0) == '#') { ParamsMessage(r.value.substring(1)); return false; }
    // The values written are kept in the variant picked (s_varparam.params), which gives them back when picked again.
    if (ParamsVariant()) PageFormParams.SaveVariant(ParamsVariant());
    return true;
}

function ParamsClose(ok) {
    if (window.parent != window && window.parent.dictionaryList) window.parent.dictionaryList.EditClosed(ok);
    else window.close();
}

function BtnOK_OnClick() { if (ParamsUpdate()) ParamsClose(true); }
function BtnApply_OnClick() { if (ParamsUpdate()) ParamsMessage('Параметры записаны'); }
function BtnCancel_OnClick() { ParamsClose(false); }
// Empties the parameter fields (those of hfParamClientIDs, drawn after MainTab, not in its pane) as a variant without values does.
function BtnClear_OnClick() { ParamsFill({}); }
function Param_OnValueChange(id) { ParamsMessage(''); }
function Condition_OnValueChange() { ParamsMessage(''); }
function WTE_TextChanged() { ParamsMessage(''); }
// The variant of parameters picked (its link; 0 for none).
function ParamsVariant() { return parseInt(DictionaryControl_SVARPARAM.Links(), 10) || 0; }
// A variant picked is remembered for the form (LoadProfile reopens the form with it) and its values fill the fields.
function DictVarParam_AfterClick() {
    var variant = ParamsVariant();
    PageFormParams.SaveProfile(variant, document.getElementById('hfFormID').value, 'DictionaryControl_SVARPARAM');
    if (!variant) return;
    var r = PageFormParams.GetVariantValues(variant);
    if (r.error) { ParamsMessage(r.error.Message); return; }
    if (!r.value) return;   // a variant that holds no values yet keeps the form's, which ОК/Применить then store in it
    var values = {}, pairs = r.value.split('&');   // "name=value&..."
    for (var i = 0; i < pairs.length; i++) values[pairs[i].substring(0, pairs[i].indexOf('='))] = pairs[i].substring(pairs[i].indexOf('=') + 1);
    ParamsFill(values);
    ParamsMessage('');
}
// Fills the parameter fields with the values by parameter name; a field without a value is emptied (a box unticked).
function ParamsFill(values) {
    var names = document.getElementById('hfParamNames').value.split(';');
    var ids = document.getElementById('hfParamClientIDs').value.split(';');
    for (var i = 0; i < ids.length; i++) {
        var e = ids[i] ? document.getElementById(ids[i]) : null, value = values[names[i]] || '';
        if (!e) continue;
        if (e.hasAttribute('SelectedState')) { if (window[ids[i]].Links() != value) window[ids[i]].SetLinks(value); continue; }
        var input = /^(INPUT|SELECT|TEXTAREA)$/.test(e.tagName) ? e : e.querySelector('input, select, textarea');
        if (input && input.type == 'checkbox') input.checked = /^true$/i.test(value);
        else if (input) input.value = value;
    }
}
