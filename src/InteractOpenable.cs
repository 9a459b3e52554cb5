/*
 * Openable object that can be locked behind a rewarded video ad. Interact does nothing once the
 * object is opened. While it is locked, Interact either shows the video and stores the interacting
 * object, or, when no video is ready, requests one and unlocks after repeated attempts. The ad
 * callbacks clear the lock and run Interact again half a second later. That call raises the base
 * OnInteract event, plays the sound, and then either destroys the object or swaps in the opened
 * sprite. opened and lockedByAds are saved, but the retry count is not.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.Advertisements;

public class InteractOpenable : Interactable, IAdEventsHandler
{
    [SerializeField]
    protected Sprite openedSprite;

    [SerializeField]
    protected string openSFXFileName;

    [SerializeField]
    protected bool destroyAfterOpen;

    protected bool lockedByAds;
    
    protected SpriteRenderer spriteRenderer;

    protected bool opened;

    protected BaseObject bufferedSrc;
    
    /// <summary>
    /// Counts the interactions made while no video was ready.
    /// </summary>
    protected int AdRetryTimes = 0;

    protected virtual void Awake()
    {
        // Requires a child named sprite; ChangeToOpenedSprite swaps the opened sprite onto that
        // child's renderer.
        spriteRenderer = transform.Find("sprite").gameObject.GetComponent<SpriteRenderer>();
    }

    public override void Interact(BaseObject src)
    {
        if (opened)
        {
            return;
        }
        
        if (lockedByAds)
        {
            // 看视频后解锁
            if (!EvlaRixAds.Instance.IsRewardVideoReady())
            {
                World.instance.effects.speak(this.transform, Design.T(ScriptLocalization.VideoAdNotReady), true);

                // 激活视频链接
                EvlaRixAds.Instance.RequestRewardVideo();

                // 如果视频始终激活不了, 两次交互后直接解锁前进
                if (AdRetryTimes++ >= 2)
                {
                    // The counter is compared before it is incremented, so attempts at values 0
                    // and 1 only request a video, and the third unready attempt unlocks through
                    // the reward callback.
                    OnRewardBasedVideoRewarded(string.Empty);
                }
            }
            else
            {
                showVideoAds();
                // Stores the interacting object for the delayed Interact that runs after the
                // reward callback.
                bufferedSrc = src;
            }
        }
        else
        {
            base.Interact(src);
            // The object is marked opened only after the OnInteract handlers run, and before it is
            // destroyed or its sprite is changed.
            opened = true;

            AudioManager.Instance.PlaySE(openSFXFileName);
            if (destroyAfterOpen)
            {
                Destroy(gameObject);
            }
            else
            {
                ChangeToOpenedSprite();
            }
        }
    }

    public IEnumerator interactDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        // By the time this runs, lockedByAds is false, so the call takes the opening branch.
        Interact(bufferedSrc);
    }

    public void LockByAds()
    {
        lockedByAds = true;
    }

    private void ChangeToOpenedSprite()
    {
        spriteRenderer.sprite = openedSprite;
    }

    public bool WillDestroyAfterOpen()
    {
        return destroyAfterOpen;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write<bool>(opened);
        writer.Write<bool>(lockedByAds);
    }
	
	public override void load(ES2Reader reader)
	{
		base.load(reader);
		opened = reader.Read<bool>();
		if (opened)
		{
			// Reapplies the opened sprite so that an object loaded as open also looks open.
			ChangeToOpenedSprite();
		}
		
		if (GameRunData.LoadingDataVer >= 1)
		{
			// Saves older than version 1 lack this flag, so the current lock state is kept.
			lockedByAds = reader.Read<bool>();
		}
	}

    public void showVideoAds()
    {
        EvlaRixAds.Instance.ShowRewardedVideo();
        // Registers this object to receive the reward, skip and failure callbacks.
        EvlaRixAds.Instance.SetAdEventsHandler(this);
    }

    private void HandleVideoShowResult(ShowResult result)
    {
        // Logs the outcome; a skipped or failed video tells the player the video must be finished,
        // and no branch unlocks the object.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            World.instance.effects.speak(this.transform, Design.T(ScriptLocalization.YouHaveToFinishVideo), true);
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            World.instance.effects.speak(this.transform, Design.T(ScriptLocalization.YouHaveToFinishVideo), true);
        }
    }
    
    public void OnRewardBasedVideoFailedToLoad(string message)
    {
        World.instance.effects.speak(this.transform, Design.T(ScriptLocalization.YouHaveToFinishVideo), true);
    }

    public void OnRewardBasedVideoRewarded(string placement)
    {
        // Unlocks the object and opens it 0.5 seconds later through interactDelayed.
        lockedByAds = false;
        StartCoroutine(this.interactDelayed(0.5f));
    }

    public void OnRewardBasedVideoSkipped(string message)
    {
        World.instance.effects.speak(this.transform, Design.T(ScriptLocalization.YouHaveToFinishVideo), true);
    }

    public void OnRewardBasedVideoClosed(string message)
    {
    }

    public void OnInterstitialFinished()
    {
        // A finished interstitial unlocks the object in the same way as a rewarded video.
        lockedByAds = false;
        StartCoroutine(this.interactDelayed(0.5f));
    }
}
