/*
 * Declares per-user column layouts for a ColumnsSection within a system. It covers reading the
 * chosen columns and the available ones, showing the column view, and saving the layout for the
 * same system and user ids.
 */
using ElvoTor.Actions.Base;
using ElvoTor.UIModel.Columns;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ElvoTor.Actions.Interfaces
{
    public interface IColumnsActions : IActionsBase
    {
        ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int idUser);
        ColumnsDataModel GetAvailableColumnsByUser(ColumnsSection section, int idSystem, int idUser);
        void ShowColumnsView(ColumnsSection section, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAfected);
        void UpdateColumns(ColumnsDataModel columns, int idSystem, int idUser);
    }
}
