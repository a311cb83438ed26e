/// <summary>
/// The memory the game uses, refreshed on demand
/// </summary>
public class GameMemory
{
    protected static GameMemory manager;

    public long usedBytes;

    public static GameMemory get()
    {
        if (manager == null)
        {
            manager = new GameMemory();
            manager.manualUpdate();
        }
        return manager;
    }

    public void manualUpdate()
    {
        usedBytes = System.GC.GetTotalMemory(false);
    }
}
