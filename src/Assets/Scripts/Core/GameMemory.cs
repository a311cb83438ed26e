using UnityEngine.Profiling;

/// <summary>
/// The memory the game uses, refreshed on demand and shown in the infos of the DebugManager
/// </summary>
public class GameMemory
{
    protected static GameMemory manager;

    public long usedBytes;
    public long reservedBytes;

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
        usedBytes = Profiler.GetTotalAllocatedMemoryLong();
        reservedBytes = Profiler.GetTotalReservedMemoryLong();

        DebugManager.get().setFixedInfo("memory", toMegaBytes(usedBytes) + " / " + toMegaBytes(reservedBytes) + " MB");
    }

    static string toMegaBytes(long bytes)
    {
        return (bytes / (1024f * 1024f)).ToString("0.0");
    }
}
