/*
 * Waits for a set of interactors to be pressed, or released when doneOnPress is false, and ends
 * once that happens. isTouched() combines the interactors with and/or, reading touch state or,
 * with waitForRangeFull, whether each is full. launch() arms an optional one-frame delay and a
 * switch that first demands the opposite state, so a press already held at launch must be let go
 * before it counts. updateEngine() sets _done, and check() reports it on a later update.
 */
using UnityEngine;
using System.Runtime.CompilerServices;



public class PropInteractors : PropModule {

    public enum combine_type {
        and, or,
    }

    /// <summary>
    /// Reads full instead of touching; isReleased() then reads empty.
    /// </summary>
    public bool waitForRangeFull;
    public InteractorBase[] interactor;
    public combine_type combineType;
    public bool waitAFrame = true;
    public bool waitSwitch = true;
    public bool doneOnPress = true;

    /// <summary>
    /// Updates left to skip before any checking begins.
    /// </summary>
    private int frame;
    private int _switch;
    private bool _done;

    public PropInteractors() {
    }

    public override string getSummary() {
        return "attendre que l'interactor en paramètre soit fini avant de balancer la suite\nCa se base pour l'instant sur le touching et non le fait que l'interactor soit FULL";
    }

    protected override void engineSetupOnce() {
        base.engineSetupOnce();
    }

    protected override void launch() {
        base.launch();
        _done = false;
        // _switch = 1 means the awaited state already holds and must first be left. 0 means the
        // awaited state can end the module directly.
        this._switch = 0;
        if (this.waitSwitch) {
            if (this.doneOnPress && this.isTouched()) {
                this._switch = 1;
            }
            if (!this.doneOnPress && !this.isTouched()) {
                this._switch = 1;
            }
        }
        if (this.waitAFrame) {
            frame = 1;
        }
    }

    /// <summary>
    /// base.updateEngine() runs check() before _done is updated below, so completion is seen one
    /// update later.
    /// </summary>
    protected override void updateEngine() {
        base.updateEngine();
        if (this.frame > 0) {
            this.frame--;
            return;
        }
        if (this._switch > 0) {
            if (this.doneOnPress && !this.isTouched()) {
                this._switch = 0;
            }
            if (!this.doneOnPress && this.isTouched()) {
                this._switch = 0;
            }
        }
        if (this._switch <= 0) {
            if (this.isTouched() && this.doneOnPress) {
                this.setAsDone();
            } else if (!this.isTouched() && !this.doneOnPress) {
                this.setAsDone();
            }
        }
    }

    protected void setAsDone() {
        this._done = true;
    }

    /// <summary>
    /// Short-circuits on each interactor: with or, the first touching one returns true; with and,
    /// the first untouched one returns false. An empty array gives true for and, and false for or.
    /// </summary>
    protected bool isTouched() {
        if (this.waitForRangeFull) {
            for (int i = 0; i < this.interactor.Length; i++) {
                if (this.interactor[i].isFull() && this.combineType == combine_type.or) {
                    return true;
                }
                if (!this.interactor[i].isFull() && this.combineType == combine_type.and) {
                    return false;
                }
            }
            return this.combineType == combine_type.and;
        }
        for (int j = 0; j < this.interactor.Length; j++) {
            if (this.interactor[j].isTouching() && this.combineType == combine_type.or) {
                return true;
            }
            if (!this.interactor[j].isTouching() && this.combineType == combine_type.and) {
                return false;
            }
        }
        return this.combineType == combine_type.and;
    }

    /// <summary>
    /// Mirror of isTouched() for the released side. Only toString() uses it.
    /// </summary>
    protected bool isReleased() {
        if (this.waitForRangeFull) {
            for (int i = 0; i < this.interactor.Length; i++) {
                if (this.interactor[i].isEmpty() && this.combineType == combine_type.or) {
                    return true;
                }
                if (!this.interactor[i].isEmpty() && this.combineType == combine_type.and) {
                    return false;
                }
            }
            return this.combineType == combine_type.and;
        }
        for (int j = 0; j < this.interactor.Length; j++) {
            if (!this.interactor[j].isTouching() && this.combineType == combine_type.or) {
                return true;
            }
            if (this.interactor[j].isTouching() && this.combineType == combine_type.and) {
                return false;
            }
        }
        return this.combineType == combine_type.and;
    }

    protected override bool check() {
        return this._done;
    }

    public override string toString() {
        base.toString();
        this.info = string.Concat(new object[] {
            this.info,
            "\n (input) touched ?",
            this.isTouched(),
            ", release?",
            this.isReleased()
        });
        this.info = this.info + "\n continue ? release : " + this._switch;
        this.info = this.info + "\n solving on press ? " + this.doneOnPress;
        this.info = this.info + "\n done ? " + this._done;
        return this.info;
    }
}
