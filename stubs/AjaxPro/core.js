// Stand-in for AjaxPro's client core script (AjaxPro.2.dll, not served by any registry here), written
// from the callers in this repo. Proxies call AjaxPro.invoke(url, method, parameterNames, arguments):
// the arguments after the parameters are (callback, context). With a callback the call is
// asynchronous and callback({value, error, context, request}) is called; without one the call waits
// and returns that object.
var AjaxPro = window.AjaxPro || {};

AjaxPro.ns = function (name) {
    var o = window, parts = name.split('.');
    for (var i = 0; i < parts.length; i++)
        o = o[parts[i]] || (o[parts[i]] = {});
    return o;
};

AjaxPro.reviver = function (key, value) {
    if (typeof value === 'string') {
        var m = /^\/Date\((-?\d+)\)\/$/.exec(value);
        if (m)
            return new Date(parseInt(m[1], 10));
    }
    return value;
};

AjaxPro.invoke = function (url, method, names, args) {
    var data = {};
    for (var i = 0; i < names.length; i++)
        data[names[i]] = args[i] === undefined ? null : args[i];
    var callback = args[names.length], context = args[names.length + 1];
    var async = typeof callback === 'function';
    var xhr = new XMLHttpRequest();
    var result = function () {
        var res = { value: null, error: null, context: context, request: xhr };
        try {
            var r = JSON.parse(xhr.responseText, AjaxPro.reviver);
            res.value = r.value === undefined ? null : r.value;
            res.error = r.error || null;
        } catch (e) {
            res.error = { Message: xhr.status + ' ' + xhr.statusText, Type: 'HttpError' };
        }
        return res;
    };
    xhr.open('POST', url, async);
    xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    xhr.setRequestHeader('X-AjaxPro-Method', method);
    if (async) {
        xhr.onreadystatechange = function () {
            if (xhr.readyState === 4)
                callback(result());
        };
        xhr.send(JSON.stringify(data));
        return xhr;
    }
    xhr.send(JSON.stringify(data));
    return result();
};
