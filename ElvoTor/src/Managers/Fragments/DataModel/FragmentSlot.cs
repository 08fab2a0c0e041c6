/*
 * Manages one named display slot that shows a single fragment at a time, builds fragments from a
 * per-type generator table, and can keep chosen fragments cached by ID for reuse.
 * SetActiveFragment is the entry point: it lets the outgoing fragment's view model refuse the
 * switch, picks a cached or newly generated fragment, swaps it in, disposes the outgoing one
 * unless it is cached, and announces the change through the message manager. The cache, the
 * current fragment and the maximized size are shared state. Size changes are pushed into the
 * current fragment and every cached one, and new fragments receive the size when they are
 * generated.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Fragments.Exceptions;
using ElvoTor.Managers.Fragments.Messages;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.Base;
using ElvoTor.Utils.MemoryManagement;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ElvoTor.Managers.Fragments.DataModel
{
    /// <summary>
    /// Change notification from the base class is raised only by the CurrentFragment setter; the
    /// other properties set their fields silently.
    /// </summary>
    public class FragmentSlot : PropertyChangedNotifier, IDisposable
    {
        /// <summary>
        /// Fragments kept alive between activations, keyed by FragmentID; an entry survives being
        /// switched away from and is disposed by a keepAlive=false reactivation of its ID or when
        /// the slot is disposed.
        /// </summary>
        private Dictionary<string, Fragment> _AllocatedFragments;
        /// <summary>
        /// Maps each fragment type to the function that builds it; the dictionary reference is
        /// stored as passed in, not copied, so later changes to the caller's dictionary are seen
        /// here.
        /// </summary>
        private Dictionary<FragmentType, Func<FragmentType, Fragment>> _FragmentGenerators;
        private Fragment _CurrentFragment;
        private double _MaximizedHeight;
        private double _MaximizedWidth;
        private IMessageManager _MessageManager;
        private string _SlotName;
        private bool _Visible;

        /// <summary>
        /// The slot starts hidden, with an empty cache and no current fragment; MaximizedWidth and
        /// MaximizedHeight stay at 0 until they are set.
        /// </summary>
        public FragmentSlot(string slotName, Dictionary<FragmentType, Func<FragmentType, Fragment>> generators, IMessageManager messageManager)
        {
            _AllocatedFragments = new Dictionary<string, Fragment>();
            SlotName = slotName;
            Visible = false;
            _FragmentGenerators = generators;
            _MessageManager = messageManager;
        }

        /// <summary>
        /// Releases the current fragment, then every cached one, drops the references and asks
        /// MemoryManagement to flush memory.
        /// </summary>
        public void Dispose()
        {
            if (_CurrentFragment != null)
            {
                _CurrentFragment.Dispose();
            }
            _DisposeFragments();
            _CurrentFragment = null;
            _FragmentGenerators = null;
            new MemoryManagement().FlushMemory();
        }

        public string SlotName
        {
            get
            {
                return _SlotName;
            }

            private set
            {
                _SlotName = value;
            }
        }

        public Fragment CurrentFragment
        {
            get
            {
                return _CurrentFragment;
            }

            // Raises the change notification on every assignment, even when the value is
            // unchanged; SetActiveFragment assigns through here so bindings see the swap.
            set
            {
                _CurrentFragment = value;
                Changed(nameof(CurrentFragment));
            }
        }

        public bool Visible
        {
            get
            {
                return _Visible;
            }

            // Visible is false at construction and afterwards is true exactly when the last
            // SetActiveFragment call used a type other than FragmentType.None.
            private set
            {
                _Visible = value;
            }
        }

        public double MaximizedWidth
        {
            get
            {
                return _MaximizedWidth;
            }

            set
            {
                // Skipping an equal value avoids pushing the size into every fragment again.
                if (_MaximizedWidth == value)
                {
                    return;
                }
                _MaximizedWidth = value;
                // Pushes the new width, together with the current height, into the current
                // fragment and all cached ones.
                _SetMaximizedValuesIntoInitializedFragments();
            }
        }

        public double MaximizedHeight
        {
            get
            {
                return _MaximizedHeight;
            }

            set
            {
                // Same early return as for the width, so an unchanged height triggers no push.
                if (_MaximizedHeight == value)
                {
                    return;
                }
                _MaximizedHeight = value;
                _SetMaximizedValuesIntoInitializedFragments();
            }
        }

        /// <summary>
        /// Switches the slot to the fragment for fragmentID. FragmentType.None skips generation
        /// and leaves the slot with no fragment and hidden. Returns null, with nothing changed,
        /// when the current view model refuses the transition.
        /// </summary>
        public Fragment SetActiveFragment(string fragmentID, FragmentType fragmentType, bool keepAlive)
        {
            Fragment fragment = null;
            Func<FragmentType, Fragment> generator = null;
            // With FragmentType.None this whole block is skipped: no generator lookup, no
            // ActiveFragmentChangingMessage and no TransitionAllowed check, so the current
            // fragment is replaced by null without asking its view model.
            if (fragmentType != FragmentType.None)
            {
                // A missing generator throws before any message is sent or any state changes.
                if (!_FragmentGenerators.TryGetValue(fragmentType, out generator))
                {
                    throw new FragmentManagerFragmentGeneratorNotFoundException(fragmentID, fragmentType);
                }
                if (_CurrentFragment != null)
                {
                    // The changing message is processed before the view model is asked, so
                    // listeners are told about the attempt even when the transition is then
                    // refused.
                    _MessageManager.Process(new ActiveFragmentChangingMessage(SlotName, _CurrentFragment.FragmentID, _CurrentFragment.FragmentType, _CurrentFragment));
                    // Each fragment's DataContext must be a ViewModelFragment; this cast, and the
                    // casts in the later calls, fail otherwise.
                    if (!((ViewModelFragment)_CurrentFragment.DataContext).TransitionAllowed())
                    {
                        return null;
                    }
                }
                // Example: with "B" cached, SetActiveFragment("B", t, true) reuses that instance
                // and calls Refresh instead of generating a new one; the generator for t is still
                // looked up first, so t must have one registered.
                if (_IsFragmentInDictionary(fragmentID))
                {
                    // Without keepAlive, the cached instance is removed and disposed, and a fresh
                    // one is generated and given its deferred setup and the current size limits.
                    if (!keepAlive)
                    {
                        _AddPreviousFragment(_GetFragment(fragmentID), false);
                        // The new instance is not put back in the cache, so switching away from it
                        // later disposes it.
                        fragment = _GenerateFragment(generator, fragmentType);
                    }
                    else
                    {
                        // The cached instance keeps its state; Refresh is the only reset it gets,
                        // and it does not go through DeferredConstructor again.
                        fragment = _GetFragment(fragmentID);
                        ((ViewModelFragment)fragment.DataContext).Refresh();
                    }
                }
                else
                {
                    fragment = _GenerateFragment(generator, fragmentType);
                    // Only keepAlive adds a new fragment to the cache. Example:
                    // SetActiveFragment("C", t, true) caches "C", so a later switch away leaves
                    // that instance alive for reuse.
                    if (keepAlive)
                    {
                        _AddPreviousFragment(fragment, keepAlive);
                    }
                }
            }
            // The previous fragment is captured before the swap and disposed only after
            // CurrentFragment points at the new one, and only when it is not cached.
            var previousFragment = _CurrentFragment;
            CurrentFragment = fragment;
            Visible = fragmentType != FragmentType.None;
            if (previousFragment != null)
            {
                if (!_IsFragmentInDictionary(previousFragment.FragmentID))
                {
                    previousFragment.Dispose();
                }
            }
            // The changed message goes out after the swap and disposal, carrying the requested ID
            // and type; with None the fragment argument is null.
            _MessageManager.Process(new ActiveFragmentChangedMessage(SlotName, fragmentID, fragmentType, fragment));
            // Activated is called last, after the changed message, and only when a fragment is
            // being shown.
            if (CurrentFragment != null)
            {
                ((ViewModelFragment)CurrentFragment.DataContext).Activated();
            }
            return fragment;
        }

        /// <summary>
        /// Returns the cached fragment for the ID, or null when none is cached.
        /// </summary>
        private Fragment _GetFragment(string fragmentID)
        {
            Fragment foundFragment = null;
            if (!_AllocatedFragments.TryGetValue(fragmentID, out foundFragment))
            {
                return null;
            }
            return foundFragment;
        }

        private bool _IsFragmentInDictionary(string fragmentID)
        {
            Fragment foundFragment = null;
            return _AllocatedFragments.TryGetValue(fragmentID, out foundFragment);
        }

        /// <summary>
        /// Disposes each cached fragment from a copied list, then empties the cache; the current
        /// fragment is handled separately by Dispose.
        /// </summary>
        private void _DisposeFragments()
        {
            var fragments = _AllocatedFragments.Values.ToList();
            int numFragments = fragments.Count;
            for (int i = 0; i < numFragments; i++)
            {
                fragments[i].Dispose();
            }
            _AllocatedFragments.Clear();
        }

        /// <summary>
        /// Reconciles the cache for one ID. keep=true adds the fragment when the ID is absent and
        /// leaves an existing entry untouched. keep=false removes and disposes the stored instance,
        /// found by ID rather than the one passed in. The other two combinations do nothing.
        /// </summary>
        private void _AddPreviousFragment(Fragment fragment, bool keep)
        {
            Fragment fragmentIngrid = null;
            var isFragmentStored = _AllocatedFragments.TryGetValue(fragment.FragmentID, out fragmentIngrid);
            var maintainFragment = isFragmentStored && keep;
            if (maintainFragment)
            {
                return;
            }
            else if (!isFragmentStored && !keep)
            {
                return;
            }
            else
            {
                if (!keep)
                {
                    var removed = _AllocatedFragments.Remove(fragment.FragmentID);
                    fragmentIngrid.Dispose();
                }
                if (keep)
                {
                    _AllocatedFragments.Add(fragment.FragmentID, fragment);
                }
            }
        }

        /// <summary>
        /// Builds a fragment and gives it its deferred setup and the current size limits.
        /// </summary>
        private Fragment _GenerateFragment(Func<FragmentType, Fragment> generator, FragmentType fragmentType)
        {
            Fragment fragment = generator(fragmentType);
            ((ViewModelFragment)fragment.DataContext).DeferredConstructor();
            // Fragments start with the slot's current maximized size; later size changes reach
            // them only while they are current or cached.
            _UpdateFragmentWithMaximizedValues(fragment);
            return fragment;
        }

        private void _UpdateFragmentWithMaximizedValues(Fragment fragment)
        {
            fragment.MaximizedWidth = MaximizedWidth;
            fragment.MaximizedHeight = MaximizedHeight;
        }

        /// <summary>
        /// Copies both maximized values into the current fragment and each cached one; a fragment
        /// that is both current and cached is set twice.
        /// </summary>
        private void _SetMaximizedValuesIntoInitializedFragments()
        {
            if (_CurrentFragment != null)
            {
                _CurrentFragment.MaximizedWidth = MaximizedWidth;
                _CurrentFragment.MaximizedHeight = MaximizedHeight;
            }
            var fragments = _AllocatedFragments.Values.ToList();
            int length = fragments.Count;
            for (int i = 0; i < length; i++)
            {
                fragments[i].MaximizedWidth = MaximizedWidth;
                fragments[i].MaximizedHeight = MaximizedHeight;
            }
        }
    }
}
