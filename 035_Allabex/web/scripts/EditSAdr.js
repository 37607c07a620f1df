// Script of the address editor (EditSAdr, DictionaryScripts key EditSAdr): its dialog (DialogSAdr) is in
// Dictionary.js, which the page loads itself on every request, as it creates the dialog on every
// request and registers its script files on a first request only.
