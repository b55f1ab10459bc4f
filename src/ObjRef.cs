/*
 * Refers to objects by string id, resolving it through a static id-to-object registry that Add
 * fills and ClearAllRefs empties. A reference stores only its id, so save and load persist just
 * that string. A lookup returns null when the id is "0", null or empty, unregistered, or
 * registered under another type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ObjRef {
	public const string InvalidID = "0";
	private string ecsid = InvalidID;

    static Dictionary<string, BaseObject> objDict = new Dictionary<string, BaseObject>();

	public ObjRef() { }
	public ObjRef(BaseObject ch) {
		Set(ch);
	}
	public static void Add(string id, BaseObject obj) {
		// Indexer assignment replaces any object already stored under the same id.
		objDict[id] = obj;
	}
	public static void ClearAllRefs()
    {
        objDict.Clear();
    }
	public string ID() {
		return ecsid;
	}
	public bool IdEquals(ObjRef r) {
		if (r==null)
			return false;
		return r.ecsid==this.ecsid;
	}
    public static T FindObj<T>(string id) where T:BaseObject{
		if (!IsIdValid(id))
			return null;
        if (!objDict.ContainsKey(id))
            return null;
		if (!(objDict[id] is T)) {
			Debug.Log("Obj is not type "+typeof(T).Name+" : "+id);
			return null;
		}
		return objDict[id] as T;
	}
	public static bool IsIdValid(string id) {
		return id!=InvalidID && id!=null && id!=string.Empty;
	}
	public Character Ref() {
		return FindObj<Character>(ecsid);
	}
	public void setRef(Character ch) {
		ecsid = ch==null?InvalidID:ch.ECSID;
	}
    public void Set(BaseObject ch) {
		ecsid = ch.ECSID;
	}
    public void Set(string id) {
		ecsid = id;
	}
	public void save(ES2Writer writer) {
		writer.Write(ecsid);
	}
	public void load(ES2Reader reader) {
		ecsid = reader.Read<string>();
	}
}
