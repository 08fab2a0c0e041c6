/*
 * Adds the ScheduleOverMidNight flag to the 1.2 firmware record; every higher firmware level calls
 * down through this Read, so its flag sits in the stream before the fields of 1.7 and up.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 3)]
    public class SGUFISectionFirmwares_1_3 : SGUFISectionFirmwares_1_2
    {
        #region Constructors
        public SGUFISectionFirmwares_1_3()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private bool _scheduleOverMidNight;

        #endregion Fields

        #region Properties
        public bool ScheduleOverMidNight
        {
            get { return _scheduleOverMidNight; }
            set { _scheduleOverMidNight = value; }
        }

        #endregion Properties

        #region Methods
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // If the 1.3 check fails the flag stays false and this level reads nothing from the
            // stream.
            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
            {
                return;
            }

            ScheduleOverMidNight = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
