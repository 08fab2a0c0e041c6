/*
 * Moves the person records of one system between the data model and this XML section. GetData
 * fills Persons from the system's persons but stores no photo bytes. SaveData writes each listed
 * person back and attaches photos supplied from outside the backup.
 */
using ElvoTor.DataModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("Persons")]
    public class MBSectionPersons : ElvoTor.FileFormats.Backup.DataParts.Base.MBDataPart
    {
        private List<ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionPerson> _Persons;

        #region Constructor
        public MBSectionPersons()
        {
            Persons = new List<ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionPerson>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each entry serializes as a repeated Person element directly under the Persons root, with
        /// no wrapping list element.
        /// </summary>
        [XmlElement("Person")]
        public List<ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionPerson> Persons
        {
            get { return _Persons; }
            set { _Persons = value; }
        }
        #endregion

        #region Public Methods
        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<ElvoTor.DataModel.Person> persons = PersonsTransceiver.GetPersonsBySystem(idSystem);
            int count = persons.Count;

            for (int i = 0; i < count; i++)
            {
                ElvoTor.DataModel.Person person = persons[i];

                MBSectionPerson mbPerson = new MBSectionPerson();
                mbPerson.GetData(context, person);
                // Replaces whatever Photo holds after GetData with an empty array, so the section
                // carries no photo bytes.
                mbPerson.Photo = new byte[0];
                // Persons is appended to and never cleared, so a second GetData call on one
                // instance adds every person again.
                Persons.Add(mbPerson);
            }
        }

        public void SaveData(MBContext context, int idSystem, ObservableCollection<PersonPhoto> personPhotos, string systemNumber)
        {
            List<PersonPhoto> onDemandPhotos = new List<PersonPhoto>();
            if (personPhotos != null)
            {
                // Only photos whose MKS equals systemNumber are kept. A null personPhotos leaves
                // the list empty, so no photo is applied to any person.
                onDemandPhotos = new List<PersonPhoto>(personPhotos).FindAll(p => p.MKS == systemNumber);
            }

            int count = Persons.Count;

            for (int i = 0; i < count; i++)
            {
                ElvoTor.FileFormats.Backup.DataParts.Sections.MBSectionPerson mbPerson = Persons[i];
                // Find takes the first kept photo with the same ID. With no match, Photo keeps the
                // value read from the backup, which GetData wrote as an empty array.
                PersonPhoto photo = onDemandPhotos.Find(p => p.ID == mbPerson.ID);
                if (photo != null)
                {
                    mbPerson.Photo = photo.Photo;
                }
                mbPerson.SaveData(context, idSystem);
            }
        }
        #endregion
    }
}
