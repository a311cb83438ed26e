/*
 * Obsolete check that passes only when the logic's possession of each listed property matches that
 * entry's haveThatProperty flag.
 */
using UnityEngine;
using UnityEngine.Events;

[ObsoleteComponent("Utilisez PropCheckLogicProperties")]
public class PropModuleLogicProperty : PropModule
{
    [System.Serializable]
    public struct PropertyPossession
    {
        public string propertyName;
        public bool haveThatProperty;
    }

    public MachineLogic logic;
    public PropertyPossession[] properties;

    public override string getSummary()
    {
        return "(deprecated) permet de savoir si une machine logic possède (ou ne possède pas) une/des propertie(s)";
    }

    protected override void launch()
    {
        base.launch();

        if (properties.Length <= 0)
        {
            Debug.LogWarning("no properties given", this.gameObject);
        }
    }

    protected override bool check()
    {
        for (int i = 0; i < properties.Length; i++)
        {
            // Any mismatch fails the check at once; an empty list passes after the launch warning.
            if (logic.hasProperty(properties[i].propertyName) != properties[i].haveThatProperty)
            {
                return false;
            }
        }
        return true;
    }
}
