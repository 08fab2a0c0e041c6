/*
 * Collects every job of one system for a backup and restores them. GetData asks JobsTransceiver
 * for cylinder jobs, then dynamic key jobs, then LOT jobs, and appends one MBSectionJob per job,
 * so the list keeps that grouping. SaveData hands each entry, in list order, to its own SaveData
 * with the target system ID.
 */
namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Xml.Serialization;
	using ElvoTor.FileFormats.Backup.DataParts.Base;

	[XmlRoot("Jobs")]
	public class MBSectionJobs : MBDataPart
	{
		// Fields
		private List<MBSectionJob> jobs;
		
		public MBSectionJobs()
		{
			this.Jobs = new List<MBSectionJob>();
		}

		#region Properties
		/// <summary>
		/// Because XmlElement is placed on a list, each entry is written as a repeated Job element
		/// directly under the Jobs root, with no wrapping element.
		/// </summary>
		[XmlElement("Job")]
		public List<MBSectionJob> Jobs
		{
			get
			{
				return this.jobs;
			}
			set
			{
				this.jobs = value;
			}
		}
		#endregion

		// Methods
		public void GetData(MBContext context, int idSystem)
		{
			// Entries are appended to whatever Jobs already holds, so calling GetData twice on the
			// same object adds every job again.
			ObservableCollection<ElvoTor.DataModel.Job> cylinderJobs = JobsTransceiver.GetCylinderJobsBySystem(idSystem);
			int i, count = cylinderJobs.Count;
			MBSectionJob sectionJob = null;

			for (i = 0; i < count; i++)
			{
				sectionJob = new MBSectionJob();
				sectionJob.GetData(context, cylinderJobs[i]);
				this.Jobs.Add(sectionJob);
			}

			ObservableCollection<ElvoTor.DataModel.Job> dynamicKeyJobs = JobsTransceiver.GetDynamicKeyJobsBySystem(idSystem);

			count = dynamicKeyJobs.Count;

			for (i = 0; i < count; i++)
			{
				sectionJob = new MBSectionJob();
				sectionJob.GetData(context, dynamicKeyJobs[i]);
				this.Jobs.Add(sectionJob);
			}

			ObservableCollection<ElvoTor.DataModel.Job> lotJobs = JobsTransceiver.GetLOTJobsBySystem(idSystem);

			count = lotJobs.Count;

			for (i = 0; i < count; i++)
			{
				sectionJob = new MBSectionJob();
				sectionJob.GetData(context, lotJobs[i]);
				this.Jobs.Add(sectionJob);
			}
		}

		public void SaveData(MBContext context, int idSystem)
		{
			int count = this.Jobs.Count;

			for (int i = 0; i < count; i++)
			{
				this.Jobs[i].SaveData(context, idSystem);
			}
		}
	}
}
