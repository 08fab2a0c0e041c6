/*
 * Passes grid column reads and writes, keyed by section, system and user, straight to the columns
 * service, which is fetched from the service locator once and kept in a field. Opening the column
 * picker first stores a section parameter with ParameterManager and then shows the picker as a
 * dialog.
 */
#region [ GLOBAL USINGS ]

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Telerik.Windows.Controls;
using ElvoTor.Utils.DependencyInjection;
using Context = ElvoTor.Context;
using CLIQ = ElvoTor.CLIQ;
using DataModel = ElvoTor.DataModel;
using Parameters = ElvoTor.Parameters;
using Security = ElvoTor.Utils.Security;
using Services = ElvoTor.Services;
using UIModelColumns = ElvoTor.UIModel.Columns;

#endregion

namespace ElvoTor.Actions
{
    /// <summary>
    /// Thin wrapper over the columns service, holding grid column choices per section, system and
    /// user.
    /// </summary>
    public class ColumnsActions : Base.ActionsBase, Interfaces.IColumnsActions
    {
        /// <summary>
        /// Stays null until ColumnsServiceReference is first read; nothing else in this class
        /// assigns it.
        /// </summary>
        private Services.Interfaces.IColumnsService _columnsService;
        /// <summary>
        /// The service is resolved on first access and then reused.
        /// </summary>
        private Services.Interfaces.IColumnsService ColumnsServiceReference
        {
            get
            {
                // If the locator returns null, the field stays null and the lookup runs again on
                // the next access.
                if (_columnsService == null)
                {
                    _columnsService = ServiceLocator.Current.GetService<Services.Interfaces.IColumnsService>();
                }
                return _columnsService;
            }
        }

        public ColumnsActions() : base()
        {
            
        }

        /// <summary>
        /// Both getters pass their three arguments through unchanged, so any filtering by section,
        /// system or user happens in the service.
        /// </summary>
        public UIModelColumns.ColumnsDataModel GetColumnsByUser (UIModelColumns.ColumnsSection section, int idSystem, int idUser)
        {
            return this.ColumnsServiceReference.GetColumnsByUser(section, idSystem, idUser);
        }

        public UIModelColumns.ColumnsDataModel GetAvailableColumnsByUser (UIModelColumns.ColumnsSection section, int idSystem, int idUser)
        {
            return this.ColumnsServiceReference.GetAvailableColumnsByUser(section, idSystem, idUser);
        }

        /// <summary>
        /// The parameter must be registered before the dialog opens, because the view reads it from
        /// ParameterManager.
        /// </summary>
        public void ShowColumnsView(UIModelColumns.ColumnsSection section, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAfected)
        {
            // The parameter bundles the section with the map from properties to their lists of
            // names, so the view gets both from one lookup.
            ParameterManager.AddParameter(new Parameters.Columns.ColumnsSectionParameter(section, fieldsAfected));
                
            Views.Columns.ViewSelectColumns managmentSelectColumnsView = ViewManager.ShowViewDialog<Views.Columns.ViewSelectColumns>("ViewSelectColumns");
        }

        public void UpdateColumns (UIModelColumns.ColumnsDataModel columns, int idSystem, int idUser)
        {
            // The layout is handed on without checks here, so what happens on null or unknown ids
            // depends on the service.
            this.ColumnsServiceReference.UpdateColumns(columns, idSystem, idUser);
        }
    }
}
