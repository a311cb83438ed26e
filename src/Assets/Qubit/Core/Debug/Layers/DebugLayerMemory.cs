/*
 * Debug layer that shows a single "refresh" button and, when a button is handled, asks the
 * MemoryWatcher singleton to start fetching textures. It names itself during build and sets its
 * two touch positions once engine setup completes.
 */
using UnityEngine;

///////////////////////////////////////////////// class
public class DebugLayerMemory : DebugLayer
{
    ///////////////////////////////////////////////// vars
    ///////////////////////////////////////////////// properties
    ///////////////////////////////////////////////// cycle
    protected override void build()
    {
        base.build();

        layerName = "dLayer-memory";
    }

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        // Both touch positions are the same point, (.5, 0).
        Vector2[] _positions = new Vector2[2] { new Vector2(.5f, 0f), new Vector2(.5f, 0f) };
        setupTouchPositions(_positions);
    }

    ///////////////////////////////////////////////// input
    ///////////////////////////////////////////////// behaviour
    ///////////////////////////////////////////////// actions
    protected override void drawGui()
    {
        base.drawGui();

        // The base GUI is still drawn first; only this layer's own button is skipped while hidden.
        if (!_visible) return;

        drawButton("refresh");
    }

    protected override void solveButton(string buttonName)
    {
        base.solveButton(buttonName);

        // Runs for whatever button name arrives, not only "refresh".
        MemoryWatcher.get().startFetchingTextures();
    }

    ///////////////////////////////////////////////// event handlers
    ///////////////////////////////////////////////// utils
    ///////////////////////////////////////////////// commands
}
