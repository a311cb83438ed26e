/*
 * Builds one GLDraw line per 2D collider found in the loaded scenes and keeps the lines in a
 * static list until disable removes them. Boxes are traced as four edges and circles as a polygon,
 * in the collider's local space around its offset. Each line's pre-render callback returns false
 * once its collider is destroyed, disabled or inactive in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the outlines of the 2D colliders of the loaded scenes with GLDraw, until disabled
/// </summary>
public static class DebugGizmosCollider2D
{
    const int circleSegments = 16;
    static readonly Color color = Color.green;
    static List<GLDraw.Line> lines = new List<GLDraw.Line>();

    public static void enable()
    {
        // Clearing the previous lines first means a second enable rebuilds the set instead of
        // drawing every outline twice.
        disable();

        Collider2D[] _colliders = Object.FindObjectsOfType<Collider2D>();
        for (int i = 0; i < _colliders.Length; i++)
        {
            Collider2D _col = _colliders[i];
            GLDraw.Line _line = new GLDraw.Line(_col.transform, color);
            _line.onSketchPreRender = (sketch) => _col != null && _col.enabled && _col.gameObject.activeInHierarchy;

            BoxCollider2D _box = _col as BoxCollider2D;
            CircleCollider2D _circle = _col as CircleCollider2D;
            if (_box != null)
            {
                Vector2 _half = _box.size * .5f;
                Vector2[] _corners = new Vector2[] { new Vector2(-_half.x, -_half.y), new Vector2(_half.x, -_half.y), new Vector2(_half.x, _half.y), new Vector2(-_half.x, _half.y) };
                // Corners go round in order, and (c + 1) % 4 joins the last corner back to the
                // first to close the box.
                for (int c = 0; c < 4; c++) _line.drawLine(_box.offset + _corners[c], _box.offset + _corners[(c + 1) % 4]);
            }
            else if (_circle != null)
            {
                for (int s = 0; s < circleSegments; s++)
                {
                    // Each segment spans 2π/16, so s = 0 goes from angle 0 to about 0.39 radians,
                    // and the last segment ends at 2π, back on the start point.
                    float _a0 = s * Mathf.PI * 2f / circleSegments;
                    float _a1 = (s + 1) * Mathf.PI * 2f / circleSegments;
                    _line.drawLine(_circle.offset + new Vector2(Mathf.Cos(_a0), Mathf.Sin(_a0)) * _circle.radius, _circle.offset + new Vector2(Mathf.Cos(_a1), Mathf.Sin(_a1)) * _circle.radius);
                }
            }

            lines.Add(_line);
        }

        Log.debug("~DebugGizmosCollider2D~ drawing " + lines.Count + " collider(s)");
    }

    public static void disable()
    {
        for (int i = 0; i < lines.Count; i++) lines[i].remove();
        lines.Clear();
    }
}
