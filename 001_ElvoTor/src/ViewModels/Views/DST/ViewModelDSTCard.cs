using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.DST
{
    /// <summary>
    /// Daylight saving time card.
    /// </summary>
    public class ViewModelDSTCard : ViewModelBase
    {
        public override void DeferredConstructor()
        {
            CloseVisible = true;
        }
    }
}
