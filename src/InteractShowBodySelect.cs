/*
 * Interactable that opens the body-selection UI until a selection is made or cancelled. While it
 * is locked by ads, a rewarded video has to be shown first, though repeated unready attempts grant
 * the reward anyway.
 */
using UnityEngine;
using DG.Tweening;

public class InteractShowBodySelect : InteractOpenable, IAdEventsHandler
{
    protected bool bodySelected = false;

    public override void Interact(BaseObject src)
    {
        // 读一次广告
        if (bodySelected)
        {
            return;
        }
        if (lockedByAds)
        {
            if (!EvlaRixAds.Instance.IsRewardVideoReady())
            {
                World.instance.effects.speak(transform, Design.T(I2.Loc.ScriptLocalization.VideoAdNotReady), true, 2);
                EvlaRixAds.Instance.RequestRewardVideo();
                // The counter is read before it is incremented, so starting from 0, the third
                // unready attempt grants the reward without a video.
                if (AdRetryTimes++ >= 2)
                {
                    OnRewardBasedVideoRewarded(string.Empty);
                }
            }
            else
            {
                showVideoAds();
                bufferedSrc = src;
            }

        }
        else
        {
            base.Interact(src);
            World.instance.ui.showBodySelect(this);
        }
    }

    public void Sucess()
    {
        // Both success and cancel set this flag, so either outcome stops later interactions from
        // opening the selection again.
        bodySelected = true;
    }

    public void Canceled()
    {
        bodySelected = true;
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Saved so a finished selection stays closed after loading.
        writer.Write(bodySelected);
    }
    public override void load(ES2Reader reader)
    {
        base.load(reader);
        bodySelected = reader.Read<bool>();
    }
}
