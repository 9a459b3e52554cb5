/// <summary>
/// An object that, when killed, ends its turn and then destroys its GameObject, and after loading
/// moves again to its loaded cell.
/// </summary>
public class Actor : BaseObject {
    public virtual void die(BaseObject killer) {
        actorDie();
    }
    protected void actorDie() {
        endMyTurn();
        Destroy(gameObject);
    }
    public override void save(ES2Writer writer) {
        base.save(writer);
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        setAndMoveToPos(pos);
    }
}
