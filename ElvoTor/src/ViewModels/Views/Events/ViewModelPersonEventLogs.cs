using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Parameters.Events;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.UIModel.Events;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.Events
{
    /// <summary>
    /// Event log of the person given in a ShowEventLogsParameter: the keys handed out to the
    /// person, with their hand-out and hand-in times.
    /// </summary>
    public class ViewModelPersonEventLogs : ViewModelBase
    {
        public object Element { get; private set; }

        public ObservableCollection<ViewEventHandOutItem> HandOutItems { get; private set; } = new ObservableCollection<ViewEventHandOutItem>();

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowEventLogsParameter>())
            {
                Element = ParameterManager.GetParameter<ShowEventLogsParameter>().Element;
            }
            LoadEvents();
            CloseVisible = true;
        }

        private void LoadEvents()
        {
            Person person = Element as Person;
            if (person == null)
            {
                return;
            }

            HandOutPersonType personType = person.Type == PersonType.Visitor ? HandOutPersonType.Visitor : HandOutPersonType.Employee;
            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;

            foreach (HandOut handOut in ServiceLocator.Current.GetService<IHandOutsService>().GetHandOuts(idSystem))
            {
                if (handOut.PersonType != personType || handOut.IDPerson != person.ID)
                {
                    continue;
                }

                ViewEventHandOutItem item = new ViewEventHandOutItem { HandOutDateTime = handOut.HandOutDateTime, HandInDateTime = handOut.IDHandIn != 0 ? handOut.HandInDateTime : System.DateTime.MinValue };
                switch (handOut.KeyType)
                {
                    case HandOutKeyType.ElectronicKey:
                        ElectronicKey electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(idSystem, handOut.IDKey);
                        item.Type = KeysInPossessionListItemType.ElectronicKey;
                        if (electronicKey != null) { item.Name = electronicKey.Name; item.Marking = electronicKey.Marking; item.AltMarking = electronicKey.AltMarking; }
                        break;
                    case HandOutKeyType.MechanicalKey:
                        MechanicalKey mechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(idSystem, handOut.IDKey);
                        item.Type = KeysInPossessionListItemType.MechanicalKey;
                        if (mechanicalKey != null) { item.Name = mechanicalKey.Name; item.Marking = mechanicalKey.Marking; item.AltMarking = mechanicalKey.AltMarking; }
                        break;
                    case HandOutKeyType.CKey:
                        CKey cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(idSystem, handOut.IDKey);
                        item.Type = KeysInPossessionListItemType.NormalCKey;
                        if (cKey != null) { item.Type = KeysInPossessionListItemCKeyAdapter.ItemType(cKey); item.Name = cKey.Name; item.Marking = cKey.Marking; }
                        break;
                }
                HandOutItems.Add(item);
            }
        }
    }
}
