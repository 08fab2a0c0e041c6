/*
 * Date orders for display. DDMMYYYY is 0 and so is the default.
 */
namespace ElvoTor.Types.Configuration
{
	public enum DateFormatSetting
	{
		DDMMYYYY,
		YYYYMMDD,
		YYYYDDMM,
		DDYYYYMM,
		MMDDYYYY,
      MMYYYYDD
   }
}
