// Stand-in for the hidden-string decoder: it decodes nothing and holds no plain text. Each member
// returns its own name.
namespace E
{
    internal static class l211502616fab9e1f02898992aa0b7485
    {
        public static string l2733d820c7d37e78bb2e7c806c0ce158() { return nameof(l2733d820c7d37e78bb2e7c806c0ce158); }
        public static string l2b476a652de0a936ba0bc84ecbbf8aef() { return nameof(l2b476a652de0a936ba0bc84ecbbf8aef); }
        public static string l639c4a8898029a8184915fc211562c61() { return nameof(l639c4a8898029a8184915fc211562c61); }
        public static string l6eaa0df2b047fc9179ed764df53996eb() { return nameof(l6eaa0df2b047fc9179ed764df53996eb); }
        public static string l79d7ae3d2b397e235eeed769ff6d970b() { return nameof(l79d7ae3d2b397e235eeed769ff6d970b); }
        public static string l85cc8c73386beda59eac9f0d64b506b7() { return nameof(l85cc8c73386beda59eac9f0d64b506b7); }
        public static string l86eee247d584c4c0c655fc77911973aa() { return nameof(l86eee247d584c4c0c655fc77911973aa); }
        public static string l8819d264905ac20ebbc5329894c40281() { return nameof(l8819d264905ac20ebbc5329894c40281); }
        public static string l8af960a49a6ed54e8c5ce0531f5b6dfb() { return nameof(l8af960a49a6ed54e8c5ce0531f5b6dfb); }
        public static string l8e9dc0e970a26c273df4a5c799a16e00() { return nameof(l8e9dc0e970a26c273df4a5c799a16e00); }
        public static string l90515ea75badbef8a32e05b4aa322935() { return nameof(l90515ea75badbef8a32e05b4aa322935); }
        public static string ld7be2d168ceadb5ec20577798f696a4b() { return nameof(ld7be2d168ceadb5ec20577798f696a4b); }
        public static string lf266822f1eff14e62f3cc300e173c0c4() { return nameof(lf266822f1eff14e62f3cc300e173c0c4); }
    }
}
