// Client of the financing list (DamagesFinancingList, DictionaryScripts key FinanceList); the export
// call stays in the page, which gives it its PageID.
// The filter (period, status, financed only) is stored by SetFilter; the postback then
// reads the list with it.
function FinanceList_ChangeDate() {
    FinanceList.SetFilter(document.getElementById('prdFinancDBEgin_input').value, document.getElementById('prdFinancDEnd_input').value,
        document.getElementById('chkFinOnly').checked, document.getElementById('cmbStatus').value);
    document.forms[0].submit();
    return false;
}
function evFinanceList_ChangeDate() { return FinanceList_ChangeDate(); }
function uwgDamagesFinancingDblClick() { }
function BeforeRowDelete() { return false; }
