/*
 * Extends the 1.0 historic hand-out detail with full InDateTime and OutDateTime values, read from
 * the stream after all eleven 1.0 fields when CanReadMoreFields accepts level 1.1.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails
{
    [SGUFISectionDataClass(Types.SGUFISectionType.HandOutsHistoricDetails, 1, 1)]
    public class SGUFISectionHandOutsHistoricDetails_1_1 : SGUFISectionHandOutsHistoricDetails_1_0
    {
        #region Constructors
        public SGUFISectionHandOutsHistoricDetails_1_1()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private DateTime _inDateTime;
        private DateTime _outDateTime;
        #endregion Fields

        #region Properties
        public DateTime InDateTime
        {
            get { return _inDateTime; }
            set { _inDateTime = value; }
        }

        public DateTime OutDateTime
        {
            get { return _outDateTime; }
            set { _outDateTime = value; }
        }
        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
            {
                return;
            }

            // In is read before out here, the reverse of the 1.0 date order; if the 1.1 check
            // fails both stay DateTime.MinValue while the 1.0 fields keep whatever the base read
            // set.
            InDateTime = reader.ReadDateTime();
            OutDateTime = reader.ReadDateTime();
        }
        #endregion Methods
    }
}
