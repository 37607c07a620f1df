using System.Drawing;


namespace QUAVANIA.Views.Windows.Forms.Printing
{
    /// <summary>
    /// Defines the parameters used to print footer area
    /// of a printed page.
    /// <seealso cref="ExtendedPrintDocument"/>
    /// <seealso cref="Header"/>
    /// </summary>
    public class Footer : HeaderFooter
    {
        /// <summary>
        /// Method <b>Footer</b> is a constructor for <code>Footer</code>
        /// object. 
        /// </summary>
        public Footer()
        {
            // Footers anchor their text to the bottom of the given bounds; Header keeps the
            // field's default of Near, so its text sits at the top.
            LineAlignment = StringAlignment.Far;
        }

        /// <summary>
        /// Method <b>Footer</b> is a constructor for <code>Footer</code>
        /// object with given left, center and
        /// right footer string texts. Within given 
        /// strings it is possible to use automatically
        /// replaced patterns defining various data
        /// regarding currently printed document, see
        /// <see cref="ViewsResourceManager"/> resources for more details.
        /// </summary>
        /// <param name="left">content string for left part of the footer</param>
        /// <param name="center">content string for center part of the footer</param>
        /// <param name="right">content string for right part of the footer</param>
        public Footer(string left, string center, string right) : base(left, center, right)
        {
            // The base constructor sets texts, fonts and height but not alignment, so this
            // overload must also set Far.
            LineAlignment = StringAlignment.Far;
        }
    }
}
