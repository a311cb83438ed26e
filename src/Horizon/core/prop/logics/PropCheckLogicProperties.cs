/*
 * Waits until a set of MachineLogic instances match their property rules. Each PropertyCheckInfo
 * is solved to valid or invalid. checkType then decides whether all, at least one, none, or at
 * least one not of them must be valid.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// check que une/touate les machines logics en exemple sont dans un etat donné par l'exemple
/// </summary>
public class PropCheckLogicProperties : PropModule
{
    [System.Serializable]
    public enum PropertyCheckType
    {
        ALL_VALID,
        AT_LEAST_ONE_VALID,
        ALL_INVALID,
        AT_LEAST_ONE_INVALID
    }

    [System.Serializable]
    public enum PropertyPossessionType
    {
        HAVE,
        NOT_HAVE
    }

    [System.Serializable]
    public struct PropertyPossessionInfo
    {
        public string propertyName;
        public PropertyPossessionType changeType;
    }

    [System.Serializable]
    public class PropertyCheckInfo
    {
        public MachineLogic logic;
        public PropertyPossessionInfo[] properties;

        /// <summary>
        /// A logic is valid only if every rule holds; an empty rule list counts as valid.
        /// </summary>
        public bool solve()
        {
            for (int i = 0; i < properties.Length; i++)
            {
                // special property "empty"
                if (properties[i].propertyName == "empty" || properties[i].propertyName == string.Empty)
                {
                    switch (properties[i].changeType)
                    {
                        case PropertyPossessionType.HAVE:
                            if (logic.hasProperties())
                                return false;
                            break;

                        case PropertyPossessionType.NOT_HAVE:
                            if (!logic.hasProperties())
                                return false;
                            break;
                    }
                }
                else
                {
                    switch (properties[i].changeType)
                    {
                        case PropertyPossessionType.HAVE:
                            if (!logic.hasProperty(properties[i].propertyName))
                                return false;
                            break;

                        case PropertyPossessionType.NOT_HAVE:
                            if (logic.hasProperty(properties[i].propertyName))
                                return false;
                            break;
                    }
                }
            }
            return true;
        }
    }

    public PropertyCheckType checkType;

    public PropertyCheckInfo[] infos;

    public override string getSummary()
    {
        return "ne passe pas a la suite tant qu'une machine n'a/n'a pas un ensemble de properties";
    }

    protected override void launch()
    {
        base.launch();

        if (infos.Length <= 0)
        {
            Debug.LogWarning("no infos given", this.gameObject);
        }
    }

    protected override bool check()
    {
        // Number of valid infos, used by the ALL_ checks after the loop.
        int count = 0;

        for (int i = 0; i < infos.Length; i++)
        {
            bool valid = infos[i].solve();
            if (valid)
            {
                count++;

                if (checkType == PropertyCheckType.AT_LEAST_ONE_VALID)
                {
                    // have at least one valid info
                    return true;
                }
            }
            else
            {
                if (checkType == PropertyCheckType.AT_LEAST_ONE_INVALID)
                {
                    // have at least one invalid info
                    return true;
                }
            }
        }

        // if still here 
        if (checkType == PropertyCheckType.ALL_VALID)
        {
            if (count == infos.Length)
            {
                return true;
            }
            return false;

        }

        if (checkType == PropertyCheckType.ALL_INVALID)
        {
            if (count == 0)
            {
                return true;
            }
            return false;
        }

        // Reached only by the AT_LEAST_ONE types when no info triggered an early return.
        return false;
    }
}
