/*
 * Keeps named fragment slots, each registered with a maximized width and height, and one generator
 * per FragmentType that builds a Fragment from that type. Slots and generators can be
 * unregistered, and DisposeFragmentGenerators handles disposal of the generators.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Fragments.DataModel;
using ElvoTor.Types.Fragments;
using System;

namespace ElvoTor.Managers.Fragments.Interfaces
{
    public interface IFragmentManager : IManagerBase, IDisposable
    {	
        FragmentSlot RegisterSlot(string slotName, double maximizedWidth, double maximizedHeight);
        void UnregisterSlot(string slotName);

        FragmentSlot GetSlot(string slotName);

        void RegisterFragmentGenerator(FragmentType fragmentType, Func<FragmentType, Fragment> generator);
        void UnregisterFragmentGenerator(FragmentType fragmentType);

        void DisposeFragmentGenerators();
    }
}
