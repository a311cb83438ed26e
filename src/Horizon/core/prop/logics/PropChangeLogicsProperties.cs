/*
 * On launch, applies a list of add and remove property edits to one or more MachineLogic
 * instances. Logics are processed in array order, and the edits for each logic run in their listed
 * order.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// permet d'ajouter/enelever une property a une machine logic
/// </summary>
public class PropChangeLogicsProperties : PropModule
{
    [System.Serializable]
    public enum PropertyChangeType
    {
        ADD,
        REMOVE
    }

    [System.Serializable]
    public struct PropertyInfo
    {
        public string propertyName;
        public PropertyChangeType changeType;
    }

    [System.Serializable]
    public class ChangeLogicInfo
    {
        public MachineLogic logic;
        public PropertyInfo[] infos;

        /// <summary>
        /// Edits for one logic run in sequence, so a later entry for the same name runs after an
        /// earlier one.
        /// </summary>
        public void apply()
        {
            for (int i = 0; i < infos.Length; i++)
            {
                switch (infos[i].changeType)
                {
                    case PropertyChangeType.ADD:
                        logic.addProperty(infos[i].propertyName);
                        break;

                    case PropertyChangeType.REMOVE:
                        logic.removeProperty(infos[i].propertyName);
                        break;
                }
            }
        }
    }

    public ChangeLogicInfo[] properties;

    public override string getSummary()
    {
        return "permet d'ajouter/enelever une property a une machine logic";
    }

    protected override void launch()
    {
        base.launch();

        // An empty list is only warned about; the loop below then does nothing.
        if (properties.Length <= 0)
        {
            Debug.LogWarning("no properties given", this.gameObject);
        }

        for (int i = 0; i < properties.Length; i++)
        {
            properties[i].apply();
        }
    }
}
