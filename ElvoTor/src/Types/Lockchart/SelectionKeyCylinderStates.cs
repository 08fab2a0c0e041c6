/*
 * Whether a selection shows all elements or only active ones; 0 means all.
 */
namespace ElvoTor.Types.Lockchart
{
    public enum SelectionKeyCylinderStates
    {
        AllElements     = 0,
        ActiveElements  = 1
    }
}
