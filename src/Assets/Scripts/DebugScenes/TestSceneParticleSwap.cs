/*
 * Test input object that, on each release, steps the emission rate of the first ParticleSystemFlow
 * found through 10, 100, 200, 300 and 1000 and back to 10. It also draws the live particle count
 * and the current rate on screen.
 */
using UnityEngine;

public class TestSceneParticleSwap : InputObject
{
    ParticleSystemFlow flow;
    ParticleSystem _psys;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        flow = FindObjectOfType<ParticleSystemFlow>();
        // Found separately from flow, so this is the first ParticleSystem in the scene, which may
        // not be the one flow drives.
        _psys = FindObjectOfType<ParticleSystem>();
    }

    protected override void onRelease(InputTouchFinger finger)
    {
        base.onRelease(finger);
        if (flow == null) return;

        float _targetRate = flow.getEmissionRate();
        // Rates are compared exactly; any value outside the cycle, e.g. 50, resets to 10.
        if (_targetRate == 10f) _targetRate = 100f;
        else if (_targetRate == 100f) _targetRate = 200f;
        else if (_targetRate == 200f) _targetRate = 300f;
        else if (_targetRate == 300f) _targetRate = 1000f;
        else if (_targetRate == 1000f) _targetRate = 10f;
        else _targetRate = 10f;

        flow.setEmissionRate(_targetRate);

        Debug.Log("test | new rate : " + _targetRate);
    }

    GUIStyle style;
    Rect rec;
    private void OnGUI()
    {
        if (flow == null) return;

        // A zero width means the rectangle has not been set yet, so it is created on the first GUI
        // call.
        if(rec.width == 0)
        {
            rec = new Rect(100, 100, Screen.width, Screen.height);
        }

        if (style == null)
        {
            style = new GUIStyle();
            style.fontSize = 60;
        }

        string msg = string.Empty;

        msg += "\nparticles count = " + _psys.particleCount;
        msg += "\nflow rate : " + flow.getEmissionRate();

        GUI.Label(rec, msg, style);
    }
}
