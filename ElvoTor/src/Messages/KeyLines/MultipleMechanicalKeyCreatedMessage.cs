/*
 * Gathers several created mechanical keys in one message; the constructor starts with an empty
 * list and callers add keys after construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Messages.KeyLines
{
    public class MultipleMechanicalKeyCreatedMessage : MessageBase
    {
        public MultipleMechanicalKeyCreatedMessage()
        {
            MechanicalKeys = new List<MechanicalKey>();
        }

        #region Properties

        /// <summary>
        /// The public setter lets any holder replace the whole list, not just add to it.
        /// </summary>
        public List<MechanicalKey> MechanicalKeys { get; set; }

        #endregion Properties
    }
}
