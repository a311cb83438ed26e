using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cortex syllable puzzle : the syllables of the CortexAtlas' phrase are put in slots, then the board
/// (MachineCortexPanels) shows them in slot order. Events : "put;slot;syllable" puts the phrase's syllable of that index in the slot
/// (swapping with the slot it came from), "take;slot" empties a slot. Done when the placed syllables read the phrase.
/// </summary>
public class MachineLogicCortex : MachineLogic
{
    /// <summary>
    /// Must be at least the phrase's syllable count, or isDone can never be true.
    /// </summary>
    public int slotCount = 8;

    protected CortexAtlas _atlas;
    protected MachineCortexPanels _board;
    protected List<CortexSyllable> _syllables;
    protected List<CortexSyllable> _buffer = new List<CortexSyllable>();

    protected override void setupOnce()
    {
        base.setupOnce();
        _atlas = FindObjectOfType<CortexAtlas>();
        if (_atlas == null)
            Debug.LogError("no CortexAtlas for " + name, gameObject);
        _board = FindObjectOfType<MachineCortexPanels>();
        if (_board == null)
            Debug.LogError("no MachineCortexPanels for " + name, gameObject);
    }

    public override void launch()
    {
        base.launch();
        // The syllables are rebuilt at each launch and every slot is emptied.
        _syllables = _atlas.getSyllables();
        _buffer.Clear();
        for (int i = 0; i < slotCount; i++)
            _buffer.Add(null);
    }

    // one entry a slot, null an empty slot
    public List<CortexSyllable> getSyllablesBuffer()
    {
        return _buffer;
    }

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);

        string[] split = eventId.Split(';');
        // A malformed event returns before the board update. int.Parse throws on a non-numeric
        // slot or index.
        if (split[0] == "put" && split.Length == 3)
            put(int.Parse(split[1]), _syllables[int.Parse(split[2])]);
        else if (split[0] == "take" && split.Length == 2)
            put(int.Parse(split[1]), null);
        else
            return;

        _board.updateBoard();
    }

    protected void put(int slot, CortexSyllable syllable)
    {
        // Syllables are found by reference, so each sits in at most one slot. E.g. A in slot 2, B
        // in slot 5: putting A in 5 moves B to slot 2.
        int from = syllable == null ? -1 : _buffer.IndexOf(syllable);
        if (from > -1)
            _buffer[from] = _buffer[slot];
        _buffer[slot] = syllable;
    }

    public override bool isDone()
    {
        if (_syllables == null)
            return false;

        // Empty slots are skipped, so gaps are allowed. E.g. [JE, null, PEN, SE] is done.
        int next = 0;
        for (int i = 0; i < _buffer.Count; i++)
        {
            if (_buffer[i] == null)
                continue;
            // Every placed syllable is distinct, so next stays within the phrase.
            if (_buffer[i] != _syllables[next])
                return false;
            next++;
        }
        return next == _syllables.Count;
    }
}
