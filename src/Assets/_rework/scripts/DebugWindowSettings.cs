/*
 * Draws runtime IMGUI debug windows that show and edit fields of one component. In Awake the base
 * class builds the label style and a fixed width option. Start then resolves the target through
 * the subclass's fetchTarget and reflects its public fields. On every OnGUI pass it calls
 * fetchTarget again and opens a window whose draw callback is the subclass override. Each
 * subclass's draw calls base.draw, returns while no target exists, and writes each slider result
 * straight back into the component, so moving a slider changes the live object.
 */
using UnityEngine;

using System.Reflection;
using System;
using System.Collections.Generic;

public class DebugSettingsFlick : DebugWindowSettings
{
    private InteractorFlick elmt;

    /// <summary>
    /// Click countdown for picking a flick direction: it is 2 while waiting and 0 otherwise, and
    /// the click that brings it to 0 sets the direction.
    /// </summary>
    private int editDirection;

    protected override void Start()
    {
        base.Start();
        windowName = "flick-" + name;
        windowHeight = 200f;
    }

    /// <summary>
    /// Falls back to the InteractorFlick on this same GameObject when no target was assigned; elmt
    /// is null if target holds some other component type.
    /// </summary>
    protected override void fetchTarget()
    {
        base.fetchTarget();
        if(target == null)
        {
            target = gameObject.GetComponent<InteractorFlick>();
            if(target == null)
            {
                Debug.LogError("no interactor InteractorFlick component attached");
            }
        }
        elmt = target as InteractorFlick;
    }

    public override void click(InputTouchFinger finger)
    {
        base.click(finger);

        // With the box ticked, editDirection starts at 2, so the first click lowers it to 1 and
        // the second click's position becomes the new direction.
        if(this.editDirection > 0)
        {
            editDirection--;
            if(editDirection == 0)
            {
                Debug.Log(finger.position);
                // The direction is the normalized offset from screen centre, so only the heading
                // of the touch counts, not its distance from centre.
                elmt.flickDirection = transformVectorToCenterOfScreen(finger.position);
                Debug.Log(elmt.flickDirection);
            }
        }
    }

    protected override void draw(int winId)
    {
        base.draw(winId);
        if (target == null)
        {
            return;
        }
        // This returns before the checkbox is drawn, so nothing resets the countdown while clicks
        // are awaited.
        if(editDirection > 0)
        {
            drawLabel("waiting for input");
            return;
        }

        drawLabel("range progress = " + elmt.getProgress());
        elmt.distance = drawSlider("distance", elmt.distance, 0f,2f);
        
        elmt.timeRef = drawSlider("timeRef", elmt.timeRef, 0f, 0.5f);
        elmt.angleLimit = drawSlider("angleLimit", elmt.angleLimit, 0f, 90);
        drawLabel("direction = " + elmt.flickDirection);

        editDirection = drawCheckbox("edit direction ? ", (editDirection>0?true:false))?2:0;
        drawLabel("debug ?" + elmt.toString());
    }
}

public class DebugSettingsTap : DebugWindowSettings
{
    private InteractorTap elmt;

    protected override void Start()
    {
        base.Start();
        windowName = "tap-"+name;
    }

    protected override void fetchTarget()
    {
        base.fetchTarget();
        if (target == null)
        {
            target = gameObject.GetComponent<InteractorTap>();
        }
        elmt = target as InteractorTap;
    }
    protected override void draw(int winId)
    {
        base.draw(winId);
        if (target == null)
        {
            return;
        }
        elmt.timeBeforeTapCountReset = drawSlider("cooldown reset time", elmt.timeBeforeTapCountReset, 0f, 2f);

        drawLabel("tap count = " + elmt.getTapCount());
        drawLabel("cooldown = " + elmt.getTimeCoolDown());
        drawLabel("toString " + elmt.toString());
    }
}

public class DebugSettingsTouch : DebugWindowSettings
{
    private InteractorButton elmt;

    protected override void Start()
    {
        base.Start();
        windowName = "touch-"+name;
    }
    protected override void fetchTarget()
    {
        base.fetchTarget();
        if (target == null)
        {
            target = gameObject.GetComponent<InteractorButton>();
            if (target == null)
            {
                Debug.LogError("Touch has no interactor component attached");
            }
        }
        elmt = target as InteractorButton;
    }

    protected override void draw(int winId)
    {
        base.draw(winId);
        if(target == null)
        {
            return;
        }

        elmt.variationSpeed = drawSlider("timerToCompletion", elmt.variationSpeed, 0f, 100f);
        drawLabel("range progress = " + elmt.getProgress());
    }
}


public class DebugWindowGesture : DebugWindowSettings
{
    private InteractorProgress elmt;

    protected override void Start()
    {
        base.Start();
        windowName = "gesture";
        windowHeight = 200f;
    }

    protected override void fetchTarget()
    {
        // Unlike the other windows, this searches the whole scene for an InteractorProgress rather
        // than its own GameObject, and stops searching once one is found.
        if (target == null)
        {
            target = FindObjectOfType<InteractorProgress>();
        }
        elmt = target as InteractorProgress;

        base.fetchTarget();
    }

    protected override void draw(int winId)
    {
        base.draw(winId);

        if(target == null)
        {
            return;
        }
        elmt.objectWeight = drawSlider("objectWeight", elmt.objectWeight, 0.1f, 1000f);
    }
}

public class DebugWindowSettings : MonoBehaviour
{
    protected string windowName = "defaultName";
    public Component target;
    /// <summary>
    /// Pixel width of each label and control; Start sizes the window to twice this plus 50, which
    /// is 450 at the default.
    /// </summary>
    protected float fieldWidth = 200;
    protected Type type;
    /// <summary>
    /// Public fields of the target's runtime type, filled by solveFields; Awake sets it to an empty
    /// array so getField can search before any target is found.
    /// </summary>
    protected FieldInfo[] fields;
    protected float windowHeight = 200;
    protected float windowWidth;
    protected Vector2 screenPosition = Vector2.zero;

    /// <summary>
    /// Built once in Awake from fieldWidth, so changing fieldWidth afterwards no longer changes
    /// control widths.
    /// </summary>
    private GUILayoutOption[] options;
    private GUIStyle _fieldStyle;

    void Awake()
    {
        _fieldStyle = new GUIStyle();
        _fieldStyle.normal.textColor = Color.white;

        var l = new List<GUILayoutOption>();
        l.Add(GUILayout.Width(fieldWidth));
        options = l.ToArray();

        screenPosition.x = 10;
        screenPosition.y = 50;

        fields = new FieldInfo[0];
    }

    protected virtual void Start()
    {
        solveTarget();
        windowWidth = fieldWidth * 2 + 50;
    }

    /// <summary>
    /// Fields are reflected only here, from Start; the fetchTarget calls made later from OnGUI do
    /// not refresh them.
    /// </summary>
    protected void solveTarget()
    {
        fetchTarget();
        solveFields();
    }
    protected virtual void fetchTarget()
    {


    }
       
    protected void solveFields()
    {
        if(target != null)
        {
            type = target.GetType();
            fields = type.GetFields();
        }
    }

    /// <summary>
    /// Example on an 800x600 screen: (600,300) becomes (200,0) and then normalizes to (1,0).
    /// </summary>
    protected Vector3 transformVectorToCenterOfScreen(Vector3 pt)
    {
        pt.x -= Screen.width * 0.5f;
        pt.y -= Screen.height * 0.5f;
        return pt.normalized;
    }

    Vector3 getScreenPosition()
    {
        if(Camera.main == null)
        {
            return Vector3.zero;
        }
        return Camera.main.WorldToScreenPoint(transform.position);
    }

    public virtual void click(InputTouchFinger finger)
    {

    }

    /// <summary>
    /// This only prints "no target"; its return does not stop the override that called it, so each
    /// subclass checks target itself.
    /// </summary>
    protected virtual void draw(int winId)
    {
        if(target == null)
        {
            GUILayout.Label("no target", _fieldStyle);
            return;
        }
    }

    /// <summary>
    /// fetchTarget runs on every GUI event, so a target that appears after Start is still picked
    /// up.
    /// </summary>
    void OnGUI()
    {
        fetchTarget();
        GUILayout.Window(0, new Rect(screenPosition.x, screenPosition.y, windowWidth, windowHeight), draw, windowName);
    }

    /// <summary>
    /// Linear search by exact name over the fields cached by solveFields; returns null when nothing
    /// matches.
    /// </summary>
    private FieldInfo getField(string fieldName)
    {
        if(fields == null)
        {
            return null;
        }
        for(int i=0; i < fields.Length; i++)
        {
            if(fields[i].Name == fieldName)
            {
                return fields[i];
            }
        }
        return null;
    }

    protected void drawLabel(string label)
    {
        GUILayout.Label(label, _fieldStyle, options);
    }
    protected int drawSliderInt(string fieldName, int val, int min, int max)
    {
        GUILayout.BeginHorizontal();
        drawLabel(fieldName + " = " + val);
        // The float slider value is floored, so a drag to 3.7 returns 3.
        val = Mathf.FloorToInt(GUILayout.HorizontalSlider(val, min, max, options));
        GUILayout.EndHorizontal();
        return val;
    }
    protected float drawSlider(string fieldName, float val, float min, float max)
    {
        GUILayout.BeginHorizontal();
        drawLabel(fieldName + " = " + val);
        val = GUILayout.HorizontalSlider(val, min, max, options);
        // Callers store this rounded value back into the component on every GUI pass.
        val = MathTools.round(val, 100f);
        GUILayout.EndHorizontal();
        return val;
    }
    protected bool drawCheckbox(string fieldName, bool val)
    {
        GUILayout.BeginHorizontal();
        drawLabel(fieldName + " = " + val);
        val = (GUILayout.Toggle(val, string.Empty, options));
        GUILayout.EndHorizontal();
        return val;
    }

    protected int drawRadio(string fieldName, string[] labels, int val)
    {
        GUILayout.BeginHorizontal();
        drawLabel(fieldName + " = " + val);
        // Lays the labels out three per row and returns the index of the selected one.
        val = GUILayout.SelectionGrid(val, labels, 3, options);
        GUILayout.EndHorizontal();
        return val;
    }

    protected Vector2 drawVector2(string fieldName, Vector2 start, Vector2 end)
    {
        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();

        // Example: start (1,1) and end (4,5) return (3,4).
        return (end - start);
    }

    protected AnimationCurve drawCurves(string fieldName, AnimationCurve val)
    {
        return val;
    }

    protected AnimationCurve[] getPossibleCurves()
    {
        List<AnimationCurve> list = new List<AnimationCurve>();
        // Both candidate curves run from (0,0) to (1,1).
        list.Add(AnimationCurve.Linear(0f, 0f, 1f, 1f));
        list.Add(AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
        return list.ToArray();
    }

    /// <summary>
    /// Curves count as equal when they have the same key count and exactly equal value and time at
    /// each key; tangents are not compared.
    /// </summary>
    protected bool compareCurves(AnimationCurve a, AnimationCurve b)
    {
        if (a.keys.Length != b.keys.Length) return false;
        for (int i = 0; i < a.keys.Length; i++)
        {
            if (a.keys[i].value != b.keys[i].value) return false;
            if (a.keys[i].time != b.keys[i].time) return false;
        }
        return true;
    }
}
