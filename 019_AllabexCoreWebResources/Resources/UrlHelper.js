// Query string of the page's address: GetUrlParameter("name") gives the decoded value or null.
function GetUrlParameter(name) {
    var m = new RegExp('[?&]' + name + '=([^&#]*)', 'i').exec(window.location.search);
    return m ? decodeURIComponent(m[1].replace(/\+/g, ' ')) : null;
}
