using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;

namespace Allabex.Core.Views
{
    /// <summary>
    /// Представление прав доступа к кнопкам панели инструментов.
    /// </summary>
    public interface IAccessToolbarViewUI
    {
        void Draw(ITreeStruct<ILeaf> treeModel, int userID, string userName, string objCode, string objName);
    }
}
