/*
 * Builds a shared sprite list on first use by harvesting the sprites under scene objects named
 * atlas, (atlas) or [atlas], and destroys each holder after reading it. Lookups by name search
 * that list. A separate static fade runs as a coroutine through CoroutineManager and can call back
 * when it is done.
 */
using UnityEngine;
using System;
using System.Collections; // ienumerator

public class SpriteManager {
    public Sprite[] atlas;

    protected static SpriteManager _instance;

        protected static GameObject engineBridge;

        /// <summary>
        /// Building an instance runs setup, so the first get() call harvests every atlas holder
        /// currently in the scene.
        /// </summary>
        public SpriteManager(){
            this.setup();
        }

        public static SpriteManager get(){
            if (_instance == null){
                _instance = new SpriteManager();
            }
            return _instance;
        }

        public void setup(){
            if (this.atlas == null) {
                this.atlas = new Sprite[0];
            }
            GameObject atlasInstance = null;
            bool list = false;
            // Each pass destroys the holder it found, so GameObject.Find reaches the next holder
            // with any of the three names, and the loop stops once none is left.
            do {
                list = false;
                atlasInstance = GameObject.Find("atlas");
                if (atlasInstance == null) {
                    atlasInstance = GameObject.Find("(atlas)");
                }
                if (atlasInstance == null) {
                    atlasInstance = GameObject.Find("[atlas]");
                }
                if (atlasInstance != null) {
                    list = true;
                    this.addAllSpriteFromAtlas(atlasInstance.transform);
                }
            } while (list == true);
        }

        protected void addAllSpriteFromAtlas(Transform carry){
            if (carry == null) {
                Debug.LogError("wat ? no carry given");
                return;
            }
            // GetComponentsInChildren also covers the holder itself, and renderers without a
            // sprite are skipped. New sprites go after the existing ones, so earlier harvests keep
            // their place in the order.
            SpriteRenderer[] renders = carry.GetComponentsInChildren<SpriteRenderer>();
            System.Collections.Generic.List<Sprite> sList = new System.Collections.Generic.List<Sprite>();
            if (atlas != null) {
                sList.AddRange(atlas);
            }
            for (int i = 0; i < renders.Length; i++) {
                if (renders[i].sprite != null) {
                    sList.Add(renders[i].sprite);
                }
            }
            atlas = sList.ToArray();
            GameObject.DestroyImmediate(carry.gameObject);
            return;
        }

        /// <summary>
        /// This returns the first sprite whose name contains nm, in harvest order, so asking for
        /// "tree" can return "tree_big" if that sprite was harvested before "tree".
        /// </summary>
        public Sprite getAtlasSprite(string nm){
            for (int i = 0; i < atlas.Length; i++) {
                if (atlas[i].name.Contains(nm)) {
                    return atlas[i];
                }
            }
            Debug.LogError("{SpriteManager} asking for sprite of name '"+nm+"' but not found in atlas");
            return null;
        }

    // fade

        public static IEnumerator processFadeSprite(SpriteRenderer render,float time,Color colorTarget){
            // The colour is lerped from its starting value by the fraction timer/time, and the
            // loop ends when it reaches colorTarget. For example, with time 2 the fade is halfway
            // after 1 second. A time of 0 or less jumps to the target on the first frame.
            Color origin = render.color;
            float timer = 0f;
            while (render.color != colorTarget) {
                timer += Time.deltaTime;
                render.color = Color.Lerp(origin,colorTarget,time > 0f ? Mathf.InverseLerp(0f,time,timer) : 1f);
                yield return null;
            }
        }

        /// <summary>
        /// The fade starts through CoroutineManager, and cb is handed to the returned CoroutineInfo
        /// only when one is given.
        /// </summary>
        public static void fadeSprite(SpriteRenderer render,float time,Color col, Action cb = null){
            generateBridge();
            CoroutineInfo inf = CoroutineManager.launch(processFadeSprite(render,time,col));
            if (cb != null) {
                inf.setup(cb);
            }
        }

    // static getter

        public static Sprite getSprite(string nm){
            return get().getAtlasSprite(nm);
        }

        protected static Transform getSpriteCarrier(string nm){
            return getSpriteCarrier("atlas",nm);
        }

        /// <summary>
        /// This looks for the named child under the holder called ctx, logs a warning and returns
        /// null when either the holder or the child is missing.
        /// </summary>
        protected static Transform getSpriteCarrier(string ctx, string nm){
            GameObject go = GameObject.Find(ctx);
            if (go == null) {
                Debug.LogWarning("no carry with name "+ctx);
                return null;
            }
            Transform skTr = ToolsTransform.fetchInChildren(go.transform,nm);
            if (skTr == null) {
                Debug.LogWarning("can't find sprite of name "+nm);
                return null;
            }
            return skTr;
        }


    // bridge

        protected static void generateBridge(){
            // The bridge object is created only when the static reference is still empty.
            if(engineBridge == null){
                engineBridge = new GameObject("(SpriteManagerBridge)");
            }
        }

}
