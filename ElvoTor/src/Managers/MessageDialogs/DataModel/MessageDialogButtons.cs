/*
 * Builds an ordered, observable collection of dialog buttons from one, two or three types, or from
 * an array. It marks one of them as the default by setting IsFocused. A hash set of the added
 * types mirrors the collection, so duplicates are rejected and the default can be checked for
 * membership. Each constructor that takes buttons adds them before setting the default, because
 * SetDefaultButton requires the default to be present already. The parameterless constructor
 * leaves the collection empty with no focused button.
 */
using ElvoTor.Managers.MessageDialogs.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Managers.MessageDialogs.DataModel
{
    public class MessageDialogButtons
    {
        /// <summary>
        /// Holds the types added to Buttons and is filled only by AddButton, so the two stay in
        /// step during construction.
        /// </summary>
        private HashSet<MessageDialogButtonType> m_buttonsSet;

        public MessageDialogButtons()
        {
            Buttons = new ObservableCollection<MessageDialogButton>();

            m_buttonsSet = new HashSet<MessageDialogButtonType>();
        }

        public MessageDialogButtons(MessageDialogButtonType[] buttons, MessageDialogButtonType defaultButton)
        {
            Buttons = new ObservableCollection<MessageDialogButton>();

            m_buttonsSet = new HashSet<MessageDialogButtonType>();

            // A null array makes the foreach throw. A repeated type throws ArgumentException
            // partway through, so no instance is produced.
            foreach (MessageDialogButtonType button in buttons)
            {
                AddButton(button);
            }

            SetDefaultButton(defaultButton);
        }

        /// <summary>
        /// With a single button, that button is also the default and ends up focused.
        /// </summary>
        public MessageDialogButtons(MessageDialogButtonType button1)
        {
            Buttons = new ObservableCollection<MessageDialogButton>();

            m_buttonsSet = new HashSet<MessageDialogButtonType>();

            AddButton(button1);

            SetDefaultButton(button1);
        }

        public MessageDialogButtons(MessageDialogButtonType button1, MessageDialogButtonType button2, MessageDialogButtonType defaultButton)
        {
            Buttons = new ObservableCollection<MessageDialogButton>();

            m_buttonsSet = new HashSet<MessageDialogButtonType>();

            AddButton(button1);
            AddButton(button2);

            SetDefaultButton(defaultButton);
        }

        public MessageDialogButtons(MessageDialogButtonType button1, MessageDialogButtonType button2, MessageDialogButtonType button3, MessageDialogButtonType defaultButton)
        {
            Buttons = new ObservableCollection<MessageDialogButton>();

            m_buttonsSet = new HashSet<MessageDialogButtonType>();

            AddButton(button1);
            AddButton(button2);
            AddButton(button3);

            SetDefaultButton(defaultButton);
        }

        /// <summary>
        /// The reference is fixed after construction. The observable collection lets a bound view
        /// see its items.
        /// </summary>
        public ObservableCollection<MessageDialogButton> Buttons { get; }

        private void AddButton(MessageDialogButtonType button)
        {
            // For example, passing OK twice adds the first OK and throws on the second.
            if (m_buttonsSet.Contains(button))
            {
                throw new ArgumentException();
            }

            bool addResult = m_buttonsSet.Add(button);

            Buttons.Add(new MessageDialogButton(button));
        }

        private void SetDefaultButton(MessageDialogButtonType defaultButton)
        {
            if (!m_buttonsSet.Contains(defaultButton))
            {
                // A default that is not among the added buttons, such as Yes when only OK and
                // Cancel were given, throws ArgumentException.
                throw new ArgumentException();
            }

            // Cannot be null here, because membership was just confirmed against the set that
            // mirrors Buttons.
            MessageDialogButton dialogButton = GetButton(defaultButton);
            dialogButton.IsFocused = true;
        }

        /// <summary>
        /// Linear search that returns the first button with the type, or null when none matches.
        /// </summary>
        private MessageDialogButton GetButton(MessageDialogButtonType type)
        {
            foreach (MessageDialogButton button in Buttons)
            {
                if (button.ButtonType == type)
                {
                    return button;
                }
            }

            return null;
        }
    }
}
