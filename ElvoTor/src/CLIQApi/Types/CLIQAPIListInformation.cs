namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// One entry of a device list (LOAL, LOAK, ...): the element and its access right.
    /// </summary>
    public class CLIQAPIListInformation
    {
        public int Group { get; set; }
        public int UID { get; set; }
        public int HolidayBan { get; set; }
        public int Index { get; set; }
        public int RightDate { get; set; }
        public int RightTime { get; set; }
    }
}
