using UnityEngine;

public class DieEffect : MonoBehaviour
{
		[SerializeField]
		private GameObject bloodPrefab;
		[SerializeField]
		private Vector3 offset = Vector3.zero;

		[SerializeField]
		private string soundName = "mob_die1";

		private void Awake()
		{
				GetComponent<Damageable>().WillDie += playEffect;
		}

		/// <summary>
		/// virtual method can be override by subclass
		/// </summary>
		public virtual void playEffect()
		{
				//instantiate die effect
				GameObject effObj = Instantiate(bloodPrefab);
				effObj.transform.position = transform.position + offset;

				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(soundName, false);
		}
}
