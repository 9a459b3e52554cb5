using UnityEngine;

public class Damageable : MonoBehaviour,IComponentSaver {

    public delegate void OnValueChangedDelegate(float _hp, float _maxHP);
    public event OnValueChangedDelegate OnValueChanged;

    public delegate void OnDamageDelegate(float _hp, float _maxHP);
    public event OnDamageDelegate OnDamaged;

    public delegate void OnDieDelegate();
    public event OnDieDelegate WillDie;

    float hp;

    [SerializeField]
    float maxHP;

    private void Awake()
    {
        // hp starts from the serialized maxHP. setMaxHP and load change it afterwards.
        hp = maxHP;
    }

    public void setMaxHP(int n)
    {
        // Lowering the max pulls hp down to match. Raising it leaves hp where it is, so there is
        // no free heal.
        maxHP = n;

        if(hp > n)
        {
            hp = n;
        }

        if(OnValueChanged != null)
        {
            OnValueChanged(hp, maxHP);
        }
    }

    //return die or not
    public bool Damage(Damage damage)
    {
        if(hp <= 0)
        {
            return false;
        }

        hp -= damage.points;

        if(OnValueChanged != null)
        {
            OnValueChanged(hp,maxHP);
        }

        if(OnDamaged != null)
        {
            OnDamaged(hp, maxHP);
        }

        // Death handling runs only after both change events, so listeners see the final hp first.
        // hp is not clamped, so it can go negative; a later hit on an already-dead object returns
        // false above.
        if(hp <= 0)
        {
            if(WillDie != null)
            {
                // WillDie fires before destroy() so subscribers such as Depositer can still read
                // this object's position and world.
                WillDie();
            }

            destroy();

            return true;
        }
        return false;
    }
    
    public void destroy()
    {
        // Unity destroys the object at the end of the frame, not right away, so the rest of this
        // call and the callers still run.
        GameObject.Destroy(gameObject);
    }

    public void load(ES2Reader reader)
    {
        // The read order must match save(): hp first, then maxHP.
        hp = reader.Read<float>();
        maxHP = reader.Read<float>();

        if( OnValueChanged != null)
        {
            OnValueChanged(hp,maxHP);
        }
    }

    public void save(ES2Writer writer)
    {
        writer.Write<float>(hp);
        writer.Write<float>(maxHP);
    }
}
