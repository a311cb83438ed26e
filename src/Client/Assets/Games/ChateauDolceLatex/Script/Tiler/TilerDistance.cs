using UnityEngine;

// A tiler whose tiles stretch along its local x from its origin over a length (PropShoot's beam up to the hit point); 0 hides them.
public class TilerDistance : Tiler
{
    public void SetTilerDistance(float distance)
    {
        setTilesVisibility(distance > 0f);
        foreach (SpriteRenderer tile in tiles)
        {
            tile.drawMode = SpriteDrawMode.Tiled;
            tile.size = new Vector2(distance, tile.size.y);
            tile.transform.localPosition = new Vector3(distance * 0.5f, 0f, 0f);
        }
    }
}
