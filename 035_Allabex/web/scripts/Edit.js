// Common script of the record editors (DictionaryScripts key Edit; EditSNar and EditSAdr load it):
// their dialog is DictionaryDialog of Dictionary.js, which the pages load themselves, so it holds none.
