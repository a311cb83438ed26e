/*
 * Runs several independent EngineRange transitions in parallel, each with its own target, transfer
 * type and speed. launch resets the acceleration of every entry. Each check call advances every
 * entry once, and the module finishes only when all entries report arrival in the same call.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropEngineRangesSetProgress : PropModule
{

    [System.Serializable]
    public class EngineRangeSetProgress
    {
        public EngineRange engineRange;
        [Range(0, 1)]
        public float rangeValueTarget = 0.5f;

        public eTransfertType transitionType;
        /// <summary>
        /// Per-entry speed for Accelerate mode, growing by transitionSpeed per second from 0 after
        /// each launch.
        /// </summary>
        float transfertAcceleration;

        public float transitionSpeed = 1;

        public void launch()
        {
            transfertAcceleration = 0;
        }

        public bool check()
        {
            switch (transitionType)
            {
                case eTransfertType.Instant:
                    engineRange.setProgress(rangeValueTarget, true);
                    return true;

                case eTransfertType.Lerp:

                    if (Mathf.Abs(((engineRange.getProgress()) - ((rangeValueTarget)))) < 0.01f)
                    {
                        engineRange.setProgress(rangeValueTarget, false);
                        return true;
                    }
                    else
                    {
                        engineRange.setProgress(Mathf.Lerp(engineRange.getProgress(), rangeValueTarget, GameTime.deltaTime * transitionSpeed), false);
                        return false;
                    }

                case eTransfertType.MoveToward:
                    engineRange.setProgress(Mathf.MoveTowards(engineRange.getProgress(), rangeValueTarget, GameTime.deltaTime * transitionSpeed), false);
                    return Mathf.Approximately(engineRange.getProgress(), rangeValueTarget);

                case eTransfertType.Accelerate:
                    transfertAcceleration += GameTime.deltaTime * transitionSpeed;
                    engineRange.setProgress(Mathf.MoveTowards(engineRange.getProgress(), rangeValueTarget, GameTime.deltaTime * transfertAcceleration), false);
                    return Mathf.Approximately(engineRange.getProgress(), rangeValueTarget);
            }

            // Transfer types with no case here, such as Curve, log a warning and never complete,
            // which blocks the whole module.
            Debug.LogWarning("Type de Transfert (" + transitionType + ") pas implémenté dans " + GetType().Name);
            return false;
        }
    }

    public EngineRangeSetProgress[] engineRanges = new EngineRangeSetProgress[0];

    public override string getSummary()
    {
        return "Dicte la valeur de plusieurs EngineRanges.";
    }

    protected override void launch()
    {
        base.launch();
        for (int i = 0; i < engineRanges.Length; i++)
        {
            engineRanges[i].launch();
        }
    }

    protected override bool check()
    {
        float validationPrecent = 0; ;

        // Every entry is checked without stopping early, so unfinished entries keep moving even
        // after an earlier one reports false.
        for (int i = 0; i < engineRanges.Length; i++)
        {
            if (engineRanges[i].check())
                validationPrecent++;
        }

        if (engineRanges.Length > 0)
            validationPrecent /= engineRanges.Length;

        // An empty list passes at once; otherwise the completed fraction must reach 1, so 2 of 3
        // entries done (0.67) keeps the module waiting.
        return engineRanges.Length == 0 || validationPrecent >= 1;
    }
}
