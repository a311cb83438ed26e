using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// _object holds a GameObject, Component, FieldInfo or PropertyInfo, matching nodeType.
/// </summary>
[System.Serializable]
public class InspectTreeNode
{
    public object _object;
    public string name;
    public Type type;
    public int nodeType;
    public InspectTreeNode parentNode;
    public List<InspectTreeNode> children;
    /// <summary>
    /// Nodes start collapsed, so only the root row shows at first.
    /// </summary>
    public bool collapsed = true;
}

public class RuntimeInspector : MonoBehaviour
{
    #region "Constants"

    //Constants for the node type
    public const int NODE_TYPE_OBJECT = 0;

    public const int NODE_TYPE_COMPONENT = 1;

    public const int NODE_TYPE_FIELD = 2;

    public const int NODE_TYPE_PROP = 3;

    #endregion
    #region "Members"

    //Store the selected game object for inspection
    public GameObject selectedObject;

    //Store the inspection tree/hierarchy
    private InspectTreeNode inspectRootNode;

    //Height of the label element in inspector ui
    float labelHeight = 20;

    #endregion
    #region "Constructor"

    void Start()
    {
        // The tree is built once here: selectedObject must be set before Start, and later changes
        // to it do not rebuild the tree.
        inspectRootNode = BuildInspectTreeForObject(selectedObject);
    }

    #endregion
    #region "Base"

    //Builds inspection tree for the game object
    public InspectTreeNode BuildInspectTreeForObject(GameObject go)
    {
        //Create a new tree root node
        InspectTreeNode child = null;
        InspectTreeNode node = new InspectTreeNode();
        node.nodeType = NODE_TYPE_OBJECT;
        node.children = new List<InspectTreeNode>();
        node.name = go.name;
        node.type = go.GetType();
        node._object = go;

        //List of all components
        Component[] comps = go.GetComponents<Component>();

        //Iterate through all components
        for (int i = 0; i <= (comps.Length - 1); i++)
        {
            Type compType = comps[i].GetType();

            //Create a new node for the component and set its parent to root node
            child = new InspectTreeNode();
            child.nodeType = NODE_TYPE_COMPONENT;
            child.children = new List<InspectTreeNode>();
            child.name = compType.Name;
            child.type = compType;
            child.parentNode = node;
            child._object = comps[i];
            node.children.Add(child);

            //Get publically accessible fields of the components and
            //add them under the badge component node in inspection tree
            FieldInfo[] fields = compType.GetFields();
            for (int j = 0; j <= (fields.Length - 1); j++)
            {
                //Skip obselet fields and properties
                if (Attribute.IsDefined(fields[j], typeof(ObsoleteAttribute)))
                {
                    continue;
                }

                //Create a new node for the field and set its parent to component node
                InspectTreeNode fieldNode = new InspectTreeNode();
                fieldNode.nodeType = NODE_TYPE_FIELD;
                fieldNode.name = fields[j].Name;
                fieldNode.type = fields[j].GetType();
                fieldNode.parentNode = child;
                fieldNode._object = fields[j];
                child.children.Add(fieldNode);
            }

            //Get publically accessible properties of the components and
            //add them under the badge component node in inspection tree
            PropertyInfo[] properties = compType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            for (int k = 0; k <= (properties.Length - 1); k++)
            {
                //Skip obselet and indexed properties
                if (Attribute.IsDefined(properties[k], typeof(ObsoleteAttribute)) || properties[k].GetIndexParameters().Length > 0)
                {
                    continue;
                }

                //Create a new node for the property and set its parent to component node
                InspectTreeNode propNode = new InspectTreeNode();
                propNode.nodeType = NODE_TYPE_PROP;
                propNode.name = properties[k].Name;
                // Property nodes carry no type.
                propNode.type = null;
                propNode.parentNode = child;
                propNode._object = properties[k];
                child.children.Add(propNode);
            }
        }

        //Return the created tree
        return node;
    }

    private bool DrawLabel(string content, int indent)
    {
        return true;
    }

    //Renders the inspectable tree to the ui
    private void ShowInspectNode(InspectTreeNode node, int indent)
    {

        //Start horizontal row and add padding for the node indent depth/level
        GUILayout.BeginHorizontal();
        // Each indent level adds 20 pixels.
        for (int i = 1; i <= indent; i++)
            GUILayout.Space(20);

        //Create a label element for the node
        bool result = GUILayout.Button(node.name, GUILayout.Height(labelHeight), GUILayout.ExpandWidth(false));

        //Show the text boxes for values of members
        if (node.nodeType == NODE_TYPE_FIELD || node.nodeType == NODE_TYPE_PROP)
        {
            //Add padding
            GUILayout.Space(10);

            //Get the value as an object
            object nodeValue = null;
            if (node.nodeType == NODE_TYPE_FIELD)
            {
                // Values are read through reflection on every GUI event, so property getters run
                // that often.
                nodeValue = ((FieldInfo)node._object).GetValue(node.parentNode._object);
            }
            else
            {
                nodeValue = ((PropertyInfo)node._object).GetValue(node.parentNode._object, null);
            }
            //Render specific controls for certain types of members
            //or a generic label element for others

            if (nodeValue == null)
            {
                GUILayout.Box("null");
            }
            //For float type values render a slider
            else if (nodeValue.GetType() == typeof(float))
            {
                // The slider spans -1000 to 1000.
                float floatValue = (float)nodeValue;
                float minValue = -1000;
                float maxValue = 1000;
                //Show the current value as a label
                GUILayout.Label(System.Convert.ToString(floatValue), GUILayout.Width(60));

                //render the control
                float valueControlAsFloat = GUILayout.HorizontalSlider(floatValue, minValue, maxValue, GUILayout.MinWidth(100));

                //Finally replace the inspected value with the new value from the slider
                if (node.nodeType == NODE_TYPE_FIELD)
                {
                    ((FieldInfo)node._object).SetValue(node.parentNode._object, valueControlAsFloat);
                }
                else if (((PropertyInfo)node._object).CanWrite)
                {
                    ((PropertyInfo)node._object).SetValue(node.parentNode._object, valueControlAsFloat, null);
                }

            }
            //For boolean type values render a toggle
            else if (nodeValue.GetType() == typeof(bool))
            {
                //Render the control
                bool valueControl = GUILayout.Toggle((bool)nodeValue, string.Empty);

                //Finally replace the inspected value with the new value from toggle control
                if (node.nodeType == NODE_TYPE_FIELD)
                {
                    ((FieldInfo)node._object).SetValue(node.parentNode._object, valueControl);
                }
                else if (((PropertyInfo)node._object).CanWrite)
                {
                    ((PropertyInfo)node._object).SetValue(node.parentNode._object, valueControl, null);
                }

            }
            else
            {
                //For any unhandled type just show as textbox
                GUILayout.Box(nodeValue.ToString());
            }
        }

        //Close the inspector row for the node
        GUILayout.EndHorizontal();

        //Show the child elements of the node
        if (result == true)
        {
            // Clicking a node's button toggles whether its children are drawn.
            node.collapsed = !node.collapsed;
        }

        // Field and property nodes never get a children list, so they are never expanded.
        if (node.collapsed == false && (node.nodeType != NODE_TYPE_FIELD && node.nodeType != NODE_TYPE_PROP))
        {
            //Create tree view for childen of this node
            for (int i = 0; i <= node.children.Count - 1; i++)
            {
                ShowInspectNode(node.children[i], indent + 1);
            }
        }
    }

    //The toolwindow interface callback
    void OnGUI()
    {
        //Render the inspect tree
        if (selectedObject != null)
        {
            ShowInspectNode(inspectRootNode, 0);
        }
    }
    #endregion
}
