/*
 * Declares what a view of object access rights must offer: accepting access options and drawing a
 * tree for one user.
 */
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление прав доступа к объектам.
    /// </summary>
    public interface IAccessObjViewUI
    {
        void Configure(AccessOptions options);
        /// <summary>
        /// Receives the tree model together with both the user's ID and name.
        /// </summary>
        void Draw(ITreeStruct<ILeaf> treeModel, int userID, string userName);
    }
}
