using UnityEngine;


//Permet de changer la speed du tiler ( change le scroll de la texture )
public class PropTilerSpeed : PropModule
{
    [SerializeField]
    Tiler tiler;

    [SerializeField]
    float tilerSpeed = 0.1f;

    public override string getSummary()
    {
        return "changer la speed de defilement d un tiler";
    }

    protected override void launch()
    {
        base.launch();

        // A missing tiler only logs and skips the speed change.
        if (tiler == null)
        {
            Debug.Log("Tiler not found in : " + this);
            return;
        }

        // The speed drives how fast the tiler's texture scrolls.
        tiler.SetTilerSpeed(tilerSpeed);
    }
}
