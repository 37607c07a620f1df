// Client of the address editor (EditSAdr.aspx, DictionaryScripts key EditSAdr): each level of the
// KLADR classifier is picked among the entries of the level above (the page's
// *_BeforeCallDictionary methods limit the field's list).
function DialogSAdr(pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
}
DialogSAdr.prototype = Object.create(DictionaryDialog.prototype);
DialogSAdr.prototype.Link = function (id) {
    var control = window[id];
    var links = control ? control.Links() : '';
    return links ? parseInt(links.split(';')[0], 10) : 0;
};
// The levels above each field, in the order of its page method's arguments.
DialogSAdr.prototype.Parents = {
    dictRegion: ['dictOKSM'], dictRayon: ['dictRegion'], dictCity: ['dictRayon', 'dictRegion'],
    dictNPunkt: ['dictCity', 'dictRayon'], dictStreet: ['dictRegion', 'dictNPunkt', 'dictCity'], dictIndex: ['dictStreet', 'dictNPunkt']
};
DialogSAdr.prototype.Before = function (id) {
    var args = [];
    var parents = this.Parents[id] || [];
    for (var i = 0; i < parents.length; i++) args.push(this.Link(parents[i]));
    args.push(this.pageId);
    var method = this.ajax[id + '_BeforeCallDictionary'];
    if (method) {
        var r = method.apply(this.ajax, args);
        if (r.error) { this.Message(r.error.Message); return false; }
    }
    return true;
};
DialogSAdr.prototype.dict_Changed = function () { this.Message(''); };
DialogSAdr.prototype.ADDTEXT_OnAfterChange = function () { };
DialogSAdr.prototype.dictRegion_OnClick = DialogSAdr.prototype.dictRayon_OnClick = DialogSAdr.prototype.dictCity_OnClick =
    DialogSAdr.prototype.dictNPunkt_OnClick = DialogSAdr.prototype.dictStreet_OnClick = DialogSAdr.prototype.dictIndex_OnClick = function () { };
