// Stand-in for Profile_Ex, the profile class ASP.NET generates for the site from web.config's
// <profile> section (the original site's build output, not in the repo); the pages only cast
// Context.Profile to it.
using System.Web.Profile;

public class Profile_Ex : ProfileBase
{
}
