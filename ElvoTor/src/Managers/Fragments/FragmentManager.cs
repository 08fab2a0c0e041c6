/*
 * Keeps a list of uniquely named fragment slots and a dictionary of fragment generators keyed by
 * fragment type. Each slot is built with that dictionary and the message manager. Registering a
 * duplicate slot name or generator type throws. Unregistering an unknown name or type also throws.
 * Looking up an unknown slot throws, except that GetSlot returns null while no slots exist.
 * Dispose disposes every slot, empties the list and then flushes memory.
 */
using System;
using System.Collections.Generic;

using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Fragments.DataModel;
using ElvoTor.Managers.Fragments.Exceptions;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Reports;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.MemoryManagement;

namespace ElvoTor.Managers.Fragments
{
    public class FragmentManager : ManagerBase, IFragmentManager
    {
        /// <summary>
        /// Slots in registration order. Names are unique because RegisterSlot checks SlotContains
        /// first, and every lookup is a linear scan by name.
        /// </summary>
        private List<FragmentSlot> m_slots;

        /// <summary>
        /// At most one generator per fragment type. The same dictionary instance is handed to every
        /// slot that RegisterSlot creates.
        /// </summary>
        private Dictionary<FragmentType, Func<FragmentType, Fragment>> m_fragmentGenerators;

        /// <summary>
        /// Stays null until the MessageManager property first resolves it, which happens when the
        /// first slot is registered.
        /// </summary>
        private IMessageManager m_messageManager = null;

        public FragmentManager()
        {
            m_slots = new List<FragmentSlot>();
            m_fragmentGenerators = new Dictionary<FragmentType, Func<FragmentType, Fragment>>();
        }

        public override void Dispose()
        {
            // iMax is read once; that is sound here because disposing a slot does not remove it
            // from the list.
            for (int i = 0, iMax = m_slots.Count; i < iMax; ++i)
            {
                m_slots[i].Dispose();
            }

            m_slots.Clear();

            // Flush memory
            new MemoryManagement().FlushMemory();
        }


        #region Properties

        private IMessageManager MessageManager
        {
            get
            {
                // Resolves and caches on first use. If the service locator yields null, the field
                // stays null and the lookup is repeated on the next access.
                if (m_messageManager == null)
                {
                    // Get the instance because it more also advantegous not to have any cross-manager-references
                    m_messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }

                return m_messageManager;
            }
        }

        #endregion


        #region FragmentSlot

        public FragmentSlot RegisterSlot(string slotName, double maximizedWidth, double maximizedHeight)
        {
            // A null or empty name is rejected with a bare ArgumentException before any duplicate
            // check.
            if (string.IsNullOrEmpty(slotName))
            {
                throw new ArgumentException();
            }

            if (SlotContains(slotName))
            {
                throw new FragmentManagerSlotNameAlreadyRegisteredException(slotName);
            }

            // The slot is created and configured before it is added, so if construction throws the
            // list is left unchanged.
            FragmentSlot slot = new FragmentSlot(slotName, m_fragmentGenerators, MessageManager);
            slot.MaximizedWidth = maximizedWidth;
            slot.MaximizedHeight = maximizedHeight;

            m_slots.Add(slot);

            return slot;
        }

        public void UnregisterSlot(string slotName)
        {
            // Names are unique, so the first match is the only one. Returning right after RemoveAt
            // keeps the loop from using the now stale iMax.
            for (int i = 0, iMax = m_slots.Count; i < iMax; ++i)
            {
                if (m_slots[i].SlotName == slotName)
                {
                    m_slots[i].Dispose();
                    m_slots.RemoveAt(i);

                    return;
                }
            }

            // Reached only when no slot carried the name, including when the list is empty.
            throw new FragmentManagerSlotNameNotFoundException(slotName);
        }

        #endregion


        #region FragmentGenerators

        public void RegisterFragmentGenerator(FragmentType fragmentType, Func<FragmentType, Fragment> generator) 
        {
            Func<FragmentType, Fragment> result;
            // Checking first turns a duplicate key into a domain exception carrying the fragment
            // type, instead of the ArgumentException Dictionary.Add would throw.
            if (m_fragmentGenerators.TryGetValue(fragmentType, out result))
            {
                throw new FragmentManagerFragmentGeneratorAlreadyRegisteredException(fragmentType);
            }

            m_fragmentGenerators.Add(fragmentType, generator);
        }

        public void UnregisterFragmentGenerator(FragmentType fragmentType) 
        {
            Func<FragmentType, Fragment> result;
            if (!m_fragmentGenerators.TryGetValue(fragmentType, out result))
            {
                throw new FragmentManagerFragmentGeneratorNotFoundException(null, fragmentType);
            }

            bool returnValue = m_fragmentGenerators.Remove(fragmentType);
        }

        public void DisposeFragmentGenerators()
        {
            // Removes every generator but leaves all registered slots in place.
            m_fragmentGenerators.Clear();
        }

        #endregion


        #region Helpers

        public FragmentSlot GetSlot(string slotName)
        {
            int count = m_slots.Count;

            for (int i = 0; i < count; ++i)
            {
                if (m_slots[i].SlotName == slotName)
                {
                    return m_slots[i];
                }
            }

            // An empty list yields null, while an unknown name with at least one slot throws. For
            // example, with no slots GetSlot("x") returns null, but with only slot "a" registered
            // it throws.
            if (count == 0)
            {
                return null;
            }

            throw new FragmentManagerSlotNameNotFoundException(slotName);
        }

        /// <summary>
        /// Uses string equality, so the comparison is ordinal and case-sensitive, matching GetSlot
        /// and UnregisterSlot.
        /// </summary>
        private bool SlotContains(string slotName)
        {
            for (int i = 0, iMax = m_slots.Count; i < iMax; ++i)
            {
                if (m_slots[i].SlotName == slotName)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }

}
