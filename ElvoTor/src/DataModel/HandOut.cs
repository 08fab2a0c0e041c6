/*
 * Describes one hand-out: which key (KeyType plus IDKey) went to which person (PersonType plus
 * IDPerson), recorded by IDUser, with hand-out, hand-in and creation times, free text, a link to
 * the hand-in record and a schedule flag. Each setter stores a value and reports it through
 * Changed only when it differs, so assigning an equal value raises nothing. The related HandIn is
 * fetched lazily, and its cache is cleared when IDHandIn changes. Validate routes four columns to
 * HandOutValidator and passes along the other fields each check depends on.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
	public class HandOut : SystemIndexedEntity<int>
	{
		#region KeyType
		private HandOutKeyType keyType;
		public HandOutKeyType KeyType
		{
			get { return keyType; }
			set
			{
				if (keyType != value)
				{
					keyType = value;
					Changed(nameof(KeyType));
				}
			}
		}
		#endregion

		#region IDKey
		private int idKey;
		public int IDKey
		{
			get { return idKey; }
			set
			{
				if (idKey != value)
				{
					idKey = value;
					Changed(nameof(IDKey));
				}
			}
		}
		#endregion

		#region IDPerson
		private int idPerson;
		public int IDPerson
		{
			get { return idPerson; }
			set
			{
				if (idPerson != value)
				{
					idPerson = value;
					Changed(nameof(IDPerson));
				}
			}
		}
		#endregion

		#region PersonType
		private HandOutPersonType personType;
		public HandOutPersonType PersonType
		{
			get { return personType; }
			set
			{
				if (personType != value)
				{
					personType = value;
					Changed(nameof(PersonType));
				}
			}
		}
		#endregion

		#region IDUser
		private int idUser;
		public int IDUser
		{
			get { return idUser; }
			set
			{
				if (idUser != value)
				{
					idUser = value;
					Changed(nameof(IDUser));
				}
			}
		}
		#endregion

		#region HandOutDateTime
		/// <summary>
		/// Dates start at DateTime.MinValue until they are assigned.
		/// </summary>
		private DateTime handOutDateTime = DateTime.MinValue;
		public DateTime HandOutDateTime
		{
			get { return handOutDateTime; }
			set
			{
				if (handOutDateTime != value)
				{
					handOutDateTime = value;
					Changed(nameof(HandOutDateTime));
				}
			}
		}
		#endregion

		#region HandInDateTime
		private DateTime handInDateTime = DateTime.MinValue;
		public DateTime HandInDateTime
		{
			get { return handInDateTime; }
			set
			{
				if (handInDateTime != value)
				{
					handInDateTime = value;
					Changed(nameof(HandInDateTime));
				}
			}
		}
		#endregion

		#region HandOutText
		private string handOutText = "";
		public string HandOutText
		{
			get { return handOutText; }
			set
			{
				if (handOutText != value)
				{
					handOutText = value;
					Changed(nameof(HandOutText));
				}
			}
		}
		#endregion

		#region CreationDateTime
		private DateTime creationDateTime = DateTime.MinValue;
		public DateTime CreationDateTime
		{
			get { return creationDateTime; }
			set
			{
				if (creationDateTime != value)
				{
					creationDateTime = value;
					Changed(nameof(CreationDateTime));
				}
			}
		}
		#endregion

		#region IDHandIn
		private int idHandIn;
		public int IDHandIn
		{
			get { return idHandIn; }
			set
			{
				if (idHandIn != value)
				{
					idHandIn = value;
					handIn = null; // necesario para que se actualice el sublodel
					Changed(nameof(IDHandIn));
				}
			}
		}
		private HandIn handIn;
		public HandIn HandIn
		{
			get
			{
				// Keyed by IDSystem and IDHandIn; a null result is retried on every read because
				// the field stays null.
				if (handIn == null) { handIn = new HandInLazyFinder().Get(IDSystem, IDHandIn); }
				return handIn;
			}
		}
		#endregion

		#region UseSchedule
		/// <summary>
		/// A new hand-out uses the schedule unless this is set to false.
		/// </summary>
		private bool useSchedule = true;
		public bool UseSchedule
		{
			get { return useSchedule; }
			set
			{
				if (useSchedule != value)
				{
					useSchedule = value;
					Changed(nameof(UseSchedule));
				}
			}
		}
		#endregion

		/// <summary>
		/// Copies field values only; the cached HandIn is left behind, so the copy fetches its own.
		/// </summary>
		public HandOut CloneEntity()
		{
			return new HandOut()
			{
				IDSystem = IDSystem,
				ID = ID,
				KeyType = KeyType,
				IDKey = IDKey,
				IDPerson = IDPerson,
				PersonType = PersonType,
				IDUser = IDUser,
				HandOutDateTime = HandOutDateTime,
				HandInDateTime = HandInDateTime,
				HandOutText = HandOutText,
				CreationDateTime = CreationDateTime,
				IDHandIn = IDHandIn,
				UseSchedule = UseSchedule,
			};
		}
		/// <summary>
		/// Goes through the setters, so only fields that differ from the source raise Changed, and
		/// a differing IDHandIn also drops the cached HandIn.
		/// </summary>
		public void AssignEntity(HandOut handOut)
		{
			IDSystem = handOut.IDSystem;
			ID = handOut.ID;
			KeyType = handOut.KeyType;
			IDKey = handOut.IDKey;
			IDPerson = handOut.IDPerson;
			PersonType = handOut.PersonType;
			IDUser = handOut.IDUser;
			HandOutDateTime = handOut.HandOutDateTime;
			HandInDateTime = handOut.HandInDateTime;
			HandOutText = handOut.HandOutText;
			CreationDateTime = handOut.CreationDateTime;
			IDHandIn = handOut.IDHandIn;
			UseSchedule = handOut.UseSchedule;
		}
		/// <summary>
		/// Each result depends on more than its own column. For example, a HandOutDateTime check
		/// also reads PersonType, IDPerson, CreationDateTime, HandInDateTime and the key, so
		/// editing those fields can change the result for a column that was not itself edited.
		/// </summary>
		protected override CustomValidationResult Validate(string columnName)
		{
			if (columnName == nameof(IDKey))
			{
				return new HandOutValidator().ValidateKey(KeyType, IDKey);
			}
			if (columnName == nameof(IDPerson))
			{
				// Every check here passes HandOutOperation.None as the operation.
				return new HandOutValidator().ValidatePerson(IDSystem, PersonType, IDPerson, HandOutOperation.None, KeyType, IDKey);
			}
			if (columnName == nameof(HandOutDateTime))
			{
				return new HandOutValidator().ValidateHandOutDateTime(IDSystem, HandOutDateTime, PersonType, IDPerson, CreationDateTime, HandInDateTime, HandOutOperation.None, KeyType, IDKey);
			}
			if (columnName == nameof(HandInDateTime))
			{
				return new HandOutValidator().ValidateHandInDateTime(HandInDateTime, HandOutDateTime, PersonType, IDPerson, IDSystem);
			}
			// Columns other than these four get a default result with no checks.
			return new CustomValidationResult();
		}
	}
}
