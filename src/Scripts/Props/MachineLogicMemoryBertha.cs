/*
 * Binds boxes to props named propBoxName plus an index, and workers likewise after a 20-frame
 * wait, then initializes each worker. Tap events move one worker at a time, guarded by isMoving,
 * which the workers clear when their moves settle.
 */
using UnityEngine;
using System.Collections;

public class MachineLogicMemoryBertha : MachineLogic {

    [Header("")]
    public string propWorkerName;
    public BerthaWorker[] workers;
    public bool isMoving;

    [Header("")]
    public string propBoxName;
    public BerthaBoxe[] boxes;

    [Header("")]
    public PropBase cameraControl;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].prop = PropBase.getPropByName(propBoxName + i);
            // Box i starts in room i.
            boxes[i].room = i;
        }

        CoroutineManager.launch(initProcss());

    }

    IEnumerator initProcss()
    {
        for (int i = 0; i < 20; i++)
        {
            yield return null;
        }

        for (int i = 0; i < workers.Length; i++)
        {
            workers[i].prop = PropBase.getPropByName(propWorkerName + i);
            workers[i].Init(this);
        }
    }

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);
        if (eventId.Contains("tap"))
        {
            // The worker index is the single character at position 4. For example, "tap-2" selects
            // worker 2.
            int workerIndex = int.Parse(eventId[4].ToString());
            if (!isMoving)
            {
                isMoving = true;
                workers[workerIndex].Move();
            }
        }
    }
}
