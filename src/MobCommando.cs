/*
 * Ranged boss that keeps its distance only while above 30% HP. At or below 10% HP it drops normal
 * hunting, closes to within explosion range and blows itself up once a fuse timer fills. The blast
 * hits a square around it and kills it. The timer advances one time unit per waiting turn and by
 * the move time per step. The timer is saved, so a reload resumes the countdown.
 */
using UnityEngine;
using DG.Tweening;

public class MobCommando : RangedMobBoss {
    public const int explosionRange = 2;
    public const float explosionDamageRate = 8;
    /// <summary>
    /// Five time units: for example five waiting turns, or steps whose move times add up to that.
    /// </summary>
    public const int timeToExplode = R.TIME_UNIT * 5;
    /// <summary>
    /// Grows only in the low-HP branch of aiHunting.
    /// </summary>
    int explosionTimer = 0;
    string[] speakContents = new string[] { 
        "Come on!", "Destroy!", "Perish!", 
        "Together!", "Together!"};
	// Use this for initialization
    protected override void Awake() {
        base.Awake();
    }
	protected override void Start () {
        base.Start();
	}

    protected override void Update()
    {
        base.Update();
    }
    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss commando", true);
    }

    protected override bool needToKeepDistance(Character enemy) {
        // Above 30% HP the base rule decides; at or below it, it never backs off.
        if (base.needToKeepDistance(enemy) && hp > 0.3f * MaxHP)
            return true;
        return false;
    }

    protected override bool aiHunting(bool enemyInFOV, bool justAlerted) {
        if (hp <= 0.1f * MaxHP) {
            // Shrinking the attack range makes canAttack hold only when the enemy is within blast
            // distance.
            attackRange = explosionRange;
            enemySeen = enemyInFOV;

            if (enemyInFOV) {
                targetPos = enemy.getPos();
            }
            // An attractive target overrides the enemy's position as the destination.
            if (attractiveTarget != null)
                targetPos = attractiveTarget.getPos();
            
            if (enemyInFOV && canAttack(enemy)) {
                // In range: explode when the fuse is full; otherwise shout, wait one time unit and
                // count it toward the fuse.
                if (explosionTimer >= timeToExplode) {
                    selfExplode();                    
                }
                else {
                    explosionTimer += R.TIME_UNIT;
                    speakBeforeExplode();
                    spendTime(R.TIME_UNIT);
                    endMyTurn();
                }
                return true;
            }
            // Steps also count toward the fuse, so it can explode in the middle of a chase.
            if (targetPos != -1 && getCloser(targetPos)) {
                explosionTimer += moveTime();

                if (explosionTimer >= timeToExplode) {
                    selfExplode();
                }
                return true;
            }
            // Neither in range nor able to approach: keep counting down in place.
            if (explosionTimer >= timeToExplode)
                selfExplode();
            else {
                explosionTimer += R.TIME_UNIT;
                speakBeforeExplode();
                spendTime(R.TIME_UNIT);
                endMyTurn();
            }
            return true;
        }
        return base.aiHunting(enemyInFOV, justAlerted);
    }
    void speakBeforeExplode() {
        world.effects.speak(transform, speakContents[RandomExt.Int(speakContents.Length)], true, 2f);
    }
    void selfExplode () {
        // Running tweens are completed first. Damage and death only happen when the 0.2 s scale-up
        // finishes.
        transform.DOComplete(true);
        transform.DOScale(3, 0.2f).OnComplete(() => {
            onExplosionComplete();
        });
    }
    void onExplosionComplete() {
        world.onExplosion(this, pos, explosionRange, Bomb.ExplodeShape.Square, 
            Mathf.RoundToInt(getAttackBonus() * explosionDamageRate), Bomb.EffectType.Explosion);
        endMyTurn();
        // Dies with itself as the killer.
        die(this);
    }

    public override void save(ES2Writer writer) {
        base.save(writer);
        writer.Write(explosionTimer);
    }
    public override void load(ES2Reader reader) {
        base.load(reader);
        explosionTimer = reader.Read<int>();
    }
}
