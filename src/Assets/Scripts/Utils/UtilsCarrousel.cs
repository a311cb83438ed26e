/*
 * Serializable carrousel data: rooms group static and item entries, and each entry copies sprite,
 * sorting order and local position from a scene transform into its info record.
 */
using UnityEngine;
using System;


[Serializable]
public class CarrouselRoom
{
	public CarrouselStatic[] statics;
	public CarrouselItem[] items;
}


[Serializable]
public class CarrouselBaseObject
{
	public CarrouselSprite info;

	// defaults

	public virtual CarrouselBaseObject setupBasic(Transform carry)
	{
		setupSprite(carry);

		info.position = carry.localPosition;

		return this;
	}

	protected void setupSprite(Transform tr)
	{
		// A missing sprite logs an error, but setupBasic still records the position.
		SpriteRenderer spr = tr.GetComponent<SpriteRenderer>();
		if(spr == null)
		{
			Debug.LogError("no sprite on " + tr.name, tr);
			return;
		}

		info.defaultVisual = spr.sprite;
		info.layerOrder = spr.sortingOrder;
	}
}


[Serializable]
public class CarrouselStatic : CarrouselBaseObject
{}

[Serializable]
public class CarrouselItem : CarrouselBaseObject
{
	// store default position

	public override CarrouselBaseObject setupBasic(Transform carry)
	{
		base.setupBasic(carry);

		if(carry.name.Contains("-"))
		{
			string[] splits = carry.name.Split('-');
			// Takes the text between the first and second hyphen; for example, a name x-12-b
			// yields id 12.
			info.id = splits[1];
		}

		return this;
	}
}

[Serializable]
public class CarrouselDate : CarrouselBaseObject
{}

[Serializable]
public class CarrouselFrame : CarrouselBaseObject
{}
