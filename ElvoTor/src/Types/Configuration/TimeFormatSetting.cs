/*
 * Clock format. Hours12 is 0, the default value.
 */
namespace ElvoTor.Types.Configuration
{
    public enum TimeFormatSetting
    {
        Hours12,
        Hours24
    }
}
