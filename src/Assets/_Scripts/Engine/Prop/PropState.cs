/*
 * Wraps one game state of a prop: a transform whose PropModule components form a chain, plus child
 * transforms whose first PropModule act as sub-modules. The constructor links the owner's modules
 * in component order and collects the subs. setup then prepares the first module and each sub,
 * launch starts the chain and turns on the owner's interactors, and stop halts the first module
 * and the subs. When the owner has no PropModule, setup, launch and stop return at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A prop state is a game state, it's a set of prop's modules
/// We also manage interactors of that state in this class
/// </summary>
// ----------------------------------------------------------------------
public class PropState
// ----------------------------------------------------------------------
{
    public PropState(Transform stateOwner, PropBase stateProp)
    {
        this.owner = stateOwner;
        this.prop = stateProp;
        this.name = owner.name;
        this.moduleFirst = this.owner.GetComponent<PropModule>();
        // Returning here also skips fetchSubs, so subs stays null for a state without modules.
        // setup, launch and stop return before touching subs in that case.
        if (this.moduleFirst == null)
        {
            return;
        }
        PropModule[] mModules = this.owner.GetComponents<PropModule>();
        for (int i = 0; i < mModules.Length; i++)
        {
            // Each module is linked to the one after it, so three modules give links 0 to 1 and 1
            // to 2. The last module gets no next.
            if (i < mModules.Length - 1)
            {
                mModules[i].assignNext(mModules[i + 1]);
            }
        }
        this.fetchSubs();
    }
    // ----------------------------------------------------------------------
    public string name;
    // ----------------------------------------------------------------------
    public Transform owner;
    public PropBase prop;
    // ----------------------------------------------------------------------
    public PropModule[] subs;
    // ----------------------------------------------------------------------
    public PropModule moduleFirst;
    // ----------------------------------------------------------------------
    public void setup()
    // ----------------------------------------------------------------------
    {
        if (this.moduleFirst == null)
        {
            return;
        }
        this.moduleFirst.setup();


        // is there is subs , setup subs from a sub level
        if (this.subs != null && this.subs.Length > 0)
        {
            for (int i = 0; i < this.subs.Length; i++)
            {
                // Each sub is only the first module of a child, and it is set up separately from
                // the owner's chain.
                this.subs[i].setup();
            }
        }
    }
    // ----------------------------------------------------------------------
    public void launch()
    // ----------------------------------------------------------------------
    {
        if (this.moduleFirst == null)
        {
            return;
        }
        this.moduleFirst.callLaunch();
        // Interactors go live only after the chain's launch call. stop does not call
        // activateInteractorsOfState, so this class never switches them off again.
        this.activateInteractorsOfState(true);
    }
    // ----------------------------------------------------------------------
    protected void activateInteractorsOfState(bool activeState)
    // ----------------------------------------------------------------------
    {
        // Only interactors on the owner itself count, not those on child transforms.
        InteractorBase[] mInteractorsInState = this.owner.GetComponents<InteractorBase>();
        for (int i = 0; i < mInteractorsInState.Length; i++)
        {
            mInteractorsInState[i].setInteractive(activeState);
        }
    }
    // ----------------------------------------------------------------------
    protected void fetchSubs()
    // ----------------------------------------------------------------------
    {
        List<PropModule> l_subs = new List<PropModule>();
        // Iterates direct children only. Each child contributes at most one module, the one
        // GetComponent finds, and children without a module are skipped.
        foreach (Transform child in this.owner)
        {
            PropModule module = child.GetComponent<PropModule>();
            if (module != null)
            {
                l_subs.Add(module);
            }
        }
        this.subs = l_subs.ToArray();
    }
    // ----------------------------------------------------------------------
    public bool isStateByName(string part, bool includeSub = false)
    // ----------------------------------------------------------------------
    {
        // A case-sensitive substring match on the owner's name, so "idle" matches "state_idle_2"
        // but not "Idle".
        if (this.owner.name.Contains(part) == true)
        {
            return true;
        }

        if (includeSub == true)
        {
            if (subs == null)
            {
                return false;
            }
            if (this.subs.Length <= 0)
            {
                return false;
            }
            // With includeSub, a sub's name also counts. A component's name is its GameObject's
            // name, so this tests the child transforms' names.
            for (int i = 0; i < subs.Length; i++)
            {
                if (this.subs[i].name.Contains(part) == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    // ----------------------------------------------------------------------
    public void stop()
    // ----------------------------------------------------------------------
    {

        if (this.moduleFirst == null)
        {
            return;
        }

        // Unlike setup, this loop reads subs without a null check. That holds because the
        // constructor always fills subs when moduleFirst is set.
        this.moduleFirst.stop();

        for (int i = 0; i < this.subs.Length; i++)
        {
            this.subs[i].stop();
        }
    }
}
