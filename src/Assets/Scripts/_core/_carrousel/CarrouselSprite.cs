using UnityEngine;
using System;

/// <summary>
/// What the carrousel keeps of one of its room's objects : where it sits in the room, its look and draw order, its id.
/// A struct, so that a CarrouselBaseObject's info always exists to be written field by field (info.position = ...)
/// </summary>
[Serializable]
public struct CarrouselSprite
{
	public Vector3 position;
	public Sprite defaultVisual;
	public int layerOrder;
	public string id;
}
