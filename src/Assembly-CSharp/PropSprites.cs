using UnityEngine;
using System;

/// <summary>
/// Serializable entry that pairs a renderer name with an optional sprite name and a visibility
/// flag.
/// </summary>
[Serializable]
public class SpriteInfo
{
    protected PropSymbolSprite _propSymbol = null;
    protected SpriteRenderer _render = null;

    [DragAndDropPicker(targetType = typeof(Sprite))]
    public string spriteName = string.Empty;

    [DragAndDropPicker(targetType = typeof(SpriteRenderer))]
    public string renderName = string.Empty;

    public bool visibility = true;
    /// <summary>
    /// Finds the renderer by name on the prop's symbol sprite. A null prop or a missing symbol
    /// leaves _render null, so launch does nothing.
    /// </summary>
    public void setup(PropBase prop = null)
    {
        if (prop == null)
        {
            Debug.LogError("no prop given");
            return;
        }
        this._propSymbol = prop.getSymbolSprite();
        if (this._propSymbol == null)
        {
            Debug.LogError("no propSymbol on prop <b>" + prop.name + "</b>", prop.gameObject);
            return;
        }

        this._render = this._propSymbol.getRenderByName(this.renderName);
    }

    /// <summary>
    /// An empty spriteName or a sprite that is not found keeps the current sprite; visibility is
    /// still applied.
    /// </summary>
    public void launch()
    {
        if (this._render == null) return;
        // set sprite la sprite si elle existe
        if (this.spriteName.Length > 0)
        {
            Sprite sp = SpriteManager.getSprite(this.spriteName);
            if (sp != null)
            {
                this._render.sprite = sp;
            }
        }

        this._render.enabled = this.visibility;
    }
}

/// <summary>
/// sequence js su PropSprites
/// permet de changer l'image des sprites render d'un symbol sprite 
/// permet de changer l'enabled des sprite renders d'un symbol sprite
/// on spécifie des arrays de target names / sprite names / bool = le type corrspond a ce qu'il y a a droite de mon nom
/// permet de changer le sprite et le enabled
/// </summary>
public class PropSprites : PropModule
{
    protected PropBase targetProp;

    public SpriteInfo[] infos;

	[PropNamePickerAttribute]
	public string propName=string.Empty;//unused if empty


	public override string getSummary()
	{
        return "permet de changer le sprite et la visibilite d un ensemble de render porté par le PropBase où se trouve ce script";
	}

    public override void setup()
    {
        base.setup();
        // An empty propName targets the parent prop, otherwise a scene lookup by name. A null
        // result is logged by each info's setup.
        this.targetProp = (propName.Length <= 0) ? propParent : _scene.getPropByName(propName);
        for (int i = 0; i < this.infos.Length; i++)
        {
            this.infos[i].setup(this.targetProp);
        }
    }

    protected override void launch()
	{
        base.launch();
        for(int i=0; i<this.infos.Length; i++)
        {
            this.infos[i].launch();
        }
	}
}
