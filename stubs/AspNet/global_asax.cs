// Stand-in for ASP.global_asax, the class that the ASP.NET build generates from Global.asax in a
// web site project. The code-behind files name it (their ApplicationInstance properties); built
// here as one assembly, they need it at compile time. Nothing calls it: at run time ASP.NET
// compiles Global.asax (Inherits="Global") into its own ASP.global_asax.
namespace ASP
{
    public class global_asax : Global
    {
    }
}
