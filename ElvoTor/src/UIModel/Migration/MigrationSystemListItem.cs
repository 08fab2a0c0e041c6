namespace ElvoTor.UIModel.Migration;

public class MigrationSystemListItem
{
    public string SystemNumber { get; set; }
}
