/*
 * Runs the player character on top of Character. A click or a direction becomes one pending
 * HeroAction: handle starts it, doTurn resumes it every turn, and the act methods, getCloser and
 * move carry it out until onMoveComplete or a completion callback clears it and ends the turn.
 * Infection, scaled by equipment, talents and traits, picks the human, hybrid or zombie form.
 * setForm then rewrites the camp and the form multipliers that the stat, damage and speed getters
 * read. spendTime is the shared clock: it counts down camouflage, cools skills, raises infection
 * and regenerates or drains HP. save and load must keep their fields in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using DG.Tweening;

public class Hero : Character
{
	/// <summary>
	/// Visual and stat state of the hero. Human, HybridZombie and Zombie follow the infection bands
	/// in updateHeroForm, and Camouflage is set while a disguise runs. takeOffCamouflage sets
	/// Invalid, which matches no band, so the next updateHeroForm calls setForm again.
	/// </summary>
	public enum HeroForm
	{
		Human,
		HybridZombie,
		Zombie,
		Camouflage,
		Invalid,
	}
	
	/// <summary>
	/// Traits a run can carry. A hero holds two: the entry at index 0 gets the strong effect and
	/// any other entry gets the weak one, both in TraitModifier and in getTraitDesc.
	/// </summary>
	public enum Traits
	{
		AC,
		Gold,
		MeleeDamage,
		RangedDamage,
		HandDamage,
		ThrowingDamage,
		ViewDistance,
		Infection,
		SkillCD,
	}
	
	/// <summary>
	/// Attributes rolled at the start of a run; each value indexes the rate and quality arrays.
	/// </summary>
	public enum RandomAttribute
	{
		HP,
		MIGHT,
		ACCURACY,
		CRITICAL,
		SPEED,
		
		/// <summary>
		/// Length of the rate and quality arrays (5); it must stay last so every attribute index
		/// stays below it.
		/// </summary>
		Count,
	}
	
	/// <summary>
	/// How modifyAttributeByQuality varies a rolled base value.
	/// </summary>
	public enum RandomAttributeQuality
	{
		Normal,
		Rare,
		Epic,
		
		/// <summary>
		/// No variation: the base value is used as is. The fixed setup uses it, and so does loading
		/// an old save.
		/// </summary>
		Constant,
	}
	
	/// <summary>
	/// Rank of an attribute; it picks the base value, the level-up rate and the avatar sprite
	/// variant.
	/// </summary>
	public enum RandomAttributeRate
	{
		LOW,
		MIDDLE,
		HIGH,
	}
	
	/// <summary>
	/// One candidate starting setup: a rate and a quality per attribute plus two traits, handed to
	/// the hero through applyRandomAttributes.
	/// </summary>
	public class RandomInitAttributes                           
	{
		/// <summary>
		/// Both arrays are indexed by (int)RandomAttribute and have Count entries.
		/// </summary>
		public RandomAttributeRate[]     rate     = new RandomAttributeRate[(int)RandomAttribute.Count];
		public RandomAttributeQuality[]  quality  = new RandomAttributeQuality[(int)RandomAttribute.Count];
		
		/// <summary>
		/// Order matters: the first trait is the strong one, the second the weak one.
		/// </summary>
		public List< Traits >  traitsDefine = new List< Traits >();
		
		/// <summary>
		/// Fixed setup: HP, accuracy and speed are middle, might is high, critical is low, and
		/// every quality is Constant. The bool is not read. traitsDefine stays empty, so
		/// getTraitsDesc returns an empty string and TraitModifier leaves every value unchanged.
		/// </summary>
		public RandomInitAttributes( bool beConstant )
		{
			rate[(int)RandomAttribute.HP]       = RandomAttributeRate.MIDDLE;
			rate[(int)RandomAttribute.MIGHT]    = RandomAttributeRate.HIGH;
			rate[(int)RandomAttribute.ACCURACY] = RandomAttributeRate.MIDDLE;
			rate[(int)RandomAttribute.CRITICAL] = RandomAttributeRate.LOW;
			rate[(int)RandomAttribute.SPEED]    = RandomAttributeRate.MIDDLE;
			
			for ( int i = 0; i < quality.Length; ++ i ) 
				quality[ i ] = RandomAttributeQuality.Constant;
		}
		
		public RandomInitAttributes()
		{
			// Pool of unassigned attributes. Every pick below is removed, so no attribute gets two
			// rates. countHigh + countMiddle + countLow is 5 in each branch, which empties the
			// pool and gives every attribute a rate.
			List< RandomAttribute > attributeList = new List< RandomAttribute >();
			attributeList.AddRange( new RandomAttribute[] {		RandomAttribute.HP, 
																																											RandomAttribute.MIGHT, 
																																											RandomAttribute.ACCURACY, 
																																											RandomAttribute.CRITICAL, 
																																											RandomAttribute.SPEED	} );
			
			int countHigh   = 0;
			int countMiddle = (int)RandomAttribute.Count;
			int countLow    = 0;
			
			// A roll below 10 makes all five middle. A roll from 10 to below 55 gives two high,
			// one middle and two low. The rest gives one high, three middle and one low.
			float chanceToBeAbnormal = RandomExt.Float( 100f );
			
			if ( chanceToBeAbnormal < 10f ) {
				countHigh   = 0;
				countMiddle = (int)RandomAttribute.Count;
				countLow    = 0;
			} else if ( chanceToBeAbnormal < 55f ) {
				countHigh   = 2;
				countMiddle = 1;
				countLow    = 2;
			} else {
				countHigh   = 1;
				countMiddle = 3;
				countLow    = 1;
			}
			
			// Only high picks can get a better quality; middle and low picks are always Normal.
			for ( int i = 0; i < countHigh; ++ i ) {
				RandomAttribute attributeItem = RandomExt.element( attributeList );
				rate[ (int)attributeItem ] = RandomAttributeRate.HIGH;
				attributeList.Remove( attributeItem );
				
				RandomAttributeQuality q;
				// The returned index picks the quality: 0 gives Epic, 1 gives Rare and anything
				// else gives Normal. The weights 10, 20 and 70 are passed in that order.
				int chanceGetHighQuanlity = RandomExt.chances( 10, 20, 70 );
				if ( chanceGetHighQuanlity == 0 )    				q = RandomAttributeQuality.Epic;
				else if ( chanceGetHighQuanlity == 1 )  q = RandomAttributeQuality.Rare;
				else 																						q = RandomAttributeQuality.Normal;
				quality[ (int)attributeItem ] = q;
			}
			
			for ( int i = 0; i < countMiddle; ++ i ) {
				RandomAttribute attributeItem = RandomExt.element( attributeList );
				rate[ (int)attributeItem ]    = RandomAttributeRate.MIDDLE;
				quality[ (int)attributeItem ] =	RandomAttributeQuality.Normal;
				attributeList.Remove( attributeItem );
			}
			
			for ( int i = 0; i < countLow; ++ i ) {
				RandomAttribute attributeItem = RandomExt.element( attributeList );
				rate[ (int)attributeItem ]    = RandomAttributeRate.LOW;
				quality[ (int)attributeItem ] =	RandomAttributeQuality.Normal;
				attributeList.Remove( attributeItem );
			}
			
			// Two distinct traits are drawn from all Traits values; removing each pick stops the
			// weak trait from repeating the strong one.
			List< Traits > traitList = new List< Traits >();
			traitList.AddRange( (Traits[])( System.Enum.GetValues( typeof( Traits ) ) ) );
			
			for ( int i = 0; i < 2; ++ i ) {
				Traits traitItem = RandomExt.element( traitList );
				traitsDefine.Add(  traitItem   );
				traitList.Remove(  traitItem   );
				
				Debug.Log( "Trait:" + traitItem );
			}
		}
		
		/// <summary>
		/// The body choice's label: each attribute's rate, then its traits as the stats panel shows them.
		/// </summary>
		public override string ToString()
		{
			// Labels follow the RandomAttribute order, so names[i] matches rate[i]; a new
			// attribute needs a label here too.
			string[] names = { "MAX HP", "STR", "HIT", "CRI", "SPD" };
			string[] rates = new string[ rate.Length ];
			for ( int i = 0; i < rate.Length; ++ i )
				rates[ i ] = Design.T( names[ i ] ) + " " + Design.T( rate[ i ].ToString().ToLower() );
			return string.Join( ", ", rates ) + "\n" + getTraitsDesc( traitsDefine );
		}
	}
	
	/// <summary>
	/// Infection bands as fractions of maxInfectionABS. With 100, below 50 is healthy, 50 up to
	/// below 90 is unhealthy, and 90 and above is zombie.
	/// </summary>
	public const float InfectionHealthyPercentage = 0.5f;
	public const float InfectionZombiePercentage = 0.90f;
	/// <summary>
	/// Base stats before form, equipment and trait modifiers; setRandomAttribute overwrites them
	/// and levelUp raises them.
	/// </summary>
	protected int MIGHT = 14;
	protected int ACCURACY = 14;
	protected int CRITICAL = 14;
	/// <summary>
	/// Multipliers that levelUp applies to its per-level gains; setRandomAttribute sets them from
	/// the chosen rates, and they are saved.
	/// </summary>
	protected float hpLevelUpRate;
	protected float mightLevelUpRate;
	protected float accuracyLevelUpRate;
	protected float criticalLevelUpRate;
	/// <summary>
	/// Chosen rate and quality per attribute, indexed by RandomAttribute; the rates pick the avatar
	/// sprites.
	/// </summary>
	protected RandomAttributeRate[]     randomAttributeRate;
	protected RandomAttributeQuality[]  randomAttributeQuality;
	
	protected List< Traits > traits = new List<Traits>();
	
	/// <summary>
	/// Raised by the new level number on each levelUp.
	/// </summary>
	protected int unusedAttributePoints;

	/// <summary>
	/// Fraction of MaxHP regained per 1000 time units in increaseInfectionByTime, before the form
	/// rate and equipment deltas.
	/// </summary>
	protected float hpRestoreRate = 0.01f;
	/// <summary>
	/// Base multipliers; getInfectionRate, addGold and addExp add equipment and talent deltas to
	/// them.
	/// </summary>
	protected float infectionRate = 1f;
	protected float goldGainRate = 1f;
	protected float expGainRate = 1f;
	
	/// <summary>
	/// Current infection, kept between 0 and maxInfectionABS by changeInfection.
	/// </summary>
	protected float infection;
	protected float maxInfectionABS = 100f;

	/// <summary>
	/// myTime at which regeneration or infection damage was last applied; the gap up to myTime is
	/// the time paid out next.
	/// </summary>
	protected int lastInfectApplyTime;
	protected int gold;
	/// <summary>
	/// Form multipliers written by setForm and then adjusted by talents; the stat, AC, speed and
	/// regeneration getters multiply by them.
	/// </summary>
	protected float formMightRate;
	protected float formAccuracyRate;
	protected float formCriticalRate;
	protected float formACRate;
	protected float formMoveSpeedRate;
	protected float formAttackSpeedRate;
	protected float formHPRestoreRate;
	/// <summary>
	/// True while following a multi-step path. getCloser sets it for non-adjacent targets and
	/// clears it on the final adjacent step; interrupt also clears it.
	/// </summary>
	protected bool isMovingToTarget;
	/// <summary>
	/// The pending order. handle refuses a new one while it is set, doTurn resumes it every turn,
	/// and completion callbacks clear it.
	/// </summary>
	protected HeroAction curAction;
	/// <summary>
	/// Disguise time left in time units; while above 0 the Camp property reports fakeCamp.
	/// takeOffCamouflage sets it to -1.
	/// </summary>
	protected int camouflageTicker;
	protected Camp fakeCamp;
  
	private HeroForm heroForm;

	/// <summary>
	/// Damage roll used when the first hand slot is empty.
	/// </summary>
	private DamageFormular handDamageFormular;

	/// <summary>
	/// Run statistics for the final score. totalTimeIngame grows in spendTime and is in time units;
	/// the score divides it by 1000.
	/// </summary>
	public int totalTimeIngame;
	public int peopleSaved;
	public int zombiesCreated;
	public int enemiesKilled;
	
	public int Gold { get { return gold; } }
	public override Camp Camp
	{
		// While disguised, every reader of Camp sees the fake camp. This changes which mobs handle
		// treats as allies and which camp castSkill checks; the real camp field is untouched.
		get { return camouflageTicker > 0 ? fakeCamp : camp; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		name = "Hero";
		displayName = "You";
		AC = 1;
		setCamp(Camp.Human);
		
		// The HUD is created here, before Start, so the HP bar and energy bar calls in Start find
		// charHUD. It is parented to the hero with a zero local position so it follows the sprite.
		GameObject hudPrefab = GameObject.Instantiate(world.heroHUDPrefab);
		charHUD = hudPrefab.GetComponent< CharHUD >();
		hudPrefab.transform.SetParent(gameObject.transform);
		hudPrefab.GetComponent< RectTransform >().localPosition = new Vector3( 0, 0, 0 );
	}

	protected override void Start()
	{
		base.Start();
		charHUD.showHPBar();
		
		// setForm runs first because updateHeroForm only acts when the current form differs from
		// the infection band. With a healthy infection it keeps the human form.
		setForm(HeroForm.Human);
		updateEnegyBar();

    updateHeroForm();

    world.ui.updateGoldNum( gold );
	world.ui.updateKeysText(getKeysNum());
    world.ui.updateHeroPortraitLvl( LVL );
    world.ui.updateInfection( infection, maxInfectionABS );
    world.ui.updateSkillButtons( skillList );
	world.ui.updateHeroCodeName();

    updateHandDamageFormular();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void setTime(int newTime)
	{
		base.setTime(newTime);
		// Resets the regeneration clock to the new time. A clock jump, such as the 2000 step back
		// in tryToResurrect, is then not paid as elapsed time in increaseInfectionByTime.
		lastInfectApplyTime = myTime;
	}

	private void updateHandDamageFormular()
	{
		// Rebuilt with the same arguments on every level change; its damage bonus and rolls are
		// used only when the first hand slot is empty.
		handDamageFormular = new DamageFormular( 1, 2, 0 );	
	}

	public virtual bool setBagItemToTop( Item item, bool top )
	{
		// An item not in the bag gives false and changes nothing. Otherwise the item moves to
		// index 0 and the slots refresh through a coroutine with a 0.2 delay.
		if ( !bagItems.Remove( item ) )
			return false;

		bagItems.Insert(0,item);

		StartCoroutine( world.updateHeroBagSlotsCoroutine( 0.2f ) );
		return true;
	}
	public override bool addItemToBag(Item item, bool isPickingUp)
	{
		// Name and amount are read before the base call, so the quest manager gets the values the
		// item had when it was added.
		string itemName = item.name;
		int itemAmount = item.Amount;
		bool add = base.addItemToBag(item,isPickingUp);
		if ( add )
    {
			if (world.QuestMgr!=null) world.QuestMgr.onCollectItem(itemName,itemAmount);
			world.updateHeroBagSlots();
			// Only the key count shown in the UI needs a separate refresh.
			if (item.name == "Key") world.ui.updateKeysText(getKeysNum());
		}
		return add;
	}
	public override bool removeItemFromBag(Item item)
	{
		bool remove = base.removeItemFromBag(item);
		if (remove) world.updateHeroBagSlots();
		return remove;
	}

	protected void updateEnegyBar()
	{
		// Default colour for the middle band. Rounded infection is compared with rounded
		// thresholds, so with max 100 an infection of 90 keeps this colour; the zombie colour
		// starts once the rounded value is 91.
		Color color = new Color(0.99215686f, 0.023529412f, 0.81960785f);
		
		int healthyInfection = Mathf.RoundToInt(maxInfectionABS * InfectionHealthyPercentage);
		int zombieInfection = Mathf.RoundToInt(maxInfectionABS * InfectionZombiePercentage);
		
		if (Mathf.RoundToInt(infection) < healthyInfection)
		{
			color = new Color(0.8823529f, 0.254902f, 0.007843138f);
		}
		else if (Mathf.RoundToInt(infection) > zombieInfection)
		{
			color = new Color(0.41568628f, 0.007843138f, 0.9843137f);
		}
		
		(charHUD as HeroCharHUD).updateEnergyBar(Mathf.RoundToInt(infection), Mathf.RoundToInt(maxInfectionABS), color);
	}

	public HeroForm getHeroForm()
	{
		return heroForm;
	}

	private int getKeysNum()
	{
		// Returns the amount of the first bag entry named exactly "Key", or 0; "Zombie Key"
		// entries are not counted.
		foreach (var bagItem in bagItems)
		{
			if (bagItem.name == "Key")
			{
				return bagItem.Amount;
			}
		}
		return 0;
	}

	public int getFinalScore( bool gameWin )
	{
		// Example: deepest 5, level 6, 300000 time units (300 s), 2 saved, 3 created, 10 killed
		// and a win. That gives 300 + (30 + 45 + 50) + round(11 × 1000 / 300 = 36.7) 37 + 2000 =
		// 2462. The time bonus grows with play time while the level bonus shrinks with it.
		int       deepest   = world.GetDeepestLevel();
		int       rawTime   = totalTimeIngame / 1000;
		int       timeBonus = rawTime;
		int       moreScore = peopleSaved*15 + zombiesCreated*15 + enemiesKilled * 5;
		// A run shorter than one second counts as one second for this bonus.
		int       lvlBonus  = Mathf.RoundToInt( ( deepest + LVL ) * ( 200 * deepest / ( (float)Mathf.Max( rawTime, 1 ) ) ) );
		int       winBouns  = gameWin ? 2000 : 0;

		return timeBonus + moreScore + lvlBonus + winBouns;
	}

	public string GetScoreText( bool gameWin )
	{
		// The ternary binds before the concatenation, so a win shows "final" and a loss shows the
		// deepest level number.
		string floorText = gameWin ? "final" : "" + world.GetDeepestLevel();

		// Newline-separated in a fixed order: floor, level, seconds, saved, created, killed,
		// score.
		return floorText + "\n" + LVL + "\n" + totalTimeIngame / 1000 + "\n" + peopleSaved + "\n" + zombiesCreated + "\n" + enemiesKilled + "\n" + getFinalScore( gameWin );
	}

	public void handleOnDir( int dir )
	{
		// Accepts 1, 2, 4 and 8 and the sums 5, 6, 9 and 10, each mapped to one NEIGHBOURS8
		// offset. Any other value leaves nextCell at pos, which still goes to handle when valid.
		int     nextCell = pos;
		switch ( dir )
		{
			case  4:	nextCell = pos + Level.NEIGHBOURS8[ 2 ];   break;
			case  8:	nextCell = pos + Level.NEIGHBOURS8[ 3 ];   break;
			case  1:	nextCell = pos + Level.NEIGHBOURS8[ 1 ];   break;
			case  2:	nextCell = pos + Level.NEIGHBOURS8[ 0 ];   break;
			case  5:	nextCell = pos + Level.NEIGHBOURS8[ 6 ];   break;
			case  6:	nextCell = pos + Level.NEIGHBOURS8[ 4 ];   break;
			case  9:	nextCell = pos + Level.NEIGHBOURS8[ 7 ];   break;
			case 10:	nextCell = pos + Level.NEIGHBOURS8[ 5 ];   break;
		}
		if ( world.getLevel().isCellValid( nextCell ) )
			handle( nextCell );
	}

	public void onMouseClick(Vector3 mousePos)
	{
		// Clicks outside the hero's turn are dropped.
		if (!isDoingMyTurn) return;
		
		Vector3 worldMousePos = Camera.main.ScreenToWorldPoint (mousePos);
		int targetedTile = world.worldPosToTile (worldMousePos, true);
		
		// A click on another tile during a multi-step walk only clears isMovingToTarget and issues
		// no new order. onMoveComplete drops a Move order whenever that flag is false.
		if (isMovingToTarget && curAction && targetedTile != curAction.dst) {
			isMovingToTarget = false;
			return;
		}
		handle (targetedTile);
	}
	
	public void castSkill()
	{
		if (!isDoingMyTurn) return;
		// Casting cancels any pending order first.
		GLog.h (I2.Loc.ScriptLocalization.YouFeelThePower);
		interrupt ();

		// Reads the Camp property, so a hero disguised as a zombie also gets the infect buff.
		if ( Camp == Camp.Zombie )
		{
			BuffCanInfect buffCanInfect = addBuff( Buff.BuffType.CanInfect ) as BuffCanInfect;
			if ( buffCanInfect != null )
			{
				buffCanInfect.srcCharRef.Set( this );
				buffCanInfect.apply();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE( "infect" );
			}
		}

		// The first skill in the list is cast as Bloodlust, centred on the hero.
		SkillBloodlust skillBloodlust = skillList [0] as SkillBloodlust;
		skillBloodlust.centerPos = pos;
		skillBloodlust.cast();

		// Each cast costs 15% of maxInfectionABS (15 at 100), scaled by getInfectionRate(true).
		// The form can change here, before the casting time is spent.
		changeInfection(maxInfectionABS * 0.15f);
		
		spendTime (skillBloodlust.castingTime);
		endMyTurn ();
	}

	protected override void endMyTurn()
	{
		disableUI();
		base.endMyTurn();
	}
	
	public void restATurn()
	{
		// Allowed during a plain walk, since isDoingOtherAction ignores Move orders; any other
		// pending order blocks it. Costs one TICK.
		if (!isDoingMyTurn || isDoingOtherAction ()) return;
		spendTime(Design.TICK);
		endMyTurn ();
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("restATurn");
	}
	
	public override bool doTurn()
	{
		if (!base.doTurn()) return false;
		enableUI();
		
		// A pending order resumes automatically, so multi-turn walks and approaches continue
		// without input.
		if (curAction)
		{
			doAction();
		}
		return true;
	}
	
	protected override void doAction()
	{
		base.doAction();
		checkVisibleEnemies();
		
		if (!curAction) return;
		switch(curAction.type)
		{
		case ActionType.Move:
            
            // getCloser returns false when no step was started; the order is then dropped and the
            // turn ended here. A started step ends the turn in onMoveComplete instead.
            if (!getCloser( curAction.dst ))
			{
				isMovingToTarget = false;
				curAction = null;
				endMyTurn();
			}
			break;
		case ActionType.Attack:
			// Targets with a Damageable component take the BaseObject path; all others are treated
			// as Characters.
			if (curAction.target  != null && curAction.target.GetComponent<Damageable> () != null) {
				actAttackDamageableECS (curAction);
			} else {
				actAttack (curAction);
			}

			break;
		case ActionType.Pickup:
			actPickUp(curAction);
			break;
		case ActionType.Interact:
			actInteract(curAction);
			break;
		case ActionType.Throw:
			actThrow(curAction);
			break;
		}
	}
	
	public bool isDoingOtherAction()
	{
		// Move orders do not count, so restATurn still works during a walk.
		return curAction != null && curAction.type != ActionType.Move;
	}
	
    public virtual bool handle(int cell)
	{
		// Rejects cells outside the map, a dead hero and any call while an order is pending; in
		// these cases nothing is queued.
		if (cell < 0 || cell >= world.getLevel().map.Count) return false;
		if (!isAlive() || curAction) {
			return false;
		}

		Actor target = world.findActor (cell);
		List< Item > targetItem = world.getItemsAtPos(cell);
		List<BaseObject> bos = world.getBaseObjectsInCell(cell);
		BaseObject targetBaseObject = null;
		// Prefers an object with an Interactable component; otherwise the first object in the
		// cell, if there is one.
		foreach (var bo in bos)
		{
			if (bo.GetComponent<Interactable>() != null)
			{
				targetBaseObject = bo;
				break;
			}
		}
		if (targetBaseObject == null && bos.Count > 0)
		{
			targetBaseObject = bos[0];
		}
        
        // world.observe runs before the cell's fieldOfView flag is read below.
        world.observe();
        world.debugDrawFieldView(true);
		bool visible = world.getLevel().map[cell].fieldOfView;
		
        // A pending cell choice from prepareToSelectCell wins over everything and ignores
        // visibility. Throw queues a throw order; Cast fires the item at once if it is a Wand and
        // queues nothing. Both reset the choice.
        if (cellHandleType != CellHandleType.None) {
			if (cellHandleType == CellHandleType.Throw) {
				curAction = ScriptableObject.CreateInstance<HeroAction>();
				curAction.type = ActionType.Throw;
				curAction.target = itemToHandle;
				curAction.dst  = cell;
			} else if (cellHandleType == CellHandleType.Cast) {
				if (itemToHandle is Wand) (itemToHandle as Wand).cast( pos, cell );
				setDirToCell (cell);
				curAction = null;
				ModalPanelManager.Instance().ClosePanel();
			}
			ModalPanelManager.Instance().ClosePanel();
			World.instance.ui.bagUI.finishedChooseCell();
			cellHandleType = CellHandleType.None;
		} else if (visible && (target is Mob)) {
				Mob mob = target as Mob;
			if (mob.IsInvisible()) {
				curAction = ScriptableObject.CreateInstance<HeroAction>();
				curAction.type = ActionType.Move;
				curAction.dst  = cell;
			} else if (mob.Camp == Camp){
				if (mob.Master == null || mob.Master.Ref() != this) {
					if (mob.canInteract()) {
						curAction = ScriptableObject.CreateInstance<HeroAction>();
						curAction.type = ActionType.Interact;
						curAction.target = target;
					} else {
						curAction = ScriptableObject.CreateInstance<HeroAction>();
						curAction.type = ActionType.Move;
						curAction.dst  = cell;
					}
				} else {
					curAction = ScriptableObject.CreateInstance<HeroAction>();
					curAction.type = ActionType.Move;
					curAction.dst  = cell;
				}
			} else {
					curAction = ScriptableObject.CreateInstance<HeroAction>();
					curAction.type = ActionType.Attack;
					curAction.target = target;
            }
        } else if ( visible && targetBaseObject && targetBaseObject.GetComponent<Interactable>() != null ) {
            curAction = ScriptableObject.CreateInstance<HeroAction>();
			curAction.type = ActionType.Interact;
			curAction.target = targetBaseObject;
        } else if ( visible && targetBaseObject && targetBaseObject.GetComponent<Damageable>() != null ) {
            curAction = ScriptableObject.CreateInstance<HeroAction>();
			curAction.type = ActionType.Attack;
			curAction.target = targetBaseObject;
		} else if (  visible && targetItem != null ) {
				curAction = ScriptableObject.CreateInstance<HeroAction>();
				curAction.type = ActionType.Pickup;
				curAction.target = targetItem[ 0 ];
				curAction.dst  = cell;
        } else if ( !isMovingToTarget && curAction == null ) {
			    curAction = ScriptableObject.CreateInstance<HeroAction>();
				curAction.type = ActionType.Move;
				curAction.dst  = cell;
        }

        // The first step runs at once, in the same turn as the click.
        doAction();
        return true;
	}

    private bool tryToResurrect()
    {
        // Two ways back, tried in order. First the UI's NeverDie setting gives 2 HP. Then the
        // first ArmorEffectResurrect found on equipment, and only that one, is consumed for full
        // HP. Both cancel the order and move the clock back 2000, which setTime also applies to
        // the regeneration clock.
        if (world.ui.NeverDie())
        {
            world.ui.FakeDie();
            addHP(2);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE( "Squish_ZombieEmerge2" );
            interrupt();
            setTime(myTime - 2000);
            return true;
        }

        List<Component> armorEffectResurrect = getEffectsInEquipments<ArmorEffectResurrect>();
        if (armorEffectResurrect.Count > 0 && (armorEffectResurrect[0] as ArmorEffectResurrect).CanResurrect())
        {
            Equipment equipment = armorEffectResurrect[0].GetComponent<Equipment>();
            GLog.p(string.Format(I2.Loc.ScriptLocalization.MakeYouBackToLife, equipment.displayName));
            equipment.DestroySelf();

            addHP(MaxHP);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_ZombieEmerge2");
            interrupt();
            setTime(myTime - 2000);
            return true;
        }

        return false;
    }
    
	public override void die(BaseObject killer)
	{
		// The English reason goes to analytics; the localized message goes to the log.
		string reason =
			killer == null ? "killed." : "killed by " + killer.displayName;

        if (killer == null)
        {
            GLog.n(string.Format(I2.Loc.ScriptLocalization.YouAreKilled, string.Empty));
        }
        else
        {
			GLog.n(string.Format(I2.Loc.ScriptLocalization.YouAreKilled, Design.T (killer.displayName)));
		}
		
		// The turn end, blood and death sounds come before the resurrection check, so they also
		// happen when the hero comes back.
		endMyTurn();
		world.createBlood(transform, bioType);
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("mob_die3");
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("hero_die");
		// The delayed game-over music is appended only when resurrection fails.
		Sequence logMessageSequence = DOTween.Sequence();

        if (tryToResurrect())
            return;
		
        logDieEvent(reason);
        logMessageSequence.AppendCallback(() =>
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("gameover");
        }).SetDelay(1.5f);

        // A duration of zero makes every fade instant.
        float fadeOutTime = 0f;
		charSpriteRenderer.DOFade( 0, fadeOutTime );
		shadowSR          .DOFade( 0, fadeOutTime );
		
		foreach ( var item in bodyPartSprites.Values )
			item.DOFade( 0, fadeOutTime );
		
		charHUD.gameObject.SetActive (false);
        
		    world.gameOver();

	}

    private void logDieEvent(string dieReason)
    {
        int serumLeft = 0;
        // Serum left is the sum of both antiserum stacks, each counted from the first bag entry
        // with that name.
        Item antiserum = findItemInBag("Antiserum");
        if (antiserum)
            serumLeft += antiserum.Amount;
        Item smallAntiserum = findItemInBag("Small Antiserum");
        if (smallAntiserum)
            serumLeft += smallAntiserum.Amount;

        // GLog.getLogs(6) is sent with the event.
        Analytics.CustomEvent("GameOver", new Dictionary<string, object>
        {
            { "depth", world.Depth },
            { "reason", dieReason },
            { "serumLeft", serumLeft },
            { "logs", GLog.getLogs(6) }
        });
    }
	
	public void attackCurrentTarget()
	{
		if (enemy == null) return;

	}
	
	public override bool IsInvisible()
	{
		return base.IsInvisible ();
	}
	
	private void checkVisibleEnemies()
	{
	}
	
	// NOTE: when hero is moving into an attackable target(BaseObject), this function will be called. 
	protected virtual bool actAttackDamageableECS(HeroAction action)
	{
		
		// Same flow as actAttack: a missing target ends the order and the turn, and a target in
		// reach is attacked. A target out of reach on a visible cell is approached by one step
		// (true); otherwise the order is dropped. Unlike actAttack, this path neither checks that
		// the target is alive nor removes a disguise.
		BaseObject target = action.target as BaseObject;
		if ( target == null ) 
		{
			isMovingToTarget = false;
			curAction = null;
			endMyTurn(); 
			return false;
		}

        Equipment equipmentInHand1 = wearingSlots[BodyPart.Hand1];

		bool isRangedWeapon         = equipmentInHand1 is RangedWeapon; 
		// Melee reach is adjacency. With a ranged weapon adjacency is not checked; only the visual
		// distance against the weapon range counts.
		bool targetCellMeetsDistReq = !isRangedWeapon && world.getLevel().adjacent( pos, target.getPos() );
		int  weaponRange            = isRangedWeapon ? ( equipmentInHand1 as RangedWeapon ).getRange() : 0;
		// && binds tighter than ||, so this reads: melee in reach, or ranged with distance at most
		// the range. Example: with range 4, distance 4 qualifies and 5 does not.
		targetCellMeetsDistReq      = targetCellMeetsDistReq || isRangedWeapon && !( distanceInVisual( target ) > weaponRange );

		if ( targetCellMeetsDistReq )
        {
            // Attack time is scaled by the weapon's attack delay; bare hands use attackTime alone.
            float spendTimeValue = attackTime();
			if ( equipmentInHand1 != null )
                spendTimeValue *= ( equipmentInHand1 as Weapon ).getAttackDelay();
			spendTime( spendTimeValue );

			// Finishes any running sprite tween so the shake starts from the rest pose.
			charSpriteObj.transform.DOComplete();
            setDirToCell( target.getPos() );

            if ( isRangedWeapon )
            {
                // Ranged shots fire at once; melee damage waits for the shake to end and is dealt
                // in onAttackComplete.
                charSpriteObj.transform.DOShakeScale( Design.CharActionAnimTime, 0.5f, 2, 30, true );
                RangedWeapon rangedWp = equipmentInHand1 as RangedWeapon;
                rangedWp.fireBullet( target );

				this.attackMsg = I2.Loc.ScriptLocalization.RangedAttackMsg;
            }
            else
            {
                charSpriteObj.transform.DOShakeScale( Design.CharActionAnimTime, 0.5f, 2, 30, true ).
                    OnComplete(() => onAttackComplete( equipmentInHand1 as Weapon, target ) );
				
				this.attackMsg = I2.Loc.ScriptLocalization.MeleeAttackMsg;
            }
			// The template's placeholders are filled with translated names.
			this.attackMsg = this.attackMsg.Replace("{ATTACKER}",Design.T(this.displayName));
			this.attackMsg = this.attackMsg.Replace("{TARGET}",Design.T(target.displayName));
			
			isMovingToTarget = false;
            // false means no approach step was taken; the turn is not ended here.
            return false;
		}
		// Out of reach: step closer only if the target's cell is visible.
		if ( world.getLevel().map[ target.getPos() ].fieldOfView && getCloser( target.getPos() ) )
			return true;
		
		isMovingToTarget = false;
		curAction = null;
		endMyTurn(); 
		return false;
	}
	
	protected virtual bool actAttack(HeroAction action)
	{	
		// Stores the target in the shared enemy field.
		enemy = action.target as Character;
		if ( enemy == null ) 
		{
			isMovingToTarget = false;
			curAction = null;
			endMyTurn(); 
			return false;
		}

        Equipment equipmentInHand1 = wearingSlots[BodyPart.Hand1];

		bool isRangedWeapon         = equipmentInHand1 is RangedWeapon; 
        // Melee also needs the target alive; ranged attacks do not check it.
        bool targetCellMeetsDistReq = !isRangedWeapon && world.getLevel().adjacent(pos, enemy.getPos()) && enemy.isAlive(); 
		int  weaponRange            = isRangedWeapon ? ( equipmentInHand1 as RangedWeapon ).getRange() : 0;
        targetCellMeetsDistReq      = targetCellMeetsDistReq || isRangedWeapon && !( distanceInVisual( enemy ) > weaponRange );

		if ( targetCellMeetsDistReq )
        {
            float spendTimeValue = attackTime();
			if ( equipmentInHand1 != null )
                spendTimeValue *= ( equipmentInHand1 as Weapon ).getAttackDelay();
			spendTime( spendTimeValue );

			charSpriteObj.transform.DOComplete();
            setDirToCell(enemy.getPos());

            if (isRangedWeapon)
            {
                charSpriteObj.transform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30, true);
                RangedWeapon rangedWp = equipmentInHand1 as RangedWeapon;
                rangedWp.fireBullet(enemy);

				this.attackMsg = I2.Loc.ScriptLocalization.RangedAttackMsg;
            }
            else
            {
                charSpriteObj.transform.DOShakeScale( Design.CharActionAnimTime, 0.5f, 2, 30, true ).
                    OnComplete(() => onAttackComplete( equipmentInHand1 as Weapon, enemy ) );
				
				this.attackMsg = I2.Loc.ScriptLocalization.MeleeAttackMsg;
            }

			this.attackMsg = this.attackMsg.Replace("{ATTACKER}",Design.T(this.displayName));
			this.attackMsg = this.attackMsg.Replace("{TARGET}",Design.T(enemy.displayName));
			
			isMovingToTarget = false;
			// Attacking a character ends a disguise at once.
			if (camouflageTicker > 0)
			{
				takeOffCamouflage();
			}

			return false;
		}
		if ( world.getLevel().map[ enemy.getPos() ].fieldOfView && getCloser( enemy.getPos() ) )
			return true;
		isMovingToTarget = false;
		curAction = null;
        endMyTurn();
		return false;
	}
	
	protected virtual bool actPickUp(HeroAction action)
	{
		// Walks to the item cell first. On the hero's own cell getCloser returns false without
		// spending time, because restATurn refuses while a Pickup order is pending.
		if (action == null) return false;
		
		int itemCellId = action.dst;
		
		if (getCloser(itemCellId)) return true;
		
		// Items are taken only on the target cell, at TIME_TO_PICK_UP per item, so 3 items cost 3
		// × TIME_TO_PICK_UP. If the path is blocked nothing is picked up, but the turn still ends
		// and the order is cleared. When the last step lands on the cell, onMoveComplete picks up
		// instead.
		if (pos == curAction.dst)
		{
			int itemPickedUpCount = pickUpItems(pos);
			if (itemPickedUpCount > 0)
			{
				spendTime (Design.TIME_TO_PICK_UP * itemPickedUpCount);
			}    
		}
		endMyTurn();
		curAction = null;
		isMovingToTarget = false;
		return false;
	}
	
	private bool actInteract(HeroAction action)
	{
		BaseObject actor  = action.target as BaseObject;
		// Needs adjacency and costs one TICK. When the shake completes, onInteractComplete runs;
		// it clears the order and ends the turn.
		bool adjacent = world.getLevel ().adjacent (pos, actor.getPos ());
		if (adjacent)
		{
			spendTime(Design.TICK);
			setDirToCell(actor.getPos());
			charSpriteObj.transform.DOShakeScale( Design.CharActionAnimTime, 0.5f, 2, 30, true ).
				OnComplete(() => onInteractComplete( actor ) );
			
			isMovingToTarget = false;
			return false;
		}
		if ( world.getLevel().map[ actor.getPos() ].fieldOfView && getCloser( actor.getPos() ) )
			return true;
		isMovingToTarget = false;
		curAction = null;
		endMyTurn();
		return false;
	}
	
	private bool actThrow(HeroAction action)
	{
		// Worn equipment that is not in the bag is taken off the body before it flies;
		// onThrowComplete clears the order later.
		if (action.target is Equipment)
		{
			var equipment = action.target as Equipment;
			if (!isItemInBag(equipment)) removeEquipmentFromBody(equipment);
		}
		(action.target as Item).throwMe (this.getPos (), action.dst);
		setDirToCell(action.dst);
		return false;
	}
	
	public override void onThrowComplete(Item item)
	{
		base.onThrowComplete(item);
		curAction = null;
		isMovingToTarget = false;
	}
	
	public override void onCastComplete( Wand wand, int cell )
	{
		base.onCastComplete( wand, cell );
		curAction = null;
		isMovingToTarget = false;
	}
	
	public void onItemInBagUsed()
	{
		// Any pending order is cancelled first, so using an item always takes this turn.
		interrupt ();
		spendTime(Design.TIME_TO_USE_ITEM);
		endMyTurn ();
	}
	
	public void interrupt()
	{
		// Clears the order only; the turn is not ended.
		isMovingToTarget = false;
		curAction = null;
	}
	
	public override float moveSpeed()
	{
		// Equipment deltas are added after the form multiplier and are not scaled by it. Example:
		// base 1, zombie 0.6 and one +0.1 effect give 0.7.
		float deltaRateMoveSpeed = 0;
		List<Component> armorEffectMoveSpeedList = this.getEffectsInEquipments<ArmorEffectMoveSpeed>();
		foreach (Component armorEffect in armorEffectMoveSpeedList)
		{
			deltaRateMoveSpeed += (armorEffect as ArmorEffectMoveSpeed).DeltaRate;
		}

		return base.moveSpeed() * formMoveSpeedRate + deltaRateMoveSpeed;
	}
	
	protected virtual bool getCloser( int target )
	{
		// An overloaded hero (speed 0 or less) wastes one TICK and shakes in place; no step is
		// taken.
		if (moveSpeed() <= 0)
        {
            spendTime(Design.TICK);
            setDirToCell(target);
            charSpriteObj.transform.DOShakeScale(Design.CharActionAnimTime, 0.5f, 2, 30, true);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("restATurn");

			GLog.n(string.Format(I2.Loc.ScriptLocalization.TooHeavy, Design.T( displayName ) ) );
            return false;
        }
		
		Level level = world.getLevel ();
		int res = -1;
		// Target on the hero's own cell: rest instead of moving.
		if ( target == pos )
		{
			restATurn ();
		}
		else if (world.getLevel().adjacent(pos, target) )
		{
		    Actor target2 = world.findActor(target);
		    // The step goes ahead when the cell has no actor and no actor collision, or when it
		    // holds a Character of the hero's Camp.
		    bool collided = world.collideWith(target, CollisionType.Actor);
		    if (target2 == null && !collided || (target2 is Character && (target2 as Character).Camp == Camp))
		    {
		        // passable or avoid cells are stepped into. isMovingToTarget is cleared because
		        // this is the final adjacent step.
		        if (level.map[target].passable || level.map[target].avoid)
		        {
		            res = target;
		            isMovingToTarget = false;
		        }
		        // A locked cell never lets the hero in this turn: one TICK is spent and the turn
		        // ends whether or not a key works. Exits need a "Zombie Key" and doors a "Key"; a
		        // used key turns the cell into EXIT or DOOR.
		        if (level.map[target].type == Tiles.LOCKED_DOOR || level.map[target].type == Tiles.LOCKED_EXIT) 
		        {
		            int unlockType = level.map[target].type == Tiles.LOCKED_EXIT ? Tiles.EXIT : Tiles.DOOR;
		            string keyName = level.map[target].type == Tiles.LOCKED_EXIT ? "Zombie Key" : "Key";
		            string se = "unlock_door";
		            res = -1;
		            isMovingToTarget = false;
		            spendTime(Design.TICK);
		            Item key = findItemInBag(keyName);
		            if (key != null && key.use(this))
		            {
		                world.setLevelCellType(level.map[target], unlockType);
		                world.updateMapCell(target);
		                world.ui.updateKeysText(getKeysNum());
		                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(se);
		            }
		            else
		            {
		                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("door_locked2");
		                GLog.n(string.Format(I2.Loc.ScriptLocalization.NeedKeyToUnlock, Design.T(displayName), Design.T(keyName)));
                        world.effects.speak(transform, string.Format(I2.Loc.ScriptLocalization.INeedA, Design.T(keyName)), true);
		            }

		            endMyTurn();
		        }
		    }
		}
		else 
		{
			// Pathfinding only crosses passable cells the hero has visited or mapped, so unknown
			// areas are never routed through.
			int size = world.getLevel().length();
			bool[] passable = new bool[size];
			for (int i = 0; i < size; ++i)
			{
				passable[i] = level.map[i].passable && (level.map[i].visited || level.map[i].mapped) ;
			}
			
			// res is the next cell on the path, or -1; isMovingToTarget is set in both cases.
			res = world.findPath(this, pos, target, passable, level.map );
			isMovingToTarget = true;
		}
		
		if (res != -1)
		{
			// A started step costs moveTime and re-enables the camera follow.
			spendTime (moveTime ());
			move(res);
			Camera.main.GetComponent< CameraFollowChar >().enabled = true;
			return true;
		}
		
		return false;
	}

	protected override void move( int step )
	{
		base.move(step);
		
		setDirToCell( step );
		
		// Read before setPos, so onMoveComplete gets the cell the hero left.
		int fromPos = pos;
		
		// The logical position changes at once. The sprite catches up over 0.2 s, and
		// onMoveComplete runs when the tween ends.
		setPos(step);
		Vector3 stepWorldPos  = World.TileToWorldPos (step);
		float moveTime        = 0.2f;
		// DOComplete snaps any running tween on the transform to its end before the new move
		// starts.
		transform.DOComplete();
		transform.DOMove(stepWorldPos, moveTime, false ).SetEase(Ease.Linear).
			OnComplete(() => onMoveComplete( fromPos ));

		// A hop of 0.05 up and back, 0.1 each way, matches the 0.2 move time.
		Sequence seqHandMove = DOTween.Sequence();

		seqHandMove.Append( spriteTransform.DOLocalMoveY( spriteLocalPos.y + 0.05f, 0.1f ) );
		seqHandMove.Append( spriteTransform.DOLocalMoveY( spriteLocalPos.y, 0.1f ) );
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(
			"Foot_Dirt1_BareWalk" + RandomExt.IntRange(17,20) );
	}
	
	private void onInteractComplete(BaseObject actor )
	{
		actor.interact( this );

		Interactable interaction = actor.GetComponent<Interactable>();
		if (interaction != null)
		{
			interaction.Interact(this);
		}

		curAction = null;
		endMyTurn();
	}
	
	protected override void onMoveComplete( int fromPos )
	{
		bool needAscend = false;

		// A Move order is finished once isMovingToTarget is false: items on the destination are
		// picked up, the order is cleared and stairs are handled. While a path is still being
		// followed, the order stays for the next doTurn.
		if ( curAction != null )
		{		
			switch ( curAction.type )
			{
			case ActionType.Move:
				if (!isMovingToTarget)
				{
					if ( pos == curAction.dst )
					{
						int itemPickedUpCount = pickUpItems( pos );
										if (itemPickedUpCount > 0)
										{
											spendTime( Design.TIME_TO_PICK_UP * itemPickedUpCount );
										}                
					}
					
					curAction = null;

					// Exits descend at once. Entrances only set needAscend, so the ascent runs
					// after the turn end, the base callback and the observe call below.
					switch (world.getLevel().map[pos].type) {
         case Tiles.EXIT:
						world.deactiveAllAllies();
                  // turnsUsed is world time divided by TICK.
                  Analytics.CustomEvent("descend", new Dictionary<string, object>
                  {
                     { "fromDepth", world.Depth },
                     { "turnsUsed", turnManager.getWorldTime() / Design.TICK }
                  });
						world.descend();
						break;
         			case Tiles.ENTRANCE:
						world.deactiveAllAllies();
                  Analytics.CustomEvent("ascend", new Dictionary<string, object>
                  {
                     { "fromDepth", world.Depth },
                     { "turnsUsed", turnManager.getWorldTime() / Design.TICK }
                  });
						needAscend = true;
						break;
					}
				}
				break;
			case ActionType.Pickup:
				// A Pickup order whose last step lands on its cell picks up here; on any other
				// cell the order stays.
				if ( pos == curAction.dst )
				{
					List<Item> targetItem = world.getItemsAtPos(pos);
                    if (targetItem != null)
					{
						int itemPickedUpCount = pickUpItems( pos );
						if (itemPickedUpCount > 0)
						{
							spendTime( Design.TIME_TO_PICK_UP * itemPickedUpCount );
						}                
					}
					curAction = null;
				}
				break;
			}
		}
		// Every completed step ends the turn.
		endMyTurn();

		base.onMoveComplete(fromPos);
        world.observe();
        world.debugDrawFieldView(true);
		
		if (needAscend)
		{
			world.ascend();
		}
	}
	
	protected override void onAttackComplete( Weapon w, BaseObject target )
	{
		// attack reports a hit, and only hits play a sound. The order is cleared before the base
		// callback.
		if ( attack( w, target ) )
			world.playHitSound( w, target );
		
		curAction = null;
		base.onAttackComplete(w, target);
	}
	
	public override float getAttackBonus()
	{
		// The bonus is (effect points of accuracy + weapon or hand damage bonus) × infection bonus
		// × buff bonus, floored at 0. Example: accuracy 14 gives 1 point, bonus 0, infection 50 of
		// 100 gives 1.15, and with no buff the result is 1.15.
		int damageBonus = 0;
		
    	Equipment equipment = wearingSlots[BodyPart.Hand1];
    	if (equipment == null)
    	{
    		damageBonus = handDamageFormular.damageBonus;
    	}
    	else
    	{
    		Weapon weapon = (equipment as Weapon);
    		damageBonus = weapon.getDamageBonus();
    	}

	    float infectionBonus = getInfectionBonus();
	    float buffBonus = getBuffBonus();
	
	    float attackBonus = (getStatisticEffectPointsZombieHero(getAccuracy()) + damageBonus) * infectionBonus * buffBonus;
			
	    if (attackBonus < 0) attackBonus = 0;
	    return attackBonus;
	}

  public int getCurrentAvarageDamageForClone()
  {
    // One random roll, rounded, so each call can return a different value.
    return Mathf.RoundToInt(calcWeaponDamage());
  }

	public override float getDurabilityDropRate( Equipment equip )
	{
		// Equipment wear rate after the EquipmentDuration talent.
		float r = base.getDurabilityDropRate( equip );
		r = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.EquipmentDuration, r );
		return r;
	}

	private float getInfectionBonus()
	{
		// Linear from 1.1 at infection 0 to 1.2 at maxInfectionABS. Example: 50 of 100 gives 1 +
		// 150 / 200 × 0.2 = 1.15.
		float bonus = 1 + (infection - (-maxInfectionABS)) / (2 * maxInfectionABS) * 0.2f;
		
		return bonus;
	}

	private float getBuffBonus()
	{
		float rate = 1;
		
		Buff attackBuff = findBuff(Buff.BuffType.Attack);
		if(attackBuff!=null)
		{
			// Debuffs are softened by debuffResistance; buffs are not. Example: delta -0.2 with
			// resistance 0.5 gives -0.1, so the rate is 0.9.
			float delta = (attackBuff as BuffAttack).deltaAttackRate;
			if (delta<0) delta *= 1 - debuffResistance;
			rate += delta;
		}
		return rate;
	}
	
	private float calcWeaponDamage()
	{
		// Roll plus stat points, then the matching trait. Melee adds might points and MeleeDamage,
		// ranged adds accuracy points and RangedDamage, and bare hands add might points and
		// HandDamage. A weapon of neither kind adds only its roll. Negative totals become 0.
		float damage = 0;
		Equipment equipment = wearingSlots[BodyPart.Hand1];
		if (equipment)
		{
			Weapon weapon = (equipment as Weapon);
			
			damage += weapon.rollDamage();
			
			if (weapon is MeleeWeapon)
			{
				damage += getStatisticEffectPointsZombieHero(getMight());
				damage = TraitModifier(Traits.MeleeDamage, damage);
			}
			else if (weapon is RangedWeapon)
			{
				damage += getStatisticEffectPointsZombieHero(getAccuracy());
				damage = TraitModifier(Traits.RangedDamage, damage);
			}
		}
		else
		{
			
			damage += handDamageFormular.rollDamage();
			
			damage += getStatisticEffectPointsZombieHero(getMight());
			damage = TraitModifier(Traits.HandDamage, damage);
		}
		
		if ( damage < 0 )
		{
			damage = 0;
			Debug.LogWarning( "error calculating weaponDamage" );
		}

		return damage;
	}
	
	private float getThrowAttackBonus( Weapon throwingWeapon )
	{
	    int damageBonus = throwingWeapon.getDamageBonus();

	    float infectionBonus = getInfectionBonus();
	    float buffBonus = getBuffBonus();
	
	    // Accuracy points count double for throws.
	    float attackBonus = (getStatisticEffectPointsZombieHero(getAccuracy())*2 + damageBonus) * infectionBonus * buffBonus;
	
	    if (attackBonus < 0f)
	    {
	        attackBonus = 0f;
	    }
	    return attackBonus;
	}
	
	public override void calcThrowDamage( Weapon throwingWeapon, Damage damage )
	{
		// Throw damage is might points + roll × 2 + throw attack bonus. Ranged armor effects
		// follow (only with a ranged weapon in hand), then the ThrowingDamage trait and a 1.5×
		// critical. Example: might and accuracy 14 (1 point each), roll 3, no bonus, infection 0:
		// 1 + 6 + (2 × 1.1 = 2.2) = 9.2, so 9, or 14 on a critical.
		float throwWeaponBonusRate = 2;		

		float damagePercentage = getStatisticEffectPointsZombieHero(getMight());

		damagePercentage += throwingWeapon.rollDamage() * throwWeaponBonusRate;
			        
		float defaultPoint = getThrowAttackBonus(throwingWeapon) + damagePercentage;
		defaultPoint = calcDamageArmorEffects(defaultPoint);
		defaultPoint = TraitModifier(Traits.ThrowingDamage, defaultPoint);
		
		float chanceToCriticalDamage = calcDamageCriticalChance();
		
		float criticalRate = 1.5f;

		if (RandomExt.Float(0f, 100f) < chanceToCriticalDamage)
		{
			defaultPoint = defaultPoint * criticalRate;
			damage.critical = true;
		}

		damage.points = Mathf.RoundToInt( defaultPoint );
	}

	private float calcDamageArmorEffects(float points)
	{
		Equipment equipment = wearingSlots[BodyPart.Hand1];
    // Ranged damage effects apply only when the first hand slot holds a ranged weapon, thrown
    // damage included. Example: two +0.1 effects multiply by 1.2.
    if (equipment != null && equipment is RangedWeapon)
    {
	    float armorEffectDamageRate = 0;
	    List<Component> armorEffectRangedDamages = this.getEffectsInEquipments<ArmorEffectRangedDamage>();
	    foreach (Component armorEffect in armorEffectRangedDamages)
	    {
		    armorEffectDamageRate += (armorEffect as ArmorEffectRangedDamage).DeltaRate;
	    }
	    
	    return points * (1 + armorEffectDamageRate);
    }

    return points;
	}

	private float calcDamageCriticalChance()
	{
		// Percent chance: 3 + effect points of critical / 10.2 × 30, plus the weapon's critical.
		// Example: critical 14 (1 point) gives about 5.94, and critical 21 (4 points) about 14.76.
		float chanceToCriticalDamage = 3f + getStatisticEffectPointsZombieHero(getCritical()) / 10.2f * 30f;
		Equipment equipmentInHand1 = wearingSlots[BodyPart.Hand1];
		if (equipmentInHand1)
		{
			Weapon weapon = (equipmentInHand1 as Weapon);
			chanceToCriticalDamage += weapon.getCritical();
		}
		
		return chanceToCriticalDamage;
	}
	
	public override void calcDamage(Damage damage)
	{
		float weaponDamage = calcWeaponDamage();
		// The weapon damage already includes its trait. The attack bonus, ranged armor effects and
		// a 1.5× critical follow, then rounding.
		float defaultPoint = weaponDamage + getAttackBonus();
		defaultPoint = calcDamageArmorEffects(defaultPoint);
		
		float chanceToCriticalDamage = calcDamageCriticalChance();
		float criticalRate = 1.5f;
		
		if (RandomExt.Float(0f, 100f) < chanceToCriticalDamage)
		{
			defaultPoint = defaultPoint * criticalRate;
			damage.critical = true;
		}

		damage.points = Mathf.RoundToInt(defaultPoint);
	}
	
	public override int getViewDistance()
	{
		int d = base.getViewDistance();
		// Flammable floor cells cut sight by LightAbsorbFloorStrength, and the trait adds or
		// removes 1; the result stays within 1 to 16.
		if (world.getLevel().map[pos].flamable) d -= Design.LightAbsorbFloorStrength;
		
		d = Mathf.RoundToInt( TraitModifier(Traits.ViewDistance, d) );
		d = Mathf.Clamp( d, 1, 16 );
		
		return d;
	}
	
	public override int getArmorClass()
	{
		int armorClass = base.getArmorClass();
		// The trait adds or removes 2, the result is floored at 0, then the form AC rate scales
		// it. Example: base 4 with the strong trait is 6; in zombie form 6 × 1.3 = 7.8, so 8.
		armorClass = Mathf.RoundToInt(this.TraitModifier(Traits.AC, armorClass));
		if(armorClass<0)
		{
			armorClass = 0;
		}
		return Mathf.RoundToInt(armorClass * formACRate);
	}
	
    public int getMight()
    {
			// Percentage deltas add to a factor of 1, and flat deltas are added last. Example:
			// MIGHT 17, zombie rate 1.4, +10% and +2: 17 × 1.4 × 1.1 + 2 = 28.18, so 28.
			float deltaRateMight = 1;
			float deltaMight = 0;
		
			List<Component> armorEffectMightList = this.getEffectsInEquipments<ArmorEffectMight>();
			foreach (Component armorEffect in armorEffectMightList)
			{
				deltaRateMight += (armorEffect as ArmorEffectMight).DeltaMightPercentage;
				deltaMight += (armorEffect as ArmorEffectMight).DeltaMight;
			}

			return Mathf.RoundToInt(MIGHT * formMightRate * deltaRateMight + deltaMight);
    }
    
    public int getAccuracy()
    {
			// Same shape as getMight, for accuracy.
			float deltaAccuracy = 0;
			float deltaRateAccuracy = 1;
		
			List<Component> armorEffectAccuracyList = this.getEffectsInEquipments<ArmorEffectACC>();
			foreach (Component armorEffect in armorEffectAccuracyList)
			{
				deltaRateAccuracy += (armorEffect as ArmorEffectACC).DeltaACCPercentage;
				deltaAccuracy += (armorEffect as ArmorEffectACC).DeltaACC;
			}
			
			return Mathf.RoundToInt(ACCURACY * formAccuracyRate * deltaRateAccuracy + deltaAccuracy);
    }
    
    public int getCritical()
    {
			// Same shape as getMight, for critical.
			float deltaCritical = 0;
			float deltaRateCritical = 1;
		
			List<Component> armorEffectCriticalList = this.getEffectsInEquipments<ArmorEffectCRI>();
			foreach (Component armorEffect in armorEffectCriticalList)
			{
				deltaRateCritical += (armorEffect as ArmorEffectCRI).DeltaCRIPercentage;
				deltaCritical += (armorEffect as ArmorEffectCRI).DeltaCRI;
			}
			
			return Mathf.RoundToInt(CRITICAL * formCriticalRate * deltaRateCritical + deltaCritical);
    }
    
    public float getHPRestoreRate()
    {
    	// The zombie form's rate of -1 makes regeneration negative, which increaseInfectionByTime
    	// turns into damage.
    	float deltaRateHPRestore = 0;
		
			List<Component> armorEffectHPRestoreRateList = this.getEffectsInEquipments<ArmorEffectHPRestoreRate>();
			foreach (Component armorEffect in armorEffectHPRestoreRateList)
			{
				deltaRateHPRestore += (armorEffect as ArmorEffectHPRestoreRate).DeltaRate;
			}

			return hpRestoreRate * formHPRestoreRate + deltaRateHPRestore;
    }
    
    public float getInfectionRate(bool forIncreasing)
	{
		float deltaRateInfection = 0;
		
		List<Component> armorEffectInfectionRateList = this.getEffectsInEquipments<ArmorEffectInfectionRate>();
		foreach (Component armorEffect in armorEffectInfectionRateList)
		{
			float deltaRate = (armorEffect as ArmorEffectInfectionRate).DeltaRate;
			
			// Only helpful deltas count: when infection rises, only negative deltas slow it; when
			// it falls, only positive deltas speed it up.
			if (((forIncreasing && deltaRate < 0) || (!forIncreasing && deltaRate > 0)))
			{
				deltaRateInfection += deltaRate;
			}
		}
	    
		// The HumanInfection talent applies to rises outside zombie form.
		if ( forIncreasing && heroForm != HeroForm.Zombie )
			deltaRateInfection = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.HumanInfection, deltaRateInfection );
		
	    // The Infection trait shifts the delta by 0.1 in both directions. Example: a rise with one
	    // -0.2 effect, the talent leaving it as is, and the strong trait gives -0.3, so 10 points
	    // become 7.
	    deltaRateInfection = TraitModifier(Traits.Infection, deltaRateInfection);
	    
		return infectionRate + deltaRateInfection;
	}
	
	public int getLevel()
	{
			return this.LVL;
	}
	
  /// <summary>
  /// A pending cell choice, set by prepareToSelectCell and used by the next handle call.
  /// </summary>
  private CellHandleType cellHandleType;
  private Item itemToHandle;
    
	public void prepareToSelectCell( Item item, CellHandleType handleType )
	{
		itemToHandle = item;
		cellHandleType = handleType;
		// Any pending order is cancelled so the next click reaches the cell choice.
		interrupt ();
	}

    public void cancelSelectCell()
    {
        cellHandleType = CellHandleType.None;
    }

    public override float attackSpeed()
    {
        return base.attackSpeed() * formAttackSpeedRate;
    }
    
    public int getItemCost( string itemName )
    {
        ItemDesign designInfo = SingletonMonoBehaviour<Design>.Instance.getItemDesign( itemName ) ;
        // Design price adjusted by the ShopPrice talent and rounded.
        int        cost       = designInfo.cost;

        cost = Mathf.RoundToInt( SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.ShopPrice, cost ) );

        return cost;
    }
    
	public void addGold(int g, bool playSound = true)
	{
		// Gain is g × (goldGainRate + equipment deltas passed through the GoldDropAmount talent),
		// then the Gold trait. Example: g 10, rate 1, a +0.2 effect and the strong trait give 12 ×
		// 1.1 = 13.2, so 13 is added. The popup shows the raw g.
		float deltaGoldGainRate = 0.0f;
		
		List< Component > armorEffectGoldGainRateList = this.getEffectsInEquipments<ArmorEffectGoldGainRate>();
		foreach ( Component armorEffect in armorEffectGoldGainRateList )
		{
			deltaGoldGainRate += (armorEffect as ArmorEffectGoldGainRate).DeltaRate;
		}
		
		deltaGoldGainRate = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.GoldDropAmount, deltaGoldGainRate );
		
		float gain = g * (this.goldGainRate + deltaGoldGainRate);
    	gain = TraitModifier(Traits.Gold, gain);
    	gold += Mathf.RoundToInt( gain );
		
    	world.ui.updateGoldNum(gold);
    	if (playSound) SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Gold01");
		
    	world.effects.popEffectText(new Vector2(transform.position.x, transform.position.y + 0.16f), "+ " + g, Color.yellow);
	}

	private int getHealthyInfection()
	{
		return Mathf.RoundToInt(maxInfectionABS * InfectionHealthyPercentage);
	}
	
	private int getZombieInfection()
	{
		return Mathf.RoundToInt(maxInfectionABS * InfectionZombiePercentage);
	}
	
	public bool isHealthyInfection()
	{
		return this.infection < getHealthyInfection();
	}
	
	public bool isUnHealthyInfection()
	{
		return this.infection >= getHealthyInfection() && this.infection < getZombieInfection();
	}
	
	public bool isZombieInfection()
	{
		return this.infection >= getZombieInfection();
	}
	
	public override void eatAddHP(float hpRestoreRate)
	{
		// Food heals MaxHP × hpRestoreRate × a band multiplier: 0.1 healthy, 0.5 unhealthy, 1
		// zombie (talent-adjusted, at least 1 HP). The parameter hides the field of the same name.
		// Example: MaxHP 40 and rate 0.25 give 1, 5 or 10.
		float multiplier = 0.0f;
		float hpToAdd = 0f;
		if (isHealthyInfection())
		{
			multiplier = 0.1f;
			hpToAdd = MaxHP * hpRestoreRate * multiplier;
		}
		else if (isUnHealthyInfection())
		{
			multiplier = 0.5f;
			hpToAdd = MaxHP * hpRestoreRate * multiplier;
		}
		else if (isZombieInfection())
		{
			multiplier = 1f;
			multiplier = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.ZombieHPGainByEat, multiplier );
			hpToAdd = Mathf.Max( 1, MaxHP * hpRestoreRate * multiplier );
		}
		
		addHP(hpToAdd);
	}
	
	public override string addHPByEatBrain()
	{
		// Brains heal a fixed share of MaxHP per band: 5%, 25% or 45%, which is 2, 10 or 18 at
		// MaxHP 40. The method returns a translated reaction.
		string displayString = null;
		float multiplier = 0.0f;
		float hpToAdd = 0f;
		
		if (isHealthyInfection())
		{
			multiplier = 0.05f;
			displayString = Design.T("Disgusting~");
		}
		else if (isUnHealthyInfection())
		{
			multiplier = 0.25f;
			displayString = Design.T("Not bad"); 
		}
		else if(isZombieInfection())
		{
			multiplier = 0.45f;
			displayString = Design.T("Yummy!");
		}
		
		hpToAdd = MaxHP * multiplier;
		
		addHP(hpToAdd);
		
		return displayString;
	}
	
	public override void addHP(float amount)
	{
		base.addHP(amount);
		world.heroStaticsUI.updateStatistics(this);
	}
	
	public override bool damage(Damage dmg, BaseObject src)
	{
		// Only damage with a source is changed by the HumanAC or ZombieAC talent, chosen by
		// infection band rather than form. Sourceless damage, such as infection decay, skips it.
		if (src != null)
		{
			if (this.isZombieInfection())
			{
				dmg.points = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.ZombieAC, dmg.points );
			}
			else
			{
				dmg.points = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.HumanAC, dmg.points );
			}
		}
		
		bool result = base.damage(dmg, src);
		world.heroStaticsUI.updateStatistics(this);
		return result;
	}
	
	public override Buff addBuff(Buff.BuffType buffType)
	{
		var result = base.addBuff(buffType);
		world.heroStaticsUI.updateStatistics(this);
		return result;
	}
	
	public void itemChangeStatPoint(int stat, float points)
	{
		// stat index: 0 max HP, 1 might, 2 accuracy, 3 critical, 4 move speed rate (raw points,
		// logged as a percent), 5 AC. Other values change nothing but still log.
		int pointsInt = Mathf.RoundToInt(points);
		string statString = string.Empty;
		switch (stat)
		{
		case 0:
				this.setBaseMaxHP( this.maxHP + pointsInt );
			if (this.maxHP < 1)
			{
					// Max HP stays at least 1, and current HP is clamped between 2 and the new
					// maximum.
					this.setBaseMaxHP( 1 );
			}
				this.hp = Mathf.Clamp( this.hp, 2, MaxHP );
			statString = "max HP";
			this.charHUD.updateHPBar(this.hp, this.MaxHP, Camp, Camp, false);
			break;
		case 1:
			this.MIGHT += pointsInt;
			statString = "STR";
			break;
		case 2:
			this.ACCURACY += pointsInt;
			statString = "HIT";
			break;
		case 3:
			this.CRITICAL += pointsInt;
			statString = "CRI";
			break;
		case 4:
			this.baseMoveSpeedRate += points;
			statString = "SPD";
			break;
		case 5:
			this.AC += pointsInt;
			statString = "AC";
			break;
		}
			
		world.ui.updateHeroPortraitLvl( LVL );
			world.heroStaticsUI.updateStatistics(this);
		
		// Zero counts as a loss for the wording and sounds. Examples: stat 1 with points 2 logs "2
		// points"; stat 4 with points 0.1 logs "10%".
		string gainText = (points > 0) ? "gained" : "lost";
		string pointText = Mathf.Abs(pointsInt) + ((Mathf.Abs(pointsInt) == 1) ? " point" : " points");
		string percentText = Mathf.Abs(Mathf.RoundToInt(points * 100)) + "%";
		
		string effectStatText = (stat == 4) ? percentText : pointText;
		string logMessage = Design.T(this.displayName) + " " + Design.T(gainText) + " " + effectStatText + " " + Design.T("of") + " " + Design.T(statString) + " "  + Design.T("permanently") + ".";
		
		if (points > 0)
		{
			GLog.p(logMessage);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("level_up2");
		}
		else
		{
			GLog.n(logMessage);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("debuff");
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("human_unhealth");
		}
	}
    
    public int getExp()
    {
        return EXP;
    }

	public void addExp(int e)
	{
		float deltaExpGainRate = 0;
		
		List<Component> armorEffectExpGainRateList = this.getEffectsInEquipments<ArmorEffectExpGainRate>();
		foreach (Component armorEffect in armorEffectExpGainRateList)
		{
			deltaExpGainRate += (armorEffect as ArmorEffectExpGainRate).DeltaRate;
		}

		deltaExpGainRate = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.ExpGainRate, deltaExpGainRate );

		// Example: e 50, rate 1 and a +0.1 effect give 55 experience.
		int expGain = Mathf.RoundToInt(e * (this.expGainRate + deltaExpGainRate));
		EXP += expGain;

		int expToNextLevel = getExpToNextLevel();
    	// EXP is cumulative and not reduced on levelling. At most one level is gained per call,
    	// even if EXP passes several thresholds.
    	if (EXP >= expToNextLevel)
    	{
        	// level up
        	levelUp();
    	}
    	world.heroStaticsUI.updateStatistics(this);
	}

  	public int getExpToNextLevel()
  	{
		// With L = LVL + 1 the threshold is L × (L + 1) × 30: 180 at level 1, 360 at level 2, 600
		// at level 3.
		int L = LVL + 1;
    	return L * (L + 1) * 30;
  	}
    
    // 升级
	private void levelUp(bool speak = true)
	{
		// Gains use the new level. Example: reaching level 3 with hpLevelUpRate 1 adds 5 + 1 × 3 =
		// 8 max HP, since LVL / 2 is integer division. Might at rate 0.2 adds round(4 × 0.2) = 1,
		// and critical at 0.05 adds round(0.2) = 0. Current HP is not raised.
		LVL += 1;
        int points = LVL;
        unusedAttributePoints += points;
		
		maxHP += Mathf.RoundToInt( hpLevelUpRate * ( 5 + LVL / 2 * 3 ) );
        MIGHT += Mathf.RoundToInt((LVL + 1) * mightLevelUpRate );
        ACCURACY += Mathf.RoundToInt((LVL + 1) * accuracyLevelUpRate );
        CRITICAL += Mathf.RoundToInt((LVL + 1) * criticalLevelUpRate );

        updateHandDamageFormular();
		
			GLog.h (Design.T(displayName) + I2.Loc.ScriptLocalization.UpgradeToLevel + LVL);
		GLog.p (I2.Loc.ScriptLocalization.HeroUpgradeLog);
		
		world.effects.levelup(transform,dirFlippedX());
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("level_up2");
		
        world.ui.updateHeroPortraitLvl( LVL );
    	world.heroStaticsUI.updateStatistics(this);

		if (speak)
			world.effects.speak(transform, Design.T("I feel stronger"), true);
	}
    
    public void debugLevelUp()
    {
        this.levelUp(false);

			// The debug path also refills HP, which levelUp itself does not.
			this.hp = MaxHP;
			this.charHUD.updateHPBar(this.hp, this.MaxHP, Camp, Camp, false);
			world.heroStaticsUI.updateStatistics(this);
    }

    public void debugLevelDown()
    {
        if (LVL <= 1)
            return;

        LVL -= 1;
        var points = LVL;
        unusedAttributePoints -= points;

        // Removals use fixed rates of 0.4, 0.2 and 0.1 and an HP step of 5 + LVL / 2 × 5,
        // independent of the chosen level-up rates.
        maxHP -= 5 + LVL / 2 * 5;
        MIGHT -= Mathf.RoundToInt((LVL + 2) * 0.4f );
        ACCURACY -= Mathf.RoundToInt((LVL + 2) * 0.2f );
        CRITICAL -= Mathf.RoundToInt((LVL + 2) * 0.1f );

        updateHandDamageFormular();

        GLog.h(Design.T(displayName) + " down-graded to level " + LVL);

        world.effects.levelup(transform, dirFlippedX());

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Beep_GrenadeBombTimer1");

        world.ui.updateHeroPortraitLvl(LVL);
        world.heroStaticsUI.updateStatistics(this);
    }

	private float TraitModifier(Traits trait, float value)
	{
		// A trait the hero does not hold leaves the value unchanged. The first held trait applies
		// its strong effect and any other its weak one. Examples: view 6 becomes 7 (strong) or 5
		// (weak); gold 10 becomes 11 or 9.
		if(!this.traits.Contains(trait))
		{
			return value;
		}
		if(trait == this.traits[0])
		{
			switch (trait)
			{
			case Traits.AC:
				return value + 2f;
			case Traits.Gold:
				return value * 1.1f;
			case Traits.MeleeDamage:
				return value + 1f;
			case Traits.RangedDamage:
				return value + 1f;
			case Traits.HandDamage:
				return value + 1f;
			case Traits.ThrowingDamage:
				return value * 1.1f;
			case Traits.ViewDistance:
				return value + 1f;
			case Traits.Infection:
				// For Infection the value is the rate delta from getInfectionRate, so 0.1 is a
				// tenth of a base rate of 1.
				return value - 0.1f;
			case Traits.SkillCD:
				// For SkillCD the value passed is 1, and spendTime divides by the result.
				return value * 0.87f;
			}
			return value;
		}
		switch (trait)
		{
		case Traits.AC:
			return(value - 2f);
		case Traits.Gold:
			return(value * 0.9f);
		case Traits.MeleeDamage:
			return(value - 1f);
		case Traits.RangedDamage:
			return(value - 1f);
		case Traits.HandDamage:
			return(value - 1f);
		case Traits.ThrowingDamage:
			return(value * 0.9f);
		case Traits.ViewDistance:
			return(value - 1f);
		case Traits.Infection:
			return(value + 0.1f);
		case Traits.SkillCD:
			return(value * 1.15f);
		}
		return(value);
	}
	
	public string getTraitsDesc()
	{
		return getTraitsDesc( this.traits );
	}
	
	static string getTraitsDesc( List< Traits > traits )
	{
		// Fewer than two traits, as after the fixed setup or an old save, give an empty string.
		if ((traits == null) || (traits.Count < 2))
		{
			return string.Empty;
		}
		return (GLog.format(getTraitDesc(traits[0], true), GLog.TextStyle.Positive) + "\n" + GLog.format(getTraitDesc(traits[1], false), GLog.TextStyle.Negetive));
	}
	
	private static string getTraitDesc(Traits trait, bool strong)
	{
		// This text is written separately from the numbers in TraitModifier; changing one does not
		// change the other.
		if(strong)
		{
			switch (trait)
			{
			case Traits.AC:
				return Design.T("Armor Class") + " +2";
			case Traits.Gold:
				return Design.T("Cash Gain") + " +10%";
			case Traits.MeleeDamage:
				return Design.T("Melee Damage") + " +1";
			case Traits.RangedDamage:
				return Design.T("Ranged Damage") + " +1";
			case Traits.HandDamage:
				return Design.T("Hand to Hand Damage") + " +1";
			case Traits.ThrowingDamage:
				return Design.T("Throwing Damage") + " +10%";
			case Traits.ViewDistance:
				return Design.T("View Distance") + " +1";
			case Traits.Infection:
				return Design.T("Infection Speed") + " -10%";
			case Traits.SkillCD:
				return Design.T("Skill CD") + " -15%";
			}
			return "unknown trait";
		}
		switch (trait)
		{
		case Traits.AC:
			return Design.T("Armor Class") + " -2";
		case Traits.Gold:
			return Design.T("Cash Gain") + " -10%";
		case Traits.MeleeDamage:
			return Design.T("Melee Damage") + " -1";
		case Traits.RangedDamage:
			return Design.T("Ranged Damage") + " -1";
		case Traits.HandDamage:
			return Design.T("Hand to Hand Damage") + " -1";
		case Traits.ThrowingDamage:
			return Design.T("Throwing Damage") + " -10%";
		case Traits.ViewDistance:
			return Design.T("View Distance") + " -1";
		case Traits.Infection:
			return Design.T("Infection Speed") + " +10%";
		case Traits.SkillCD:
			return Design.T("Skill CD") + " +15%";
		}
		return "unknown trait";
	}
	
	private string getAvatarSprite_Face(HeroForm form, RandomAttributeRate accuracyRate)
	{
			// Builds a resource path from form and rate. Example: Human with a HIGH rate gives
			// "Zombie/npc/player/man_face_hi". Camouflage and Invalid add no form part.
			string sprite = "Zombie/npc/player/";
		
			switch (form) {
			case HeroForm.Human: 
					sprite += "man";
					break;
			case HeroForm.HybridZombie:
							sprite += "midman";
							break;
			case HeroForm.Zombie:
					sprite += "zombie";
					break;
			}
			
			sprite += "_face_";
		
		switch (accuracyRate)
		{
		case RandomAttributeRate.LOW:
			sprite += "low";
			break;
		case RandomAttributeRate.MIDDLE:
			sprite += "mid";
			break;
		case RandomAttributeRate.HIGH:
			sprite += "hi";
			break;
		}
			
			return sprite;
	}
	
	private string getAvatarSprite_Hair(HeroForm form, RandomAttributeRate criticalRate)
	{
			string sprite = "Zombie/npc/player/";
		
			switch (form) {
			case HeroForm.Human: 
					sprite += "man";
			break;
			case HeroForm.HybridZombie:
					sprite += "midman";
				break;
			case HeroForm.Zombie:
					sprite += "zombie";
			break;
		}
		
			sprite += "_hair_";
		
		switch (criticalRate)
		{
		case RandomAttributeRate.LOW:
			sprite += "low";
			break;
		case RandomAttributeRate.MIDDLE:
			sprite += "mid";
			break;
		case RandomAttributeRate.HIGH:
			sprite += "hi";
			break;
		}
		
			return sprite;
	}

	private string getAvatarSprite_Body(HeroForm form, RandomAttributeRate hpRate, RandomAttributeRate mightRate)
	{
			// Example: HybridZombie with HP LOW and might HIGH gives
			// "Zombie/npc/player/midman_body_hpLow_strHi".
			string sprite = "Zombie/npc/player/";
			
		switch (form) {
		case HeroForm.Human: 
			sprite += "man";
			break;
		case HeroForm.HybridZombie:
			sprite += "midman";
			break;
		case HeroForm.Zombie:
			sprite += "zombie";
			break;
		}
			
			sprite += "_body_";
		
		switch (hpRate)
		{
		case RandomAttributeRate.LOW:
			sprite += "hpLow";
			break;
		case RandomAttributeRate.MIDDLE:
			sprite += "hpMid";
			break;
		case RandomAttributeRate.HIGH:
			sprite += "hpHi";
			break;
		}

			sprite += "_";
		
		switch (mightRate)
		{
		case RandomAttributeRate.LOW:
			sprite += "strLow";
			break;
		case RandomAttributeRate.MIDDLE:
			sprite += "strMid";
			break;
		case RandomAttributeRate.HIGH:
			sprite += "strHi";
			break;
		}
		
			return sprite;
	}
	
	private void updateHeroAvatar()
	{
		// Body uses the HP and might rates. The Head slot gets the hair sprite from the critical
		// rate, and the Feet slot gets the face sprite from the accuracy rate.
		string bodySprite = getAvatarSprite_Body(heroForm, randomAttributeRate[(int)RandomAttribute.HP], randomAttributeRate[(int)RandomAttribute.MIGHT]);
		bodyPartSprites[BodyPart.Body].sprite = Resources.Load<Sprite>(bodySprite);

		string headSprite = getAvatarSprite_Hair(heroForm, randomAttributeRate[(int)RandomAttribute.CRITICAL]);
		bodyPartSprites[BodyPart.Head].sprite = Resources.Load<Sprite>(headSprite);

		string feetSprite = getAvatarSprite_Face(heroForm, randomAttributeRate[(int)RandomAttribute.ACCURACY]);
		bodyPartSprites[BodyPart.Feet].sprite = Resources.Load<Sprite>(feetSprite);
	}
	
	public void applyRandomAttributes( RandomInitAttributes randomAttributes )
	{
		// Fresh arrays, so the candidate's arrays are not shared with the hero.
		randomAttributeRate = new RandomAttributeRate[ (int)RandomAttribute.Count ];
		randomAttributeQuality = new RandomAttributeQuality[ (int)RandomAttribute.Count ];
		
		for ( int i = 0; i < randomAttributes.rate.Length; ++ i ) 
			setRandomAttribute( (RandomAttribute)i, randomAttributes.rate[ i ], randomAttributes.quality[ i ] );
		
		// Traits are copied into the hero's own list.
		this.traits.Clear();
		this.traits.AddRange( randomAttributes.traitsDefine ); 
		
		// setForm is re-run with the current form so sprites and form rates reflect the new ranks.
		setForm( heroForm );
	}

	public bool isStrongStrait( Traits trait )
	{
		if ( this.traits == null || this.traits.Count < 1  )
			return false;
		// Index 0 holds the strong trait.
		return this.traits[ 0 ] == trait;
	}

	public bool isWeekStrait( Traits trait )
	{
		if ( this.traits == null || this.traits.Count < 2  )
			return false;
		// Index 1 holds the weak trait.
		return this.traits[ 1 ] == trait;
	}
	
	private void setRandomAttribute( RandomAttribute type, RandomAttributeRate rate, RandomAttributeQuality quality )
	{
		Debug.Log( "setRandomAttribute:" + type + " rate:" + rate + " quality:" + quality );
		
		randomAttributeRate   [ (int)type ] = rate;
		randomAttributeQuality[ (int)type ] = quality;
		
		switch ( type ) {
		case RandomAttribute.HP:
			// HP sets both the current and the base maximum HP.
			int newHp = randomInitHP( rate, quality );
			this.hp = newHp;
			setBaseMaxHP( newHp );
			hpLevelUpRate = getHPLevelUpRate( rate, quality );
			break;
			
		case RandomAttribute.MIGHT:
			MIGHT     = randomInitMainAttribute( rate, quality );
			mightLevelUpRate = getMainAttributeLevelUpRate( rate, quality );
			break;
			
		case RandomAttribute.ACCURACY:
			ACCURACY  = randomInitMainAttribute( rate, quality );
			accuracyLevelUpRate = getMainAttributeLevelUpRate( rate, quality );
			break;
			
		case RandomAttribute.CRITICAL:
			CRITICAL  = randomInitMainAttribute( rate, quality );
			criticalLevelUpRate = getMainAttributeLevelUpRate( rate, quality );
			break;
			
		case RandomAttribute.SPEED:
			// Move and attack speed draw separate variations from the same rank, so with a random
			// quality they can differ.
			this.baseMoveSpeedRate   = randomInitSpeed( rate, quality );
			this.baseAttackSpeedRate = randomInitSpeed( rate, quality );
			break;
		}
	}
	
	public RandomInitAttributes[] generateRandomInitAttributes( int num = 3 )
	{
		// Each candidate is rolled independently, three by default.
		RandomInitAttributes[] result = new RandomInitAttributes[ num ];
		
		for ( int i = 0; i < num; ++ i ) 
			result[ i ] = new RandomInitAttributes();
		return result;
	}
	
	public RandomInitAttributes[] generateConstantInitAttributes()
	{
		RandomInitAttributes[] result = new RandomInitAttributes[ 1 ];
		result[ 0 ] = new RandomInitAttributes( true );
		return result;
	}
	
	public RandomAttributeRate[]     getRandomAttributesRate()     { return randomAttributeRate;    }
	
	public RandomAttributeQuality[]  getRandomAttributesQuality()  { return randomAttributeQuality; }
	 
	private float modifyAttributeByQuality( float value, RandomAttributeQuality quality )
	{
		// Normal, and any other value, goes through the float variation(0.05f) extension. Rare
		// adds 7–10% and Epic adds 12–15%. Example: an Epic HP of 50 gives 56 to 57.5, so 56 to 58
		// after rounding.
		switch ( quality ) {
		case RandomAttributeQuality.Normal: 
		default:
			return value.variation( 0.05f );
		
		case RandomAttributeQuality.Constant:
			return value;
			
		case RandomAttributeQuality.Rare:
			return value * ( 1f + RandomExt.Float( 0.07f, 0.10f ) );

		case RandomAttributeQuality.Epic:
			return value * ( 1f + RandomExt.Float( 0.12f, 0.15f ) );
		}
	}
	
	private int randomInitHP( RandomAttributeRate rate, RandomAttributeQuality quality )
	{
		// HP base by rank: 50 high, 30 middle, 20 low.
		if ( rate == RandomAttributeRate.HIGH )
			return Mathf.RoundToInt( modifyAttributeByQuality( 50f, quality ) );
		else if ( rate == RandomAttributeRate.LOW )
			return Mathf.RoundToInt( modifyAttributeByQuality( 20f, quality ) );	
		else
            return Mathf.RoundToInt( modifyAttributeByQuality( 30f, quality ) );
	}
	
	private int randomInitMainAttribute( RandomAttributeRate rate, RandomAttributeQuality quality )
	{
		// Main attribute base by rank: 17 high, 14 middle, 11 low.
		if ( rate == RandomAttributeRate.HIGH )
			return Mathf.RoundToInt( modifyAttributeByQuality( 17f, quality ) );
		else if ( rate == RandomAttributeRate.LOW )
			return Mathf.RoundToInt( modifyAttributeByQuality( 11f, quality ) );	
		else
			return Mathf.RoundToInt( modifyAttributeByQuality( 14f, quality ) );
	}
	
	private float randomInitSpeed( RandomAttributeRate rate, RandomAttributeQuality quality )
	{
		// Speed by rank: 1.25 high, 1 middle, 0.8 low; getHPLevelUpRate below uses the same
		// values.
		if ( rate == RandomAttributeRate.HIGH )
			return modifyAttributeByQuality( 1.25f, quality );
		else if ( rate == RandomAttributeRate.LOW )
			return modifyAttributeByQuality( 0.8f, quality );	
		else
			return modifyAttributeByQuality( 1f,  quality );
	}
	
	private float getHPLevelUpRate( RandomAttributeRate rate, RandomAttributeQuality quality )
	{
		if ( rate == RandomAttributeRate.HIGH )
			return modifyAttributeByQuality( 1.25f, quality );
		else if ( rate == RandomAttributeRate.LOW )
			return modifyAttributeByQuality( 0.8f, quality );	
		else
			return modifyAttributeByQuality( 1f,  quality );
	}
	
	private float getMainAttributeLevelUpRate( RandomAttributeRate rate, RandomAttributeQuality quality )
	{
		// Level-up rates ignore quality: 0.2, 0.1 or 0.05 by rank.
		if ( rate == RandomAttributeRate.HIGH )
			return 0.2f;
		else if ( rate == RandomAttributeRate.LOW )
			return 0.05f;	
		else
			return 0.1f;
	}
	
	public void debugCooldownAllSkills()
	{
		foreach (var skill in skillList)
		{
		    // Advances every skill's cooldown by a very large amount, then spends one TICK and
		    // ends the turn.
		    skill.cooldown(99999*1000);
		}
		spendTime(Design.TICK);
		endMyTurn();
		
	}
	
	private void increaseInfectionByTime(int time)
	{
		// Infection grows 0.01 per 1000 time units in the base and 0.5 elsewhere, before
		// getInfectionRate. Example: 2000 units outside add 1 × rate.
		float inInfectedArea = world.isInBase() ? 0.01f : 0.5f;
		
			this.changeInfection(inInfectedArea * time / 1000f);
		
	    // Regeneration is paid only in chunks of at least TIME_TO_APPLY_INFECTION, covering the
	    // whole gap since the last chunk.
	    if ((this.myTime - this.lastInfectApplyTime) >= Design.TIME_TO_APPLY_INFECTION)
	    {
	        // Example: MaxHP 40, restore 0.01 and a gap of 2000 give a healthy human 0.8 HP. In
	        // zombie form the rate is -0.01 before talents, so addHp is -0.8 and the damage about
	        // 0.27. Other forms get neither, but the timestamp still moves.
	        float addHp = this.MaxHP * this.getHPRestoreRate() * (this.myTime - this.lastInfectApplyTime) / 1000;
	        if (heroForm == HeroForm.Zombie)
	        {
	            float damage = -addHp * 0.3333f;
	        		this.damage(new Damage(damage, false, Damage.DamageType.Infection), null);
	            
	            if (this.hp <= 0) GLog.n(string.Format (I2.Loc.ScriptLocalization.KillByInfection, Design.T(this.displayName)));
	        }
	        else if (heroForm == HeroForm.Human)
	        {
	            if (this.isHealthyInfection()) 
	            {
	                this.addHP(addHp);
	            }
	        }
	        this.lastInfectApplyTime = this.myTime;
	    }
	}
	
	public bool changeInfection( float amount )
	{
		// A zero amount changes nothing and returns false.
		if (amount==0) return false;
		
		float inf = this.infection;
		
		// The rate follows the direction of the change, and the result is clamped to 0 to
		// maxInfectionABS. Example: 40 plus 15 at rate 1 gives 55.
		this.infection += this.getInfectionRate( amount > 0 ) * amount;
        this.infection = Mathf.Clamp(this.infection, 0f, maxInfectionABS);

        // Only changes above 5 points show a popup and a log line; the amount shown is the clamped
        // change, such as "+15%".
        if (Mathf.Abs( inf - this.infection ) > 5)
        {
            world.effects.popEffectText( new Vector2(transform.position.x, transform.position.y + 0.16f), ""+Mathf.RoundToInt (infection-inf).ToString("+#;-#;0")+"%", inf > this.infection ? new Color( 0.17f, 0.58f, 0.9f, 1f) : new Color( 1f, 0, 1f, 1f));
            GLog.i(((inf > this.infection) ? I2.Loc.ScriptLocalization.YourInfectionDecreased : I2.Loc.ScriptLocalization.YourInfectionIncreased) + Mathf.RoundToInt( Mathf.Abs( inf - this.infection ) ) + "%");
        }
        updateEnegyBar();
		// Returns whether the form changed; for example, 40 to 55 at max 100 goes from healthy to
		// unhealthy and returns true.
		bool updateForm = updateHeroForm();
		
        world.ui.updateInfection( this.infection, maxInfectionABS );
    	world.heroStaticsUI.updateStatistics(this);
		return updateForm;
	}

    public float Infection()
    {
        return this.infection;
    }
    
    public float InfectionPercentage()
    {
        return this.infection / maxInfectionABS;
    }
    
    public float HpPercentage()
    {
        return this.HP / (float)this.MaxHP;
    }
    
    public float chanceToDropExtraGoldWhenKill()
    {
        float chance = 0f;
        
		// Sum of equipment chances, then the GoldDropRate talent; no talent applies to the item
		// chance below.
		var armorEffectExtraGolds = this.getEffectsInEquipments<ArmorEffectExtraGoldDrop>();
		foreach (var effect in armorEffectExtraGolds)
		{
			chance += (effect as ArmorEffectExtraGoldDrop).Chance;
		}

		chance = SingletonPersistMonoBehaviour<GameRunData>.Instance.ModifyAttribute( TalentType.GoldDropRate, chance );

		return chance;
    }

    public float chanceToDropExtraItemWhenKill()
    {
        float chance = 0f;

		var armorEffectExtraItems = this.getEffectsInEquipments<ArmorEffectExtraItemDrop>();
		foreach (var effect in armorEffectExtraItems)
		{
			chance += (effect as ArmorEffectExtraItemDrop).Chance;
		}
        
		return chance;
    }
    
    public override bool changeEquipment( Equipment equipment, bool isFromBag )
    {
      // Cancels any pending order before gear changes.
      interrupt();   
        bool b = base.changeEquipment( equipment, isFromBag  );
        world.heroStaticsUI.updateStatistics(this);
        return b;
    }

    public override bool takeOffEquipment(Equipment equipment)
    {
        interrupt();
        bool b = base.takeOffEquipment(equipment);
        world.heroStaticsUI.updateStatistics(this);
        return b;
    }
    
    private bool updateHeroForm()
    {
    		// While disguised, the real form is not updated. The disguise sprite and tint are set
    		// only when the form is not yet Camouflage or the sprite name differs, and false is
    		// returned.
    		if (camouflageTicker > 0)
    		{
	    		string spriteName = fakeCamp == Camp.Zombie ? "monster_01" : "human_01";
	    		if (heroForm != HeroForm.Camouflage || spriteName != charSpriteRenderer.sprite.name)
	    		{
	    			heroForm = HeroForm.Camouflage;
    			
	    			string name = fakeCamp == Camp.Zombie ? "zombie" : "human";
	    			charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/" + spriteName);
							charSpriteRenderer.color = new Color(0.5f, 0.5f, 1f);
			    		GLog.p(string.Format(I2.Loc.ScriptLocalization.LogMakeup, Design.T(this.displayName), Design.T(name)));
			    		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("Squish_ZombieEmerge2");
	    		}
	    		return false;
    		}

		HeroForm oldForm = heroForm;
		bool isFormChanged = false;
		
        // Outside a disguise the form follows the infection band. Each branch runs only when the
        // current form differs, so repeated calls do nothing. After takeOffCamouflage the form is
        // Invalid, which differs from every band and forces setForm.
        if (this.isHealthyInfection() && heroForm != HeroForm.Human)
        {
            this.setForm(HeroForm.Human);
            world.effects.turnFormToHumanEffect(transform);
            GLog.c(string.Format(I2.Loc.ScriptLocalization.TurnBackToHuman, Design.T(this.displayName)));
            
            // The relief sound and speech are skipped when the previous form was Invalid or
            // Camouflage.
            if ( oldForm != HeroForm.Invalid && oldForm != HeroForm.Camouflage )
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_relief");
                // Speech keys carry a random numeric suffix from RandomExt.Int.
                world.effects.speak(transform, Design.T("TurnBackToHumanSpeech" + RandomExt.Int(5)), true);
            }
			isFormChanged = true;
        }
		else if(this.isUnHealthyInfection() && heroForm != HeroForm.HybridZombie)
		{
			this.setForm(HeroForm.HybridZombie);
			if (oldForm == HeroForm.Human)
			{
				world.effects.turnFormEffect(transform);
				world.effects.speak(transform, Design.T ("HumanToUnhealthySpeech" + RandomExt.Int(10)), true);
			}
			else
			{
				world.effects.turnFormToHumanEffect(transform);
				world.effects.speak(transform, Design.T ("ZombieToUnhealthySpeech" + RandomExt.Int(5) ), true );
			}
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("human_unhealth");
			isFormChanged = true;
		}
		else if(this.isZombieInfection() && heroForm != HeroForm.Zombie)
		{
			setForm(HeroForm.Zombie);
			world.effects.turnFormEffect(transform);
			
			var logNew = I2.Loc.ScriptLocalization.LogHeroToZombie.Replace("{NAME}",Design.T(this.displayName));
			GLog.h( logNew );

			GLog.i(I2.Loc.ScriptLocalization.LogUseAntiserumTo);
			
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("human_zombie");
			world.effects.speak(transform, Design.T ("TurnToZombieSpeech" + RandomExt.Int(9)), true);
			isFormChanged = true;
		}
		
		// Resets the disguise tint.
		charSpriteRenderer.color = Color.white;
		
		return isFormChanged;
    }
    
    public override void setCamp(Camp newCamp)
    {
        base.setCamp(newCamp);
        // The world is told of every camp change, including those made by setForm.
        world.onHeroCampChanged(newCamp);
    }
    
    private void setForm( HeroForm form )
    {
        heroForm = form;
		// Human and HybridZombie share multipliers of 1 and the human camp; only the sprite
		// differs. Zombie switches camp, raises might, critical and AC, lowers accuracy and speed,
		// and sets the restore rate to -1. Other forms keep the current camp and multipliers.
		switch (form)
		{
		case HeroForm.HybridZombie:
		case HeroForm.Human:
			string spriteName = form == HeroForm.HybridZombie ? "hero_04" : "hero_01";
			charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/" + spriteName);
			this.setCamp(Camp.Human);
			this.formMightRate = 1f;
			this.formAccuracyRate = 1f;
			this.formCriticalRate = 1f;
			this.formACRate = 1f;
			this.formMoveSpeedRate = 1f;
			this.formAttackSpeedRate = 1f;
			this.formHPRestoreRate = 1f;
			world.ui.showHumanFormUI();
			break;
		case HeroForm.Zombie:
			charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/hero_03");
			this.setCamp(Camp.Zombie);
			this.formMightRate = 1.4f;
			this.formAccuracyRate = 0.6f;
			this.formCriticalRate = 1.4f;
			this.formACRate = 1.3f;
			this.formMoveSpeedRate = 0.6f;
			this.formAttackSpeedRate = 0.6f;
			this.formHPRestoreRate = -1f;
			world.ui.showZombieFormUI();
			break;
		}
		// Talents are applied after the base multipliers, then the avatar and UI follow.
		this.formAttributesModifyByTalents (this.heroForm);
		this.updateHeroAvatar();
        world.ui.onHeroFormChanged(this);
    }
		
		public void SetToBornState() {
			charSpriteRenderer.sprite = SpriteMgr.I.getSprite("Zombie/npc/hero_05");
			charHUD.hideHPBar ();
		}
		
		private void formAttributesModifyByTalents(HeroForm form)
		{
			var talent = SingletonPersistMonoBehaviour<GameRunData>.Instance;
			
			// The same speed talent scales both move and attack speed; the AC rate is not changed
			// here.
			if ( form == HeroForm.Zombie )
			{
				formMightRate             = talent.ModifyAttribute( TalentType.ZombieMight, formMightRate );
				formAccuracyRate          = talent.ModifyAttribute( TalentType.ZombieAccuracy, formAccuracyRate );
				formCriticalRate          = talent.ModifyAttribute( TalentType.ZombieCritical, formCriticalRate );
				formMoveSpeedRate         = talent.ModifyAttribute( TalentType.ZombieSpeed, formMoveSpeedRate );
				formAttackSpeedRate       = talent.ModifyAttribute( TalentType.ZombieSpeed, formAttackSpeedRate );
				formHPRestoreRate         = talent.ModifyAttribute( TalentType.ZombieHPRestore, formHPRestoreRate );
			}
			else
			{
				formMightRate             = talent.ModifyAttribute( TalentType.HumanMight, formMightRate );
				formAccuracyRate          = talent.ModifyAttribute( TalentType.HumanAccuracy, formAccuracyRate );
				formCriticalRate          = talent.ModifyAttribute( TalentType.HumanCritical, formCriticalRate );
				formMoveSpeedRate         = talent.ModifyAttribute( TalentType.HumanSpeed, formMoveSpeedRate );
				formAttackSpeedRate       = talent.ModifyAttribute( TalentType.HumanSpeed, formAttackSpeedRate );
				formHPRestoreRate         = talent.ModifyAttribute( TalentType.HumanHPRestore, formHPRestoreRate );
			}
		}
		
		public void putOnCamouflage(Camp camouflageCamp, int duration)
		{
			// Duration is in time units and is counted down in spendTime. The first-hand sprite is
			// hidden.
			camouflageTicker = duration;
			fakeCamp = camouflageCamp;
			updateHeroForm();
			
			if (equipSprites.ContainsKey(BodyPart.Hand1))
			{
				SpriteRenderer sr = equipSprites[BodyPart.Hand1];
				sr.sprite = null;
			}

			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("Squish_ZombieEmerge2");
		}
		
		private void takeOffCamouflage()
		{
			// -1 ends the disguise, and Invalid makes updateHeroForm apply the band's form again.
			camouflageTicker = -1;
			heroForm = HeroForm.Invalid;
			updateHeroForm();
			
			if (equipSprites.ContainsKey(BodyPart.Hand1))
			{
				SpriteRenderer sr = equipSprites[BodyPart.Hand1];
				// The weapon sprite is reloaded from its equipped sprite name.
				if (wearingSlots[BodyPart.Hand1] != null)
				{
					string spriteName = wearingSlots[BodyPart.Hand1].getEquippedSpriteName();
					sr.sprite = Resources.Load<Sprite>(spriteName);
				}
			}

			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("Squish_ZombieEmerge2");
		}
    
   		public override void spendTime(int time)
		{
			// Order: base time, disguise countdown (which may end it), skill cooldowns, UI,
			// infection and regeneration, run time. Example: a disguise with 1500 left drops to
			// -500 after two spends of 1000 and is removed.
			base.spendTime(time);
			if (camouflageTicker>0)
			{
				camouflageTicker -= time;
				if (camouflageTicker <= 0)
				{
					takeOffCamouflage();
				}
			}
			
			// The SkillCD trait scales the cooldown, so the spent time counts divided by its factor;
			// for example, 1000 becomes 1149 with the strong trait (Skill CD -15%).
			int skillCdTime = Mathf.RoundToInt(time / TraitModifier(Traits.SkillCD, 1f));
			foreach (Skill skill in this.skillList)
			{
			    skill.cooldown(skillCdTime);
			}
			
    		this.world.ui.updateSkillButtons(this.skillList);

        this.increaseInfectionByTime(time);
    		
			this.totalTimeIngame += time;
		}
    
    public bool spendGold( int g, bool showLog = true )
    {
    	// Not enough gold returns false and changes nothing.
    	if (this.gold < g)
    	{
        	return false;
    	}
    	gold -= g;
    	world.ui.updateGoldNum(gold);
    	world.effects.popEffectText(new Vector2(this.transform.position.x, this.transform.position.y + 0.16f), "-" + g, Color.red);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE( "buy" );

		if (showLog)
		{
			GLog.i(String.Format(I2.Loc.ScriptLocalization.YouSpent, g));
		}
    	  
    	return true;
    }
    
    private void enableUI()
    {
    }
    
    private void disableUI()
    {
    }
    
    public float getStatisticEffectPointsZombieHero(float statistic)
    {
        // The stat is rounded first, so 13.6 counts as 14.
        return getStatisticEffectPointsMightAndMagic(Mathf.RoundToInt(statistic));
    }

    /// <summary>
    /// Maps a raw stat to effect points in bands. For 0 to 21 it gives stat/2−6, and any result
    /// below 1 becomes 1, so 14 gives 1 and 21 gives 4. Stat 25 gives 5, 40 gives 8, 50 gives 9 and
    /// 300 gives 19.
    /// </summary>
    public int getStatisticEffectPointsMightAndMagic(int statistic)
    {
			if (statistic <= 21)
			{
					// Integer division: 16 gives 2 and 20 gives 4, and any stat up to 15 gives 1.
					var value = statistic / 2 - 6;
					if(value < 1)
					{
							value = 1;
					}
					return value;
			}
			else if (statistic > 21 && statistic < 25)
			{
					return 4;
			}
			else if (statistic >= 25 && statistic <= 40)
			{
					// Integer division: 29 gives 5, 30 gives 6.
					return statistic / 5;
			}
			else if (statistic > 40 && statistic < 50)
			{
					return 8;
			}
			else if (statistic >= 50 && statistic <= 300)
			{
					// Example: 100 gives 11.
					return statistic / 25 + 7;
			}
			else if (statistic > 300 && statistic < 350)
			{
					return 19;
			}
			else if (statistic >= 350 && statistic < 400)
			{
				return 20;
			}
			else if (statistic > 400 && statistic <= 500)
			{
				return 25;
			}
			else
			{
				return 30;
			}
    }
    
    
    
		
		public override void save( ES2Writer writer )
		{
			// Field order here must match load exactly, with the base data first.
			base.save( writer );
			
			writer.Write( MIGHT );
			writer.Write( ACCURACY );
			writer.Write( CRITICAL );

			writer.Write( hpLevelUpRate );
			writer.Write( mightLevelUpRate );
			writer.Write( accuracyLevelUpRate );
			writer.Write( criticalLevelUpRate );

			writer.Write( randomAttributeRate );
			writer.Write( randomAttributeQuality );
			
			writer.Write( traits );
			
			writer.Write( hpRestoreRate );
			writer.Write( infectionRate );
			writer.Write( goldGainRate );
			writer.Write( expGainRate  );
			
			writer.Write( unusedAttributePoints );
			
			writer.Write( infection );
			writer.Write( maxInfectionABS );
			
			writer.Write( lastInfectApplyTime );
			writer.Write( gold );
			
			writer.Write( camouflageTicker );
			writer.Write( fakeCamp );

			writer.Write( totalTimeIngame );
			writer.Write( peopleSaved );
			writer.Write( zombiesCreated );
			writer.Write( enemiesKilled );
		}
		
		public override void load( ES2Reader reader )
		{
			base.load( reader );
			
			MIGHT    = reader.Read< int >();
			ACCURACY = reader.Read< int >();
			CRITICAL = reader.Read< int >();
			
			// Saves before version 4 lack the level-up rates, the attribute arrays and traits, so
			// defaults are rebuilt. The level-up rates come from the fixed setup (HP 1, might 0.2,
			// accuracy 0.1, critical 0.05). Every rate is MIDDLE with Constant quality, and there
			// are no traits.
			if ( GameRunData.LoadingDataVer >= 4 ) {
				hpLevelUpRate       = reader.Read< float >();
				mightLevelUpRate    = reader.Read< float >();
				accuracyLevelUpRate = reader.Read< float >();
				criticalLevelUpRate = reader.Read< float >();

				randomAttributeRate    = reader.ReadArray< RandomAttributeRate >();
				randomAttributeQuality = reader.ReadArray< RandomAttributeQuality >();

				traits = reader.ReadList< Traits >();
			}
			else {
				hpLevelUpRate       = getHPLevelUpRate     ( RandomAttributeRate.MIDDLE, RandomAttributeQuality.Constant );
				mightLevelUpRate    = getMainAttributeLevelUpRate( RandomAttributeRate.HIGH, RandomAttributeQuality.Constant );
				accuracyLevelUpRate = getMainAttributeLevelUpRate( RandomAttributeRate.MIDDLE, RandomAttributeQuality.Constant );
				criticalLevelUpRate = getMainAttributeLevelUpRate( RandomAttributeRate.LOW, RandomAttributeQuality.Constant );

				randomAttributeRate    = new RandomAttributeRate[ (int)RandomAttribute.Count ];
				randomAttributeQuality = new RandomAttributeQuality[ (int)RandomAttribute.Count ];
				
				for ( int i = 0; i < randomAttributeRate.Length; ++ i ) {
					randomAttributeRate   [ i ] = RandomAttributeRate.MIDDLE;
					randomAttributeQuality[ i ] = RandomAttributeQuality.Constant;
				}
				
				traits = new List< Traits >();
			}
			
			hpRestoreRate = reader.Read< float >();
			infectionRate = reader.Read< float >();
			goldGainRate = reader.Read< float >();
			expGainRate  = reader.Read< float >();

			unusedAttributePoints = reader.Read< int  >();
			
			infection = reader.Read< float >();
			maxInfectionABS = reader.Read< float >();
			
			lastInfectApplyTime = reader.Read< int >();
			gold = reader.Read< int >();
			
			camouflageTicker = reader.Read< int >();
			fakeCamp = reader.Read< Camp >();
			
			totalTimeIngame = reader.Read< int >();
			peopleSaved     = reader.Read< int >();
			zombiesCreated  = reader.Read< int >();
			enemiesKilled   = reader.Read< int >();

			// heroForm is not saved; updateHeroForm derives it from the loaded infection and
			// disguise time, and then the UI is refreshed.
			updateEnegyBar();
			updateHeroForm();
			world.ui.updateInfection( infection, maxInfectionABS );
			
			world.updateHeroBagSlots();
			world.heroStaticsUI.updateStatistics(this);
			
			world.ui.updateGoldNum(gold);
            world.ui.updateKeysText(getKeysNum());
            world.ui.updateSkillButtons( skillList );
		}
}
