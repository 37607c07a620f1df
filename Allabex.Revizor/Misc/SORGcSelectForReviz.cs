using System;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Выбор организаций, проводящих ревизию вместе (совместная ревизия): ревизия и организация
    /// пользователя, которая в нее входит всегда
    /// </summary>
    [Serializable]
    public class SORGcSelectForReviz
    {
        public SORGcSelectForReviz(int reviz, int org)
        {
            Reviz = reviz;
            Org = org;
        }

        public int Reviz { get; private set; }

        public int Org { get; private set; }
    }
}
