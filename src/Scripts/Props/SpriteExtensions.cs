using UnityEngine;

namespace Homo
{
    public static class SpriteExtensions
    {
        // the sprite's width in world units (its pixels over its pixels per unit)
        public static float getWorldWidth(this Sprite sprite)
        {
            return sprite.rect.width / sprite.pixelsPerUnit;
        }
    }
}
