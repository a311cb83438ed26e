/*
 * Debug layer that lists every PropBase found in the loaded scenes as text rows of the form
 * name.state.module. The cached propBases array is rebuilt by refresh on each scene load and
 * unload and whenever the layer's activity changes. build subscribes to the SceneManager events
 * and unlink removes them, so the two must stay paired. drawGui reads only the cache, so props
 * created between refreshes are not listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

///////////////////////////////////////////////// class
public class DebugLayerPropBase : DebugLayer
{
    ///////////////////////////////////////////////// vars
    float lineHeightRatio = 1f / nbLines;
    /// <summary>
    /// Each row is 1/42 of the screen height. The font size is Screen.width / 42 in integer
    /// division, e.g. a width of 1080 gives 25.
    /// </summary>
    const int nbLines = 42;
    /// <summary>
    /// Starts empty so drawGui can loop safely before the first refresh.
    /// </summary>
    PropBase[] propBases = new PropBase[0];

    ///////////////////////////////////////////////// properties
    ///////////////////////////////////////////////// cycle
    protected override void build()
    {
        base.build();

        SceneManager.sceneLoaded += onSceneLoaded;
        SceneManager.sceneUnloaded += onSceneUnloaded;
    }

    public override void unlink()
    {
        base.unlink();

        SceneManager.sceneLoaded -= onSceneLoaded;
        SceneManager.sceneUnloaded -= onSceneUnloaded;
    }

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        Vector2[] _positions = new Vector2[2] { new Vector2(.5f, 0f), new Vector2(0f, 0f) };
        setupTouchPositions(_positions);
    }

    ///////////////////////////////////////////////// input
    ///////////////////////////////////////////////// behaviour
    ///////////////////////////////////////////////// actions
    protected override void setupActivity(bool flag)
    {
        base.setupActivity(flag);
        // Refreshes on both activation and deactivation.
        refresh(true);
    }

    void refresh(bool clear)
    {
        List<PropBase> _propBases = new List<PropBase>();

        // With clear false the cache becomes empty; every caller shown passes true.
        if (clear)
        {
            _propBases = new List<PropBase>(FindObjectsOfType<PropBase>());
            // Null entries sort to the end and the rest sort by name through string.Compare, e.g.
            // "door" before "lamp".
            _propBases.Sort(delegate (PropBase lpb, PropBase rpb)
            {
                if (lpb == null)
                {
                    if (rpb == null)
                        return 0;
                    else
                        return 1;
                }
                else
                {
                    if (rpb == null)
                        return -1;
                    else
                        return string.Compare(lpb.name, rpb.name);
                }
            });
        }

        propBases = _propBases.ToArray();
    }

    protected override void drawGui()
    {
        base.drawGui();

        if (!_visible) return;

        GUIStyle _styl = new GUIStyle(GUI.skin.label);
        _styl.fontSize = Mathf.FloorToInt(Screen.width / nbLines);

        Rect _rec = new Rect(0, 0, Screen.width, Screen.height * lineHeightRatio);
        // The first row starts one row height down, so the top strip stays empty.
        _rec.y = _rec.height;

        string txt = string.Empty;
        for (int i = 0; i < propBases.Length; i++)
        {
            PropBase _pb = propBases[i];

            // Props destroyed since the last refresh are skipped and leave no gap.
            if (_pb == null) continue;

            PropState _state = _pb.getCurrentState();
            string stateName = (_state != null ? _state.name : "none");
            // Either part reads "none" when the prop has no current state or the state has no
            // first module.
            string moduleName = (_state != null && _state.moduleFirst != null ? _state.moduleFirst.GetType().Name : "none");

            txt = string.Format("{0}.{1}.{2}", _pb.name, stateName, moduleName);
            GUI.Label(_rec, txt, _styl);
            _rec.y += _rec.height;
        }
    }

    ///////////////////////////////////////////////// event handlers
    void onSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        refresh(true);
    }

    void onSceneUnloaded(Scene scene)
    {
        refresh(true);
    }

    ///////////////////////////////////////////////// utils
    ///////////////////////////////////////////////// commands
}
