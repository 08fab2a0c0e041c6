using System;
using System.Collections.ObjectModel;
using System.Transactions;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Database.Interfaces;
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
    // The new cylinder's and the cylinder card's saves go through the same actions.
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

        // A cylinder whose save fails is neither announced as created nor as saved from its card:
        // each tells of the error.
        [Fact]
        public void ACylinderWhoseSaveFailsIsShownAsNotCreatedAndNotUpdated()
        {
            using (var services = PersonAndKeyScreensTests.Services(out Fake<IMessageDialogManager> dialogs, out _))
            {
                services.Fake<IDatabaseManager>().Answer = c => new TransactionScope();
                var cylinders = services.Fake<ICylindersService>();
                cylinders.On["GetUngroupedCylinders"] = a => new ObservableCollection<Cylinder>();
                cylinders.On["GetCylindersBySystem"] = a => new ObservableCollection<Cylinder>();
                cylinders.On["WasCylinderAssignedToCylinderGroup"] = a => true;
                cylinders.On["UpdateCylinder"] = a => throw new InvalidOperationException(); // the database is gone
                services.Fake<ICylinderGroupsService>();
                services.Fake<ISystemCountersService>();
                services.Fake<IProgressViewActions>();
                services.Fake<IEventActions>();

                new CylinderActions().CreateCylinder(new Cylinder { Name = "Door" }, null);
                Assert.Equal(nameof(IMessageDialogManager.ShowError), Assert.Single(dialogs.Calls).MethodName);
                Assert.EndsWith(LanguageTags.Tag_Cylinders_Create_Error, (string)dialogs.Calls[0].Args[0]);

                new CylinderActions().UpdateCylinder(new Cylinder { IDSystem = 1, ID = 7 }, false, false);
                Assert.EndsWith(LanguageTags.Tag_Cylinders_Update_Error, (string)dialogs.Calls[1].Args[0]);
            }
        }
    }
}
