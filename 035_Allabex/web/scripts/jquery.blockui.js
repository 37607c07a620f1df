// The progress block of the pages (DictionaryScripts key ProgressBlock, the jQuery BlockUI plug-in): no
// page script of this repository calls it and no registry here serves it, so it holds none.
