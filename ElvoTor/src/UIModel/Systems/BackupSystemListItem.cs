/*
 * Holds one system number as text; it stays null until set.
 */
namespace ElvoTor.UIModel.Systems;

public class BackupSystemListItem
{
    public string SystemNumber { get; set; }
}
