// Stand-in for the hidden-string holder of the job processors: it decodes nothing and holds no
// plain text. Each member returns its own name.
namespace ElvoTor.Utils.Jobs.JobProcessors
{
    internal static class Strings
    {
        public static string _108BFFCB6452 => nameof(_108BFFCB6452);
        public static string _65E6AC3725E8 => nameof(_65E6AC3725E8);
        public static string _6C26CD112833 => nameof(_6C26CD112833);
        public static string _7A8B55C577F7 => nameof(_7A8B55C577F7);
        public static string _86DD0EF3FD43 => nameof(_86DD0EF3FD43);
        public static string _D444B5202558 => nameof(_D444B5202558);
        public static string k_JOB_it_is_required_to_reprogram_the_cylinder => nameof(k_JOB_it_is_required_to_reprogram_the_cylinder);
    }
}
