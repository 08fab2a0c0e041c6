/*
 * Toggles a key group's access to one side of a cylinder while in edit mode. Transition first
 * turns Both into a single side, then in support login it flips ON and OFF directly through
 * SupportCodeTransition; otherwise it runs a chain of checks that each return false on failure.
 * After the checks it loads the key group's Accesses record, reads the entry at the cylinder's
 * AccessesIndex and hands it to Edit. Edit either queues or deletes a cylinder job, or writes the
 * entry itself for PPlus. Any exception is logged, shown as a connection error and returned as
 * false.
 */
#nullable enable
using System;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Login;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    ///     Lockchart logique - 編集モードでキーグループからシリンダーのアクセス変更
    /// </summary>
    public class LockchartAccessesKeyGroupForCylinderEditModeTransition : LockchartAccessesTransitionBase
    {
        /// <summary>   Constructor. </summary>
        public LockchartAccessesKeyGroupForCylinderEditModeTransition(): base() { }

        /// <summary>
        ///     変更
        /// </summary>
        /// <param name="cylinder">     cylinderのオブジェクト </param>
        /// <param name="keyGroup">     システム上にキーグループのオブジェクト </param>
        /// <param name="side">         ON=>OFF OFF=>ON   PPlus ON(Join)  Plus ON Minus OFF</param>
        /// <param name="silentMode">   無視（サイレント）モード </param>
        /// <returns>
        ///     変更成功する true 変更失敗する false   System上にキーグループの
        ///     オブジェクトでプログラムされたことが確定です。 true場合、次
        ///     のActionに進みます（EditModeとNormalモードのカウント観察ため
        ///     に作った）
        /// </returns>
        public bool Transition(Cylinder cylinder, KeyGroup keyGroup, LockchartAccessSide side, bool silentMode = false)
        {
            // The catch also covers the support-mode path, so a failed load or update there
            // returns false instead of true.
            try
            {
                if (side == LockchartAccessSide.Both)
                {
                    // Side A is probed with true in the slot that later carries silentMode; if A
                    // counts as programmed the toggle goes to A, otherwise to B without checking
                    // B.
                    if (CheckCylinderProgrammed(cylinder, LockchartAccessSide.A, true))
                        side = LockchartAccessSide.A;
                    else
                        side = LockchartAccessSide.B;
                }

                // Supportコードは例外
                if (ProgramContext.Current.LoginMode == LoginMode.Support)
                {
                    // Support mode skips every check below and reports success once the entry has
                    // been written.
                    SupportCodeTransition(cylinder, keyGroup.ID, side);
                    return true;
                }
                // Cylinders whose CLIQGroupA value is at or above this threshold are rejected
                // before any other check runs.
                if (cylinder.CLIQGroupA >= 65530)
                    return false;
                //
                // システム上にCylinder Electronic Typeチェック
                //
                if (!IsCylinderElectronicSide(cylinder, side))
                    return false;

                //
                // システム上にCylinderがプロブラムされたことをチェック
                //
                if (!CheckCylinderProgrammed(cylinder, side, silentMode))
                    return false;

                // 
                // システム上にKeyGroupがプロブラムされたことをチェック
                //
                if (!CheckKeyGroupProgrammed(keyGroup, silentMode))
                    return false;

                //
                // システム上にCK 接続データベースにシリンダーへのアクセスを
                // できるチェック
                //
                if (!CheckCKeyCanAccessCylinder(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, side, false))
                    return false;

                //
                // CylinderAccess に対する一致のコードを持っているKeyGroupの
                // AccessesオブジェクトをDBから取得
                //
                Accesses itemKeyGroupRel = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                // AccessesIndex selects this cylinder's entry inside the key group record; the
                // later SetAccess calls write back at the same index.
                AccessTypes access = itemKeyGroupRel.GetAccess(cylinder.AccessesIndex);

                // An empty entry leaves nothing to toggle, so the method stops before any job is
                // created.
                if (access.IsEmpty())
                    return false;

                // The result of Edit becomes the result of the whole transition, and true lets the
                // caller go on to its next action.
                return Edit(itemKeyGroupRel, cylinder, keyGroup, side, access);
            }
            catch (System.Exception ex)
            {
                // The exception is logged first, so it is recorded even while the error dialog is
                // open.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["AccountSystemConnectionError"]);
                return false;
            }
        }

        /// <summary>   Support code transition. </summary>
        /// <param name="cylinder">                     The cylinder. </param>
        /// <param name="keyGroupAccessesDataModelID">  Identifier for the key group accesses data model. </param>
        /// <param name="side">                         The side. </param>
        private void SupportCodeTransition(Cylinder cylinder, int keyGroupAccessesDataModelID, LockchartAccessSide side)
        {
            // This loads the same record as Transition but runs none of its checks.
            Accesses itemKeyGroupRel = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, keyGroupAccessesDataModelID);
            AccessTypes access = itemKeyGroupRel.GetAccess(cylinder.AccessesIndex);

            // The value stays None for any side other than A or B, and the switch below leaves
            // None unchanged.
            AccessType accessType = AccessType.None;
            if (side == LockchartAccessSide.A)
                accessType = access.A;
            if (side == LockchartAccessSide.B)
                accessType = access.B;

            // Only ON and OFF are flipped; Plus, Minus, PPlus and None are written back as they
            // were.
            switch (accessType)
            {
                case AccessType.OFF:
                    accessType = AccessType.ON;
                    break;
                case AccessType.ON:
                    accessType = AccessType.OFF;
                    break;
            }
            if (side == LockchartAccessSide.A)
                access.A = accessType;
            if (side == LockchartAccessSide.B)
                access.B = accessType;

            // The changed entry must be put back into the record before UpdateAccesses, or the
            // save would keep the old value.
            itemKeyGroupRel.SetAccess(cylinder.AccessesIndex, access);
            AccessesService.UpdateAccesses(itemKeyGroupRel);
        }

        /// <summary>   Edits. </summary>
        /// <param name="itemKeyGroupRel">  The item key group rel. </param>
        /// <param name="cylinder">         The cylinder. </param>
        /// <param name="keyGroup">         The key group. </param>
        /// <param name="side">             The side. </param>
        /// <param name="accessTypes">      The access types. </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        private bool Edit(Accesses itemKeyGroupRel, Cylinder cylinder, KeyGroup keyGroup, LockchartAccessSide side, AccessTypes accessTypes)
        {
            // Any side other than B reads A. For example, with side B, A set to ON and B set to
            // OFF, result is OFF and the OFF case applies.
            AccessType result = accessTypes.A;
            if (side == LockchartAccessSide.B)
                result = accessTypes.B;
            switch (result)
            {
                case AccessType.ON:
                    // A stored ON leads to a job whose target has this side set to OFF, with the
                    // remove-permission reason.
                    return AddCylinderJob(cylinder, side, itemKeyGroupRel, AccessTypes.Get(accessTypes, side, AccessType.OFF), JobReason.RemoveKeyGroupPermission, keyGroup);
                case AccessType.OFF:
                    return AddCylinderJob(cylinder, side, itemKeyGroupRel, AccessTypes.Get(accessTypes, side, AccessType.ON), JobReason.AddKeyGroupPermission, keyGroup);
                case AccessType.Plus:
                    // A pending Plus is undone by deleting the job, and the side is set back to
                    // None.
                    return DeleteCylinderJob(cylinder, side, itemKeyGroupRel, AccessTypes.Get(accessTypes, side, AccessType.None), JobReason.AddKeyGroupPermission, keyGroup);
                case AccessType.Minus:
                    // A pending Minus is undone by deleting the job, and the side is set back to
                    // Plus.
                    return DeleteCylinderJob(cylinder, side, itemKeyGroupRel, AccessTypes.Get(accessTypes, side, AccessType.Plus), JobReason.RemoveKeyGroupPermission, keyGroup);
                case AccessType.PPlus:
                    //
                    // これは編集モードに変更するは元ある既存接続を強制削除やり強制のアクセス権を与える
                    //
                    itemKeyGroupRel.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(accessTypes, side, AccessType.Plus));
                    // No job is added or deleted here; only the stored entry changes from PPlus to
                    // Plus.
                    AccessesService.UpdateAccesses(itemKeyGroupRel);
                    return true;
            }
            // Any other state, for example None, changes nothing and reports failure.
            return false;
        }
    }
}
