// Client of the currency-rate list (KursList.aspx): the rates of every currency on a date; a rate is
// picked for the window that opened the list (its kursPick), or written for the chosen currency and
// date (SaveParams).
var kursList = (function () {
    var selected = null;
    function message(text) { document.getElementById('kursMessage').textContent = text || ''; }
    // A cell's text; the rate's cell holds an input.
    function cellText(tr, index) {
        var cell = tr.cells[index], box = cell ? cell.querySelector('input') : null;
        return cell ? (box ? box.value : cell.textContent).trim() : '';
    }
    // Columns of the grid by their header text.
    function column(name) {
        var heads = document.querySelectorAll('table[id$="uwgKurs_main"] thead th');
        for (var i = 0; i < heads.length; i++) if (heads[i].textContent.trim() == name) return i;
        return -1;
    }
    function date() {
        var box = document.querySelector('#svalDate input') || document.getElementById('svalDate');
        return box ? box.value : '';
    }
    function select(tr) {
        var all = document.querySelectorAll('table[id$="uwgKurs_main"] tbody tr');
        for (var i = 0; i < all.length; i++) all[i].className = '';
        tr.className = 'selected';
        selected = tr;
        var s = column('Курс');
        document.getElementById('kursValue').value = s >= 0 ? cellText(tr, s) : '';
    }
    document.addEventListener('DOMContentLoaded', function () {
        var all = document.querySelectorAll('table[id$="uwgKurs_main"] tbody tr');
        for (var i = 0; i < all.length; i++) {
            all[i].addEventListener('click', function () { select(this); });
            all[i].addEventListener('dblclick', function () { select(this); kursList.Pick(); });
        }
        if (all.length > 0) select(all[0]);
    });
    return {
        SetDate: function () {
            var m = /[?&]PageId=([^&]*)/i.exec(location.search);
            var r = KursList.SetFilter(m ? decodeURIComponent(m[1]) : '', date());
            if (r.error) message(r.error.Message); else location.href = location.href;
        },
        Save: function () {
            if (!selected) { message('Выберите валюту'); return; }
            var r = KursList.SaveParams(selected.getAttribute('data-link') || '', date(), '',
                document.getElementById('kursValue').value.replace(/\s/g, ''));
            if (r.error) message(r.error.Message); else location.href = location.href;
        },
        Pick: function () {
            if (!selected) { message('Выберите валюту'); return; }
            var rate = document.getElementById('kursValue').value;
            var caller = window.opener || (window.parent != window ? window.parent : null);
            if (caller && caller.kursPick) caller.kursPick(selected.getAttribute('data-link'), rate);
            else message('Выбран курс ' + rate);
        }
    };
}());
