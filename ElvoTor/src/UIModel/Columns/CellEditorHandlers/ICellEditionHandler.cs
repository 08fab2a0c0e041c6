/*
 * Decides whether a cell editor may open for a given data object's field.
 */
namespace ElvoTor.UIModel.Columns.CellEditorHandlers
{
    public interface ICellEditionHandler
    {
        bool CanShowEditor(object data, int fieldID);
    }
}
