/*
 * Keeps a static registry from ID strings to live objects, and lets a reference hold only an ID
 * that is resolved on demand, so it can be saved and reloaded as a plain string. Lookups return
 * null for an invalid, unregistered or wrong-type ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjRef
{
	public const string InvalidID = "0";
	static Dictionary<string, BaseObject> objDict = new Dictionary<string, BaseObject>();
	static public void Add(string id, BaseObject obj)
	{
		// Adding an ID that is already registered replaces the earlier object.
		objDict[id] = obj;
	}
	static public void ClearAllRefs(){
		objDict.Clear();
	}
	string ecsid = InvalidID;

	/// <summary>
	/// Only the type mismatch is logged; the other two misses return null silently.
	/// </summary>
	public static T FindObj<T>(string id) where T:BaseObject{
		if(!IsIdValid(id))
			return null;
		if (!objDict.ContainsKey(id))
			return null;
		if (!(objDict[id] is T)) {
			UnityEngine.Debug.Log ("Obj is not type " +typeof(T).Name+ " : " + id);
			return null;
		}
		return objDict[id] as T;
	}	
	public ObjRef()
	{
	}
	public ObjRef(BaseObject ch)
	{
		Set(ch);
	}
	public static bool IsIdValid(string id){
		return id!=InvalidID && id!=null && id!=string.Empty;
	}
	public string ID()
	{
		return ecsid;
	}
	public bool IdEquals(ObjRef r)
	{
		if (r==null)
			return false;
		return r.ecsid == this.ecsid;
	}
	public Character Ref()
	{
		return ObjRef.FindObj<Character> (ecsid);
	}
	public void setRef(Character ch){
		// A null character maps to InvalidID, so later Ref calls return null.
		ecsid = ch==null ? InvalidID : ch.ECSID;
	}
	public void Set(BaseObject ch)
	{
		ecsid = ch.ECSID;
	}
	public void Set(string id)
	{
		ecsid = id;
	}
	public void save(ES2Writer writer){
		writer.Write (ecsid);
	}
	public void load(ES2Reader reader){
		ecsid = reader.Read<string>();
	}
}
