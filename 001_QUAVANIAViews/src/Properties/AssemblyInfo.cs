using System.Runtime.CompilerServices;

// The tests reach the internal expression and scheduling classes.
[assembly: InternalsVisibleTo("QUAVANIA.Views.Tests")]
