/*
 * Gives every material on the listed renderers its own RenderTexture and, on a timer, rotates
 * those textures so a camera draws into one while the other materials show what it drew on earlier
 * ticks. launch builds the textures and arms the timer. Each updateModule counts down by
 * GameTime.deltaTime and calls refreshPalinopsia when the timer drops below zero. unlink destroys
 * the textures. The materials and renderTextures arrays stay index-aligned.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropEyePalinopsia : PropModule
{
	// variables
	// ----------------------------------------------
    [Tooltip("La Camera cible qui s'occupe de faire le rendu des RenderTextures")]
    public Camera cameraRenderTexture;

    public int renderTextureWidth = 128;
    public int renderTextureHeight = 160;

    public Renderer[] renderers = new Renderer[0];

    [Tooltip("L'écart entre chaque update des cibles")]
    public float timeStep = 0.0167f;
    /// <summary>
    /// Countdown to the next refresh; a negative value makes the next update refresh at once.
    /// </summary>
    private float currentTimeStep;

    [Tooltip("Est ce qu'on génère une première image lors du lancement du module (si jamais le timeStep est très long) ?")]
    public bool refreshAtLaunch = false;

    Material[] materials = new Material[0];
    RenderTexture[] renderTextures = new RenderTexture[0];

    
	// init
	// ----------------------------------------------
	public override string getSummary() {
		return "(uniq) permet de generer une image pour le puzzle de l oeil";
	}

    protected override bool check()
    {
        // True only while no texture exists, so once launch has built at least one the module
        // keeps running.
        return renderTextures.Length == 0;
    }

	protected override void launch()
	{
		base.launch();

        generateTextures();

        if (refreshAtLaunch) {
            // -1 forces a refresh on the first update instead of waiting a full timeStep.
            currentTimeStep = -1;
        }
        else {
            currentTimeStep = timeStep;
        }
	}

    //utile car on destroy la RenderTexture a l'unlink normalement
    public override void unlink() {
        base.unlink();

        for (int i=0; i<renderTextures.Length; i++) {
            if (renderTextures[i] != null) {
                GameObject.Destroy(renderTextures[i]);
            }
        }

    }

    void generateTextures() {
        // Destroys textures from an earlier launch before building new ones.
        for (int i=0; i<renderTextures.Length; i++) {
            if (renderTextures[i] != null) {
                GameObject.Destroy(renderTextures[i]);
            }
        }

        List<Material> listMaterials = new List<Material>();
        List<RenderTexture> allRenderTextures = new List<RenderTexture>();
        for (int i = 0; i < renderers.Length; i++) {
            // Renderer.materials returns per-renderer instances, so setting mainTexture below
            // leaves shared material assets unchanged.
            Material[] materialsRead = renderers[i].materials;
            renderers[i].materials = materialsRead;

            RenderTexture[] rendTextures = new RenderTexture[materialsRead.Length];
            for (int j = 0; j < rendTextures.Length; j++) {
                // One texture per material, with no depth buffer.
                rendTextures[j] = new RenderTexture(renderTextureWidth, renderTextureHeight, 0, RenderTextureFormat.ARGB32);
                rendTextures[j].name = "rt-" + materialsRead[j].name;
                materialsRead[j].mainTexture = rendTextures[j];
            }

            listMaterials.AddRange(materialsRead);
            allRenderTextures.AddRange(rendTextures);
        }
        materials = listMaterials.ToArray();
        renderTextures = allRenderTextures.ToArray();
    }

    protected override void updateModule()
    {
        base.updateModule();

        if (currentTimeStep < 0) {
            refreshPalinopsia();
            currentTimeStep = timeStep;
        }
        else {
            currentTimeStep -= GameTime.deltaTime;
        }
    }

    void refreshPalinopsia() {
        //si on a des cibles
        if (!renderTextures.isNullOrEmpty()) {
            //on recupere la dernière target de la liste
            var lastTargetTexture = renderTextures[renderTextures.getLastIndex()];

            //on décale toutes les cibles d'un cran vers le bas
            for (int i = renderTextures.Length - 1; i > 0; i--) {
                renderTextures[i] = renderTextures[i - 1];
            }

            //la dernière cible devient la où on rend nos images
            renderTextures[0] = lastTargetTexture;

            //on cable la cible reçue dans notre caméra
            cameraRenderTexture.targetTexture = lastTargetTexture;

            // Example with [t0,t1,t2]: rotation gives [t2,t0,t1], the camera now draws into t2,
            // material 0 shows t2, material 1 shows t0 from one tick earlier and material 2 shows
            // t1 from two ticks earlier.
            for (int i=0; i<materials.Length; i++) {
                materials[i].mainTexture = renderTextures[i];
            }
        }
        else {
            LogHomo.prop("rendTextures need at least one target!", this);
        }

        //on reset le timer
        currentTimeStep = timeStep;
    }
}
