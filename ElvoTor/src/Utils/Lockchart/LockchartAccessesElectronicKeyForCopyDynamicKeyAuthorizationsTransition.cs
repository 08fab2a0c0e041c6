/*
 * Merges two access states into the state for a new electronic key that copies an existing key's
 * dynamic authorizations. Transition takes the first part of the result from sourceType, treating
 * OFF and Minus sources as OFF and ON and Plus sources as ON. It takes the second part from
 * targetType. Any pair not matched by the nested switches returns targetType unchanged, so the
 * method never fails and holds no state.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Utils.Lockchart.Base;
using ElvoTor.Context;
using ElvoTor.Types.Accesses;

namespace ElvoTor.Utils.Lockchart;


/// <summary>
/// New electronic key to copy dynamic key authorizations transition
/// controller class.
/// </summary>
public class LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition
    : LockchartAccessesTransitionBase
{
    /// <summary>
    /// Default class constructor.
    /// </summary>
    public LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition() : base()
    {
    }

    /// <summary>
    /// Transition access type setup for new electronic key to copy.
    /// </summary>
    /// <param name="sourceType">Source access type.</param>
    /// <param name="targetType">Target access type.</param>
    public AccessType Transition(AccessType sourceType, AccessType targetType)
    {
        // new electronic copy key given not existing permissions
#pragma warning disable IDE0010 // --> missing cases intentionally ommitted
        switch (sourceType)
        {
            // OFF-family sources, including bare OFF, always give OFF as the first part of the
            // result.
            case AccessType.OFF:
            case AccessType.OFF_OFF:
            case AccessType.OFF_ON:
            case AccessType.OFF_Minus:
            case AccessType.OFF_Plus:
                // Only the target's second part is read here; for example, target Plus_Minus gives
                // OFF_Minus. Targets already starting with OFF are not listed, so they reach the
                // final return unchanged, and OFF_ON still yields OFF_ON. Bare targets such as ON
                // are not listed either.
                switch (targetType)
                {
                    case AccessType.ON_OFF:
                    case AccessType.Minus_OFF:
                    case AccessType.Plus_OFF:
                        return AccessType.OFF_OFF;
                    case AccessType.ON_ON:
                    case AccessType.Minus_ON:
                    case AccessType.Plus_ON:
                        return AccessType.OFF_ON;
                    case AccessType.ON_Plus:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_Plus:
                        return AccessType.OFF_Plus;
                    case AccessType.ON_Minus:
                    case AccessType.Minus_Minus:
                    case AccessType.Plus_Minus:
                        return AccessType.OFF_Minus;
                }
                // Reached when the target matched no inner case; control continues to the final
                // return of targetType.
                break;
            // ON-family sources give ON as the first part, mirroring the OFF block with the roles
            // of ON and OFF swapped in the target lists.
            case AccessType.ON:
            case AccessType.ON_OFF:
            case AccessType.ON_ON:
            case AccessType.ON_Minus:
            case AccessType.ON_Plus:
                switch (targetType)
                {
                    case AccessType.OFF_OFF:
                    case AccessType.Minus_OFF:
                    case AccessType.Plus_OFF:
                        return AccessType.ON_OFF;
                    case AccessType.OFF_ON:
                    case AccessType.Minus_ON:
                    case AccessType.Plus_ON:
                        return AccessType.ON_ON;
                    case AccessType.OFF_Plus:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_Plus:
                        return AccessType.ON_Plus;
                    case AccessType.OFF_Minus:
                    case AccessType.Minus_Minus:
                    case AccessType.Plus_Minus:
                        return AccessType.ON_Minus;
                }
                break;
            // Plus sources are treated exactly like ON sources; for example, source Plus_OFF with
            // target Minus_Plus gives ON_Plus.
            case AccessType.Plus:
            case AccessType.Plus_OFF:
            case AccessType.Plus_ON:
            case AccessType.Plus_Minus:
            case AccessType.Plus_Plus:
                switch (targetType)
                {
                    case AccessType.OFF_OFF:
                    case AccessType.Minus_OFF:
                    case AccessType.Plus_OFF:
                        return AccessType.ON_OFF;
                    case AccessType.OFF_ON:
                    case AccessType.Minus_ON:
                    case AccessType.Plus_ON:
                        return AccessType.ON_ON;
                    case AccessType.OFF_Plus:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_Plus:
                        return AccessType.ON_Plus;
                    case AccessType.OFF_Minus:
                    case AccessType.Minus_Minus:
                    case AccessType.Plus_Minus:
                        return AccessType.ON_Minus;
                }
                break;
            // Minus sources are treated exactly like OFF sources; for example, source Minus_ON
            // with target ON_Minus gives OFF_Minus.
            case AccessType.Minus:
            case AccessType.Minus_OFF:
            case AccessType.Minus_ON:
            case AccessType.Minus_Minus:
            case AccessType.Minus_Plus:
                switch (targetType)
                {
                    case AccessType.ON_OFF:
                    case AccessType.Minus_OFF:
                    case AccessType.Plus_OFF:
                        return AccessType.OFF_OFF;
                    case AccessType.ON_ON:
                    case AccessType.Minus_ON:
                    case AccessType.Plus_ON:
                        return AccessType.OFF_ON;
                    case AccessType.ON_Plus:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_Plus:
                        return AccessType.OFF_Plus;
                    case AccessType.ON_Minus:
                    case AccessType.Minus_Minus:
                    case AccessType.Plus_Minus:
                        return AccessType.OFF_Minus;
                }
                break;
        }
#pragma warning restore IDE0010

        // Covers any source value not listed above, and any target not listed in the matching
        // inner switch, such as the bare OFF, ON, Plus or Minus.
        return targetType; // no combination of this and existing requested permission
    }
}
