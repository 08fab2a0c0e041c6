/*
 * AA codes with fixed numbers. Unknown is -1 and None is 255, both outside the run of 0 to 29.
 */
namespace ElvoTor.Types.CLIQ
{
	public enum CLIQAACode
	{
		Unknown = -1,

		None = 255,

		Generic = 0,

		/// <summary>
		/// Counting restarts at 1 here, and the unvalued members below count up from it, so AAJapan
		/// is 18.
		/// </summary>
		Renvetec = 1,
		Belderia,
		IKON,
		Vachette,
		SOLID,
		Medeco,
		Sargent,
		Arrow,
		Laperche,
        TrioVing,
        Ruko,
        Mul_T_Lock,
        RENVETEC_US,
        RENVETEC_UK,
        RENVETEC_Balt,
        Medeco_Canada,
        FAB,
		AAJapan = FAB + 1,

		/// <summary>
		/// Takes 19, one past AAJapan. The members after it are offsets from it, from 20 up to 29.
		/// </summary>
		Tesa,
		/// <summary>
		/// Offsets from Tesa tie these to it: AANewZealand 19 up to Belderia_US 28.
		/// </summary>
		AANewZealand = Tesa + 1,
		AAAustralia = Tesa + 2,
		AASingapore = Tesa + 3,
		AAHongKong = Tesa + 4,
		AAChina = Tesa + 5,
		AAIndia = Tesa + 6,

		Keso = Tesa + 7,
		CorbinRusswin = Tesa + 8,

		Belderia_UK = Tesa + 9,
		Belderia_US = Tesa + 10
	}
}
