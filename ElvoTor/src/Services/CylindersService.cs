/*
 * Keeps one system's cylinders in memory, loaded once through a lazily resolved cylinder
 * transceiver, and answers lookups from that copy. LoadEntitiesForContext fills three views
 * together: the base entity list, a dictionary keyed by AccessesIndex, and an index of cylinders
 * under their cylinder group ID. Commands call the transceiver and adjust these views in memory.
 * DataLoaded gates loading for any idSystem, so after one load, queries with another idSystem
 * still see the first system's cylinders until Reset clears the flag.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures;
using ElvoTor.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Services
{
    public class CylindersService :
        DataServiceBase<Cylinder, int>, ICylindersService
    {
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so two cylinders sharing an AccessesIndex make
        /// a load or CreateCylinder throw.
        /// </summary>
        private Dictionary<int, Cylinder> dictionaryCylinders = new Dictionary<int, Cylinder>();
        /// <summary>
        /// Ungrouped cylinders are filed here under their IDCylinderGroup of 0, like any other
        /// group.
        /// </summary>
        private ChildItemIndex<int, int, Cylinder> indexCylindersByParentCylinderGroup =
            new ChildItemIndex<int, int, Cylinder>();

        #region Private members

        private ICylindersTransceiver _Transceiver = null;
        private ICylindersTransceiver Transceiver
        {
            get
            {
                if (_Transceiver == null)
                {
                    _Transceiver = ServiceLocator.Current.GetService<ICylindersTransceiver>();
                }
                return _Transceiver;
            }
        }

        #endregion Private members

        #region Construction and initialization

        public CylindersService() : base(ListEntityType.Cylinders)
        { }

        #endregion Construction and initialization

        #region ICylindersService implementations

        #region Queries

        /// <summary>
        /// Gets and returns the number of Cylinders in the given system.
        /// </summary>
        /// <param name="idSystem">The ID of the system</param>
        /// <returns>The number of Cylinders in the system</returns>
        public int CountCylinders(
            int idSystem)
        {
            LoadEntitiesForContext(idSystem);
            return Entities.Count;
        }

        /// <summary>
        /// Gets and returns the Cylinders of the given system as a collection.
        /// </summary>
        /// <param name="idSystem">The ID of the system</param>
        /// <returns>A collection of Cylinder type objects</returns>
        public ObservableCollection<Cylinder> GetCylindersBySystem(
            int idSystem)
        {
            LoadEntitiesForContext(idSystem);
            return Entities;
        }

        #endregion Queries

        #region Commands

        public void CreateCylinder(Cylinder cylinder)
        {
            Transceiver.CreateCylinder(cylinder);

            // A load after the transceiver call picks up the new cylinder along with the rest, so
            // it is not added by hand here.
            if (!DataLoaded)
            {
                LoadEntitiesForContext(cylinder.IDSystem);
            }
            else
            {
                AddEntity(cylinder);

                // Runs after the transceiver has already created the cylinder, so a duplicate
                // AccessesIndex throws here with the stored record already written.
                dictionaryCylinders.Add(cylinder.AccessesIndex, cylinder);

                indexCylindersByParentCylinderGroup.AddChildItem(
                    cylinder.IDCylinderGroup, cylinder.ID, cylinder);
            }
        }

        public void UpdateCylinder(Cylinder cylinder)
        {
            LoadEntitiesForContext(cylinder.IDSystem);
            // Only the transceiver write happens here; a change of group is not reflected in the
            // group index unless ChangeParentCylinderGroup is used.
            Transceiver.UpdateCylinder(cylinder);
        }

        public void DeleteCylinder(Cylinder cylinder)
        {
            // Memory is cleared before the transceiver call, so if that call throws, the cylinder
            // is gone from memory but not from the store.
            RemoveEntity(cylinder);

            // Dictionary.Remove returns false rather than throwing when the key is absent.
            bool success = dictionaryCylinders.Remove(cylinder.AccessesIndex);

            indexCylindersByParentCylinderGroup.RemoveChildren(cylinder.IDCylinderGroup, cylinder.ID);

            Transceiver.DeleteCylinder(cylinder);
        }

        /// <summary>
        /// Same cleanup as DeleteCylinder, without touching the transceiver.
        /// </summary>
        public void RemoveCylinderFromMemory(Cylinder cylinder)
        {
            RemoveEntity(cylinder);

            bool success = dictionaryCylinders.Remove(cylinder.AccessesIndex);

            indexCylindersByParentCylinderGroup.RemoveChildren(cylinder.IDCylinderGroup, cylinder.ID);
        }

        #endregion Commands

        #region Cylinder Position Updates

        public void MoveCylinderPositionsInDB(int idSystem, int fromPosition, int offset)
        {
            Transceiver.MoveCylinderPositions(idSystem, fromPosition, offset);
        }

        /// <summary>
        /// Shifts each loaded cylinder at or after fromPosition, without using idSystem. Positions
        /// 1, 2, 3 with fromPosition 2 and offset 1 become 1, 3, 4.
        /// </summary>
        public void MoveCylinderPositionsInMemory(int idSystem, int fromPosition, int offset)
        {
            var count = Entities.Count;
            for (var i = 0; i < count; i++)
            {
                if (Entities[i].Position >= fromPosition)
                {
                    Entities[i].Position += offset;
                }
            }
        }

        public void MoveCylinderPositionsInDBInversed(int idSystem, int fromPosition, int offset)
        {
            Transceiver.MoveCylinderPositionsInversed(idSystem, fromPosition, offset);
        }

        #endregion Cylinder Position Updates

        #region Cylinder Queries

        public Cylinder GetCylinderByID(int idSystem, int idCylinder)
        {
            LoadEntitiesForContext(idSystem);
            return GetByID(idCylinder);
        }

        /// <summary>
        /// The first matching cylinder in list order wins. For cliqUID 7, 7 % 2 is 1, so only
        /// CLIQGroupA and CLIQUIDA are compared. A negative odd UID gives -1 from %, matches
        /// neither branch and yields null.
        /// </summary>
        public Cylinder GetCylinderByCLIQIdentity(int idSystem, int cliqGroup, int cliqUID)
        {
            LoadEntitiesForContext(idSystem);

            var count = Entities.Count;
            for (var i = 0; i < count; i++)
            {
                var cylinder = Entities[i];

                // ODD CLIQ UIDs equate to side A
                if (cliqUID % 2 == 1)
                {
                    //  Must have SIDE A CLIQ SET
                    if (cylinder.CLIQGroupA != 0)
                    {
                        if (cylinder.CLIQGroupA != cliqGroup)
                            continue;
                        if (cylinder.CLIQUIDA != cliqUID)
                            continue;

                        return cylinder;
                    }
                }

                // EVEN CLIQ UIDs equate to side B
                if (cliqUID % 2 == 0)
                {
                    // Must have SIDE B CLIQ SET
                    if (cylinder.CLIQGroupB != 0)
                    {
                        if (cylinder.CLIQGroupB != cliqGroup)
                            continue;
                        if (cylinder.CLIQUIDB != cliqUID)
                            continue;

                        return cylinder;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The scan is linear and returns the first match; string equality is ordinal, and a null
        /// externalID matches a cylinder whose IDExternal is null.
        /// </summary>
        public Cylinder GetCylinderByExternalID(int idSystem, string externalID)
        {
            LoadEntitiesForContext(idSystem);

            var count = Entities.Count;
            for (var i = 0; i < count; i++)
            {
                var cylinder = Entities[i];

                if (cylinder.IDExternal == externalID)
                {
                    return cylinder;
                }
            }
            return null;
        }

        #endregion Cylinder Queries

        #region Cylinder Parent Cylinder Group & Schedule Queries

        public void ChangeParentCylinderGroup(int idSystem, Cylinder cylinder, int fromIDCylinderGroup, int toIDCylinderGroup)
        {
            // Loads by cylinder.IDSystem; the idSystem parameter is not used.
            LoadEntitiesForContext(cylinder.IDSystem);

            // Only the index moves here; cylinder.IDCylinderGroup is not assigned, so the
            // transceiver receives the object as passed.
            indexCylindersByParentCylinderGroup.RemoveChildren(fromIDCylinderGroup, cylinder.ID);

            indexCylindersByParentCylinderGroup.AddChildItem(
                toIDCylinderGroup,
                cylinder.ID,
                cylinder);

            Transceiver.UpdateCylinder(cylinder);
        }

        public ObservableCollection<Cylinder> GetCylindersByCylinderGroup(CylinderGroup cylinderGroup)
        {
            LoadEntitiesForContext(cylinderGroup.IDSystem);
            return indexCylindersByParentCylinderGroup.GetChildren(cylinderGroup.ID);
        }

        public bool WasCylinderAssignedToCylinderGroup(int idSystem, int idCylinder, int idCylinderGroup)
        {
            // No load happens first, so this reads only what the index holds at the moment.
            var cylinders = indexCylindersByParentCylinderGroup.GetChildren(idCylinderGroup);

            var count = cylinders.Count;
            for (var i = 0; i < count; i++)
            {
                if (cylinders[i].ID == idCylinder)
                    return true;
            }
            return false;

        }
        public int GetPreviousAssignedCylinderGroup(Cylinder cylinder)
        {
            return indexCylindersByParentCylinderGroup.GetParentOfChildren(cylinder);
        }

        #endregion Cylinder Parent Cylinder Group & Schedule Queries

	/// <summary>
	/// Ungrouped means IDCylinderGroup is 0. The result is a new collection sorted by ID; adding to
	/// or removing from it leaves the service's list alone, though its items are the same objects.
	/// </summary>
	public ObservableCollection<Cylinder> GetUngroupedCylinders(int idSystem)
	{
	    ObservableCollection<Cylinder> listCylinders = new ObservableCollection<Cylinder>();

	    LoadEntitiesForContext(idSystem);

	    var count = Entities.Count;
	    for (var i = 0; i < count; i++)
	    {
		if (Entities[i].IDCylinderGroup == 0)
		{
		    listCylinders.Add(Entities[i]);
		}
	    }

	    // Sort by ID
	    var sorted = listCylinders.OrderBy(c => c.ID).ToList();
	    var result = new ObservableCollection<Cylinder>();
	    foreach (var item in sorted)
	    {
		result.Add(item);
	    }
	    return result;
	}

	/// <summary>
	/// Clearing DataLoaded first makes the next load actually reach the transceiver. Without
	/// forceReload the entity list and the group index are cleared; the dictionary is cleared on
	/// the next load.
	/// </summary>
	public void Reset(int idSystem, bool forceReload)
	{
	    DataLoaded = false;
	    if (forceReload)
	    {
		LoadEntitiesForContext(idSystem);
	    }
	    else
	    {
		ClearEntities();
		indexCylindersByParentCylinderGroup.Clear();
	    }
	}

        #endregion ICylindersService implementations

        #region Private Methods

        private void LoadEntitiesForContext(int idSystem)
        {
            // Returns without checking idSystem, so a different system is not loaded while
            // DataLoaded is set.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;

                // Fetched before anything is cleared, so a throwing transceiver leaves the current
                // views untouched.
                var cylinders = Transceiver.GetCylindersBySystem(idSystem);

                var count = cylinders.Count;

                ClearEntities();
                dictionaryCylinders.Clear();
                indexCylindersByParentCylinderGroup.Clear();

                for (var i = 0; i < count; i++)
                {
                    AddEntity(cylinders[i]);

                    dictionaryCylinders.Add(cylinders[i].AccessesIndex, cylinders[i]);

                    indexCylindersByParentCylinderGroup.AddChildItem(
                        cylinders[i].IDCylinderGroup, cylinders[i].ID, cylinders[i]);
                }

                // Set only after every cylinder is added; if a duplicate key throws midway,
                // DataLoaded stays false and the next call clears and retries. LoadingData is
                // reset in finally either way.
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        #endregion Private Methods
    }
}
