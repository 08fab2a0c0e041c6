/*
 * Holds the table of contents as an ordered list of section entries. NumberOfSections is taken
 * from the list's Count, so it stays in step when items are added to or removed from TOCList.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFITOC
    {
        #region Fields

        private List<SGUFITOCItem> _TOCList = new List<SGUFITOCItem>();

        #endregion Fields

        #region Constructors

        public SGUFITOC()
        {
        }

        #endregion Constructors

        #region Properties

        public int NumberOfSections
        {
            get
            {
                return _TOCList.Count;
            }
        }

        public List<SGUFITOCItem> TOCList
        {
            get
            {
                return _TOCList;
            }
        }

        #endregion Properties
    }
}
