/*
 * Holds the CKey records of one system for the XML backup. GetData fetches them through
 * CKeysTransceiver and wraps each one in an MBSectionCKey, and SaveData hands every stored entry
 * back with a target system id.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("CKeys")]
    public class MBSectionCKeys : MBDataPart
    {
        private List<MBSectionCKey> _CKeys;

        public MBSectionCKeys()
        {
            CKeys = new List<MBSectionCKey>();
        }

        /// <summary>
        /// Each entry is written as a repeated CKey element directly under the CKeys root, with no
        /// wrapping list element.
        /// </summary>
        [XmlElement("CKey")]
        public List<MBSectionCKey> CKeys
        {
            set { _CKeys = value; }
            get { return _CKeys; }
        }

        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<CKey> ckeyList = CKeysTransceiver.GetCKeysBySystem(idSystem);
            int count = ckeyList.Count;
            for (int i = 0; i < count; i++)
            {
                CKey ckey = ckeyList[i];
                MBSectionCKey mbckey = new MBSectionCKey();
                mbckey.GetData(context, ckey);
                // Entries are appended, so calling GetData twice on the same instance stores every
                // key twice.
                CKeys.Add(mbckey);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            int count = CKeys.Count;
            for(int i=0; i<count; i++) 
            {
                CKeys[i].SaveData(context, idSystem);
            }
        }
    }
}
