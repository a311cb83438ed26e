/*
 * A worker walks a path of room ids one step per Move, driven by its "range-anim" EngineRange, and
 * carries at most one box from the owner's shared boxes array. When a step finishes, EndMove
 * either trades boxes with another worker standing in the same room and sends that worker moving,
 * or delivers a finished box and picks up or swaps with a box lying in the room. The owner's
 * isMoving flag is cleared through setMovingEnded when the chain of moves settles. Init must run
 * after prop is assigned, since it resolves child components from it.
 */
using Homo;
using System.Collections;

[System.Serializable]
public class BerthaWorker {

    [UnityEngine.HideInInspector]
    public PropBase prop;

    [UnityEngine.HideInInspector]
    public PropBase workerProp;
    [UnityEngine.HideInInspector]
    public EngineRange animRange;

    [UnityEngine.HideInInspector]
    public MachineLogicMemoryBertha logic;

    [UnityEngine.HideInInspector]
    public UnityEngine.Transform boxTransform { get { return logic.boxes[boxIndex].prop.transform; } }


    [UnityEngine.HideInInspector]
    public int boxIndex;
    [UnityEngine.HideInInspector]
    public bool hasBox;

    public int[] path;
    public int pathIndex;

    [UnityEngine.HideInInspector]
    public float direction;

    public void Init(MachineLogicMemoryBertha origin)
    {
        animRange = PropBase.getPropBaseComponent<EngineRange>(prop, "range-anim");
        workerProp = PropBase.getPropBaseComponent<PropBase>(prop, "worker/prop-workerAnim");

        direction = 1;
        logic = origin;

        // Picks up a box already in the starting room at speed 100, so it snaps into place almost
        // at once.
        grabBoxInRoom(100);
    }


    public void Move()
    {
        // Each step is 1/(path.Length-1) of the range. For example, with 5 rooms the step is 0.25,
        // so progress 0.75 going forward gives target 1.0.
        float target = direction * (1f / (path.Length - 1)) + animRange.getProgress();

        // The room id modulo 3 gives a camera column: 0 is left, 1 is middle, 2 is right. For
        // example, room 4 falls in column 1.
        int currentIndex = (int)UnityEngine.Mathf.Repeat(path[pathIndex], 3);

        // The index moves with the old direction first. At an end of the path, the flip below only
        // takes effect on the next Move.
        pathIndex += (int)direction;

        if (target >= 1 || target <= 0)
            direction *= -1;

        int nextIndex = (int)UnityEngine.Mathf.Repeat(path[pathIndex], 3);

        // Camera transitions are queued only when the column changes. The source column picks
        // between the adjacent and the cross-screen variant.
        if (nextIndex != currentIndex)
            switch (nextIndex)
            {
                case 0:
                    if (currentIndex == 1)
                        logic.cameraControl.queueState("go-to-left", false, 0);
                    else
                        logic.cameraControl.queueState("go-right-to-left", false, 0);
                    break;
                case 1:
                    if (currentIndex == 0)
                        logic.cameraControl.queueState("go-left-to-middle", false, 0);
                    else
                        logic.cameraControl.queueState("go-right-to-middle", false, 0);
                    break;
                case 2:
                    if (currentIndex == 1)
                        logic.cameraControl.queueState("go-to-right", false, 0);
                    else
                        logic.cameraControl.queueState("go-left-to-right", false, 0);
                    break;
            }


        // The carried box's room is updated as the move starts, before the animation finishes.
        if (hasBox)
            logic.boxes[boxIndex].room = path[pathIndex];

        CoroutineManager.launch(IncrementMove(target)).onEnd += EndMove;
    }

    public void EndMove()
    {
        BerthaWorker otherWorker = checkRoomForWorker();

        if (otherWorker != null)
        {
            // The two workers exchange box index and carried flag. Their boxes are then moved onto
            // their new carriers, and the other worker starts its own Move once its box is
            // attached.
            int tempBoxIndex = boxIndex;
            bool tempHasBox = hasBox;

            boxIndex = otherWorker.boxIndex;
            otherWorker.boxIndex = tempBoxIndex;
            hasBox = otherWorker.hasBox;
            otherWorker.hasBox = tempHasBox;

            CoroutineManager.launch(attachBoxToWorker(10));

            CoroutineManager.launch(otherWorker.attachBoxToWorker(10)).onEnd += otherWorker.Move;

        }
        else
        {
            checkBoxValidation();

            grabBoxInRoom(10);
        }
    }

    /// <summary>
    /// Finds a box in the current room other than the carried one. If the worker's hands are empty,
    /// it attaches that box; otherwise it swaps the two boxes' positions and takes the room's box.
    /// Finishes by clearing the owner's isMoving flag, either directly or after the coroutine ends.
    /// </summary>
    void grabBoxInRoom(float speed = 1)
    {
        BerthaBoxe workerBox = checkRoomForBox();

        if (workerBox != null)
        {
            int boxIndexBuffer = 0;
            for (int i = 0; i < logic.boxes.Length; i++)
            {
                if (workerBox == logic.boxes[i])
                    boxIndexBuffer = i;
            }

            if (!hasBox)
            {
                hasBox = true;

                boxIndex = boxIndexBuffer;

                CoroutineManager.launch(attachBoxToWorker(speed)).onEnd += setMovingEnded;
            }
            else
            {
                // boxTransform is read here with the old boxIndex, so the old box goes to the room
                // box's spot. boxIndex must only be reassigned after this call. The old box's room
                // already equals this room, because Move updated it.
                CoroutineManager.launch(swapBoxesPosition(boxTransform, workerBox.prop.transform, speed)).onEnd += setMovingEnded;
                boxIndex = boxIndexBuffer;
            }

        }
        else
        {
            setMovingEnded();
        }
    }


    public IEnumerator IncrementMove(float rangeTarget)
    {
        animRange.setProgress(rangeTarget);
        // Loops until the range's progress is within 0.01 of the target, keeping the carried box
        // on the worker's position each frame.
        while (UnityEngine.Mathf.Abs(animRange.getProgress() - rangeTarget) > 0.01f)
        {
            if (hasBox)
                logic.boxes[boxIndex].prop.transform.position = workerProp.transform.position;
            yield return null;
        }
    }

    public IEnumerator swapBoxesPosition(UnityEngine.Transform box, UnityEngine.Transform otherBox, float speed = 1)
    {
        CoroutineInfo waitSwap1 = CoroutineManager.launch(moveTo(box, otherBox.position, speed));
        CoroutineInfo waitSwap2 = CoroutineManager.launch(moveTo(otherBox, box.position, speed));

        while (!waitSwap1.isDone() || !waitSwap2.isDone())
        {
            yield return null;
        }
        UnityEngine.Debug.Log("SwapDone");
    }

    public IEnumerator attachBoxToWorker(float speed = 1)
    {
        if (!hasBox)
        {
            setMovingEnded();
            yield break;
        }

        UnityEngine.Transform boxTransform = logic.boxes[boxIndex].prop.transform;

        CoroutineInfo waitMove = CoroutineManager.launch(moveTo(boxTransform, workerProp.transform.position, speed));


        while (!waitMove.isDone())
        {
            yield return null;
        }

    }

    /// <summary>
    /// Moves at speed units per second of GameTime and snaps to the destination once within 0.1.
    /// </summary>
    public IEnumerator moveTo(UnityEngine.Transform target, UnityEngine.Vector3 to, float speed = 1)
    {
        while (UnityEngine.Vector3.Distance(target.position, to) > 0.1f)
        {
            target.position = UnityEngine.Vector3.MoveTowards(target.position, to, GameTime.deltaTime * speed);
            yield return null;
        }

        target.position = to;
    }
    BerthaBoxe checkRoomForBox()
    {
        for (int i = 0; i < logic.boxes.Length; i++)
        {
            // Returns the first box whose room is the worker's current room, skipping the box the
            // worker itself carries.
            if (logic.boxes[i].room == path[pathIndex])
            {
                if (!hasBox || i != boxIndex)
                {
                    return logic.boxes[i];
                }
            }
        }
        return null;
    }

    BerthaWorker checkRoomForWorker()
    {
        for (int i = 0; i < logic.workers.Length; i++)
        {
            if (logic.workers[i] == this)
                continue;
            // Compares each other worker's current room with this one and returns the first match.
            if (logic.workers[i].path[logic.workers[i].pathIndex] == path[pathIndex])
            {
                return logic.workers[i];
            }
        }
        return null;
    }

    void checkBoxValidation()
    {
        if (!isBoxValid())
            return;

        // Delivery: room -1 marks the box as done and keeps it from matching any room lookup. The
        // worker's hands are then emptied.
        logic.boxes[boxIndex].room = -1;
        logic.boxes[boxIndex].prop.queueState("isDone", false, 0);
        hasBox = false;
        boxIndex = -1;
    }

    bool isBoxValid()
    {
        if (!hasBox)
            return false;

        return logic.boxes[boxIndex].isDone;
    }

    public void setMovingEnded()
    {
        logic.isMoving = false;
    }
}
