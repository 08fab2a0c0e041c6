/*
 * Wraps one untyped object in a ParameterBase subclass; Element is typed as object, so receivers
 * must cast it themselves.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.ContextMenu
{
    public class ShowContextMenuParameter : ParameterBase
    {
        public ShowContextMenuParameter(object element)
        {
            Element = element;
        }

        #region Properties

        public object Element { get; internal set; }

        #endregion
    }
}
