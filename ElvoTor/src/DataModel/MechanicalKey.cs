/*
 * Holds one mechanical key record: text fields, a key line ID, creation mode, status, and IDs of a
 * key holder, a hand-out and a hand-in. Each of those three IDs has a related object that is
 * fetched on demand through a lazy finder, using IDSystem and the ID. Setters return early on
 * unchanged values, and most then store the value and call Changed. The three reference-ID setters
 * also clear the held related object so that the next read fetches it again. CloneEntity,
 * AssignEntity and Compare work on the IDs, not on fetched objects, and Validate routes four text
 * keys to a MechanicalKeyValidator.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.DataModel.Validators;


using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.Validators.DataModel;
using System.Windows;
using System.Windows.Controls;

namespace ElvoTor.DataModel
{
	public class MechanicalKey : SystemIndexedEntity<int>, IOverdueNotificationKey
    {

        
		#region Private Fields

		int idKeyLine;
		int idKeyHolder;
		KeyCreationMode creationMode;
		KeyStatus status;
		int idHandOut;
		/// <summary>
		/// Held HandOut. Null means it has not been fetched yet or was cleared by the IDHandOut
		/// setter.
		/// </summary>
		HandOut handOut;
		int idHandIn;
		HandIn handIn;

        /// <summary>
        /// Written by the KeyHolder getter and cleared by the IDKeyHolder setter.
        /// </summary>
        Person keyHolder;

        string idExternal = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(75196);
		string name = "";
		string marking = "";
		string altMarking = "";
		string notes = "";
		string statusChangedNotes = "";

		#endregion

		#region Constructors

		public MechanicalKey() 
		{
		}

		#endregion

		#region Getters / Setters


			/// <summary>
			/// Skips equal values but never calls Changed; the IDKeyLine setter below behaves the
			/// same way.
			/// </summary>
			public string IDExternal
			{
				get
				{
					return idExternal;
				}
				set
				{
					if(idExternal == value)
						return;

					idExternal = value;
					
				}
			}
			public int IDKeyLine
			{
				get
				{
					return  idKeyLine;
				}
				set
				{
					if(idKeyLine == value)
						return;

					idKeyLine = value;
					
				}
			}
			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					if(name == value)
						return;

					name = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(51787));
				}
			}
		    public string Marking
			{
				get
				{
					return marking;
				}
				set
				{
					if(marking == value)
						return;

					marking = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63677));
				}
			}
			public string AltMarking
			{
				get
				{
					return altMarking;
				}
				set
				{
					if(altMarking == value)
						return;

					altMarking = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63692));
				}
			}
			public int IDKeyHolder
			{
				get
				{
					return  idKeyHolder;
				}
				set
				{
					if(idKeyHolder == value)
						return;

					idKeyHolder = value;
					
					keyHolder = null; // Lazy deafult setting -> Allow next call to select the KeyHolder

					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(93561));
				}
			}
			/// <summary>
			/// Only a positive ID triggers a lookup, so zero or a negative ID returns null. For a
			/// positive ID it calls PersonLazyFinder.Get on every read and stores the result in
			/// keyHolder without checking keyHolder first.
			/// </summary>
			public Person KeyHolder
			{
				get
				{
					if(idKeyHolder > 0)
					{
						keyHolder = (new PersonLazyFinder()).Get(this.IDSystem, this.IDKeyHolder);
						return keyHolder;
					}

					return null;
				}
			}
			
			public string Notes
			{
				get
				{
					return notes;
				}
				set
				{
					if(notes == value)
						return;

					notes = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(52269));
				}
			}
			public KeyCreationMode CreationMode
			{
				get
				{
					return creationMode;
				}
				set
				{
					if(creationMode == value)
						return;

					creationMode = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(137273));
				}
			}
			public KeyStatus Status
			{
				get
				{
					return status;
				}
				set
				{
					if(status == value)
						return;

					status = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(71842));
				}
			}
			public int IDHandOut
			{
				get
				{
					return  idHandOut;
				}
				set
				{
					if(idHandOut == value)
						return;

					idHandOut = value;
					
					handOut = null; // Lazy deafult setting -> Allow next call to select the HandOut

					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(48746));
				}
			}
			/// <summary>
			/// Only an ID of exactly zero returns null directly. Any other value, including a
			/// negative one, goes to HandOutLazyFinder once, and the held object is returned until
			/// IDHandOut changes. If Get returns null, the next read asks the finder again.
			/// </summary>
			public HandOut HandOut
			{
				get
				{
					if(idHandOut == 0)
						return null;

					if(handOut == null)
					{
						handOut = (new HandOutLazyFinder()).Get(this.IDSystem, this.IDHandOut);
					}

					return handOut;
				}
			}
			public int IDHandIn
			{
				get
				{
					return  idHandIn;
				}
				set
				{
					if(idHandIn == value)
						return;

					idHandIn = value;
					
					handIn = null; // Lazy deafult setting -> Allow next call to select the HandIn

					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(128003));
				}
			}
			/// <summary>
			/// Uses the same caching as HandOut, keyed by IDHandIn and HandInLazyFinder.
			/// </summary>
			public HandIn HandIn
			{
				get
				{
					if(idHandIn == 0)
						return null;

					if(handIn == null)
					{
						handIn = (new HandInLazyFinder()).Get(this.IDSystem, this.IDHandIn);
					}

					return handIn;
				}
			}
			public string StatusChangedNotes
			{
				get
				{
					return statusChangedNotes;
				}
				set
				{
					if(statusChangedNotes == value)
						return;

					statusChangedNotes = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(136292));
				}
			}


			#endregion

			#region Clone

			/// <summary>
			/// Copies only IDs onto a fresh instance, so the clone holds no related objects. It
			/// fetches its own KeyHolder, HandOut or HandIn when each is first read.
			/// </summary>
			public MechanicalKey CloneEntity()
			{
				MechanicalKey cloned = new MechanicalKey();

					cloned.IDSystem = this.IDSystem;
					cloned.ID = this.ID;
					cloned.IDExternal = this.IDExternal;
					cloned.IDKeyLine = this.IDKeyLine;
					cloned.Name = this.Name;
					cloned.Marking = this.Marking;
					cloned.AltMarking = this.AltMarking;
					cloned.Notes = this.Notes;
					cloned.IDKeyHolder = this.IDKeyHolder;
					cloned.CreationMode = this.CreationMode;
					cloned.Status = this.Status;
					cloned.IDHandOut = this.IDHandOut;
					cloned.IDHandIn = this.IDHandIn;
					cloned.StatusChangedNotes = this.StatusChangedNotes;

				return cloned;
			}

			/// <summary>
			/// A reference ID that differs clears this instance's held related object: assigning
			/// from a key with another IDHandOut drops the held HandOut, while an unchanged ID
			/// keeps it. A null argument throws on the first read.
			/// </summary>
			public void AssignEntity(MechanicalKey mechanicalKey)
			{
				this.IDSystem = mechanicalKey.IDSystem;
				this.ID = mechanicalKey.ID;
				this.IDExternal = mechanicalKey.IDExternal;
				this.IDKeyLine = mechanicalKey.IDKeyLine;
				this.Name = mechanicalKey.Name;
				this.Marking = mechanicalKey.Marking;
				this.AltMarking = mechanicalKey.AltMarking;
				this.Notes = mechanicalKey.Notes;
				this.IDKeyHolder = mechanicalKey.IDKeyHolder;
				this.CreationMode = mechanicalKey.CreationMode;
				this.Status = mechanicalKey.Status;
				this.IDHandOut = mechanicalKey.IDHandOut;
				this.IDHandIn = mechanicalKey.IDHandIn;
				this.StatusChangedNotes = mechanicalKey.StatusChangedNotes;
			}


			#endregion

		#region Validation

			/// <summary>
			/// Public wrapper over the protected Validate override.
			/// </summary>
			public CustomValidationResult ValidateMechanicalKey(string columnName)
			{
				return this.Validate(columnName);
			}

			/// <summary>
			/// Walks the fields in order and returns false at the first difference. Related objects
			/// are compared only through their IDs, so two instances holding differently fetched
			/// objects still match when the IDs agree. Null arguments throw NullReferenceException.
			/// </summary>
			public static bool Compare(MechanicalKey mechanicalKey1, MechanicalKey mechanicalKey2)
			{
				if(mechanicalKey1.IDSystem != mechanicalKey2.IDSystem)
					return false;
				if(mechanicalKey1.ID != mechanicalKey2.ID)
					return false;
				if(mechanicalKey1.IDExternal != mechanicalKey2.IDExternal)
					return false;
				if(mechanicalKey1.IDKeyLine != mechanicalKey2.IDKeyLine)
					return false;
				if(mechanicalKey1.Name != mechanicalKey2.Name)
					return false;
				if(mechanicalKey1.Marking != mechanicalKey2.Marking)
					return false;
				if(mechanicalKey1.AltMarking != mechanicalKey2.AltMarking)
					return false;
				if(mechanicalKey1.Notes != mechanicalKey2.Notes)
					return false;
				if(mechanicalKey1.IDKeyHolder != mechanicalKey2.IDKeyHolder)
					return false;
				if(mechanicalKey1.CreationMode != mechanicalKey2.CreationMode)
					return false;
				if(mechanicalKey1.Status != mechanicalKey2.Status)
					return false;
				if(mechanicalKey1.IDHandOut != mechanicalKey2.IDHandOut)
					return false;
				if(mechanicalKey1.IDHandIn != mechanicalKey2.IDHandIn)
					return false;
				if(mechanicalKey1.StatusChangedNotes != mechanicalKey2.StatusChangedNotes)
					return false;
				return true;
			}

			/// <summary>
			/// Unlike the KeyLine version, ValidateName here takes only Name. Keys other than the
			/// four text fields, StatusChangedNotes's included, return a default
			/// CustomValidationResult, and a new validator is created on each call.
			/// </summary>
			protected override CustomValidationResult Validate(string columnName)
			{
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(51787))
					return (new MechanicalKeyValidator()).ValidateName(Name);  
 
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63677))
					return (new MechanicalKeyValidator()).ValidateMarking(Marking);  
 
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63692))
					return (new MechanicalKeyValidator()).ValidateAltMarking(AltMarking);  
 
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(52269))
					return (new MechanicalKeyValidator()).ValidateNotes(Notes);  
 
				return new CustomValidationResult();
			}

            #endregion
        }
}
