/*
 * Marked obsolete in favour of PropSprites. At launch it fetches the parent prop's symbol sprite
 * and logs an error naming this module when the prop has none.
 */
using UnityEngine;

[ObsoleteComponent("Ce Component est tout pourri. Check avec un programmeur pour connaitre le nom du nouveau Component qui fait la même chose mais en beaucoup plus mieux.",
    obsoleteMessage = "utilise PropSprites a la place")]
public class PropSprite : PropModule
{
	public string targetAtlasSprite = string.Empty;
	public bool visibility = true;
	protected SpriteRenderer render;
	protected Sprite sprite;
	public override string getSummary()
	{
		return "permet de changer le sprite d'un prop";
	}
	
	protected override void launch()
	{
		base.launch();
	
		PropSymbolSprite render = propParent.getSymbolSprite();
		if (render!=null)
		{
		}
		else
		{
			Debug.LogError("no symbol sprite for "+name);
		}
			
	}
}
