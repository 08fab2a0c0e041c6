namespace ElvoTor.Services
{
    using System.Collections.ObjectModel;

    using ElvoTor.CLIQApi.Types;
    using ElvoTor.DataModel;
    using ElvoTor.Services.Base;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Transceivers.Interfaces;
    using ElvoTor.Types.CKeys;
    using ElvoTor.Types.UI;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Represents the service to handle CKeys
    /// </summary>
    public class CKeysService : DataServiceBase<CKey, int>, ICKeysService
    {
        private ICKeysTransceiver _Transceiver;

        private IUsersTransceiver _UsersTransceiver;

        /// <summary>
        /// Initializes a new instance of the <see cref="CKeysService"/> class.
        /// </summary>
        public CKeysService()
            : base(ListEntityType.CKeys)
        {
        }

        /// <summary>
        /// Gets the transceiver.
        /// </summary>
        /// <value>The transceiver.</value>
        private ICKeysTransceiver Transceiver
        {
            get
            {
                if (_Transceiver == null)
                {
                    // The transceiver is resolved on first use and then kept, so later changes in
                    // the locator registration have no effect.
                    _Transceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
                }

                return _Transceiver;
            }
        }

        /// <summary>
        /// Gets the users transceiver.
        /// </summary>
        /// <value>The users transceiver.</value>
        private IUsersTransceiver UsersTransceiver
        {
            get
            {
                if (_UsersTransceiver == null)
                {
                    _UsersTransceiver = ServiceLocator.Current.GetService<IUsersTransceiver>();
                }

                return _UsersTransceiver;
            }
        }

        /// <summary>
        /// get the Ckey in the database by CLIQ-Online identity (idSystem, group, uid)
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <param name="cliqGroup">cliq group</param>
        /// <param name="cliqUID">cliq UID</param>
        public CKey GetCKeyInDatabaseByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID)
        {
            // This goes straight to the database without filling the cache. The
            // GetCKeyByCLIQOIdentity method further down searches only the cached keys instead.
            return Transceiver.GetCKeyByCLIQOIdentity(idSystem, cliqGroup, cliqUID);
        }

        /// <summary>
        /// gets the ckeys by system.
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <returns>ckeys collection</returns>
        public ObservableCollection<CKey> GetCKeysBySystem(int idSystem)
        {
            CheckDataLoaded(idSystem);

            return Entities;
        }

        /// <summary>
        /// get the ckeys in possession by system.
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <param name="idPerson">id person</param>
        /// <returns>ckeys collection</returns>
        public ObservableCollection<CKey> GetCKeysInPossessionBySystem(int idSystem, int idPerson)
        {
            CheckDataLoaded(idSystem);

            ObservableCollection<CKey> ckeysInPossession = new ObservableCollection<CKey>();

            foreach (CKey ckey in Entities)
            {
                if (ckey.IDUser == idPerson)
                {
                    // An idPerson of 0 means the key has no holder. Without this check, asking for
                    // person 0 would return every unassigned key, so that case always gives an
                    // empty list.
                    if (idPerson != 0)
                    {
                        ckeysInPossession.Add(ckey);
                    }
                }
            }

            return ckeysInPossession;
        }

        /// <summary>
        /// get the ckeys for HandOut by system.
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <returns>ckeys collection</returns>
        public ObservableCollection<CKey> GetCKeysForHandOut(int idSystem)
        {
            CheckDataLoaded(idSystem);

            ObservableCollection<CKey> ckeysForHandOut = new ObservableCollection<CKey>();

            foreach (CKey ckey in Entities)
            {
                // A key can be handed out only if it is in stock, in functional programming mode,
                // and of type Normal or SubMaster. All three conditions must hold.
                if (ckey.Status == CKeyStatus.InStock)
                {
                    if (ckey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                    {
                        if (ckey.Type == CKeyType.Normal || ckey.Type == CKeyType.SubMaster)
                        {
                            ckeysForHandOut.Add(ckey);
                        }
                    }
                }
            }

            return ckeysForHandOut;
        }

        /// <summary>
        /// get the ckeys for HandIn by system.
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <returns>ckeys collection</returns>
        public ObservableCollection<CKey> GetCKeysForHandIn(int idSystem)
        {
            CheckDataLoaded(idSystem);

            ObservableCollection<CKey> ckeysForHandIn = new ObservableCollection<CKey>();

            foreach (CKey ckey in Entities)
            {
                if (ckey.Status == CKeyStatus.HandedOut)
                {
                    //// only normal ckeys and submasters can be ckeyholding
                    if (ckey.Type == CKeyType.Normal || ckey.Type == CKeyType.SubMaster)
                    {
                        ckeysForHandIn.Add(ckey);
                    }
                }
            }

            return ckeysForHandIn;
        }

        /// <summary>
        /// get the ckeys for HandIn by system.
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <param name="idPerson">id person</param>
        /// <returns>ckeys collection</returns>
        public ObservableCollection<CKey> GetCKeysForHandIn(int idSystem, int idPerson)
        {
            CheckDataLoaded(idSystem);

            ObservableCollection<CKey> ckeysForHandIn = new ObservableCollection<CKey>();

            foreach (CKey ckey in Entities)
            {
                if (ckey.Status == CKeyStatus.HandedOut)
                {
                    if (ckey.IDUser == idPerson)
                    {
                        //// only normal ckeys and submasters can be ckeyholding
                        if (ckey.Type == CKeyType.Normal || ckey.Type == CKeyType.SubMaster)
                        {
                            ckeysForHandIn.Add(ckey);
                        }
                    }
                }
            }

            return ckeysForHandIn;
        }

        /// <summary>
        /// create a ckey.
        /// </summary>
        /// <param name="cKey">ckey</param>
        public void CreateCKey(CKey cKey)
        {
            CheckDataLoaded(cKey.IDSystem);

            // The database write comes first. The key is cached only if CreateCKey does not throw.
            // Its ID should be non-zero by then, otherwise the key is added to the list but cannot
            // be found with GetCKeyByID.
            Transceiver.CreateCKey(cKey);

            AddEntity(cKey);
        }

        /// <summary>
        /// update a ckey.
        /// </summary>
        /// <param name="cKey">ckey</param>
        public void UpdateCKey(CKey cKey)
        {
            CheckDataLoaded(cKey.IDSystem);

            Transceiver.UpdateCKey(cKey);
        }

        /// <summary>
        /// lock a ckey.
        /// </summary>
        /// <param name="cKey">ckey</param>
        public void LockCKey(CKey cKey)
        {
            CheckDataLoaded(cKey.IDSystem);

            // The status is changed on the caller's object before the update is sent. If
            // UpdateCKey throws, the object keeps the new status even though the database was not
            // updated.
            cKey.Status = CKeyStatus.Locked;

            Transceiver.UpdateCKey(cKey);
        }

        /// <summary>
        /// unlock a ckey.
        /// </summary>
        /// <param name="cKey">ckey</param>
        public void UnlockCKey(CKey cKey)
        {
            CheckDataLoaded(cKey.IDSystem);

            //// put to HandedOut (or stock) depending on the user
            if (cKey.IDUser == 0)
            {
                cKey.Status = CKeyStatus.InStock;
            }
            else
            {
                cKey.Status = CKeyStatus.HandedOut;
            }

            Transceiver.UpdateCKey(cKey);
        }

        /// <summary>
        /// disable a ckey.
        /// </summary>
        /// <param name="cKey">ckey</param>
        public void DisableCKey(CKey cKey)
        {
            CheckDataLoaded(cKey.IDSystem);

            cKey.Status = CKeyStatus.Disabled;

            Transceiver.UpdateCKey(cKey);
        }

        /// <summary>
        /// gets a cKey by identifier.
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <param name="idCKey">id cKey</param>
        /// <returns>ckey</returns>
        public CKey GetCKeyByID(int idSystem, int idCKey)
        {
            CheckDataLoaded(idSystem);

            return this.GetByID(idCKey);
        }

        /// <summary>
        /// gets a cKey by external identifier.
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <param name="externalIDCKey">id cKey</param>
        /// <returns>ckey</returns>
        public CKey GetCKeyByExternalID(int idSystem, string externalIDCKey)
        {
            CheckDataLoaded(idSystem);

            int numEntities = Entities.Count;
            for (int n = 0; n < numEntities; n++)
            {
                // The comparison is ordinal and case-sensitive, and the first match wins. A null
                // externalIDCKey matches the first cached key whose IDExternal is null.
                if (Entities[n].IDExternal == externalIDCKey)
                {
                    return Entities[n];
                }
            }

            return null;
        }

        /// <summary>
        /// Resets the specified identifier system.
        /// </summary>
        /// <param name="idSystem">The identifier system.</param>
        public void Reset(int idSystem)
        {
            // After this, the next access reloads the keys for whatever idSystem that call passes.
            // The idSystem given here is not used.
            this.DataLoaded = false;

            ClearEntities();
        }

        /// <summary>
        /// Loads all ck Keys.
        /// </summary>
        /// <param name="idSystem">The identifier system.</param>
        public void LoadAllCKeys(int idSystem)
        {
            LoadCKeys(idSystem);
        }

        /// <summary>
        /// GetCKeyByCLIQOIdentity
        /// </summary>
        /// <param name="idSystem">id system</param>
        /// <param name="group">cliq group</param>
        /// <param name="uid">cliq UID</param>
        /// <returns>ckey or null</returns>
        public CKey GetCKeyByCLIQOIdentity(int idSystem, int group, int uid)
        {
            CheckDataLoaded(idSystem);

            int numEntities = Entities.Count;
            for (int n = 0; n < numEntities; ++n)
            {
                CKey ckey = Entities[n];
                // Only the group and UID are compared. idSystem is not checked, because the cache
                // holds a single system.
                if (ckey.CLIQGroup == group)
                {
                    if (ckey.CLIQUID == uid)
                    {
                        return ckey;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The cache holds one system at a time, but idSystem is only used when nothing is loaded
        /// yet. Once DataLoaded is true, a call for a different system returns the keys already
        /// cached, so a caller switching systems must call Reset first.
        /// </summary>
        private void CheckDataLoaded(int idSystem, bool ignoreLoadingData = false)
        {
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                ObservableCollection<CKey> ckeys;
                ckeys = Transceiver.GetCKeysBySystem(idSystem);

                int count = ckeys.Count;

                ClearEntities();
                for (int n = 0; n < count; n++)
                {
                    // Replacement keys are left out of this cache, so none of the lookups here can
                    // return them. LoadCKeys, by contrast, keeps them.
                    if (ckeys[n].Type != CKeyType.Replacement)
                    {
                        AddEntity(ckeys[n]);
                    }
                }

                // DataLoaded is set only after the loop finishes. If GetCKeysBySystem or AddEntity
                // throws, DataLoaded stays false and the next call tries the load again. In that
                // case the cache may be left partly filled.
                DataLoaded = true;
            }
            finally
            {
                // The finally block makes sure LoadingData is reset even when loading fails, so
                // listeners are not left showing a loading state.
                LoadingData = false;
            }
        }

        /// <summary>
        /// This always reloads, even when data is already loaded, and it keeps Replacement keys. A
        /// later call to CheckDataLoaded will not filter them out, because DataLoaded is already
        /// true.
        /// </summary>
        private void LoadCKeys(int idSystem, bool ignoreLoadingData = false)
        {
            try
            {
                LoadingData = true;

                ObservableCollection<CKey> ckeys;
                ckeys = Transceiver.GetCKeysBySystem(idSystem);

                int count = ckeys.Count;

                // Clearing both the list and the id dictionary first prevents a duplicate-key
                // exception in AddEntity when keys that are already cached are added again.
                ClearEntities();

                for (int n = 0; n < count; n++)
                {
                    AddEntity(ckeys[n]);
                }

                if (DataLoaded)
                {
                    System.Diagnostics.Debug.WriteLine("data already loaded");
                }

                // When data was already loaded, this assignment changes nothing, so no property
                // change or ListDataLoadedMessage is raised again.
                DataLoaded = true;
            }
            finally
            {
               LoadingData = false;
            }
        }
    }
}
