/*
 * Builds and drives the view for one road chunk. MakeView picks the prefab from the zone's
 * transition template for transition chunks or from the chunk's own template otherwise, takes an
 * instance from the pool, binds it with Init and parents it. Blend chunks are then given the
 * previous chunk's sprite plus the current chunk's texture. Each Tick rescales the instance from
 * the template length and moves it to the runner's location, and OnPoolSleep drops the model when
 * the instance goes back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.utils;
using com.torvinex.pangolin.config;


public class RoadChunkView : MonoBehaviour, ITickable, IPoolableGameObject
{
    /// <summary>
    /// Set on the prefab; when true, MakeView mixes the previous chunk's sprite with the current
    /// chunk's texture on this instance.
    /// </summary>
    public bool                     BlendChunk;
    public RoadChunkModel           Model           { get; private set; }
    public GameObjectPool           Pool            { get; private set; }
    public PooledGameObject         PooledObject    { get; private set; }
    public SpriteRenderer           Sprite          { get; private set; }

    #region Static Factory
    public static RoadChunkView MakeView(RoadChunkModel model, GameObject parent, GameObjectPool pool)
    {
        // A transition chunk takes its prefab from the zone, but the blend step below still reads
        // model.Template for the current chunk's texture.
        RoadChunkTemplate template = model.IsTransition ? model.Zone.transitionChunk : model.Template;
                          
        GameObject prefab = ResourceCache.Load<GameObject>(template.prefab);
        if(prefab == null)
        {
            Debug.LogWarning("FAILED to load " + template.prefab);
            return null;
        }

        PooledGameObject instance = pool.TryGet(prefab, null);
        RoadChunkView view = instance.gameObject.GetComponent<RoadChunkView>();
        view.Init(model, pool);
        view.transform.SetParent(parent.transform, false);

        if(view.BlendChunk)
        {
            // Both prefabs are loaded only to read their child sprites; nothing is instantiated
            // from them.
            GameObject currentChunk = ResourceCache.Load<GameObject>(model.Template.prefab);
            GameObject lastChunk = ResourceCache.Load<GameObject>(model.GameSession.LastRoadChunkTemplate.prefab);
            SpriteRenderer currentSprite = currentChunk.GetComponentInChildren<SpriteRenderer>();
            SpriteRenderer lastSprite = lastChunk.GetComponentInChildren<SpriteRenderer>();

            SpriteRenderer spriteRenderer = view.GetComponentInChildren<SpriteRenderer>();
            // The renderer shows the previous chunk's sprite, and Renderer.material gives this
            // renderer its own material copy, so setting _MainTex2 here leaves other chunks using
            // the shared material unchanged.
            spriteRenderer.sprite = lastSprite.sprite;
            spriteRenderer.material.SetTexture("_MainTex2",currentSprite.sprite.texture);
        }

        return view;
    }
    #endregion
    #region IPoolableGameObject
    public void OnPoolAwake()
    {
        // The PooledGameObject component is looked up once and kept across later pool cycles.
        if(PooledObject == null)
        {
            PooledObject = GetComponent<PooledGameObject>();
        }
    }

    public void OnPoolSleep()
    {
        Model = null;
    }
    #endregion
    #region MonoBehaviour
    protected void Start()
    {
        // Sprite is read from the root object only, and Tick skips all work until Start has
        // assigned it.
        Sprite = GetComponent<SpriteRenderer>();
    }
    #endregion
    #region ITickable
    public void Init(RoadChunkModel model, GameObjectPool pool)
    {
        Model = model;
        Pool = pool;
    }

    public void Tick(float deltaTime)
    {
        if (!Sprite)
            return;

        // Final scale reduces to template length divided by sprite height: length 10 with a sprite
        // 5 units tall gives 500, then 0.02, then a scale of 2.
        float heightInChunkSprite = Sprite.sprite.bounds.size.y * 100f;
        float stageRelativeScaleFactor = Model.Template.length / heightInChunkSprite;
        float finalScale = 100f * stageRelativeScaleFactor;
        transform.localScale = new Vector3 (finalScale, finalScale, 1);
        transform.position = Model.Runner.Location;
    }
    #endregion

    #region IPoolableGameObject impl
    GameObject IPoolableGameObject.gameObject
    {
        get { return this.gameObject; }
    }
    #endregion
}
