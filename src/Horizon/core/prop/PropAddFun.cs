/*
 * Spawns a copy of the resources asset test/fun/fun once at setup, parents it at this prop's
 * position, and plays that copy's particle system each time the module launches.
 */
using UnityEngine;

public class PropAddFun : PropModule
{

    GameObject prefab;
    ParticleSystem syst;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        prefab = Instantiate(Resources.Load<GameObject>("test/fun/fun"));
        prefab.transform.SetParent(this.transform);
        prefab.transform.position = this.transform.position;
        syst = prefab.GetComponent<ParticleSystem>();
    }

    protected override void launch()
    {
        base.launch();
        syst.Play();
    }

    public override string getSummary()
    {
        return "ADD SOME FUCKING FUN!!!";
    }

}
