/*
 * Base for trap objects: Awake names the object and looks up the World component, and doTurn
 * spends one R.TIME_UNIT and ends the trap's turn straight away. interactWith, stepOnByChar, save
 * and load add nothing to the base, which leaves behaviour to subclasses.
 */
using UnityEngine;

public class Trap : BaseObject{

    public Trap()
    {

    }
    protected override void Awake()
    {
        base.Awake();

        this.name = "noname trap";

        // GameObject.Find searches by name, so a GameObject named "World" with a World component
        // has to exist when the trap wakes.
        world = GameObject.Find("World").GetComponent<World>();
    }

	// Use this for initialization
    protected override void Start()
    {
        base.Start();
	}
	
	// Update is called once per frame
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

        return true;
    }

    public virtual void interactWith(Actor actor)
    {
        
    }

    public virtual void stepOnByChar(Character ch)
    {

    }

    public override bool doTurn()
    {
        bool result = base.doTurn();
        if (!result)
        {
            return false;
        }
        // Once the base check passes, the trap spends its time and ends its turn in the same call,
        // so it does not keep the turn open.
        spendTime(R.TIME_UNIT);
        endMyTurn();

        return result;
    }

    public virtual string getFullDesc()
    {
        return name + ", be careful.";
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);

    }
    public override void load(ES2Reader reader)
    {
        base.load(reader);
    }
}
