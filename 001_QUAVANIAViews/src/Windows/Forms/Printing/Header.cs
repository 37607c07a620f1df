using System.Drawing.Printing;

using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Windows.Forms.Printing
{
    /// <summary>
    /// Defines the parameters used to print header area
    /// of a printed page.
    /// <seealso cref="ExtendedPrintDocument"/>
    /// <seealso cref="Footer"/>
    /// </summary>
    public class Header : HeaderFooter
    {
        /// <summary>
        /// Method <b>Header</b> is a constructor for <code>Header</code>
        /// object. 
        /// </summary>
        public Header()
        {
        }

        /// <summary>
        /// Method <b>Header</b> is a constructor for <code>Header</code>
        /// object with given left, center and
        /// right header string texts. Within given 
        /// strings it is possible to use automatically
        /// replaced patterns defining various data
        /// regarding currently printed document, see
        /// <see cref="ViewsResourceManager"/> resources for more details.
        /// </summary>
        /// <param name="left">content string for left part of the footer</param>
        /// <param name="center">content string for center part of the footer</param>
        /// <param name="right">content string for right part of the footer</param>
        public Header(string left, string center, string right) : base(left, center, right)
        {
        }
    }
}
