/*
 * Software models that may write SGUFI files; Unknown is zero and therefore the default, which
 * keeps it distinct from None at 1.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFISoftwareModel
    {
        Unknown,
        None,
        CLIQFactory,
        CLIQPlanner,
        SuperLock,
        PlannerElite,
        KeyBank,
        ElvoTor,
        DPlus,
        CLIQPlannerZENMETORClient,
        CLIQPlannerZENMETORCentral,
        DPlusUSA
    }
}
