using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The cylinder context menu's audit trail switch, through the cylinder actions it calls: the
    // switch card answers by parameter and the job is planned on the cylinder's electronic side.
    [Collection("ServiceLocator")] // the program's service registry and context are shared and not thread-safe
    public class CylinderContextMenuTests
    {
        // A C-key barred from side B of an ME cylinder plans no switch there, and is told so.
        [Fact]
        public void ASwitchOnASideBCylinderIsCheckedAgainstTheCKeysSideBAccess()
        {
            ProgramContextAuthentication authentication = ProgramContext.Current.Authentication;
            CKey key = authentication.AuthenticatedCKey;
            Accesses accesses = authentication.CKeyAccesses;
            using (var services = PersonAndKeyScreensTests.Services(out Fake<IMessageDialogManager> dialogs, out _))
            {
                services.Undo(() => { authentication.AuthenticatedCKey = key; authentication.CKeyAccesses = accesses; });
                var cKeyAccesses = new Accesses();
                cKeyAccesses.SetAccess(3, new AccessTypes(AccessType.NormalCKeyON, AccessType.CKeyOFF));
                authentication.CKeyAccesses = cKeyAccesses;
                authentication.AuthenticatedCKey = new CKey { IDSystem = 1, ID = 4, Type = CKeyType.Normal };
                var cylinder = new Cylinder { IDSystem = 1, ID = 7, Type = CylinderType.ME, AccessesIndex = 3,
                    ProgrammedModeB = CLIQAPIProgrammingMode.Functional, CLIQGroupB = 10, CLIQUIDB = 20 };
                var parameters = services.Fake<IParameterManager>();
                parameters.On["ExistsParameter"] = a => true;
                parameters.On["GetParameter"] = a => new SwitchAuditTrailParameter(true, true, cylinder);
                services.Fake<IViewManager>();
                services.Fake<ICylinderJobsService>();
                services.Fake<ICylindersService>();
                services.Fake<IConfigurationService>().Answer = c => new ElvoTor.CLIQ.CLIQObjects.AACode();
                var jobs = services.Fake<IJobActions>();

                var actions = new CylinderActions();
                try { actions.ShowSwitchAuditTrailCard(cylinder); }
                catch (System.IO.FileNotFoundException e) when (e.FileName.StartsWith("PresentationFramework")) { actions.ShowSwitchAuditTrailCard(cylinder); } // Mono has no WPF: the first view type fails to load once
                Assert.Empty(jobs.Calls);
                Assert.Equal(nameof(IMessageDialogManager.ShowInformation), Assert.Single(dialogs.Calls).MethodName);
            }
        }
    }
}
