/*
 * Holds two strings, Hostname and MagicInfo, which the constructor sets to empty rather than null;
 * the setters accept any value, null included.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public class AutodiscoverControllerResult
    {
        private string _hostname;
        private string _magicinfo;

        public AutodiscoverControllerResult()
        {
            Hostname = "";
            MagicInfo = "";
        }
        
        
        public string Hostname
        {
            get => _hostname;
            set => _hostname = value;
        }
        public string MagicInfo
        {
            get => _magicinfo;
            set => _magicinfo = value;
        }
    }
}
