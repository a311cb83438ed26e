/*
 * Drives an Animator through an integer parameter. Awake disables this component when no Animator
 * is attached. Every public method then returns early while the component is disabled. play
 * restarts the "default" state with a given value, stop disables the Animator, and reset sets the
 * value to 0.
 */
using UnityEngine;

public class AnimationObject : MonoBehaviour
{
    [System.Serializable]
    public struct AnimationInfo
    {
        public AnimationObject obj;
        public int animState;
    }

    private Animator _controller;
    void Awake()
    {
        _controller = gameObject.GetComponent<Animator>();

        if(_controller == null)
        {
            Debug.LogWarning("<AnimationObject> " + name + " has no controller",gameObject);
            enabled = false;
            return;
        }

        reset();
    }

    /// <summary>
    /// The second argument is not used; this overload calls setState(int).
    /// </summary>
    void setState(int newState, bool forceToEnd)
    {
        setState(newState);
    }

    void setState(int newState)
    {
        if (!enabled)
        {
            return;
        }
        // Writes to the Animator's first parameter, whatever its name, so that parameter has to be
        // an integer.
        _controller.SetInteger(_controller.GetParameter(0).name, newState);
    }
    public void play(int state)
    {
        if (!enabled)
        {
            return;
        }
        _controller.enabled = true;
        _controller.Play("default");
        setState(state);
    }

    public void stop()
    {
        if (!enabled)
        {
            return;
        }
        _controller.enabled = false;
    }
    public void restart()
    {
        if (!enabled)
        {
            return;
        }
        // Writes back the parameter's current value.
        setState(_controller.GetInteger(_controller.GetParameter(0).name));
    }

    public void reset()
    {
        if (!enabled)
        {
            return;
        }
        setState(0, true);
    }
}
