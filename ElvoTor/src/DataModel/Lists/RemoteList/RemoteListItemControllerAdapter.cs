/*
 * Shows a Controller as a remote list row. Name and Marking read from the wrapped controller.
 * Their setters write to it, run UpdateControllerCommand on it and then call Changed, while
 * LastHeartbeat writes without that command. Properties not overridden here use the base class
 * fields.
 */
using System;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.Interfaces;

namespace ElvoTor.DataModel.Lists.RemoteList
{
    public class RemoteListItemControllerAdapter : RemoteListItemAdapter
    {
        private Controller controller;

        public RemoteListItemControllerAdapter(Controller controller)
        {
            this.controller = controller;
            // Copies IDSystem and builds a Controller-typed ID from the controller's ID; a null
            // controller throws NullReferenceException here.
            IDSystem = controller.IDSystem;
            ID = new RemoteListItemID(RemoteListItemType.Controller, controller.ID);
        }

        public Controller Underlyingcontroller { get { return controller; } }

        public override string Name
        {
            get { return controller.Name; }
            set
            {
                if (controller.Name != value)
                {
                    controller.Name = value;
                    new UpdateControllerCommand().Execute(controller);
                    Changed("Name");
                }
            }
        }

        public override string Marking
        {
            get { return controller.Marking; }
            set
            {
                if (controller.Marking != value)
                {
                    controller.Marking = value;
                    new UpdateControllerCommand().Execute(controller);
                    Changed("Marking");
                }
            }
        }

        public override DateTime? LastHeartbeat
        {
            get
            {
                return controller.LastHeartbeat;
            }
            set
            {
                // Only the wrapped controller object is changed here; no UpdateControllerCommand
                // runs for a heartbeat.
                if (controller.LastHeartbeat != value)
                {
                    controller.LastHeartbeat = value;
                    Changed("LastHeartbeat");
                }
            }
        }
    }
}
