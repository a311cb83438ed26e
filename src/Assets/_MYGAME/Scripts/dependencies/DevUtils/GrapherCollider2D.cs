/*
 * A component with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.Events;

public class GrapherCollider2D : MonoBehaviour
{

}
