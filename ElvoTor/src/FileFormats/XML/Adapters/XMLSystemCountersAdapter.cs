using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML.Adapters
{
    public class XMLSystemCountersAdapter : XMLAdapterBase
    {
        public XMLSystemCountersAdapter(XMLAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Writes the counter row for a newly imported system. Every "next" value is one past the
        /// highest ID the import used, or a fixed start where the file supplies no such entities.
        /// </summary>
        public void Save()
        {
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 0);

            SystemCounters systemCounters = new SystemCounters();
            systemCounters.IDSystem = AdapterContext.IDSystem;
            systemCounters.NextIDKeyLine = AdapterContext.MaxIDKeyLineUsed + 1;
            systemCounters.NextIDMechanicalKey = AdapterContext.MaxIDMechanicalKeyUsed + 1;
            systemCounters.NextIDCylinderGroup = 1;//All CylinderGroups in the XML have to be considered as imported, so, the most correct IDCylinderGroup to start is the firtst one
            systemCounters.NextIDCylinder = AdapterContext.MaxIDCylinderUsed + 1;
            systemCounters.NextIDElectronicKey = AdapterContext.MaxIDElectronicKeyUsed + 1;
            systemCounters.NextIDCKey = AdapterContext.MaxIDCKeyUsed + 1;
            systemCounters.NextIDHandOut = 2;//HandOuts/HandIns of 'No one' can be managed as HandOuts/HandIns generated not coming from the XML
            systemCounters.NextIDHandIn = 1;//HandOuts/HandIns of 'No one' can be managed as HandOuts/HandIns generated not coming from the XML
            systemCounters.NextIDJob = 1;
            // One access index is used per imported cylinder and per imported cylinder group.
            // Example: 10 cylinders and 3 groups give 14.
            systemCounters.NextCylinderAccessesIndex = AdapterContext.DataLookups.ImportedCylinders.Count + AdapterContext.DataLookups.ImportedCLIQCylinderGroups.Count + 1;
            // Starts at 2, so ID 1 stays reserved.
            systemCounters.NextIDUser = 2;
            systemCounters.NextIDPerson = 2;
            systemCounters.NextIDScheduleTemplate = 1;
            systemCounters.NextIDRemotePD = AdapterContext.MaxIDRemotePDUsed + 1;
            systemCounters.NextIDCylinderFirmwareUpgradeSession = 1;

            //Modify for the BusinessEntities imported
            systemCounters.NextIDPerson = AdapterContext.MaxIDPersonUsed + 1;
            systemCounters.NextIDHandOut = AdapterContext.MaxIDHandOutUsed + 1;
            systemCounters.NextIDHandIn = AdapterContext.MaxIDHandInUsed + 1;

            ServiceLocator.Current.GetService<ISystemCountersTransceiver>().CreateSystemCounters(systemCounters);

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 1);
        }

        /// <summary>
        /// Only advances the progress bar, so that step still shows as finished in the progress
        /// view.
        /// </summary>
        public void Update()
        {
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 0);

            //SystemCounters is not updated because is the first element that is saved and during the saving process, updates are not executed

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 1);
        }
    }
}
