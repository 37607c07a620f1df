using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Редактирование ревизии в окне ревизии (Edit) и на общей вкладке (Common, RevizCommon):
    /// план новой ревизии, вкладки и таблицы по доступу, программа ревизии и ее период,
    /// условия справочников, ревизоры документа, периоды участия ревизоров.
    /// </summary>
    public partial class RevizUpdController
    {
        /// <summary>
        /// План, из которого создается ревизия (0 - нет): новая ревизия включается в него
        /// </summary>
        public int LinkPlanReviz { get; set; }

        /// <summary>
        /// Сохраняет ревизию и заканчивает ее редактирование: окно ревизии, открытое снова,
        /// читает свою ревизию заново
        /// </summary>
        public override bool Save()
        {
            if (!Apply())
            {
                return false;
            }
            Cancel();
            return true;
        }
    }
}
