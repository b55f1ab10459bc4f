/*
 * Spawns visual effects from pooled prefabs through TrashMan and routes speech to a
 * SpeakBubbleManager on the same object. Position-based methods place an effect in world space,
 * and some parent it under this object. Transform-based methods attach the effect to a target
 * through two helpers: one puts it at the target's origin, the other 0.138 units above it, each
 * with an optional horizontal flip. fire, fire2 and freeze return the spawned object so that
 * callers can stop it later.
 */
using UnityEngine;

public class Effects : MonoBehaviour
{
		public GameObject healPrefab;
		public GameObject explosionPrefab;
		public GameObject hitPrefab;
		public GameObject firePrefab;
		public GameObject fire2Prefab;
		public GameObject freezePrefab;
		public GameObject turnFormPrefab;
		public GameObject turnFormToHumanPrefab;
		public GameObject skillPrefab;
		public GameObject skillSmallExplosionPrefab;
		public GameObject skillPrefab2;
		public GameObject skillSmallExplosionPrefab2;

		public GameObject drinkItemPrefab;
		public GameObject effectTextPrefab;

		public GameObject smokePrefab;
		public GameObject liquidExplodePrefab;
		public GameObject acidDamagePrefab;

		public GameObject levelupPrefab;
		public GameObject robotActivatePrefab;
		SpeakBubbleManager speakBubble;

		void Awake ()
		{
				// The SpeakBubbleManager must sit on the same GameObject, because both speak
				// overloads rely on it.
				speakBubble = GetComponent<SpeakBubbleManager> ();
		}

		// Use this for initialization
		void Start ()
		{

		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void popEffectText (Vector2 pos, string str, Color c, bool bump = false)
		{
				// The pooled text is parented under this object, and FlowtingText.pop despawns it
				// after its fade.
				GameObject go = TrashMan.spawn (effectTextPrefab);
				go.transform.SetParent (transform);
				go.transform.position = pos;
				go.GetComponent<FlowtingText> ().pop (pos, str, c, bump);
		}

		public void explosion (Vector3 pos)
		{
				// Only positioned here, not reparented.
				GameObject eff = TrashMan.spawn (explosionPrefab);
				eff.transform.position = pos;
		}

		public void hit (Vector3 pos)
		{
				GameObject eff = TrashMan.spawn (hitPrefab);
				eff.transform.position = pos;
		}

		public void smoke (Vector3 pos)
		{
				GameObject eff = TrashMan.spawn (smokePrefab);
				eff.transform.SetParent (transform);
				// Raised by the same 0.138 units that createEffectOnWithOffset uses for attached
				// effects.
				eff.transform.position = pos + new Vector3 (0, 0.138f, 0);
		}

		public void liquidExplode (Vector3 pos)
		{
				GameObject eff = TrashMan.spawn (liquidExplodePrefab);
				eff.transform.SetParent (transform);
				eff.transform.position = pos + new Vector3 (0, 0.138f, 0);
		}

		public void acidDamage (Transform t)
		{
				createEffectOnWithOffset (acidDamagePrefab, t);
		}

		public void heal (Transform t)
		{
				createEffectOnWithOffset (healPrefab, t);
		}

		public void levelup (Transform trans, bool flipX)
		{
				createEffectOnWithOffset (levelupPrefab, trans, flipX);
		}

		public GameObject fire (Vector3 pos)
		{
				// Returned so the caller can keep a handle on the fire or despawn it.
				GameObject eff = TrashMan.spawn (firePrefab);
				eff.transform.SetParent (transform);
				eff.transform.position = pos;
				return eff;
		}

		public GameObject fire2 (Transform trans)
		{
				return createEffectOnWithOffset (fire2Prefab, trans);
		}

		public GameObject freeze (Transform trans)
		{
				// Freeze is attached without the Y offset, at the target's local origin.
				return createEffectOnTransform (freezePrefab, trans);
		}

		public void turnFormEffect (Transform trans)
		{
				createEffectOnWithOffset (turnFormPrefab, trans);
		}

		public void turnFormToHumanEffect (Transform trans)
		{
				createEffectOnWithOffset (turnFormToHumanPrefab, trans);
		}

		public void skillEffect (Transform trans, bool flipX)
		{
				createEffectOnWithOffset (skillPrefab, trans, flipX);
		}

		public void skillSmallExplosionEffect (Transform trans)
		{
				createEffectOnWithOffset (skillSmallExplosionPrefab, trans);
		}

		public void skillEffect2 (Transform trans, bool flipX)
		{
				createEffectOnWithOffset (skillPrefab2, trans, flipX);
		}

		public void skillSmallExplosionEffect2 (Transform trans)
		{
				createEffectOnWithOffset (skillSmallExplosionPrefab2, trans);
		}

		public void drinkItemEffect (Transform trans)
		{
				createEffectOnWithOffset (drinkItemPrefab, trans);
		}

		public void robotActivate (Transform trans)
		{
				createEffectOnWithOffset (robotActivatePrefab, trans);
		}

		public void speak (Transform followTrans, string content, bool isModal = true, float time = 2f)
		{
				speakBubble.addSpeakContent (followTrans, content, isModal, time);
		}

		public void speak (Transform followTrans, SpeakBubbleManager.BubbleType type)
		{
				speakBubble.speak (followTrans, type);
		}

		GameObject createEffectOnTransform (GameObject prefab, Transform t, bool flipX = false)
		{
				GameObject effObj = TrashMan.spawn (prefab);
				// With worldPositionStays false the effect keeps its local values, so it sits
				// relative to the target and moves with it.
				effObj.transform.SetParent (t, false);
				SpriteRenderer sr = effObj.GetComponent<SpriteRenderer> ();
				// The flip is applied only when the effect has a SpriteRenderer; other effects
				// ignore flipX.
				if (sr) {
						sr.flipX = flipX;
				}
				return effObj;
		}

		/// <summary>
		/// create effect on transform, with Y offset.
		/// </summary>
		/// <returns>The effect on with offset.</returns>
		/// <param name="prefab">Prefab.</param>
		/// <param name="t">T.</param>
		/// <param name="flipX">If set to <c>true</c> flip x.</param>
		GameObject createEffectOnWithOffset (GameObject prefab, Transform t, bool flipX = false)
		{
				// The spawn position (0, 0.138, 0) becomes a local offset, because SetParent with
				// false keeps local values, so the effect sits 0.138 units above the target's
				// pivot and follows it.
				GameObject effObj = TrashMan.spawn (prefab, new Vector3 (0, 0.138f, 0));
				effObj.transform.SetParent (t, false);
				SpriteRenderer sr = effObj.GetComponent<SpriteRenderer> ();
				if (sr) {
						sr.flipX = flipX;
				}
				return effObj;
		}
}
