/*
 * Renders card layouts into textures on demand and keeps the results in four per-view-type image
 * caches. Handler answers at once from a cache when the cached image matches the request's hashes,
 * size and resolution; otherwise it queues the request and starts a coroutine chore. The chore
 * takes requests first in first out, fills an off-screen card layout, waits for its async update,
 * draws it into a shared render texture and stores the result in the cache. Init must run before
 * any rendering, because it loads the prefabs, measures the card sizes, builds the canvas and
 * creates the chore, caches and render textures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Melvezo;
using EvtaRel;
using EvtaRel.Data;
using ClientMV;

[RegisterOnLoad(DontLoadOnPlayMode = true)]
public class CardViewImageRenderModule : Module
{
    /// <summary>
    /// Carries one render job: which view type to render, the card data and level to show, and
    /// hashes that make a cached image stale when they change.
    /// </summary>
    public class RenderRequest : SuccessRequestBase
    {
        public readonly CardViewImage ViewImage;
        public readonly CardViewType ViewType;
        public readonly CardData Data;
        public readonly CardViewData ViewData;
        public readonly int Level;
        public readonly int DataHash;
        public readonly int DataTranslateHash;
        public readonly int ViewHash;
        public readonly ClientMV.AssetBundle.CardDataImageResolution RenderResolution;
        /// <summary>
        /// Filled with the cached texture before ReplyResult(true) is sent; left unset on failure.
        /// </summary>
        [Reply] public Texture2D Texture;

        public RenderRequest(CardViewImage viewImage, CardViewType viewType, CardData data, CardViewData viewData, int level, int dataHash, int dataTranslateHash, int viewHash, ClientMV.AssetBundle.CardDataImageResolution renderResolution)
        {
            ViewImage = viewImage;
            ViewType = viewType;
            Data = data;
            ViewData = viewData;
            Level = level;
            DataHash = dataHash;
            DataTranslateHash = dataTranslateHash;
            ViewHash = viewHash;
            RenderResolution = renderResolution;
        }
    }

    GameObject handCardPrefab;
    GameObject compactCardPrefab;
    GameObject blitzHandCardPrefab;
    GameObject blitzCompactCardPrefab;
    /// <summary>
    /// Pixel sizes read from each prefab's RectTransform and truncated to int; they size the render
    /// textures and caches and form part of each cache check.
    /// </summary>
    PointI handCardSize;
    PointI compactCardSize;

    GameObject canvas;
    CardViewLayout handCard;
    CardViewLayout compactCard;
    CardViewLayout blitzHandCard;
    CardViewLayout blitzCompactCard;
    Chore renderProcessChore;
    CardViewImageCache handCache;
    CardViewImageCache blitzHandCache;
    RenderTexture handRT;
    CardViewImageCache compactCache;
    CardViewImageCache blitzCompactCache;
    RenderTexture compactRT;
    
    bool initialized;
    /// <summary>
    /// Pending jobs in arrival order; the chore runs until this list is empty.
    /// </summary>
    List<RenderRequest> requestQueue = new List<RenderRequest>();

    /// <summary>
    /// True while jobs are still waiting, since a job is taken off the list as soon as the chore
    /// starts on it.
    /// </summary>
    public bool IsBusy()
    {
        return requestQueue.Count > 0;
    }

    public override void OnRegistered() { }

    /// <summary>
    /// Steps run in dependency order: prefabs first, then sizes read from them, then the canvas
    /// built from the prefabs, then caches and render textures sized from the measured card sizes.
    /// </summary>
    public void Init()
    {
        initialized = true;

        handCardPrefab = IxmeZa.BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Hand");
        compactCardPrefab = IxmeZa.BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Compact");
        blitzHandCardPrefab = IxmeZa.BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Hand");
        blitzCompactCardPrefab = IxmeZa.BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Compact");

        handCardSize = new PointI((int)handCardPrefab.GetComponent<RectTransform>().rect.size.x, (int)handCardPrefab.GetComponent<RectTransform>().rect.size.y);
        compactCardSize = new PointI((int)compactCardPrefab.GetComponent<RectTransform>().rect.size.x, (int)compactCardPrefab.GetComponent<RectTransform>().rect.size.y);
        
        SetupCanvas();

        renderProcessChore = Chore.Create(RenderProcessChore);

        // A cache saved earlier under the same name is reused; only when Load returns null is an
        // empty one created with the hand size.
        handCache = CardViewImageCache.Load("Hand");
        if(handCache == null)
        {
            handCache = new CardViewImageCache();
            handCache.Init("Hand", handCardSize, PointI.One);
        }

        blitzHandCache = CardViewImageCache.Load("BlitzHand");
        if (blitzHandCache == null)
        {
            blitzHandCache = new CardViewImageCache();
            blitzHandCache.Init("BlitzHand", handCardSize, PointI.One);
        }

        // Hand and BlitzHand share this texture, and Compact and BlitzCompact share compactRT, as
        // GetRT shows; this works because the chore handles one job at a time.
        handRT = RenderTexture.GetTemporary(handCardSize.x, handCardSize.y, 0, RenderTextureFormat.ARGB32);

        compactCache = CardViewImageCache.Load("Compact");
        if (compactCache == null)
        {
            compactCache = new CardViewImageCache();
            compactCache.Init("Compact", compactCardSize, PointI.One);
        }

        blitzCompactCache = CardViewImageCache.Load("BlitzCompact");
        if (blitzCompactCache == null)
        {
            blitzCompactCache = new CardViewImageCache();
            blitzCompactCache.Init("BlitzCompact", compactCardSize, PointI.One);
        }

        compactRT = RenderTexture.GetTemporary(compactCardSize.x, compactCardSize.y, 0, RenderTextureFormat.ARGB32);
    }

    /// <summary>
    /// Releases both temporary render textures and drops the canvas, layouts and caches; Init must
    /// run again before this module can render anything.
    /// </summary>
    public override void OnUnregistering()
    {
        if(canvas)
        {
            canvas.gameObject.Destroy();
        }

        RenderTexture.ReleaseTemporary(compactRT); compactRT = null;
        compactCache = null;
        blitzCompactCache = null;
        RenderTexture.ReleaseTemporary(handRT); handRT = null;
        handCache = null;
        blitzHandCache = null;
        canvas = null;
        handCard = null;
        compactCard = null;
        blitzHandCard = null;
        blitzCompactCard = null;
    }
    
    /// <summary>
    /// Checks the request, answers from cache when it can, and otherwise queues it; a request that
    /// arrives before Init stays queued until a later call after Init starts the chore.
    /// </summary>
    [RequestHandler]
    void Handler(RenderRequest req)
    {
        if (false == IsValidRequest(req))
        {
            req.ReplyResult(false);
            return;
        }

        // Matches on object identity of ViewImage; a request with a null ViewImage removes
        // nothing.
        requestQueue.Remove((request) => req.ViewImage != null && request.ViewImage == req.ViewImage);                   // 중복된 요청 제거

        var dataName = req.Data.name;
        var version = req.Level.ToString();
        var dataHash = req.DataHash;
        var dataTranslateHash = req.DataTranslateHash;
        var viewHash = req.ViewHash;
        var sizeHash = GetSize(req.ViewType);
        var resolution = req.RenderResolution;
        var cache = GetCache(req.ViewType);

        if (cache == null)
        {
            req.ReplyResult(false);
            return;
        }

        // Both checks must pass: matching hashes and size, and a stored resolution at least as
        // high as the one asked for; a lower stored resolution forces a re-render.
        if (cache.ExistImage(dataName, version, dataHash, dataTranslateHash, viewHash, sizeHash) && cache.IsHigherOrEqualResolutionTo(dataName, version, resolution))
        {
            cache.GetImage(dataName, version, out req.Texture);
            req.ReplyResult(true);
            return;
        }

        requestQueue.Add(req);

        // Starting only when the chore is idle keeps a single loop draining the queue.
        if (initialized && false == renderProcessChore.IsExecuting)
        {
            renderProcessChore.Execute();
        }
    }

    /// <summary>
    /// Coroutine that drains requestQueue, rendering only the jobs the cache can't answer.
    /// </summary>
    IEnumerator RenderProcessChore()
    {
        var renderCount = 0;
        while (requestQueue.Count > 0)
        {
            // A destroyed Unity object compares as false, so a lost canvas or layout, for example
            // after a scene change, is rebuilt before rendering.
            if (false == canvas || false == handCard || false == compactCard || false == blitzHandCard  ||  false == blitzCompactCard)
            {
                SetupCanvas();
            }

            // The job leaves the queue before any yield, so a Handler call made during the wait
            // can't remove or reply to it again.
            var req = requestQueue[0];
            requestQueue.RemoveAt(0);
            var name = req.Data.name;
            var version = req.Level.ToString();
            var dataHash = req.DataHash;
            var dataTranslateHash = req.DataTranslateHash;
            var viewHash = req.ViewHash;
            var sizeHash = GetSize(req.ViewType);
            var resolution = req.RenderResolution;
            var rt = GetRT(req.ViewType);
            var cache = GetCache(req.ViewType);

            if (cache == null)
            {
                req.ReplyResult(false);
                continue;
            }


			// Checked again because an earlier job in this run may already have rendered the same
			// card.
			if (false == cache.ExistImage(name, version, dataHash, dataTranslateHash, viewHash, sizeHash) || false == cache.IsHigherOrEqualResolutionTo(name, version, resolution))
            {
                var view = GetView(req.ViewType);
                
                if (view == null)
                {
                    req.ReplyResult(false);
                    continue;
                }

                var contentsRoot = (RectTransform)view.transform;

                // The layouts run in AsyncMode (set in SetupCanvas), so the chore waits for
                // AsyncUpdateComplete before drawing.
                view.Set(req.Data, req.Level);

                yield return WaitFor.Message<CardViewLayout.AsyncUpdateComplete>();

                // Unity issue n64b8xq4gy Workaround 2019.4.9+
                // 동기 모드일 때 DontDestory로 영구화되는 맵 캔버스는 렌더 캠 미설정으로인해 Camera.main 조회에 실패함
                var limit = 20;
                // Waits for at most 21 frames: limit drops from 20 after each yield and the loop
                // breaks when it reaches -1; after that it draws even with no camera.
                while (Camera.current == null)
                {
                    yield return null;
                    if (--limit < 0)
                        break;
                }

                GraphicRenderTextureHelper.RenderGraphicNow(rt, contentsRoot, Color.clear);

                // The image is stored in the cache before the next job runs, because the next job
                // of the same size class draws into the same render texture.
                cache.UpdateImage(name, req.Level.ToString(), dataHash, dataTranslateHash, viewHash, resolution, sizeHash, rt);
            }

            cache.GetImage(name, req.Level.ToString(), out req.Texture);
            req.ReplyResult(true);

			// 기존에 요청되어있던 것들도 반환해준다.
			// 혹시 요청된 UI보다 같은 텍스쳐를 요청하는 UI의 리스폰스가 더 빠를 가능성에 대비해
			ReplyAll(req.ViewType, name, version, req.Texture);

            // Counts every job that reaches here, cache hits included; failed jobs skipped by
            // continue are not counted.
            renderCount++;
            if(renderCount > 9)     // 10장 단위로 파일 쓰기
            {
                renderCount = 0;

                if (handCache.IsDirty)
                {
                    handCache.Save();
                }

                if (compactCache.IsDirty)
                {
                    compactCache.Save();
                }

                if (blitzHandCache.IsDirty)
                {
                    blitzHandCache.Save();
                }

                if (blitzCompactCache.IsDirty)
                {
                    blitzCompactCache.Save();
                }
            }
        }

        // Final flush so jobs since the last tenth-job save, for example 3 after 10, are written
        // when the queue empties.
        if (handCache.IsDirty)
        {
            handCache.Save();
        }

        if (compactCache.IsDirty)
        {
            compactCache.Save();
        }

        if (blitzHandCache.IsDirty)
        {
            blitzHandCache.Save();
        }

        if (blitzCompactCache.IsDirty)
        {
            blitzCompactCache.Save();
        }
    }

	/// <summary>
	/// Matches only on view type, card name and level, not on hashes; all matches get this texture
	/// and leave the queue.
	/// </summary>
	void ReplyAll(CardViewType type, string name, string version, Texture2D texture)
	{
		for(int i = 0; i < requestQueue.Count; i++)
		{
			var request = requestQueue[i];
			var renderType = request.ViewType;
			var renderName = request.Data.name;
			var renderVersion = request.Level.ToString();

			if(renderType == type && renderName == name && renderVersion == version)
			{
				request.Texture = texture;
				request.ReplyResult(true);
				requestQueue.RemoveAt(i);
				// Steps back after RemoveAt so the item moved into slot i is checked: with matches
				// at 1 and 2, the second moves to 1 and is still found.
				i--;
			}
		}
	}

    /// <summary>
    /// Accepts only the four view types that have a cache, layout and render texture, and needs
    /// both Data and ViewData.
    /// </summary>
    bool IsValidRequest(RenderRequest req)
    {
        if (req.ViewType != CardViewType.Hand && req.ViewType != CardViewType.Compact && req.ViewType != CardViewType.BlitzCompact && req.ViewType != CardViewType.BlitzHand)
        {
            Debug.LogError("Requested for unsupported types");
            return false;
        }

        if (req.Data == null || req.ViewData == null )
        {
            Debug.LogError("Parameter missing in request");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Creates a new root object with one layout from each of the four prefabs; the chore calls it
    /// again whenever a layout has been destroyed.
    /// </summary>
    void SetupCanvas()
    {
        canvas = new GameObject("CardViewImageRenderModuleCanvas");

        var handCardGo = Object.Instantiate(handCardPrefab, canvas.transform);
        if (handCardGo != null)
        {
            handCard = handCardGo.GetComponent<CardViewLayout>();
            handCard.AsyncMode = true;
        }

        var compactCardGo = Object.Instantiate(compactCardPrefab, canvas.transform);
        if (compactCardGo != null)
        {
            compactCard = compactCardGo.GetComponent<CardViewLayout>();
            compactCard.AsyncMode = true;
        }

        var blitzHandCardGo = Object.Instantiate(blitzHandCardPrefab, canvas.transform);
        if (blitzHandCardGo != null)
        {
            blitzHandCard = blitzHandCardGo.GetComponent<CardViewLayout>();
            blitzHandCard.AsyncMode = true;
        }

        var blitzCompactCardGo = Object.Instantiate(blitzCompactCardPrefab, canvas.transform);
        if (blitzCompactCardGo != null)
        {
            blitzCompactCard = blitzCompactCardGo.GetComponent<CardViewLayout>();
            blitzCompactCard.AsyncMode = true;
        }

        // In play mode the canvas survives scene loads; in the editor the hide flags keep it out
        // of the hierarchy and out of saved scenes.
        if (Application.isPlaying)
        {
            Object.DontDestroyOnLoad(canvas);
        }
        else
        {
            SetHideFlags(canvas, HideFlags.HideAndDontSave);
        }
    }

    /// <summary>
    /// Sets the flags on the object and, recursively, on every descendant.
    /// </summary>
    void SetHideFlags(GameObject go, HideFlags flags)
    {
        go.hideFlags = flags;
        foreach (Transform child in go.transform)
        {
            SetHideFlags(child.gameObject, flags);
        }
    }

    /// <summary>
    /// Returns null for any other type, and both callers reply false in that case.
    /// </summary>
    CardViewImageCache GetCache(CardViewType type)
    {
        switch (type)
        {
            case CardViewType.Hand: return handCache;
            case CardViewType.Compact: return compactCache;
            case CardViewType.BlitzHand: return blitzHandCache;
            case CardViewType.BlitzCompact: return blitzCompactCache;
        }

        return null;
    }

    CardViewLayout GetView(CardViewType type)
    {
        switch(type)
        {
            case CardViewType.Hand: return handCard;
            case CardViewType.Compact: return compactCard;
            case CardViewType.BlitzHand: return blitzHandCard;
            case CardViewType.BlitzCompact: return blitzCompactCard;
        }

        return null;
    }

    /// <summary>
    /// Blitz types use the normal sizes; an unknown type logs an error and falls back to the
    /// compact size.
    /// </summary>
    PointI GetSize(CardViewType type)
    {
        switch(type)
        {
            case CardViewType.Hand: return handCardSize;
            case CardViewType.Compact: return compactCardSize;
            case CardViewType.BlitzHand: return handCardSize;
            case CardViewType.BlitzCompact: return compactCardSize;
        }

        Debug.LogError("알맞지않은 타입입니다. " + type);

        return compactCardSize;
    }

    /// <summary>
    /// Blitz types share the normal render textures; an unknown type logs an error and gets
    /// compactRT.
    /// </summary>
    RenderTexture GetRT(CardViewType type)
    {
        switch (type)
        {
            case CardViewType.Hand: return handRT;
            case CardViewType.Compact: return compactRT;
            case CardViewType.BlitzHand: return handRT;
            case CardViewType.BlitzCompact: return compactRT;
        }

        Debug.LogError("알맞지않은 타입입니다. " + type);

        return compactRT;
    }
}
