/*
 * A grid game object that keeps an integer cell position registered with the scene's "World",
 * shows or hides itself by that cell's visibility, and persists itself with every child
 * IComponentSaver. Awake finds the world and the collision component, and Start gathers renderers
 * and sorts canvases into the map-mark HUD and the others. Moving goes through setPos, which
 * releases the old cell before occupying the new one. Save writes the ID, display name, position
 * and saver count, then each saver's type name followed by its own data, and load reads them back
 * in the same order.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class BaseObject : TurnBasedUnit {
    public string displayName;
    protected int pos;
    private ObjectCollision objCollision;
    protected World world;
    protected ActorDesign design;
    private Renderer[] renderers;

    protected MapMarkHUD mapMarkHUD;
    private List<Component> canvases = new List<Component>();
    private string ecsid = "0";
    protected string prefabName = string.Empty;

    public string ECSID {
        get { return ecsid; }
        // Each assignment registers this object in ObjRef under the new ID.
        set { ecsid = value; ObjRef.Add(ecsid, this); }
    }
    public ObjectCollision ObjCollision { get { return objCollision; } }
    public ActorDesign DesignData { get { return design; } }
    protected virtual void Awake() {
        world = GameObject.Find("World").GetComponent<World>();
        ObjectCollision[] objCollisions = GetComponentsInChildren<ObjectCollision>();

        // Only the first ObjectCollision found is used, and extras just log a warning. With none,
        // objCollision stays null.
        if (objCollisions.Length > 0) {
            objCollision = objCollisions[0];
            if (objCollisions.Length > 1) {
                Debug.LogWarning("Too many ObjectCollision components in object " + name);
            }
        }
    }

    public virtual void CreateID() {
        ECSID = Guid.NewGuid().ToString();
    }

    protected virtual void Start() {
        getRenderers();
        Component[] canvasComps = GetComponentsInChildren<Canvas>(true);

        // A canvas carrying a MapMarkHUD becomes the map mark, and the last one found wins. The
        // other canvases are hidden and shown along with the renderers.
        foreach (Component c in canvasComps) {
            MapMarkHUD comp = c.GetComponent<MapMarkHUD>();
            if (comp != null) {
                mapMarkHUD = comp;
            } else {
                canvases.Add(c);
            }
        }
    }

    public World getWorld() {
        return world;
    }

    private void getRenderers() {
        renderers = GetComponentsInChildren<Renderer>(true);
    }

    protected virtual void OnDestroy() {
        world.removeObjectByEvent(this);
    }

    public virtual bool Create(GameObject prefab = null) {
        // A new GUID is made on every call. The prefab name and GameObject name are set only when
        // a prefab is given.
        CreateID();
        if (prefab != null) {
            SetPrefabName(prefab.name);
            name = prefab.name;
        }
        return true;
    }

    public void SetPrefabName(string prefab_name) {
        prefabName = prefab_name;
    }

    public virtual bool initDesign(ActorDesign d) {
        design = d;
        name = d.name;
        displayName = name;
        return true;
    }
    public string getPrefabName() {
        return prefabName;
    }

    public int getPos() {
        return pos;
    }

    protected virtual void setPos(int position) {
        // Releasing before pos changes makes the world free the old cell, not the new one.
        world.objectReleaseCell(this);
        pos = position;
        world.objectOccupyCell(this);
    }

    public void setAndMoveToPos(int position) {
        setPos(position);
        transform.position = World.TileToWorldPos(position);
    }

    protected virtual void Update() { }

    public virtual void interact(Actor sourceActor) { }

    public void toggleVisibility() {
        // On an unseen cell the object hides, and its map mark shows only if the cell was visited.
        // On a visible cell the object shows and the mark hides.
        if (!world.Visible(pos)) {
            setVisibility(false);
            if (mapMarkHUD != null && world.getLevel().map[pos].visited) {
                mapMarkHUD.enabled = true;
            }
        } else {
            setVisibility(true);
            if (mapMarkHUD != null) {
                mapMarkHUD.enabled = false;
            }
        }
    }

    private void setVisibility(bool isEnabled) {
        // Renderers are fetched again each time, inactive ones included, so ones added since Start
        // are covered. Destroyed ones fail the check and are skipped.
        getRenderers();
        foreach (Renderer rend in renderers) {
            if (rend) {
                rend.enabled = isEnabled;
            }
        }

        if (canvases == null) { return; }
        foreach (Canvas canvas in canvases) {
            canvas.enabled = isEnabled;
        }
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(ecsid);
        writer.Write(displayName);
        writer.Write(pos);
        IComponentSaver[] compSavers = GetComponentsInChildren<IComponentSaver>();
        // The count comes first so that load knows how many type-name and data pairs to read.
        writer.Write(compSavers.Length);
        for (int i = 0; i < compSavers.Length; i++) {
            writer.Write(compSavers[i].GetType().AssemblyQualifiedName);
            compSavers[i].save(writer);
        }
    }

    public override void load(ES2Reader reader) {
        base.load(reader);
        // Reads must follow the order of save exactly, and setting ECSID through the property
        // registers the object again.
        ECSID = reader.Read<string>();
        displayName = reader.Read<string>();
        pos = reader.Read<int>();
        setAndMoveToPos(pos);
        int compCount = reader.Read<int>();
        for (int i = 0; i < compCount; i++) {
            string typeName = reader.Read<string>();
            // An existing child component of the saved type is reused. Otherwise one is added to
            // this GameObject, and it then reads its own data.
            Type type = Type.GetType(typeName);
            Component component = GetComponentInChildren(type);
            if (component == null) {
                component = gameObject.AddComponent(type);
            }
            (component as IComponentSaver).load(reader);
        }
    }
}
