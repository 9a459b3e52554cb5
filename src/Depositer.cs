/*
 * Holds a count of money bunches that Create rolls and that DepositeOnce spends, one gold item
 * dropped around the object per call. It hooks the object's Damageable so that every remaining
 * bunch drops on death, before Damageable destroys the object. The count is the only saved state.
 */
using UnityEngine;

public class Depositer : MonoBehaviour,IComponentSaver {

    BaseObject baseObject;

    protected int moneyBunchNumer;

    void Start()
    {
        // Set in Start, so DepositeOnce must not run before Start.
        baseObject = GetComponent<BaseObject>();

        Damageable damageable = GetComponent<Damageable>();
        if(damageable)
        {
            damageable.WillDie += DepositeAll;
        }
    }

    public void Create()
    {
        // Until Create runs, the count stays at the int default of 0 and DepositeOnce returns
        // false.
        moneyBunchNumer = RandomExt.IntRange(2, 4);
    }

    public bool DepositeOnce(bool playSound = true)
    {
        if (moneyBunchNumer <= 0) return false;

        Gold g = baseObject.getWorld().createItemInCell(Design.GoldName,baseObject.getPos(),1) as Gold;
        g.setAmountType(null, (Gold.AmountType)RandomExt.IntRange(1, 2));
        g.dropAround(baseObject.getPos());

        if(playSound)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("CashRegister");
        }

        moneyBunchNumer -= 1;

        return true;
    }

    public void DepositeAll()
    {
        while(moneyBunchNumer > 0)
        {
            DepositeOnce(false);
        }
    }

    public void save(ES2Writer writer)
    {
        writer.Write<int>(moneyBunchNumer);
    }

    public void load(ES2Reader reader)
    {
        moneyBunchNumer = reader.Read<int>();
    }
}
