// The tests reach the internal classes and constructors of the vendor parts (DBHelper, the data bindings).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Infragistics.Tests")]
