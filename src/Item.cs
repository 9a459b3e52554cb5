/*
 * The base for items in the world: it loads its sprite from the design, tracks an owner character
 * and a stack amount, and moves between the map, a character's bag and chests. drop and throwMe
 * send the item to a cell, either tweening it there or placing it at once, and then call
 * onThrowComplete, which clears the owner and tells the world the item landed. Subclasses override
 * onThrowComplete, onThrowTo, stepOnByChar and use to add behaviour. use and lose reduce the
 * amount and remove the item once it runs out, and the amount is saved after the base data.
 */
using UnityEngine;
using System;
using ES2Types;
using DG.Tweening;

public class Item : BaseObject
{
    protected ItemDesign itemDesign;

    /// <summary>
    /// The character whose bag holds this item; set by onPickup and cleared in onThrowComplete.
    /// </summary>
    protected Character owner;

    /// <summary>
    /// Stack size: use, lose and throwMe reduce it and addAmount raises it.
    /// </summary>
    protected int amount = 1;

    protected SpriteRenderer spriteRenderer;

    protected SpriteRenderer shadowSpriteRenderer;

    /// <summary>
    /// Set only by DestroyGO, just before the game object is destroyed.
    /// </summary>
    protected bool hasDestroyed;

    /// <summary>
    /// The drop tween that is still running, kept so onPickup can finish it at once if the item is
    /// picked up in flight.
    /// </summary>
    private Sequence dropSequence;

#region properties and init

    public Character Owner
    {
        get
        {
            return owner;
        }
    }

    public int Amount
    {
        get
        {
            return this.amount;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        name = "noname item";

        // Awake expects a scene object named "World" and child transforms named "sprite" and
        // "shadow" on the item.
        this.world = GameObject.Find("World").GetComponent<World>();

        this.spriteRenderer = transform.Find("sprite").gameObject.GetComponent<SpriteRenderer>();
        this.shadowSpriteRenderer = transform.Find("shadow").gameObject.GetComponent<SpriteRenderer>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override bool initDesign(ActorDesign c)
    {
        if (!base.initDesign(c))
        {
            return false;
        }

        // The as cast yields null rather than throwing when the design is not an ItemDesign.
        this.itemDesign = c as ItemDesign;

        if (this.spriteRenderer)
        {
            this.spriteRenderer.sprite = Resources.Load<Sprite>(c.sprite);
        }

        return true;
    }
#endregion

    /// <summary>
    /// Detaches the item from the owner's bag and the world's item list right away. It then plays a
    /// flickering fade lasting 0.1+0.1+0.3+0.2+0.2+0.2+0.1 = 1.2 seconds before DestroyGO removes
    /// the game object.
    /// </summary>
    public virtual void DestroySelf()
    {
        if (owner)
        {
            owner.removeItemFromBag(this);
        }
        world.removeItem(this);

        Sequence ss = DG.Tweening.DOTween.Sequence();
        ss.Append(this.spriteRenderer.DOFade(0.5f, 0.1f));
        ss.Append(this.spriteRenderer.DOFade(1, 0.1f));
        ss.Append(this.spriteRenderer.DOFade(0.5f, 0.3f));
        ss.Append(this.spriteRenderer.DOFade(0.8f, 0.2f));
        ss.Append(this.spriteRenderer.DOFade(0.3f, 0.2f));
        ss.Append(this.spriteRenderer.DOFade(0.6f, 0.2f));
        ss.Append(this.spriteRenderer.DOFade(0.0f, 0.1f));
        ss.AppendCallback(DestroyGO);
    }

    public void DestroyGO()
    {
        hasDestroyed = true;
        Destroy(gameObject);
    }

    public SpriteRenderer getSpriteRenderer(){
        return spriteRenderer;
    }

    protected virtual void setOwner(Character a){
        owner = a;
    }

    public void playShakeAnim(){
        var t = transform.Find("sprite").transform;
        t.DOShakeRotation(0.2f, 90, 10, 90);
    }

    public virtual void throwMe(int from, int to)
    {
        // The landing cell is where Ballistica.cast stops on the path from from to to.
        var cell = Ballistica.cast(from, to, -1, false, true);
        var target = this;
        // A stack of more than one throws a newly created single item and keeps the rest; throwing
        // from 3 potions leaves 2 in the bag and 1 in flight.
        if (this.amount > 1)
        {
            target = world.createItemInCell(this.name, owner.getPos(), 1);
            target.setOwner(owner);
            this.amount -- ;
            // Only the hero's bag is re-sorted and redrawn after the stack shrinks.
            if (this.owner == world.getHero())
            {
                world.getHero().sortBagItems();
                world.bagUI.updateSlots(world.getHero().getBagItems());
            }

        }
        target.drop(cell, true);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("throw_short");
    }

    public void dropFromOwner(){
        if (owner){
            this.drop(owner.getPos());
        }
    }

    public void dropAround(int cell, bool interact = false, bool playAnim = true, BaseObject centerObjToBeDestroy = null)
    {
        var pos = world.getLevel().findEmptyCellAroundMyself(this, cell, centerObjToBeDestroy);
        this.drop(pos, interact, playAnim);
    }

    public void drop(int cell, bool interact = false, bool playAnim = true)
    {
        // The logical cell is set first; while the item is still owned, the visual starts from the
        // owner's position.
        this.setPos(cell);

        if (owner)
        {
            owner.removeItemFromBag(this);
            this.transform.position = owner.transform.position;
        }

        var toPos = World.TileToWorldPos(pos);
        showHideSelf(true);

        if (playAnim)
        {
            Transform childTransform = transform.Find("sprite").transform;
            Transform t = transform;
            var distance = Vector3.Distance(toPos, t.position);
            // Flight time is the distance divided by 2.5 world units per second, so 5 units take 2
            // seconds; the sprite spins one full turn per tile covered.
            float time = distance / 2.5f;
            dropSequence = DOTween.Sequence();
            dropSequence.Append(t.DOMove(toPos, time).SetEase(Ease.Linear));
            childTransform.DORotate(new Vector3(0, 0, 360 * Mathf.RoundToInt(distance/World.TileSize)), time, RotateMode.FastBeyond360);

            // Clears dropSequence when the flight ends, so onPickup afterwards finds no drop in
            // progress.
            dropSequence.AppendCallback(() => {
                onThrowComplete(this.Owner, interact);
                dropSequence = null;
                });
        }
        else
        {
            transform.position = toPos;
            this.onThrowComplete(this.Owner, interact);
        }

    }

    public void showHideSelf(bool show){
         // Deactivating the game object as well as the renderers hides a picked-up or chested item
         // completely.
         gameObject.SetActive(show);
        spriteRenderer.enabled = show;
        if (shadowSpriteRenderer){
            shadowSpriteRenderer.enabled = show;
        }
    }

    /// <summary>
    /// Notifies the owner before clearing the owner field. It then tells the world the item landed
    /// in its cell, passing the thrower and the interact flag.
    /// </summary>
    protected virtual void onThrowComplete(Actor who, bool interact)
    {
        if (owner){
            owner.onThrowComplete(this);
            setOwner(null);
        }
        toggleVisibility();
        world.onItemThrowToCell(this, who, interact);
    }

    public virtual void onThrowTo(Actor who, Actor target)
    {
        if (target is MobMerchant && (target as Mob).Camp == world.getHero().Camp)
        {
            if (this.name == "Peppa's Sniper")
            {
            }
        }
    }

    /// <summary>
    /// A "Credit Card" thrown onto a Depositer is destroyed if DepositeOnce returns true, and
    /// otherwise dropped in a free cell around the target. Any item thrown onto a SlotMachine
    /// inserts a coin and is destroyed.
    /// </summary>
    public virtual void onThrowTo(Actor who, BaseObject target)
    {
        var depositer = target.GetComponent<Depositer>();
        if (depositer != null && this.name == "Credit Card")
        {
            if (depositer.DepositeOnce())
            {
                world.removeItem(this);
                this.DestroyGO();
            }
            else
            {
                this.dropAround(target.getPos(), false);
            }
        }

        var slotMachine = target.GetComponent<SlotMachine>();
        if (slotMachine != null)
        {
            slotMachine.InsertCoin();
            world.removeItem(this);
            this.DestroyGO();
        }
    }

    public virtual void stepOnByChar(Character ch)
    {
    }

    /// <summary>
    /// Takes num from the stack only if something is left. At zero or below, it leaves the owner's
    /// bag, completes the tweens targeting this item and destroys the game object. Returns false
    /// only when the stack was already empty.
    /// </summary>
    public virtual bool use(Actor src, Actor target = null, int num = 1)
    {
        if (this.amount > 0){
            this.amount -= num;
            if (this.amount <= 0){
                if (owner)
                {
                    owner.removeItemFromBag (this);
                }
                var n = DOTween.Complete (this);
                Debug.Log (name + " tween killed:" + n);
                this.DestroyGO();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike use, this refuses to take more than the stack holds and destroys the item only at
    /// exactly zero: losing 2 of 3 leaves 1, and losing 4 of 3 returns false and changes nothing.
    /// </summary>
    public virtual bool lose(int number)
    {
        if (this.amount >= number)
        {
            this.amount -= number;
            if (this.amount == 0)
            {
                Debug.Log("destroy item: " + name);
                owner.removeItemFromBag(this);
                Destroy(this.gameObject);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Jumps any drop tween to its end and forgets it. The item then takes its new owner, position
    /// -1 marks it as off the map, and it is hidden.
    /// </summary>
    public virtual void onPickup(Character owner)
    {
        if (dropSequence != null){
            dropSequence.Complete();
            dropSequence = null;
        }
        this.setOwner(owner);
        setPos(-1);
        showHideSelf(false);
    }

    public void onIntoChest(int chestPos)
    {
        this.setAndMoveToPos(chestPos);
        showHideSelf(false);
    }

    public ItemDesign getItemDesign()
    {
        return itemDesign;
    }

    /// <summary>
    /// Returns an empty string when the design has no description; otherwise it returns the
    /// translation stored under the display name plus ".d".
    /// </summary>
    public virtual string getFullDesc()
    {
        string desc = string.Empty;
        if (this.design.desc != null && this.design.desc != string.Empty)
        {
            desc += Design.T(this.displayName + ".d");
        }
        return desc;
    }

    public void bounceOnGround()
    {
        // Finishing earlier tweens on the transform first keeps repeated bounces from stacking.
        this.transform.DOComplete(true);

        this.transform.DOLocalJump(this.transform.localPosition, 0.2f, 1, 0.8f).SetEase(Ease.OutBounce);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("itemDrop" + RandomExt.IntRange(1, 2));
    }

    public void addAmount(int num)
    {
        this.amount += num;
    }
    /// <summary>
    /// Returns the index of the first listed type the item is or derives from: Armor 0,
    /// RangedWeapon 1, MeleeWeapon 2, Wand 3, Bomb 4, Potion 5, or -1 for any other item.
    /// </summary>
    public int getTypePriority()
    {
        Type[] typePriority = new Type[]{typeof(Armor), typeof(RangedWeapon), typeof(MeleeWeapon), typeof(Wand), typeof(Bomb), typeof(Potion)};
        for (int i = 0; i < typePriority.Length; i++)
        {
            if (this.GetType() == typePriority[i] || this.GetType().IsSubclassOf(typePriority[i]))
            {
                Debug.Log(this.name + i);
                return i;
            }
        }
        return -1;
    }

    #region Save and Load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(this.amount);
    }

    /// <summary>
    /// Reads in the same order save writes: base data, then amount; the transform is snapped to the
    /// loaded tile.
    /// </summary>
    public override void load(ES2Reader reader)
    {
        base.load(reader);
        transform.position = World.TileToWorldPos(pos);
        this.amount = reader.Read<int>();
    }

    #endregion
}
