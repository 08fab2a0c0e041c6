/*
 * Moves one job between the data model and this backup section. GetData copies a Job into flat
 * fields: enum values become bytes, byte arrays become hexadecimal text and the creation time
 * becomes formatted text, and then the nested CKeyTasks section reads its own data from the same
 * job. SaveData reverses each conversion into a new Job, creates it through JobsTransceiver and
 * then hands that job to CKeyTasks.SaveData. Both methods use the same format value for the date,
 * so text written by GetData parses back in SaveData.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers;
using ElvoTor.Utils.Exceptions;
using System;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{

	/**
	 * data part of a job;
	 */
	public class MBSectionJob : MBDataPart
	{
		private int _idSystem;
		private int _id;
		private int _idCKey;
		private byte _type;
		private byte _status;
		private byte _reason;
		private string _creationDateTime;
		private byte _elementType;
		private int _idElement;
		private int _idAuxElement;
		private byte _cylinderSide;
		/// <summary>
		/// The constructor leaves ExtraData and JobKey null. A section whose job had no such bytes
		/// therefore keeps null, and SaveData leaves those Job fields unset.
		/// </summary>
		private string _extraData;
		/// <summary>
		/// The nested task section is created in the constructor, so it exists before GetData or
		/// SaveData calls into it.
		/// </summary>
		private MBSectionCKeyTasks _cKeyTasks;
		private string _jobKey;
		private string _linkedJobs;

		public MBSectionJob() {
			_idSystem = 0;
			_id = 0;
			_idCKey = 0;
			_type = 0;
			_status = 0;
			_reason = 0;
			_creationDateTime = "";
			_elementType = 0;
			_idElement = 0;
			_idAuxElement = 0;
			_cylinderSide = 0;
			_cKeyTasks = new MBSectionCKeyTasks();
			_linkedJobs = "";
		}

		public int IDSystem {
			get { return _idSystem; }
			set { _idSystem = value; }
		}

		public int ID {
			get { return _id; }
			set { _id = value; }
		}

		public int IDCKey {
			get { return _idCKey; }
			set { _idCKey = value; }
		}

		public byte Type {
			get { return _type; }
			set { _type = value; }
		}

		public byte Status {
			get { return _status; }
			set { _status = value; }
		}

		public byte Reason {
			get { return _reason; }
			set { _reason = value; }
		}

		public string CreationDateTime {
			get { return _creationDateTime; }
			set { _creationDateTime = value; }
		}

		public byte ElementType {
			get { return _elementType; }
			set { _elementType = value; }
		}

		public int IDElement {
			get { return _idElement; }
			set { _idElement = value; }
		}

		public int IDAuxElement {
			get { return _idAuxElement; }
			set { _idAuxElement = value; }
		}

		public byte CylinderSide {
			get { return _cylinderSide; }
			set { _cylinderSide = value; }
		}

		public string ExtraData {
			get { return _extraData; }
			set { _extraData = value; }
		}

		public MBSectionCKeyTasks CKeyTasks {
			get { return _cKeyTasks; }
			set { _cKeyTasks = value; }
		}

		public string JobKey {
			get { return _jobKey; }
			set { _jobKey = value; }
		}

		public string LinkedJobs {
			get { return _linkedJobs; }
			set { _linkedJobs = value; }
		}

		public void GetData(MBContext context, Job job) {
			IDSystem = job.IDSystem;
			ID = job.ID;
			IDCKey = job.IDCKey;
			Type = (byte)job.Type;
			Status = (byte)job.Status;
			Reason = (byte)job.Reason;
			// Dates are kept as text in the storage format so SaveData can parse them back with
			// ParseExact.
			CreationDateTime = job.CreationDateTime.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
			ElementType = (byte)job.ElementType;
			IDElement = job.IDElement;
			IDAuxElement = job.IDAuxElement;
			CylinderSide = (byte)job.CylinderSide;

			// Only non-null arrays are converted; otherwise the property keeps its earlier value,
			// which is null on a fresh instance.
			if (job.ExtraData != null) {
				ExtraData = HexadecimalUtils.ByteArrayToHexadecimal(job.ExtraData);
			}
			if (job.JobKey != null) {
				JobKey = HexadecimalUtils.ByteArrayToHexadecimal(job.JobKey);
			}
			LinkedJobs = job.LinkedJobs; 
			CKeyTasks.GetData(context, job);
		}

		public void SaveData(MBContext context, int idSystem) {
			Job job = new Job();
			// The job is created under the idSystem argument, not the stored IDSystem.
			job.IDSystem = idSystem;
			job.ID = ID;
			job.IDCKey = IDCKey;
			job.Type = (ElvoTor.Types.Jobs.JobType)Type;
			job.Status = (ElvoTor.Types.Jobs.JobStatus)Status;
			job.Reason = (ElvoTor.Types.Jobs.JobReason)Reason;
			// ParseExact throws a FormatException when the text does not match the format used in
			// GetData, and the exception leaves SaveData before CreateJob runs.
			job.CreationDateTime = DateTime.ParseExact(CreationDateTime, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
			job.ElementType = (ElvoTor.Types.Jobs.JobElement)ElementType;
			job.IDElement = IDElement;
			job.IDAuxElement = IDAuxElement;
			job.CylinderSide = (ElvoTor.Types.Lockchart.LockchartAccessSide)CylinderSide;
			
			if (ExtraData != null) {
				job.ExtraData = HexadecimalUtils.HexadecimalToByteArray(ExtraData);
			}
			if (JobKey != null) {
				job.JobKey = HexadecimalUtils.HexadecimalToByteArray(JobKey);
			}
			job.LinkedJobs = LinkedJobs;
			
			JobsTransceiver.CreateJob(job);
			// Tasks are saved only after CreateJob returns, using the same Job object that was
			// just created.
			CKeyTasks.SaveData(context, job);
		}
	}
}
