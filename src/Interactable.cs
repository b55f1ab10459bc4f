using UnityEngine;

//This is the base class for any component that can be interacted with by a BaseObject
public class Interactable : MonoBehaviour, IComponentSaver
{
    public delegate bool OnInteractDelegate(BaseObject src);

	// Interaction Event
    //The event provides the BaseObject that initiated the interaction as an argument in the function
    /// <summary>
    /// 交互事件。有返回值的表示正在进行某个交互，返回true结束。无返回值表示监听而已。暂未利用
    /// </summary>
    public event OnInteractDelegate OnInteract;
    
	public virtual void Interact(BaseObject src)
    {
        if (OnInteract != null)
            OnInteract(src);
	}

    public virtual void save(ES2Writer writer)
    {
    }

    public virtual void load(ES2Reader reader)
    {
    }
}
