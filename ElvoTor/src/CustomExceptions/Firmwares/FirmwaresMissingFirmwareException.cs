using ElvoTor.CustomExceptions.Base;

namespace ElvoTor.CustomExceptions.Firmwares
{
    public class FirmwaresMissingFirmwareException : CustomExceptionsBaseException
    {
        public FirmwaresMissingFirmwareException(string element, string id, string firmwareField, string firmwareID) : base(null, element + ": " + id, firmwareField + ": " + firmwareID)
        {
        }
    }
}
