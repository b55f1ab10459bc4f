/*
 * Spike trap that only sets its name to "Spikes". Every other override just calls Trap, so it
 * takes turns like the base trap and does nothing on interaction or stepping.
 */
using UnityEngine;

public class TrapSpikes : Trap{

    public TrapSpikes()
        : base()
    {

    }
    protected override void Awake()
    {
        base.Awake();

        // Runs after base.Awake, so it replaces the "noname trap" name that Trap sets.
        this.name = "Spikes";
        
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

    public override void interactWith(Actor actor)
    {
        base.interactWith(actor);

    }


    public override void stepOnByChar(Character ch)
    {
        base.stepOnByChar(ch);

    }



    public override bool doTurn()
    {
        bool result = base.doTurn();
        if (!result)
        {
            return false;
        }

        return result;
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
