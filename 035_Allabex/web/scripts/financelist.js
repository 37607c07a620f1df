// Script of the financing list (DamagesFinancingList, DictionaryScripts key FinanceList): the page's
// functions are in its markup, since the page posts itself back and registers its script files on a
// first request only.
