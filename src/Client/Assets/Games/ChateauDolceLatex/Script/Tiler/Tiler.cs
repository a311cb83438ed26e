using UnityEngine;

// A tiled sprite strip: its tiles are the sprite renderers under it, their texture scrolls along x at the tiler's speed
// (PropTilerSpeed, PropProcAnimAB) and they can be hidden or shown together (PropTilerActivate).
public class Tiler : MonoBehaviour
{
    [SerializeField]
    protected float speed;

    protected float scroll;
    private SpriteRenderer[] _tiles;

    protected SpriteRenderer[] tiles
    {
        get
        {
            if (_tiles == null)
            {
                _tiles = System.Array.FindAll(GetComponentsInChildren<SpriteRenderer>(true), r => r.transform != transform);
            }
            return _tiles;
        }
    }

    public void SetTilerSpeed(float speed)
    {
        this.speed = speed;
    }

    public void setTilesVisibility(bool visible)
    {
        foreach (SpriteRenderer tile in tiles)
        {
            tile.enabled = visible;
        }
    }

    protected virtual void Update()
    {
        if (speed == 0f) return;

        scroll = Mathf.Repeat(scroll + speed * GameTime.deltaTime, 1f);
        foreach (SpriteRenderer tile in tiles)
        {
            tile.material.mainTextureOffset = new Vector2(scroll, 0f);
        }
    }
}
