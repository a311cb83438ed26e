/*
 * Holds sprites keyed by angle ranges, plus an end sprite and a list of 2D points;
 * findSpriteByAngle returns the sprite of the first entry whose inclusive range contains the
 * angle, or null when none does.
 */
using System;
using UnityEngine;

public class SpriteFlatWireSetup : MonoBehaviour
{
    [Serializable]
    public class SpriteAngleInfo
    {
        public Sprite sprite;
        public float angleMin;
        public float angleMax;

        public SpriteAngleInfo()
        {
        }
        public bool checkAngle(float angle)
        {
            return (angle >= angleMin && angle <= angleMax);
        }
    }
    public Sprite spriteEnd;
    public SpriteAngleInfo[] spriteAngleInfos = new SpriteAngleInfo[0];

    public Vector2[] points = new Vector2[0];

    protected Sprite findSpriteByAngle(float angle)
    {
        for (int i = 0; i < spriteAngleInfos.Length; i++)
        {
            if (spriteAngleInfos[i].checkAngle(angle)) return spriteAngleInfos[i].sprite;
        }
        return null;
    }
}
