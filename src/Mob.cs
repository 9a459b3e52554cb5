/*
 * Defines the mob AI states and the Mob character that runs them. addMobComponent turns a design
 * type name into the matching Mob subclass component, and initDesign copies stats, camp, drop list
 * and the starting AI state from a MobDesign. Each turn doTurn calls doAction, which picks an
 * enemy, may push the Attracting state and then hands control to one ai* method chosen by state.
 * Those methods either move through getCloser or getFurther or spend time and call endMyTurn, and
 * pushAiState/popAiState keep one saved state in parentAi. die covers the infection rebirth,
 * flesh, experience, drops and dialogue or quest cleanup, and save/load must read the fields in
 * exactly the order they are written.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using I2.Loc;
using Evlarix;
using DG.Tweening;


/// <summary>
/// AI modes switched on by doAction; Invalid (-1) is what popAiState leaves in parentAi once the
/// saved state has been restored.
/// </summary>
public enum MobAiState:int
{
	Invalid = -1, 
	Passive = 0,
	Sleeping,
	Wandering,
	Hunting,
	Guardian,
	Attracting,
	Pet,
	Convoy,
	TowerDefense,
}
/// <summary>
/// A turn-based monster or NPC: the AI state, enemy choice, movement, attacks, drops, dialogue
/// hookup and form changes, built on Character.
/// </summary>
public class Mob : Character {
	
    public enum Rarity : int { Regular, Elite, Special, Unique };

	/// <summary>
	/// Current AI mode; doAction reads it every turn to choose the ai* handler, and save/load
	/// persist it.
	/// </summary>
	public MobAiState state;
	/// <summary>
	/// A single saved state, not a stack: each pushAiState overwrites it, so only the most recent
	/// push can be undone by popAiState.
	/// </summary>
	protected MobAiState parentAi;
	/// <summary>
	/// Cell index the mob is walking toward; -1 means no destination, and callers check for it
	/// before calling getCloser.
	/// </summary>
	protected int targetPos = -1;
	protected bool enemySeen;
	/// <summary>
	/// Set by alertByAttack; doAction copies it into justAlerted and clears it, so it affects
	/// exactly one turn.
	/// </summary>
	protected bool alerted;
	
	protected int attackBonus;
	protected BaseObject attractiveTarget;
	/// <summary>
	/// Set when a character damages this mob; while true, chooseEnemy skips the search for
	/// attractive objects, and it is cleared as soon as no enemy is visible.
	/// </summary>
	protected bool targetLocked;
	
	/// <summary>
	/// Owner reference; a non-null Ref means pet or hired, and isAllyOfHero compares it with the
	/// hero.
	/// </summary>
	private ObjRef master = new ObjRef();
	
	/// <summary>
	/// Cell the Guardian state defends; -1 until guard is called.
	/// </summary>
	protected int guardCell = -1;
	/// <summary>
	/// True while a Guardian walks back to guardCell; while it is set, a seen enemy does not start
	/// a hunt.
	/// </summary>
	private bool isGoingBack;
	//is a quest target if targetPos != -1;
	private ObjRef  questKillTarget= new ObjRef ();
	public int QuestEnemiesKillNum;
	/// <summary>
	/// Destination cell for the Convoy state; -1 means none.
	/// </summary>
	public int questTargetPos = -1;
	
	/// <summary>
	/// "0" is the value disableDialogue writes back; canInteract passes this id to ObjRef.IsIdValid
	/// to decide whether the mob offers a dialogue.
	/// </summary>
	protected string dialogueID = "0";
	
	/// <summary>
	/// Not serialized by Unity, but save and load write and read it explicitly.
	/// </summary>
	[NonSerialized] public Rarity rarity = Rarity.Special;
	
	/// <summary>
	/// Stays null when the design names no drop list; addToDropList creates it on demand.
	/// </summary>
	protected ItemDropList dropList;
	
	/// <summary>
	/// Cleared after OnFirstTimeSeeHero fires, so the hook runs once per mob; the flag is saved, so
	/// a reload does not fire it again.
	/// </summary>
	protected bool isFirstTimeSeeHero = true;
	
	protected Dictionary<string, int> hatred;
	
	protected string otherFormName;
	
	/// <summary>
	/// Turns spent in Wandering; aiWandering increments it, and it is reset to 0 when a hunt or a
	/// pet falls back to Wandering.
	/// </summary>
	protected int roundsInWandering;
	
	/// <summary>
	/// Index chosen by Design.decideRewardItemByAds for the ad reward; -1 means none, and
	/// rewardItemByAds resets it.
	/// </summary>
	protected int itemIndexRewardByAds = -1;

	public delegate void OnDieDelegate(BaseObject killer);
	/// <summary>
	/// Raised at the very start of die, before the hologram check, so listeners hear about
	/// holograms too.
	/// </summary>
	public event OnDieDelegate WillDie;

    public ObjRef Master{ get { return master; } }
    public ObjRef QuestKillTarget { get { return questKillTarget; } }
    public string DialogueID { get { return dialogueID; } }
	
	/// <summary>
	/// Exact, case-sensitive match on the design type name; several names share one subclass, and
	/// an unknown name adds no component and returns null, so the caller must handle null.
	/// </summary>
	public static Mob addMobComponent(GameObject obj, string typeName)
	{
		switch(typeName)
		{
			case "MRα":
			case "Basher":
				return obj.AddComponent<MobMRa>();
			
			case "MRβ":
			case "Butcher":
				return obj.AddComponent<MobMRb>();
				
			case "Infection Stealer":
			case "Bandit":
				return obj.AddComponent<MobImp>();
				
			case "Spitfires α":
				return obj.AddComponent<MobSpitfiresA>();
				
			case "Huge Flower":
				return obj.AddComponent<MobHugeFlower>();
				
			case "Giant Flower":
				return obj.AddComponent<MobGiantFlower>();
				
			case "Queen":
				return obj.AddComponent<MobQueen>();
				
			case "Larva":
				return obj.AddComponent<MobLarva>();
				
			case "Joker":
				return obj.AddComponent<MobJoker>();
				
			case "Rocker":
				return obj.AddComponent<MobRocker>();
				
			case "Assassin":
				return obj.AddComponent<MobNinja>();
				
			case "Commando":
				return obj.AddComponent<MobCommando>();
				
			case "Pharaoh":
				return obj.AddComponent<MobPharaoh>();
			
			case "Brains on the ground":
				return obj.AddComponent<MobIceBlock>();
				
			case "Clone":
				return obj.AddComponent<MobClone>();
			
			
			case "Peppa":
			case "George":
				return obj.AddComponent<MobMerchant>();
				
			case "Barkeeper":
				return obj.AddComponent<MobBarTender>();
				
			case "Zombie Mechanic":
			case "Crazy Mechanic":
				return obj.AddComponent<MobMechanic>();
				
			case "Robot":
				return obj.AddComponent<MobRobot>();
				
			case "Turret α":
			case "Turret β":
			case "Turret γ":
			case "Turret δ":
			case "Turret θ":
				return obj.AddComponent<MobTurret>();
				
			case "Vendor-GO":
				return obj.AddComponent<MobVendorLurker>();
				
			case "Scarecrow":
				return obj.AddComponent<MobDeadbody>();
				
			case "Mafia Bozz":
				return obj.AddComponent<MobMafiaBozz>();
				
			case "Mafia Boss":
				return obj.AddComponent<MobMafiaBoss>();
				
			case "Worker":
			case "Worker Z.":
				return obj.AddComponent<MobWorker>();
				
			case "Nurse":
				return obj.AddComponent<MobDoctor>();
				
			case "π-GONE":
				return obj.AddComponent<MobTreasureGoblin>();
				
			case "MJ":
				return obj.AddComponent<MobMJ>();

			case "Dr. Carl001-Z":
				return obj.AddComponent<MobDrZarl>();
				
			case "Dr. Carl001":
				return obj.AddComponent<MobDrCarl>();
				
			case "Rogue001":
			case "Rogue002":
				return obj.AddComponent<MobRogue>();
				
			case "Rogue001-Z":
			case "Rogue002-Z":
			case "Rogue003-Z":
				return obj.AddComponent<MobRogueZ>();
				
			case "Rogue004-Z":
				return obj.AddComponent<MobRogue004>();
				
			case "Rogue009-Z":
				return obj.AddComponent<MobRogue009>();
			
			case "Mechanic":
				return obj.AddComponent<MobBossMechanic>();
				
			case "Archbishop":
				return obj.AddComponent<MobArchbishop>();
			case "Believer":
				return obj.AddComponent<MobBeliever>();
				
			case "Mummy":
			case "Super Mummy":
				return obj.AddComponent<MobMummy>();
	
			case "Golden Knight":
				return obj.AddComponent<MobGoldenKnight>();
				
			case "Climan":
				return obj.AddComponent<MobCliman>();
				
			case "Overmind":
				return obj.AddComponent<MobOvermind>();
				
			case "Jobz":
				return obj.AddComponent<MobJobz>();
			case "Satoru Zata":
				return obj.AddComponent<MobSatoru>();
				
			case "Mechanic X":
				return obj.AddComponent<MobMechanicX>();
				
			case "Dr. Carl999":
				return obj.AddComponent<MobDrCarl999>();
				
			case "HawkingZ":
				return obj.AddComponent<MobHawkingZ>();
				
			case "Super Clone":
				return obj.AddComponent<MobSuperClone>();
				
			case "President":
				return obj.AddComponent<MobPresident>();
				
			case "Aspect of Razer":
				return obj.AddComponent<MobPresidentRazer>();
				
			case "Aspect of Gemini-M":
				return obj.AddComponent<MobPresidentGeminiMelee>();
				
			case "Aspect of Gemini-R":
				return obj.AddComponent<MobPresidentGeminiRanged>();
				
			case "Aspect of Nightmare":
				return obj.AddComponent<MobPresidentNightmare>();
				
			case "Unstable Clone":
				return obj.AddComponent<MobUnstableClone>();
				
			case "Mummy's Coffin":
				return obj.AddComponent<MobSpawner>();
				
			case "Seedling":
				return obj.AddComponent<MobSeedling>();
				
			case "Super Fans I":
			case "Super Fans II":
			case "Super Fans III":
				return obj.AddComponent<MobSuperFans>();
			
			default: 
				return null;
		}
	}
	
	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		
		// The HUD is created in Awake because initDesign, damage and the ai methods call charHUD
		// directly.
		GameObject hud = Instantiate(world.mobHUDPrefab);
		charHUD = hud.GetComponent<CharHUD>();
		hud.transform.SetParent(gameObject.transform);
		//#8-20 offset from node pivot point
		hud.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		mapMarkHUD = GetComponent<MapMarkHUD>(); 
		
		
		// Every mob starts Passive with no enemy; initDesign then sets the real starting state
		// from the design.
		enemy = null;
		enemySeen = false;
		alerted = false;
		state = MobAiState.Passive;
	}
	
	/// <summary>
	/// Start is called just before any of the
	/// Update methods is called the first time.
	/// </summary>
	protected override void Start ()
	{
		base.Start();

	}
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	protected override void Update ()
	{
		base.Update();
	}
	
	/// <summary>
	/// Returns false only when the base init fails; a design that is not a MobDesign only logs a
	/// warning, still returns true and keeps the Passive defaults.
	/// </summary>
	public override bool initDesign(ActorDesign design)
	{
		if(!base.initDesign(design)) return false;
		
		if(design is MobDesign)
		{
			MobDesign mobDesign = design as MobDesign;
			//init the fields
			AC=mobDesign.AC;
			attackBonus=mobDesign.attackBonus;
			// Only a non-empty drop-list string creates a list; otherwise dropList stays null and
			// the no-argument createBagItemsFromDropList does nothing.
			if(mobDesign.dropList!= null && mobDesign.dropList != String.Empty)
				dropList = new ItemDropList(mobDesign.dropList);
			otherFormName = mobDesign.otherForm;
			// Only these four camp strings are matched; any other value leaves the camp the base
			// init set.
			if(mobDesign.camp == "Zombie") setCamp(Camp.Zombie);
			else if(mobDesign.camp == "Human") setCamp(Camp.Human);
			else  if(mobDesign.camp == "Hybrid") setCamp(Camp.Hybrid);
			else if(mobDesign.camp == "NeutralFriendly") setCamp(Camp.NeutralFriendly);
			// Any unknown ai string falls to the default and gives Passive; Guardian, Pet and
			// Convoy are never chosen here, only set later by other calls.
			switch (mobDesign.ai)
			{
				case "Wandering":
					state = MobAiState.Wandering;
					break;

				case "Sleeping":
					state = MobAiState.Sleeping;
					charHUD.changeTipOnHead(CharHUD.TipsOnHead.Sleep);
					break;
				case "Hunting":
					state = MobAiState.Hunting;
					//#7-28 temporarily disable this Z
					charHUD.changeTipOnHead(CharHUD.TipsOnHead.None);
					break;

				case "TowerDefense":
					state = MobAiState.TowerDefense;
					break;
				//#4-23 passive mob should not hold zzz anymore.
				default:
					state = MobAiState.Passive;
					charHUD.changeTipOnHead(CharHUD.TipsOnHead.Passive);
					break;
			}

			// Runs after the tip has been chosen so the HUD reflects this mob's relation to the
			// hero.
			charHUD.updateTip(world.getHero(), this);
		}
		else
			Debug.LogWarning(design.name + " is not MobDesign");
		
		return true;
	}
	
	/// <summary>
	/// Scales max HP, attack bonus and AC to a third each, rounded; for example max HP 40 gives
	/// 13.2 and then 13, and AC 10 gives 3.3 and then 3.
	/// </summary>
	public void weaken()
	{
		setBaseMaxHP(Mathf.RoundToInt(maxHP * 0.33f) );
		attackBonus = Mathf.RoundToInt(attackBonus * 0.33f) ;
		AC=Mathf.RoundToInt(AC * 0.33f);
		updateHPBar();
	}
	
	////////////////////////ai actions//
	//parent Creature overriden
   
	public void pet(Character m) 
	{
		// Sets state directly rather than pushing it, so parentAi keeps whatever it held before;
		// the HP bar is shown only when the hero is the master.
		master.setRef(m);
		state = MobAiState.Pet;

		if(m == world.getHero())
		{
			charHUD.showHPBar();
		}
	}

	/// <summary>
	/// Replaces master with a fresh, empty ObjRef so isPetOrHired becomes false, then restores the
	/// saved parentAi as the state.
	/// </summary>
	public void unPet()
	{
		master = new ObjRef();
		popAiState();
	}

    /// <summary>
    /// Switches straight to Guardian; aiGuardian then keeps the mob within one cell of this cell
    /// and hunts only inside its room.
    /// </summary>
    public void guard(int cell)
	{
		state = MobAiState.Guardian;
		guardCell = cell;
	}

	public bool isPetOrHired()
	{
		return master.Ref() != null;
	}

	/// <summary>
	/// Only a Hero can hire, and only when spendGold returns true for getHirePrice; the mob then
	/// becomes that hero's pet.
	/// </summary>
	public bool hireBy(Character employer)
	{
		if (employer is Hero && (employer as Hero).spendGold(getHirePrice()))
		{
			pet(employer);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The target is named first so the kill target can be told apart from others of its kind.
	/// </summary>
	public void setKillTarget(Mob target)
	{
		target.giveName();
		QuestKillTarget.Set(target);
	}
	
    /// <summary>
	/// Merges in the given dropTable.
	/// </summary>
	/// <param name="list"></param>
	public void addToDropList(ItemDropList list)
	{
		// A null list is ignored; otherwise its entries are merged into this mob's list, which is
		// created if it does not exist yet.
		if(list==null) return;
		
		if(dropList == null)
			dropList = new ItemDropList();
		dropList.Add(list);

    }
	
    /// <summary>
    /// Requires dropList to be set. Puts one of every entry from getAll into the bag, repairs any
    /// equipment, and passes the summed cost to decideRewardItemByAds along with whether this is a
    /// MobMerchant.
    /// </summary>
    public void setupBagItemsForMerchant(int itemNum)
	{
		int itemPrice = 0;
		
		List<string> items = dropList.getAll();

		if(items != null)
		{
			List<ObjectDesc> itemsForReward = new List<ObjectDesc>();
			for (int i = 0; i < items.Count; i++) 
			{
				itemsForReward.Add(new ObjectDesc(items[i], 1));
				Item item = world.createItemInCharBag(items[i], this, 1);
				if(item is Equipment) (item as Equipment).repair();
				itemPrice += item.getItemDesign().cost;
			}
			itemIndexRewardByAds = Design.decideRewardItemByAds(itemsForReward, itemPrice, this is MobMerchant);
		}
		
		//#5-27 sort the items to make expensive stuff align at last
		sortBagItemsByCost();
    }
    
    protected void sortBagItemsByCost()
    {
        // Ascending by design cost, so the most expensive items come last; for example costs 30,
        // 5, 12 become 5, 12, 30, and List.Sort does not keep the order of items with equal cost.
        bagItems.Sort(
        delegate(Item i1, Item i2)
        {
                return i1.getItemDesign().cost.CompareTo(i2.getItemDesign().cost);
        }
        );
    }
    
    public int getItemIndexRewardByAds()
    {
        return itemIndexRewardByAds;
    }
    
    /// <summary>
    /// Clearing the index to -1 means the ad reward can be claimed only once.
    /// </summary>
    public void rewardItemByAds()
    {
        itemIndexRewardByAds = -1;
    }
    
    public void createBagItemsFromDropList() {
        createBagItemsFromDropList(dropList);
    }
    
	///#7-20 shared by barkeeper/superfans
    protected void createBagItemsFromDropList(ItemDropList list) {
        if(list==null) return;

        List<string> items = list.dropAll();
        if(items != null)
        {
            List<ObjectDesc> itemsForReward = new List<ObjectDesc>();
            int itemPrice=0;
            for (int i = 0; i < items.Count; i++) 
            {
                itemsForReward.Add(new ObjectDesc(items[i], 1));
                Item item = world.createItemInCharBag(items[i], this, 1);
                itemPrice += item.getItemDesign().cost;
            }
            itemIndexRewardByAds = Design.decideRewardItemByAds(itemsForReward, itemPrice, this is MobMerchant);
        }
    }

	//for Peppa/George to buy items from you
	public bool sellItemInBag(Item item, Character toChar, bool forFree)
	{
		Hero hero = toChar as Hero;
		int cost = forFree? 0:hero.getItemCost(item.getItemDesign().name);
		if(hero.Gold < cost) return false;

		bagItems.Remove(item);
		hero.spendGold(cost);
		///#Peppa/George should be in the map, not in hero's inv
		hero.addItemToBag(item,false);
		return true;
	}
	
	public int getGoldToDrop()
	{
		// Assumes the design is a MobDesign.
		return (design as MobDesign).gold;
	}
	
	/// <summary>
	/// Scales attackBonus by the attack buff; a negative delta is first cut by debuffResistance.
	/// With bonus 10, delta -0.4 and resistance 0.5 the factor is 0.8, giving 8; with delta +0.5 it
	/// is 15.
	/// </summary>
	public override float getAttackBonus()
	{
		float damageFactor = 1f;
		Buff buff = findBuff(Buff.BuffType.Attack);
        if (buff != null) {
            float deltaAttackRate = (buff as BuffAttack).deltaAttackRate;
            if (deltaAttackRate < 0) {
                deltaAttackRate *= (1 - debuffResistance);
            }
            damageFactor += deltaAttackRate;
        }
		return Mathf.RoundToInt((attackBonus * damageFactor));
	}
	
	/// <summary>
	/// True only when the hero is this mob's master, not just for any mob in the hero's camp.
	/// </summary>
	public override bool isAllyOfHero()
	{
		return master.Ref() == world.getHero();
	}

	public bool isPassiveAI()
	{
		return state == MobAiState.Passive;
	}
	
	public override bool damage(Damage dmg, BaseObject src)
	{
		// Pets and hired mobs take more damage, scaled by Design.PetDamageIncrease before the base
		// applies it.
		if(isPetOrHired()) dmg.points = Mathf.RoundToInt(dmg.points * Design.PetDamageIncrease);


		bool damaged = base.damage(dmg, src);
		// A character that hurts the mob replaces any attractive target and becomes a locked
		// enemy; damage with no source or a non-character source only shows the HP bar.
		if(src is Character)
		{
			attractiveTarget = null;
			enemy = src as Character;
			targetLocked = true;
			
		}
		charHUD.showHPBar();
		
		return damaged;
	}
	
	
	/// <summary>
	/// Left empty, so a thrown weapon leaves the damage unchanged for mobs.
	/// </summary>
	public override void calcThrowDamage(Weapon throwingWeapon, Damage damage)
	{
	}
	
	/// <summary>
	/// Ignores any points already in damage and sets them from getAttackBonus; pets and hired mobs
	/// then scale that by Design.PetAttackRecuce.
	/// </summary>
	public override void calcDamage(Damage damage)
	{
		//#4-3 fuck this TRPG shit, mobs are easier to hit
		damage.points = Mathf.RoundToInt(getAttackBonus());
		if(isPetOrHired()) damage.points = Mathf.RoundToInt(damage.points * Design.PetAttackRecuce);
	}

	
	public override bool doTurn()
	{
		// The alarm tip is hidden at the start of every turn, so it only stays up for the turn in
		// which it was raised.
		charHUD.hideTipOnHead(CharHUD.TipsOnHead.Alarm, true);

		if (!base.doTurn())
			return false;

		doAction();
		return true;
	}
	
	/// <summary>
	/// Both the mob's cell and the hero's cell must be visible.
	/// </summary>
	protected bool IsHeroInSight()
	{
		return world.Visible(pos) && world.Visible(world.getHero().getPos());
	}
	
	/// <summary>
	/// Uses the map's fieldOfView flag at the character's cell; a null character counts as not in
	/// sight.
	/// </summary>
	protected bool IsCharInSight(Character ch)
	{
		return ch != null && world.getLevel().map[ch.getPos()].fieldOfView;
	}
	
	protected override void doAction()
	{
		base.doAction();
		
	    // Read and cleared in one place, so justAlerted is true for exactly one doAction after an
	    // alert.
	    bool justAlerted =  alerted;
        alerted = false;

        enemy = chooseEnemy();

        // Needs an enemy that is alive, not invisible and standing in a cell marked fieldOfView;
        // every handler below relies on this flag.
        bool enemyInFOV = enemy != null && enemy.isAlive() && world.getLevel().map[enemy.getPos()].fieldOfView && !enemy.IsInvisible();

		// Fires only for the hero and only when the mob's cell or the hero's cell is visible, so
		// an unseen sighting does not use up the one call.
		if(isFirstTimeSeeHero && enemyInFOV && enemy == world.getHero())
		{
			if(world.Visible(pos) || world.Visible(enemy.getPos()))
			{
				OnFirstTimeSeeHero();
				isFirstTimeSeeHero = false;
			}
		}
		// Pushes Attracting only when not already in it, so a repeated push cannot overwrite
		// parentAi with Attracting and lose the state to return to.
		if(attractiveTarget != null && state != MobAiState.Attracting)
		{
			pushAiState(MobAiState.Attracting);

		}

        // The handlers spend time and end the turn themselves, or return after a move; doAction
        // itself never ends the turn.
        switch (state) {
            case MobAiState.Attracting:
                aiAttracting(enemyInFOV);
                break;
            case MobAiState.Sleeping:
                aiSleeping(enemyInFOV, justAlerted);
                break;
            case MobAiState.Wandering:
                aiWandering(enemyInFOV, justAlerted);
                break;
            case MobAiState.Hunting:
                aiHunting(enemyInFOV, justAlerted);
                break;
            case MobAiState.Passive:
                aiPassive(enemyInFOV, justAlerted);
                break;

            case MobAiState.TowerDefense:
                aiTowerDefense(enemyInFOV, justAlerted);
                break;
            case MobAiState.Pet:
                aiPet(enemyInFOV, justAlerted);
                break;
            case MobAiState.Convoy:
                aiConvoy(enemyInFOV, justAlerted);
                break;
            case MobAiState.Guardian:
                aiGuardian(enemyInFOV, justAlerted);
                break;
            // Invalid and any state without a handler fall here, and no time is spent.
            default:
                break;
        }
    }
    
	public void setViewDistance(int distance)
	{
        viewDistance = distance; 
	}
    
    /// <summary>
    /// The enemy is chosen again only when the camp really changed; the HP bar is refreshed in
    /// every case.
    /// </summary>
    public override void setCamp(Camp newCamp)
	{
		Camp oldCamp = camp;
		base.setCamp(newCamp);
		if(oldCamp != camp)
		{
			//update them
			enemy = chooseEnemy();
		}

		updateHPBar();
    }
    
    /// <summary>
    /// Among visible characters of opposing camps, skips Passive mobs and returns the one with the
    /// smallest distanceInVisual; on a tie the first found is kept, and null is returned when there
    /// are none.
    /// </summary>
    Character chooseNearestEnemy()
    {
        List<Character> enemies = world.findVisibleOpposingCampChars(this);
        //sight: find closest enemy ignoring altitude
        Character closest = null;
        if (enemies != null) {
			int closestDistance = int.MaxValue;
            foreach (Character c in enemies) {
            	if(c is Mob && (c as Mob).state == MobAiState.Passive)
            		continue;

                int dist = distanceInVisual(c);
                if (dist < closestDistance) {
                    closestDistance = dist;
                    closest = c;
                }
			}
        }
        return closest;
	}

	public void setEnemy(Character e, bool lockTarget = false) {
		enemy = e;
		targetLocked = lockTarget;
	}
    
	/// <summary>
	/// The enemy is always replaced by the nearest visible one, even one set by damage or setEnemy;
	/// targetLocked only stops the attractive-object search and is dropped once no enemy is
	/// visible.
	/// </summary>
	protected virtual Character chooseEnemy()
	{
        if (enemy != null && !enemy.isAlive()) {
			enemy = null;
        }
        //Enemies are always perceived. If there were alternatives unseen opponents will be prefered, they are likely to be
        //allies, set to chase hostiles. Then the targets should be lock on
        
		enemy = chooseNearestEnemy();

		if(targetLocked && enemy == null) targetLocked = false;


		//if not target not locked, there is then attractive targets, sound, light, etc
		if(!targetLocked)
		{
			// Overwritten every unlocked turn, so it becomes null when nothing attractive is
			// within Design.AttractRange.
			attractiveTarget = world.findNearestAttractiveObj(this, pos, Design.AttractRange);
		}
		
		return enemy;


	}
	
	/// <summary>
	/// Returns false without spending time when the mob cannot move or world.flee finds no step
	/// (-1); otherwise it spends move time and takes one step away.
	/// </summary>
	protected bool getFurther(int target)
	{
		if(moveSpeed() <= 0)
			return false;
		
		// Level.passableTemp is a static buffer shared by every caller, so it is refilled from the
		// live map before each query.
		for (int i=0; i < Level.passableTemp.Length; i++) {
			Level.passableTemp[i] = world.getLevel().map[i].passable;
		}

		int step = world.flee(this, pos, target, Level.passableTemp, world.getLevel().map);
		if(step != -1)
		{
			spendTime(moveTime());
			move(step);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same as getFurther, but world.findPath gives the first step toward the target; false means
	/// the caller must still spend time and end the turn.
	/// </summary>
	protected bool getCloser(int target)
	{
		if(moveSpeed() <= 0)
			return false;
		
		for (int i=0; i < Level.passableTemp.Length; i++) {
			Level.passableTemp[i] = world.getLevel().map[i].passable;
		}

		int step = world.findPath(this, pos, target, Level.passableTemp, world.getLevel().map);
		if(step != -1)
		{
			spendTime(moveTime());
			move(step);
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Adds to the grudge recorded for this name, starting a new entry the first time.
	/// </summary>
	protected void hate(string name, int amount)
	{
		if(!hatred.ContainsKey(name))
			hatred[name] = amount;
		else 
			hatred[name] += amount;
	}
	
	/// <summary>
	/// Needs an adjacent target; for a Mob target, one of the two cells must also be visible, so
	/// mob-versus-mob attacks happen only where the hero can see.
	/// </summary>
	protected virtual bool canAttack(Character enemy)
	{
		if(enemy is Mob && !world.Visible(pos) && !world.Visible(enemy.getPos()))
		{
			return false;
		}
		return world.getLevel().adjacent(pos, enemy.getPos());
	}
	
	/// <summary>
	/// Spends attack time either way. On screen, the hit is resolved in onAttackComplete once the
	/// shake tween ends and false is returned; off screen it resolves at once, ends the turn and
	/// returns true.
	/// </summary>
	protected override bool doAttack(Character target)
	{
		base.doAttack(target);
		
		attackMsg = ScriptLocalization.MobAttackMsg;
		attackMsg = attackMsg.Replace("{MOB}", displayName.T());
		attackMsg = attackMsg.Replace("{TARGET}", target.displayName.T());
		
		spendTime(attackTime());
        bool visible = world.Visible(pos);
		if(visible)
		{

            // Finishing any running sprite tween first stops shakes from stacking and lets their
            // callbacks run.
            spriteTransform.DOComplete(true);
            spriteTransform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30, true)
            .OnComplete(
            	delegate{
            		onAttackComplete(null, target);
            	}
            );
            
			charHUD.showHPBar();
		}
		else
		{
			// The hit sound plays only when attack reports a hit; the turn ends here because no
			// tween callback will.
			if(attack(null, target))
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit_byMob", false);
			endMyTurn();
		}
        return !visible;
    }
    
    //mimic or flesh can sense you attack them
    public void alertByAttack()
	{
		if(alerted||state != MobAiState.Sleeping)
			return;
		charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
		pushAiState(MobAiState.Hunting);
		spendTime(Design.TICK);
		alerted = true;
		Debug.Log(base.name + " is awaken by attack ---.....>>");
	}
	
	protected override void onAttackComplete(Weapon w, BaseObject target)
	{
		// Human-camp mob targets have a 10% chance of infection from this attacker, rolled before
		// the hit itself.
		if(target != null && target is Mob && (target as Mob).Camp == Camp.Human &&  RandomExt.Float() < 0.1f)
		{
			(target as Mob).infect(this);
		}

		// The null check is needed because this also runs for a null target; the sound plays only
		// on a hit.
		if( target != null && attack(w, target)) SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit_byMob", false);
		
		base.onAttackComplete(w, target);
	}

	/// <summary>
	/// Empty hook for subclasses; doAction calls it at most once per mob.
	/// </summary>
	protected virtual void OnFirstTimeSeeHero()
	{
	}

    
    /// <summary>
    /// If the attractive target is gone or cannot be reached, the mob goes to Sleeping when
    /// parentAi is Passive and otherwise pops back. When adjacent it attacks a character or eats an
    /// eatable, both only when enemyInFOV, and otherwise waits a move.
    /// </summary>
    public void aiAttracting(bool enemyInFOV)
    {   

        if(attractiveTarget == null)
        {
            //the target is lost

            if(parentAi == MobAiState.Passive)
                state = MobAiState.Sleeping;
            else
                popAiState();
            
            spendTime(moveTime());
            endMyTurn();
            return ;
        }

        charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);

        if (world.getLevel().adjacent(pos, attractiveTarget.getPos())) {
			//#5-11 mob wouldn't attack doors & crates any more
			InteractableEatable eatable = attractiveTarget.GetComponent<InteractableEatable>();
			
            //is not enough, quest target is still valid and may have moved away
            if (enemyInFOV && attractiveTarget is Character) {
                doAttack(attractiveTarget as Character);
            }else if(enemyInFOV &&  eatable != null) {
				//#5-11 eat raw flesh
                doEat(eatable);
            }
			else
			{
				spendTime(moveTime());
				endMyTurn();
			}
            

        }else
        {
            targetPos = attractiveTarget.getPos();
            // A successful getCloser has already moved the mob, so returning here is the whole
            // turn.
            if(targetPos != -1 && getCloser(targetPos)) return;

            // Giving up uses the same fallback as a lost target: Sleeping for a Passive parent,
            // otherwise pop.
            if(parentAi == MobAiState.Passive)
                state = MobAiState.Sleeping;
            else
                popAiState();
            
            spendTime(moveTime());
            endMyTurn();
            return ;
        }   
        
    }
    
    /// <summary>
    /// True on an open-door tile or when any other object shares this cell; the sleeping and
    /// passive handlers use it to step off doors and items.
    /// </summary>
    bool somethingUnderfeet()
    {
        
        bool somethingUnderfeet = false;
        List<BaseObject> bos = world.getBaseObjectsInCell(pos);
        if(world.getLevel().map[pos].type == Tiles.OPEN_DOOR) {
            somethingUnderfeet = true;
        } else if(bos != null) {
            foreach(BaseObject bo in bos) {
                if(bo != this) {
                    somethingUnderfeet = true;
                    break;
                }
            }
        }
        return somethingUnderfeet;
    }
    
    
    ///called every turn
    public bool aiSleeping(bool enemyInFOV, bool justAlerted)
    {
        if(enemyInFOV &&
           (world.Visible(pos) || world.Visible(enemy.getPos())))
        {
            if(!enemySeen)
            {
                enemySeen = true;
                //#6-1 notice state
				charHUD.changeTipOnHead(CharHUD.TipsOnHead.Notice);
                spendTime(Design.TIME_TO_WAKE_UP);
            }
            else {
                //alarm
                pushAiState(MobAiState.Hunting);
                targetPos = enemy.getPos();
                charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
                spendTime(Design.TICK);
            }
        }
        else 
        {
            if(somethingUnderfeet()) {
                // Eight random neighbour picks, not one per direction; repeats are possible, so
                // some neighbours may never be tried.
                int count = 8;
                while(count-- >0)
                {
                    int step = pos + RandomExt.element(Level.NEIGHBOURS8);
                    if(getCloser(step))
                        return true;
                }
            }
            
            enemySeen = false;
           spendTime(Design.TICK);
        }
        
        endMyTurn();
        return true;
    }
	
	

	/**
	 *  called every turn
	 * @param  enemyInFOV
	 * @param  justAlerted
	 */
	protected virtual bool aiWandering(bool enemyInFOV, bool justAlerted)
	{
		roundsInWandering ++;

		// Random.Range on ints excludes the upper bound, so the chance is 1 in (distance/2 +
		// Stealth): distance 6 and Stealth 1 give Range(0, 4), a 1 in 4 chance. An upper bound of
		// 0 returns 0, which means an automatic sighting.
		if(enemyInFOV && (justAlerted || UnityEngine.Random.Range(0, distanceInVisual(enemy)/2 + enemy.Stealth) == 0))
			{
				enemySeen = true;
				charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
				pushAiState(MobAiState.Hunting);
				targetPos = enemy.getPos();
				spendTime(Design.TICK);
				endMyTurn();
				return true;
			}

		enemySeen = false;
		
		// Mobs with a dialogue settle sooner: after more than 2 rounds with a 90% chance per turn,
		// against more than 6 rounds with 50% for the rest.
		int stayWanderingOdds = canInteract()?2: 6;
		float stayWanderingRate = canInteract()?0.9f: 0.5f;

		if( roundsInWandering > stayWanderingOdds && RandomExt.Float() < stayWanderingRate)
		{
			state = MobAiState.Sleeping;
		}
		else if( targetPos != -1 && getCloser( targetPos ) )
		{
			return true;
		}
		else
		{
			state = MobAiState.Wandering;
			targetPos = world.getLevel().randomDestination();
		}
			
        spendTime(Design.TICK);
        endMyTurn();

		return true;
	}

	//////////////#no1///////////////////// 
	///followMaster  	1.QuestTarget is visible, step to it, else move to the questTarget position
	/// 				2. if no clue to questTarget, wander around, like bloodless 
 	bool aiConvoy(bool enemyInFOV, bool justAlerted)
	{
		
		if(enemyInFOV && (justAlerted || UnityEngine.Random.Range(0, distanceInVisual(enemy)/2 + enemy.Stealth) == 0))
		{
			enemySeen = true;
			charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
			pushAiState(MobAiState.Hunting);
			targetPos = enemy.getPos();
			spendTime(Design.TICK);
			endMyTurn();
			
			return true;
		}
		
		enemySeen = false;
		targetPos = questTargetPos;

		if( !world.Visible( pos ) )
		{
			//what if he lost in dark while protecting the caravan?  He's got to catch up the last seen pos
			spendTime(Design.TICK * RandomExt.IntRange(1, 3));
			endMyTurn();
			return true;
		}
		
		// go straight for quest target if there is one. Otherwise, fuck it, follow scent. When reached, sleep 1 round
		if( RandomExt.Float() < .7f && targetPos != -1 && getCloser( targetPos ) )
		{
			return true;
		}
		else
		{
			spendTime(Design.TICK);
			endMyTurn();
			//until I reached the destination cell, I will call the country for help/or I'm mission done():
            if(world.getLevel().distance(pos, questTargetPos) < 1)
            {
                state = MobAiState.Sleeping;
                
                if(questTargetPos >=0  && world.QuestMgr != null)
                {
                    //tell quest mgr I reached the questTargetPos, QuestMgr will disable the convoy state and update all the convoys 
					// that share the same questTargetPos, the one I just finished
                    world.QuestMgr.onTargetPosReached();
                    if(questCompleted())
                    	getHUD().updateTip(world.getHero(), this);
                }
            }
			
		}
		return true;
	}

	/// <summary>
	/// Extra room margin for the guard-room test; subclasses override it to widen the area they
	/// defend.
	/// </summary>
	protected virtual int getGuardianTargetsRoomMargin()
	{
		return 0;
	}

	/// <summary>
	/// True when the room holding guardCell matches the room holding the mob's position under the
	/// same margin; always false on levels that are not a RegularLevel.
	/// </summary>
	protected bool isInGuardianTargetsRoom()
	{
		int margin = getGuardianTargetsRoomMargin();
		RogueLevel.RegularLevel level = world.getLevel() as RogueLevel.RegularLevel;
		if(level != null && level.getRoomForPoint(level.cell2Point(guardCell),margin) == level.getRoomForPoint(level.cell2Point(pos),margin))
			return true;
		else
			return false;
	}

	protected virtual bool aiHunting(bool enemyInFOV, bool justAlerted) {

		//#3-31 cannot see too far, like. mimics can't see everything same-room
		enemySeen = enemyInFOV;

		// A guardian's hunt ends as soon as it leaves the guarded room: it pops back to Guardian
		// and waits a move.
		if(parentAi == MobAiState.Guardian && !isInGuardianTargetsRoom())
		{
			popAiState();
			spendTime(moveTime());
			endMyTurn();
			return true;
		}

		// doAttack's result is returned directly, so the turn ending is left to the attack path.
		if (enemyInFOV && canAttack(enemy)) {
			return doAttack(enemy);
		} else {
			if (enemyInFOV) {
				//pursuit target it sees
				targetPos = enemy.getPos();
			}

			// An attractive target is checked after the enemy and overrides the enemy's cell as
			// the destination.
			if (attractiveTarget != null) {
				//pursuit target if they are attractive
				targetPos = attractiveTarget.getPos();
			}

			if(targetPos != -1 && getCloser(targetPos)){
				return true;
			}
			else{
				//if not found active target, return to parent, or go to default
				if(parentAi != MobAiState.Passive)
					popAiState();
				else
				{
					state = MobAiState.Wandering;
					roundsInWandering = 0;
					targetPos = world.getLevel().randomDestination();
				}
				
	
			}
		}
      
      spendTime(moveTime());
		endMyTurn();


		return true;
	}
	
	/// <summary>
	/// Overwrites the single saved slot; for example Sleeping, then push Hunting, then push
	/// Attracting leaves parentAi as Hunting, and Sleeping can no longer be restored.
	/// </summary>
	protected virtual void pushAiState(MobAiState newState)
	{
		parentAi = state;
		state = newState;
	}
	
	/// <summary>
	/// Restores the saved state and marks the slot empty with Invalid.
	/// </summary>
	protected virtual void popAiState()
	{
		state = parentAi;
		parentAi = MobAiState.Invalid;
	}

	/// <summary>
	/// called every turn
	/// </summary>
	/// <param name="enemyInFOV"></param>
	/// <param name="justAlerted"></param>
	protected bool aiPet(bool enemyInFOV, bool justAlerted) {
		// there's something in viewport
		if (enemyInFOV)
		{
			pushAiState(MobAiState.Hunting);
			endMyTurn();
		
		}
		else
		{
			Character owner = master.Ref() as Character;
			//if has master
			if (master != null && owner != null && owner.isAlive())
			{
				// follow the scent of the master.
				targetPos = owner.LastPos;
				if (!getCloser(targetPos))
				{
					spendTime(Design.TICK);
					endMyTurn();
				}

			} else {
				state = MobAiState.Wandering;
				//#8-30 when mob lost master, reset his wandering clock, not disappear from a dead master soon
				roundsInWandering = 0;

				spendTime(Design.TICK);
				endMyTurn();
			}
		}
		return true;
	}

	/// <summary>
	/// call back call by ai, keep guarding
	/// </summary>
	/// <param name="enemyInFOV"></param>
	/// <param name="justAlerted"></param>
	protected bool aiGuardian(bool enemyInFOV, bool justAlerted)
	{
		if(!isGoingBack && enemyInFOV && isInGuardianTargetsRoom())
		{
			pushAiState(MobAiState.Hunting);
			charHUD.changeTipOnHead(CharHUD.TipsOnHead.Alarm);
			endMyTurn();
		}
		else if(world.getLevel().distance(guardCell, pos) > 1)
		{
			isGoingBack = true;

			targetPos = world.getLevel().findEmptyCellAround(guardCell,null);
			
			if(!getCloser(targetPos))
			{
				isGoingBack = false;
				spendTime(moveTime());
				endMyTurn();
			}

			
		}else
		{
			isGoingBack = false;
			spendTime(moveTime());
			endMyTurn();
		}
		return true;
	}


	/// <summary>
	/// 
	///  called every turn
	/// </summary>
	/// <param name="enemyInFOV">If set to <c>true</c> enemy in F.</param>
	/// <param name="justAlerted">If set to <c>true</c> just alerted.</param>
	private bool aiPassive(bool enemyInFOV, bool justAlerted)
	{

        if(somethingUnderfeet())
        {
            int count = 8;
            while(count-- >0)
            {
                int step = pos + RandomExt.element(Level.NEIGHBOURS8);
                if(getCloser(step))
                    return true;
            }
        }
        
        enemySeen = false;
        spendTime(Design.TICK);
        endMyTurn();
        
        
     	return true;
	}
	
	/// <summary>
	/// 
	///  called every turn
	/// </summary>
	/// <param name="enemyInFOV">If set to <c>true</c> enemy in F.</param>
	/// <param name="justAlerted">If set to <c>true</c> just alerted.</param>
	///#7-7 new ai state: defending hero's base from attackers
	private bool aiTowerDefense(bool enemyInFOV, bool justAlerted)
	{
        enemySeen = enemyInFOV;
        

        
		// something to attack
		if (enemyInFOV && canAttack(enemy))
		{
            if(enemy is Pet)
            {
                attractiveTarget = enemy;
            }
			return doAttack(enemy);
		}
		
		

		//attack sth attracting
		if(enemyInFOV) {
			//pursuit target it sees
			targetPos = enemy.getPos();
		}

		if(targetPos != -1 && getCloser(targetPos))
		{
			return true;
		}

		//wander into base
		spendTime(Design.TICK);
		// Only sets the destination for later turns; this turn has already been spent waiting.
		targetPos = world.getHeroBase().getPos();
		endMyTurn();
		return true;
	}


    /// <summary>
    /// True for pets and for a mob whose saved state is Pet, such as a pet that is hunting.
    /// </summary>
    public bool moveSyncronizely()
    {
        return state== MobAiState.Pet || parentAi == MobAiState.Pet;
    }
	/// <summary>
	/// On-screen moves, or any move after the hero has died, are animated over 0.2 seconds and call
	/// onMoveComplete with the old cell when the tween ends; off-screen moves jump at once and
	/// complete immediately.
	/// </summary>
	protected override void move(int step)
    {
		base.move(step);
		

		// The old cell is captured before setPos, so the callback receives the cell the mob left.
		int oldPos = pos;
		int nextPos = step;

		if(world.Visible(oldPos) || world.Visible(nextPos) ||(world.getHero()&& world.getHero().isDead())) {
            setPos(step);

            Vector3 worldPosition = World.TileToWorldPos(step);
            float floatDuration = 0.2f ;
                // Completing the previous position tween first makes each move start from a
                // settled position.
                transform.DOComplete(true);
                transform.DOMove(worldPosition, floatDuration).SetEase(Ease.Linear).OnComplete(
                delegate{
                    onMoveComplete(oldPos);
                }
                );
			setDirToPostion(worldPosition);
            
            //#4-18 can't use Sequence on particle position
            Sequence s = DOTween.Sequence();
                s.Append(spriteTransform.DOLocalMoveY(spriteLocalPos.y + 0.05f, 0.1f, false));
                s.Append(spriteTransform.DOLocalMoveY(spriteLocalPos.y, 0.1f, false));
            // Integer Random.Range picks one of four footstep clips, suffixes 17 to 20.
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Foot_Dirt1_BareWalk" + UnityEngine.Random.Range(17, 21));
			endMyTurn();
		}else
		{
			setAndMoveToPos(nextPos);
			onMoveComplete(oldPos);
		}
	}

    private bool hasOtherForm()
    {
        // A form change is possible only when the design named another form.
        return otherFormName != null && otherFormName != string.Empty;
    }

    /// <summary>
    /// Holograms only call actorDie: no kill count, drops, experience or quest updates. For others
    /// the kill is counted, and an infected human with another form is reborn as a thrall at a
    /// share of its max HP and made the pet of the character that infected it.
    /// </summary>
    public override void die(BaseObject killer)
	{
        if (WillDie != null) {
			WillDie(killer);
		}
		
		if (isHologram) {
			actorDie();
		} else {
			world.getHero().enemiesKilled ++;
			bool turnToOtherForm = false;

			if(Camp == Camp.Human && hasOtherForm())
			{
				BuffInfected infectedBuff = findBuff(Buff.BuffType.Infect) as BuffInfected;
				if(infectedBuff != null)
				{
					//case of human hurt by zombie
                    Mob newThrall = turnForm(true);
					
					newThrall.hp = Mathf.RoundToInt(newThrall.MaxHP * Design.HPInfectedReborn);
                   //#5-27 pet the newborn thrall by the last zombie that killed it  
                    Character killerChar = infectedBuff.srcCharRef.Ref();
                    if(killerChar != null)
                    {
                        newThrall.pet(killerChar);
                    }
                    turnToOtherForm = true;
				}
			}
			
			//drop
			bool hasFlesh = false;
			// Flesh is spawned only for human-camp mobs of human or zombie bio type that did not
			// turn into their other form.
			if(this.Camp == Camp.Human)
			{
				if(bioType == BioType.Human || bioType == BioType.Zombie) {
                    //failed to be born,no zombie
				    if(!turnToOtherForm) {
							hasFlesh = true;
							world.createDamageableObjFoodECS(world.fleshECSPrefab, pos);
                    }
				
				}
			}
		
			//getExp
			if(killer is Hero)
			{
				Hero hero = killer as Hero;
				hero.addExp((design as MobDesign).exp);
			}

			if(!isHologram)
			{
				// A mob that turned into another form drops nothing, except bosses and ranged
				// bosses.
				if(!turnToOtherForm || this is MobBoss || this is RangedMobBoss)
				{
					if(canDropItem()) dropItems(hasFlesh);

				}
			}
			
			
			// Dialogue and quest hooks are cleared before base.die runs.
			world.DialogueMgr.removeDialogue(dialogueID);
            world.QuestMgr.onSourceMobKilled(this);

			
			
			// good bye world
			base.die (killer);
			
		}//isHologram
	}


    protected virtual bool canDropItem()
    {
        return true;
    }
	protected virtual void dropItems(bool hasFlesh)
	{//#2-8 mimics that turn back into humans Drop nothing
		// exceptObj is null when flesh was spawned and this mob otherwise, and every dropAround
		// call below receives it.
		BaseObject exceptObj = hasFlesh ? null: this;

		//gold
		if(UnityEngine.Random.Range(0f, 1f) < Design.MobGoldDropRate)
		{
            Gold gold = world.createItemInCell(Design.GoldName, pos) as Gold;
            //#1-4
            gold.setAmountType(this, Gold.AmountType.small);
			gold.dropAround(pos, false, true, exceptObj);
		}
		//#7-18 drop extra gold due to [Greedy] skill initialized at hero
		float chanceToDropExtraGold = (world.getHero() == null)? 0:world.getHero().chanceToDropExtraGoldWhenKill();
		if(RandomExt.Float() < chanceToDropExtraGold) 
        {
			Gold gold = world.createItemInCell(Design.GoldName, pos) as Gold;
			//#1-4
			gold.setAmountType(this, Gold.AmountType.small);
			gold.dropAround(pos, false, true, exceptObj);
		}
		
	
		int extraItemNum = 0;
		float chanceToDropExtraItem = (world.getHero() == null)? 0:world.getHero().chanceToDropExtraItemWhenKill();
		//#7-19 drop extra item due to [Greedy] skill initialized at hero
		if(RandomExt.Float() < chanceToDropExtraItem)
		{
			extraItemNum = 1;
		}
		
		if(Camp == Camp.Human)
		{
            // Antiserum can drop only at depth 15 or shallower; the credit card roll is
            // independent of it.
            if(world.Depth <= 15 && RandomExt.Float() < Design.HumanDropSerumChance)
            {
                Item antiserum = world.createItemInCell("Antiserum", pos);
                antiserum.dropAround(pos, false , true, exceptObj);
            }
            
            if(RandomExt.Float() < Design.HumanCreditCardDropChance)
            {
                Item item = world.createItemInCell("Credit Card", pos);
                item.dropAround(pos, false , true, exceptObj);
            }
		}
		
		else if(Camp == Camp.Undead)
		{
			float dropBrainOdds = 0.81f;
			
			// randomChoose weighs the three odds and returns an index: 0 drops a Brain, 1 a
			// Strange Brain, and 2, weighted 0.81, drops nothing.
			int randomResult = Utils.randomChoose(new float[]{Design.ZombieDropBrainChance, Design.ZombieDropStrangeBrainChance, dropBrainOdds});

			//#6-5 no stack-able brains anymore. 
			//#7-9 oh man! It's a little confusing when have 2, therefor heart size confusion might arrise if not so.
			
			if(randomResult== 0)
			{
				world.createItemInCell("Brain", pos).dropAround(pos, false , true, exceptObj);
			}
			else if(randomResult == 1)
			{
				world.createItemInCell("Strange Brain", pos).dropAround(pos, false , true, exceptObj);
			}
		}
		
		
        // The weights 80, 18 and 2 go to randomChoose, and its result is passed as the item count
        // to mobDropRandomItems.
        int numRegularItems = Evlarix.Utils.randomChoose(new int[] {80, 18, 2});
        world.itemGenerator.mobDropRandomItems(numRegularItems, Design.CurrentTire(),
            pos, Design.MobDropRate, this);

        // The extra item from the hero's chance is dropped at rate 1.0, so it is not rolled a
        // second time.
        if(extraItemNum >0)
        {
            world.itemGenerator.mobDropRandomItems(extraItemNum, Design.CurrentTire(),
                pos, 1.0f, this);
        }
		
	
		//kill bags immediately, flesh cannot be bagged on floor, so fine 2-22-0.36
		for(int i = bagItems.Count - 1; i>=0; i--)
		{
			bagItems[i].dropAround(pos, false , true, exceptObj);
		}
	}
     /// <summary>
     /// Refused when the mob already has a valid dialogue or is a hologram. The mob is named, the
     /// dialogue created, and any quest built from its QuestID replaces that id with the new
     /// quest's id; a failed dialogue logs an error and returns false.
     /// </summary>
     public bool assignDialogue(int designId) {
        if(ObjRef.IsIdValid(dialogueID) || isHologram) { return false; }
        giveName();
        
        Dialogue diag = World.instance.DialogueMgr.createDialogue(this, designId);
        if(diag == null) {
          Debug.LogError("failed to create dialogue:" + designId);
          return false;
        }

        dialogueID = diag.DialogueID;

        QuestSystem.Quest quest = World.instance.QuestMgr.createQuest(this, diag.QuestID);
        if(quest) {
          diag.QuestID = quest.QuestID;
        }
        
        //#7-21
        if(charHUD)
          charHUD.changeTipOnHead(CharHUD.TipsOnHead.HasDialogueOrQuest);

       Debug.Log("Assign dialogue " + designId + "/" + dialogueID  + "/" + diag.QuestID + " to " +  displayName);
        return true;

    }

    /// <summary>
    /// Resets the id so canInteract turns false, and clears the head tip.
    /// </summary>
    public void disableDialogue() {
      dialogueID = "0";
      if(charHUD)
        charHUD.changeTipOnHead(CharHUD.TipsOnHead.None);
    }
    
    public bool canInteract() {
        return ObjRef.IsIdValid(dialogueID);
    }
    
    /// <summary>
    /// Both checks need a found dialogue with a valid QuestID; questAccepted then asks whether the
    /// quest has started, and questCompleted whether it is done.
    /// </summary>
    public bool questAccepted() { 
      Dialogue diag = World.instance.DialogueMgr.findDialogue(dialogueID);
      return diag && ObjRef.IsIdValid(diag.QuestID) && World.instance.QuestMgr.isQuestStarted(diag.QuestID);
    }
    
    public bool questCompleted() {
      Dialogue diag = World.instance.DialogueMgr.findDialogue(dialogueID);
      return diag && ObjRef.IsIdValid(diag.QuestID) && World.instance.QuestMgr.isQuestCompleted(diag.QuestID);
    }
    
    /// <summary>
    /// Turns to face the actor and opens the dialogue window for the current dialogueID.
    /// </summary>
    public override void interact(Actor sourceActor)
	{
        base.interact(sourceActor);
        
        
        //#1-5
        setDirToCell(sourceActor.getPos());

        UnityEngine.Debug.Log("show dialogue of Mob:" + this.name);

		World.instance.ui.showDialogue(this, dialogueID); 
	}
	
	
	/// <summary>
	/// For animals like silio tha can turn back into various other animals, each of the same kind.
	/// </summary>
	/// <returns>The back into new.</returns>
	public virtual Mob turnForm(bool looseHealth)
	{
      return turnToForm(otherFormName, looseHealth);
	}


    /// <summary>
    /// Unlike turnToForm, it damages this mob by half its HP instead of setting the new mob's HP,
    /// and leaves the old mob in the world.
    /// </summary>
    protected Mob turnToForm_new(string formName, bool looseHealth)
    {
        if (formName == null || formName == string.Empty) {
            return null;
        }
        endMyTurn();
        
        Mob growUpMob = world.createMob(formName, pos);
        //looseHealth
        
        if(looseHealth) damage(new Damage(HP * 0.5f, false, Damage.DamageType.TurnForm), null);
        
        //bonus to hero for save the last human 
        if(this.Camp == Camp.Undead && growUpMob.Camp == Camp.Human)
            world.getHero().peopleSaved ++;
        else if(this.Camp == Camp.Human && growUpMob.Camp == Camp.Undead)
            world.getHero().zombiesCreated ++;
        
        
        world.effects.turnFormEffect(growUpMob.transform);
        
        GLog.i(string.Format(ScriptLocalization.TurnInto, displayName.T(), growUpMob.displayName.T()) );

        return growUpMob;
    }
    
    /// <summary>
    /// Ends the turn and tells the quest manager as if the mob were killed, then spawns the new
    /// form on the same cell and removes and destroys this one. With looseHealth the new mob gets
    /// half the old HP, at least 1: HP 7 gives 3.5, rounded to 4, and HP 1 gives 0, raised to 1.
    /// </summary>
    protected Mob turnToForm(string formName, bool looseHealth)
	{//#4-3 Snails grow from chicken failed bc old chicken hp is 22, while to create a turtle, i need full hp  
		if (formName == null || formName == string.Empty) {
			return null;
		}
		endMyTurn();
        world.QuestMgr.onSourceMobKilled(this);

		
		Mob growUpMob = world.createMob(formName, pos);
		//looseHealth
		
		//turn mob form also quest completion #7-21 to make it not too hard to finish quest
		if(looseHealth) growUpMob.hp = Mathf.Max(1,Mathf.RoundToInt(HP * 0.5f));
		
		//bonus to hero for save the last human 
		if(this.Camp == Camp.Undead && growUpMob.Camp == Camp.Human)
			world.getHero().peopleSaved ++;
		else if(this.Camp == Camp.Human && growUpMob.Camp == Camp.Undead)
			world.getHero().zombiesCreated ++;


		world.effects.turnFormEffect(growUpMob.transform);

		GLog.i(string.Format(ScriptLocalization.TurnInto, displayName.T(), growUpMob.displayName.T()) );

		//destroy the mob
		world.removeObjectByEvent(this);
		Destroy(gameObject);
		
		return growUpMob;
	}
	
    /// <summary>
    /// Only designs whose nameType is "m" or "f" get a name, and only when displayName is empty or
    /// still equals the object name, so a name is never replaced.
    /// </summary>
    public void giveName()
    {
        string sexType = (design as CharDesign).nameType;
    	if(sexType != "m" && sexType != "f")
            return;
            
		if( displayName == null || displayName == string.Empty || displayName == base.name)
		{
			displayName = SingletonPersistMonoBehaviour<GameLogic>.Instance.randomFirstName(sexType);
			
			if(displayName == null || displayName == string.Empty )
			{
				Debug.LogError("error generate name for :" + base.name + base.GetInstanceID());
			}
			
			charHUD.updateNamePanel(displayName, world.getHero().Camp, Camp, false, isPassiveAI());
			charHUD.showNamePanel();
		}
	}
	
	public int getHirePrice()//for baby snail at least  s1.3
	{
		return (design as MobDesign).HirePrice;
	}

	/// <summary>
	/// Tries up to 101 random spots beside a wall for a passable cell with no object; if all fail,
	/// the last candidate is returned anyway.
	/// </summary>
	public static int getCellBesideWall(RogueLevel.RegularLevel level, RogueLevel.Room room)
	{
		int tries = 100;
		int cell = level.point2Cell(room.randomBesideWall(1));
		while(tries-- > 0 && (!level.map[cell].passable || World.instance.findInCell<BaseObject>(cell) != null))
		{
			cell = level.point2Cell(room.randomBesideWall(1));
		}
		return cell;
	}

	/// <summary>
	/// Same retry scheme, with points picked within half the room's smaller side.
	/// </summary>
	public static int getRandomCellInRoom(RogueLevel.RegularLevel level, RogueLevel.Room room)
	{
		int tries = 100;
		int cell = level.point2Cell(room.random(Mathf.Min(room.width(), room.height()) / 2));
		while(tries-- > 0 && (!level.map[cell].passable || World.instance.findInCell<BaseObject>(cell) != null))
		{
			cell = level.point2Cell(room.random(Mathf.Min(room.width(), room.height()) / 2));
		}
		return cell;
	}
	
	/// <summary>
	/// The write order here must match load exactly.
	/// </summary>
	public override void save(ES2Writer writer)
	{
		base.save(writer);
		
		writer.Write(state);
		writer.Write(parentAi);
		writer.Write(enemySeen);
		writer.Write(alerted);
        writer.Write(attackBonus);
        
		master.save(writer);
        
		writer.Write (guardCell);
		questKillTarget.save (writer);
		writer.Write (QuestEnemiesKillNum);
		writer.Write (questTargetPos);
        writer.Write (dialogueID);

        writer.Write(rarity);
        
		writer.Write (isFirstTimeSeeHero);
        writer.Write(roundsInWandering);
        writer.Write(itemIndexRewardByAds);
	}

	
	public override void load(ES2Reader reader)
	{
		base.load(reader);
		
		state = reader.Read<MobAiState>();
		parentAi = reader.Read<MobAiState>();
		enemySeen = reader.Read<bool>();
		alerted = reader.Read<bool>();
        attackBonus = reader.Read<int>();
		
		master.load(reader);

		guardCell = reader.Read<int>();
		questKillTarget.load(reader);
		QuestEnemiesKillNum = reader.Read<int>();
		questTargetPos = reader.Read<int>();
        dialogueID = reader.Read<string>();

        rarity = reader.Read<Mob.Rarity>();
        
        isFirstTimeSeeHero = reader.Read<bool>();

        roundsInWandering = reader.Read<int>();

        // Older saves have no reward index, so it is read only for data version 1 or later;
        // otherwise the field keeps its current value, -1 on a new mob.
        if(GameRunData.LoadingDataVer >= 1)
            itemIndexRewardByAds = reader.Read<int>();
            
		// A mob that was given its own name gets its name panel shown again after loading.
		if(displayName != base.name)
		{
            charHUD.showNamePanel();

		}
   	}
}
