// What ProgressManager.CommitPrefs hands back: IsWorking while the save is being written.
public class SaveGameData
{
    public bool IsWorking;
}
