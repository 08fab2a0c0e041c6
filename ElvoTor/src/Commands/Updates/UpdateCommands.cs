/*
 * Command objects that save an edited entity, write a business log entry and, for most entity
 * kinds, broadcast an updated message so that listeners can refresh. Each command receives the
 * entity as its untyped parameter and casts it to the type it expects. It fetches services and the
 * current system number only when it executes. UpdateEntityCommand is the general entry point: it
 * checks the runtime type, unwraps list adapters to the entity they hold, and hands off to the
 * matching specific command. Every command here reports that it can always execute.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.Logs;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Context;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.CKeys;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using System;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Managers.Messages;

namespace ElvoTor.Commands.Updates
{
    /// <summary>
    /// Saves an electronic key, logs the change with its CLIQ identity, then announces it.
    /// </summary>
    public class UpdateElectronicKeyCommand : CmdBase
    {
        public UpdateElectronicKeyCommand()
        {
            this._CanExecuteMethod = x => true;
            this._ExecuteMethod = x =>
            {
                IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                // The general entity update runs before the key-specific update. Both casts throw
                // if the parameter is some other type.
                electronicKeysService.UpdateEntity((ElectronicKey)x);
                electronicKeysService.UpdateElectronicKey((ElectronicKey)x);
                // The log entry identifies the key by configured AA code, current system number,
                // function code, group and UID. Because it runs after saving, an exception here
                // leaves the key saved but neither logged nor announced.
                LogManager.LogBusiness(new LogBusinessUpdateElectronicKeyMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber, FCode.FromCLIQAPIFCode(((ElectronicKey)x).CLIQFCode).ToLogBusiness(),
                    ((ElectronicKey)x).CLIQGroup, ((ElectronicKey)x).CLIQUID), LanguageManager[2150], LogBusinessAction.Update));
                // Sent last, so that receivers see the key after it has been saved.
                MessageManager.Send<ElectronicKeyUpdatedMessage>
                (new ElectronicKeyUpdatedMessage((ElectronicKey)x));
            };
        }
    }

    /// <summary>
    /// Saves a mechanical key and logs it by name and marking. Unlike the electronic key, key line,
    /// cylinder and CKey commands, it sends no updated message.
    /// </summary>
    public class UpdateMechanicalKeyCommand : CmdBase
    {
        public UpdateMechanicalKeyCommand()
        {
            this._CanExecuteMethod = x => true;
            this._ExecuteMethod = x =>
            {
                // A null parameter is ignored here. The other commands do not check for null
                // before using it.
                if (x == null)
                {
                    return;
                }
                ServiceLocator.Current.GetService<IMechanicalKeyActions>().UpdateMechanicalKey((MechanicalKey)x);

                LogManager.LogBusiness(new LogBusinessUpdateManuallyKeyMessage(LogManager.GetCurrentUserInformation(), 
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                LanguageManager[2151], LogBusinessEntityType.MechanicalKey, new LogBusinessMechanicalEntityIDInformation(
                    ProgramContext.Current.System.CurrentSystem.SystemNumber, ((MechanicalKey)x).Name, ((MechanicalKey)x).Marking)));
            };
        }
    }

    /// <summary>
    /// Saves a key line, logs it with the mechanical identity (system number, name and marking),
    /// then announces the change.
    /// </summary>
    public class UpdateKeyLineCommand : CmdBase
    {
        public UpdateKeyLineCommand()
        {
            this._CanExecuteMethod = x => true;
            this._ExecuteMethod = x =>
            {
                ServiceLocator.Current.GetService<IKeyLinesService>().UpdateKeyLine((KeyLine)x);
                LogManager.LogBusiness(new LogBusinessUpdateManuallyKeyMessage(LogManager.GetCurrentUserInformation(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    LanguageManager[2152], LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(
                    ProgramContext.Current.System.CurrentSystem.SystemNumber, ((KeyLine)x).Name, 
                    ((KeyLine)x).Marking)));
                MessageManager.Send<KeyLineUpdatedMessage>
                    (new KeyLineUpdatedMessage((KeyLine)x));
            };
        }
    }

    /// <summary>
    /// Saves a cylinder, then picks the log identity by whether the cylinder is electronic.
    /// </summary>
    public class UpdateCylinderCommand : CmdBase
    {
        public UpdateCylinderCommand()
        {
            this._CanExecuteMethod = x => true;
            this._ExecuteMethod = x =>
            {
                ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder((Cylinder)x);

                // Electronic cylinders are logged with both A and B group and UID values. All
                // others are logged by name and marking. The updated message follows in either
                // case.
                if (new CylinderUtils().IsElectronic((Cylinder)x))
                {
                    LogManager.LogBusiness(new LogBusinessUpdateManuallyCylinderMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    LanguageManager[2153], LogBusinessEntityType.Cylinder, new LogBusinessCLIQEntityIDInformation(
                        ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(), ProgramContext.Current.System.CurrentSystem.SystemNumber, FCode.FromCLIQAPIFCode(((Cylinder)x).CLIQFCode).ToLogBusiness(),
                        ((Cylinder)x).CLIQGroupA,
                        ((Cylinder)x).CLIQGroupB,
                        ((Cylinder)x).CLIQUIDA,
                        ((Cylinder)x).CLIQUIDB), LogBusinessAction.Update));
                }
                else
                {
                    LogManager.LogBusiness(new LogBusinessUpdateManuallyCylinderMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    LanguageManager[2153], LogBusinessEntityType.Cylinder, new LogBusinessMechanicalEntityIDInformation(
                        ProgramContext.Current.System.CurrentSystem.SystemNumber, ((Cylinder)x).Name,
                        ((Cylinder)x).Marking)));
                }
                MessageManager.Send<CylinderUpdatedMessage>
                    (new CylinderUpdatedMessage((Cylinder)x));
            };
        }
    }

    /// <summary>
    /// Saves a CKey, logs it and announces it.
    /// </summary>
    public class UpdateCKeyCommand : CmdBase
    {
        public UpdateCKeyCommand()
        {
            this._CanExecuteMethod = x => true;
            this._ExecuteMethod = x =>
            {
                ServiceLocator.Current.GetService<ICKeysService>().UpdateCKey((CKey)x);
                LogManager.LogBusiness(new LogBusinessUpdateCKeyMessage(LogManager.GetCurrentUserInformation(),
                    new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                    ProgramContext.Current.System.CurrentSystem.SystemNumber, LogBusinessEntityFCode.CKey,
                    ((CKey)x).CLIQGroup, ((CKey)x).CLIQUID), LanguageManager[2154], LogBusinessAction.Update));
                MessageManager.Send<CKeyUpdatedMessage>
                (new CKeyUpdatedMessage((CKey)x));
            };
        }
    }

    /// <summary>
    /// General dispatcher for edits coming from views. It picks the specific update command from
    /// the runtime type of the parameter.
    /// </summary>
    public class UpdateEntityCommand : CmdBase
    {
        public UpdateEntityCommand()
        {
            this._CanExecuteMethod = x => true;
            this._ExecuteMethod = x =>
            {
                // These are separate if statements rather than else-if, so an object that matches
                // several checks runs every matching command. A type that matches none does
                // nothing at all.
                if (x is SystemData)
                {
                    new UpdateSystemCommand().Execute(x);
                }
                if (x is CKey)
                {
                    new UpdateCKeyCommand().Execute(x);
                }
                // A User is saved only while the main slot is showing the special-key user
                // list. In any other view the edit is dropped.
                if (x is User)
                {
                    // The main slot's current fragment decides whether the user is saved, so the
                    // same edit is persisted or dropped depending on what is on screen.
                    if(ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(ViewModels.Views.General.ViewModelMain.MainSlotName).CurrentFragment.FragmentType == FragmentType.CKeysUserList)
                    {
                        new UpdateUserCommand().Execute(x);
                    }
                }
                // A person whose type is neither Employee nor Visitor is not saved.
                if (x is Person)
                {
                    if (((Person)x).Type == PersonType.Employee)
                    {
                        new UpdateEmployeeCommand().Execute(x);
                    }
                    if (((Person)x).Type == PersonType.Visitor)
                    {
                        new UpdateVisitorCommand().Execute(x);
                    }
                }
                // List adapters wrap an entity together with its list status. Only the wrapped
                // cylinder is passed on, so the command's cast works and the message carries the
                // entity itself.
                if (x is CylinderListItemCylinderAdapter)
                {
                    CylinderListItemCylinderAdapter cylinderWithStatus = (CylinderListItemCylinderAdapter)x;
                    new UpdateCylinderCommand().Execute(cylinderWithStatus.UnderlyingCylinder);
                }

                // A key line shown in the key list is unwrapped in the same way before it is
                // saved.
                if(x is KeyListItemKeyLineAdapter)
                {
                    KeyListItemKeyLineAdapter keyLineWithStatus = (KeyListItemKeyLineAdapter)x;
                    new UpdateKeyLineCommand().Execute(keyLineWithStatus.UnderlyingKeyLine);
                }

                // The wrapped mechanical key is passed on, so the null check in its command
                // applies to the underlying key.
                if (x is KeyListItemMechanicalKeyAdapter)
                {
                    KeyListItemMechanicalKeyAdapter mechanicalKeyWithStatus = (KeyListItemMechanicalKeyAdapter)x;
                    new UpdateMechanicalKeyCommand().Execute(mechanicalKeyWithStatus.UnderlyingMechanicalKey);
                }

                // Key groups go through their own update command with the underlying group.
                if (x is KeyListItemKeyGroupAdapter)
                {
                    KeyListItemKeyGroupAdapter keyGroupWithStatus = (KeyListItemKeyGroupAdapter)x;
                    new UpdateKeyGroupCommand().Execute(keyGroupWithStatus.UnderlyingKeyGroup);
                }

                // Electronic keys from the key list are unwrapped and go through both saves, the
                // log entry and the message described above.
                if (x is KeyListItemElectronicKeyAdapter)
                {
                    KeyListItemElectronicKeyAdapter electronicKeyWithStatus = (KeyListItemElectronicKeyAdapter)x;
                    new UpdateElectronicKeyCommand().Execute(electronicKeyWithStatus.UnderlyingElectronicKey);
                }
            };
        }
    }
}
