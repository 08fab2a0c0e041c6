/*
 * Lets the user choose how an audit trail is selected (complete, from an event number, or between
 * two dates) and passes the choice on as an AuditTrailOptionsParameter. DeferredConstructor sets
 * the defaults and builds SelectOptionsCommand, whose CanSelectOptions check gates both the
 * command and SelectOptions itself. A valid selection is added to ParameterManager before the view
 * closes through CloseViewCommand.
 */
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Types.Languages;
using System;
using System.Globalization;
using System.Windows.Input;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.DataModel;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;


namespace ElvoTor.ViewModels.Views.AuditTrail
{
    public partial class ViewModelSelectAuditTrailOptions : ViewModelBase
    {
        #region Member Variables
		private const string c_CompleteChecked = nameof(CompleteChecked);
		private const string c_SpecificLinesChecked = nameof(SpecificLinesChecked);
		private const string c_SpecificDatesChecked = nameof(SpecificDatesChecked);
		private CultureInfo _cultureToUse = null;

		private bool _completeChecked = false;
		private bool _specificLinesChecked = false;
		private string _auditEventNumber = null;
		private bool _specificDatesChecked = false;
		private DateTime? _fromDate = null;
		private DateTime? _toDate = null;
		#endregion

		#region Constructors, Destructors
		public ViewModelSelectAuditTrailOptions( ) : base( )
		{

		}
		#endregion

		#region Functions
		public override void DeferredConstructor( )
		{
			InitStrings( );
			InitCloseButton( );
			InitForm( );			
		}

		public override void Dispose()
		{
		}
		#endregion

		#region Getters, Setters
		public CultureInfo CultureToUse
		{
			get
			{
				if( _cultureToUse == null )
				{
					InitCulture( );
				}

				return _cultureToUse;
			}
		}

		public ICommand SelectOptionsCommand { get; private set; }

		public bool CompleteChecked
		{
			get
			{
				return _completeChecked;
			}

			set
			{
				_completeChecked = value;

				Changed( c_CompleteChecked );

				// Each flag setter re-raises notifications for all three flags but does not itself
				// clear the other two.
				EssentialUpdateCheckedValues( );
			}
		}

		public bool SpecificLinesChecked
		{
			get
			{
				return _specificLinesChecked;
			}

			set
			{
				_specificLinesChecked = value;

				Changed( c_SpecificLinesChecked );

				EssentialUpdateCheckedValues( );
			}
		}

		/// <summary>
		/// Held as text for free input; CanSelectOptions validates it and SelectOptions parses it.
		/// Its setter raises no Changed notification.
		/// </summary>
		public string AuditEventNumber
		{
			get
			{
				return _auditEventNumber;
			}

			set
			{
				_auditEventNumber = value;
			}
		}

		public bool SpecificDatesChecked
		{
			get
			{
				return _specificDatesChecked;
			}

			set
			{
				_specificDatesChecked = value;

				Changed( c_SpecificDatesChecked );

				EssentialUpdateCheckedValues( );
			}
		}

		public DateTime? FromDate
		{
			get
			{
				return _fromDate;
			}

			set
			{
				_fromDate = value;
			}
		}

		public DateTime? ToDate
		{
			get
			{
				return _toDate;
			}

			set
			{
				_toDate = value;
			}
		}
		#endregion

		#region Privates
		private void EssentialUpdateCheckedValues( )
		{
			Changed( c_CompleteChecked );
			Changed( c_SpecificLinesChecked );
			Changed( c_SpecificDatesChecked );
		}

		private void InitCloseButton( )
		{
			CloseVisible = true;
		}

		private void InitCulture( )
		{
			// A culture built from the current one's name is a writable copy, so its
			// DateTimeFormat can be altered here and by DateAndTimeCultureInfoModifier without
			// touching CultureInfo.CurrentCulture.
			_cultureToUse = new CultureInfo( CultureInfo.CurrentCulture.Name );
			_cultureToUse.DateTimeFormat.ShortTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

			DateAndTimeCultureInfoModifier dateAndTimeCultureInfoModifier = new DateAndTimeCultureInfoModifier( );

			dateAndTimeCultureInfoModifier.SetupCultureInfo( _cultureToUse );
		}

		private void InitForm( )
		{
			// Setting the property rather than the field raises the notifications, so the view
			// starts with the complete option shown as checked.
			CompleteChecked = true;
			CloseViewCommandParams = new CloseViewCommandParams( ViewID, false );
			SelectOptionsCommand = new RelayCommand( SelectOptions, CanSelectOptions );
			AuditEventNumber = "1";
		}

		private void SelectOptions( object parameter )
		{
			if( CanSelectOptions( parameter) == false )
			{
				return;
			}

			// Now is used only when a date is unset, which CanSelectOptions allows only while
			// SpecificDatesChecked is false.
			DateTime fromDate = System.DateTime.Now;
			DateTime toDate = System.DateTime.Now;

			if( FromDate.HasValue == true )
			{
				fromDate = FromDate.Value;
			}

			if( ToDate.HasValue == true )
			{
				toDate = ToDate.Value;
			}

			// Text that was never validated, such as "" or "abc", would make int.Parse throw, so
			// it is reset to "1" when lines are not selected.
			if( SpecificLinesChecked == false )
			{
				AuditEventNumber = "1";
			}

			ParameterManager.AddParameter( new AuditTrailOptionsParameter( CompleteChecked, SpecificLinesChecked, int.Parse( AuditEventNumber ), SpecificDatesChecked, fromDate, toDate ) );
			CloseViewCommand.Execute( CloseViewCommandParams );		
		}

		private bool CanSelectOptions( object parameter )
		{
			if( SpecificLinesChecked == true )
			{
				// Digits only: this rejects " 5", "+5" and "-3", which int.TryParse would accept;
				// an empty string still matches here and fails the next check.
				if( System.Text.RegularExpressions.Regex.IsMatch( AuditEventNumber, "^[0-9]*$" ) == false )
				{
					return false;
				}

				// TryParse rejects values beyond int range such as "99999999999"; the <= 0 test
				// rejects "0" and "000", leaving 1 and above.
				if( int.TryParse( AuditEventNumber, out int auditEventNumber ) == false || auditEventNumber <= 0 )
				{
					return false;
				}
			}

			if( SpecificDatesChecked == true )
			{
				if( FromDate.HasValue == false )
				{
					return false;
				}

				if( ToDate.HasValue == false )
				{
					return false;
				}
			}

			return true;
		}

		#region Strings
		private void InitStrings( )
		{
		}
		#endregion
		#endregion
    }
}
