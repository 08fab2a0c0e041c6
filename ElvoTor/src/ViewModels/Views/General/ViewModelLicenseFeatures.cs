using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Shows which features the installed licence grants.
    /// </summary>
    public class ViewModelLicenseFeatures : ViewModelBase
    {
        public bool CLMLicensed { get; private set; }
        public bool MultiSystemLicensed { get; private set; }
        public bool ApproverCKeyLicensed { get; private set; }
        public bool ForeignSystemsManagementLicensed { get; private set; }
        public bool ImportExportLicensed { get; private set; }
        public bool ImportPlusCLIQLicensed { get; private set; }
        public bool DealerVersionLicensed { get; private set; }
        public bool RemoteLicensed { get; private set; }

        public override void DeferredConstructor()
        {
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            CLMLicensed = licenseManager.IsCLMLicensed();
            MultiSystemLicensed = licenseManager.IsMultiSystemLicensed();
            ApproverCKeyLicensed = licenseManager.IsApproverCKeyLicensed();
            ForeignSystemsManagementLicensed = licenseManager.IsForeignSystemsManagementLicensed();
            ImportExportLicensed = licenseManager.IsImportExportLicensed();
            ImportPlusCLIQLicensed = licenseManager.IsImportPlusCLIQLicensed();
            DealerVersionLicensed = licenseManager.IsDealerVersionLicensed();
            RemoteLicensed = licenseManager.IsRemoteLicensed();
            CloseVisible = true;
        }
    }
}
