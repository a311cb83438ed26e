/*
 * Declares an EngineObject subclass that adds no members of its own.
 */
using UnityEngine;

public class ResourceValidator : EngineObject {

}
