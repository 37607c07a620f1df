// Script of the regions map (Module_Maps, DictionaryScripts key Maps): the page's functions are in its
// markup, since the page posts itself back and registers its script files on a first request only.
