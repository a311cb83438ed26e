/*
 * Moves a target to the marker listed for the current language preference. With no matching entry
 * the target stays where it is.
 */
using UnityEngine;

public class PropSetPosByLang : PropModule
{
    [System.Serializable]
    public class lang_obj
    {
        public string lang;
        public Transform position;
    }

    public lang_obj[] positions;


    public Transform target;

    protected override void launch()
    {
        base.launch();
        for (int i = 0; i < positions.Length; i++)
        {
            if (LocalizationManager.getLanguagePref() == positions[i].lang)
            {
                // The local offset is worked out as if the parent were unscaled; restoring the
                // scale afterwards scales that offset with the parent.
                Vector3 parentScale = target.parent.localScale;
                target.parent.localScale = Vector3.one;
                target.position = positions[i].position.position;
                target.parent.localScale = parentScale;
                // The first matching language wins, so later duplicates are ignored.
                break;
            }
        }
    }

    public override string getSummary()
    {
        return "used to move an obj by the language";
    }
}
