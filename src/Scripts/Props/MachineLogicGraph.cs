using System;
using System.Collections.Generic;
using UnityEngine;
using Homo;

/// <summary>
/// Ce MachineLogic s'occupe de faire déplacer des sprites sur une l'axe horizontal et de faire pivoter un objet sur son axe Z en utilisant la valeur des sprites.
/// 
/// Le fonctionnement du MachineLogic pour les courbes :
/// La ScenePrefab comporte un SpriteRenderer qui sert de référence refCurveSpriteRenderer (one prefab specification).
/// Ce SpriteRenderer se duplique au Awake pour créer une réserve de courbes.
/// Un SpriteRenderer utilise le modèle d'un GraphCurveData.
/// Un GraphCurveData reprend les informations de la scène (longueur réelle) et stocke la vrai courbe d'un sprite (celle du fichier PNG).
/// Son champs animationCurve n'est donc utilisé que pour afficher la vrai courbe dans l'inspector de la scène (sous forme texte pour pas l'altérer).
/// 
/// Le MachineLogic connaît une liste de GraphCurveData appelée propertyGraphData.
/// Elle comporte des champs ou l'on peut stocker des curves active en fonction du nom de la propriété numeric.
/// Lors de l'initialisation, le MachineLogic récupère la liste des noms de propriétés numeric de l'objet courant.
/// Ensuite, il essaie de trouver des curves associés au premier nom de propriété.
/// S'il n'en trouve pas, il continue jusqu'à tant qu'il n'en aie trouver ou que la liste soit terminée.
/// Les curves valides sont stockées dans la liste de SpriteRenderer visibles qui défilent de la droite vers la gauche.
/// Chaque fois qu'un nouveau sprite arrive à son repère, le MachineLogic en génére un nouveau à droite en fonction du temps écoulé (speed).
/// </summary>
public class MachineLogicGraph : MachineLogic
{
    #region INSPECTOR

    /// <summary>
    /// Clones of this renderer are parented next to it, so all curve sprites share one local space.
    /// </summary>
    [Tooltip("Le SpriteRenderer de référence qui se trouve dans la scène (scene prefab).")]
    public SpriteRenderer refCurveSpriteRenderer;

    [Tooltip("Le Transform pivot de l'aiguille. Cette dernière fait un LookAt2D en utilisant l'axe X positif.")]
    public Transform needlePivot;

    [Tooltip("Le Transform enfant de needlePivot qui représente la pointe de l'aiguille.\n Il se positionne en local en utilisant la projection de needlePivot sur la courbe active du graph.")]
    public Transform needleHeadPivot;

    [Tooltip("Le Transform d'ou vont venir les Sprites. Elles partent dans l'axe X positif.")]
    public Transform graphPivot;

    [Tooltip("La référence pour stocker la valeur de l'orientation de l'aiguille (pour que les autres prop modules puissent réagir a cette valeur).")]
    public EngineRange needleRange;

    [Tooltip("Les infos pour savoir quelle courbe sélectionner selon quelle propriété.")]
    public List<PropertyGraphData> propertyGraphData = new List<PropertyGraphData>();

    #endregion

    #region PRIVATE

    /// <summary>
    /// Index 0 of this list and of visibleSpriteRenderers is the active curve and its renderer.
    /// addNewCurve inserts into both at index 0.
    /// </summary>
    List<GraphCurveData> currentGraphCurveData = new List<GraphCurveData>();
    #endregion

    #region PRIVATE SPRITES

    [Tooltip("Permet de générer une réserve de SpriteRenderer basés sur la refCurveSpriteRenderer en mémoire (limiter la charge au runtime).")]
    public int averageVisibleCurves = 5;

    List<SpriteRenderer> spriteRenderersPool = new List<SpriteRenderer>();
    List<SpriteRenderer> visibleSpriteRenderers = new List<SpriteRenderer>();

    [Tooltip("La vitesse de défilement du graph en mètres par secondes.\nUne Sprite fait 100 pixels/mètre (par défaut).")]
    public float graphSpeed = 1;

    [Tooltip("La longueur du graph en mètres dans la scène. Utile pour savoir si une courbe doit être encore affichée.")]
    public float graphLength = 5;

    /// <summary>
    /// This is the fraction of the active sprite already read, kept in 0..1 between frames.
    /// </summary>
    [Tooltip("La tête de lecture (ou se trouve-t-on dans la lecture de la courbe active).")]
    [ReadOnlyInspector]
    float currentReadRatioValue = 1f;

    /// <summary>
    /// This is the last sampled curve value. It starts at 0.5 so needleRange has a value before any
    /// curve is read.
    /// </summary>
    float curveReadValue = 0.5f;

    GraphCurveData activeCurveData
    {
        get
        {
            return currentGraphCurveData.isNullOrEmpty() ? null : currentGraphCurveData[0];
        }
    }

    SpriteRenderer activeSpriteRenderer
    {
        get
        {
            return visibleSpriteRenderers.isNullOrEmpty() ? null : visibleSpriteRenderers[0];
        }
    }

    #endregion

    #region CLASS

    [Serializable]
    public class PropertyGraphData
    {
        public string property = string.Empty;
        public GraphCurveData[] curves = new GraphCurveData[0];
    }

    #endregion

    // INIT ---------------------------------------------------------------

    #region INIT

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        generateSpriteRenderersPool();
    }

    #endregion


    #region POOL SPRITES

    /// <summary>
    /// The reference renderer is kept out of Destroy because it belongs to the scene.
    /// </summary>
    void clearSpriteRenderersPool()
    {
        if (spriteRenderersPool.Count > 0)
        {
            for (int i = 0; i < spriteRenderersPool.Count; i++)
            {
                if (spriteRenderersPool[i] != null && spriteRenderersPool[i] != refCurveSpriteRenderer)
                {
                    GameObject.Destroy(spriteRenderersPool[i].gameObject);
                }
            }
            spriteRenderersPool.Clear();
        }
    }

    /// <summary>
    /// The pool holds averageVisibleCurves renderers, reference included, so 5 gives the reference
    /// plus 4 clones.
    /// </summary>
    void generateSpriteRenderersPool()
    {
        clearSpriteRenderersPool();
        // The reference is disabled before cloning so the clones also start disabled and count as
        // available.
        refCurveSpriteRenderer.enabled = false;
        spriteRenderersPool.Add(refCurveSpriteRenderer);
        for (int i = 0; i < averageVisibleCurves - 1; i++)
        {
            spriteRenderersPool.Add(generateNewSpriteRenderer());
        }
    }

    SpriteRenderer generateNewSpriteRenderer()
    {
        SpriteRenderer newSprRenderer = GameObject.Instantiate(refCurveSpriteRenderer.gameObject).GetComponent<SpriteRenderer>();
        newSprRenderer.gameObject.removeCloneName();
        newSprRenderer.transform.SetParent(refCurveSpriteRenderer.transform.parent);
        newSprRenderer.transform.localRotation = Quaternion.identity;
        return newSprRenderer;
    }

    /// <summary>
    /// Takes a random curve from the first property, in getProperties order, that has an entry.
    /// Returns null when no property matches or the matched entry has no curves.
    /// </summary>
    GraphCurveData getNewGraphCurveData()
    {
        if (!propertyGraphData.isNullOrEmpty())
        {
            List<string> props = getProperties();
            PropertyGraphData graphPropData = null;

            if (!props.isNullOrEmpty())
            {
                for (int i = 0; i < props.Count; i++)
                {
                    graphPropData = getPropertyGraphData(props[i]);
                    if (graphPropData != null)
                        break;
                }
            }

            if (graphPropData != null && !graphPropData.curves.isNullOrEmpty())
            {
                return graphPropData.curves.getRandomValue();
            }
        }
        else
        {
            LogHomo.machinelogic("missing graph data !", this);
        }
        return null;
    }

    PropertyGraphData getPropertyGraphData(string property)
    {
        if (!propertyGraphData.isNullOrEmpty())
        {
            for (int i = 0; i < propertyGraphData.Count; i++)
            {
                if (propertyGraphData[i].property ==  property)
                {
                    return propertyGraphData[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Width in world units is pixels divided by pixelsPerUnit. Example: 200 px at 100 ppu is 2.
    /// </summary>
    float getVisibleSpritesLength()
    {
        float spriteWidth = 0;

        for(int i = 0; i < visibleSpriteRenderers.Count; i++)
        {
            Sprite curSprite = visibleSpriteRenderers[i].sprite;
            spriteWidth += curSprite.rect.width / curSprite.pixelsPerUnit;
        }

        return spriteWidth;
    }

    /// <summary>
    /// Reuses a disabled renderer and grows the pool only when all renderers are in use.
    /// </summary>
    SpriteRenderer getAvailableSpriteRenderer()
    {
        SpriteRenderer sprRenderer = spriteRenderersPool.Find(sr => !sr.enabled);

        if (sprRenderer == null)
        {
            sprRenderer = generateNewSpriteRenderer();
            spriteRenderersPool.Add(sprRenderer);
        }

        return sprRenderer;
    }

    /// <summary>
    /// Only the part of the first sprite already read counts.
    /// </summary>
    float getFirstVisibleSpriteLength()
    {
        if (!visibleSpriteRenderers.isNullOrEmpty())
        {
            return visibleSpriteRenderers[0].sprite.getWorldWidth() * currentReadRatioValue;
        }

        return 0;
    }

    float getLastVisibleSpriteLength()
    {
        if (!visibleSpriteRenderers.isNullOrEmpty())
        {
            return visibleSpriteRenderers[visibleSpriteRenderers.getLastIndex()].sprite.getWorldWidth();
        }

        return 0;
    }

    /// <summary>
    /// With more than one sprite, sums every width except the first and last. Example: four sprites
    /// 2 wide give 4, and two sprites give 0.
    /// </summary>
    float getActiveSpriteLength()
    {
        if (visibleSpriteRenderers.Count > 1)
        {
            float totalWidth = 0;
            for (int i = 1; i < visibleSpriteRenderers.Count - 1; i++)
            {
                totalWidth += visibleSpriteRenderers[i].sprite.getWorldWidth();
            }

            return totalWidth;
        }

        return getFirstVisibleSpriteLength();
    }

    void trimVisibleSprites()
    {
        if (visibleSpriteRenderers.isNullOrEmpty())
            return;

        // The last entry is the oldest, since new curves are inserted at index 0. Old sprites are
        // dropped until the length fits graphLength.
        while (visibleSpriteRenderers.Count > 0 && getActiveSpriteLength() > graphLength)
        {
            SpriteRenderer sprR = visibleSpriteRenderers[visibleSpriteRenderers.getLastIndex()];
            sprR.enabled = false;
            visibleSpriteRenderers.RemoveAt(visibleSpriteRenderers.getLastIndex());
        }
    }

    /// <summary>
    /// Sprite 0 sits at its width times the read ratio, and each following sprite one width
    /// further. Example: widths of 2 and a ratio of 0.25 put them at 0.5 and 2.5.
    /// </summary>
    void refreshVisibleSprites()
    {
        for(int i = 0; i < visibleSpriteRenderers.Count; i++)
        {
            SpriteRenderer currentSprR = visibleSpriteRenderers[i];

            if (i == 0)
            {
                currentSprR.transform.localPosition = Vector3.right * currentSprR.sprite.getWorldWidth() * currentReadRatioValue;
            }
            else
            {
                SpriteRenderer prevSprR = visibleSpriteRenderers[i - 1];
                currentSprR.transform.localPosition = prevSprR.transform.localPosition + Vector3.right * currentSprR.sprite.getWorldWidth();
            }
        }
    }

    void addNewCurve()
    {
        GraphCurveData graphCurveData = getNewGraphCurveData();

        if (graphCurveData != null)
        {
            SpriteRenderer newSprR = getAvailableSpriteRenderer();
            newSprR.sprite = graphCurveData.sprite;
            newSprR.enabled = true;

            currentGraphCurveData.Insert(0, graphCurveData);
            visibleSpriteRenderers.Insert(0, newSprR);
        }
    }
    #endregion

    protected override void updateEngine()
    {
        base.updateEngine();

        if (activeCurveData != null && activeSpriteRenderer != null)
        {

            // The ratio grows by graphSpeed / width per second. Example: speed 1 and width 2 give
            // 0.5 per second, so a sprite is read in 2 s.
            currentReadRatioValue += GameTime.deltaTime * graphSpeed / activeSpriteRenderer.sprite.getWorldWidth();

            // The new curve becomes active, and the overflow is carried over (1.1 becomes 0.1) so
            // no scroll time is lost.
            if (currentReadRatioValue > 1)
            {
                addNewCurve();
                currentReadRatioValue -= 1; 
                trimVisibleSprites();
            }

            refreshVisibleSprites();

            // The curve and the needle point both use 1 - ratio as the sprite-local x, so they
            // stay on the same spot.
            curveReadValue = activeCurveData.curve.Evaluate(1 - currentReadRatioValue);

            Vector3 spriteRenderLocalPos = new Vector3(1 - currentReadRatioValue, curveReadValue);
            Vector3 worldPos = activeSpriteRenderer.getSpriteToWorldPosition(spriteRenderLocalPos);

            needlePivot.lookAt2D(worldPos);

            // Only x in needle space is applied, so the head slides along the needle's axis while
            // keeping its own y and z.
            worldPos = needlePivot.InverseTransformPoint(worldPos);
            Vector3 curPivotPos = needleHeadPivot.localPosition;

            curPivotPos.x = worldPos.x;
            needleHeadPivot.localPosition = curPivotPos;
        }
        else
        {
            // With no active curve, this tries to start one and reads it from 0. If none can be
            // found, it retries every frame.
            addNewCurve();
            currentReadRatioValue = 0;
            refreshVisibleSprites();
        }
        // Runs even without a curve, passing on the last value read.
        needleRange.setProgress(curveReadValue, false);
    }
}
