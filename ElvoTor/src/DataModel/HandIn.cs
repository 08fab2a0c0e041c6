/*
 * Records a hand-in entry linked to a hand-out by IDHandOut, with its text and creation time.
 * Setters report only real changes through Changed. The linked HandOut is loaded lazily and
 * dropped whenever IDHandOut changes. CloneEntity and AssignEntity copy the same five fields.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
	public class HandIn : SystemIndexedEntity<int>
	{
		#region IDHandOut
		private int idHandOut;
		public int IDHandOut
		{
			get { return idHandOut; }
			set
			{
				if (idHandOut != value)
				{
					idHandOut = value;
					handOut = null; // necesario para que se actualice el sublodel
					Changed(nameof(IDHandOut));
				}
			}
		}
		private HandOut handOut;
		public HandOut HandOut
		{
			get
			{
				// Looked up with both IDSystem and IDHandOut; a null result is not cached, so the
				// finder runs again on the next read.
				if (handOut == null) { handOut = new HandOutLazyFinder().Get(IDSystem, IDHandOut); }
				return handOut;
			}
		}
		#endregion

		#region HandInText
		private string handInText = "";
		public string HandInText
		{
			get { return handInText; }
			set
			{
				if (handInText != value)
				{
					handInText = value;
					Changed(nameof(HandInText));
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

		/// <summary>
		/// The cached HandOut is not copied, so the clone loads its own on first access.
		/// </summary>
		public HandIn CloneEntity()
		{
			return new HandIn()
			{
				IDSystem = IDSystem,
				ID = ID,
				IDHandOut = IDHandOut,
				HandInText = HandInText,
				CreationDateTime = CreationDateTime,
			};
		}
		public void AssignEntity(HandIn handIn)
		{
			IDSystem = handIn.IDSystem;
			ID = handIn.ID;
			IDHandOut = handIn.IDHandOut;
			HandInText = handIn.HandInText;
			CreationDateTime = handIn.CreationDateTime;
		}
		/// <summary>
		/// Returns a default result for every column and applies no checks.
		/// </summary>
		protected override CustomValidationResult Validate(string columnName)
		{
			return new CustomValidationResult();
		}
	}
}
