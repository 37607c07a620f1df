/*
 * Code-behind for the not-found page; its load handler does nothing.
 */
using System;
using Allabex.Core;

public partial class NotFound : System.Web.UI.Page 
{
    
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
