using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// ex:
/// Déclenche la loupe
/// ajouter le mask
/// Afficher le rendu sur la box
/// </summary>
[Serializable()]
public class PropLoupe : PropModule {

    private const int defaultLayer = 12;

    /// <summary>
    /// 4096 is bit 12, the same as defaultLayer; the layers in this mask are left out of the loupe
    /// camera.
    /// </summary>
    public LayerMask mask = 4096; // box

    [NonSerialized()] protected RenderTexture renderTexture;
    [NonSerialized()] protected Material renderMaterial;

    public Renderer render; //doit contenir le sprite render
    public Camera cameraLoupe;

    public NewState newState;

    public enum NewState
    {
        Activate, Desactivate
    }

    public override string getSummary( )
    {
        return "Toggle de la loupe pour la discution + attribution du render texture sur la caméra et la texture";
    }

    protected override void engineSetupOnce( )
    {
        base.engineSetupOnce( );

        // Renderer and camera both start hidden, and launch switches them together.
        render.enabled = cameraLoupe.enabled = false;

        init();
    }

    protected override void launch( )
    {
        base.launch();

        render.enabled = cameraLoupe.enabled = ( newState == NewState.Activate );

        // A child SpriteRenderer, if there is one, follows the renderer's visibility.
        var sprite = render.GetComponentInChildren<SpriteRenderer>();

        if (sprite != null)
            sprite.enabled = render.enabled;
    }

    /// <summary>
    /// Méthode appelée principalement lors des modification côté éditeur pour faciliter l'utilisation.
    /// Elle prend les différents paramètres le le modifie pour assurer fournir un rendu fonctionnel.
    /// </summary>
    public void init()
    {
        clearVariables();

        // Puts the lens on layer 12, which the inverted mask below keeps out of the loupe camera's
        // own render.
        render.gameObject.layer = defaultLayer;
        cameraLoupe.cullingMask = ~(int) mask;
        if( renderTexture == null ) {
            // 256 by 256 texture with a 16-bit depth buffer.
            renderTexture = new RenderTexture( 256, 256, 16 );
        }

        cameraLoupe.targetTexture = renderTexture;
        cameraLoupe.orthographic = true;

        if( renderMaterial == null ){
            renderMaterial = new Material( Shader.Find ("Unlit/Texture") );
        }
        renderMaterial.mainTexture = renderTexture;

        render.material = renderMaterial;

        render.gameObject.name = "circle-plane";
        cameraLoupe.gameObject.name = "camera-loupe";
    }
  
    private void clearVariables()
    {
        renderTexture = null;
        renderMaterial = null;
    }

    private void OnDrawGizmos( )
    {
        if( cameraLoupe == null || render == null )
            return;

        // In edit mode, init runs only while no render texture exists; the texture is not
        // serialized, so it comes back null after a reload.
        if( Application.isPlaying )
            return;

        if( renderTexture != null )
            return;

        init();
    }

}
