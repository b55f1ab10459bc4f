/// <summary>
/// Base skill with a cooldown counted in integer time units. cast starts the timer at
/// coolDownDuration and cooldown subtracts elapsed time from it. save and load persist only the
/// remaining timer, so the duration must come from setup again.
/// </summary>
public class Skill
{
    public Character owner;
    public string displayName;

    public int castingTime = 1000;

    protected int coolDownDuration = 0;
    protected int coolDownTimer = 0;


    public virtual void setup(Character owner)
    {
        this.owner = owner;
        displayName = string.Empty;
    }

    protected void setDuration(int duration)
    {
        this.coolDownDuration = duration;
        // Resets the timer, so the skill is ready at once after setup.
        this.coolDownTimer = 0;
    }

    public void cooldown(int time)
    {
        // Time is subtracted only while the timer is positive, and the last step can overshoot
        // below zero. For example, 500 left minus 800 gives -300, which getCooldownPercentage
        // clamps to 0.
        if (coolDownTimer > 0) {
            coolDownTimer -= time;
        }
    }

    public virtual float getCooldownPercentage()
    {
        // Returns 1 right after cast, falling toward 0 as the timer runs down. If coolDownDuration
        // is 0, the timer is also 0, and 0/0 gives NaN, which the clamp below leaves unchanged.
        float ret = (float) coolDownTimer / (float) coolDownDuration;

        if (ret < 0f) {
            ret = 0f;
        }

        return ret;
    }

    public virtual void trigger()
    {
    }

    public virtual void cast()
    {
        coolDownTimer = coolDownDuration;
    }

    public virtual void save(ES2Writer writer)
    {
        writer.Write(this.coolDownTimer);
    }

    public virtual void load(ES2Reader reader)
    {
        this.coolDownTimer = reader.Read<int>();
    }
}
