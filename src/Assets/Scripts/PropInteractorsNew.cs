/*
 * Groups small PropModule steps that read or drive interactors and engine ranges. Each step
 * follows the base lifecycle: launch() runs once when the module starts, then on every frame
 * check() decides whether to end, and updateModule() runs on the frames where check() is false.
 * Steps that act only in launch() keep the default check(), so they end on their first check.
 * Steps whose check() returns false run until they are stopped from outside; some of these do
 * their work in updateModule(), while others, such as the rotation counter and the range setter,
 * do it inside check().
 */
using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// Copies the configured lockType into the interactor's _lock once at launch. It has no check()
/// override, so it ends on its first check.
/// </summary>
public class PropInteractorSetLock : PropModule {
    #region Members scope (subscriptions)

    public InteractorBase             interactor;
    public InteractorBase.lockType lockType;
    #endregion

    #region Members scope (IPropModule)

    public PropInteractorSetLock() {
    }


    /// <summary>
    /// Called at the begining of a Prop.
    /// </summary>
    protected override void launch() {
        base.launch();
        interactor._lock = lockType;
    }

    
    public override string getSummary() {
        return "set the lock type of an interactor, not implemented everywhere";
    }
    #endregion
}

/// <summary>
/// In Set mode it applies each entry's freeze flag at launch and ends on the first check. In Get
/// mode it applies nothing and waits until enough entries match their expected freeze flag.
/// </summary>
public class PropInteractorsFreezeGetSet : PropModule {
    #region Members scope (subscriptions)

    public enum eGetSet {
        Get,
        Set
    }

    [Serializable]
    public class InteractorFreezeSetup {
        public InteractorBase interactor;
        /// <summary>
        /// The freeze state to apply in Set mode, or the state expected in Get mode.
        /// </summary>
        public bool        freeze = true;
    }

    public        eGetSet freezeSetup                    = eGetSet.Set;
    /// <summary>
    /// Fraction of entries, from 0 to 1, that must match in Get mode. It is ignored in Set mode.
    /// </summary>
    [Range(0f, 1f)]
    public        float   neededFreezeCompletion         = 1;
    public InteractorFreezeSetup[] interactors = new InteractorFreezeSetup[0];
    #endregion

    #region Members scope (IPropModule)

    public PropInteractorsFreezeGetSet() {
    }


    /// <summary>
    /// Called at the begining of a Prop.
    /// </summary>
    protected override void launch() {
        base.launch();
        if (freezeSetup == eGetSet.Set) {
            for (int i = 0; i < interactors.Length; i++) {
                interactors[i].interactor.setFreeze(interactors[i].freeze);
            }
        }
    }

    protected override bool check() {
        if (freezeSetup == eGetSet.Get) {
            // Counts the matching entries, then turns the count into a fraction: 2 matches out of
            // 3 entries gives 0.667, which passes a needed value of 0.5 but not 1.
            float validInteractor = 0;
            for (int i = 0; i < interactors.Length; i++) {
                if (interactors[i].interactor.getFreeze() == interactors[i].freeze) {
                    validInteractor += 1;
                }
            }
            // The guard avoids dividing by zero. With no entries the fraction stays 0, so Get mode
            // passes only when neededFreezeCompletion is 0.
            if (interactors.Length > 0) {
                validInteractor /= interactors.Length;
            }
            return validInteractor >= neededFreezeCompletion;
        }
        // Set mode falls back to the base check, which returns true and ends the module.
        return base.check();
    }

    public override string getSummary() {
        return "Permet de modifier ou lire l'état de freeze de plusieur Interactors";
    }
    #endregion
}

/// <summary>
/// Maps an engine range's progress onto a 0 to 1 alpha for a sprite on every frame while it runs.
/// The progress is first clamped to the window between rangeStart and rangeEnd.
/// </summary>
public class PropInteractorSpriteAlpha : PropModule {
    [Header("Clamp Interactor Range")]
    [SerializeField] [Range(0f, 1f)]
    private                 float           rangeStart     = 0.5f;
    [SerializeField] [Range(0f, 1f)]
    private                 float           rangeEnd       = 0.5f;
    [SerializeField]
    private                 EngineRange     _range;
    [SerializeField]
    private                 SpriteRenderer  rend;
    #region Members scope (private)
    private                 float           range;
    private                 float           sign;
    private                 bool            isdone       = false;
    #endregion


    public PropInteractorSpriteAlpha() {
    }

    public override string getSummary() {
        return "change l'alpha d'un sprite en fonction de la progression d'un range, projeté dans une interval";
    }

    /// <summary>
    /// isdone is set only in launch() when the setup is unusable, so a working module keeps
    /// updating the alpha until it is stopped from outside.
    /// </summary>
    protected override bool check() {
        return isdone;
    }


    protected override void launch() {
        base.launch();
        // Falls back to a SpriteRenderer on the parent prop when none is assigned.
        if (!rend) {
            rend = propParent.GetComponent<SpriteRenderer>();
        }
        // A missing range or renderer ends the module at once. So does an empty window, where both
        // bounds are equal as with the 0.5 defaults; that case would otherwise divide by zero in
        // SetRange().
        if (!_range || !rend || rangeStart == rangeEnd) {
            isdone = true;
            return;
        }
        // sign records whether the window runs backwards, which decides the clamp order in
        // SetRange().
        sign = (rangeEnd < rangeStart) ? -1 : 1;
    }
    
    protected override void updateModule() {
        base.updateModule();
        if (!isdone) {
            SetRange();
            SetSpriteAlpha();
        }
    }

    public override string toString() {
        // base.toString() fills the info field, so its return value can be ignored here.
        base.toString();
        info += "\nRange = " + range;
        info += "\nAlpha = " + rend.color.a;
        return info;
    }

    /// <summary>
    /// range = (clamped - rangeStart) / (rangeEnd - rangeStart). For start 0.2, end 0.6 and
    /// progress 0.4 this gives 0.5. For a reversed window with start 0.8 and end 0.2, progress 0.8
    /// gives 0 and progress 0.2 gives 1, so the alpha falls as progress rises.
    /// </summary>
    private void SetRange() {
        float input = _range.getProgress();
        // Mathf.Clamp needs the lower bound first, so the bounds are swapped when the window is
        // reversed.
        if (sign > 0) {
            input = Mathf.Clamp(_range.getProgress(), rangeStart, rangeEnd);
        }
        else {
            input = Mathf.Clamp(_range.getProgress(), rangeEnd, rangeStart);
        }
        range = (input - rangeStart) / (rangeEnd - rangeStart);
    }

    private void SetSpriteAlpha() {
        // The value already lies between 0 and 1 because the input was clamped to the window.
        rend.color = rend.color.setAlpha(range);
    }
}

/// <summary>
/// Drives a target range from several origin ranges on every frame. check() always returns false,
/// so the module never ends by itself.
/// </summary>
public class PropListenInteractorsRange : PropModule {
    public enum ListenComparisonType {
        AVERAGE,
        ADD,
    }

    public ListenComparisonType type;
    public EngineRange[] origins;
    public EngineRange target;
    public PropListenInteractorsRange() {
    }
    public override string getSummary() {
        return "permet de dictee un progress d'un interac a partir d'autres interacs";
    }

    protected override bool check() {
        return false;
    }
    
    protected override void updateModule() {
        base.updateModule();
        // With AVERAGE, origins at 0.2 and 0.6 give 0.4; with ADD they give 0.8. The sum is not
        // clamped here, so three full origins give 3. With no origins the aim stays 0.
        float aim = 0;
        switch (type) {
            case ListenComparisonType.AVERAGE:
                // The guard skips the division when there are no origins.
                if (origins.Length > 0) {
                    for (int i = 0; i < origins.Length; i++) {
                        aim += origins[i].getProgress();
                    }
                    aim = aim / origins.Length;
                }
                break;
            case ListenComparisonType.ADD:
                for (int i = 0; i < origins.Length; i++) {
                    aim += origins[i].getProgress();
                }
                break;
        }

        target.setProgress(aim, false);
    }

}

/// <summary>
/// Waits until the interactor's progress compares to progressTarget in the selected way. The
/// condition is tested on each frame, and the module ends on the first frame it holds.
/// </summary>
[ObsoleteComponent("Utilisez PropEngineRangesCheck")]
public class PropModInteractorProgress : PropModule {
    public enum CompareType {
        Equal,
        Less,
        More,
        LessEqual,
        MoreEqual
    }


    #region Members scope (subscriptions)

    public CompareType compare;
    [Range(0f, 1f)]
    public float               progressTarget = 1;
    public InteractorBase interactor;
    #endregion

    #region Members scope (PropModuleChecker)

    public PropModInteractorProgress() {
    }
    public override string getSummary() {
        return "permet d'attendre que le range d'un interactor soit = <= >= < > a une valeur donnee";
    }

    protected override bool check() {
        switch (compare) {
            case CompareType.Equal:
                // Equal uses exact float equality, so it holds only when the progress lands
                // exactly on the target.
                if (interactor.getProgress() == progressTarget) {
                    return true;
                }
                break;
            case CompareType.Less:
                if (interactor.getProgress() < progressTarget) {
                    return true;
                }
                break;
            case CompareType.More:
                if (interactor.getProgress() > progressTarget) {
                    return true;
                }
                break;
            case CompareType.LessEqual:
                if (interactor.getProgress() <= progressTarget) {
                    return true;
                }
                break;
            case CompareType.MoreEqual:
                if (interactor.getProgress() >= progressTarget) {
                    return true;
                }
                break;
        }
        return false;
    }
    #endregion
}

/// <summary>
/// Counts turns of an InteractorRotation from the frame-to-frame changes in its partial turns. The
/// module ends once the count reaches turns in the chosen direction, where clockwise turns are
/// counted as negative deltas.
/// </summary>
public class PropRotationCount : PropModule {
    public enum eCountType {
        Absolute,
        Relative,
        Reset
    }

    #region Members scope (subscriptions)

    [Tooltip(  "Comment le compte des tours est effectué :\n\n"
             + "Absolute : tout les tours sont comptés\n\n"
             + "Relative : seul les tours dans le bon sens sont comptés\n\n"
             + "Reset : le compte est reset dès qu'on change de sens")]
    public eCountType countType  = eCountType.Reset;
    public InteractorRotation input;
    /// <summary>
    /// When false, launch() takes the current partial turns as the baseline, so earlier rotation is
    /// ignored. When true the baseline is 0, and rotation already present counts in the first
    /// delta.
    /// </summary>
    public bool                     usePresentTurnsAtStart;
    public float                    turns                   = 1;
    public bool                     resetCountOnfingerUp    = true;
    public eRotationDirection       direction               = eRotationDirection.Clockwise;

    /// <summary>
    /// Signed turn count, accumulated according to countType.
    /// </summary>
    private float turnsCount;
    private int lastTurnDeltaSign;
    /// <summary>
    /// Baseline of the partial turns already consumed. Each check() advances it by the delta, so
    /// the next delta holds only new rotation.
    /// </summary>
    private float totalTurns;
    /// <summary>
    /// Starts true, so if no finger is down on the first check, the mismatch triggers a reset when
    /// resetCountOnfingerUp is set.
    /// </summary>
    private bool previousTouchState = true;
    #endregion

    #region PropModule

    public PropRotationCount() {
    }
    public override string getSummary() {
        return "Attend qu'un InteractorRotation fasse N tour(s)";
    }

    protected override void launch() {
        base.launch();
        turnsCount = 0;
        lastTurnDeltaSign = 0;

        if (!usePresentTurnsAtStart) {
            totalTurns = input.getPartialTurns();
        }
        else {
            totalTurns = 0;
        }
    }

    protected override bool check() {

        bool isTouched = InputTouchBridge.get().hasFingers();
        // Any change in finger presence, whether down or up, restarts counting from the current
        // rotation.
        if (resetCountOnfingerUp && !(isTouched == previousTouchState)) {
            turnsCount = 0;
            lastTurnDeltaSign = 0;
            totalTurns = input.getPartialTurns();
        }
        previousTouchState = isTouched;

        float turnsDelta = input.getPartialTurns() - totalTurns;
        if (turnsDelta != 0) {

            int currentSign = (int)Mathf.Sign(turnsDelta);
            // Absolute sums the signed deltas, so back-and-forth motion cancels out. Relative
            // keeps only the deltas in the wanted direction, or their magnitudes with None. Reset
            // restarts the count from the current delta whenever its sign differs from the
            // previous one.
            switch (countType) {
                case eCountType.Absolute:
                    turnsCount += turnsDelta;
                    break;
                case eCountType.Relative:
                    switch (direction) {
                        case eRotationDirection.None:
                            turnsCount += Mathf.Abs(turnsDelta);
                            break;
                        case eRotationDirection.Clockwise:
                            // Clockwise keeps only negative deltas, and CounterClockwise keeps
                            // only positive ones.
                            turnsCount += Mathf.Min(turnsDelta, 0);
                            break;
                        case eRotationDirection.CounterClockwise:
                            turnsCount += Mathf.Max(turnsDelta, 0);
                            break;
                        default:
                            break;
                    }
                    break;
                case eCountType.Reset:
                    // Example with turns set to 1: deltas of -0.4, -0.4, +0.1 and -0.5 give counts
                    // of -0.4, -0.8, 0.1 and -0.5, so a reversal throws away the progress made.
                    // After a reset lastTurnDeltaSign is 0, so the first delta always starts a
                    // fresh count.
                    if (currentSign != lastTurnDeltaSign) {
                        turnsCount = turnsDelta;
                    }
                    else {
                        turnsCount += turnsDelta;
                    }
                    break;
                default:
                    break;
            }
            lastTurnDeltaSign = currentSign;
        }
        totalTurns += turnsDelta;

        // Clockwise needs turnsCount at or below -turns, CounterClockwise needs it at or above
        // turns, and None accepts either sign.
        switch (direction) {
            case eRotationDirection.None:
                return Mathf.Abs(turnsCount) >= turns;
            case eRotationDirection.Clockwise:
                return -turnsCount >= turns;
            case eRotationDirection.CounterClockwise:
                return turnsCount >= turns;
            default:
                break;
        }
        
        return false;
    }
    #endregion
}

/// <summary>
/// Moves the interactor's progress toward targetProgress by one step per frame inside check(), and
/// ends once the progress equals the target.
/// </summary>
[ObsoleteComponent("Utilisez PropEngineRangeSetProgress")]
public class PropSetInteractorRange : PropModule {
    #region Members scope (subscriptions)
    public InteractorBase input;
    [Range(0f, 1f)]
    public float                             targetProgress;
    public float                             speedToTarget           = 1;
    [SerializeField]
    private bool                             lerpTowardRange         = false;
    #endregion

    #region PropModule

    public PropSetInteractorRange() {
    }
    public override string getSummary() {
        return "permet de dictee a un interactor son range";
    }

    protected override bool check() {
        if (input.getProgress() != targetProgress) {
            float aim;
            // Lerp covers a share of the remaining gap on each frame and snaps to the target once
            // within 0.01, since it would otherwise approach without landing. MoveTowards moves at
            // most deltaTime * speedToTarget and reaches the target exactly. From 0.5 toward 1
            // with speed 1 and deltaTime 0.02, MoveTowards gives 0.52 and Lerp gives 0.51.
            if (lerpTowardRange)
                aim = Mathf.Abs(input.getProgress() - targetProgress) < 0.01f ? targetProgress : Mathf.Lerp(input.getProgress(), targetProgress, GameTime.deltaTime * speedToTarget);
            else
                aim = Mathf.MoveTowards(input.getProgress(), targetProgress, GameTime.deltaTime * speedToTarget);

            input.setProgress(aim, false);
            // Returning false keeps the module checking until a later frame finds the progress
            // equal to the target.
            return false;
        }
        return true;
    }

    public override string toString() {
        base.toString();
        this.info = this.info + "\n input progress : " + this.input.getProgress();
        this.info = this.info + "\n target progress : " + this.targetProgress;
        return this.info;
    }
    #endregion
}

/// <summary>
/// Ends after time seconds without a fresh press. Each new touch of the input restarts the
/// countdown, while a touch already held at launch does not.
/// </summary>
public class PropInteractorCombo : PropModule {
    public InteractorBase input;
    public float                     time       = 1;

    /// <summary>
    /// Seconds left. It counts down on every check, including while the input is held.
    /// </summary>
    protected float                  timer;
    /// <summary>
    /// True once the input has been seen untouched, so the next touch counts as a new press.
    /// </summary>
    protected bool                   _needRelease;

    public PropInteractorCombo() {
    }
    public override string getSummary() {
        return "bloque la progression tant que l'input en param est touché";
    }

    protected override void launch() {
        base.launch();
        timer = time;
        // If the input is held at launch, _needRelease is not set here, so the ongoing touch
        // cannot reset the timer.
        if(!input.isTouching()) {
            _needRelease = true;
        }
    }

    protected override bool check() {
        timer -= GameTime.deltaTime;
        if (timer <= 0) {
            return true;
        }
        // Until a release is seen, a held touch just lets the countdown keep running.
        if (!_needRelease) {
            if (input.isTouching()) {
                return false;
            }
            _needRelease = true;
        }
        // A new press restarts the countdown, and another release is needed before a later press
        // can restart it again. With time set to 1, a press at 0.8 s pushes the end to 1.8 s.
        if (input.isTouching()) {
            timer = this.time;
            _needRelease = false;
        }
        return false;
    }
}

/// <summary>
/// Makes an interactor release its finger once at launch. With the default check() it then ends on
/// its first check.
/// </summary>
public class PropInteractorForceRelease : PropModule {
    public                         InteractorBase input;
    [ComponentNamePicker(typeof(InteractorBase), true)]
    public string                    interactorName;

    public PropInteractorForceRelease() {
    }
    public override string getSummary() {
        return "force le release du doigt d'un interactor";
    }

    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        // The name is resolved only when no interactor is assigned directly, so an assigned
        // reference takes priority.
        if(!string.IsNullOrEmpty(interactorName) && input == null) {
            input = getPropBaseComponent<InteractorBase>(interactorName);
        }
    }

    protected override void launch() {
        base.launch();
        input.releaseMyFinger();
    }
}
