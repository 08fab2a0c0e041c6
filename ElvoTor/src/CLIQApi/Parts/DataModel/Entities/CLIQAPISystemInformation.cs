using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.Entities
{
    /// <summary>
    /// System record: identity, type and the system keys, as stored in the database.
    /// </summary>
    public class CLIQAPISystemInformation
    {
        public int IDSystem { get; set; }
        public CLIQAPIAACompany AACompany { get; set; }
        public string MKS { get; set; }
        public CLIQAPISystemType SystemType { get; set; }
        public CLIQAPIFCode SwFCode { get; set; }
        public ProtectedBytes Kdm { get; set; }
        public ProtectedBytes Kdes { get; set; }
        public ProtectedBytes KPWD { get; set; }
        public ProtectedBytes KCommonUpdateKey { get; set; }
    }
}
