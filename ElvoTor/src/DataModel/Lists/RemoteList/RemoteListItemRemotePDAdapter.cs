/*
 * Shows a RemotePD as a remote list row, wrapping it the same way the controller adapter wraps a
 * Controller. The Name and Marking setters write to the RemotePD, run UpdateRemotePDCommand on it
 * and call Changed. LastHeartbeat and RemotePDStatus only write the value and call Changed. Status
 * and IPAddress keep using the base class fields.
 */
using System;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.SubModel.RemotePDs;


namespace ElvoTor.DataModel.Lists.RemoteList
{
    public class RemoteListItemRemotePDAdapter : RemoteListItemAdapter
    {
        private RemotePD remotepd;

        public RemoteListItemRemotePDAdapter(RemotePD remotePD)
        {
            this.remotepd = remotePD;
            // IDSystem and the RemotePD-typed ID come from the wrapped object; a null argument
            // throws NullReferenceException here.
            IDSystem = remotePD.IDSystem;
            ID = new RemoteListItemID(RemoteListItemType.RemotePD, remotePD.ID);
        }

        public RemotePD UnderlyingRemotePD { get { return remotepd; } }

        public override string Name
        {
            get { return remotepd.Name; }
            set
            {
                if (remotepd.Name != value)
                {
                    remotepd.Name = value;
                    new UpdateRemotePDCommand().Execute(remotepd);
                    Changed("Name");
                }
            }
        }

        public override string Marking
        {
            get { return remotepd.Marking; }
            set
            {
                if (remotepd.Marking != value)
                {
                    remotepd.Marking = value;
                    new UpdateRemotePDCommand().Execute(remotepd);
                    Changed("Marking");
                }
            }
        }

        public override DateTime? LastHeartbeat
        {
            get
            {
                return remotepd.LastHeartbeat;
            }
            set
            {
                if (remotepd.LastHeartbeat != value)
                {
                    remotepd.LastHeartbeat = value;
                    Changed("LastHeartbeat");
                }
            }
        }

        public override RemotePDStatus RemotePDStatus
        {
            // Maps the list's RemotePDStatus onto the wrapped object's Status; the setter does not
            // run UpdateRemotePDCommand.
            get { return remotepd.Status; }
            set 
            {
                if (remotepd.Status != value)
                {
                    remotepd.Status = value;
                    Changed("RemotePDStatus");
                }
            }
        }
    }
}
