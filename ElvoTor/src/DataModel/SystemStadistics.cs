/*
 * Computes live statistics for the system currently selected in ProgramContext: counts of
 * cylinders, keys, employees, visitors and remote PDs. Each property resolves a service through
 * ServiceLocator when it is read. It fetches that system's entities by CurrentSystem.ID, copies
 * them into a list with ToList, and counts either all of them or those matching a status, cylinder
 * type, key device type or C-key type. Nothing is cached, so every read queries the service again.
 * The instance's own ID is not used by any count. CurrentSystem must be set and the services
 * registered before any property is read. TotalNumberOfKeys is the one property built from other
 * properties rather than from its own service call.
 */
using System;
using System.Linq;

using ElvoTor.DataModel.Base;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Context;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// The class holds no fields of its own. Every value comes from the current program context at
    /// read time, so two instances read at the same moment report the same numbers.
    /// </summary>
    public class SystemStadistics : SystemIndexedEntity<int>
    {

        /// <summary>
        /// Nothing is initialised here because every count is computed when it is read. An instance
        /// can therefore be created before a system is selected, provided no property is read until
        /// one is.
        /// </summary>
        public SystemStadistics()
        {
        }
        /// <summary>
        /// Calculated Number of installed cylinder
        /// </summary>
        public int NumberOfInstalledCylinders
        {
            get
            {
                // Fetches the current system's cylinders, copies them to a list so FindAll can be
                // used, and counts those whose Status is exactly Installed. For example, statuses
                // Installed, Installed, InStock give 2.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CylinderStatus.Installed).Count;
            }
        }

        /// <summary>
        /// Calculated Number of cylinder in stock
        /// </summary>
        public int NumberOfStockCylinders
        {
            get
            {
                // The same query as the installed count, filtered on InStock. The four status
                // counts add up to TotalNumberOfCylinders only when every cylinder has one of
                // those four statuses.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CylinderStatus.InStock).Count;
            }
        }

        /// <summary>
        /// Calculated Number of planned cylinders
        /// </summary>
        public int NumberOfPlannedCylinders
        {
            get
            {
                // Counts cylinders whose Status is Planned, using a fresh service call independent
                // of the other status counts.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CylinderStatus.Planned).Count;
            }
        }

        /// <summary>
        /// Calculated Number of broken cylinders
        /// </summary>
        public int NumberOfBrokenCylinders
        {
            get
            {
                // Counts cylinders whose Status is Broken.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CylinderStatus.Broken).Count;
            }
        }

        /// <summary>
        /// Calculated Number of single mechanical cylinders
        /// </summary>
        public int NumberOfSingleMechanicalCylinders
        {
            get
            {
                // Two type values, M_ and _M, are folded into one single-mechanical count. For
                // example, types M_, _M and MM give 2, and the MM cylinder is counted under the
                // double-mechanical count instead.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => (c.Type == CylinderType.M_ || c.Type == CylinderType._M)).Count;
            }
        }

        /// <summary>
        /// Calculated Number of single electronic cylinders
        /// </summary>
        public int NumberOfSingleElectronicCylinders
        {
            get
            {
                // Counts E_ and _E together as single electronic. Mixed types such as EM are
                // excluded and counted separately.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => (c.Type == CylinderType.E_ || c.Type == CylinderType._E)).Count;
            }
        }

        /// <summary>
        /// Calculated Number of double electronic cylinders
        /// </summary>
        public int NumberOfDoubleElectronicCylinders
        {
            get
            {
                // Only EE matches, so the mixed types EM and ME never count as double electronic.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => (c.Type == CylinderType.EE)).Count;
            }
        }

        /// <summary>
        /// Calculated Number of double mechanical cylinders
        /// </summary>
        public int NumberOfDoubleMechanicalCylinders
        {
            get
            {
                // Only MM matches here. The one-sided M_ and _M are counted as single mechanical.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => (c.Type == CylinderType.MM)).Count;
            }
        }

        /// <summary>
        /// Calculated Number of double electronic/mechanical cylinders
        /// </summary>
        public int NumberOfDoubleElectronicMechanicalCylinders
        {
            get
            {
                // Both orderings, EM and ME, count as one mixed category. For example, EM, ME and
                // EE give 2.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => (c.Type == CylinderType.EM || c.Type == CylinderType.ME)).Count;
            }
        }

        /// <summary>
        /// Calculated total number of cylinders
        /// </summary>
        public int TotalNumberOfCylinders
        {
            get
            {
                // Counts every cylinder the service returns for the current system, with no status
                // or type filter. It therefore includes cylinders whose type or status none of the
                // filtered counts match.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>().GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).Count;
            }
        }


        /// <summary>
        /// Calculated Number of handed out keys
        /// </summary>
        public int NumberOfHandedOutKeys
        {
            get
            {
                // Adds two separate queries: electronic keys with KeyStatus.HandedOut and C-keys
                // with CKeyStatus.HandedOut. The two kinds use different status enums, so each is
                // filtered on its own. Mechanical keys are not part of this or any other status
                // count. For example, 3 electronic keys and 2 C-keys handed out give 5.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == KeyStatus.HandedOut).Count +
                        (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CKeyStatus.HandedOut).Count);
            }
        }


        /// <summary>
        /// Calculated Number of keys in stock
        /// </summary>
        public int NumberOfStockKeys
        {
            get
            {
                // Sums electronic keys and C-keys that are in stock, using the same two-service
                // pattern as the handed-out count.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == KeyStatus.InStock).Count +
                        (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CKeyStatus.InStock).Count);
            }
        }

        /// <summary>
        /// Calculated Number of planned keys
        /// </summary>
        public int NumberOfPlannedKeys
        {
            get
            {
                // Sums planned electronic keys and planned C-keys.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == KeyStatus.Planned).Count +
                        (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CKeyStatus.Planned).Count);
            }
        }
        /// <summary>
        /// Calculated Number of broken keys
        /// </summary>
        public int NumberOfBrokenKeys
        {
            get
            {
                // Sums broken electronic keys and broken C-keys.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == KeyStatus.Broken).Count +
                        (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CKeyStatus.Broken).Count);
            }
        }

        /// <summary>
        /// Calculated Number of lost keys
        /// </summary>
        public int NumberOfLostKeys
        {
            get
            {
                // Sums lost electronic keys and lost C-keys. Like the other key status counts, it
                // makes two service calls per read.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == KeyStatus.Lost).Count +
                        (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Status == CKeyStatus.Lost).Count);
            }
        }

        /// <summary>
        /// Calculated Number of mechanical keys
        /// </summary>
        public int NumberOfMechanicalKeys
        {
            get
            {
                // Counts all mechanical keys of the current system without any filter. They appear
                // only here and in TotalNumberOfKeys, not in the status counts above.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().GetMechanicalKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).Count);
            }
        }

        /// <summary>
        /// Calculated Number of normal keys
        /// </summary>
        public int NumberOfNormalKeys
        {
            get
            {
                // Electronic keys are split by DeviceType rather than by status. This counts those
                // whose DeviceType is NormalKey.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.DeviceType == KeyDeviceType.NormalKey).Count);
            }
        }
        /// <summary>
        /// Calculated Number of quartz keys
        /// </summary>
        public int NumberOfQuartzKeys
        {
            get
            {
                // Counts electronic keys whose DeviceType is QuartzKey.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.DeviceType == KeyDeviceType.QuartzKey).Count);
            }
        }

        /// <summary>
        /// Calculated Number of dynamic keys
        /// </summary>
        public int NumberOfDynamicKeys
        {
            get
            {
                // Counts electronic keys whose DeviceType is DynamicKey.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IElectronicKeysService>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.DeviceType == KeyDeviceType.DynamicKey).Count);
            }
        }
        /// <summary>
        /// Calculated Number of normal C-keys
        /// </summary>
        public int NumberOfNormalCKeys
        {
            get
            {
                // C-keys are split by their Type field. This counts those of type Normal.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Type == CKeyType.Normal).Count);
            }
        }

        /// <summary>
        /// Calculated Number of master C-keys
        /// </summary>
        public int NumberOfMasterCKeys
        {
            get
            {
                // Counts C-keys of type Master.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Type == CKeyType.Master).Count);
            }
        }
        /// <summary>
        /// Calculated Number of sub-master C-keys
        /// </summary>
        public int NumberOfSubMasterCKeys
        {
            get
            {
                // Counts C-keys of type SubMaster.
                return ((ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>().GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).FindAll(c => c.Type == CKeyType.SubMaster).Count);
            }
        }
        /// <summary>
        /// Calculated total number of all keys
        /// </summary>
        public int TotalNumberOfKeys
        {
            get
            {
                // Sums the seven type-based counts rather than the raw collections. An electronic
                // key is included only if its DeviceType is one of the three listed, and a C-key
                // only if its Type is one of the three listed. For example, 4 mechanical + 2
                // normal + 1 quartz + 0 dynamic + 3 normal C + 1 master C + 0 sub-master C gives
                // 11. Reading this property triggers seven separate service fetches.
                return NumberOfMechanicalKeys + NumberOfNormalKeys + NumberOfQuartzKeys + NumberOfDynamicKeys + NumberOfNormalCKeys + NumberOfMasterCKeys + NumberOfSubMasterCKeys;
            }
        }


        /// <summary>
        /// Calculated Number of employees
        /// </summary>
        public int NumberOfEmployees
        {
            get
            {
                // Counts every employee the service returns for the current system, with no
                // filter.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IEmployeesService>().GetEmployeesBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).Count;
            }
        }
        /// <summary>
        /// Calculated Number of visitors
        /// </summary>
        public int NumberOfVisitors
        {
            get
            {
                // Counts every visitor returned for the current system.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IVisitorsService>().GetVisitorsBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).Count;
            }
        }
        /// <summary>
        /// Calculated Number of RemotePD
        /// </summary>
        public int NumberOfRemotePDs
        {
            get
            {
                // Counts every remote PD returned for the current system. Like the employee and
                // visitor counts, it makes one unfiltered service call per read.
                return (ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IRemotePDsService>().GetRemotePDsBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList()).Count;
            }
        }
    }
}
