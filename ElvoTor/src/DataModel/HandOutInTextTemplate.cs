/*
 * Holds one text template record with a name, the template text and a template type, and supports
 * editing through copies. CloneEntity makes a detached copy that keeps the same ID, and
 * AssignEntity writes an edited copy back field by field. Validate checks only the Name column,
 * using HandOutInTextTemplateValidator.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Configuration;
using System;
using System.Windows;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// A hand-out or hand-in text template. As in the other entities, a setter that changes its
    /// value raises a change notification, so bound views and the Name validation are refreshed.
    /// </summary>
    public class HandOutInTextTemplate : IndexedEntity<int>
    {
        #region Attributes
        /// <summary>
        /// Name and TemplateText start as empty strings rather than null, so a new template can be
        /// bound and validated before any value is set.
        /// </summary>
        private String name = "";
        private String templateText = "";
        private HandOutInTextTemplateType templateType;
        #endregion

        #region Constructors
        public HandOutInTextTemplate() : base()
        {
        }

        #endregion

        public String Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name != value)
                {
                    this.name = value;                    
                    this.Changed(nameof(Name));
                }
            }
        }

        public String TemplateText
        {
            get
            {
                return this.templateText;
            }

            set
            {
                if (this.templateText != value)
                {
                    this.templateText = value;                    
                    this.Changed(nameof(TemplateText));
                }
            }
        }

        public HandOutInTextTemplateType TemplateType
        {
            get
            {
                return this.templateType;
            }

            set
            {
                if (this.templateType != value)
                {
                    this.templateType = value;                    
                    this.Changed(nameof(TemplateType));
                }
            }
        }

        #region Methods
        #region Entity management

        /// <summary>
        /// The ID is copied too, so the clone stands for the same record. Because the values go
        /// through the setters, each one that differs from the new object's defaults raises its own
        /// change notification on the clone.
        /// </summary>
        public HandOutInTextTemplate CloneEntity()
        {
            HandOutInTextTemplate newEntity = new HandOutInTextTemplate();

            newEntity.ID = this.ID;
            newEntity.Name = this.Name;
            newEntity.TemplateText = this.TemplateText;
            newEntity.TemplateType = this.TemplateType;
            return newEntity;
        }

        /// <summary>
        /// Writes the other entity's values into this instance in place, so existing bindings keep
        /// the same object. Only fields whose value actually differs raise a notification.
        /// </summary>
        public void AssignEntity(HandOutInTextTemplate handOutInTextTemplate)
        {
            this.ID = handOutInTextTemplate.ID;
            this.Name = handOutInTextTemplate.Name;
            this.TemplateText = handOutInTextTemplate.TemplateText;
            this.TemplateType = handOutInTextTemplate.TemplateType;
        }
        #endregion

        /// <summary>
        /// Only the "Name" column is checked; any other column name, including TemplateText, gets a
        /// new, empty CustomValidationResult.
        /// </summary>
        protected override CustomValidationResult Validate(String columnName)
        {
            switch (columnName)
            {
                case "Name":
                    return new HandOutInTextTemplateValidator().ValidateName(this.Name);
            }

            return new CustomValidationResult();
        }
        #endregion
    }
}
