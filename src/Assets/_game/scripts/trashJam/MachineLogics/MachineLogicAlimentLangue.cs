/*
 * Declares a MachineLogic subclass that adds no members to its base.
 */
using UnityEngine;

public class MachineLogicAlimentLangue : MachineLogic {

}
