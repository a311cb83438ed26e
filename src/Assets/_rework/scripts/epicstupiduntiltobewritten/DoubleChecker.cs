/*
 * In Awake, destroys this GameObject immediately if some other GameObject already carries a
 * PropBase with the same name.
 */
using UnityEngine;

public class DoubleChecker : ResourceValidator
{
    void Awake()
    {
        PropBase[] list = PropBase.getProps();
        for(int i=0; i < list.Length; i++)
        {
            if(list[i].name == name && list[i].gameObject != gameObject)
            {
                Debug.Log("removing '" + name + "', one with same name is already in scene");
                Debug.Log("  --> " + list[i].name, list[i].gameObject);
                DestroyImmediate(gameObject);
                return;
            }
        }
    }
}
