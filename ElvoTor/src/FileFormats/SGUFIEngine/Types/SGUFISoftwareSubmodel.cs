/*
 * Software submodels; Unknown is zero and the default, while None is a separate value at 1.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFISoftwareSubmodel
    {
        Unknown,
        None,
        ElvoTorMultiSystem,
        ElvoTor50,
        ElvoTor200m,
        ElvoTorPlus,
        ElvoTorPlusDemo,
        ElvoTorPlusUpg,
    }
}
