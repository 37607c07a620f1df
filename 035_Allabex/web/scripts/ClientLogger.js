// Client error log of the pages (DictionaryScripts key ClientLogger): ClientLogger.axd, where it would
// send the errors, has no handler in this site, so it holds none.
