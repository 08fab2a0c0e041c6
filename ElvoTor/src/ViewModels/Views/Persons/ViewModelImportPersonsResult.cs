/*
 * Shows the outcome of a person import as four counts: skipped, invalid, created and updated
 * records. When the view is built, DeferredConstructor reads these counts from the
 * ImportPersonsResultParameter held by the ParameterManager and copies them into the properties.
 * The property setters raise no change notifications, so the counts are announced explicitly once
 * all four are set. Only the view's close parameters are prepared, and the close button is hidden.
 */
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Persons
{
    public class ViewModelImportPersonsResult : ViewModelBase
    {
        #region Class members
        #region Data members

        /// <summary>
        /// Records the import left out.
        /// </summary>
        private int _SkippedRecords;

        /// <summary>
        /// Records the import rejected as invalid.
        /// </summary>
        private int _InvalidRecords;

        /// <summary>
        /// New person records added by the import.
        /// </summary>
        private int _CreatedRecords;

        /// <summary>
        /// Existing person records changed by the import.
        /// </summary>
        private int _UpdatedRecords;

        #endregion //Data members
        #endregion //Class members

        #region Constructor
        public ViewModelImportPersonsResult() : base()
        {

        }

        public override void DeferredConstructor()
        {
            CommandsParametersConstructor();
            CommandsConstructor();
            ViewModelIDConstructor();
        }

        #endregion //Constructor

        #region Disposer
        public override void Dispose()
        {
        }
        #endregion //Disposer

        #region Properties
        public int SkippedRecords
        {
            get
            {
                return this._SkippedRecords;
            }
            set
            {
                this._SkippedRecords = value;
            }
        }

        public int InvalidRecords
        {
            get
            {
                return this._InvalidRecords;
            }
            set
            {
                this._InvalidRecords = value;
            }
        }

        public int CreatedRecords
        {
            get
            {
                return this._CreatedRecords;
            }
            set
            {
                this._CreatedRecords = value;
            }
        }

        public int UpdatedRecords
        {
            get
            {
                return this._UpdatedRecords;
            }
            set
            {
                this._UpdatedRecords = value;
            }
        }
        #endregion //Properties

        #region ViewModelID members
        private void ViewModelIDConstructor()
        {
            this.CloseVisible = false;
        }
        #endregion //ViewModelID members

        #region Commands members

        /// <summary>
        /// The parameter is read once, when the view is built; later changes to it are not picked
        /// up. The four notifications are needed because the plain setters above raise none.
        /// </summary>
        private void CommandsParametersConstructor()
        {
            ImportPersonsResultParameter importPersonsResultParameter = ParameterManager.GetParameter<ImportPersonsResultParameter>();

            this.SkippedRecords = importPersonsResultParameter.SkippedRecords;
            this.InvalidRecords = importPersonsResultParameter.InvalidRecords;
            this.CreatedRecords = importPersonsResultParameter.CreatedRecords;
            this.UpdatedRecords = importPersonsResultParameter.UpdatedRecords;

            Changed(() => this.SkippedRecords);
            Changed(() => this.InvalidRecords);
            Changed(() => this.CreatedRecords);
            Changed(() => this.UpdatedRecords);
        }

        private void CommandsConstructor()
        {
            // Only the close parameters are built here; no other commands exist in this view.
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
        }
        #endregion //Commands members
    }
}
