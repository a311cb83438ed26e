/*
 * Runs a memory game on a 4x4 tile grid lit through row and column LED banks. A "learning" event
 * plays a random sequence of distinct grid cells by lighting the matching LED rows and columns.
 * "gameplay" then walks the player through that sequence one tile at a time, advancing on each
 * "valid" event. Finishing a sequence raises sequenceWinCount, which picks the next, usually
 * longer, sequence length and drives the progress LEDs. The "door_*", "doors_ok" and "end" events
 * only play LED animations. setupOnce must run first to collect the LED and tile props by child
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MachineLogicOlfactif : MachineLogic
{
    public Transform ledsProgressCarry;

    public Transform ledsCarry;
    public Transform ledsCarry2;
    public PropBase ledSoundProp;

    public Transform tilesCarry;

    public List<PropBase> leds_progress;
    public List<PropBase> leds_h;
    public List<PropBase> leds_v;
    public List<PropBase> leds_h2;
    public List<PropBase> leds_v2;

    public List<PropBase> tiles;


    [Header("Learning")]
    public int[] seqsLearningLength;
    private int sequenceWinCount = 0;
    public float timeLedStayOn = 1f;
    public float timeBeforeNextLed = 1f;
    /// <summary>
    /// Position in sequenceCoords of the tile currently expected; -1 before the first tile of a
    /// round.
    /// </summary>
    private int sequenceIndex = -1;

    [Header("Debug")]
    public bool neverEnd = false;
    
    /// <summary>
    /// Cells chosen in the last learning pass, in play order, with x and y each from 0 to 3.
    /// </summary>
    private List<Vector2> sequenceCoords;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        /* progress */
        leds_progress = new List<PropBase>();

        // Collects progress LEDs ordered by the level number after the first underscore in their
        // name, e.g. "led_0" before "led_1"; children whose level is outside the array range are
        // left out.
        for (int i = 0; i < seqsLearningLength.Length; i++)
        {
            foreach (Transform t in ledsProgressCarry)
            {
                var nameSplit = t.name.Split('_');
                var lvl = int.Parse(nameSplit[1]);
                if (i == lvl)
                {
                    var propBase = t.GetComponent<PropBase>();
                    leds_progress.Add(propBase);
                }
            }
        }
        
        /* sorting leds */
        leds_v = new List<PropBase>();
        leds_v2 = new List<PropBase>();
        // Index i holds the first child whose name contains i followed by "v" or "h", so list
        // position matches grid column or row.
        for (int i = 0; i < 4; i++)
        {
            leds_v.Add(getPropBaseFromCarry(ledsCarry, i + "v"));
            leds_v2.Add(getPropBaseFromCarry(ledsCarry2, i + "v"));
        }
        leds_h = new List<PropBase>();
        leds_h2 = new List<PropBase>();
        for (int i = 0; i < 4; i++)
        {
            leds_h.Add(getPropBaseFromCarry(ledsCarry, i + "h"));
            leds_h2.Add(getPropBaseFromCarry(ledsCarry2, i + "h"));
        }

        /* init tiles */
        tiles = new List<PropBase>();
        for (int x = 0; x < 4; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                // Tile names are matched on the two digits x then y, e.g. "21" for x = 2, y = 1,
                // the same pattern getTile builds.
                tiles.Add(getPropBaseFromCarry(tilesCarry, "" + x + y));
            }
        }

        /* sequence */
        sequenceCoords = new List<Vector2>();


    }

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
    }

    private PropBase getPropBaseFromCarry(Transform carry, string pattern)
    {
        // Returns the first child whose name contains the pattern, or null when none does.
        foreach (Transform t in carry)
        {
            if (t.name.Contains(pattern))
            {
                return t.GetComponent<PropBase>();
            }
        }
        return null;

    }
    public override void eventSolving(string eventId)
	{
		
        base.eventSolving(eventId);
        
        LogHomo.machinelogic(name + " received : <color=red>" + eventId + "</color>", this);

        if (eventId == "setup")
        {
            // A new setup restarts the round count and the progress LEDs.
            sequenceWinCount = 0;
            progressionChange(sequenceWinCount);
        }
        else if (eventId == "learning")
        {
            LogHomo.machinelogic(name + " {logic} learning event", this);
            // Clears leftover properties from the previous round before a new sequence is shown.
            removeProperty("wrong");
            removeProperty("valid");
            removeProperty("sequence-valid");
            removeProperty("gameplay");

            StartCoroutine(processSequence());
            progressionChange(sequenceWinCount);
        }
        else if (eventId == "gameplay")
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                // Every tile is first put in "wrong"; setupNextTile then moves only the expected
                // tile to "valid".
                tiles[i].queueState("wrong", false, 0);
            }
            // Reset so setupNextTile advances to index 0, the first cell of the sequence.
            sequenceIndex = -1;
            setupNextTile();
        }
        else if (eventId == "wrong")
        {
            // Only the progress LED currently blinking is switched to "wrong"; the round count
            // stays as it is.
            _prop.queueState("wrong", false, 0);
            progressionWrong();
        }
        else if (eventId == "valid")
        {
            setupNextTile();
        }
        else if (eventId == "door_right")
        {
            StartCoroutine(processLightsright());
        }
        else if (eventId == "door_left")
        {
            StartCoroutine(processLightsLeft());
        }
        else if (eventId == "doors_ok")
        {
            StartCoroutine(processStopLights());
        }
        else if (eventId == "end")
        {
            StartCoroutine(lightLoop());
        }

	}

	public override bool isDone()
	{
		// Always false, so completion is signalled through the "done" state queued in
		// setupNextTile instead.
		return false;
	}

    protected void setupNextTile()
    {
        // Each call moves one step along the sequence; e.g. with three cells, the calls after
        // "gameplay" and two "valid" events light indices 0, 1 and 2, and the next call ends the
        // round.
        sequenceIndex++;
        if (sequenceIndex >= sequenceCoords.Count)
        {
            sequenceWinCount++;
            LogHomo.machinelogic(name + " <color=green>end of sequence == win !</color> won " + sequenceWinCount + " total sequences", this);
            // The round counts as a full win once the count reaches the number of rounds, unless
            // neverEnd keeps queuing "valid" instead.
            if (sequenceWinCount >= seqsLearningLength.Length  && !neverEnd)
            {
                _prop.queueState("done", false, 0);
            }
            else
            {
                _prop.queueState("valid", false, 0);
            }
            return;
        }

        var propBase = getTile(sequenceCoords[sequenceIndex]);
        LogHomo.machinelogic(name + "next coord : " + sequenceCoords[sequenceIndex] + " , idx : " + sequenceIndex + " (starting 'valid' state on matching tile " + propBase.name + ")", this);
        // Only this tile enters "valid"; a "valid" event from it leads to the next call here.
        propBase.queueState("valid", false, 0);
    }

    protected void progressionWrong()
    {
        for (int i = 0; i < leds_progress.Count; i++)
        {
            var st = leds_progress[i].getCurrentState();
            if (st != null)
            {
                // Only the LED in "blink" is changed; the getCurrentState null check skips LEDs
                // with no current state.
                if (leds_progress[i].isAtState("blink"))
                {
                    leds_progress[i].queueState("wrong", false, 0);
                }
            }
        }
    }

    protected void progressionChange(int idx)
    {
        for (int i = 0; i < leds_progress.Count; i++)
        {
            // Worked case for idx = 2: LEDs 0 and 1 go "on", LED 2 goes "blink", and later LEDs go
            // "off" or "hidden".
            if (i < idx)
            {
                leds_progress[i].queueState("on", false, 0);
            }
            else if (i == idx)
            {
                leds_progress[i].queueState("blink", false, 0);
            }
            else if (i > seqsLearningLength.Length)
            {
                leds_progress[i].queueState("hidden", false, 0);
            }
            else
            {
                leds_progress[i].queueState("off", false, 0);
            }
        }
    }
    
    IEnumerator processSequence()
    {
        // The previous sequence is dropped so selectRandomCoord can pick from all 16 cells again.
        sequenceCoords.Clear();
        yield return new WaitForSeconds(0.5f);

        int idx = 0;
        int count = getLearningSequenceQty();
        // Caps the loop at 30 steps whatever the requested length.
        int safe = 30;
        Vector2 lightCoord = Vector2.zero;

        LogHomo.machinelogic(name + " {Logic} start sequence (length : " + count + ")", this);

        while (idx < count && safe > 0)
        {
            if (lightCoord.magnitude != 0)
            {
                turnLight(lightCoord, false);
            }
            // Picks a cell not used earlier in this sequence, so no cell repeats within a round.
            lightCoord = selectRandomCoord();
            LogHomo.machinelogic(name + "  #" + idx + " -> selected coord : " + lightCoord, this);
            sequenceCoords.Add(lightCoord);
            turnLight(lightCoord, true);
            yield return new WaitForSeconds(timeLedStayOn);
            // Each cell stays lit for timeLedStayOn, then all its LEDs are dark for
            // timeBeforeNextLed before the next cell.
            turnLight(lightCoord, false);
            yield return new WaitForSeconds(timeBeforeNextLed);
            idx++;
            safe--;
        }
        if (safe <= 0)
        {
            Debug.LogError("safe !");
        }
        // Removing "learning" after the last cell marks the end of the shown sequence.
        removeProperty("learning");
    }

    protected int getLearningSequenceQty()
    {
        // Rounds past the end of the array reuse the last length; e.g. lengths {3, 4, 5} with 5
        // wins still give 5.
        return seqsLearningLength[Mathf.Min(sequenceWinCount, seqsLearningLength.Length - 1)];
    }

    protected PropBase getTile(Vector2 coord)
    {
        // Whole-number floats print without decimals, so (2, 1) gives the pattern "21".
        var pattern = coord.x + "" + coord.y;
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].name.Contains(pattern))
            {
                return tiles[i];
            }
        }
        Debug.LogError("no tile found for pattern " + pattern);
        return null;
    }

    protected void toggleTileActivity(Vector2 coord, bool flag)
    {
        var tileProp = getTile(coord);
        // A false flag queues an empty state name.
        tileProp.queueState((flag) ? "activated" : "", false, 0);
    }

    protected void turnLight(Vector2 coord, bool flag)
    {
        if (flag)
        {
            ledSoundProp.queueState("on", false, 0);
        }
        // Column x lights the matching vertical LED in both banks, and row y lights the horizontal
        // LED in both banks, so one cell is shown as a crossing of lines.
        var prop = leds_v[(int)coord.x];
        prop.queueState((flag) ? "on" : "off", false, 0);
        prop = leds_v2[(int)coord.x];
        prop.queueState((flag) ? "on" : "off", false, 0);
        prop = leds_h[(int)coord.y];
        prop.queueState((flag) ? "on" : "off", false, 0);
        prop = leds_h2[(int)coord.y];
        prop.queueState((flag) ? "on" : "off", false, 0);
    }

    IEnumerator processLightsLeft()
    {
        // Steps through LEDs a quarter of timeLedStayOn apart, turning on the left-side LEDs in
        // turn.
        leds_h2[1].queueState("on", false, 0);
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h2[0].queueState("on", false, 0);
        for (int i = leds_v.Count - 1; i >= 0; i--)
        {
            yield return new WaitForSeconds(timeLedStayOn / 4);
            leds_v[i].queueState("on", false, 0);
        }
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h[0].queueState("on", false, 0);
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h[1].queueState("on", false, 0);
    }

    IEnumerator processLightsright()
    {
        // Same pattern as processLightsLeft, mirrored onto indices 2 and 3 and the second vertical
        // bank.
        leds_h2[2].queueState("on", false, 0);
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h2[3].queueState("on", false, 0);
        for (int i = leds_v2.Count - 1; i >= 0; i--)
        {
            yield return new WaitForSeconds(timeLedStayOn / 4);
            leds_v2[i].queueState("on", false, 0);
        }
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h[3].queueState("on", false, 0);
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h[2].queueState("on", false, 0);
    }

    IEnumerator processStopLights()
    {
        // Turns off the LEDs lit by both door animations, in pairs, with the same quarter-step
        // timing.
        leds_h2[2].queueState("off", false, 0);
        leds_h2[1].queueState("off", false, 0);
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h2[3].queueState("off", false, 0);
        leds_h2[0].queueState("off", false, 0);
        for (int i = leds_v.Count - 1; i >= 0; i--)
        {
            yield return new WaitForSeconds(timeLedStayOn / 4);
            leds_v[i].queueState("off", false, 0);
            leds_v2[i].queueState("off", false, 0);
        }

        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h[0].queueState("off", false, 0);
        leds_h[3].queueState("off", false, 0);
        yield return new WaitForSeconds(timeLedStayOn / 4);
        leds_h[1].queueState("off", false, 0);
        leds_h[2].queueState("off", false, 0);

    }

    IEnumerator lightLoop()
    {
        // Never exits on its own: it repeats two chase rounds (0.15 s per LED around all four
        // banks) and then three full blinks (0.5 s on, 0.3 s off).
        while (true)
        {
            int loopCount = 0;
            while (loopCount < 2)
            {
            
                for (int i = 0; i < 4; i++)
                {
                    leds_h[i].queueState("on", false, 0);
                    yield return new WaitForSeconds(0.15f);
                    leds_h[i].queueState("off", false, 0);
                }
                for (int i = 0; i < 4; i++)
                {
                    leds_v2[i].queueState("on", false, 0);
                    yield return new WaitForSeconds(0.15f);
                    leds_v2[i].queueState("off", false, 0);
                }

                for (int i = 3; i >= 0; i--)
                {
                    leds_h2[i].queueState("on", false, 0);
                    yield return new WaitForSeconds(0.15f);
                    leds_h2[i].queueState("off", false, 0);
                }
                for (int i = 3; i >= 0; i--)
                {
                    leds_v[i].queueState("on", false, 0);
                    yield return new WaitForSeconds(0.15f);
                    leds_v[i].queueState("off", false, 0);
                }
                loopCount++;
            }

            



            yield return new WaitForSeconds(0.05f);

            int blinkCount = 0;
            while (blinkCount < 3)
            {
                foreach (var item in leds_h)
                {
                    item.queueState("on", false, 0);
                }
                foreach (var item in leds_h2)
                {
                    item.queueState("on", false, 0);
                }
                foreach (var item in leds_v)
                {
                    item.queueState("on", false, 0);
                }
                foreach (var item in leds_v2)
                {
                    item.queueState("on", false, 0);
                }
                yield return new WaitForSeconds(0.5f);
                foreach (var item in leds_h)
                {
                    item.queueState("off", false, 0);
                }
                foreach (var item in leds_h2)
                {
                    item.queueState("off", false, 0);
                }
                foreach (var item in leds_v)
                {
                    item.queueState("off", false, 0);
                }
                foreach (var item in leds_v2)
                {
                    item.queueState("off", false, 0);
                }
                yield return new WaitForSeconds(0.3f);
                blinkCount++;
            }
        }
        
    }
    
    

    protected Vector2 selectRandomCoord()
    {
        List<Vector2> candidateCoords = new List<Vector2>();

        for (int x = 0; x < 4; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                Vector2 candidateCoord = new Vector2(x, y);
                bool isCoordValid = true;

                // Rejects the candidate if it already appears in this sequence.
                for (int i = 0; i < sequenceCoords.Count; i++)
                {
                    if (candidateCoord == sequenceCoords[i])
                    {
                        isCoordValid = false;
                    }
                }

                if (isCoordValid)
                {
                    candidateCoords.Add(candidateCoord);
                }
            }
        }

        // With all 16 cells already used the candidate list is empty.
        int rand = candidateCoords.getRandomIndex();
        return candidateCoords[rand];
    }
}
