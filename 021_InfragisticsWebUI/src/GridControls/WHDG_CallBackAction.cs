/*
 * An immutable pair of an integer callback action code and a band address string, both fixed by
 * the constructor and exposed read-only.
 */
namespace Infragistics.Web.UI.GridControls
{
    internal class WHDG_CallBackAction
    {
        private int _action;
        private string _bandAddress;

        public WHDG_CallBackAction(int action, string bandAddress)
        {
            _bandAddress = bandAddress;
            _action = action;
        }

        public int Action
        {
            get { return _action; }
        }

        public string BandAddress
        {
            get { return _bandAddress; }
        }
    }
}
