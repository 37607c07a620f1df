namespace QUAVANIA.Views.Internal.Expressions
{
    using System;

    internal class Expression
    {
    }
}
