using Allabex.Revizor.DomainControllers;

/// <summary>
/// The preparation tab reads the audit controller's members (programme, auditors, tasks) through
/// UpdController, and the names of the audit's child tables unqualified.
/// </summary>
public partial class Module_Reviz_preparation
{
    private const string T_REVIZ_SRPROG = UpdControllerBase.T_REVIZ_SRPROG;
    private const string T_REVIZ_SPERSON = "T_REVIZ_SPERSON";

    public new RevizUpdController UpdController
    {
        get { return (RevizUpdController)base.UpdController; }
    }
}
