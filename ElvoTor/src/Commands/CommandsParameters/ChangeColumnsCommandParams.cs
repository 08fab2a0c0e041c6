/*
 * Holds a single ColumnsDataModel behind a read/write property with no validation; Columns stays
 * null until a caller assigns it.
 */
#region Using
using ElvoTor.UIModel.Columns;
#endregion

namespace ElvoTor.Commands.CommandsParameters
{
    #region Types
    public class ChangeColumnsCommandParams
    {
        private ColumnsDataModel _columns;

        // Methods
        public ChangeColumnsCommandParams()
        {
        }

        #region Properties
        public ColumnsDataModel Columns
        {
            get => _columns;
            set => _columns = value;
        }
        #endregion
    }
    #endregion
}
