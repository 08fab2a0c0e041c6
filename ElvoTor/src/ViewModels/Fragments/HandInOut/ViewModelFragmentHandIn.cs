using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Messages.HandIns;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.HandInOut
{
    /// <summary>
    /// Model of the key hand-in fragment, set up by the SetupHandInParameter that the page or the
    /// context menu that opened it added. The key and the text template are chosen in the hand-in
    /// dialogs, which answer by message, and the hand-in is confirmed through the hand-in actions.
    /// </summary>
    public class ViewModelFragmentHandIn : ViewModelFragment
    {
        public ViewModelFragmentHandIn()
        {
        }

        public HandInUISource UISource { get; private set; }

        /// <summary>
        /// The element the hand-in was started from; its type follows UISource.
        /// </summary>
        public object Element { get; private set; }

        /// <summary>
        /// The chosen electronic key, mechanical key or C-Key.
        /// </summary>
        public object Key { get; private set; }

        /// <summary>
        /// The hand-out of the chosen key, which the hand-in closes.
        /// </summary>
        public HandOut HandOut { get; private set; }

        public HandOutInTextTemplate TextTemplate { get; private set; }

        public string HandInText { get; set; } = "";

        /// <summary>
        /// For an electronic key: whether its validity, schedule and accesses are cleaned, as chosen
        /// in the clean-option dialog before the hand-in.
        /// </summary>
        public bool CleanAccesses { get; set; }

        public ICommand SelectKeyCommand { get; private set; }

        public ICommand SelectCKeyCommand { get; private set; }

        public ICommand SelectTextTemplateCommand { get; private set; }

        public ICommand ConfirmHandInCommand { get; private set; }

        private IHandInActions HandInActions => ServiceLocator.Current.GetService<IHandInActions>();

        public override void DeferredConstructor()
        {
            SelectKeyCommand = new RelayCommand(o => SelectKey(false));
            SelectCKeyCommand = new RelayCommand(o => SelectKey(true));
            SelectTextTemplateCommand = new RelayCommand(o => HandInActions.ShowSelectHandInTextTemplateList());
            ConfirmHandInCommand = new RelayCommand(o => ConfirmHandIn(), o => HandOut != null);

            MessageManager.Subscribe<HandInKeySelectedMessage>(OnKeySelected);
            MessageManager.Subscribe<HandInTextTemplateSelectedMessage>(OnTextTemplateSelected);

            Refresh();
        }

        /// <summary>
        /// The main slot keeps the page and refreshes it on each visit, so the setup that the page
        /// or menu opening it added is read here.
        /// </summary>
        public override void Refresh()
        {
            if (ParameterManager.ExistsParameter<SetupHandInParameter>())
            {
                SetupHandInParameter parameter = ParameterManager.GetParameter<SetupHandInParameter>();
                UISource = parameter.UISource;
                Element = parameter.Element;
                ClearHandIn();
            }

            SetKey(Element);
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<HandInKeySelectedMessage>(OnKeySelected);
            MessageManager.Unsubscribe<HandInTextTemplateSelectedMessage>(OnTextTemplateSelected);

            base.Dispose();
        }

        /// <summary>
        /// Started from a person, the dialogs list only that person's keys: the keys it holds, or
        /// the C-Key of its user.
        /// </summary>
        private void SelectKey(bool cKey)
        {
            if (Element is Person person)
            {
                ParameterManager.AddParameter(new SetupHandInKeyListParameter(cKey ? person.IDUser : person.ID, new List<object>()));
            }

            if (cKey)
            {
                HandInActions.ShowSelectHandInCKeyList();
            }
            else
            {
                HandInActions.ShowSelectHandInKeyList();
            }
        }

        private void OnKeySelected(HandInKeySelectedMessage message)
        {
            object key = message.Key;
            SetKey((key as KeyListItemElectronicKeyAdapter)?.UnderlyingElectronicKey ?? (key as KeyListItemMechanicalKeyAdapter)?.UnderlyingMechanicalKey ?? key);
        }

        private void OnTextTemplateSelected(HandInTextTemplateSelectedMessage message)
        {
            TextTemplate = message.HandInTextTemplate;
            HandInText = TextTemplate?.TemplateText ?? "";
            Changed(nameof(TextTemplate));
            Changed(nameof(HandInText));
        }

        private void SetKey(object key)
        {
            HandOut handOut = (key as ElectronicKey)?.HandOut ?? (key as MechanicalKey)?.HandOut ?? (key as CKey)?.HandOut;
            // A key's last hand-out stays linked after its hand-in, which marks it with its own ID.
            if (handOut == null || handOut.IDHandIn != 0)
            {
                return;
            }

            Key = key;
            HandOut = handOut;
            Changed(nameof(Key));
            Changed(nameof(HandOut));
        }

        private void ConfirmHandIn()
        {
            ForceToSaveFocusedElement();

            HandIn handIn = new HandIn
            {
                IDSystem = ProgramContext.Current.System.CurrentSystem.ID,
                IDHandOut = HandOut.ID,
                HandInText = HandInText ?? "",
                CreationDateTime = DateTime.Now
            };

            bool done = false;
            switch (HandOut.KeyType)
            {
                case HandOutKeyType.ElectronicKey:
                    CleanAccesses = HandInActions.ShowSelectHandInCleanOption();
                    done = HandInActions.HandInElectronicKey(handIn, CleanAccesses, false);
                    break;
                case HandOutKeyType.MechanicalKey:
                    done = HandInActions.HandInMechanicalKey(handIn, false);
                    break;
                case HandOutKeyType.CKey:
                    done = HandInActions.HandInCKey(handIn, false);
                    break;
            }

            // After a hand-in the page is ready for the next key.
            if (done)
            {
                ClearHandIn();
            }
        }

        /// <summary>
        /// Clears what the last hand-in or visit chose.
        /// </summary>
        private void ClearHandIn()
        {
            Key = null;
            HandOut = null;
            TextTemplate = null;
            HandInText = "";
            Changed(nameof(Key));
            Changed(nameof(HandOut));
            Changed(nameof(TextTemplate));
            Changed(nameof(HandInText));
        }
    }
}
